/*
 * Groups two item records under one RootObject; each record names a product, a variant, a
 * language, an integer quantity and an order line id.
 */
using Xamarin.Forms;

namespace SELLEREL.model.api_cls
{
    public class incease_decrease_gram_cart_api_cls
    {
        public class InCartItem
        {
            public string ProductId { get; set; }
            public string VariantId { get; set; }
            public string VariantText { get; set; }
            public string LanguageId { get; set; }
            /// <summary>
            /// Quantity is an int, so it reads 0 when it is never set.
            /// </summary>
            public int Quantity { get; set; }
            public string OrderlineID { get; set; }
        }

        /// <summary>
        /// NewItem has the same members as InCartItem but is a separate type, so one cannot be
        /// assigned to the other, and copying between them means setting each property.
        /// </summary>
        public class NewItem
        {
            public string ProductId { get; set; }
            public string VariantId { get; set; }
            public string VariantText { get; set; }
            public string LanguageId { get; set; }
            public int Quantity { get; set; }
            public string OrderlineID { get; set; }
        }

        public class RootObject
        {
            public InCartItem InCartItem { get; set; }
            public NewItem NewItem { get; set; }
        }

    }
}
