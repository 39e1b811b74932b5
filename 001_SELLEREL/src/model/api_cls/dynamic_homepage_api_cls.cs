/*
 * RootObject lists LandingPage entries, each a block with title, subtitle, summary, image
 * references, link text and link, and with Dynamic and Active flags stored as strings.
 */
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class dynamic_homepage_api_cls
    {

        public class RootObject
        {
            public List<LandingPage> LandingPage { get; set; }
        }

        public class LandingPage
        {
            public string Title { get; set; }
            public string Subtitle { get; set; }
            public string Summary { get; set; }
            public string Image { get; set; }
            public string Image_src { get; set; }
            public string LinkText { get; set; }
            public string Link { get; set; }
            public string Dynamic { get; set; }

            public string Active { get; set; }

            /// <summary>
            /// Image_Height is the only numeric member and reads 0 until something assigns it.
            /// </summary>
            public double Image_Height { get; set; }



        }

    }
}
