/*
 * Holds a message, an IsPromotionApplied flag that reads false until set, and this file's own
 * ResponseStatus type of message and code text.
 */
namespace SELLEREL.model.api_cls
{
    public class promo_code_api_cls
    {
        public class ResponseStatus
        {
            public string Message { get; set; }
            public string Code { get; set; }
        }
        public class RootObject
        {
            public string Message { get; set; }
            public bool IsPromotionApplied { get; set; }
            public ResponseStatus ResponseStatus { get; set; }
        }
    }
}
