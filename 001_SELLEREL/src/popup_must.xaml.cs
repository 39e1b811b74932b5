/*
 * Shows a popup page with the message passed to its constructor; the back button does not close
 * it.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popup_must : PopupPage {
        public popup_must(string msg) {
            InitializeComponent();

            msg_txt.Text = msg;
        }

        protected override bool OnBackButtonPressed() {
            base.OnBackButtonPressed();

            // The base result is ignored; returning true marks the back press as handled.
            return true;
        }
    }
}
