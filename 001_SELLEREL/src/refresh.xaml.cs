/*
 * Popup page showing a caller-supplied message; it reports back-button presses as handled.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;

namespace SELLEREL
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class refresh : PopupPage
	{
		public refresh (string msg)
		{
			InitializeComponent ();

            // msg_txt exists only after InitializeComponent has run.
            msg_txt.Text = msg;
		}

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            return true;
        }
    }
}
