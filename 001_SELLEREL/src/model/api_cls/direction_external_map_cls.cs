/*
 * Groups a place's name, vicinity and icon Uri with two Xamarin.Forms.Maps Geocoder instances, one
 * named for the user's location and one for the other location.
 */
using System;
using Xamarin.Forms.Maps;

namespace SELLEREL.model.api_cls
{
    public class direction_external_map_cls
    {
        public string Name { get; set; }
        public string Vicinity { get; set; }
        public Geocoder myLocation { get; set; }
        public Geocoder other_Location { get; set; }
        public Uri Icon { get; set; }
    }
}
