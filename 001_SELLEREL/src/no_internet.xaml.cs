/*
 * Shows a popup with a caller-supplied message that ignores the back button, so it closes only
 * when the tap handler removes it from the popup stack.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class no_internet : PopupPage
    {
        public no_internet(string msg)
        {
            InitializeComponent();
            // msg_txt is created by InitializeComponent, so this assignment must come after that
            // call.
            msg_txt.Text = msg;
        }
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.RemovePopupPageAsync(this);
        }
    }
}
