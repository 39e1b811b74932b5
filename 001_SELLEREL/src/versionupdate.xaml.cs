/*
 * Shows a popup with a given message, a button that opens the app's store page for the current
 * platform, and a tap handler that closes the popup.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;


#pragma warning disable CS1591

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class versionupdate : PopupPage
    {
		public versionupdate (string msg)
		{
			InitializeComponent ();
			msg_txt.Text = msg;
		}

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            // Returns false whatever the base call returned.
            return false;
        }

        void go_update(object sender, EventArgs e)
        {
			// Only Android gets the Play Store link; every other platform gets the App Store link.
			if (Device.RuntimePlatform == "Android")
			{
				Launcher.OpenAsync(new Uri(App.playstore_url));
			}
			else
			{
				Launcher.OpenAsync(new Uri(App.appstore_url));
			}
        }
		async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			// close popup window
			await Navigation.RemovePopupPageAsync(this, true);
		}

	}
}
