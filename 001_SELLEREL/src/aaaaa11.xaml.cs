/*
 * A Xamarin.Forms page that loads its compiled XAML layout and closes by removing itself from the
 * navigation stack, from either a click handler or the device back button.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class aaaaa11 : ContentPage
    {
        public aaaaa11()
        {
            InitializeComponent();
        }

        private void backbutton_click(object sender, EventArgs e)
        {
            this.Navigation.RemovePage(this);
        }
        protected override bool OnBackButtonPressed()
        {
            this.Navigation.RemovePage(this);

            // Returning true marks the back press as handled, so the default navigation does not
            // also run after the page has removed itself.
            return true;
        }
    }
}
