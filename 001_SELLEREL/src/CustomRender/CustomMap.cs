/*
 * Map subclass adding a CustomPins list, which stays null until a caller assigns one.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace SELLEREL.CustomRender
{
    public class CustomMap : Map
    {
        public List<CustomPin> CustomPins { get; set; }
    }
}
