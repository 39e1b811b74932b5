/*
 * Data holder for a new address. Every field is a plain string with no validation, so format rules
 * for Zip, Mobile or the two country codes are left elsewhere. It differs from edit_address_cls
 * only in lacking AddressId.
 */
namespace SELLEREL.model.api_cls
{
    public class add_address_cls
    {
        public string AddressName { get; set; }
        public string UserTitle { get; set; }
        public string UserFirstName { get; set; }
        public string UserLastName { get; set; }
        public string UserNickName { get; set; }
        public string Country { get; set; }
        public string Zip { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }

        public string State { get; set; }
        public string City { get; set; }
        public string CountryCode2 { get; set; }

        public string CountryCode { get; set; }

        public string Mobile { get; set; }
    }
}
