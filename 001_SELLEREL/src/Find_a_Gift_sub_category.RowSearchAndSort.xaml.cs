/*
 * Handles the taps on the gift sub-category page: opening a product's quantity picker, toggling a
 * favourite, entering and leaving search, choosing a sort order and loading the refine filters.
 * The picker, favourite and refine actions check CrossConnectivity and show a no_internet popup
 * when offline. The picker and favourite actions also read login row 1 and show an account popup
 * instead when its token equals "hello". Loading popups are pushed before the work starts and
 * cleared with PopAllPopupAsync before any result popup appears. Search, cancel and sort set the
 * shared fields search_str and api_order and then call Page_Appearing, while refine builds
 * FacetOption_dt for Refine_listview.
 */
using FFImageLoading.Forms;
using Plugin.Connectivity;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using SELLEREL.model;
using SELLEREL.SQLite_AppSample;
using static SELLEREL.model.api_cls.loose_tea_api;

namespace SELLEREL
{
    public partial class Find_a_Gift_sub_category : ContentPage
    {
        //start add to cart products selection
        async void grid_tap_for_shoping(object sender, EventArgs e)
        {
            // Opens the quantity picker for the tapped product. The loading popup is pushed only
            // when the device is online, and each branch clears the popup stack before showing
            // anything else, so the loading popup never stays over the picker or the account
            // popup.
            var CheckPopup = new LoadingPopupPagemytwg();

            // Connectivity is turned into a label and compared back, so only "Connected" goes
            // ahead.
            var networkConnection = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";


            if (networkConnection == "Connected")
            {
                await Navigation.PushPopupAsync(CheckPopup, true);
                // Login row 1 holds the access token. When it equals "hello" the tap counts as not
                // signed in: the page name goes into App.originPageName and the no_account popup
                // is shown instead of the picker.
                if (App._sqLiteConnection.Get<Login_sql>(1).access_token == "hello")
                {

                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }
                    //UnAuthenthicated  popup
                    App.originPageName = "Find_a_Gift_sub_category";
                    var securepage = new no_account();
                    await Navigation.PushPopupAsync(securepage, true);

                }
                else
                {

                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }

                    // The picker list is rebuilt on every tap, so Dt1 is emptied and the list view
                    // detached before the new rows are added.
                    Dt1.Clear();
                    ListView1.ItemsSource = null;

                    list_grams.IsVisible = true;

                    // The tapped Grid's BindingContext is the product. It is kept in
                    // grid_in_click, and its grms_lbl_text decides which row starts out selected.
                    grid_in_click = (Product)((Grid)sender).BindingContext;

                    var list_con = grid_in_click;

                    #region Gram
                    // Products with more than two variants get a leading "0g" row, with id and
                    // price "0", followed by their own variants, so Dt1 has at least four rows.
                    // Products with zero to two variants get 21 generated rows whose texts are 0
                    // to 20. Either way index 1 always exists.
                    if (list_con.Variants.Count > 2)//General
                    {
                        Variant j = new Variant();
                        j.VariantId = "0";
                        j.VariantPrice = "0";
                        j.VariantText = "0" + "g";
                        Dt1.Add(j);

                        foreach (var item in list_con.Variants)
                        {
                            Dt1.Add(item);
                        }

                    }
                    else if (list_con.Variants.Count < 3)//Loose Tea
                    {
                        for (int i = 0; i < 21; i++)
                        {
                            Dt1.Add(new Variant()
                            {
                                VariantId = "0",
                                VariantPrice = "0",
                                VariantText = i.ToString(),
                                bg_color = "#201B19"
                            });
                        }

                    }

                    // Every row, including those taken from the product, is reset to the
                    // unselected background before one row is highlighted.
                    foreach (var i in Dt1)
                    {
                        i.bg_color = "#201B19";
                    }

                    // Index of the row to highlight. It defaults to 1, which is the first real
                    // variant in the general case or the row "1" in the generated case.
                    var to_find1 = 1;

                    for (int i = 0; i < Dt1.Count(); i++)
                    {
                        // Finds the row that matches the label shown on the product. A label
                        // without "g" is compared by its trailing digits, so a label ending in "5"
                        // matches VariantText "5" at index 5 of the generated rows. A label with
                        // "g" must equal a VariantText exactly. A match at index 0 is moved to 1,
                        // so the zero row is never selected. A null or empty label keeps the
                        // default of 1.
                        if (!string.IsNullOrEmpty(grid_in_click.grms_lbl_text))
                        {
                            if (!grid_in_click.grms_lbl_text.Contains("g"))
                            {
                                Regex regx = new Regex(@"\d+$");
                                Match match = regx.Match(grid_in_click.grms_lbl_text.ToString());

                                if (match.Success)
                                {
                                    if (match.ToString() == Dt1[i].VariantText)
                                    {
                                        to_find1 = i == 0 ? 1 : i;
                                        break;
                                    }

                                }
                            }
                            else
                            {
                                if (grid_in_click.grms_lbl_text == Dt1[i].VariantText)
                                {
                                    to_find1 = i == 0 ? 1 : i;
                                    break;
                                }
                            }
                        }
                    }

                    // The chosen row gets the highlight colour and also becomes the list view's
                    // SelectedItem, which the scroll below targets.
                    Dt1[to_find1].bg_color = "#E3D6D0";
                    ListView1.ItemsSource = Dt1;

                    ListView1.SelectedItem = Dt1[to_find1];

                    // On Android the list jumps without animation and centres the selected row. On
                    // other platforms it animates until the row sits at the bottom edge.
                    if (Device.RuntimePlatform == "Android")
                    {
                        ListView1.ScrollTo(ListView1.SelectedItem, ScrollToPosition.Center, false);
                    }
                    else
                    {
                        ListView1.ScrollTo(ListView1.SelectedItem, ScrollToPosition.End, true);
                    }

                    #endregion


                }
            }
            else
            {
                // When offline, open popups are cleared and the connection message is shown, and
                // the picker is not opened.
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);
                }

                var note = new no_internet("Please check your internet connection");
                await Navigation.PushPopupAsync(note, true);
            }

            //end add to cart products selection
        }

        /// <summary>
        /// Toggles the tapped product's favourite state, reading the current state from the image
        /// file name: "favourite.png" means add, and any other file means remove. Unlike the
        /// quantity picker, the sign-in check here runs before the connectivity check.
        /// </summary>
        async void fav_tap(object sender, EventArgs e)
        {
            var myImage = (CachedImage)sender;
            var buttonSource = ((FileImageSource)myImage.Source).File;
            var list_con = (Product)myImage.BindingContext;
            try
            {
                if (buttonSource == "favourite.png")
                {
                    var CheckPopup = new LoadingPopupPagemytwg();
                    await Navigation.PushPopupAsync(CheckPopup, true);
                    // When not signed in, adding shows Favourite_no_account_popup while removing
                    // shows no_account. Both record the page name in App.originPageName first.
                    if (App._sqLiteConnection.Get<Login_sql>(1).access_token == "hello")
                    {

                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                        //UnAuthenthicated  popup
                        App.originPageName = "Find_a_Gift_sub_category";
                        var securepage = new Favourite_no_account_popup();
                        await Navigation.PushPopupAsync(securepage, true);
                    }

                    else
                    {
                        var networkConnection = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";

                        if (networkConnection == "Connected")
                        {
                            var add_to_fav_method = new SELLEREL.model.common_method.add_to_fav();
                            string result2 = "";

                            // The variant code sent with the request follows the product's
                            // VariantText. Empty text sends an empty code, text containing "40"
                            // sends "VO21", and any other text sends "VO22". Each call passes the
                            // fixed value "LANG2".
                            if (list_con.VariantText == "")
                            {
                                //For General
                                result2 = await add_to_fav_method.add_to_fav_method(list_con.id, "LANG2", "");
                            }
                            else if (list_con.VariantText.Contains("40"))
                            {
                                result2 = await add_to_fav_method.add_to_fav_method(list_con.id, "LANG2", "VO21");
                            }
                            else
                            {
                                result2 = await add_to_fav_method.add_to_fav_method(list_con.id, "LANG2", "VO22");
                            }

                            // Only the literal result "success" counts. On success the matching
                            // entry in product_dt gets the "favourite2.png" icon. Any other result
                            // just clears the popups without a message.
                            if (result2 == "success")
                            {
                                product_dt.Where(x => x.id == list_con.id).FirstOrDefault().fav_typ_img = "favourite2.png";

                                if (PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Navigation.PopAllPopupAsync(true);
                                }

                                try
                                {

                                    // The confirmation stays up for two seconds and is then
                                    // removed. A failure here is reported to AnalyticsService on a
                                    // background task that is not awaited, so the handler goes on
                                    // without waiting for the report.
                                    var addedtocart = new added_to_fav_popup("Added to Favourites");
                                    await Navigation.PushPopupAsync(addedtocart, true);
                                    await Task.Delay(2000);
                                    await Navigation.RemovePopupPageAsync(addedtocart, true);

                                }

                                catch (Exception ex)
                                {
                                    Task.Run(async () => await AnalyticsService.Report(ex));
                                }

                            }
                            else
                            {

                                if (PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Navigation.PopAllPopupAsync(true);
                                }

                            }
                        }
                        else
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                            var noInternetPopup = new no_internet("Please check your internet connection");
                            await Navigation.PushPopupAsync(noInternetPopup, true);


                        }
                    }

                }
                else
                {
                    // The remove branch uses the same sign-in and connectivity gates as the add
                    // branch, but its request carries no variant code.
                    var CheckPopup = new LoadingPopupPagemytwg();
                    await Navigation.PushPopupAsync(CheckPopup, true);

                    if (App._sqLiteConnection.Get<Login_sql>(1).access_token == "hello")
                    {

                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                        //UnAuthenthicated  popup
                        App.originPageName = "Find_a_Gift_sub_category";
                        var securepage = new no_account();
                        await Navigation.PushPopupAsync(securepage, true);

                    }

                    else
                    {
                        var networkConnection = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";


                        if (networkConnection == "Connected")
                        {
                            var add_to_fav_method = new SELLEREL.model.common_method.add_to_fav();
                            var result = "";

                            result = await add_to_fav_method.remove_fromo_fav_method(list_con.id, "LANG2");


                            if (result == "success")
                            {
                                // The entry in product_dt gets "favourite.png" back, which is the
                                // file name the next tap reads as "not yet a favourite".
                                product_dt.Where(x => x.id == list_con.id).FirstOrDefault().fav_typ_img = "favourite.png";

                                if (PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Navigation.PopAllPopupAsync(true);
                                }

                                try
                                {

                                    var addedtocart = new added_to_fav_popup("Removed from Favourites");
                                    await Navigation.PushPopupAsync(addedtocart, true);
                                    await Task.Delay(2000);
                                    await Navigation.RemovePopupPageAsync(addedtocart, true);

                                }

                                catch (Exception ex)
                                {
                                    Task.Run(async () => await AnalyticsService.Report(ex));
                                }

                            }
                            else
                            {
                                if (PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Navigation.PopAllPopupAsync(true);
                                }
                            }
                        }
                        else
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                            var noInternetPopup = new no_internet("Please check your internet connection");
                            await Navigation.PushPopupAsync(noInternetPopup, true);
                        }

                    }
                }
            }

            catch (Exception ex)
            {
                // Any exception from the requests or popups inside the try ends here. It is
                // reported without waiting, open popups are cleared and a generic "Something went
                // wrong" popup is shown.
                Task.Run(async () => await AnalyticsService.Report(ex));

                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);
                }

                var noInternetPopup = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(noInternetPopup, true);
            }
        }

        /// <summary>
        /// Leaves search mode. It restores the default header and main layout, clears both the
        /// entry and search_str, and then calls Page_Appearing with the search term empty.
        /// </summary>
        private void cancel_tap(object sender, EventArgs e)
        {
            default_header.IsVisible = true;
            search_header.IsVisible = false;
            main_layout.IsVisible = true;


            search_str = "";
            // Clearing the entry raises Entry_TextChanged with empty text. Since that is shorter
            // than three characters, the handler only hides error_stack.
            enter_search.Text = "";
            Page_Appearing();

            error_stack.IsVisible = false;
            search_loader_stack.IsVisible = false;

        }

        /// <summary>
        /// Empties the entry and hides the search loader but stays in search mode. The resulting
        /// text change is too short to start a search, and main_layout stays hidden.
        /// </summary>
        private void cross_btn_tap(object sender, EventArgs e)
        {
            enter_search.Text = "";
            search_loader_stack.IsVisible = false;
        }

        /// <summary>
        /// A search starts only once the text has three or more characters. For example, "green
        /// tea" becomes search_str "green+tea" and Page_Appearing runs. Every later keystroke at
        /// that length runs it again, while shorter text only hides the error view.
        /// </summary>
        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            error_stack.IsVisible = false;
            if (e.NewTextValue.Count() >= 3)
            {
                main_layout.IsVisible = false;
                search_str = e.NewTextValue.Replace(' ', '+');
                Page_Appearing();
            }
        }

        /// <summary>
        /// Enters search mode: the search header replaces the default one, the main layout is
        /// hidden and the entry gets focus. No search runs until Entry_TextChanged sees three
        /// characters.
        /// </summary>
        private void search_tap(object sender, EventArgs e)
        {
            default_header.IsVisible = false;
            search_header.IsVisible = true;
            main_layout.IsVisible = false;
            enter_search.Focus();

        }

        /// <summary>
        /// Applies the option picked in ListView2. api_order holds both the sort field and the
        /// direction as a query fragment, for example "Price&amp;SortOrder=Asc" for low to high.
        /// The final else catches every label not listed above, including high to low. With nothing
        /// selected an exception is thrown, and the catch only reports it, so the sort list stays
        /// open.
        /// </summary>
        void Done_price_tap(object sender, EventArgs e)
        {
            try
            {
                var sample_list = (sort_list)ListView2.SelectedItem;

                if (sample_list.sort_by == "New arrivals")
                {
                    up_down_price_arrow.IsVisible = false;
                    sort_lbl.Text = "NEW ARRIVALS";
                    api_order = "NewArrival&SortOrder=Desc";
                }
                else if (sample_list.sort_by == "Most popular")
                {
                    up_down_price_arrow.IsVisible = false;
                    sort_lbl.Text = "+ POP";
                    api_order = "BestSeller&SortOrder=Desc";
                }
                else if (sample_list.sort_by == "A-Z")
                {
                    up_down_price_arrow.IsVisible = false;
                    sort_lbl.Text = "A-Z";
                    api_order = "Name&SortOrder=Asc";
                }
                else if (sample_list.sort_by == "Price low to high")
                {

                    // Price sorts show an arrow image beside "PRICE "; the other sorts hide it.
                    up_down_price_arrow.Source = "price_high.png";
                    up_down_price_arrow.IsVisible = true;
                    sort_lbl.Text = "PRICE ";
                    api_order = "Price&SortOrder=Asc";
                }
                else
                {
                    up_down_price_arrow.Source = "price_low.png";
                    up_down_price_arrow.IsVisible = true;
                    sort_lbl.Text = "PRICE ";
                    api_order = "Price&SortOrder=Desc";
                }

                short_list.IsVisible = false;
                // Clearing the selection means the next Done needs a fresh pick from ListView2
                // before the handler applies anything.
                ListView2.SelectedItem = null;
                Page_Appearing();
            }

            catch (Exception ex)
            {
                Task.Run(async () => await AnalyticsService.Report(ex));
            }
        }

        /// <summary>
        /// Only shows the sort list; the pick is applied when Done_price_tap runs.
        /// </summary>
        private void sort_stack_tap(object sender, EventArgs e)
        {
            short_list.IsVisible = true;

        }

        /// <summary>
        /// Switches the page to the refine view and fills Refine_listview from the service's refine
        /// list. Each facet is flattened into FacetOption_dt as a title row, then a "Select All"
        /// row, then one row per option, with title and option rows told apart by is_vis_title and
        /// is_vis_sub_title.
        /// </summary>
        private async void Refine_stack_tap(object sender, EventArgs e)
        {
            search_stack_img.IsVisible = false;
            Title_lbl.Text = "REFINE RESULTS";
            main_layout.IsVisible = false;
            footer.IsVisible = false;
            search_footer.IsVisible = true;
            main_search_layout.IsVisible = true;
            Refine_listview.ItemsSource = null;

            // The loading popup covers the request and is cleared on every path below.
            LoadingPopupPage popup = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(popup, true);
            try
            {
                var networkConnection = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";


                if (networkConnection == "Connected")
                {
                    // FacetOption_dt is a field and is never cleared here, so the existence checks
                    // below stop a repeated tap from adding the same title, Select All or option
                    // rows twice. Facets or labels new to a later response are appended at the
                    // end.
                    var list_1 = await service.get_refine_list();

                    foreach (var item in list_1.Facets)
                    {
                        // is_inc makes the Select All row get built once per facet, just before
                        // that facet's first option, and it takes that first option's Count. A
                        // facet with no options gets a title row only.
                        bool is_inc = true;

                        SELLEREL.model.api_cls.loose_tea_api.final_refine cls = new SELLEREL.model.api_cls.loose_tea_api.final_refine();
                        cls.FacetName = item.FacetName;
                        cls.FacetQuery = item.FacetQuery;
                        cls.is_vis_title = true;
                        cls.is_vis_sub_title = false;
                        cls.arrow_img = "arrow_up.png";

                        // Any existing row with this FacetQuery blocks the title, whether that row
                        // is a title or an option.
                        if (!FacetOption_dt.Where(c => c.FacetQuery == item.FacetQuery).Any())
                        {
                            FacetOption_dt.Add(cls);
                        }

                        foreach (var i in item.FacetOptions)
                        {
                            if (is_inc)
                            {
                                SELLEREL.model.api_cls.loose_tea_api.final_refine cls3 = new SELLEREL.model.api_cls.loose_tea_api.final_refine();
                                cls3.Count = i.Count;
                                cls3.Label = "Select All";
                                cls3.Value = "Select All";
                                cls3.FacetName = cls.FacetName;
                                cls3.FacetQuery = cls.FacetQuery;
                                cls3.imgsrc = "check.png";
                                cls3.is_vis_title = false;
                                cls3.is_vis_sub_title = true;
                                cls3.txt_clr = Color.FromHex("#efdaa4");

                                if (!FacetOption_dt.Where(c => c.Label == "Select All" && c.FacetQuery == cls.FacetQuery).Any())
                                {
                                    FacetOption_dt.Add(cls3);
                                }

                                is_inc = false;
                            }



                            SELLEREL.model.api_cls.loose_tea_api.final_refine cls2 = new SELLEREL.model.api_cls.loose_tea_api.final_refine();
                            cls2.Count = i.Count;
                            cls2.Label = i.Label;
                            cls2.Value = i.Value;
                            cls2.FacetName = cls.FacetName;
                            cls2.FacetQuery = cls.FacetQuery;
                            cls2.imgsrc = "check.png";
                            cls2.is_vis_title = false;
                            cls2.is_vis_sub_title = true;
                            cls2.txt_clr = Color.FromHex("#efdaa4");

                            // Options are matched by Label within their own facet. An option whose
                            // label is already present under the same facet is not added again.
                            if (!FacetOption_dt.Where(c => c.Label == i.Label && c.FacetQuery == cls.FacetQuery).Any())
                            {
                                FacetOption_dt.Add(cls2);
                            }
                        }

                    }

                    // The list view receives the whole FacetOption_dt, including rows kept from
                    // earlier taps.
                    Refine_listview.ItemsSource = FacetOption_dt;

                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }
                }
                else
                {
                    // When offline, the refine view stays open with its list emptied by the
                    // earlier reset, and the no_internet popup is shown on top.
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }
                    var note = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(note, true);
                }
            }
            catch (Exception ex)
            {
                // Errors from the service call or from building the rows are reported without
                // waiting, and "Something went wrong" is shown over the refine view.
                Task.Run(async () => await AnalyticsService.Report(ex));

                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);
                }

                var noInternetPopup = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(noInternetPopup, true);
            }
        }
    }
}
