/*
 * Wraps a single Xamarin.Forms ImageSource, one per carousel item.
 */
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;
using Plugin.Connectivity;

namespace SELLEREL.model
{
    public class carousel_img_cls {
        public ImageSource img_src { get; set; }
    }
}
