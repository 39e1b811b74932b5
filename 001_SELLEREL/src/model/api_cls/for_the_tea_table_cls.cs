/*
 * RootObject holds a page id, a group count as text and Group entries with names, photos, links,
 * alt and category text and a requested size.
 */
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class for_the_tea_table_cls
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
            /// <summary>
            /// SubGroup is a List&lt;object&gt;, so its items carry no type, and reading their
            /// fields needs a cast.
            /// </summary>
            public List<object> SubGroup { get; set; }
        }

        public class RootObject
        {
            public string pageid { get; set; }
            public string NumberOfGroup { get; set; }
            public List<Group> Group { get; set; }
        }



    }
}
