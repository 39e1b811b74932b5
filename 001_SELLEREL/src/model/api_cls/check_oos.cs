/*
 * Reports stock problems in a cart as a hasOOSinCart flag plus a list naming each product, variant
 * and language. Nothing keeps the flag in step with the list.
 */
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class check_oos
    {
        public check_oos() { }
        public class OOSList
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string VariantId { get; set; }
            public string LanguageId { get; set; }
        }

        public class RootObject
        {
            public bool hasOOSinCart { get; set; }
            public IList<OOSList> OOSList { get; set; }
        }
    }
}
