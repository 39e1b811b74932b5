/*
 * Nested classes for a checkout result: RootObject holds an order id, a customer id and number, a
 * PromotionCollection list and a ResponseStatus.
 */
using System;
using System.Collections.Generic;





namespace SELLEREL.model.api_cls
{
    public class rewards_payment_checkout_cls
    {
        public class PromotionCollection
        {
            public string Type { get; set; }
            public string Name { get; set; }
            public string Code { get; set; }
            public string Number { get; set; }
            /// <summary>
            /// Non-nullable, so an entry without a date holds DateTime.MinValue rather than null.
            /// </summary>
            public DateTime ExipreOn { get; set; }
        }

        public class ResponseStatus
        {
            public string Message { get; set; }
            public string Code { get; set; }
        }

        public class RootObject
        {
            public string OrderId { get; set; }
            /// <summary>
            /// CustomerId is an int that defaults to 0, while CustomerNumber beside it is a string.
            /// </summary>
            public int CustomerId { get; set; }
            public string CustomerNumber { get; set; }
            public List<PromotionCollection> PromotionCollection { get; set; }
            public ResponseStatus ResponseStatus { get; set; }
        }
    }
}
