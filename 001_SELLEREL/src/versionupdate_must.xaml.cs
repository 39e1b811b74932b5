/*
 * Shows a popup with the given message that the back button cannot dismiss, leaving only the
 * update action, which opens the Play Store address on Android and the App Store address on any
 * other platform.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class versionupdate_must : PopupPage
    {
        public versionupdate_must(string msg)
        {
            InitializeComponent();
            msg_txt.Text = msg;
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // Returning true marks the back press as handled, so the popup stays open.
            return true;
        }

        void go_update(object sender, System.EventArgs e)
        {
            if (Device.RuntimePlatform == "Android")
            {
                Xamarin.Essentials.Launcher.OpenAsync(new System.Uri(App.playstore_url));
            }
            else
            {
                Xamarin.Essentials.Launcher.OpenAsync(new System.Uri(App.appstore_url));
            }
        }
    }
}
