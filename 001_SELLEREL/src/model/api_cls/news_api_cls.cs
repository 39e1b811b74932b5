/*
 * Describes a page of news entries: RootObject holds the page id, a count as text and a list of
 * News items, and each News item may list relatedproducts.
 */
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class news_api_cls
    {
        public class News
        {
            public string Catagory { get; set; }
            /// <summary>
            /// StartDate and EndDate are text, so date checks need parsing first.
            /// </summary>
            public string StartDate { get; set; }
            public string EndDate { get; set; }
            public string Heading { get; set; }
            public string Image { get; set; }
            public string VideoLink { get; set; }
            public string HtmlText { get; set; }
            public string Text { get; set; }
            public List<relatedproducts> relatedproducts { get; set; }

            /// <summary>
            /// width_img, width_req and height_req are doubles that read 0 until set.
            /// </summary>
            public double width_img { get; set; }
            public string AppImage { get; set; }

            public double width_req { get; set; }
            public double height_req { get; set; }
        }

        public class relatedproducts
        {
            public string Id { get; set; }
            public string Number { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// IsActive is a string, not a bool, so any test of it compares text.
            /// </summary>
            public string IsActive { get; set; }
            public string Image { get; set; }
            public string Link { get; set; }
        }

        public class RootObject
        {
            public string pageid { get; set; }
            public string NumberOfNews { get; set; }
            public List<News> News { get; set; }
        }
    }
}
