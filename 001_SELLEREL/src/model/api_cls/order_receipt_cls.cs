/*
 * Holds an order id, a customer email and its own nested ResponseStatus type with message and code
 * text; that type is not interchangeable with other ResponseStatus classes of the same shape.
 */
namespace SELLEREL.model.api_cls
{
    public class order_receipt_cls
    {
        public class ResponseStatus
        {
            public string Message { get; set; }
            public string Code { get; set; }
        }
        public class RootObject
        {
            public string OrderId { get; set; }
            public string CustomerEmail { get; set; }
            public ResponseStatus ResponseStatus { get; set; }
        }
    }
}
