/*
 * Declares get_fav_list with no members, so its instances carry no data or behaviour.
 */
using Rg.Plugins.Popup.Pages;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace SELLEREL.model.common_method
{
    public class get_fav_list{
    }
}
