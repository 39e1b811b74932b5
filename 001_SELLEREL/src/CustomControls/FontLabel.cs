/*
 * Label subclass adding a plain, non-bindable FontFamily string property.
 */
using Xamarin.Forms;

namespace SELLEREL.CustomControls
{
    public class FontLabel : Label
    {
        public string FontFamily { get; set; }
    }
}
