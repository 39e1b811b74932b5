/*
 * Holds one billing address as six strings: two address lines, state, city, postal code and
 * country code, with no validation.
 */
namespace SELLEREL.model.api_cls
{
    public class edit_billing_cls
    {
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string CountryCode { get; set; }
    }
}
