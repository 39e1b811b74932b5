/*
 * Describes groups of locations: RootObject holds a list of GeoLocation groups, and each group
 * holds its Location entries with name, image, contact, opening hours and position.
 */
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class location_cls_api
    {
        
        public class Location
        {
            public string name { get; set; }
            public string image { get; set; }
            /// <summary>
            /// Latitude and longitude are kept as text, so any numeric use needs parsing first.
            /// </summary>
            public string GeoLocationLat { get; set; }
            public string GeoLocationLng { get; set; }
            public string address { get; set; }
            public string phone { get; set; }
            public string openinghour { get; set; }
            /// <summary>
            /// pdfs and pdfnames are lists of object, so each entry must be cast before use.
            /// </summary>
            public List<object> pdfs { get; set; }
            public List<object> pdfnames { get; set; }
            /// <summary>
            /// kms is text while kms_int is a double, so ordering by kms_int needs no parsing.
            /// </summary>
            public string kms { get; set; }
            public double kms_int { get; set; }
        }

        public class GeoLocation
        {
            public string totallocation { get; set; }
            public string locationGroupID { get; set; }
            public string locationGroupName { get; set; }
            public List<Location> locations { get; set; }
        }

        public class RootObject
        {
            public List<GeoLocation> GeoLocation { get; set; }
        }

    }
}
