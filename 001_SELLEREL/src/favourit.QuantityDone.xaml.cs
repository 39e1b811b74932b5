/*
 * Confirms a quantity picked from a list for a product on the favourites page and brings the bag
 * into line with it. The picked quantity is compared with the one on the product's label. A pick
 * of "0" removes the product through add_to_cart.Del. Any other pick first reloads the cart, then
 * adds the product, raises or lowers its quantity by the difference, or makes no cart call when
 * the two numbers are equal. Every path shows a loading popup, then checks the stored login token
 * and the network. On success it updates the matching entry in product_dt and briefly shows a
 * message popup. Any exception is reported and ends in a "Something went wrong" popup.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using SELLEREL.model;
using static SELLEREL.model.api_cls.get_pure_cart;
using static SELLEREL.model.api_cls.loose_tea_api;
using SELLEREL.model.common_method;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    public partial class favourit : ContentPage
    {
        /// <summary>
        /// Tap handler for the quantity picker's done action. It works on two things: the selected
        /// Haute_list row, which holds the new quantity, and the Product held in f1, whose
        /// grms_lbl_text holds the current quantity in the form "QTY   n". Every cart call runs
        /// behind a loading popup, and each outcome either pops that popup or replaces it with
        /// another one.
        /// </summary>
        private async void Done_qty_tap(object sender, EventArgs e)
        {
            try
            {
                Haute_list g_qty;
                // The cast gives null when no row is selected. Only on iOS is there a fallback
                // below; elsewhere a null g_qty throws at the comparison, and the outer catch
                // handles it.
                g_qty = (Haute_list)ListView1.SelectedItem;
                //check when platform on ios
                if (Device.RuntimePlatform == "iOS")
                {
                    if (g_qty == null)
                    {
                        // On iOS, if nothing is selected, the row whose bg_color equals this
                        // colour string is used as the current pick, taking the first match or
                        // null.
                        g_qty = Dt1.Where(a => a.bg_color == "#E3D6D0").FirstOrDefault();
                    }
                }
                Product f1 = f;
                // Strips the label down to a bare number, so "QTY   3" becomes "   3" after
                // Replace and "3" after TrimStart.
                string c_qty = f1.grms_lbl_text.Replace("QTY", "").TrimStart();
                // This is a plain string comparison. If the pick equals the label's number, every
                // cart step is skipped and the code goes straight to hiding the picker.
                if (c_qty != g_qty.qty)
                {
                    //Remove from bag
                    if (g_qty.qty == "0")
                    {
                        var nav1 = new LoadingPopupPagemytwg();
                        await Navigation.PushPopupAsync(nav1);
                        // Reads the login row with key 1; SQLite-net's Get throws if that row is
                        // missing, which lands in the outer catch. When the stored token equals
                        // this marker value, the user is sent to the no-account popup instead of
                        // any cart call.
                        if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token == "hello")
                        {
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            {
                                // Clears the loading popup pushed just above, so the no-account
                                // popup does not stack on top of it.
                                await Navigation.PopAllPopupAsync();
                            }
                            var nav = new Favourite_no_account_popup();
                            await Navigation.PushPopupAsync(nav);
                        }
                        else
                        {
                            // Connectivity is checked only after the loading popup is shown, so
                            // the offline branch must pop it before showing no_internet.
                            var network_status = Plugin.Connectivity.CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                            if (network_status == "Connected")
                            {
                                add_to_cart add_To_Cart = new add_to_cart();
                                var del = "";
                                if (g_qty.qty == "0g")
                                {
                                    del = await add_To_Cart.Del(f1.id, f1.VariantId, ("1"));
                                }
                                else
                                {
                                    var qty = Convert.ToInt32(g_qty.qty);
                                    // Convert.ToInt32 throws FormatException if the label does not
                                    // hold a plain number, which lands in the outer catch.
                                    var start_qty = Convert.ToInt32(f1.grms_lbl_text.Replace("QTY", "").TrimStart());
                                    del = await add_To_Cart.Del(f1.id, "", Convert.ToString(start_qty));
                                }
                                // Only the exact string "success" counts as removed. Any other
                                // reply just closes the popups and leaves the row as it was.
                                if (del == "success")
                                {
                                    // Each of these four lines searches product_dt again for the
                                    // entry with this id. If there is none, FirstOrDefault gives
                                    // null and the assignment throws into the outer catch.
                                    // Together they switch the row back to the shopping icon, hide
                                    // the quantity grid and write the picked value into the label
                                    // and VariantId.
                                    product_dt.Where(x => x.id == f.id).FirstOrDefault().shoping_img_isvisible = true;
                                    product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_grid_isvisible = false;
                                    product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_lbl_text = g_qty.qty;
                                    product_dt.Where(x => x.id == f.id).FirstOrDefault().VariantId = g_qty.qty;
                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync();
                                    }
                                    try
                                    {
                                        // Shows a short confirmation for 2000 ms and then removes
                                        // it. A failure here is only reported and does not undo
                                        // the removal above.
                                        var added_fav = new added_to_fav_popup($"Removed From Bag");
                                        await Navigation.PushPopupAsync(added_fav);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(added_fav);
                                    }
                                    catch (Exception ex)
                                    {
                                        // The report runs in the background without being awaited,
                                        // so the handler goes on at once.
                                        Task.Run(() => AnalyticsService.Report(ex));
                                    }
                                }
                                else
                                {
                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync();
                                    }
                                }
                            }
                            else
                            {
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Navigation.PopAllPopupAsync();
                                }
                                var nav2 = new no_internet("Please check your internet connection");
                                await Navigation.PushPopupAsync(nav2);
                            }
                        }
                    }
                    else
                    {
                        // Any non-zero pick goes through the same loading, login and network
                        // checks as the removal path before the cart is changed.
                        var nav1 = new LoadingPopupPagemytwg();
                        await Navigation.PushPopupAsync(nav1);
                        if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token == "hello")
                        {
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }
                            var nav = new Favourite_no_account_popup();
                            await Navigation.PushPopupAsync(nav);
                        }
                        else
                        {
                            var network_status = Plugin.Connectivity.CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                            if (network_status == "Connected")
                            {
                                add_to_cart add_To_Cart = new add_to_cart();
                                // Reloads the current cart from the service first, so the choice
                                // below between add, increase and decrease depends on the server's
                                // view and not on local state.
                                var cart = await service.get_pure_cart_item();
                                Dt_cart_obj.Clear();
                                if (cart != null)
                                {
                                    // Dt_cart_obj holds at most one cart; a null reply (an empty
                                    // bag) leaves it empty.
                                    Dt_cart_obj.Add(cart);
                                }
                                //Check that value is increment or decrement 
                                string result = "";
                                var cart_method = new add_to_cart();
                                // An empty Dt_cart_obj means there is no cart yet, so the whole
                                // picked quantity is sent as a fresh add.
                                if (Dt_cart_obj.Count == 0)
                                {
                                    // Add to cart 
                                    result = await add_To_Cart.add_to_cart_method(f1.id, "", "LANG2", g_qty.qty);
                                }
                                else
                                {
                                    // Checks whether the product already has an order line in the
                                    // one cart held in Dt_cart_obj.
                                    if (Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == f1.id).Any())
                                    {// Increase Qty cart 
                                        if (Convert.ToInt32(g_qty.qty) > Convert.ToInt32(f1.grms_lbl_text.Replace("QTY", "").TrimStart()))
                                        {
                                            //increase cart
                                            var str_qty = Convert.ToInt32(g_qty.qty);
                                            var c_qty1 = Convert.ToInt32(f1.grms_lbl_text.Replace("QTY", "").TrimStart());
                                            // Sends only the difference: a label of "QTY   2" and
                                            // a pick of "5" give an increase of 3.
                                            var final_qty1 = str_qty - c_qty1;
                                            result = await add_To_Cart.increase_cart_method(f1.id, "", "LANG2", Convert.ToInt32(final_qty1));
                                        }
                                        else if (Convert.ToInt32(g_qty.qty) < Convert.ToInt32(f1.grms_lbl_text.Replace("QTY", "").TrimStart()))
                                        {
                                            // Decrease cart
                                            var qty = Convert.ToInt32(g_qty.qty);
                                            var c_qty2 = Convert.ToInt32(f1.grms_lbl_text.Replace("QTY", "").TrimStart());
                                            // A label of "QTY   5" and a pick of "2" give a
                                            // decrease of 3. If both numbers parse to the same
                                            // value, as with "03" and "3", neither branch runs and
                                            // result stays empty.
                                            var final_qty = c_qty2 - qty;
                                            result = await add_To_Cart.Decrease_cart_method(f1.id, "", "LANG2", Convert.ToInt32(final_qty));
                                        }
                                    }
                                    else
                                    {
                                        // The product is not in the existing cart, so it is added
                                        // with the full picked quantity.
                                        result = await add_To_Cart.add_to_cart_method(f1.id, "", "LANG2", g_qty.qty);
                                    }
                                }

                                if (result == "success")
                                {
                                    product_dt.Where(x => x.id == f.id).FirstOrDefault().shoping_img_isvisible = false;
                                    product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_grid_isvisible = true;
                                    // Rebuilds the label in the "QTY   n" form, so the Replace and
                                    // TrimStart parsing above can read it back on the next tap.
                                    product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_lbl_text = $"QTY   " + g_qty.qty;
                                    // VariantId gets the picked quantity too, the same as in the
                                    // removal path.
                                    product_dt.Where(x => x.id == f.id).FirstOrDefault().VariantId = g_qty.qty;

                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync();
                                    }
                                    try
                                    {
                                        var added_fav = new added_to_fav_popup($"Added To Bag");
                                        await Navigation.PushPopupAsync(added_fav);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(added_fav);
                                    }
                                    catch (Exception ex)
                                    {
                                        Task.Run(() => AnalyticsService.Report(ex));
                                    }
                                }
                                else if (result == "outofstock")
                                {
                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync();
                                    }
                                    try
                                    {
                                        var added_fav = new added_to_fav_popup($"Item is currently unavailable");
                                        await Navigation.PushPopupAsync(added_fav);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(added_fav);
                                    }
                                    catch (Exception ex)
                                    {
                                        Task.Run(() => AnalyticsService.Report(ex));
                                    }
                                }
                                else if (result == "inactive")
                                {
                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync();
                                    }
                                    try
                                    {
                                        var added_fav = new added_to_fav_popup($"Item is currently unavailable");
                                        await Navigation.PushPopupAsync(added_fav);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(added_fav);
                                    }
                                    catch (Exception ex)
                                    {
                                        Task.Run(() => AnalyticsService.Report(ex));
                                    }
                                }
                                else
                                {
                                    // An empty result or any other reply only closes the loading
                                    // popup, with no message, and the row is left unchanged.
                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync();
                                    }
                                }
                            }
                            else
                            {
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Navigation.PopAllPopupAsync();
                                }
                                // Offline: the loading popup has been closed, and this replaces it
                                // with the connection warning.
                                var nav2 = new no_internet("Please check your internet connection");
                                await Navigation.PushPopupAsync(nav2);
                            }
                        }
                    }
                }
                // Runs after every path that does not throw, the no-change case included, hiding
                // the picker list and clearing the selection so the same row can be picked again.
                list_qty.IsVisible = false;
                ListView1.SelectedItem = null;
            }
            catch (Exception ex)
            {
                // Catches every failure in the handler, such as a null pick, a parse error, a
                // missing product_dt entry or a thrown cart call. It reports the error in the
                // background, closes any open popups and shows a generic error popup.
                Task.Run(() => AnalyticsService.Report(ex));
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }
                var nav2 = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(nav2);
            }
        }
    }
}
