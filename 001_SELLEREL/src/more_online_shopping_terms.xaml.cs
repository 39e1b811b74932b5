/*
 * Displays a web address under an upper-cased heading: the constructor keeps both values and calls
 * more_page_appearing, which fills Title_lbl and sets the web view's source with a transparent
 * background. Only on iOS is the view hidden first and revealed after a fixed two-second wait. The
 * Navigated handler hides place_holder once a page arrives, and the back button takes this page
 * off the navigation stack.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http.Headers;

namespace SELLEREL
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class more_online_shopping_terms : ContentPage
	{
       
        String title_txt;
        String web_url;




        public more_online_shopping_terms(string title, string url)
		{
			InitializeComponent ();

            title_txt = title;
            web_url = url;
            more_page_appearing();
		}


        async Task more_page_appearing()
        {
            if (Device.RuntimePlatform == "iOS")
            {
                web_view_belvevo.IsVisible = false;
                // A null title throws here, before the web view's source is ever set.
                Title_lbl.Text = (string)title_txt.ToUpper();
                web_view_belvevo.BackgroundColor = Color.Transparent;
                web_view_belvevo.Source = web_url;

                await Task.Delay(2000);
                web_view_belvevo.IsVisible = true;
            }
            else
            {
                Title_lbl.Text = (string)title_txt.ToUpper();
                web_view_belvevo.BackgroundColor = Color.Transparent;
                web_view_belvevo.Source = web_url;

            }



        }


        void backbutton_click(System.Object sender, System.EventArgs e)
        {
            Navigation.RemovePage(this);
        }

        async void Web_view_belvevo_Navigated(System.Object sender, Xamarin.Forms.WebNavigatedEventArgs e)
        {
            String url2 = e.Url;
            place_holder.IsVisible = false;
        }
    }
}
