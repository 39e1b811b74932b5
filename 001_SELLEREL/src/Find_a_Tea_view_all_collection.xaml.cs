/*
 * Fetches a tea collection as JSON from App.Api plus the link given at construction, copies each
 * group into a bound ObservableCollection with its image path prefixed by App.Portal, and shows
 * the result in main_listview. A loading popup is pushed before each network step and then cleared
 * by popping every popup. A missing connection or an exception replaces the loader with a
 * no_internet popup that carries a message. Tapping an image opens Find_a_Tea_sub_category with
 * the part of the item's AppLink after its last '='. The search icon opens that same page in a
 * local search mode.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using static SELLEREL.model.api_cls.FindaTea_new_cls;
using SELLEREL.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Find_a_Tea_view_all_collection : ContentPage
    {

        /// <summary>
        /// Path appended to App.Api to form the request URL; assigned in the constructor before
        /// loading starts.
        /// </summary>
        private string LINK;
        /// <summary>
        /// Items bound to main_listview; emptied and refilled by each load.
        /// </summary>
        public ObservableCollection<Group> product_dt { get; set; }
        private IAPIService service { get; }

      

        public Find_a_Tea_view_all_collection(string link)
        {
            InitializeComponent();
            service = new APIService();
            product_dt = new ObservableCollection<Group>();
            LINK = link;
            // The async void call is not awaited, so the constructor returns while the request is
            // still pending; exceptions are caught inside the method.
            Find_a_Tea_Appearing();
        }

        private async void Find_a_Tea_Appearing()
        {
            Title_lbl.Text = "FIND A TEA";
            LoadingPopupPage loader = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(loader);
            try
            {



                // Clearing the items and detaching the source first leaves the list empty while
                // the request runs.
                product_dt.Clear();
                main_listview.ItemsSource = null;

                if (CrossConnectivity.Current.IsConnected == true)

                {
                    #region
                    string url = App.Api + LINK;

                    var httpResponse = await service.GetAsync(url);

                    // If the result or its Group list is null, the loop below throws, and the
                    // catch shows "Something went wrong".
                    RootObject collections = JsonConvert.DeserializeObject<RootObject>(httpResponse.ReturnData);

                    foreach (var group_item in collections.Group)

                    {
                        // The loop builds a new Group per item instead of adding the deserialized
                        // one, so TeaPhoto can become an absolute URL; the other fields are copied
                        // unchanged.
                        Group tile_item = new Group();
                        tile_item.TeaPhoto = App.Portal + group_item.AppImage;
                        tile_item.TeaLink = group_item.TeaLink;
                        tile_item.TeaName = group_item.TeaName;
                        tile_item.AppLink = group_item.AppLink;
                        tile_item.ChildPageLink = group_item.ChildPageLink;
                        tile_item.subtext = group_item.subtext;
                        product_dt.Add(tile_item);
                    }

                    main_listview.ItemsSource = product_dt;
                    #endregion
                }

                // Reached after both a completed load and a skipped one (no connection). When
                // connected and a popup is still open, the early return leaves the list showing;
                // otherwise execution falls through to the no-connection popup below. When offline,
                // the loader pushed above is cleared first and the no-connection popup appears.
                if (CrossConnectivity.Current.IsConnected == true && PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                    return;
                }

                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await this.Navigation.PopAllPopupAsync();
                }

                no_internet br = new no_internet("Please check your internet connection");
                await Navigation.PushPopupAsync(br);

            }
            catch (Exception ie)
            {
                // Reporting runs on a background task and is not awaited, so the popup cleanup
                // below does not wait for it.
                Task.Run(() => AnalyticsService.Report(ie));
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await this.Navigation.PopAllPopupAsync();
                }

                no_internet br = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(br);
            }
        }

        async void categoer_img_tap(System.Object sender, System.EventArgs e)
        {
            LoadingPopupPage loader = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(loader);
            Group dd = null;
            try
            {
                // Assumes the sender is a CachedImage whose BindingContext is a Group; any other
                // sender throws and goes to the catch.
                CachedImage s21 = (CachedImage)sender;

                dd = ((Group)s21.BindingContext);



                if (CrossConnectivity.Current.IsConnected == true)

                {
                    // Keeps the text after the last '=', so "...?id=42" gives "42"; with no '=',
                    // LastIndexOf returns -1 and the whole AppLink is kept.
                    string spesific_link_1203 = dd.AppLink.Substring(dd.AppLink.LastIndexOf('=') + 1);

                    // This push is not awaited, so the popups are popped while the navigation is
                    // still in progress.
                    Navigation.PushAsync(new Find_a_Tea_sub_category(dd.TeaName, true, null, (spesific_link_1203), "","", 0, 0));

                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                        return;
                    }

                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    no_internet br = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(br);
                }
            }
            catch (Exception ie)
            {
                Task.Run(() => AnalyticsService.Report(ie));
                // Navigation is retried here only when the title label no longer holds the value
                // set during loading.
                if (Title_lbl.Text != "FIND A TEA")
                {
                    string spesific_link_1203 = dd.AppLink.Substring(dd.AppLink.LastIndexOf('=') + 1);

                    await Navigation.PushAsync(new Find_a_Tea_sub_category(dd.TeaName, true, null, (spesific_link_1203), "", "", 0, 0));

                }
               
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }
            }

        }

      

            protected override bool OnBackButtonPressed()
        {
            // Removes this page from the stack and reports the back press as handled.
            Navigation.RemovePage(this);
            
            return true;

        }
        /// <summary>
        /// The toolbar back button removes the page in the same way as the hardware back handler.
        /// </summary>
        private void backbutton_click(object sender, EventArgs e)
        {
            Navigation.RemovePage(this);
        }

 

       

        private void search_tap(object sender, EventArgs e)
        {

            // Opens the sub-category page with a fixed title, "Find_A_TEA_LOCAL_SEARCH" in the
            // link position, and false where image taps pass true.
            Navigation.PushAsync(new Find_a_Tea_sub_category("LOOSE TEA", false, null, "Find_A_TEA_LOCAL_SEARCH", "", "", 0, 0));
        }
   
    }
}
