using Rg.Plugins.Popup.Pages;
using FFImageLoading.Transformations;
using Plugin.Connectivity;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;

namespace SELLEREL.model.common_method
{
    /// <summary>
    /// Has no members, so it carries no data and no behaviour.
    /// </summary>
    public class get_fav_list{
    }
}
