/*
 * Code-behind handlers for a tea sub-category product page that switch it between its browse,
 * search, sort and refine layouts and start product reloads. Each networked action pushes a
 * loading popup and reads the stored login row (id 1) from SQLite. If the token equals a fixed
 * value, it swaps the loading popup for an account popup and stops. It checks connectivity at some
 * point; once the work finishes, it pops every popup and shows a result, a "no internet" popup or
 * a "Something went wrong" popup. Search text and sort choice go into the search_str and api_order
 * fields before Page_Appearing or refine_listAsync runs.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using FFImageLoading.Forms;

using Newtonsoft.Json;

using Plugin.Connectivity;

using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using SELLEREL.model;
using SELLEREL.model.api_cls;
using static SELLEREL.model.api_cls.loose_tea_api;
using SELLEREL.model.common_method;
using SELLEREL.SQLite_AppSample;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    public partial class Tea_table_sub_category : ContentPage
    {
        /// <summary>
        /// Opens the grams picker for the tapped product. It fills Dt1 with the product's variants
        /// or with a numbered quantity list, then highlights and scrolls to the entry matching the
        /// product's current grms_lbl_text.
        /// </summary>
        private async void grid_tap_for_shoping(object sender, EventArgs e)
        {
            var action = new LoadingPopupPagemytwg();
            if (CrossConnectivity.Current.IsConnected)
            {
                await PopupNavigation.Instance.PushAsync(action);
                Login_sql login_data = App._sqLiteConnection.Get<Login_sql>(1);
                // When the stored token equals this fixed value, the picker is not opened.
                // App.originPageName is set before the no_account popup is pushed.
                if (login_data.access_token == "hello")
                {
                    if (PopupNavigation.Instance.PopupStack.Any()) await Navigation.PopAllPopupAsync();
                    App.originPageName = "Tea_table_sub_category";
                    var save_popup = new no_account();
                    await PopupNavigation.Instance.PushAsync(save_popup, true);
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Any()) await Navigation.PopAllPopupAsync();
                    // ItemsSource is set to null while Dt1 is rebuilt and is bound again only
                    // after every row has its colour, so the list picks up the finished
                    // collection.
                    Dt1.Clear();
                    ListView1.ItemsSource = null;
                    list_grams.IsVisible = true;
                    // The tapped Grid's BindingContext is cast to Product and kept in the field f
                    // for later handlers.
                    f = (Product)((Grid)sender).BindingContext;
                    // The default selection is index 1. It stays there when nothing matches, and
                    // Dt1 always has at least two rows here, so Dt1[index] is in range.
                    int index = 1;
                    var trail3 = f.Variants;
                    // The two branches cover every count. More than two variants get a "0g"
                    // placeholder at index 0 followed by the variants. Two or fewer are replaced
                    // by 21 rows whose text runs "0" to "20".
                    if (trail3.Count > 2)
                    {
                        var first = new Variant() { VariantId = "0", VariantPrice = "0", VariantText = "0g" };
                        Dt1.Add(first);
                        foreach (var uio in trail3)
                        {
                            Dt1.Add(uio);
                        }
                    }
                    else if (trail3.Count < 3)
                    {
                        for (int i = 0; i < 21; i++)
                        {
                            Dt1.Add(new Variant() { VariantId = "0", VariantPrice = "0", VariantText = i.ToString(), bg_color = "#201B19" });
                        }
                    }
                    // Every row's background is reset, so the placeholder and real variants start
                    // uncoloured and only the chosen row is highlighted afterwards.
                    foreach (var item in Dt1)
                    {
                        item.bg_color = "#201B19";
                    }
                    for (int i = 0; i < Dt1.Count(); i++)
                    {
                        if (!string.IsNullOrEmpty(f.grms_lbl_text))
                        {
                            // Labels without "g" are matched by their trailing digits. For
                            // example, "x 5" yields "5", which equals Dt1[5].VariantText in the
                            // numbered list, so index becomes 5.
                            if (!f.grms_lbl_text.Contains("g"))
                            {
                                var rx = new Regex(@"\d+$");
                                var match = rx.Match(f.grms_lbl_text.ToString());
                                if (match.Success && match.ToString() == Dt1[i].VariantText)
                                {
                                    // A match on row 0 still selects row 1, so the "0g"
                                    // placeholder or the "0" entry is never highlighted. The break
                                    // keeps the first match.
                                    index = i == 0 ? index = 1 : index = i; break;
                                }
                            }
                            else if (f.grms_lbl_text == Dt1[i].VariantText)
                            {
                                index = i == 0 ? index = 1 : index = i; break;
                            }
                        }
                    }
                    // The chosen row gets the highlight colour and becomes the ListView selection,
                    // which the scroll below targets.
                    Dt1[index].bg_color = "#E3D6D0";
                    ListView1.ItemsSource = Dt1;
                    ListView1.SelectedItem = Dt1[index];
                    // Android scrolls the selection to the top without animation. Other platforms
                    // centre it with animation.
                    if (Device.RuntimePlatform != Device.Android) ListView1.ScrollTo(ListView1.SelectedItem, ScrollToPosition.Center, true);
                    else
                        ListView1.ScrollTo(ListView1.SelectedItem, ScrollToPosition.Start, false);
                }
            }
            else
            {
                if (PopupNavigation.Instance.PopupStack.Any()) await Navigation.PopAllPopupAsync();
                no_internet nptn = new no_internet("Please check your internet connection");
                await PopupNavigation.Instance.PushAsync(nptn, true);
            }
        }


        /// <summary>
        /// Toggles a product's favourite state. Which direction it takes is decided only by the
        /// file name of the tapped heart image.
        /// </summary>
        private async void fav_tap(object sender, EventArgs e)
        {
            CachedImage cachedImage = (CachedImage)sender;
            var obj = cachedImage.BindingContext;
            string fav_img = (cachedImage.Source as FileImageSource).File;
            // The same BindingContext cast to Product gives the id sent to the API and the
            // VariantText used to pick the variant code.
            var list_con = (Product)((CachedImage)sender).BindingContext;
            try
            {
                // "favourite.png" means the item is not yet a favourite, so this branch adds it.
                // Any other image file name takes the removal branch.
                if (fav_img == "favourite.png")
                {
                    var action = new LoadingPopupPagemytwg();
                    // The loading popup goes up before the account and connectivity checks, so
                    // every exit path below pops it.
                    await PopupNavigation.Instance.PushAsync(action);
                    Login_sql login_data = App._sqLiteConnection.Get<Login_sql>(1);
                    // Adding shows Favourite_no_account_popup, while the removal branch shows
                    // no_account. Both set App.originPageName first and return before any network
                    // call.
                    if (login_data.access_token == "hello")
                    {
                        if (PopupNavigation.Instance.PopupStack.Any()) await Navigation.PopAllPopupAsync();
                        App.originPageName = "Tea_table_sub_category";
                        var save_popup = new Favourite_no_account_popup();
                        await PopupNavigation.Instance.PushAsync(save_popup, true);
                        return;
                    }
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        var adding_fav = new add_to_fav();
                        var list = "";
                        // The variant code depends on VariantText. Empty sends "". Text containing
                        // "40", such as "40g", sends "VO21". Anything else sends "VO22".
                        if (list_con.VariantText == "") list = await adding_fav.add_to_fav_method(list_con.id, "LANG2", "");
                        else if (list_con.VariantText.Contains("40")) list = await adding_fav.add_to_fav_method(list_con.id, "LANG2", "VO21");
                        else list = await adding_fav.add_to_fav_method(list_con.id, "LANG2", "VO22");
                        // Only the exact string "success" updates the UI. Any other reply just
                        // closes the loading popup with no message.
                        if (list == "success")
                        {
                            // Changing fav_typ_img on the matching product_dt entry swaps the
                            // heart icon.
                            product_dt.Where(x => x.id == list_con.id).FirstOrDefault().fav_typ_img = "favourite2.png";
                            if (PopupNavigation.Instance.PopupStack.Any()) await Navigation.PopAllPopupAsync();
                            // The two-second confirmation has its own try, so a failure in showing
                            // or removing it is only reported. It does not reach the outer
                            // "Something went wrong" handler.
                            try
                            {
                                added_to_fav_popup th = new added_to_fav_popup("Added to Favourites");
                                await PopupNavigation.Instance.PushAsync(th, true);
                                await Task.Delay(2000);
                                await PopupNavigation.Instance.RemovePageAsync(th, true);
                            }
                            catch (Exception e2)
                            {
                                var e3 = e2;
                                // Reporting runs on a background task that is not awaited, so the
                                // handler carries on at once.
                                Task.Run(() => AnalyticsService.Report(e3));
                            }
                        }
                        else
                        {
                            if (PopupNavigation.Instance.PopupStack.Any()) await Navigation.PopAllPopupAsync();
                        }
                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any()) await Navigation.PopAllPopupAsync();
                        no_internet nptn = new no_internet("Please check your internet connection");
                        await PopupNavigation.Instance.PushAsync(nptn, true);
                    }
                }
                else
                {
                    var action = new LoadingPopupPagemytwg();
                    await PopupNavigation.Instance.PushAsync(action);
                    Login_sql login_data = App._sqLiteConnection.Get<Login_sql>(1);
                    if (login_data.access_token == "hello")
                    {
                        if (PopupNavigation.Instance.PopupStack.Any()) await Navigation.PopAllPopupAsync();
                        App.originPageName = "Tea_table_sub_category";
                        var save_popup = new no_account();
                        await PopupNavigation.Instance.PushAsync(save_popup, true);
                        return;
                    }
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        var adding_fav = new add_to_fav();
                        // Removal sends no variant code, only the product id and "LANG2".
                        var list = await adding_fav.remove_fromo_fav_method(list_con.id, "LANG2");
                        if (list == "success")
                        {
                            // Setting the image back to "favourite.png" means the next tap on this
                            // heart takes the add branch again.
                            product_dt.Where(x => x.id == list_con.id).FirstOrDefault().fav_typ_img = "favourite.png";
                            if (PopupNavigation.Instance.PopupStack.Any()) await Navigation.PopAllPopupAsync();
                            try
                            {
                                added_to_fav_popup th = new added_to_fav_popup("Removed from Favourites");
                                await PopupNavigation.Instance.PushAsync(th, true);
                                await Task.Delay(2000);
                                await PopupNavigation.Instance.RemovePageAsync(th, true);
                            }
                            catch (Exception e2)
                            {
                                var e3 = e2;
                                Task.Run(() => AnalyticsService.Report(e3));
                            }

                        }
                        else
                        {
                            if (PopupNavigation.Instance.PopupStack.Any()) await Navigation.PopAllPopupAsync();
                        }
                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any()) await Navigation.PopAllPopupAsync();
                        no_internet nptn = new no_internet("Please check your internet connection");
                        await PopupNavigation.Instance.PushAsync(nptn, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from either branch is reported in the background, any open popups
                // are cleared, and a generic error popup replaces them.
                Task.Run(() => AnalyticsService.Report(ex));
                if (PopupNavigation.Instance.PopupStack.Any()) await Navigation.PopAllPopupAsync();
                no_internet nptn = new no_internet("Something went wrong");
                await PopupNavigation.Instance.PushAsync(nptn, true);
            }
        }


        /// <summary>
        /// Leaves search mode. It restores the default header and browse layout, and clears
        /// search_str before calling Page_Appearing so that call runs with no search term.
        /// </summary>
        private void cancel_tap(object sender, EventArgs e)
        {
            default_header.IsVisible = true;
            search_header.IsVisible = false;
            main_layout.IsVisible = true;
            search_str = "";
            // Setting Text to "" raises Entry_TextChanged with an empty value. That is under three
            // characters, so it does not start a search.
            enter_search.Text = "";
            Page_Appearing();
            error_stack.IsVisible = false;
            search_loader_stack.IsVisible = false;
        }

        /// <summary>
        /// Clears the search box without leaving search mode. main_layout stays hidden because only
        /// cancel_tap restores it.
        /// </summary>
        private void cross_btn_tap(object sender, EventArgs e)
        {
            enter_search.Text = "";
            search_loader_stack.IsVisible = false;
        }

        /// <summary>
        /// Runs a search on each text change once the entry holds three or more characters. Shorter
        /// text only hides the error message.
        /// </summary>
        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            error_stack.IsVisible = false;
            if (e.NewTextValue.Count() >= 3)
            {
                main_layout.IsVisible = false;
                // Spaces become '+' for use in a query string, e.g. "green tea" becomes
                // "green+tea".
                search_str = e.NewTextValue.Replace(' ', '+');
                Page_Appearing();
            }
        }

        /// <summary>
        /// Enters search mode by swapping headers, hiding the browse layout and focusing the entry
        /// so the keyboard opens.
        /// </summary>
        private void search_tap(object sender, EventArgs e)
        {
            default_header.IsVisible = false;
            search_header.IsVisible = true;
            main_layout.IsVisible = false;
            enter_search.Focus();
        }

        /// <summary>
        /// Applies the sort chosen in ListView2. It maps the option's text to a header label, an
        /// optional price arrow and the api_order query fragment, then reloads.
        /// </summary>
        private void Done_price_tap(object sender, EventArgs e)
        {
            try
            {
                // With nothing selected the cast gives null and reading sort_by throws. The catch
                // then reports it, and api_order and the list stay unchanged.
                var sort_obj = (sort_list)ListView2.SelectedItem;
                if (sort_obj.sort_by == "New arrivals")
                {
                    up_down_price_arrow.IsVisible = false;
                    sort_lbl.Text = "NEW ARRIVALS";
                    api_order = "NewArrival&SortOrder=Desc";
                }
                else if (sort_obj.sort_by == "Most popular")
                {
                    up_down_price_arrow.IsVisible = false;
                    sort_lbl.Text = "+ POP";
                    api_order = "BestSeller&SortOrder=Desc";
                }
                else if (sort_obj.sort_by == "A-Z")
                {
                    up_down_price_arrow.IsVisible = false;
                    sort_lbl.Text = "A-Z";
                    api_order = "Name&SortOrder=Asc";
                }
                else if (sort_obj.sort_by == "Price low to high")
                {
                    // Ascending price shows "price_high.png". The final else, which catches every
                    // unmatched option, shows "price_low.png" with descending order.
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
                // The selection is cleared so the next time the sort list opens, no option is
                // preselected.
                ListView2.SelectedItem = null;
                // The shared cts is cancelled before refine_listAsync starts, so any work watching
                // its token is signalled first. The refresh itself is not awaited.
                cts.Cancel();
                refresh_listAsync();
            }
            catch (Exception e2)
            {
                var e3 = e2;
                Task.Run(() => AnalyticsService.Report(e3));
            }
        }

        /// <summary>
        /// Only shows the sort list. The choice takes effect when Done_price_tap runs.
        /// </summary>
        private void sort_stack_tap(object sender, EventArgs e)
        {
            short_list.IsVisible = true;
        }

        /// <summary>
        /// Switches to the refine view and fills Refine_listview with facets from
        /// service.get_refine_list. Each facet yields a title row, then a "Select All" row, then
        /// one row per option.
        /// </summary>
        private async void Refine_stack_tap(object sender, EventArgs e)
        {
            search_stack_img.IsVisible = false;
            Title_lbl.Text = "REFINE RESULTS";
            main_layout.IsVisible = false;
            footer.IsVisible = false;
            search_footer.IsVisible = true;
            main_search_layout.IsVisible = true;
            // The list is unbound while FacetOption_dt is appended to, then rebound once all
            // facets are processed.
            Refine_listview.ItemsSource = null;
            // LoadingPopupPage is built with 3 here, unlike the other handlers, which use
            // LoadingPopupPagemytwg.
            var action = new LoadingPopupPage(3);
            await PopupNavigation.Instance.PushAsync(action);
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var result = await service.get_refine_list();
                    foreach (var item in result.Facets)
                    {
                        bool add_select_all = true;
                        var loop_list = new final_refine() { FacetName = item.FacetName, FacetQuery = item.FacetQuery, is_vis_title = true, is_vis_sub_title = false, arrow_img = "arrow_up.png" };
                        // FacetOption_dt is not cleared, so rows from earlier taps remain. Title
                        // rows are added only if no row with that FacetQuery exists yet, which
                        // stops repeat taps from duplicating them.
                        if (!FacetOption_dt.Where(c => c.FacetQuery == item.FacetQuery).Any()) FacetOption_dt.Add(loop_list);
                        foreach (var item1 in item.FacetOptions)
                        {
                            // add_select_all makes sure "Select All" is added once per facet, just
                            // before its first option. It copies that first option's Count. A
                            // facet with no options gets neither a "Select All" row nor option
                            // rows.
                            if (add_select_all)
                            {
                                var select_all = new final_refine() { Count = item1.Count, Label = "Select All", Value = "Select All", FacetName = loop_list.FacetName, FacetQuery = loop_list.FacetQuery, imgsrc = "check.png", is_vis_title = false, is_vis_sub_title = true, txt_clr = Color.FromHex("#efdaa4") };
                                // The "Select All" row is also skipped if that facet already has
                                // one from a previous load.
                                if (!FacetOption_dt.Where(c => c.Label == "Select All" && c.FacetQuery == loop_list.FacetQuery).Any()) FacetOption_dt.Add(select_all);
                                add_select_all = false;
                            }
                            var loop_list1 = new final_refine() { Count = item1.Count, Label = item1.Label, Value = item1.Value, FacetName = loop_list.FacetName, FacetQuery = loop_list.FacetQuery, imgsrc = "check.png", is_vis_title = false, is_vis_sub_title = true, txt_clr = Color.FromHex("#efdaa4") };
                            // Options are de-duplicated by Label within their own facet, so an
                            // option whose label already appears under another facet is still
                            // added.
                            if (!FacetOption_dt.Where(c => c.Label == item1.Label && c.FacetQuery == loop_list.FacetQuery).Any()) FacetOption_dt.Add(loop_list1);
                        }
                    }
                    Refine_listview.ItemsSource = FacetOption_dt;
                    if (PopupNavigation.Instance.PopupStack.Any()) await Navigation.PopAllPopupAsync();
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Any()) await Navigation.PopAllPopupAsync();
                    no_internet nptn = new no_internet("Please check your internet connection");
                    await PopupNavigation.Instance.PushAsync(nptn, true);
                }
            }
            catch (Exception e2)
            {
                // Failures from the API call or the list build are reported in the background. The
                // loading popup is then replaced by a generic error popup, and Refine_listview
                // stays unbound.
                Task.Run(() => AnalyticsService.Report(e2));
                if (PopupNavigation.Instance.PopupStack.Any()) await Navigation.PopAllPopupAsync();
                no_internet nptn = new no_internet("Something went wrong");
                await PopupNavigation.Instance.PushAsync(nptn, true);
            }

        }
    }
}
