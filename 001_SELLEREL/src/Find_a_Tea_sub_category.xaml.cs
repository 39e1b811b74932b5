/*
 * Shows one tea category, or a keyword search, as a paged product list that loads the next page
 * from the API when the user scrolls near its end. The constructor builds a banner header and the
 * sort options and attaches the scroll handler. Each time the page appears, Page_Appearing resets
 * the list, loads the signed-in user's favourites and cart, and calls listview_ItemAppearing for
 * page 1. listview_ItemAppearing builds the request URL from the current search text, sort order
 * and refine filters, and maps each returned product into a display Product. The fields i,
 * isThereMorePage, isLoading, loadMore and newobject carry the paging state between those calls.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using SELLEREL.Service;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Extensions;
using SELLEREL.model.common_method;
using Rg.Plugins.Popup.Services;
using SELLEREL.model.api_cls;
using SELLEREL.model;
using static SELLEREL.model.api_cls.get_pure_cart;
using static SELLEREL.model.api_cls.loose_tea_api;
using SELLEREL.SQLite_AppSample;
using Xamarin.Essentials;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Find_a_Tea_sub_category : ContentPage
    {
        /// <summary>
        /// Rows bound to loose_listview; Page_Appearing clears it and listview_ItemAppearing
        /// appends each fetched page.
        /// </summary>
        public ObservableCollection<Product> product_dt { get; set; }
        public ObservableCollection<Facet> fact_dt { get; set; }
        public ObservableCollection<final_refine> FacetOption_dt { get; set; }
        public ObservableCollection<Variant> Dt1 { get; set; }
        /// <summary>
        /// Sort choices shown in ListView2, filled once in the constructor.
        /// </summary>
        public ObservableCollection<model.sort_list> Dt2 { get; set; }
        public ObservableCollection<refine_list1> Dt3 { get; set; }
        /// <summary>
        /// Holds at most one cart, the latest from get_pure_cart_item; product mapping reads only
        /// its first element.
        /// </summary>
        public ObservableCollection<model.api_cls.get_pure_cart.RootObject> Dt_cart_obj { get; set; }


        private readonly IAPIService service;
        string main_title = "";
        /// <summary>
        /// Appended right after "&amp;SortBy=", so it also supplies the SortOrder query parameter,
        /// e.g. "...&amp;SortBy=Name&amp;SortOrder=Asc&amp;pageNum=1".
        /// </summary>
        string api_order = "Name&SortOrder=Asc";
        /// <summary>
        /// Extra query text from the refine panel; an empty string means no filters, and it selects
        /// which of the four URL forms is built.
        /// </summary>
        string refine_search_str = "";
        /// <summary>
        /// Category endpoint path relative to App.Api; the constructor sets it to the same value as
        /// CLASSIFICATION.
        /// </summary>
        string main_api_part = "";
        string search_str = "";
        /// <summary>
        /// Banner header built once in the constructor and set as the list header again on each
        /// category load that has a subtext.
        /// </summary>
        StackLayout main_stack_main = new StackLayout();
        /// <summary>
        /// Favourite product ids joined by commas, as returned by get_fav_pid_method; left empty
        /// when no user token is stored.
        /// </summary>
        string fav_list_pids = string.Empty;
        int last_page;

        /// <summary>
        /// Current page number, starting at 1; raised before a load-more fetch and lowered again if
        /// that fetch fails.
        /// </summary>
        int i = 1;
        /// <summary>
        /// Cleared once the fetched page equals numberofpages, which stops further fetches until
        /// Page_Appearing sets it again.
        /// </summary>
        bool isThereMorePage = true;
        Product f = new Product();
        bool IS_TOGO_FOR_SEARCH = true;
        public ObservableCollection<string> a = new ObservableCollection<string>();
        Grid old_gram_stack = new Grid();
        Grid old_short_stack = new Grid();
        /// <summary>
        /// Keeps the constructor's header choice, because main_layout.IsVisible is switched off
        /// when a search finds nothing.
        /// </summary>
        bool default_header_visible;
        string CLASSIFICATION;
        string banner_subtext;
        string category_title;
        /// <summary>
        /// The most recent page response; the scroll handler compares against its last product to
        /// decide when to load more.
        /// </summary>
        model.api_cls.loose_tea_api.RootObject newobject;

        /// <summary>
        /// lbl_ti becomes the upper-cased title, classification the category endpoint, and img, h
        /// and w the banner image and its size; a false main_layout_visible opens the page in
        /// search mode with the entry focused.
        /// </summary>
        public Find_a_Tea_sub_category(string lbl_ti, bool main_layout_visible, string search_entry, string classification,string img,string subtext,double h, double w)
        {
            InitializeComponent();
            service = new APIService();
            main_layout.IsVisible = main_layout_visible;
            category_title = lbl_ti;

            StackLayout st_banner = new StackLayout();
            Image icon_of_tea = new Image() {
                Source = img,
                HeightRequest = h,
                WidthRequest = w,
                Margin =5,
                Aspect = Aspect.AspectFit
            };
            st_banner.Children.Add(icon_of_tea);

            StackLayout st_banner_desc = new StackLayout() { Margin = new Thickness(20, 10, 10, 10) };
            Label lbl_banner_subtitle = new Label() {
                Text = subtext,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 18,
                TextColor = Color.FromHex("#E0BCB6"),

            };
            Image divider_line = new Image() {
                Source = "l20.png",
                HeightRequest = 2,
                WidthRequest = 15,
                Margin=new Thickness(0,10,0,0),
                Aspect = Aspect.Fill

            };
            st_banner_desc.Children.Add(lbl_banner_subtitle);
            st_banner_desc.Children.Add(divider_line);


            Label featured_product_lbl = new Label() {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromHex("#E0BCB6"),
                Text = "FEATURED PRODUCTS",
                Margin =new Thickness(20,0,0,0),
                Opacity = 0.6
            };

            st_banner.Children.Add(st_banner_desc);
            st_banner.Children.Add(featured_product_lbl);

            main_stack_main.Children.Add(st_banner);

            banner_subtext = subtext;
            // With no subtext the banner header is dropped, and Page_Appearing keeps it dropped on
            // later loads.
            if (subtext == null)
            {
                loose_listview.Header = null;
            }

            Dt_cart_obj = new ObservableCollection<model.api_cls.get_pure_cart.RootObject>();
            product_dt = new ObservableCollection<Product>();
            fact_dt = new ObservableCollection<Facet>();
            FacetOption_dt = new ObservableCollection<final_refine>();
            main_title = lbl_ti.ToUpper();

            Dt1 = new ObservableCollection<Variant>();
            Dt2 = new ObservableCollection<model.sort_list>();
            // Display texts for ListView2, kept in the order New arrivals, Most popular, A-Z,
            // Price low to high, Price high to low.
            Dt2.Add(new model.sort_list
            {
                sort_by = "New arrivals"
            });
            Dt2.Add(new model.sort_list
            {
                sort_by = "Most popular"
            });
            Dt2.Add(new model.sort_list
            {
                sort_by = "A-Z"
            });
            Dt2.Add(new model.sort_list
            {
                sort_by = "Price low to high"
            });
            Dt2.Add(new model.sort_list
            {
                sort_by = "Price high to low"
            });

            main_api_part = classification;
            ListView2.ItemsSource = Dt2;
            CLASSIFICATION = classification;
            Title_lbl.Text = lbl_ti.ToUpper();
            default_header_visible = main_layout_visible;
            // A null search_entry leaves the entry's text as it is.
            if (search_entry != null)
            {
                enter_search.Text = search_entry;
            }

            // Only one of the two headers is made visible; the search header also takes keyboard
            // focus.
            if (main_layout.IsVisible)
            {
                default_header.IsVisible = true;
            }
            else
            {
                search_header.IsVisible = true;
                enter_search.Focus();
            }
            // Fires as each row scrolls into view and drives both the footer swap and infinite
            // scrolling.
            loose_listview.ItemAppearing += async (sender, e) =>
            {
                // Skips while a page is being fetched, so quick scrolling can't start overlapping
                // requests.
                if (isLoading) { return; }
                if (product_dt != null && product_dt.Count == 0)
                {
                    return;
                }
    
                if (newobject.products != null && newobject.products.Count > 0)
                {

                    // Last product of the most recently fetched page; its row appearing means the
                    // list's end has been reached.
                    var o = newobject.products[newobject.products.Count - 1];
                    // Rows with index 0 to 5 show the footer; any later row shows the back-to-top
                    // button instead.
                    if (product_dt.IndexOf(e.Item as Product) < 6)
                    {
                        footer.IsVisible = true;
                        bck_2_top.IsVisible = false;
                    }
                    else
                    {
                        footer.IsVisible = false;
                        bck_2_top.IsVisible = true;
                    }
                    // Ids are compared as strings, so the match holds whatever type id has.
                    if ((e.Item as Product).id.ToString() == o.id.ToString())
                    {
                        // loadMore makes listview_ItemAppearing move i to the next page before
                        // fetching.
                        loadMore = true;
                        await listview_ItemAppearing();
                    }
                }
            };



            // Called once, after all collections and headers have been set up.
            load_refine();
        }


        protected override void OnAppearing()
        {
            Page_Appearing();
            // Listens while shown: a sign-in from this page's popups reloads the list.
            MessagingCenter.Subscribe<App>(Application.Current as App, "RefreshFineATeaSubCategory", sender => Page_Appearing());
            base.OnAppearing();

        }

        /// <summary>
        /// Drops the refresh subscription so only a page on screen reloads on sign-in.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<App>(Application.Current, "RefreshFineATeaSubCategory");

        }

        /// <summary>
        /// Set by the scroll handler and cleared by Page_Appearing; when true the next fetch asks
        /// for page i + 1.
        /// </summary>
        bool loadMore;
        /// <summary>
        /// Set at the start of a fetch and cleared once its results are shown or it fails.
        /// </summary>
        bool isLoading;

        /// <summary>
        /// Fetches page i, appends its products to product_dt and updates paging state; used for
        /// the first page and for each later one.
        /// </summary>
        async Task listview_ItemAppearing()
        {

            isLoading = true;
            // A first-page load from Page_Appearing runs with loadMore false, so i stays at 1.
            if (loadMore)
            {
                i++;
            }

            if (isThereMorePage)
            {
                    // Only opens a loading popup when none is shown; Page_Appearing has already
                    // opened one on the first load.
                    if (!PopupNavigation.Instance.PopupStack.Any())
                    {
                        LoadingPopupPage loading_popup = new LoadingPopupPage(3d);
                        await Navigation.PushPopupAsync(loading_popup);
                    }

                string str = null;
                // Search mode (search text present or main layout hidden) uses the keyword
                // endpoint, otherwise the category endpoint, and each of these adds
                // refine_search_str when it is not empty. E.g. search "green", page 2, no refine:
                // App.Api + "api/jsonproducts?q=green&SortBy=Name&SortOrder=Asc&pageNum=2".
                if (refine_search_str == "")
                {
                    if (search_str != "" || !main_layout.IsVisible)
                    {
                        str = App.Api + "api/jsonproducts?q=" + search_str + "&SortBy=" + api_order + "&pageNum=" + i.ToString();
                    }
                    else
                    {
                        str = App.Api + main_api_part + "&SortBy=" + api_order + "&pageNum=" + i.ToString();
                    }
                }
                else if (search_str != "" || !main_layout.IsVisible)
                {
                    str = App.Api + "api/jsonproducts?q=" + search_str + " &SortBy=" + api_order + refine_search_str + "&pageNum=" + i.ToString();
                }

                else
                {

                    // Only the category form lower-cases the refine filters before appending them.
                    str = App.Api + main_api_part + "&SortBy=" + api_order + refine_search_str.ToLower() + "&pageNum=" + i.ToString();
                }
                try
                {

                    var result = await service.GetAsync(str);
                    // Deserialises the page into newobject, replacing the previous page that the
                    // scroll handler compares against.
                    newobject = JsonConvert.DeserializeObject<model.api_cls.loose_tea_api.RootObject>(result.ReturnData);

                    // Reads as newobject == null || (no products && i == 1), so an empty later
                    // page is not treated as no results and just adds nothing.
                    if (newobject == null || newobject.products.Count <= 0 && i == 1)
                    {
                        if (search_str != "" || !main_layout.IsVisible)
                        {
                            main_layout.IsVisible = false;
                            search_loader_stack.IsVisible = false;
                            error_stack.IsVisible = true;
                            error_lbl.Text = "There were no results for –“" + enter_search.Text + "”. Try another keyword or use the Refine Function in each category.";
                            return;
                        }
                        else
                        {
                            error_stack.IsVisible = true;
                            search_loader_stack.IsVisible = false;
                            error_lbl.Text = "There were no products matching your request.\n Refine your criteria or use the Search function.";
                            return;
                        }


                    }


                    // Maps each API product into a fresh Product; the f field is not touched here.
                    foreach (var item in newobject.products)
                    {
                        Product f = new Product();
                        f.description = item.description;
                        f.id = item.id;
                        // The API's image path is relative, so App.Portal is put in front of it.
                        f.image = App.Portal + item.image;
                        f.link = item.link;
                        f.name = item.name;
                        f.price = item.price;
                        f.Variants = item.Variants;

                        // An empty VariantText hides the variant stack. Otherwise every 'g'
                        // becomes a space and " grams" is added, so "250g" shows as "250  grams".
                        if (item.VariantText == "")
                        {
                            f.VariantText = "";
                            f.is_vis_variant_stack = false;
                        }
                        else
                        {
                            f.VariantText = item.VariantText.Replace('g', ' ') + " grams";
                            f.is_vis_variant_stack = true;
                        }

                        // fav_list_pids is one string, split at its commas so that only a whole
                        // favourite id matches.
                        if (fav_list_pids.Split(',').Contains(item.id))
                        {
                            f.fav_typ_img = "favourite2.png";
                        }
                        else
                        {
                            f.fav_typ_img = "favourite.png";
                        }



                        // With a cart loaded, a product that already has an order line shows its
                        // amount in the grams grid instead of the shopping icon.
                        if (Dt_cart_obj.Count > 0)
                        {
                            var qury = Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == item.id);
                            if (qury.Any())
                            {
                                f.grms_grid_isvisible = true;
                                f.shoping_img_isvisible = false;

                                string sample_txt = "";
                                // A line without a variant id shows its quantity, e.g. "QTY   3";
                                // a line with one shows that variant's text.
                                if (qury.FirstOrDefault().LineVariantId == "")
                                {
                                    sample_txt = "QTY   " + qury.FirstOrDefault().LineQuantity.ToString();
                                }
                                else
                                {
                                    // If the cart's variant id is no longer in this product's
                                    // Variants, the quantity is shown instead.
                                    sample_txt = item.Variants.Where(x => x.VariantId == qury.FirstOrDefault().LineVariantId).FirstOrDefault()?.VariantText ?? "QTY   " + qury.FirstOrDefault().LineQuantity.ToString();
                                }
                                f.grms_lbl_text = sample_txt;
                                // Takes the variant from the cart line, so the row matches what is
                                // already in the cart.
                                f.VariantId = qury.FirstOrDefault().LineVariantId;

                            }
                            else
                            {
                                // Products not in the cart, or no cart at all, take the API's
                                // variant id and show "0g" with the shopping icon.
                                f.VariantId = item.VariantId;
                                f.grms_grid_isvisible = false;
                                f.shoping_img_isvisible = true;
                                f.grms_lbl_text = "0g";
                            }
                        }
                        else
                        {
                            f.VariantId = item.VariantId;
                            f.grms_grid_isvisible = false;
                            f.shoping_img_isvisible = true;
                            f.grms_lbl_text = "0g";
                        }


                        product_dt.Add(f);
                    }


                    // numberofpages is converted to an int each time a page arrives, so the page
                    // count in use always comes from the latest response.
                    last_page = Convert.ToInt32(newobject.numberofpages);

                    // Binds the same collection again; the items just added are already in it.
                    loose_listview.ItemsSource = product_dt;
                    loose_listview.IsVisible = true;

                    // Once page i is the last page, the scroll handler's calls do nothing further.
                    if (i == last_page)
                    {
                        isThereMorePage = false;
                    }

                    isLoading = false;
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }

                }
                catch (Exception)
                {
                    isLoading = false;
                    // Lowers i back to the page that failed, so the next time the last row appears
                    // it asks for the same page again.
                    if (loadMore)
                        i--;
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }

                    // The error text depends on search mode; in category mode the banner header is
                    // removed as well.
                    if (search_str != "" || !main_layout.IsVisible)
                    {
                        main_layout.IsVisible = false;
                        search_loader_stack.IsVisible = false;
                        error_stack.IsVisible = true;
                        error_lbl.Text = "There were no results for –“" + enter_search.Text + "”. Try another keyword or use the Refine Function in each category.";


                    }
                    else
                    {
                        error_stack.IsVisible = true;
                        loose_listview.Header = null;
                        search_loader_stack.IsVisible = false;
                        error_lbl.Text = "There were no products matching your request.\n Refine your criteria or use the Search function.";
                    }
                }

            }
        }

        /// <summary>
        /// Reloads the list from page 1 every time the page appears, and again on the sign-in
        /// refresh message; search mode only shows the search header.
        /// </summary>
        private async void Page_Appearing()
        {
            if (main_layout.IsVisible)
            {
                LoadingPopupPage loading_popup = new LoadingPopupPage(3d);
                await Navigation.PushPopupAsync(loading_popup);
                try
                {
                    // With no connection, the popup is closed and an internet warning shown
                    // instead of loading.
                    string connectionStatus = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";

                    if (connectionStatus == "Connected")
                    {
                        // Resets the list, and loadMore false keeps the next fetch at page 1
                        // instead of the next page.
                        newobject = null;

                        product_dt.Clear();
                        loose_listview.ItemsSource = null;
                        loose_listview.IsVisible = false;
                        loadMore = false;


                        // Reads the stored login row with key 1.
                        var t = App._sqLiteConnection.Get<Login_sql>(1);
                        add_to_cart obj = new add_to_cart();
                        // A stored token equal to "hello" skips the favourites and cart lookups,
                        // so every product then shows the plain favourite icon and the shopping
                        // icon.
                        if (t.access_token != "hello")
                        {
                            fav_list_pids = await service.get_fav_pid_method();
                            var rot = await service.get_pure_cart_item();
                            Dt_cart_obj.Clear();
                            if (rot != null)
                            {
                                Dt_cart_obj.Add(rot);
                            }
                        }

                        string str = "";
                        // Chooses the list header for the load: none in search mode, the banner in
                        // category mode when a subtext was given.
                        if (refine_search_str == "")

                        {
                            if (search_str != "" || !main_layout.IsVisible)
                            {
                                loose_listview.Header = null;
                                str = App.Api + "api/jsonproducts?q=" + search_str + "&SortBy=" + api_order + "&pageNum=1";
                            }
                            else
                            {
                                if (banner_subtext == null)
                                {
                                    loose_listview.Header = null;
                                }
                                else
                                {
                                    loose_listview.Header = main_stack_main;
                                }
                                str = App.Api + CLASSIFICATION + "&SortBy=" + api_order + "&pageNum=1";
                            }
                        }
                        else if (search_str != "" || !main_layout.IsVisible)
                        {
                            // Each refine group is a StackLayout whose child 0 is skipped; each
                            // later child is a Grid whose first StackLayout holds an Image and a
                            // Label, and the casts throw if that layout differs.
                            for (int w = 0; w < Refine_listview.Children.Count; w++)
                            {
                                var refine_stack = (StackLayout)Refine_listview.Children[w];

                                for (int e = 0; e < refine_stack.Children.Count; e++)
                                {
                                    if (e != 0)
                                    {
                                        Grid g = (Grid)refine_stack.Children[e];
                                        StackLayout s = (StackLayout)g.Children[0];
                                        (s.Children[0] as Image).Source = "check.png";
                                        (s.Children[1] as Label).TextColor = Color.FromHex("#efdaa4");

                                    }
                                }
                            }


                            str = App.Api + "api/jsonproducts?q=" + search_str + "&SortBy=" + api_order + "&pageNum=1";
                        }
                        else
                        {
                            if (banner_subtext == null)
                            {
                                loose_listview.Header = null;
                            }
                            else
                            {
                                loose_listview.Header = main_stack_main;
                            }

                            str = App.Api + CLASSIFICATION + "&SortBy=" + api_order + "&pageNum=1";
                        }


                        // Paging restarts at page 1, and it must be reset before the fetch because
                        // that call reads i and isThereMorePage.
                        i = 1;
                        isThereMorePage = true;
                        // Awaited so the loading popup is closed only after the first page has
                        // been shown.
                        await listview_ItemAppearing();

                        loose_listview.IsVisible = true;

                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }

                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }

                        no_internet w = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(w);
                    }
                }
                catch (Exception o)
                {
                    // The error is sent to AnalyticsService on a background task without waiting,
                    // and the user sees a generic message.
                    _ = Task.Run(() => AnalyticsService.Report(o));
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }

                    no_internet w = new no_internet("Something went wrong");
                    await Navigation.PushPopupAsync(w);
                }
            }
            else
            {
                // In search mode nothing loads on appearing; the search header stays up for new
                // text.
                search_header.IsVisible = true;
            }

        }

        async void backbutton_click(System.Object sender, System.EventArgs e)
        {
            // The title reads "REFINE RESULTS" while the refine panel is open, so back closes the
            // panel instead of leaving the page.
            if (Title_lbl.Text == "REFINE RESULTS")
            {
                await remove_animate_refinelist();
                // Gives the closing animation time to finish before the headers and footer are
                // shown again.
                await Task.Delay(500);

                footer.IsVisible = true;

                // Restores the header the page was opened with: the category title and layout, or
                // the search header.
                if (default_header_visible)
                {
                    search_stack_img.IsVisible = true;
                    Title_lbl.Text = main_title.ToUpper();
                    main_layout.IsVisible = true;
                    default_header.IsVisible = true;
                }
                else
                {
                    search_header.IsVisible = true;
                }
                search_footer.IsVisible = false;
                main_search_layout.IsVisible = false;

            }
            else
            {
                // Outside the refine panel, back removes this page from the navigation stack.
                Navigation.RemovePage(this);
            }

        }
    }
}
