/*
 * Nested classes for a list of shipping options: RootObject names the order and country and
 * carries a ShippingCollection list with one entry per option.
 */
using System.Collections.Generic;






namespace SELLEREL.model.api_cls
{
    public class shipping_method_cls
    {
        public class ShippingCollection
        {
            public string Id { get; set; }
            public string LanguageId { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            /// <summary>
            /// Price and fee figures are double, so they carry binary rounding; 0.1, for example,
            /// is stored only approximately.
            /// </summary>
            public double PriceOverMaxWeight { get; set; }
            public string DescriptionFromWebsiteSetting { get; set; }
            public double FreeFeeAmount { get; set; }
            public string CountryId { get; set; }
            /// <summary>
            /// Nothing here enforces that only one entry has IsDefault set.
            /// </summary>
            public bool IsDefault { get; set; }
            public string ServiceSystemName { get; set; }
            public string ServiceParameters { get; set; }
            /// <summary>
            /// Sorting is an int and defaults to 0 when not supplied.
            /// </summary>
            public int Sorting { get; set; }
            public string FeeSelection { get; set; }
            public string Icon { get; set; }
        }

        public class RootObject
        {
            public string OrderId { get; set; }
            public string Country { get; set; }
            public string CountryCode { get; set; }
            public List<ShippingCollection> ShippingCollection { get; set; }
        }

    }







}
