/*
 * Popup page that builds its XAML layout and shows the caller's message text.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class added_to_fav_popup : PopupPage
    {
        public added_to_fav_popup(string msg)
        {
            InitializeComponent();
            // Set after InitializeComponent, which assigns msg_lbl from the XAML.
            msg_lbl.Text = msg;
        }
    }
}
