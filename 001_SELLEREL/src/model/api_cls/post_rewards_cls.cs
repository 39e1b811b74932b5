/*
 * Carries an order id with a voucher code, a voucher type and a voucher number, all as text.
 */
namespace SELLEREL.model.api_cls
{
    public class post_rewards_cls
    {
        public string OrderId { get; set; }
        public string VoucherCode { get; set; }
        public string ApplyVoucherType { get; set; }
        public string VoucherNumber { get; set; }
    }
}
