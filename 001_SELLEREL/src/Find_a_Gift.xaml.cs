/*
 * A Xamarin.Forms page that fetches a list of gift categories from the API service and shows them
 * in a list view, with a loading popup while the request runs. The constructor starts the load
 * without waiting for it, so the page appears first and is filled in afterwards. Each API entry is
 * copied into a Datum that is held in product_dt, which then serves as the list's items source.
 * Tapping an item's image opens a sub-category page built from that item's fields.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using static SELLEREL.model.api_cls.findaGift_cls;
using SELLEREL.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using Plugin.Connectivity;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Extensions;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Find_a_Gift : ContentPage
    {

        private IAPIService service { get; }
        /// <summary>
        /// Bound to main_listview once it is filled; entries with any of three specific names are
        /// stored as null.
        /// </summary>
        public ObservableCollection<Datum> product_dt { get; set; }
        public Find_a_Gift()
        {
            InitializeComponent();
            service = new APIService();
            product_dt = new ObservableCollection<Datum>();
            // This is async void and is not awaited, so its errors are caught inside it rather
            // than by the caller.
            Find_a_Gift_AppearingAsync();
        }
    
        protected override bool OnBackButtonPressed()
        {
            // The page removes itself from the stack and reports the back press as handled.
            Navigation.RemovePage(this);
            return true;
        }
        async void Find_a_Gift_AppearingAsync()
        {
            var page = new LoadingPopupPage(i: 3);
            await Navigation.PushPopupAsync(page, true);
            try
            {
                // The old items are cleared and detached before reloading, so a repeat load does
                // not duplicate entries.
                product_dt.Clear();
                main_listview.ItemsSource = null;
                string checkconnection;
                checkconnection = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                if (checkconnection == "Connected")
                {
                    var data = await service.get_FindAGift_list();
                    foreach (var data_sec in data.data)
                    {
                        var more = new Datum();
                        // The API returns a relative image path, so App.Portal is prepended to it.
                        more.Image = App.Portal + data_sec.Image;
                        more.Name = data_sec.Name;
                        more.Url = data_sec.Url;
                        more.CategoryText = data_sec.CategoryText;
                        // Each item takes the placeholder image's size as measured at this moment,
                        // before that image is hidden below.
                        more.width_req = demoimg.Width;
                        more.height_req = demoimg.Height;
                        // These three names still get a row, but it is null and has no bound data.
                        if(data_sec.Name == "View All")
                        {
                            product_dt.Add(null);
                        }
                        else if (data_sec.Name == "2019 HOLIDAY COLLECTION")
                        {
                            product_dt.Add(null);
                        }
                        else if (data_sec.Name == "CUSTOMISABLE GIFTS")
                        {
                            product_dt.Add(null);
                        }
                        else
                        {
                            product_dt.Add(more);
                        }
                    }
                    main_listview.ItemsSource = product_dt;
                    demoimg.IsVisible = false;

                    // This closes every open popup, not only the loading one.
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }
                }
                else
                {
                    // When offline, the loading popup is closed first so that the no-connection
                    // message is shown on its own.
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }
                    var ps = new no_internet(msg: "Please check your internet connection");
                    await Navigation.PushPopupAsync(ps, true);
                }
            }
            catch (Exception ex)
            {
                // The error report runs in the background and is not awaited.
                Task.Run(() => AnalyticsService.Report(ex));
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);
                }
                var ps = new no_internet(msg: "Something went wrong");
                await Navigation.PushPopupAsync(ps, true);
            }
        }
        void backbutton_click(System.Object sender, System.EventArgs e)
        {
            Navigation.RemovePage(this);
        }  
        void categoer_img_tap(System.Object sender, System.EventArgs e)
        {
            // The tapped image's BindingContext is the Datum for its row.
            var view = (Datum)((CachedImage)sender).BindingContext;
            // The name, URL, image, text and placeholder size are passed on, and the push is not
            // awaited.
            Navigation.PushAsync(new Find_a_Gift_sub_category(lbl_ti: view.Name, main_layout_visible: true, search_entry: null, classification:view.Url,img:view.Image,subtext:view.CategoryText,h:view.height_req,w:view.width_req));

        }
    }
}
