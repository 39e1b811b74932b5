/*
 * Popup that waits i seconds, then reveals main_layout and starts the animation built by
 * CommonAnimations.Rotate on im. The timer repeats that step until the page disappears, when the
 * Disappearing handler clears rt_value.
 */
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Pages;
using System;
using SELLEREL.model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPopupPage : PopupPage
    {
        public bool rt_value = true;
        public LoadingPopupPage(double i = 3)
        {
            InitializeComponent();
            rt_value = true;

            this.Disappearing += LoadingPopupPage_Disappearing;
            // The timer keeps repeating while the callback returns true, so with i = 3 the step
            // runs at 3, 6, 9 seconds and so on until rt_value turns false.
            Device.StartTimer(TimeSpan.FromSeconds(i), () =>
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
            // Returning true swallows the hardware back button, so this popup cannot be dismissed
            // that way.
            return true;
        }
    }

}
