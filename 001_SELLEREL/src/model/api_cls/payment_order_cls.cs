/*
 * Holds a payment setup reply: an order id, a client token, callback, cancel and cart addresses,
 * amounts and currency as text, a ThreeDSecureChoice flag and a ResponseStatus.
 */
namespace SELLEREL.model.api_cls
{
    public class payment_order_cls
    {
        public class ResponseStatus
        {
            public string Message { get; set; }
            public string Code { get; set; }
        }
        public class RootObject
        {
            public string OrderId { get; set; }
            public string ClientToken { get; set; }
            public string CallbackUrl { get; set; }
            /// <summary>
            /// TotalPrice and PayAmount are strings, so comparing or adding them needs parsing
            /// first.
            /// </summary>
            public string TotalPrice { get; set; }
            public string PayAmount { get; set; }
            public string CurrencyCode { get; set; }
            public string CurrencySymbol { get; set; }
            public bool ThreeDSecureChoice { get; set; }
            public string CartPage { get; set; }
            public string CancelUrl { get; set; }
            public ResponseStatus ResponseStatus { get; set; }
        }
    }
}
