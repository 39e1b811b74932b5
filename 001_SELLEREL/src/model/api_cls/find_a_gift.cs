/*
 * RootObject holds a page id, a group count as text and FindAGiftGroup entries, each with a name,
 * image path, link, requested size and a Xamarin.Forms ImageSource.
 */
using Xamarin.Forms;
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class find_a_gift
    {
        public class RootObject
        {
            public string pageid { get; set; }
            public string NumberOfGroup { get; set; }
            public List<FindAGiftGroup> FindAGiftGroup { get; set; }
        }

        public class FindAGiftGroup
        {
            public string Name { get; set; }
            public string Image { get; set; }
            public string Link { get; set; }
            public double width_req { get; set; }
            public double height_req { get; set; }
            /// <summary>
            /// img_src sits next to the Image string, but nothing here derives one from the other.
            /// </summary>
            public ImageSource img_src { get; set; }
        }
    }
}
