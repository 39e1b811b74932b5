/*
 * Describes delivery scheduling. RootObject names an order, flags self-collection and carries two
 * lists: one of delivery dates with time slots and one of collection dates with pickup shops.
 * post_set_date_time sends the chosen date, time and location back as plain strings.
 */
using System;
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class delivery_date_time_cls
    {
        public delivery_date_time_cls() { }
        public class DeliveryTime
        {
            public List<string> Time { get; set; }
            /// <summary>
            /// isdefault is one flag for the whole Time list, not one per slot.
            /// </summary>
            public bool isdefault { get; set; }
        }

        public class DeliveryDateTimeCollection
        {
            public string DeliveryDate { get; set; }
            /// <summary>
            /// Each date appears twice, as text in DeliveryDate and as a DateTime in DeliveryDate1,
            /// and nothing keeps the two equal.
            /// </summary>
            public DateTime DeliveryDate1 { get; set; }
            public DeliveryTime DeliveryTime { get; set; }
        }

        public class PickupShopCollection
        {
            public string ShopName { get; set; }
            public string ShopAddress { get; set; }
            public string ShopPhone { get; set; }
            public string ShopOpeningHour { get; set; }
        }

        public class DeliveryDateTimeDTOSelfCollection
        {
            public string DeliveryDate { get; set; }
            public DateTime DeliveryDate1 { get; set; }
            public List<PickupShopCollection> PickupShopCollection { get; set; }
        }

        public class RootObject
        {
            public string OrderId { get; set; }
            public bool IsSelfCollection { get; set; }
            public List<DeliveryDateTimeCollection> DeliveryDateTimeCollection { get; set; }
            public List<DeliveryDateTimeDTOSelfCollection> DeliveryDateTimeDTO_SelfCollections { get; set; }
        }




        /// <summary>
        /// post
        /// </summary>
        public class post_set_date_time
        {
            public string OrderId { get; set; }
            public string DeliveryDate { get; set; }
            public string DeliveryTime { get; set; }
            public string SelfCollectionLocation { get; set; }
        }
    }



}
