/*
 * Map pin subclass that carries one extra Url string per pin.
 */
using Xamarin.Forms.Maps;

namespace SELLEREL.CustomRender
{
    public class CustomPin : Xamarin.Forms.Maps.Pin
    {
        public string Url { get; set; }

    }



}
