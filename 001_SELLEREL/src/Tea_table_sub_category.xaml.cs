/*
 * Shows a paged product list for either a category (the classification path passed in) or a
 * keyword search, and marks the products that are favourites or already in the cart. OnAppearing
 * runs Page_Appearing, which, in category mode, checks connectivity, reloads the favourite ids and
 * the cart for a signed-in user, resets paging and calls listview_ItemAppearing for page 1.
 * listview_ItemAppearing builds each request from shared fields (search_str, main_api_part,
 * api_order, refine_search_str and the page counter i), maps the returned products into product_dt
 * and updates the paging flags. The ItemAppearing handler set in the constructor calls it again
 * when the last row of the latest page scrolls in, while isLoading keeps requests from
 * overlapping.
 */
using FFImageLoading.Forms;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SELLEREL.model;
using SELLEREL.model.api_cls;
using Rg.Plugins.Popup.Extensions;
using System.Net.Http;
using Newtonsoft.Json;
using SELLEREL.SQLite_AppSample;
using SELLEREL.model.common_method;
using SELLEREL.Service;
using static SELLEREL.model.api_cls.loose_tea_api;
using static SELLEREL.model.api_cls.get_pure_cart;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Tea_table_sub_category : ContentPage
    {
        bool is_back_to_touch = true;
        string main_title = "";
        bool is_first = true;
        /// <summary>
        /// Sort value placed after "&amp;SortBy=" in every request URL; it carries its own
        /// "&amp;SortOrder=Asc" pair, so the default sorts by name ascending.
        /// </summary>
        string api_order = "Name&SortOrder=Asc";

        /// <summary>
        /// Extra refine filters appended after the sort part; while this is empty, URLs are built
        /// without it.
        /// </summary>
        string refine_search_str = "";
        /// <summary>
        /// Category request path taken from the classification argument; the URL joins it straight
        /// to "&amp;SortBy=" without adding a "?", so it must already hold its own query start.
        /// </summary>
        string main_api_part = "";
        /// <summary>
        /// Keyword for the search endpoint; a non-empty value, or a hidden main_layout, switches
        /// requests from the category path to api/jsonproducts?q=.
        /// </summary>
        string search_str = "";

        /// <summary>
        /// Banner header built in the constructor; Page_Appearing sets it as the list header only
        /// in category mode.
        /// </summary>
        StackLayout main_stack_main = new StackLayout();

        /// <summary>
        /// Comma-separated favourite product ids, fetched only for a signed-in user; it stays empty
        /// otherwise.
        /// </summary>
        string fav_list_pids = string.Empty;
        /// <summary>
        /// Page count from the latest response; loading stops once i equals it.
        /// </summary>
        int last_page;
        /// <summary>
        /// 1-based page number of the current request; Page_Appearing resets it to 1, and the
        /// loader moves it forward, or back after a failure.
        /// </summary>
        int i = 1;
        /// <summary>
        /// Cleared once the last page has loaded; after that, listview_ItemAppearing sends no
        /// request.
        /// </summary>
        bool isThereMorePage = true;
        /// <summary>
        /// Set by the scroll handler so the next load advances i; Page_Appearing clears it so the
        /// first load stays on page 1.
        /// </summary>
        bool loadMore;
        /// <summary>
        /// True while a page request runs; the scroll handler ignores rows during that time.
        /// </summary>
        bool isLoading;
        /// <summary>
        /// Most recent page response; the scroll handler compares each appearing row with its last
        /// product.
        /// </summary>
        loose_tea_api.RootObject newobject;
        /// <summary>
        /// Rows bound to loose_listview; each page is appended, and Page_Appearing clears the list
        /// before a reload.
        /// </summary>
        public ObservableCollection<Product> product_dt { get; set; }
        public ObservableCollection<Facet> fact_dt { get; set; }
        public ObservableCollection<final_refine> FacetOption_dt { get; set; }
        /// <summary>
        /// Holds at most one cart, whose order lines mark which products are already in the bag.
        /// </summary>
        public ObservableCollection<get_pure_cart.RootObject> Dt_cart_obj { get; set; }
        private CancellationTokenSource cts;
        /// <summary>
        /// Scrolls back to the first row and swaps the back-to-top button for the footer, which
        /// matches what the scroll handler shows for the first six rows.
        /// </summary>
        private void back_2_top_Tapped(object sender, EventArgs e)
        {
            is_back_to_touch = false;
            loose_listview.ScrollToTop(animate: true);
            footer.IsVisible = true;
            bck_2_top.IsVisible = false;
        }
        public ObservableCollection<Variant> Dt1 { get; set; }
        /// <summary>
        /// Sort option labels shown in ListView2, filled once in the constructor.
        /// </summary>
        public ObservableCollection<sort_list> Dt2 { get; set; }
        public ObservableCollection<refine_list1> Dt3 { get; set; }
        private IAPIService service { get; }

        Product f = new Product();
        bool IS_TOGO_FOR_SEARCH = true;
        public ObservableCollection<string> a = new ObservableCollection<string>();
        /// <summary>
        /// Builds the banner header from img (sized h by w), subtext and a fixed caption, fills the
        /// sort list, and picks category mode (main_layout_visible true, default header) or search
        /// mode (search header, optional pre-filled text). No data loads here; loading starts when
        /// the page appears.
        /// </summary>
        public Tea_table_sub_category(string lbl_ti, bool main_layout_visible, string search_entry, string classification, string img, string subtext, double h, double w)
        {
            InitializeComponent();

            service = new APIService();
            cts = new CancellationTokenSource();

            Dt_cart_obj = new ObservableCollection<get_pure_cart.RootObject>();

            StackLayout header1 = new StackLayout { };
            Image single_st_img = new Image
            {
                Margin = 5,
                Aspect = Aspect.AspectFit,
                Source = img
            };

            single_st_img.HeightRequest = h;
            single_st_img.WidthRequest = w;
            header1.Children.Add(single_st_img);

            StackLayout header2_stack = new StackLayout
            {
                Margin = new Thickness(20, 10, 10, 10)
            };
            Label sub_head_lbl = new Label
            {
                Text = subtext,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 18,
                TextColor = Color.FromHex("#E0BCB6"),
            };
            Image line_img = new Image
            {
                Margin = new Thickness(0, 10, 0, 0),
                HeightRequest = 2,
                WidthRequest = 15,
                Source = "l20.png",
                Aspect = Aspect.Fill,
            };
            header2_stack.Children.Add(sub_head_lbl);
            header2_stack.Children.Add(line_img);

            Label s_lbl = new Label
            {
                Opacity = 0.6,
                Margin = new Thickness(20, 0, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromHex("#E0BCB6"),
                Text = "FEATURED PRODUCTS"
            };

            header1.Children.Add(header2_stack);
            header1.Children.Add(s_lbl);

            main_stack_main.Children.Add(header1);

            is_first = true;
            product_dt = new ObservableCollection<Product>();
            fact_dt = new ObservableCollection<Facet>();
            FacetOption_dt = new ObservableCollection<final_refine>();

            // Kept upper-cased so backbutton_click can restore the title after leaving the refine
            // view.
            main_title = lbl_ti.ToUpper();
            Dt1 = new ObservableCollection<Variant>();
            Dt2 = new ObservableCollection<sort_list>();
            Dt2.Add(new sort_list { sort_by = "New arrivals" });
            Dt2.Add(new sort_list { sort_by = "Most popular" });
            Dt2.Add(new sort_list { sort_by = "A-Z" });
            Dt2.Add(new sort_list { sort_by = "Price low to high" });
            Dt2.Add(new sort_list { sort_by = "Price high to low" });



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
            // Only a non-null search text is copied into the entry.
            if (search_entry != null)
                enter_search.Text = search_entry;

            // Infinite scroll: rows from index 6 onward swap the footer for the back-to-top
            // button, and the row that matches the last product of the latest page triggers the
            // next page.
            loose_listview.ItemAppearing += async (sender, e) =>
            {
                // Skips while a request runs or before any row has loaded; because && binds
                // tighter than ||, this reads as isLoading || (product_dt not null and empty).
                if (isLoading || product_dt != null && product_dt.Count == 0)
                    return;

                if (newobject.products != null && newobject.products.Count > 0)
                {
                    Product lastPData = newobject.products[newobject.products.Count - 1];
                    // IndexOf gives the row position in product_dt, and rows 0 to 5 count as the
                    // top of the list.
                    if ((product_dt.IndexOf(e.Item as Product) < 6))
                    {
                        footer.IsVisible = true;
                        bck_2_top.IsVisible = false;
                    }
                    else
                    {
                        footer.IsVisible = false;
                        bck_2_top.IsVisible = true;
                    }
                    // Ids are compared as strings; for example, with 10 products per page, row 9
                    // of page 1 sets loadMore and the loader requests page 2.
                    if ((e.Item as Product).id.ToString() == lastPData.id.ToString())
                    {
                        loadMore = true;
                        await listview_ItemAppearing();
                    }

                }
            };

        }
        protected override void OnAppearing()
        {
            // Reloads first, then listens for the refresh message while the page is shown.
            Page_Appearing();
            // Listens while shown: a sign-in from this page's popups reloads the list.
            MessagingCenter.Subscribe<App>(Application.Current as App, "RefreshTeaTableSubCategory", sender => Page_Appearing());
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Unsubscribing here keeps a hidden page from reloading when the message is sent.
            MessagingCenter.Unsubscribe<App>(Application.Current, "RefreshTeaTableSubCategory");
        }
        Grid old_gram_stack = new Grid();

        Grid old_short_stack = new Grid();

        ImageSource banner_img;

        string banner_subtext;
        /// <summary>
        /// Loads one page into product_dt: it advances i when loadMore is set, sends a request
        /// unless the last page is already loaded, maps each product with its favourite and cart
        /// state, then updates last_page and isThereMorePage. If the request fails, it steps i back
        /// so the same page is requested again.
        /// </summary>
        async Task listview_ItemAppearing()
        {
            isLoading = true;
            if (loadMore)
                i++;

            if (isThereMorePage)
            {
                // Shows a loading popup only when none is open, so Page_Appearing's own popup is
                // not stacked.
                if (!PopupNavigation.Instance.PopupStack.Any())
                {
                    LoadingPopupPage popup_one = new LoadingPopupPage(3);
                    await Navigation.PushPopupAsync(popup_one, true);
                }

                string URL = null;
                // Four URL forms: the search or category path, each with or without the refine
                // filters; search mode applies whenever search_str is set or main_layout is
                // hidden, and the page number always comes last.
                if (refine_search_str == "")
                {
                    if (search_str != "" || main_layout.IsVisible == false)
                    {
                        URL = App.Api + "api/jsonproducts?q=" + search_str + "&SortBy=" + api_order + "&pageNum=" + i;
                    }
                    else
                    {
                        URL = App.Api + main_api_part + "&SortBy=" + api_order + "&pageNum=" + i;
                    }
                }
                else
                {
                    if (search_str != "" || main_layout.IsVisible == false)
                    {
                        URL = App.Api + "api/jsonproducts?q=" + search_str + " &SortBy=" + api_order + refine_search_str + "&pageNum=" + i;
                    }
                    else
                    {
                        URL = App.Api + main_api_part + "&SortBy=" + api_order + refine_search_str + "&pageNum=" + i;
                    }

                }

                try
                {
                    ReturnMessage ce = await service.GetAsync(URL);

                    newobject = JsonConvert.DeserializeObject<loose_tea_api.RootObject>(ce.ReturnData);

                    // A null body or an empty first page counts as no results; an empty later page
                    // does not.
                    bool errorbool = true;
                    if (newobject == null)
                    {
                        errorbool = false;
                    }

                    if (errorbool && newobject.products.Count <= 0 && i == 1)
                    {
                        errorbool = false;
                    }

                    // Search mode shows the inline message quoting the entry text; category mode
                    // shows a popup instead.
                    if (!errorbool)
                    {
                        if (search_str != "" || main_layout.IsVisible == false)
                        {
                            main_layout.IsVisible = false;
                            search_loader_stack.IsVisible = false;
                            error_stack.IsVisible = true;
                            error_lbl.Text = $"There were no results for –“{enter_search.Text}”. Try another keyword or use the Refine Function in each category.";
                        }
                        else
                        {
                            error_stack.IsVisible = false;
                            search_loader_stack.IsVisible = false;
                            var noItem = new no_internet("No Product Found");
                            await Navigation.PushPopupAsync(noItem);
                        }
                        return;
                    }

                    foreach (var item in newobject.products)
                    {
                        var c = new Product();
                        c.description = item.description;
                        c.id = item.id;
                        // Image paths arrive relative and get App.Portal as a prefix.
                        c.image = App.Portal + item.image;
                        c.link = item.link;
                        c.name = item.name;
                        c.price = item.price;
                        c.Variants = item.Variants;

                        // An empty VariantText hides the variant stack; otherwise each 'g' becomes
                        // a space and " grams" is added, so "250g" shows as "250  grams" with two
                        // spaces.
                        if (item.VariantText == "")
                        {
                            c.VariantText = "";
                            c.is_vis_variant_stack = false;
                        }
                        else
                        {
                            c.VariantText = item.VariantText.Replace('g', ' ') + " grams";
                            c.is_vis_variant_stack = true;
                        }

                        // fav_list_pids is one string, split at its commas to match whole ids.
                        if (fav_list_pids.Split(',').Contains(item.id))
                        {
                            c.fav_typ_img = "favourite2.png";
                        }
                        else
                        {
                            c.fav_typ_img = "favourite.png";
                        }

                        // Only the first cart is read, and the first order line for this product
                        // id decides how the row marks it as in the bag.
                        if (Dt_cart_obj.Count > 0)
                        {
                            var qury = Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == item.id);
                            if (qury.Any())
                            {
                                c.grms_grid_isvisible = true;
                                c.shoping_img_isvisible = false;
                                string w = "";
                                // A line without a variant shows its quantity, for example "QTY
                                // 2"; a line with a variant shows that variant's text, and falls
                                // back to the quantity label when none of this product's variants
                                // has that id.
                                if (qury.FirstOrDefault().LineVariantId == "")
                                {
                                    w = "QTY   " + qury.FirstOrDefault().LineQuantity;
                                }
                                else
                                {
                                    w = item.Variants.Where(x => x.VariantId == qury.FirstOrDefault().LineVariantId).FirstOrDefault()?.VariantText ?? "QTY   " + qury.FirstOrDefault().LineQuantity;
                                }

                                c.grms_lbl_text = w;
                                // The row takes the cart line's variant id, so it shows what is in
                                // the bag rather than the product default.
                                c.VariantId = qury.FirstOrDefault().LineVariantId;
                            }
                            else
                            {
                                // Not in the cart: the row uses the default variant id from the
                                // response, shows the shop icon and resets the label to "0g".
                                c.VariantId = item.VariantId;
                                c.grms_grid_isvisible = false;
                                c.shoping_img_isvisible = true;
                                c.grms_lbl_text = "0g";
                            }
                        }
                        else
                        {
                            c.VariantId = item.VariantId;
                            c.grms_grid_isvisible = false;
                            c.shoping_img_isvisible = true;
                            c.grms_lbl_text = "0g";
                        }

                        product_dt.Add(c);
                    }

                    // Example: with numberofpages 3, loading the page where i == 3 clears
                    // isThereMorePage.
                    last_page = Convert.ToInt32(newobject.numberofpages);

                    // Rebinding the same collection after each page also makes the list visible
                    // again after Page_Appearing hid it.
                    loose_listview.ItemsSource = product_dt;
                    loose_listview.IsVisible = true;
                    if (i == last_page)
                    {
                        isThereMorePage = false;
                    }

                    isLoading = false;

                    // Closes the loading popup, whichever load opened it.
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }
                }
                catch (Exception asa)
                {
                    isLoading = false;
                    // Undoes the page step so the next scroll retries the same page.
                    if (loadMore)
                        i--;
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }

                    if (search_str != "" || main_layout.IsVisible == false)
                    {
                        main_layout.IsVisible = false;
                        search_loader_stack.IsVisible = false;
                        error_stack.IsVisible = true;
                        error_lbl.Text = $"There were no results for –“{enter_search.Text}”. Try another keyword or use the Refine Function in each category.";
                    }
                    else
                    {
                        error_stack.IsVisible = false;
                        search_loader_stack.IsVisible = false;
                        var noItem = new no_internet("No Product Found");
                        await Navigation.PushPopupAsync(noItem);
                    }
                }
            }

        }
        /// <summary>
        /// Full reload that runs only in category mode (main_layout visible); in search mode it
        /// just shows the search header.
        /// </summary>
        private async void Page_Appearing()
        {
            if (main_layout.IsVisible == true)
            {
                LoadingPopupPage popup_one = new LoadingPopupPage(3);
                await Navigation.PushPopupAsync(popup_one, true);
                try
                {
                    // Connectivity is checked before any request; when offline, the loading popup
                    // closes and a connection popup is shown.
                    var stataus = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                    if (stataus == "Connected")
                    {
                        // Clears the previous results so the loader starts from an empty list, and
                        // loadMore false keeps i at 1 for the next load.
                        newobject = null;
                        product_dt.Clear();

                        loose_listview.ItemsSource = null;
                        loose_listview.IsVisible = false;
                        loadMore = false;


                        // The row with key 1 of the local login table holds the stored access
                        // token.
                        Login_sql query_name = App._sqLiteConnection.Get<Login_sql>(1);

                        add_to_cart cart = new add_to_cart();




                        // Favourites and cart are fetched only when the stored token is not the
                        // literal "hello"; otherwise fav_list_pids and Dt_cart_obj keep their
                        // earlier values.
                        if (query_name.access_token != ("hello"))
                        {
                            fav_list_pids = await service.get_fav_pid_method();
                            get_pure_cart.RootObject pure_cart_obj = await service.get_pure_cart_item();

                            // A null cart means the bag is empty: Dt_cart_obj is emptied too.
                            Dt_cart_obj.Clear();
                            if (pure_cart_obj != null)
                            {
                                Dt_cart_obj.Add(pure_cart_obj);
                            }
                        }





                        string URL = null;
                        if (refine_search_str == "")
                        {
                            if (search_str != "" || main_layout.IsVisible == false)
                            {
                                URL = App.Api + "api/jsonproducts?q=" + search_str + "&SortBy=" + api_order + "&pageNum=1";
                            }
                            else
                            {
                                // The banner header is attached only in category mode; search
                                // results get no header from here.
                                loose_listview.Header = main_stack_main;

                                URL = App.Api + main_api_part + "&SortBy=" + api_order + "&pageNum=1";
                            }
                        }
                        else
                        {
                            if (search_str != "" || main_layout.IsVisible == false)
                            {
                                URL = App.Api + "api/jsonproducts?q=" + search_str + " &SortBy=" + api_order + refine_search_str + "&pageNum=1";
                            }
                            else
                            {
                                loose_listview.Header = main_stack_main;

                                URL = App.Api + main_api_part + "&SortBy=" + api_order + refine_search_str + "&pageNum=1";
                            }
                        }

                        // Paging is reset before the first request, so returning to the page
                        // starts again from page 1.
                        i = 1;
                        isThereMorePage = true;
                        await listview_ItemAppearing();

                        loose_listview.IsVisible = true;

                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                        var noItem = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(noItem);
                    }
                }
                catch (Exception e)
                {
                    // The error is reported on a background task that is not awaited; the loading
                    // popup then closes and a generic error popup is shown.
                    Task.Run(() => AnalyticsService.Report(e));
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }
                    var noItem = new no_internet("Something went wrong");
                    await Navigation.PushPopupAsync(noItem);
                }
            }
            else
            {
                search_header.IsVisible = true;
            }
        }
        /// <summary>
        /// In the refine view (title "REFINE RESULTS"), the back button restores the main list view
        /// and its title; anywhere else it removes this page from the navigation stack.
        /// </summary>
        private void backbutton_click(object sender, EventArgs e)
        {
            if (Title_lbl.Text == "REFINE RESULTS")
            {
                search_stack_img.IsVisible = true;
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
