/*
 * Holds the member profile as plain settable properties with no logic, checks or defaults of its
 * own. The reply is read into the nested RootObject; the outer member_info class has no members
 * and only groups it.
 */
namespace SELLEREL.model.api_cls
{
    /// <summary>
    /// The signed-in member's profile and billing address, from api/members.
    /// </summary>
    public class member_info
    {
        public class RootObject
        {
            public string Title { get; set; }
            public string FirstName { get; set; }
            public string MiddleName { get; set; }
            public string LastName { get; set; }
            public string Name { get; set; }
            public string Email { get; set; }
            public string Address1 { get; set; }
            public string Address2 { get; set; }
            public string State { get; set; }
            public string City { get; set; }
            public string Country { get; set; }
            public string ZipCode { get; set; }
            public string CRMCountryCode { get; set; }
            public string MobilePhone { get; set; }
            public string Phone { get; set; }
            public string Fax { get; set; }
            public string CustomerNumber { get; set; }
            public string MemberType { get; set; }
            /// <summary>
            /// This is the only field that is not a string: left unset it stays false, where an
            /// unset string field stays null.
            /// </summary>
            public bool MyBELVEVO { get; set; }
        }
    }
}
