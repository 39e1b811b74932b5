/*
 * Describes a stored address: RootObject holds ids, name and company, street lines, zip, city,
 * country and state, contact numbers and email, and a default flag. Its CustomFieldValues list
 * pairs each CustomField definition with a string value.
 */
using System;
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class get_addres
    {
        public class CustomField
        {
            public string SystemName { get; set; }
            public string TableName { get; set; }
            public int Type { get; set; }
            public int FieldType { get; set; }
            public string Name { get; set; }
            public List<object> Options { get; set; }
            public int Sort { get; set; }
            public string DatabaseName { get; set; }
        }

        public class CustomFieldValue
        {
            /// <summary>
            /// Value is a string whatever the CustomField's Type or FieldType ints hold, so any
            /// typed reading is left to the caller.
            /// </summary>
            public CustomField CustomField { get; set; }
            public string Value { get; set; }
        }

        public class RootObject
        {
            public int ID { get; set; }
            public int UserID { get; set; }
            /// <summary>
            /// AddressType is a bool rather than an enum, so only two kinds can be expressed;
            /// IsDefault is a separate flag.
            /// </summary>
            public bool AddressType { get; set; }
            public string CallName { get; set; }
            public string Company { get; set; }
            public string Name { get; set; }
            public string Address { get; set; }
            public string Address2 { get; set; }
            public string Zip { get; set; }
            public string City { get; set; }
            public string Country { get; set; }
            public string State { get; set; }
            public string Phone { get; set; }
            public string Cell { get; set; }
            public string PhoneBusiness { get; set; }
            public string Fax { get; set; }
            public string Email { get; set; }
            public string CustomerNumber { get; set; }
            public string UID { get; set; }
            public string UniqueIdentifier { get; set; }
            public bool IsDefault { get; set; }
            public string CountryCode { get; set; }
            /// <summary>
            /// Region, Connection and Transaction are typed object and need a cast and a null check
            /// before use.
            /// </summary>
            public object Region { get; set; }
            public List<CustomFieldValue> CustomFieldValues { get; set; }
            public object Connection { get; set; }
            public object Transaction { get; set; }
            public bool IsNew { get; set; }
        }
    }
}
