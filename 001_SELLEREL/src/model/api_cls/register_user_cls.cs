/*
 * Payload classes for creating or upgrading a member profile, nested inside register_user_cls,
 * plus a top-level ReturnMessage holding two strings. RootObject sits at the top and pairs a
 * ProfileCreateDTO with a DWProfile. ProfileCreateDTO bundles a password with Profile, Membership
 * and Purchase. Profile and Purchase in turn hold lists of Address, Interest, ContactPreference,
 * ContactPerson, PurchaseItem and PurchasePayment. Almost every value is a string, dates and
 * amounts included, so callers must format them before assigning.
 */
using System;
using System.Collections.Generic;


namespace SELLEREL.model.api_cls
{
    /// <summary>
    /// Has no members of its own and only scopes the nested types, so outside code names them as
    /// register_user_cls.RootObject and so on, which keeps them apart from same-named classes in
    /// sibling files.
    /// </summary>
    public class register_user_cls
    {

        // Register CRM
        // create/upgrade profile.








        #region Request







        public class RootObject
        {
            public ProfileCreateDTO ProfileCreateDTO { get; set; }
            /// <summary>
            /// DWProfile repeats much of Profile in its own flat shape; the two are set
            /// independently, and nothing here copies one into the other.
            /// </summary>
            public DWProfile DWProfile { get; set; }
        }

        public class ProfileCreateDTO
        {
            public string Password { get; set; }
            public Profile Profile { get; set; }
            public Membership Membership { get; set; }
            public Purchase Purchase { get; set; }
        }

        public class Profile
        {
            /// <summary>
            /// All four lists start null until assigned, and a null list and an empty list are
            /// distinct values.
            /// </summary>
            public List<Address> Addresses { get; set; }
            public List<Interest> Interests { get; set; }
            public List<ContactPreference> ContactPreferences { get; set; }
            public List<ContactPerson> ContactPersons { get; set; }
            public string Title { get; set; }
            /// <summary>
            /// IC and the phone, gender, nationality and remark fields are typed object, so any
            /// value, including null, can be assigned.
            /// </summary>
            public object IC { get; set; }
            public string FirstName { get; set; }
            public string NickName { get; set; }
            public string LastName { get; set; }
            /// <summary>
            /// DOB and DateJoined are strings, so the date format is whatever the caller writes.
            /// </summary>
            public string DOB { get; set; }
            public string DefaultAddress { get; set; }
            public object HomePhone { get; set; }
            public object HomePhoneCountryCode { get; set; }
            public object OfficePhone { get; set; }
            public object OfficePhoneCountryCode { get; set; }
            public string Mobile { get; set; }
            public string MobileCountryCode { get; set; }
            public string Email { get; set; }
            public object GenderCode { get; set; }
            public object NationalityCode { get; set; }
            public object Remark { get; set; }
            public string JoinLocation { get; set; }
            public string DateJoined { get; set; }
        }

        public class Address
        {
            public string AddressType { get; set; }
            public string Address1 { get; set; }
            public string Address2 { get; set; }
            public string Address3 { get; set; }
            public string Address4 { get; set; }
            public string State { get; set; }
            public string StateValue { get; set; }
            public string City { get; set; }
            public string CityCode { get; set; }
            public string District { get; set; }
            public string DistrictCode { get; set; }
            public string SubDistrict { get; set; }
            public string SubDistrictCode { get; set; }
            public string PostalCode { get; set; }
            public string CountryCode { get; set; }
        }

        /// <summary>
        /// Interest and ContactPreference share the same Code/Value shape but are separate types,
        /// so one cannot be assigned where the other is expected.
        /// </summary>
        public class Interest
        {
            public string Code { get; set; }
            public string Value { get; set; }
        }

        public class ContactPreference
        {
            public string Code { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// Unlike Profile, every field here is a string, IC included.
        /// </summary>
        public class ContactPerson
        {
            public string RefNumber { get; set; }
            public string Type { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string NickName { get; set; }
            public string IC { get; set; }
            public string DOB { get; set; }
            public string Gender { get; set; }
        }

        public class Membership
        {
            public string MemberType { get; set; }
            public string LocationCode { get; set; }
            public string Date { get; set; }
            public string CardName { get; set; }
            public string MemberNumber { get; set; }
            public string Description { get; set; }
            public string Registrator { get; set; }
            public string SalePerson { get; set; }
            public string PromoCode { get; set; }
        }

        public class Purchase
        {
            public string TransactionDate { get; set; }
            public string StoreCode { get; set; }
            public string DeviceType { get; set; }
            public string DeviceId { get; set; }
            public string POSId { get; set; }
            public string OperatorId { get; set; }
            public string Description { get; set; }
            public string ReceiptNumber { get; set; }
            public string PromotionCodes { get; set; }
            /// <summary>
            /// Items and Payments are independent lists; nothing here checks that item amounts and
            /// payment amounts agree.
            /// </summary>
            public List<PurchaseItem> Items { get; set; }
            public List<PurchasePayment> Payments { get; set; }
        }

        public class PurchaseItem
        {
            public string Currency { get; set; }
            public string ItemCode { get; set; }
            /// <summary>
            /// Amounts here and in PurchasePayment are strings, so any decimal formatting is up to
            /// the caller.
            /// </summary>
            public string Amount { get; set; }
        }

        public class PurchasePayment
        {
            public string PaymentType { get; set; }
            public string Currency { get; set; }
            public string Amount { get; set; }
        }

        public class DWProfile
        {
            public string DWCountry { get; set; }
            public string DWZipCode { get; set; }
            public string DWState { get; set; }
            public string DWCity { get; set; }
            public string DWMobile { get; set; }
            /// <summary>
            /// DWDOB is the only date in this file held as a DateTime, and it is nullable, so an
            /// unknown birth date can stay null.
            /// </summary>
            public DateTime? DWDOB { get; set; }
            /// <summary>
            /// The three DWReceive flags are plain bool, so an unset flag reads false.
            /// </summary>
            public bool DWReceiveSMS { get; set; }
            /// <summary>
            /// The address lines here are Address, Address_2 and Address_3, unlike Address1 to
            /// Address4 in the Address class.
            /// </summary>
            public string Address_3 { get; set; }
            public string Address { get; set; }
            public string CountryCode { get; set; }
            public string DWLastName { get; set; }
            public string DWNickName { get; set; }
            public string DWFirstName { get; set; }
            public string DWTitle { get; set; }
            public string Address_2 { get; set; }
            public bool DWReceiveEmail { get; set; }
            public bool DWReceivePhone { get; set; }
        }





        #endregion




    }


    /// <summary>
    /// Declared outside register_user_cls, so it is used unqualified; both fields are strings, so
    /// ReturnData can hold structured content only as text.
    /// </summary>
    public class ReturnMessage
    {
        public string Status { get; set; }
        public string ReturnData { get; set; }
    }

}
