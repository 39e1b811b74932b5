/*
 * A menu page whose tap handlers each push a new page onto the navigation stack. Most of them push
 * a more_online_shopping_terms page, built from a heading and an address made by appending a fixed
 * path to App.Portal. The contact handler pushes more_contacts instead. Leaving the page, whether
 * from the on-screen back control or the hardware back button, removes this page from the stack
 * directly rather than popping it.
 */
using System;
 
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class more : ContentPage
    {
        public more()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Removes this page itself from the navigation stack, the same action the hardware back
        /// handler below takes.
        /// </summary>
        void backbutton_click(System.Object sender, System.EventArgs e)
        {
            Navigation.RemovePage(this);
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the framework's default pop does not
        /// also run once this page has already been removed.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.RemovePage(this);

            return true;
        }

        void about_tap(System.Object sender, System.EventArgs e)
        {
            // Each information handler passes a heading as the first argument and an address made
            // by joining App.Portal with a fixed path.
            Navigation.PushAsync(new more_online_shopping_terms("ABOUT BELVEVO TEA", App.Portal + "/belvevo-tea-en-sg/mobile-about-belvevo-tea-1"));
        }

        void career_tap(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new more_online_shopping_terms("CAREERS", App.Portal + "/belvevo-tea-en-sg/mobile-careers"));
        }

        void pro_tap(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new more_online_shopping_terms("FOR PROFESSIONALS", App.Portal + "/belvevo-tea-en-sg/mobile-for-professionals-1"));
        }

        void online_shopping_term_tap(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new more_online_shopping_terms("ONLINE SHOPPING TERMS AND CONDITIONS", App.Portal + "/belvevo-tea-en-sg/mobile-online-shopping-terms-conditions"));
        }

        void membership_Contions_tap(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new more_online_shopping_terms("MyBELVEVO MEMBERSHIP PROGRAMME TERMS & CONDITIONS", App.Portal + "/belvevo-tea-en-sg/mobile-membership-term-conditions"));
        }

        void privacy_tap(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new more_online_shopping_terms("PRIVACY POLICY", App.Portal + "/belvevo-tea-en-sg/mobile-privacy-policy"));
        }

        void cookies_tap(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new more_online_shopping_terms("COOKIES POLICY", App.Portal + "/belvevo-tea-en-sg/mobile-cookies-policay"));
        }

        void contact_tap(System.Object sender, System.EventArgs e)
        {
            // Unlike the other entries, contacts opens its own page, which takes no heading or
            // address.
            Navigation.PushAsync(new more_contacts());
        }

        void sustainability_tapped(System.Object sender, System.EventArgs e)
        {
            // These last two paths sit directly under App.Portal, without the extra leading
            // segment the handlers above share.
            Navigation.PushAsync(new more_online_shopping_terms("SUSTAINABILITY", App.Portal + "/substainability"));
        }

        void covid19Measure_tap(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new more_online_shopping_terms("COVID19 MEASURES", App.Portal + "/covid19-measure"));
        }
    }
}
