/*
 * Models a two-level page: RootObject lists Group entries with name, photos, links and a requested
 * size, and each Group nests a SubGroup list of tea name, photo and link.
 */
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class for_tea_table
    {
        public class SubGroup
        {
            public string TeaName { get; set; }
            public string TeaPhoto { get; set; }
            public string TeaLink { get; set; }
        }

        public class Group
        {
            public string AppImage { get; set; }
            public string TeaName { get; set; }
            public string TeaPhoto { get; set; }
            public string TeaLink { get; set; }
            public string AppLink { get; set; } 
            public double width_req { get; set; }
            public double height_req { get; set; }
            /// <summary>
            /// SubGroup is null until assigned, so walking the second level needs a null check on
            /// each Group as well as on RootObject.Group.
            /// </summary>
            public List<SubGroup> SubGroup { get; set; }
        }

        public class RootObject
        {
            public string pageid { get; set; }
            public string NumberOfGroup { get; set; }
            public List<Group> Group { get; set; }
        }
    }
}
