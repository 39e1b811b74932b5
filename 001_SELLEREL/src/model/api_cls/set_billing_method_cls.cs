/*
 * Flat set of string properties: an Id, seventeen Customer-prefixed contact and address fields,
 * then sixteen Delivery-prefixed fields that mirror them.
 */
namespace SELLEREL.model.api_cls
{
    public class set_billing_method_cls
    {
        /// <summary>
        /// Id is a string, not a number, so its format is whatever the caller supplies.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// CustomerNumber has no Delivery counterpart; every other Customer field pairs with a
        /// Delivery field of the same suffix.
        /// </summary>
        public string CustomerNumber { get; set; }
        public string CustomerHouseNumber { get; set; }
        public string CustomerCompany { get; set; }
        public string CustomerInitial { get; set; }
        public string CustomerName { get; set; }
        public string CustomerFirstName { get; set; }
        public string CustomerLastName { get; set; }
        public string CustomerAddress { get; set; }
        public string CustomerAddress2 { get; set; }
        /// <summary>
        /// Zip, phone and similar fields are strings, so leading zeros, plus signs and spacing are
        /// kept exactly as entered.
        /// </summary>
        public string CustomerZip { get; set; }
        public string CustomerCity { get; set; }
        public string CustomerCountry { get; set; }
        public string CustomerRegion { get; set; }
        public string CustomerPhone { get; set; }
        public string CustomerFax { get; set; }
        public string CustomerMobile { get; set; }
        public string CustomerEmail { get; set; }
        /// <summary>
        /// The Delivery fields are separate properties and are not copied from the Customer ones,
        /// so a caller wanting the same address in both must set both groups.
        /// </summary>
        public string DeliveryHouseNumber { get; set; }
        public string DeliveryCompany { get; set; }
        public string DeliveryInitial { get; set; }
        public string DeliveryName { get; set; }
        public string DeliveryFirstName { get; set; }
        public string DeliveryLastName { get; set; }
        public string DeliveryAddress { get; set; }
        public string DeliveryAddress2 { get; set; }
        public string DeliveryZip { get; set; }
        public string DeliveryCity { get; set; }
        public string DeliveryCountry { get; set; }
        public string DeliveryRegion { get; set; }
        public string DeliveryPhone { get; set; }
        public string DeliveryFax { get; set; }
        public string DeliveryMobile { get; set; }
        public string DeliveryEmail { get; set; }





    }

}
