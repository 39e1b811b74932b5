/*
 * Shows a splash page and, once it appears, waits 2.5 seconds, then makes a navigation page
 * holding Mainpage3(false) the app's root.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class splash_local : ContentPage
    {
        public splash_local()
        {
            InitializeComponent();
            this.Appearing += Splash_local_Appearing;
        }

        private void Splash_local_Appearing(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(2500);
                // Replacing MainPage drops this splash page entirely, so the user can't navigate
                // back to it.
                Application.Current.MainPage = new NavigationPage(new Mainpage3(false));

            });
        }
    }
}
