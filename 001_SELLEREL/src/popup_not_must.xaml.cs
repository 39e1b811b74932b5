/*
 * Shows a popup page displaying a caller-supplied message, which the user closes by tapping.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popup_not_must : PopupPage
    {
        public popup_not_must(string msg)
        {
            InitializeComponent ();
            // The label is set after InitializeComponent because msg_txt only exists once the XAML
            // is loaded.
            msg_txt.Text = msg;

        }


        protected override bool OnBackButtonPressed()
        {
             base.OnBackButtonPressed();
             // Returning false reports the back press as unhandled, so default back handling still
             // applies.
             return false;

        }

       



        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Removes this page from the popup stack.
            await this.Navigation.RemovePopupPageAsync(this);
        }
    }




}
