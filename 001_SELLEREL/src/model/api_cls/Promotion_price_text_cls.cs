/*
 * Pairs a title string with a price string, with no logic or checks.
 */
namespace SELLEREL.model.api_cls
{
    public class Promotion_price_text_cls
    {
        public string title { get; set; }
        public string price { get; set; }
    }
}
