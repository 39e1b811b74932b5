/*
 * Loading popup that works like LoadingPopupPage with a fixed 3 second delay, except that its
 * background becomes transparent over one titled page. After each 3 second tick it reveals
 * main_layout and restarts the im animation. When the page disappears, rt_value is cleared and the
 * timer stops.
 */
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Pages;
using System;
using SELLEREL.model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPopupPagemytwg : PopupPage
    {
        public bool rt_value = true;
        public LoadingPopupPagemytwg()
        {
            InitializeComponent();
            // The title of the last page on the main navigation stack picks the background: only
            // MyBELVEVO_page gets a transparent one, so that page shows through.
            if (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault().Title == "MyBELVEVO_page")
                this.BackgroundColor = Color.Transparent;
            rt_value = true;
            
            this.Disappearing += LoadingPopupPage_Disappearing;
            // The callback's return value, rt_value, decides whether the timer ticks again.
            Device.StartTimer(TimeSpan.FromSeconds(3), () =>
            {
                main_layout.Scale = 1;
                main_layout.IsVisible = true;

                Animation animation = CommonAnimations.Rotate(im, 360, 2000);
                this.Animate("tranx", animation, 16, 6000, Easing.SinIn, (v, f) =>
                {
                }, () => false);
                return rt_value;
            });
        }
        void LoadingPopupPage_Disappearing(object sender, EventArgs e)
        {
            rt_value = false;
        }
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }

}
