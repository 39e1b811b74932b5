/*
 * Address update payload with the same string fields as add_address_cls plus AddressId. Nothing is
 * validated or defaulted here, so any property left unset stays null.
 */
namespace SELLEREL.model.api_cls
{
    public class edit_address_cls
    {
        /// <summary>
        /// Identifies the stored address to change; the remaining fields carry its new values.
        /// </summary>
        public string AddressId { get; set; }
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
