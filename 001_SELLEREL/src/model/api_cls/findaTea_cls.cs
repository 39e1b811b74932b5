/*
 * Describes a page of tea groups: RootObject pairs a page id and a group count as text with the
 * Group list, whose entries hold tea name, photo and app image, links, alt text, category text and
 * a requested size.
 */
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class findaTea_cls
    {
        public class Group
        {
            public string TeaName { get; set; }
            public string TeaPhoto { get; set; }
            public string AppImage { get; set; }
            public string TeaLink { get; set; }
            public string AppLink { get; set; }

            public string ChildPageLink { get; set; }
            public string alt { get; set; }
            public string CategoryText { get; set; }
           public double width_req { get; set; }
            public double height_req { get; set; }

           
        }

        public class RootObject
        {
            public string pageid { get; set; }
            public string NumberOfGroup { get; set; }
            public List<Group> Group { get; set; }
        }
    }


}
