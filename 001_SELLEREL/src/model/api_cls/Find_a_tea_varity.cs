/*
 * Holds a list of Datum entries, each a name, a link and an image reference, wrapped in RootObject
 * under the data property.
 */
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class Find_a_tea_varity
    {
        public class Datum
        {
            public string Name { get; set; }
            public string Url { get; set; }
            public string Image { get; set; }
        }

        public class RootObject
        {
            public List<Datum> data { get; set; }
        }
    }
}
