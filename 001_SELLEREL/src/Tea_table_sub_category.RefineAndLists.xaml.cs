/*
 * Handles the refine panel, product taps, gram and sort pickers, and keyword search for the tea
 * sub-category page. Refine entries in FacetOption_dt are toggled through their check images and
 * text colors. Done_sub_list_tap turns the checked entries into a query fragment in
 * refine_search_str, lists the chosen labels in st_lv and calls refresh_listAsync. The search path
 * stores the entry text in search_str and calls refresh_listAsync_for_search, which picks a search
 * or category URL, builds Product rows in product_dt with favourite and cart details, and resets
 * the paging fields. Several handlers assign ItemsSource again to redraw a list after changing its
 * items in place.
 */
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using SELLEREL.model;
using static SELLEREL.model.api_cls.loose_tea_api;
using SELLEREL.model.common_method;
using SELLEREL.Service;
using SELLEREL.SQLite_AppSample;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SELLEREL
{
    public partial class Tea_table_sub_category : ContentPage
    {
        /// <summary>
        /// Toggles one refine group. Entries in FacetOption_dt that share the tapped entry's Label
        /// are walked in order. The first only has its arrow flipped; every later one also has
        /// is_vis_sub_title set to show (arrow up) or hide (arrow down). The current state is read
        /// from the tapped entry's arrow image, so arrow_img must hold one of these two file names.
        /// </summary>
        private void popular_searches_up_down_arrow(object sender, EventArgs e)
        {
            // vr2 stays true only until the first matching entry has been handled.
            var vr1 = (final_refine)((StackLayout)sender).BindingContext; bool vr2 = true;

            if ((string)(((sender as StackLayout).BindingContext as final_refine).arrow_img as FileImageSource) == "arrow_down.png")
            {


                foreach (var item in FacetOption_dt.Where(x => x.Label == vr1.Label))
                {

                    if (vr2 == true) { vr2 = false; item.arrow_img = "arrow_up.png"; }
                    else
                    {
                        item.is_vis_sub_title = true;
                        item.arrow_img = "arrow_up.png";
                    }
                }
            }
            else
            {

                foreach (var item1 in FacetOption_dt.Where(x => x.Label == vr1.Label))
                {
                    if (vr2 == true) { vr2 = false; item1.arrow_img = "arrow_down.png"; }
                    else
                    {
                        item1.is_vis_sub_title = false;
                        item1.arrow_img = "arrow_down.png";
                    }
                }
            }

            // Clearing and then setting ItemsSource makes the list re-read items that were changed
            // in place.
            Refine_listview.ItemsSource = null;
            Refine_listview.ItemsSource = FacetOption_dt;
        }

        /// <summary>
        /// Opens find_a_gift_info with the tapped product's link, image, id and gram label. The
        /// push is not awaited, so product_dt is emptied and the list detached while navigation is
        /// under way. The list stays empty until products are loaded again.
        /// </summary>
        void img_tap_for_more_info(object sender, EventArgs e)
        {
            var selected_itemm = ((Product)((CachedImage)sender).BindingContext);
            Navigation.PushAsync(new find_a_gift_info(selected_itemm.link, selected_itemm.image, selected_itemm.id, selected_itemm.grms_lbl_text));
            product_dt.Clear();
            loose_listview.ItemsSource = null;
        }


        /// <summary>
        /// Works like img_tap_for_more_info, but for taps on the product's StackLayout instead of
        /// its image.
        /// </summary>
        void img_tap_for_more_info1(object sender, EventArgs e)
        {
            var selected_itemm = ((Product)((StackLayout)sender).BindingContext);
            Navigation.PushAsync(new find_a_gift_info(selected_itemm.link, selected_itemm.image, selected_itemm.id, selected_itemm.grms_lbl_text));
            product_dt.Clear();
            loose_listview.ItemsSource=null;
        }

   
        /// <summary>
        /// Flips the tapped refine entry between unchecked ("check.png", pale text) and checked
        /// ("check_yellow.png", yellow text). Checking "Select All" checks every entry, and
        /// unchecking it unchecks every entry, empties refine_search_str and hides the
        /// chosen-filters strip. Unchecking any other entry also unchecks "Select All", but
        /// checking one does not check it. No request is made here; the choice takes effect in
        /// Done_sub_list_tap.
        /// </summary>
        void check_sub_list(object sender, EventArgs e)
        {

            try
            {
                var vr1 = ((final_refine)((CachedImage)sender).BindingContext);

                if ((string)(vr1.imgsrc as FileImageSource) == "check.png")
                {
                    if (vr1.Label == "Select All")
                    {
                        foreach (var x in FacetOption_dt.Where(x => x.Label != "Select All"))
                        {
                            x.imgsrc = "check_yellow.png";
                            x.txt_clr = Color.FromHex("#F3C949");
                        }
                        vr1.imgsrc = "check_yellow.png";
                        vr1.txt_clr = Color.FromHex("#F3C949");
                    }
                    else
                    {
                        vr1.imgsrc = "check_yellow.png";
                        vr1.txt_clr = Color.FromHex("#F3C949");
                    }
                }
                else
                {
                    if (vr1.Label == "Select All")
                    {
                        foreach (var x in FacetOption_dt.Where(x => x.Label != "Select All"))
                        {
                            x.imgsrc = "check.png";
                            x.txt_clr = Color.FromHex("#efdaa4");
                        }
                        vr1.imgsrc = "check.png";
                        vr1.txt_clr = Color.FromHex("#efdaa4");

                        refine_search_str = "";

                        refine_result_string_listview.IsVisible = false;
                    }
                    else
                    {
                        vr1.imgsrc = "check.png";
                        vr1.txt_clr = Color.FromHex("#efdaa4");
                        // If there is no "Select All" entry, itemss is null and the exception goes
                        // to the catch below. By then the tapped entry is already unchecked.
                        var itemss = FacetOption_dt.Where(x => x.Label == "Select All").FirstOrDefault();
                        itemss.txt_clr = Color.FromHex("#efdaa4");
                        itemss.imgsrc = "check.png";
                    }
                }

            }
            catch (Exception ex)
            {
                // The exception is reported without waiting, and the list below is redrawn either
                // way.
                Task.Run(() => AnalyticsService.Report(ex));
            }


            Refine_listview.ItemsSource = null;
            Refine_listview.ItemsSource = FacetOption_dt;
        }


        /// <summary>
        /// Unchecks every checked refine entry and empties refine_search_str. Products are not
        /// reloaded here, so the list keeps its current rows.
        /// </summary>
        void clear_all_tap(object sender, EventArgs e)
        {

            foreach (var x in FacetOption_dt.Where(x => (x.imgsrc as FileImageSource) == "check_yellow.png"))
            {
                x.imgsrc = "check.png";
                x.txt_clr = Color.FromHex("#efdaa4");
            }

            refine_search_str = "";

            Refine_listview.ItemsSource = null;
            Refine_listview.ItemsSource = FacetOption_dt;

            refine_result_string_listview.IsVisible = false;

        }

        /// <summary>
        /// Applies the refine choices. It builds refine_search_str from the checked entries,
        /// restores the normal page layout and shows the chosen labels in st_lv.
        /// </summary>
        void Done_sub_list_tap(object sender, EventArgs e)
        {
            try
            {

                // a is rebuilt on each call and collects the labels shown in the strip.
                a = new ObservableCollection<string>();

                if (a.Count > 0)
                {
                    a.Clear();
                }
                refine_search_str = "";

                // Each checked facet adds "&FacetQuery=" once, followed by its labels URL-encoded
                // and joined by commas. Example: "Green Tea" and "Black" under facet "type", plus
                // "India" under "origin", give "&type=Green+Tea,Black&origin=India". A label
                // always goes to the facet added last, so entries of one facet must be adjacent in
                // FacetOption_dt. "Select All" can add its facet name but never a label.
                foreach (var x in FacetOption_dt.Where(x => (x.imgsrc as FileImageSource) == "check_yellow.png"))
                {
                    if (!refine_search_str.Contains(x.FacetQuery))
                    {
                        refine_search_str = refine_search_str + "&" + x.FacetQuery + "=";
                    }

                    // A trailing "=" means the facet was just opened, so its first label goes in
                    // without a comma.
                    if (refine_search_str.Substring(refine_search_str.Length - 1) == "=")
                    {
                        if (x.Label != "Select All")
                        {
                            refine_search_str += System.Net.WebUtility.UrlEncode(x.Label);
                            a.Add(x.Label);
                        }
                    }
                    else
                    {
                        if (x.Label != "Select All")
                        {
                            refine_search_str = refine_search_str + "," + System.Net.WebUtility.UrlEncode(x.Label);
                            a.Add(x.Label);
                        }
                    }


                }

                // UrlEncode already turns spaces in labels into '+'. This replace also covers
                // spaces in facet names, which are not encoded.
                refine_search_str = refine_search_str.Replace(' ', '+');

                search_stack_img.IsVisible = true;
                Title_lbl.Text = main_title.ToUpper();
                main_layout.IsVisible = true;
                footer.IsVisible = true;
                search_footer.IsVisible = false;
                main_search_layout.IsVisible = false;

                // An empty string means nothing was checked, so the strip is hidden.
                if (refine_search_str != "")
                {


                    // Children are removed from the last index down, so each RemoveAt index stays
                    // in range as the count shrinks.
                    if (st_lv.Children.Count > 0)
                    {
                        int vr = st_lv.Children.Count();
                        int vr2 = vr - 1;
                        for (int i = 0; i < vr; i++)
                        {
                            st_lv.Children.RemoveAt(vr2);
                            vr2--;
                        }
                    }

                    foreach (var x in a)
                    {
                        st_lv.Children.Add(new Label() { Text = x, Margin = new Thickness(10, 0, 0, 0), HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, TextColor = Color.FromHex("#676362") });
                    }

                    refine_result_string_listview.IsVisible = true;

                }
                else
                {
                    refine_result_string_listview.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Task.Run(() => AnalyticsService.Report(ex));
            }
            // This call sits after the try block, so it runs whether or not building the filter
            // succeeded.
            refresh_listAsync();

        }

        /// <summary>
        /// Highlights the tapped gram row. It resets bg_color on every Dt1 item, clears the
        /// previous row's background, colors the tapped Grid and keeps it in old_gram_stack for the
        /// next tap. SelectedItem is set to null first so that tapping the selected item again
        /// still changes the selection.
        /// </summary>
        void grams_ItemSelected(object sender, EventArgs e)
        {
            foreach (var x in Dt1)
            {
                x.bg_color = "#201B19";
            }

            old_gram_stack.BackgroundColor = Color.Transparent;

            var new_select_items = (Grid)sender;
            new_select_items.BackgroundColor = Color.FromHex("#E3D6D0");
            old_gram_stack = new_select_items;

            ListView1.SelectedItem = null;
            ListView1.SelectedItem = new_select_items.BindingContext;
        }


        /// <summary>
        /// Uses the same highlighting for the sort list but without the null reset. Tapping the
        /// current choice again therefore leaves ListView2.SelectedItem unchanged.
        /// </summary>
        void short_ItemSelected(object sender, EventArgs e)
        {

            old_short_stack.BackgroundColor = Color.Transparent;

            var new_select_items = (Grid)sender;
            new_select_items.BackgroundColor = Color.FromHex("#E3D6D0");
            old_short_stack = new_select_items;

            ListView2.SelectedItem = new_select_items.BindingContext;
        }



        /// <summary>
        /// Tapping outside the gram picker hides it; background_Tapped1 does the same for the sort
        /// picker.
        /// </summary>
        void background_Tapped(object sender, System.EventArgs e)
        {
            list_grams.IsVisible = false;
        }

        void background_Tapped1(object sender, System.EventArgs e)
        {
            short_list.IsVisible = false;
        }

        /// <summary>
        /// main_layout is hidden first because refresh_listAsync_for_search uses the search URL
        /// whenever main_layout is hidden, even for empty text. Null text counts as empty, and
        /// spaces become '+', e.g. "green tea" gives "green+tea".
        /// </summary>
        async void Enter_search_Completed(object sender, EventArgs e)
        {
            error_stack.IsVisible = false;
            main_layout.IsVisible = false;
            search_str = (enter_search.Text ?? "").Replace(' ', '+');
            await refresh_listAsync_for_search();

        }

        /// <summary>
        /// Loads page 1 of products, sorted by api_order, either for search_str or for the category
        /// in main_api_part. IS_TOGO_FOR_SEARCH is cleared before the request and set again after
        /// success or in the catch, and a call made while it is false does nothing. With no
        /// connection the flag is never cleared and a no_internet popup is shown. Because
        /// product_dt was already emptied, the list then stays empty.
        /// </summary>
        public async Task refresh_listAsync_for_search()
        {
            if (IS_TOGO_FOR_SEARCH)
            {
                error_stack.IsVisible = false;
                search_loader_stack.IsVisible = true;

             

                try
                {
                    product_dt.Clear();
                    loose_listview.ItemsSource = null;
                    loose_listview.IsVisible = false;

                    if ((CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection") == "Connected")
                    {
                        string vr_url = null;

                        // Search mode removes the category header from the list; category mode
                        // puts main_stack_main back as the header.
                        if (search_str != "" || !main_layout.IsVisible)
                        {
                            loose_listview.Header = null;
                            vr_url = App.Api + "api/jsonproducts?q=" + search_str + "&SortBy=" + api_order + "&pageNum=1";
                        }
                        else
                        {
                            loose_listview.Header = main_stack_main;
                            vr_url = App.Api + main_api_part + "&SortBy=" + api_order + "&pageNum=1";
                        }



                        IS_TOGO_FOR_SEARCH = false;

                        var result = await service.GetAsync(vr_url);

                        var vr4_1 = new add_to_cart();

                        newobject = JsonConvert.DeserializeObject<SELLEREL.model.api_cls.loose_tea_api.RootObject>(result.ReturnData);

                        // Reads the stored login row with key 1. Favourites and cart are fetched
                        // only when its access_token differs from "hello". Otherwise fav_list_pids
                        // stays empty and Dt_cart_obj keeps whatever it held before.
                        var login_table = App._sqLiteConnection.Get<Login_sql>(1);

                        string fav_list_pids = "";

                        if (login_table.access_token != "hello")
                        {
                            fav_list_pids = await service.get_fav_pid_method();
                            var update_cart_response = await service.get_pure_cart_item();

                            // The cart list is replaced by the reply; a null reply (an empty
                            // bag) leaves it empty.
                            Dt_cart_obj.Clear();
                            if (update_cart_response != null)
                            {
                                Dt_cart_obj.Add(update_cart_response);
                            }


                        }


                        // product_dt is emptied again right before filling, so its rows come only
                        // from this reply.
                        product_dt.Clear();
                        loose_listview.ItemsSource = null;

                        foreach (var item in newobject.products)
                        {
                            var itemm = new Product();

                            // A product whose id is already in product_dt is skipped, so an id
                            // listed twice in the reply gives one row.
                            if (!product_dt.Where(x => x.id == item.id).Any())
                            {
                                itemm.description = item.description;
                                itemm.id = item.id;
                                itemm.image = App.Portal + item.image;
                                itemm.link = item.link;
                                itemm.name = item.name;
                                itemm.price = item.price;
                                itemm.Variants = item.Variants;

                                if (item.VariantText == "")
                                {
                                    itemm.VariantText = "";
                                    itemm.is_vis_variant_stack = false;
                                }
                                else
                                {
                                    // Every 'g' becomes a space before " grams" is added, so
                                    // "250g" gives "250  grams".
                                    itemm.VariantText = item.VariantText.Replace('g', ' ') + " grams"; itemm.is_vis_variant_stack = true;
                                }



                                // The favourite id string is split at its commas, so an id contained
                                // inside a longer id does not count as a favourite.
                                if (fav_list_pids.Split(',').Contains(item.id))
                                {
                                    itemm.fav_typ_img = "favourite2.png";
                                }
                                else
                                {
                                    itemm.fav_typ_img = "favourite.png";
                                }

                                // Only the first cart object's lines are searched for this
                                // product. A match shows the gram grid instead of the cart icon
                                // and takes VariantId from the cart line. Its label is "QTY   n"
                                // when the line has no variant, or else the matching variant's
                                // text. Without a match, the product's own VariantId is used and
                                // the label is "0g".
                                if (Dt_cart_obj.Count > 0)
                                {
                                    var qury = Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == item.id);


                                    if (qury.Any())
                                    {
                                        itemm.grms_grid_isvisible = true;
                                        itemm.shoping_img_isvisible = false;
                                        string get_grams_lbl_text = "";

                                        if (qury.FirstOrDefault().LineVariantId == "")
                                        {
                                            get_grams_lbl_text = "QTY   " + qury.FirstOrDefault().LineQuantity;
                                        }
                                        else
                                        {
                                            // ?? binds looser than +, so the fallback is the whole
                                            // "QTY   " + quantity text. That text is used when no
                                            // variant matches the cart line.
                                            get_grams_lbl_text = item.Variants.Where(x => x.VariantId == qury.FirstOrDefault().LineVariantId).FirstOrDefault()?.VariantText ?? "QTY   " + qury.FirstOrDefault().LineQuantity;
                                        }

                                        itemm.grms_lbl_text = get_grams_lbl_text;

                                        itemm.VariantId = qury.FirstOrDefault().LineVariantId;
                                    }
                                    else
                                    {
                                        itemm.VariantId = item.VariantId;


                                        itemm.grms_grid_isvisible = false;
                                        itemm.shoping_img_isvisible = true;
                                        itemm.grms_lbl_text = "0g";
                                    }
                                }
                                else
                                {
                                    itemm.VariantId = item.VariantId;

                                    itemm.grms_grid_isvisible = false;
                                    itemm.shoping_img_isvisible = true;
                                    itemm.grms_lbl_text = "0g";
                                }



                                product_dt.Add(itemm);
                            }
                        }

                        // The page count is kept so later pages can be requested up to this
                        // number; this reply is page 1, so paging starts over from it.
                        last_page = Convert.ToInt32(newobject.numberofpages);                    // Store no of pages
                        // i holds the page last loaded. For example, 3 pages make isThereMorePage
                        // true, and 1 page makes it false.
                        i = 1;
                        isThereMorePage = i < last_page;
                        isLoading = false;

                        loose_listview.ItemsSource = product_dt;

                        loose_listview.IsVisible = true;

                        error_stack.IsVisible = false;
                        search_loader_stack.IsVisible = false;

                        // Any popups still open, such as an earlier no_internet notice, are closed
                        // once products are shown.
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        main_layout.IsVisible = true;

                        IS_TOGO_FOR_SEARCH = true;

                    }
                    else
                    {
                        error_stack.IsVisible = false;
                        search_loader_stack.IsVisible = false;

                        no_internet page_s = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(page_s);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure ends here, including a request or parsing error. The flag is set
                    // back so a later search can run.
                    Task.Run(() => AnalyticsService.Report(ex));

                    IS_TOGO_FOR_SEARCH = true;

                    // This is the same test that chose the search URL. In search mode the error
                    // text quotes the entry text; in category mode a "No Product Found" popup is
                    // shown instead.
                    if (search_str != "" || !main_layout.IsVisible)
                    {
                        main_layout.IsVisible = false;
                        search_loader_stack.IsVisible = false;

                        error_stack.IsVisible = true;

                        error_lbl.Text = "There were no results for –“"+ enter_search.Text + "”. Try another keyword or use the Refine Function in each category.";
                    }
                    else
                    {
                        error_stack.IsVisible = false;
                        search_loader_stack.IsVisible = false;

                        no_internet page_s = new no_internet("No Product Found");
                        await Navigation.PushPopupAsync(page_s);
                    }
                }
            }

        }
    }
}
