/*
 * Wraps a data list of Datum entries, each a name, link, image and category text, with a requested
 * width and height that read 0 until assigned.
 */
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class findaGift_cls
    {
        public class Datum
        {
            public string Name { get; set; }
            public string Url { get; set; }
            public string Image { get; set; }
            public string CategoryText { get; set; }
            public double width_req { get; set; }
            public double height_req { get; set; }
        }

        public class RootObject
        {
            public List<Datum> data { get; set; }
        }

    }
}
