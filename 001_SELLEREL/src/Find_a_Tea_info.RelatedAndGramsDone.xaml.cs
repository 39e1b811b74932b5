/*
 * Event handlers for a tea detail page: opening a related product, leaving the page, and applying
 * a choice from the grams or quantity list to the shopping bag. Done_grms_tap reads the chosen
 * variant and compares it with grms_lbl, which holds what the bag currently has for PRODUCT_ID. It
 * then removes the product, switches its gram variant, or changes its numeric quantity through an
 * add_to_cart helper, after refreshing Dt_cart_obj from service. On success it swaps shoping_img
 * for grms_grid (or back), rewrites grms_lbl and shows a two-second result popup.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using SELLEREL.model;
using static SELLEREL.model.api_cls.detail_info;
using static SELLEREL.model.api_cls.get_pure_cart;
using SELLEREL.model.common_method;
using SELLEREL.Service;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    public partial class Find_a_Tea_info : ContentPage
    {
        /// <summary>
        /// Opens a new detail page for a related product tile. The tile's layout order is fixed:
        /// child 0 is the image, child 2 the name label and child 3 the id label, and a different
        /// order makes these casts throw.
        /// </summary>
        async void Tgr_Tapped(object sender, EventArgs e)
        {
            StackLayout rcv = (StackLayout)sender;

            Label prdt_name = (Label)rcv.Children[2];
            CachedImage _pimg = (CachedImage)rcv.Children[0];
            Label Pid = (Label)rcv.Children[3];

            // The image source's string form loses its first four characters before being passed
            // on, and the last constructor argument is an empty string.
            await Navigation.PushAsync(new Find_a_Tea_info(prdt_name.Text, _pimg.Source.ToString().Remove(0, 4), Pid.Text,""));
        }

        /// <summary>
        /// Removes this page from the navigation stack directly rather than popping it.
        /// </summary>
        void backbutton_click(object sender, EventArgs e)
        {
            Navigation.RemovePage(this);
        }

        /// <summary>
        /// Runs when the user confirms a pick in the grams or quantity list. Every path ends by
        /// hiding list_grams and clearing the selection, unless an exception sends it to the catch
        /// block.
        /// </summary>
        async void Done_grms_tap(object sender, EventArgs e)
        {
            try
            {
                // Cast of the list's selection to the variant model; null when nothing is
                // selected.
                var selectedItem = (SELLEREL.model.api_cls.detail_info.Variant)ListView1.SelectedItem;
                // Only on iOS is a null selection replaced, by the first entry of variant_dt whose
                // bg_color equals that colour string. On other platforms, or if no entry matches,
                // selectedItem stays null and the next line throws, which lands in the catch
                // block.
                if (Device.RuntimePlatform == "iOS" && selectedItem == null)
                {
                    selectedItem = variant_dt.Where(a => a.bg_color == "#E3D6D0").FirstOrDefault();
                }
                // grms_lbl holds either a gram name such as "100g" or a quantity such as "QTY
                // 3". Both the raw text and the text with "QTY" stripped are compared, so picking
                // the value already shown does nothing except close the list.
                if (grms_lbl.Text != selectedItem.Name && grms_lbl.Text.Replace("QTY", "").TrimStart() != selectedItem.Name)
                {
                    // "0g" and "0" both mean removing the product from the bag: one for gram
                    // variants, one for plain quantities.
                    if (selectedItem.Name == "0g" || selectedItem.Name == "0")
                    {

                        // The loading popup goes up before the login check. Each branch below
                        // closes all popups before showing its own, so the loader never stays on
                        // screen.
                        LoadingPopupPagemytwg LoadingPop = new LoadingPopupPagemytwg();
                        await Navigation.PushPopupAsync(LoadingPop, true);
                        // Reads the stored login row with key 1. When its access token equals
                        // "hello", the removal only closes the loader and makes no cart call.
                        if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token == "hello")
                        {
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                        }
                        else if ((Plugin.Connectivity.CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection") == "Connected")
                        {
                            add_to_cart add_to = new model.common_method.add_to_cart();
                            string _status_resp = "";
                            // A gram variant is removed by its current VARIANT_ID with count "1".
                            // A quantity product is removed with an empty variant id and the count
                            // shown on the label. Example: "QTY   4" becomes "4".
                            if (selectedItem.Name == "0g")
                            {
                                _status_resp = await add_to.Del(PRODUCT_ID, VARIANT_ID, "1");
                            }
                            else
                            {
                                var VT2 = Convert.ToInt32(grms_lbl.Text.Replace("QTY", "").TrimStart());
                                _status_resp = await add_to.Del(PRODUCT_ID, "", Convert.ToString(VT2));
                            }
                            // Only the exact string "success" counts. On success the bag icon
                            // returns, the grams grid hides and the label takes the picked name,
                            // so the next comparison at the top sees "0g" or "0".
                            if (_status_resp == "success")
                            {
                                shoping_img.IsVisible = true;
                                grms_grid.IsVisible = false;
                                grms_lbl.Text = selectedItem.Name;
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Navigation.PopAllPopupAsync(true);
                                }
                                try
                                {
                                    // Failures while showing or removing the result popup are
                                    // reported and swallowed, so the cart change already made is
                                    // not treated as an error.
                                    added_to_fav_popup added_fav = new added_to_fav_popup("Removed From Bag");
                                    await Navigation.PushPopupAsync(added_fav, true);
                                    await Task.Delay(2000);
                                    await Navigation.RemovePopupPageAsync(added_fav, true);
                                }
                                catch (Exception ex)
                                {
                                    // Reporting runs on a background task and is not awaited, so
                                    // the UI flow continues at once.
                                    _ = Task.Run(() => AnalyticsService.Report(ex));
                                }
                            }
                            else
                            {
                                // Any other response just closes the loader; the label and icons
                                // keep their old state.
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Navigation.PopAllPopupAsync(true);
                                }
                            }
                        }
                        else
                        {
                            // With no connection, the loader is cleared first so the message popup
                            // is not stacked on top of it.
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                            no_internet np = new no_internet("Please check your internet connection");
                            await Navigation.PushPopupAsync(np, true);
                        }

                    }
                    else
                    {

                        // Enumerable.Contains treats the name as a sequence of characters. Any
                        // name containing 'g' (for example "250g" or "1kg") is handled as a gram
                        // variant, and everything else as a numeric quantity.
                        if (Enumerable.Contains(selectedItem.Name, 'g'))
                        {
                            LoadingPopupPagemytwg LoadingPop = new LoadingPopupPagemytwg();
                            await Navigation.PushPopupAsync(LoadingPop, true);
                            // Unlike removal, adding with the "hello" token sets
                            // App.originPageName and shows the no_account popup after clearing the
                            // loader.
                            if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token == "hello")
                            {
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Navigation.PopAllPopupAsync(true);
                                }
                                App.originPageName = "Find_a_Tea_info";
                                no_account o1 = new no_account();
                                await Navigation.PushPopupAsync(o1, true);
                            }
                            else if ((Plugin.Connectivity.CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection") == "Connected")
                            {

                                add_to_cart add_to = new model.common_method.add_to_cart();
                                // The current cart is fetched fresh before deciding between adding
                                // a new line and changing an existing one.
                                var Cart_Response = await service.get_pure_cart_item();
                                // The cached cart is replaced by the fetched one; a null
                                // response means the bag is empty and leaves it empty.
                                Dt_cart_obj.Clear();
                                if (Cart_Response != null)
                                {
                                    Dt_cart_obj.Add(Cart_Response);
                                }
                                var _result_resop = "";
                                string Product_Gram_variant_id = "";
                                // Maps each known gram label to its variant code and also stores
                                // it in VARIANT_ID, which the removal branch later reads. A name
                                // outside these five leaves Product_Gram_variant_id empty and
                                // VARIANT_ID unchanged, and the empty id is still sent.
                                if (selectedItem.Name == "50g")
                                {
                                    Product_Gram_variant_id = "VO22";
                                    VARIANT_ID = "VO22";
                                }
                                else if (selectedItem.Name == "100g")
                                {
                                    Product_Gram_variant_id = "VO23";
                                    VARIANT_ID = "VO23";
                                }
                                else if (selectedItem.Name == "250g")
                                {
                                    Product_Gram_variant_id = "VO26";
                                    VARIANT_ID = "VO26";
                                }
                                else if (selectedItem.Name == "500g")
                                {
                                    Product_Gram_variant_id = "VO28";
                                    VARIANT_ID = "VO28";
                                }
                                else if (selectedItem.Name == "1kg")
                                {
                                    Product_Gram_variant_id = "VO29";
                                    VARIANT_ID = "VO29";
                                }
                                // With no cart at all, the product is added as a new line with the
                                // chosen variant and a count of "1".
                                if (Dt_cart_obj.Count == 0)
                                {
                                    _result_resop = await add_to.add_to_cart_method(PRODUCT_ID, Product_Gram_variant_id, "LANG2", "1");
                                }
                                else if (Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == PRODUCT_ID).Any())
                                {
                                    var add_data = Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == PRODUCT_ID).FirstOrDefault();

                                    _result_resop = await add_to.increase_decrease_gram_cart_method(PRODUCT_ID, add_data.LineVariantId, add_data.LineId, Product_Gram_variant_id);
                                }
                                else
                                {
                                    // The cart exists but has no line for this product, so a new
                                    // line is added exactly as for an empty cart.
                                    _result_resop = await add_to.add_to_cart_method(PRODUCT_ID, Product_Gram_variant_id, "LANG2", "1");
                                }
                                // On success the grams grid replaces the bag icon, and the label
                                // shows the gram name with no "QTY" prefix.
                                if (_result_resop == "success")
                                {
                                    shoping_img.IsVisible = false;
                                    grms_grid.IsVisible = true;
                                    grms_lbl.Text = selectedItem.Name;
                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync(true);
                                    }
                                    try
                                    {
                                        added_to_fav_popup added_fav = new added_to_fav_popup("Added To Bag");
                                        await Navigation.PushPopupAsync(added_fav, true);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(added_fav, true);
                                    }
                                    catch (Exception ex)
                                    {
                                        _ = Task.Run(() => AnalyticsService.Report(ex));
                                    }
                                }
                                else if (_result_resop == "outofstock")
                                {
                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync(true);
                                    }
                                    try
                                    {
                                        added_to_fav_popup added_fav = new added_to_fav_popup("Item is currently unavailable");
                                        await Navigation.PushPopupAsync(added_fav, true);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(added_fav, true);
                                    }
                                    catch (Exception ex)
                                    {
                                        _ = Task.Run(() => AnalyticsService.Report(ex));
                                    }
                                }
                                else if (_result_resop == "inactive")
                                {
                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync(true);
                                    }
                                    try
                                    {
                                        added_to_fav_popup added_fav = new added_to_fav_popup("Item is currently unavailable");
                                        await Navigation.PushPopupAsync(added_fav, true);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(added_fav, true);
                                    }
                                    catch (Exception ex)
                                    {
                                        _ = Task.Run(() => AnalyticsService.Report(ex));
                                    }
                                }
                                else
                                {
                                    // Any other response, including an empty one, only closes the
                                    // loader.
                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync(true);
                                    }
                                }

                            }
                            else
                            {
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Navigation.PopAllPopupAsync(true);
                                }
                                no_internet np = new no_internet("Please check your internet connection");
                                await Navigation.PushPopupAsync(np, true);
                            }
                        }
                        else
                        {
                            // Numeric quantity path: selectedItem.Name is expected to be a whole
                            // number such as "3".
                            LoadingPopupPagemytwg LoadingPop = new LoadingPopupPagemytwg();
                            await Navigation.PushPopupAsync(LoadingPop, true);
                            if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token == "hello")
                            {
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Navigation.PopAllPopupAsync(true);
                                }
                                App.originPageName = "Find_a_Tea_info";
                                no_account o1 = new no_account();
                                await Navigation.PushPopupAsync(o1, true);
                            }
                            else if ((Plugin.Connectivity.CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection") == "Connected")
                            {


                                add_to_cart add_to = new model.common_method.add_to_cart();
                                // Same cart refresh and replacement as the gram path above.
                                var Cart_Response = await service.get_pure_cart_item();
                                Dt_cart_obj.Clear();
                                if (Cart_Response != null)
                                {
                                    Dt_cart_obj.Add(Cart_Response);
                                }

                                var _result_resop = "";
                                // For a new line, the chosen number is passed as the count string
                                // with an empty variant id.
                                if (Dt_cart_obj.Count == 0)
                                {
                                    _result_resop = await add_to.add_to_cart_method(PRODUCT_ID, "", "LANG2", selectedItem.Name);
                                }
                                else if (Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == PRODUCT_ID).Any())
                                {
                                    // When the product is already in the bag, only the difference
                                    // is sent. Example: label "QTY   2", pick "5": 5 > 2, so
                                    // increase by 3. Pick "1" instead: 1 < 2, so decrease by 1.
                                    // Both parses throw on non-numeric text, which goes to the
                                    // catch block.
                                    if (Convert.ToInt32(selectedItem.Name) > Convert.ToInt32(grms_lbl.Text.Replace("QTY", "").TrimStart()))
                                    {
                                        var VT = Convert.ToInt32(selectedItem.Name);
                                        var VT2 = Convert.ToInt32(grms_lbl.Text.Replace("QTY", "").TrimStart());
                                        var VT3 = VT - VT2;
                                        _result_resop = await add_to.increase_cart_method(PRODUCT_ID, "", "LANG2", Convert.ToInt32(VT3));
                                    }
                                    else if (Convert.ToInt32(selectedItem.Name) < Convert.ToInt32(grms_lbl.Text.Replace("QTY", "").TrimStart()))
                                    {
                                        var VT = Convert.ToInt32(selectedItem.Name);
                                        var VT2 = Convert.ToInt32(grms_lbl.Text.Replace("QTY", "").TrimStart());
                                        var VT3 = VT2 - VT;
                                        _result_resop = await add_to.Decrease_cart_method(PRODUCT_ID, "", "LANG2", Convert.ToInt32(VT3));
                                    }

                                }
                                else
                                {
                                    // The cart has no line for this product, so the count is added
                                    // as a new line.
                                    _result_resop = await add_to.add_to_cart_method(PRODUCT_ID, "", "LANG2", selectedItem.Name);
                                }
                                if (_result_resop == "success")
                                {
                                    shoping_img.IsVisible = false;
                                    grms_grid.IsVisible = true;
                                    // The "QTY" prefix is what the Replace and TrimStart calls
                                    // elsewhere strip off to recover the number. Changing this
                                    // format breaks those parses.
                                    grms_lbl.Text = "QTY   " + selectedItem.Name;
                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync(true);
                                    }
                                    try
                                    {
                                        added_to_fav_popup added_fav = new added_to_fav_popup("Added To Bag");
                                        await Navigation.PushPopupAsync(added_fav, true);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(added_fav, true);
                                    }
                                    catch (Exception ex)
                                    {
                                        _ = Task.Run(() => AnalyticsService.Report(ex));
                                    }
                                }
                                else if (_result_resop == "outofstock")
                                {
                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync(true);
                                    }
                                    try
                                    {
                                        added_to_fav_popup added_fav = new added_to_fav_popup("Item is currently unavailable");
                                        await Navigation.PushPopupAsync(added_fav, true);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(added_fav, true);
                                    }
                                    catch (Exception ex)
                                    {
                                        _ = Task.Run(() => AnalyticsService.Report(ex));
                                    }
                                }
                                else if (_result_resop == "inactive")
                                {
                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync(true);
                                    }
                                    try
                                    {
                                        added_to_fav_popup added_fav = new added_to_fav_popup("Item is currently unavailable");
                                        await Navigation.PushPopupAsync(added_fav, true);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(added_fav, true);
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
                                        await Navigation.PopAllPopupAsync(true);
                                    }
                                }

                            }
                            else
                            {
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Navigation.PopAllPopupAsync(true);
                                }
                                no_internet np = new no_internet("Please check your internet connection");
                                await Navigation.PushPopupAsync(np, true);
                            }
                        }
                    }
                }


                // Clearing the selection means the next confirm on iOS falls back to the bg_color
                // lookup, and elsewhere it starts with a null selection.
                list_grams.IsVisible = false;
                ListView1.SelectedItem = null;
            }
            catch (Exception ex)
            {
                // Any exception, including a null selection or a failed number parse, is reported
                // without waiting. All popups are then closed and a "Something went wrong" message
                // is shown; list_grams is left visible.
                _ = Task.Run(() => AnalyticsService.Report(ex));
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);
                }
                no_internet np = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(np, true);
            }
        }
    }
}
