/*
 * Handles the quantity and weight pickers for cart lines on the order summary page and sends the
 * chosen change to the cart service. grid_qty_tap_for_shoping stores the tapped line in the shared
 * field f, highlights the line's current value in Dt1 or Dt2 and shows the matching list.
 * Done_qty_tap or Done_grms_tap then read f and the picked row, call an add, increase, decrease or
 * gram-change method of common_method.add_to_cart, and turn the string result into a popup. On
 * "success", refreshPageAsync reloads the cart and rebuilds the page before the confirmation popup
 * appears. A LoadingPopupPagemytwg covers each cart call and is removed either by refreshPageAsync
 * or by clearing the whole popup stack.
 */
using FFImageLoading.Forms;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SELLEREL.model;
using SELLEREL.model.api_cls;
using SELLEREL.Service;
using SELLEREL.SQLite_AppSample;
using common_method = SELLEREL.model.common_method;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    public partial class order_summary : ContentPage
    {
        /// <summary>
        /// Applies the quantity picked in ListView1 to the cart line held in f. Nothing is sent
        /// when the picked quantity equals the current one. When the request finishes, or straight
        /// away if nothing changed, the picker is hidden and its selection cleared. An exception
        /// thrown before the inner try, such as one from a null pick at the comparison, is only
        /// reported and leaves the picker open.
        /// </summary>
        private async void Done_qty_tap(object sender, EventArgs e)
        {
            try
            {
                Haute_list select_obj = ((Haute_list)ListView1.SelectedItem);
                // When ListView1 reports no selection on iOS, the row that
                // grid_qty_tap_for_shoping highlighted is found by its "#E3D6D0" colour instead.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    if (select_obj == null)
                    {
                        select_obj = Dt1.Where(a => a.bg_color == "#E3D6D0").FirstOrDefault();
                    }
                }
                // f is the line stored by grid_qty_tap_for_shoping, so that method must have run
                // before this handler.
                var each_obj = f;
                // The current quantity is the variant text with "QTY" removed and leading spaces
                // trimmed, compared as a string. For example, "QTY 3" becomes "3", so picking "3"
                // sends nothing.
                if (each_obj.LineVariantText.Replace("QTY","").TrimStart()!= select_obj.qty)
                {
                    // Pushed before any check, so every branch below must either remove it or
                    // clear the stack.
                    LoadingPopupPagemytwg loadingPage = new LoadingPopupPagemytwg();
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, loadingPage, true);
                    try
                    {
                        var login_data = App._sqLiteConnection.Get<Login_sql>(1);
                        // A stored token equal to "hello" is handled as having no account: the
                        // loading popup is cleared and no_account is shown instead of changing the
                        // cart.
                        if (login_data.access_token == "hello")
                        {
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation, true);
                            }

                            no_account no_account = new no_account();
                            await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, no_account, true);



                        }
                        else
                        {
                            // Only the "Connected" status goes on to the cart calls; anything else
                            // takes the no-internet branch.
                            var isConnected = CrossConnectivity.Current.IsConnected;
                            string status = isConnected ? "Connected" : "No Connection";

                            if (status == "Connected")
                            {
                                common_method.add_to_cart _gst_id = new common_method.add_to_cart();
                                string result = "";
                                common_method.add_to_cart com_feed = new common_method.add_to_cart();

                                // When product_dt has no lines, the picked quantity is sent as a
                                // new add with an empty variant id.
                                if (product_dt.Count == 0)
                                {
                                    result = await _gst_id.add_to_cart_method(each_obj.LineProductId, "", "LANG2", select_obj.qty);
                                }
                                else
                                {
                                    // Lines are matched here by LineProductId. A product already
                                    // in product_dt is changed by the difference between the two
                                    // quantities instead of being added again.
                                    if (product_dt.Where(x => x.LineProductId == each_obj.LineProductId).Any())
                                    {
                                        // Example: the current value is "QTY 2" and the pick is
                                        // "5". Since 5 > 2, increase_cart_method gets 5 − 2 = 3.
                                        // Convert.ToInt32 throws on text that is not a whole
                                        // number, and the catch below turns that into the
                                        // "Something went wrong" popup.
                                        if (Convert.ToInt32(select_obj.qty) > Convert.ToInt32(each_obj.LineVariantText.Replace("QTY", "").TrimStart()))
                                        {
                                            var qty = Convert.ToInt32(select_obj.qty);
                                            var qty_001 = Convert.ToInt32(each_obj.LineVariantText.Replace("QTY", "").TrimStart());
                                            var totol_qty = qty - qty_001;

                                            result = await _gst_id.increase_cart_method(each_obj.LineProductId, "", "LANG2", Convert.ToInt32(totol_qty));
                                        }
                                        else if (Convert.ToInt32(each_obj.LineVariantText.Replace("QTY", "").TrimStart()) > Convert.ToInt32(select_obj.qty))
                                        {
                                            var qty = Convert.ToInt32(select_obj.qty);
                                            var qty_001 = Convert.ToInt32(each_obj.LineVariantText.Replace("QTY", "").TrimStart()) - qty;

                                            result = await _gst_id.Decrease_cart_method(each_obj.LineProductId, "", "LANG2", Convert.ToInt32(qty_001));
                                        }

                                    }
                                    else
                                    {
                                        // product_dt has lines, but none for this product, so the
                                        // full picked quantity is added.
                                        result = await _gst_id.add_to_cart_method(each_obj.LineProductId, "", "LANG2", select_obj.qty);
                                    }
                                }

                                // The cart is reloaded first, which also removes the loading
                                // popup. Then "Added To Bag" shows for two seconds and is removed.
                                if (result == "success")
                                {
                                    await refreshPageAsync(loadingPage,null);
                                    try
                                    {
                                        added_to_fav_popup added_fav = new added_to_fav_popup("Added To Bag");
                                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, added_fav, true);
                                        await System.Threading.Tasks.Task.Delay(2000);
                                        await Rg.Plugins.Popup.Extensions.NavigationExtension.RemovePopupPageAsync(Navigation, added_fav, true);
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failure while showing the confirmation is only
                                        // reported; the cart change has already gone through.
                                        _ = Task.Run(() => AnalyticsService.Report(ex));
                                    }
                                 }
                                else if (result == "outofstock")
                                {
                                    // "outofstock" and "inactive" both clear the stack, loading
                                    // popup included, and show the same unavailable message for
                                    // two seconds.
                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation, true);
                                    }
                                    try
                                    {
                                        added_to_fav_popup added_fav = new added_to_fav_popup("Item is currently unavailable");
                                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, added_fav, true);
                                        await System.Threading.Tasks.Task.Delay(2000);
                                        await Rg.Plugins.Popup.Extensions.NavigationExtension.RemovePopupPageAsync(Navigation, added_fav, true);
                                    }
                                    catch (Exception ex)
                                    {
                                        _ = Task.Run(() => AnalyticsService.Report(ex));
                                    }
                                }
                                else if (result == "inactive")
                                {

                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation, true);
                                    }
                                    try
                                    {
                                        added_to_fav_popup added_fav = new added_to_fav_popup("Item is currently unavailable");
                                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, added_fav, true);
                                        await System.Threading.Tasks.Task.Delay(2000);
                                        await Rg.Plugins.Popup.Extensions.NavigationExtension.RemovePopupPageAsync(Navigation, added_fav, true);
                                    }
                                    catch (Exception ex)
                                    {
                                        _ = Task.Run(() => AnalyticsService.Report(ex));
                                    }
                                }
                                else
                                {
                                    // Any other result, including an empty one, just clears the
                                    // popup stack and shows no message.
                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation, true);
                                    }
                                }
                            }
                            else
                            {
                                // The stack is cleared before no_internet is pushed, so the
                                // message is not left under the loading popup.
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation, true);
                                }
                                var no_dev = new no_internet("Please check your internet connection");
                                await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, no_dev, true);
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // Report runs on a thread-pool task that is not awaited, so the error
                        // popup is shown without waiting for reporting to finish.
                        _ = Task.Run(() => AnalyticsService.Report(ex));
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation, true);
                        }
                        var no_dev = new no_internet("Something went wrong");
                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, no_dev, true);
                    }


                }

                // The stack is cleared here only when a loading popup was left behind, so a message
                // pushed above, such as the no-account or no-internet popup, stays open.
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.OfType<LoadingPopupPagemytwg>().Any())
                {
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation, true);
                }
                // Runs on every path that reaches the end of the outer try, whether or not a
                // request was made.
                list_qty.IsVisible = false;
                ListView1.SelectedItem = null;
            }
            catch (Exception ex)
            {
                _ = Task.Run(() => AnalyticsService.Report(ex));
            }

        }

        /// <summary>
        /// Reloads the cart from service.get_cart_item and redraws the page. Only one loading popup
        /// is removed: loadingPage when it is given, otherwise loadingPagemytwg. Both callers in
        /// this file pass null for loadingPage, so they rely on the loadingPagemytwg branch.
        /// </summary>
        private async System.Threading.Tasks.Task refreshPageAsync(LoadingPopupPagemytwg loadingPagemytwg, LoadingPopupPage loadingPage)
        {
            var cart_obj = await service.get_cart_item();
            // A null cart hides the main content through hide_show_main(false), and the popup
            // stack is cleared both before and after that call.
            if (cart_obj == null)
            {
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation, true);
                }
                hide_show_main(false);
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation, true);
                }
            }
            else
            {
                // Clearing before the single add means Dt_cart_obj holds only the latest cart
                // after each refresh.
                Dt_cart_obj.Clear();
                Dt_cart_obj.Add(cart_obj);
                hide_show_main(true);
                // buildProductList, createListView and calculateTotal take no arguments and run in
                // this order, after Dt_cart_obj has been refilled and the main content shown.
                buildProductList();
                createListView();
                calculateTotal();

                // A failed removal is only reported, so the caller still goes on to show its
                // confirmation popup.
                try
                {
                    if (loadingPage != null)
                    {
                        await Rg.Plugins.Popup.Extensions.NavigationExtension.RemovePopupPageAsync(Navigation, loadingPage, true);
                    }
                    else
                    {
                        await Rg.Plugins.Popup.Extensions.NavigationExtension.RemovePopupPageAsync(Navigation, loadingPagemytwg, true);
                    }
                }
                catch (Exception ex)
                {
                    _ = Task.Run(() => AnalyticsService.Report(ex));
                }

            }


        }


        /// <summary>
        /// Applies the weight picked in ListView2 to the cart line in f by mapping the weight to a
        /// variant id. Unlike the quantity handler, its cart calls sit directly in the outer try.
        /// Any exception after the loading popup is pushed therefore clears the stack and shows
        /// "Something went wrong", skipping the hide-and-deselect steps, so the picker stays
        /// visible.
        /// </summary>
        private async void Done_grms_tap(object sender, EventArgs e)
        {
            try
            {
                var select_obj = ((Find_a_tea_sub_category_list)ListView2.SelectedItem);
                // Same iOS fallback as the quantity picker, here searching Dt2 for the highlighted
                // row.
                if (Device.RuntimePlatform == Device.iOS)
            {
                if (select_obj == null)
                {
                        select_obj = Dt2.Where(a => a.bg_color == "#E3D6D0").FirstOrDefault();
                    }
                }
                var each_obj = f;

                // Weights are compared as whole strings, such as "250g" against the line's variant
                // text.
                if (each_obj.LineVariantText != select_obj.grms)
                {
                    LoadingPopupPagemytwg loadingPage = new LoadingPopupPagemytwg();
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, loadingPage, true);
                    // The no-account rule matches the quantity handler: a token equal to "hello"
                    // replaces the loading popup with no_account.
                    var login_data = App._sqLiteConnection.Get<Login_sql>(1);
                    if (login_data.access_token == "hello")
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation, true);
                        }

                        no_account no_account = new no_account();
                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, no_account, true);



                    }
                    else
                    {
                        var isConnected = CrossConnectivity.Current.IsConnected;
                        string status = isConnected ? "Connected" : "No Connection";

                        if (status == "Connected")
                        {
                            common_method.add_to_cart _gst_id = new common_method.add_to_cart();
                            string result = "";
                            common_method.add_to_cart com_feed = new common_method.add_to_cart();
                            // vo_id stays empty for a weight not listed below. "40g" is tested by
                            // its own if, outside the else-if chain; none of the later tests match
                            // "40g", so "VO21" is kept.
                            string vo_id = "";
                            if (select_obj.grms == "40g")
                            {
                                vo_id = "VO21";
                            }
                            if (select_obj.grms == "50g")
                            {
                                vo_id = "VO22";
                            }
                            else if (select_obj.grms == "100g")
                            {
                                vo_id = "VO23";
                            }
                            else if (select_obj.grms == "250g")
                            {
                                vo_id = "VO26";
                            }
                            else if (select_obj.grms == "500g")
                            {
                                vo_id = "VO28";
                            }
                            else if (select_obj.grms == "1kg")
                            {
                                vo_id = "VO29";
                            }

                            if (product_dt.Count == 0)
                            {
                                // A new add always sends a quantity of "1" together with the
                                // chosen variant id.
                                result = await _gst_id.add_to_cart_method(each_obj.LineProductId, vo_id, "LANG2", "1");
                            }
                            else
                            {
                                // Lines are matched here by LineId, not by product id. The
                                // existing line's LineVariantId and LineId are sent with the new
                                // vo_id, so that line is changed instead of another being added.
                                if (product_dt.Where(x => x.LineId == each_obj.LineId).Any())
                                {
                                    var obj_001 = product_dt.Where(x => x.LineId == each_obj.LineId).FirstOrDefault();
                                    result = await _gst_id.increase_decrease_gram_cart_method(each_obj.LineProductId, obj_001.LineVariantId, obj_001.LineId, vo_id);

                                }
                                else
                                {
                                    result = await _gst_id.add_to_cart_method(each_obj.LineProductId, vo_id, "LANG2", "1");
                                }
                            }

                            // Result handling matches the quantity handler: on success the reload
                            // removes the loading popup before "Added To Bag" shows for two
                            // seconds.
                            if (result == "success"){
                                await refreshPageAsync(loadingPage,null);
                                try
                                {
                                    added_to_fav_popup added_fav = new added_to_fav_popup("Added To Bag");
                                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, added_fav, true);
                                    await System.Threading.Tasks.Task.Delay(2000);
                                    await Rg.Plugins.Popup.Extensions.NavigationExtension.RemovePopupPageAsync(Navigation, added_fav, true);
                                }
                                catch (Exception ex)
                                {
                                    _ = Task.Run(() => AnalyticsService.Report(ex));
                                }
                            }
                            else if (result == "outofstock")
                            {
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation, true);
                                }
                                try
                                {
                                    added_to_fav_popup added_fav = new added_to_fav_popup("Item is currently unavailable");
                                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, added_fav, true);
                                    await System.Threading.Tasks.Task.Delay(2000);
                                    await Rg.Plugins.Popup.Extensions.NavigationExtension.RemovePopupPageAsync(Navigation, added_fav, true);
                                }
                                catch (Exception ex)
                                {
                                    _ = Task.Run(() => AnalyticsService.Report(ex));
                                }
                            }
                            else if (result == "inactive")
                            {

                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation, true);
                                }
                                try
                                {
                                    added_to_fav_popup added_fav = new added_to_fav_popup("Item is currently unavailable");
                                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, added_fav, true);
                                    await System.Threading.Tasks.Task.Delay(2000);
                                    await Rg.Plugins.Popup.Extensions.NavigationExtension.RemovePopupPageAsync(Navigation, added_fav, true);
                                }
                                catch (Exception ex)
                                {
                                    _ = Task.Run(() => AnalyticsService.Report(ex));
                                }
                            }
                            else
                            {
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation, true);
                                }
                            }
                        }
                        else
                        {
                            // The stack is cleared first so the loading popup does not stay above
                            // the no-internet message.
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation, true);
                            }
                            var no_dev = new no_internet("Please check your internet connection");
                            await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, no_dev, true);
                        }
                    }
                }
                // Each result branch above has already removed the loading popup, and this point
                // is also reached directly when the weight is unchanged.
                list_grams.IsVisible = false;
                ListView2.SelectedItem = null;
            }
            catch (Exception ex)
            {
                // This catch covers the whole handler, including a null pick at the comparison.
                _ = Task.Run(() => AnalyticsService.Report(ex));
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation, true);
                }
                var no_dev = new no_internet("Something went wrong");
                await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, no_dev, true);
            }
        }
        /// <summary>
        /// Opens the picker for a tapped cart line and stores the line in f for the Done handlers.
        /// Variant text containing "QTY" opens the quantity list; any other text opens the weight
        /// list.
        /// </summary>
        private void grid_qty_tap_for_shoping(cart_api.OrderLine obj)
        {
            f = obj;
            if (f.LineVariantText.Contains("QTY"))
            {
                // ItemsSource is detached while the colours change and reassigned afterwards, so
                // the rows are bound again with the new colours.
                ListView1.ItemsSource = null;
                // Every row is reset to "#201B19" so that only one row carries the "#E3D6D0"
                // highlight the iOS fallback looks for.
                foreach (var item in Dt1)
                {
                    item.bg_color = "#201B19";
                }


                // When no row matches, sec1 stays 0 and the first row is highlighted. Dt1
                // therefore must not be empty, or the indexing below throws.
                var sec1 = 0;
                for (int i = 0; i < Dt1.Count(); i++)
                {


                    if (!string.IsNullOrEmpty(f.LineVariantText))
                    {

                        // Text without a lowercase "g" is read by its trailing digits: "QTY 12"
                        // gives "12", which is compared with each row's qty. Text that contains a
                        // "g" must equal the row's qty exactly.
                        if (!f.LineVariantText.Contains("g"))
                        {

                            Regex regex = new Regex(@"\d+$");
                            Match match = regex.Match(f.LineVariantText.ToString());
                            if (match.Success)
                            {
                                if (match.ToString() == Dt1[i].qty)
                                {
                                    sec1 = i;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (f.LineVariantText == Dt1[i].qty)
                            {
                                sec1 = i;
                                break;
                            }
                        }
                    }

                }

                Dt1[sec1].bg_color = "#E3D6D0";
                ListView1.ItemsSource = Dt1;
                // Selection is set only after the list is bound again. The colour set just above
                // is what the iOS fallback in Done_qty_tap reads.
                ListView1.SelectedItem = Dt1[sec1];
                list_qty.IsVisible = true;
                // Android scrolls the picked row to the top without animation; other platforms
                // centre it with animation.
                if (Device.RuntimePlatform == Device.Android)
                {
                    ListView1.ScrollTo(ListView1.SelectedItem, ScrollToPosition.Start, false);
                }
                else
                {
                    ListView1.ScrollTo(ListView1.SelectedItem, ScrollToPosition.Center, true);
                }
            }
            else
            {

                // The weight picker uses the same reset, lookup and highlight over Dt2. It matches
                // the whole variant text against grms and falls back to the first row, so Dt2 must
                // not be empty.
                foreach (var item in Dt2)
                {
                    item.bg_color = "#201B19";
                }
                ListView2.ItemsSource = null;
                int sec = 0;
                for (int i = 0; i < Dt2.Count(); i++)
                {


                    if (f.LineVariantText == Dt2[i].grms)
                    {
                        sec = i;
                        break;
                    }

                }




                Dt2[sec].bg_color = "#E3D6D0";

                ListView2.ItemsSource = Dt2;
                ListView2.SelectedItem = Dt2[sec];
                list_grams.IsVisible = true;
                // Same scroll rule as the quantity list: top and unanimated on Android, centred
                // and animated elsewhere.
                if (Device.RuntimePlatform == Device.Android)
                {
                    ListView2.ScrollTo(ListView2.SelectedItem, ScrollToPosition.Start, false);
                }
                else
                {
                    ListView2.ScrollTo(ListView2.SelectedItem, ScrollToPosition.Center, true);
                }
            }





        }
        private void img_tap_for_more_info(object sender, EventArgs e)
        {

        }
    }
}
