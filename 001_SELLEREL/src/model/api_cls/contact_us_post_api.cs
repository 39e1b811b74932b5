/*
 * Carries one contact form submission. Title and enquiry type each travel as a Name and Value
 * pair, mirroring the Name and value members of Title and EnquiryType.
 */
namespace SELLEREL.model.api_cls
{
    public class contact_us_post_api
    {
        public string TitleName { get; set; }
        public string TitleValue { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string CountryCode { get; set; }
        public string MobileNumber { get; set; }
        public string EnquiryTypeName { get; set; }
        public string EnquiryTypeValue { get; set; }
        public string MessageBody { get; set; }


    }
}
