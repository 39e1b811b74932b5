/*
 * Loads news items from the API service and shows them in a list, each one reshaped for display.
 * The constructor starts the load, which clears the collection, shows a loading popup and, when
 * the device is connected, converts each fetched item: it HTML-decodes and upper-cases the
 * heading, prefixes image paths with App.Portal and takes its size from demoimg. Tapping a row
 * opens a detail page with the row's cached image, and both back paths remove this page from the
 * stack.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using SELLEREL.model;
using static SELLEREL.model.api_cls.news_api_cls;
using SELLEREL.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class Trends_News : ContentPage
    {


        public ObservableCollection<model.api_cls.news_api_cls.News> Dt1 { get; set; }
        IAPIService service;

        public Trends_News()
        {
            InitializeComponent();

            service = new APIService();

            Dt1 = new ObservableCollection<model.api_cls.news_api_cls.News>();


            // Runs as async void without being awaited, so the constructor returns before loading
            // ends; exceptions are caught inside the method.
            Trends_News_AppearingAsync();



        }

        protected override bool OnBackButtonPressed()
        {
            Navigation.RemovePage(this);

            // Returning true marks the press as handled, so the default back navigation does not
            // also run.
            return true;
        }



        private async void Trends_News_AppearingAsync()
        {

            Dt1.Clear();
            // Dt1 is bound again only after it has been filled.
            news_listview.ItemsSource = null;

            var page = new LoadingPopupPage(3);


            await Navigation.PushPopupAsync(page);

            try
            {
                // When there is no connection, the list is still bound, but it is empty.
                if ((CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection") == "Connected")
                {
                    var dta = await service.get_news_list();

                    foreach (var Item2 in dta.News)
                    {
                        var item = new model.api_cls.news_api_cls.News();

                        // Decoded before StripHTML, so encoded tags like &lt;b&gt; become real
                        // tags and get stripped too.
                        var decoded_title = WebUtility.HtmlDecode(Item2.Heading);
                        var decoded_text = WebUtility.HtmlDecode(Item2.Text);

                        item.Catagory = Item2.Catagory.ToUpper();
                        item.EndDate = Item2.EndDate;
                        item.Heading = decoded_title.ToUpper();
                        item.Image = App.Portal + Item2.Image;
                        item.AppImage = App.Portal + Item2.AppImage;
                        item.width_img = App.ScreenWidth;
                        item.relatedproducts = Item2.relatedproducts;
                        item.StartDate = Item2.StartDate;
                        item.Text = StripHTML(decoded_text);
                        // Keeps the original text, which is neither decoded nor stripped.
                        item.HtmlText = Item2.Text;
                        item.VideoLink = Item2.VideoLink;
                        // Every item gets demoimg's current size, because demoimg is hidden only
                        // after the loop.
                        item.width_req = demoimg.Width;
                        item.height_req = demoimg.Height;
                        // Items whose upper-cased heading contains this phrase are dropped.
                        if(!item.Heading.Contains("TEST EMBEDDED VIDEO"))
                        {
                            Dt1.Add(item);

                        }
                      
                    }
                }


                demoimg.IsVisible = false;
                news_listview.ItemsSource = Dt1;
                // The popup is popped only if it is still on the popup stack.
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);

                }
            }
            catch (Exception ex)
            {
                _ = ex.ToString();
                _ = Task.Run(() => AnalyticsService.Report(ex));
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);

                }
            }
        }



        public static string StripHTML(string input)
        {
            // Because ".*?" is non-greedy, each tag is removed on its own, so "a<b>c</b>d" becomes
            // "acd". "." does not match a newline, so a tag that spans lines stays in the text.
            return Regex.Replace(input, "<.*?>", String.Empty);
        }




        private void trends_tap(object sender, EventArgs e)
        {
            var layout = ((StackLayout)sender);


            // This relies on the row's layout: the first child is a Grid, its second child is a
            // Grid, and that Grid's first child is the image. If the XAML changes, these casts
            // break.
            var backing = (FFImageLoading.Forms.CachedImage)((Grid)((Grid)layout.Children[0]).Children[1]).Children[0];


            Navigation.PushAsync(new Trends_News_sub_category(((SELLEREL.model.api_cls.news_api_cls.News)layout.BindingContext), backing));


        }

        private void backbutton_click(object sender, EventArgs e)
        {

            Navigation.RemovePage(this);
        }

    }
}
