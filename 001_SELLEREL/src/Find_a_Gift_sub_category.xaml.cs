/*
 * A Xamarin.Forms page that shows a paged product list, either for a gift category (the
 * classification path given to the constructor) or for a search query. Each time the page appears
 * in category mode while online, Page_Appearing clears the list and reloads the favourite ids and
 * cart, resets paging and calls listview_ItemAppearing for page 1. The ItemAppearing handler set
 * up in the constructor fetches the next page when the last product of the most recent response
 * scrolls into view. The page number i, loadMore, isLoading, isThereMorePage, newobject,
 * product_dt, fav_list_pids and Dt_cart_obj are shared by these three paths. Each fetched product
 * is copied into product_dt with its favourite icon and cart state filled in.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using SELLEREL.Service;
using SELLEREL.SQLite_AppSample;
using SELLEREL.model.api_cls;
using static SELLEREL.model.api_cls.loose_tea_api;
using static SELLEREL.model.api_cls.get_pure_cart;

using SELLEREL.model;
using SELLEREL.model.common_method;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;



namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Find_a_Gift_sub_category : ContentPage
    {
        /// <summary>
        /// last_page holds the page count from the latest response and is compared with i to stop
        /// paging.
        /// </summary>
        private int last_page, cur_page ;
        /// <summary>
        /// loadMore is set by the scroll handler and makes every later listview_ItemAppearing call
        /// advance i before fetching; Page_Appearing resets it. isLoading makes the scroll handler
        /// ignore rows that appear while a fetch is running.
        /// </summary>
        private Boolean loadMore, isLoading;

        /// <summary>
        /// The latest deserialized response; the scroll handler compares the appearing row against
        /// its last product, so only the newest page's last row triggers a load.
        /// </summary>
        private SELLEREL.model.api_cls.loose_tea_api.RootObject newobject;
        private readonly IAPIService service;
        /// <summary>
        /// Bound as the list's ItemsSource and appended to page by page; it is cleared only in
        /// Page_Appearing.
        /// </summary>
        public ObservableCollection<Product> product_dt { get; set; }
        public ObservableCollection<SELLEREL.model.api_cls.findaGift_cls.Datum> subtext_dt { get; set; }
        public ObservableCollection<SELLEREL.model.api_cls.loose_tea_api.Facet> fact_dt { get; set; }
        public ObservableCollection<SELLEREL.model.api_cls.loose_tea_api.final_refine> FacetOption_dt { get; set; }
        public ObservableCollection<Variant> Dt1 { get; set; }
        /// <summary>
        /// The sort choices shown in ListView2.
        /// </summary>
        public ObservableCollection<SELLEREL.model.sort_list> Dt2 { get; set; }
        public ObservableCollection<SELLEREL.model.refine_list1> Dt3 { get; set; }
        /// <summary>
        /// Holds at most one cart, fetched in Page_Appearing, and is used to mark products that are
        /// already in it.
        /// </summary>
        public ObservableCollection<SELLEREL.model.api_cls.get_pure_cart.RootObject> Dt_cart_obj { get; set; }

        /// <summary>
        /// Scrolls the product list to the top and brings back the footer in place of the
        /// back-to-top button.
        /// </summary>
        private void back_2_top_Tapped(object sender, EventArgs e)
        {
            is_back_to_touch = false;
            loose_listview.ScrollToTop(true);
            footer.IsVisible = true;
            bck_2_top.IsVisible = false;
        }

        private Boolean is_back_to_touch = true;


        private string main_title = "";
        private Boolean is_first = true;
        /// <summary>
        /// Appended directly after "&amp;SortBy=", so the value carries its own extra query
        /// parameter; the default sorts by name ascending.
        /// </summary>
        private string api_order = "Name&SortOrder=Asc";
        /// <summary>
        /// When non-empty it is appended right after the sort text and selects the refine URL
        /// variants; only the category variant lowercases it.
        /// </summary>
        string refine_search_str = "";
        /// <summary>
        /// The classification path relative to App.Api; "&amp;SortBy=" is appended to it directly,
        /// so it must already contain a query string.
        /// </summary>
        private string main_api_part = "";
        /// <summary>
        /// Empty means category mode, as long as main_layout is visible; otherwise the search URL
        /// is used.
        /// </summary>
        private string search_str = "";
        /// <summary>
        /// Header built in the constructor and set on the list only in category mode.
        /// </summary>
        StackLayout main_stack_main = new StackLayout();
        /// <summary>
        /// Comma-separated favourite product ids from the service.
        /// </summary>
        private string fav_list_pids = string.Empty;
        /// <summary>
        /// One-based page number sent as pageNum; Page_Appearing resets it to 1.
        /// </summary>
        int i = 1;
        /// <summary>
        /// Cleared once i reaches last_page; after that listview_ItemAppearing does nothing until
        /// Page_Appearing sets it again.
        /// </summary>
        private bool isThereMorePage = true;
        SELLEREL.model.api_cls.loose_tea_api.Product f = new SELLEREL.model.api_cls.loose_tea_api.Product();
        // The product whose bag icon was tapped (grid_tap_for_shoping); Done_grms_tap reads it as f.
        SELLEREL.model.api_cls.loose_tea_api.Product grid_in_click { get => f; set => f = value; }
        Boolean IS_TOGO_FOR_SEARCH = true;
        public ObservableCollection<string> a = new ObservableCollection<string>();
        Grid old_gram_stack = new Grid();
        Grid old_short_stack = new Grid();
        /// <summary>
        /// main_layout_visible chooses between the default header and the search header, and so
        /// between category and search mode; img, h and w size the header image and subtext fills
        /// its caption.
        /// </summary>
        public Find_a_Gift_sub_category(string lbl_ti, Boolean main_layout_visible, string search_entry, string classification, string img, string subtext, Double h, Double w)
        {
            InitializeComponent();
            service = new APIService();
            Dt_cart_obj = new ObservableCollection<SELLEREL.model.api_cls.get_pure_cart.RootObject>();
            subtext_dt = new ObservableCollection<SELLEREL.model.api_cls.findaGift_cls.Datum>();
            product_dt = new ObservableCollection<SELLEREL.model.api_cls.loose_tea_api.Product>();
            fact_dt = new ObservableCollection<SELLEREL.model.api_cls.loose_tea_api.Facet>();
            FacetOption_dt = new ObservableCollection<SELLEREL.model.api_cls.loose_tea_api.final_refine>();
            // Kept so backbutton_click can restore the title after leaving the refine view.
            main_title = lbl_ti.ToUpper();

            // Builds the list header: image, subtext with a short divider image, then a "FEATURED
            // PRODUCTS" caption.
            StackLayout subtext_stack = new StackLayout();
            StackLayout subtext_stack_inner = new StackLayout { Margin = new Thickness(20, 10, 10, 10) };
            Image img1 = new Image { HeightRequest = h, WidthRequest = w, Margin = 5, Aspect = Aspect.AspectFit, Source = img };
            Label label_sub_grid = new Label { Text = subtext, HorizontalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = 18, TextColor = Color.FromHex("#E0BCB6")};
            Image image_sub_grid = new Image { Margin = new Thickness(0, 10, 0, 0), HeightRequest = 2, WidthRequest = 15, Source = "l20.png", Aspect = Aspect.Fill };
            Label feature_product_lbl = new Label { Margin = new Thickness(20, 0, 0, 0), HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center, TextColor = Color.FromHex("#E0BCB6"), Text = "FEATURED PRODUCTS", Opacity=0.6 };

            subtext_stack_inner.Children.Add(label_sub_grid); subtext_stack_inner.Children.Add(image_sub_grid);
            subtext_stack.Children.Add(img1); subtext_stack.Children.Add(subtext_stack_inner); subtext_stack.Children.Add(feature_product_lbl); main_stack_main.Children.Add(subtext_stack);

            Dt1 = new ObservableCollection<Variant>();
            is_first = true;

            Dt2 = new ObservableCollection<SELLEREL.model.sort_list>();
            Dt2.Add(new SELLEREL.model.sort_list { sort_by = "New arrivals" });
            Dt2.Add(new SELLEREL.model.sort_list { sort_by = "Most popular" });
            Dt2.Add(new SELLEREL.model.sort_list { sort_by = "A-Z" });
            Dt2.Add(new SELLEREL.model.sort_list { sort_by = "Price low to high" });
            Dt2.Add(new SELLEREL.model.sort_list { sort_by = "Price high to low" });
            main_api_part = classification;

           
            ListView2.ItemsSource = Dt2;
            Title_lbl.Text = lbl_ti.ToUpper();
            main_layout.IsVisible = main_layout_visible;
            if (main_layout_visible)
            {
                default_header.IsVisible = true;
            }
            else
            {
                search_header.IsVisible = true;
            }
            // The entry text is also quoted back in the no-results message.
            if (search_entry != null)
            {
                enter_search.Text = search_entry;
            }

            // Runs for every row that appears. It updates the footer and back-to-top button from
            // the row's position and starts the next page load when the row is the last product of
            // the latest response.
            loose_listview.ItemAppearing += async (sender, e) =>
            {
                if (isLoading)
                    return;

                // With no products yet there is nothing to page through.
                if (product_dt != null)
                {
                    if (product_dt.Count == 0) return;
                }

                if (newobject.products != null && newobject.products.Count > 0)
                {
                    var lastItem = newobject.products[newobject.products.Count - 1];
                    // Rows at indices 0 to 5 keep the footer; from index 6 on, the back-to-top
                    // button replaces it.
                    if (product_dt.IndexOf(e.Item as SELLEREL.model.api_cls.loose_tea_api.Product) < 6)
                    {
                        footer.IsVisible = true; bck_2_top.IsVisible = false;
                    }
                    else
                    {

                        footer.IsVisible = false; bck_2_top.IsVisible = true;
                    }
                    // Ids are compared as strings. Setting loadMore here makes
                    // listview_ItemAppearing move from page i to i+1, for example from 1 to 2.
                    if ((e.Item as SELLEREL.model.api_cls.loose_tea_api.Product).id.ToString() == lastItem.id.ToString())
                    {
                        loadMore = true;
                        await listview_ItemAppearing();
                        return;
                    }
                }
            };
        }




        /// <summary>
        /// Reloads the list every time the page is shown, then listens for the refresh message only
        /// while visible.
        /// </summary>
        protected override void OnAppearing()
        {
            Page_Appearing();
            // Listens while shown: a sign-in from this page's popups reloads the list.
            MessagingCenter.Subscribe<App>(Application.Current as App, "RefreshFindAGiftSubCategory", sender => Page_Appearing());
            base.OnAppearing();
        }

        /// <summary>
        /// Stops the refresh message from reloading the page while it is hidden.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<App>(Application.Current as App, "RefreshFindAGiftSubCategory");
        }

        /// <summary>
        /// Work happens only while main_layout is visible; with it hidden this method loads
        /// nothing.
        /// </summary>
        private async void Page_Appearing()
        {
            is_first = true;
            if (main_layout.IsVisible)
            {

                LoadingPopupPage page1 = new LoadingPopupPage(3);
                await Navigation.PushPopupAsync(page1);
                try {
                    var checkConnection = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                    if (checkConnection == "Connected")
                    {
                        // The previous results are dropped first so that a reload does not append
                        // a second copy of the pages.
                        newobject = null;
                        product_dt.Clear();
                        loose_listview.ItemsSource = null;
                        loose_listview.IsVisible = false;
                        loadMore = false;
                        // Reads the login row stored under key 1.
                        var _objx = App._sqLiteConnection.Get<Login_sql>(1);
                        SELLEREL.model.common_method.add_to_cart add = new SELLEREL.model.common_method.add_to_cart();
                        
                        SELLEREL.model.api_cls.get_pure_cart.RootObject abc;
                        // Favourites and the cart are fetched only when the stored token differs
                        // from this fixed value. Otherwise fav_list_pids and Dt_cart_obj keep
                        // whatever they held before.
                        if (_objx.access_token != "hello")

                        {
                            fav_list_pids = await service.get_fav_pid_method();
                           abc= await service.get_pure_cart_item();
                            Dt_cart_obj.Clear();
                            // A null cart leaves Dt_cart_obj empty, so every product shows the bag
                            // icon.
                            if (abc !=null)
                            {
                                Dt_cart_obj.Add(abc);
                            }
                        }

                        if (search_str == "" && main_layout.IsVisible)
                        {
                            //Find A Gift API 
                            loose_listview.Header = main_stack_main;
                        }

                        // With loadMore false and i at 1, the following call fetches page 1
                        // without advancing the counter.
                        i = 1;
                        isThereMorePage = true;
                        await listview_ItemAppearing();
                        loose_listview.IsVisible = true;
                        // Closes the loading popup, along with any other popups still open.
                        if (PopupNavigation.Instance.PopupStack.Any()){ await Navigation.PopAllPopupAsync(); }
                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(); }
                        no_internet no_net = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(no_net);
                    }
                } catch (Exception xw)
                {
                    // The report runs in the background without being awaited, so the error popup
                    // appears immediately.
                    _ = Task.Run(() => AnalyticsService.Report(xw, "Page_Appearing"));
                    if (PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(); }
                    no_internet no_net = new no_internet("Something went wrong");
                    await Navigation.PushPopupAsync(no_net);
                }
            }
        }

        /// <summary>
        /// Builds the request URL from the mode, sort and refine text and the page number, then
        /// fetches and deserializes one page. It maps each product into product_dt and updates the
        /// paging flags; failures of the outer steps are swallowed by the final catch.
        /// </summary>
        private async Task listview_ItemAppearing()
        {
            isLoading = true;
            // After the first load i is 1; once the last row appears, loadMore is true and this
            // makes it 2.
            if (loadMore) { i++; }
            
            try
            {
                if (isThereMorePage)
                {
                    // Pushes its own loading popup only when none is open, for example when
                    // Page_Appearing has not already pushed one.
                    if (!PopupNavigation.Instance.PopupStack.Any())
                    {
                        LoadingPopupPage page = new LoadingPopupPage(3);
                        await Navigation.PushPopupAsync(page);
                    }
                    string main_api_part_12 = null;
                    // Search mode with query "tea" on page 1 yields App.Api +
                    // "api/jsonproducts?q=tea&SortBy=Name&SortOrder=Asc&pageNum=1". Category mode
                    // uses App.Api + main_api_part instead of the search path.
                    if (refine_search_str == "")
                    {
                        if (search_str != "" || !main_layout.IsVisible)
                        {
                            //Search String API
                            main_api_part_12 = App.Api + "api/jsonproducts?q=" + search_str + "&SortBy=" + api_order + "&pageNum=" + i.ToString();
                        }
                        else
                        {
                            //Find A Gift API 
                            main_api_part_12 = App.Api + main_api_part + "&SortBy=" + api_order + "&pageNum=" + i.ToString();
                        }
                    }
                    else
                    {
                        if (search_str != "" || !main_layout.IsVisible)
                        {  //Search String API With REFINE
                            // In this branch the refine text is used as stored, without
                            // lowercasing.
                            main_api_part_12 = App.Api + "api/jsonproducts?q=" + search_str + " &SortBy=" + api_order + refine_search_str + "&pageNum=" + i.ToString();
                        }
                        else
                        {//Find A Gift API With REFINE
                            main_api_part_12 = App.Api + main_api_part + "&SortBy=" + api_order + refine_search_str.ToLower() + "&pageNum=" + i.ToString();
                        }
                    }

                    try
                    {
                        ReturnMessage abx = await service.GetAsync(main_api_part_12);
                        newobject = JsonConvert.DeserializeObject<SELLEREL.model.api_cls.loose_tea_api.RootObject>(abx.ReturnData);

                        // is_null ends up true when the response can be used. It is false for a
                        // null response or an empty first page; an empty later page counts as
                        // usable and simply adds nothing.
                        Boolean is_null = true;
                        if (newobject == null)
                        {
                            is_null = false;
                        }
                        if (is_null)
                        {
                            if (newobject.products.Count <= 0 && i == 1)
                            {
                                is_null = false;
                            }
                        }

                        if (!is_null)
                        {
                            // In search mode the error stack is shown with the entered text; in
                            // category mode a "No Product Found" popup opens instead.
                            if (search_str != "" || !main_layout.IsVisible)
                            {
                                main_layout.IsVisible = false;
                                search_loader_stack.IsVisible = false;
                                error_stack.IsVisible = true;
                                error_lbl.Text = "There were no results for –“" + enter_search.Text + "”. Try another keyword or use the Refine Function in each category.";
                            }
                            else
                            {
                                error_stack.IsVisible = false;
                                search_loader_stack.IsVisible = false;

                                no_internet no_net = new no_internet("No Product Found");
                                await Navigation.PushPopupAsync(no_net);
                            }
                        }
                        else
                        {
                            // Each product is copied into a new Product, and its image path is
                            // prefixed with App.Portal.
                            foreach (Product item in newobject.products)
                            {

                                Product m = new Product();
                                m.description = item.description;
                                m.id = item.id;
                                m.image = App.Portal + item.image;
                                m.link = item.link;
                                m.name = item.name;
                                m.price = item.price;
                                m.Variants = item.Variants;
                                if (item.VariantText == "")
                                {
                                    m.VariantText = ""; m.is_vis_variant_stack = false;
                                }
                                else
                                {
                                    // Every 'g' becomes a space before " grams" is added, so
                                    // "250g" becomes "250  grams".
                                    m.VariantText = item.VariantText.Replace('g', ' ') + " grams";
                                    m.is_vis_variant_stack = true;
                                }

                                // The favourite id string is split at its commas, so only a whole id
                                // matches.
                                if (fav_list_pids.Split(',').Contains(item.id))
                                    m.fav_typ_img = "favourite2.png";
                                else
                                    m.fav_typ_img = "favourite.png";



                                // A product counts as in the cart when any order line of the first
                                // cart has its id. It then shows the grams grid instead of the bag
                                // icon and takes the line's variant id.
                                if (Dt_cart_obj.Count > 0)
                                {
                                    var qury = Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == item.id);

                                    if (qury.Any())
                                    {
                                        m.grms_grid_isvisible = true;
                                        m.shoping_img_isvisible = false;
                                        string grm_var= "";
                                        if (qury.FirstOrDefault().LineVariantId == "")
                                        {
                                            grm_var = "QTY   " + qury.FirstOrDefault().LineQuantity;
                                        }
                                        else
                                        {
                                            // The label shows the matching variant's text; when no
                                            // variant matches, it falls back to "QTY   " plus the
                                            // line quantity, as for lines with no variant.
                                            grm_var = item.Variants.Where(x => x.VariantId == qury.FirstOrDefault().LineVariantId).FirstOrDefault()?.VariantText ?? "QTY   " + qury.FirstOrDefault().LineQuantity;
                                        }
                                        m.grms_lbl_text = grm_var;
                                        m.VariantId = qury.FirstOrDefault().LineVariantId;
                                    }
                                    else
                                    {
                                        // Products not in the cart keep their own variant id and
                                        // show the bag icon with a "0g" label.
                                        m.VariantId = item.VariantId;
                                        m.grms_grid_isvisible = false;
                                        m.shoping_img_isvisible = true;
                                        m.grms_lbl_text = "0g";
                                    }
                                }
                                else
                                {
                                    m.VariantId = item.VariantId;
                                    m.grms_grid_isvisible = false;
                                    m.shoping_img_isvisible = true;
                                    m.grms_lbl_text = "0g";
                                }
                                product_dt.Add(m);
                            }
                        }
                        // With numberofpages "3", pages 1 to 3 load in turn and isThereMorePage
                        // then turns false.
                        last_page = Convert.ToInt32(newobject.numberofpages);

                        loose_listview.ItemsSource = product_dt;
                        loose_listview.IsVisible = true;
                        if (i == last_page)
                        {
                            isThereMorePage = false;
                        }
                        isLoading = false;
                        if (PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(); }
                    }
                    catch (Exception ab)
                    {
                        isLoading = false;
                        // Undoes the page advance so that the next scroll trigger retries the same
                        // page.
                        if (loadMore) { i--; }
                        if (PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(); }
                        if (search_str != "" || !main_layout.IsVisible)
                        {
                            main_layout.IsVisible = false;
                            search_loader_stack.IsVisible = false;
                            error_stack.IsVisible = true;
                            error_lbl.Text = "There were no results for –“" + enter_search.Text + "”. Try another keyword or use the Refine Function in each category.";
                        }
                        else
                        {
                            error_stack.IsVisible = false;
                            search_loader_stack.IsVisible = false;

                            no_internet no_net = new no_internet("No Product Found");
                            await Navigation.PushPopupAsync(no_net);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// From the refine view, identified by the title text, it returns to the main layout and
        /// restores the title. Otherwise it removes this page from the navigation stack.
        /// </summary>
        private void backbutton_click(object sender, System.EventArgs e)
        {
            if(Title_lbl.Text == "REFINE RESULTS")
            { search_stack_img.IsVisible = true;
                Title_lbl.Text = main_title.ToUpper();
                
                main_layout.IsVisible = true;
                footer.IsVisible = true;
                search_footer.IsVisible = false;
                main_search_layout.IsVisible = false;
            }
            else
            { 
                Navigation.RemovePage(this);
            }
        }

    }


}
