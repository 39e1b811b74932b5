/*
 * Handles two page actions. The first is back navigation, which closes the refine-results panel
 * and restores whichever header was active. The second confirms a gram or quantity choice for a
 * tea product: it reads the product and the variant picked from ListView1, then either deletes the
 * product from the bag on a zero choice, or reloads the server cart and adds a line, switches the
 * gram variant, or raises or lowers the quantity by the difference. On a "success" reply the
 * matching product_dt entry is updated so the tile shows the new label instead of the shopping
 * icon. Most outcomes close open popups first and then show a short message popup.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using SELLEREL.model;
using Xamarin.Forms;
using System.Threading.Tasks;
using static SELLEREL.model.api_cls.get_pure_cart;

namespace SELLEREL
{
    public partial class Find_a_Tea_sub_category : ContentPage
    {
        /// <summary>
        /// Back handling depends on the title label. While it reads "REFINE RESULTS", the refine
        /// list is animated away and the page is restored in place. Any other title removes this
        /// page from the navigation stack.
        /// </summary>
        public async void hardwareback()
        {
            if (Title_lbl.Text == "REFINE RESULTS")
            {
                await remove_animate_refinelist();
                // The footer and headers come back only after the removal animation has been
                // awaited and a further 500 ms pause has passed.
                await Task.Delay(500);
                footer.IsVisible = true;
                // default_header_visible picks what returns: the default header with its search
                // image, the main layout and the title rebuilt from main_title in upper case;
                // otherwise only the search header.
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

                // The search footer and search layout are hidden in both cases.
                search_footer.IsVisible = false;
                main_search_layout.IsVisible = false;
            }
            else
            {
                Navigation.RemovePage(this);
            }
        }

        /// <summary>
        /// Applies the chosen variant to the product in the bag through the add_to_cart helper. All
        /// of the work sits in one try block, so any exception, including a null variant or a
        /// failed lookup, ends in a report and a "Something went wrong" popup.
        /// </summary>
        private async void Done_grms_tap(object sender, EventArgs e)
        {
            try
            {
                var obj = (model.api_cls.loose_tea_api.Product)f;
                var obj1 = (model.api_cls.loose_tea_api.Variant)ListView1.SelectedItem;
                // On iOS with no selection, the variant is taken instead as the first Dt1 entry
                // whose bg_color equals the fixed color value; if none matches, obj1 stays null
                // and the comparison below throws into the outer catch.
                if (Xamarin.Forms.Device.RuntimePlatform == "iOS" && obj1 == null)
                {
                    obj1 = Dt1.Where(a => a.bg_color == "#E3D6D0").FirstOrDefault();

                }

                // Nothing is sent unless the choice differs from the product label, both as
                // written and with "QTY" and leading spaces removed. For example, label "QTY   3"
                // and choice "3" compare equal after stripping, so re-picking the current value
                // only hides the list.
                if (obj.grms_lbl_text != obj1.VariantText && obj.grms_lbl_text.Replace("QTY", "").TrimStart() != obj1.VariantText)
                {
                    // "0g" and "0" are the removal choices for the gram form and the quantity
                    // form.
                    if (obj1.VariantText == "0g" || obj1.VariantText == "0")
                    {
                        // A loading popup goes up before the token check and the network call; the
                        // branches below close it with PopAllPopupAsync before showing their own
                        // message.
                        LoadingPopupPagemytwg lc = new LoadingPopupPagemytwg();
                        await Navigation.PushPopupAsync(lc);

                        // When the access token in row 1 of Login_sql equals the fixed value, no
                        // request is made and the loading popup is simply closed.
                        if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token == "hello")
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }
                        }
                        else
                        {
                            // Plugin.Connectivity is asked for the network state before any server
                            // call; without a connection the user gets the internet-connection
                            // popup instead.
                            string status = Plugin.Connectivity.CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                            if (status == "Connected")
                            {
                                model.common_method.add_to_cart obj2 = new model.common_method.add_to_cart();
                                string check = "";
                                // A gram removal deletes by product id and the product's current
                                // VariantId with "1". A quantity removal passes an empty variant
                                // and the current quantity parsed from the label.
                                if (obj1.VariantText == "0g")
                                {
                                    check = await obj2.Del(obj.id, obj.VariantId, "1");
                                }
                                else
                                {
                                    double a = Convert.ToInt32(obj1.VariantText);
                                    // The current quantity comes from the label with "QTY" and
                                    // leading spaces stripped, so "QTY   4" gives 4 and "4" is
                                    // sent. Non-numeric text makes Convert.ToInt32 throw into the
                                    // outer catch.
                                    double b = Convert.ToInt32(obj.grms_lbl_text.Replace("QTY", "").TrimStart());
                                    check = await obj2.Del(obj.id, "", Convert.ToString(b));
                                }
                                if (check == "success")
                                {
                                    // On success the product_dt entry with the same id is switched
                                    // back to the shopping icon, its grams grid is hidden, and the
                                    // zero choice's text and variant id are stored. Each line
                                    // repeats the lookup, and if no entry matches, FirstOrDefault
                                    // yields null and the assignment throws.
                                    product_dt.Where(x => x.id == f.id).FirstOrDefault().shoping_img_isvisible = true;
                                    product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_grid_isvisible = false;
                                    product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_lbl_text = obj1.VariantText;
                                    product_dt.Where(x => x.id == f.id).FirstOrDefault().VariantId = obj1.VariantId;
                                    if (PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync();
                                    }
                                    try
                                    {
                                        // The confirmation popup stays for 2 seconds and is then
                                        // removed; a failure here is only reported, not shown to
                                        // the user.
                                        added_to_fav_popup pe = new added_to_fav_popup("Removed From Bag");
                                        await PopupNavigation.Instance.PushAsync(pe);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(pe);
                                    }

                                    catch (Exception rr)
                                    {
                                        rr.Report();
                                    }
                                }
                                else
                                {
                                    // Any removal reply other than "success" just closes the
                                    // loading popup, with no message.
                                    if (PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync();
                                    }
                                }
                            }
                            else
                            {
                                if (PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Navigation.PopAllPopupAsync();
                                }
                                no_internet pc = new no_internet("Please check your internet connection");
                                await Navigation.PushPopupAsync(pc);
                            }
                        }
                    }
                    else
                    {
                        LoadingPopupPagemytwg lc = new LoadingPopupPagemytwg();
                        await Navigation.PushPopupAsync(lc);
                        if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token == "hello")
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }
                            // App.originPageName is set to this page's name before the no_account
                            // popup is pushed.
                            App.originPageName = "Find_a_Tea_sub_category";

                            no_account nn = new no_account();
                            await Navigation.PushPopupAsync(nn);
                        }
                        else
                        {
                            string status = Plugin.Connectivity.CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                            if (status == "Connected")
                            {
                                model.common_method.add_to_cart obj2 = new model.common_method.add_to_cart();
                                // The server cart is reloaded before every change so the decision
                                // below, add a new line or alter the existing one, reflects the
                                // current bag; a null reply means the bag is empty, and so is
                                // Dt_cart_obj.
                                var cart = await service.get_pure_cart_item();
                                Dt_cart_obj.Clear();
                                if (cart != null)
                                {
                                    Dt_cart_obj.Add(cart);
                                }

                                string check = "";
                                model.common_method.add_to_cart obj3 = new model.common_method.add_to_cart();
                                // A variant text containing 'g' is treated as a gram variant; any
                                // other text is read as a numeric quantity.
                                if (obj1.VariantText.Contains('g'))
                                {
                                    // For grams, an empty cart or a cart without a line for this
                                    // product gets a new line with quantity "1". An existing line
                                    // is changed instead through
                                    // increase_decrease_gram_cart_method, which receives that
                                    // line's current variant id and line id together with the
                                    // newly chosen variant id.
                                    if (Dt_cart_obj.Count == 0)
                                    {
                                        check = await obj3.add_to_cart_method(obj.id, obj1.VariantId, "LANG2", "1");
                                    }
                                    else if (Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == obj.id).Any())
                                    {
                                        var dt3 = Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == obj.id).FirstOrDefault();
                                        check = await obj3.increase_decrease_gram_cart_method(obj.id, dt3.LineVariantId, dt3.LineId, obj1.VariantId);
                                    }
                                    else
                                    {
                                        check = await obj3.add_to_cart_method(obj.id, obj1.VariantId, "LANG2", "1");
                                    }
                                }
                                else
                                {
                                    // For quantities, an empty cart or a missing line gets a new
                                    // line whose quantity is the chosen text itself.
                                    if (Dt_cart_obj.Count == 0)
                                    {
                                        check = await obj3.add_to_cart_method(obj.id, "", "LANG2", obj1.VariantText);
                                    }
                                    else if (Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == obj.id).Any())
                                    {
                                        // With an existing line, only the difference is sent.
                                        // Label "QTY   2" with choice "5" increases by 3, and
                                        // choice "1" decreases by 1. Equal numbers call neither
                                        // method, so check stays empty and ends in the generic
                                        // error branch.
                                        if (Convert.ToInt32(obj1.VariantText) > Convert.ToInt32(obj.grms_lbl_text.Replace("QTY", "").TrimStart()))
                                        {
                                            double a = Convert.ToInt32(obj1.VariantText);
                                            double b = Convert.ToInt32(obj.grms_lbl_text.Replace("QTY", "").TrimStart());
                                            double c = a - b;
                                            check = await obj3.increase_cart_method(obj.id, "", "LANG2", Convert.ToInt32(c));
                                        }
                                        else if (Convert.ToInt32(obj1.VariantText) < Convert.ToInt32(obj.grms_lbl_text.Replace("QTY", "").TrimStart()))
                                        {
                                            var a = Convert.ToInt32(obj1.VariantText);
                                            var b = (Convert.ToInt32(obj.grms_lbl_text.Replace("QTY", "").TrimStart()));
                                            var c = b - a;
                                            check = await obj3.Decrease_cart_method(obj.id, "", "LANG2", Convert.ToInt32(c));
                                        }
                                    }
                                    else
                                    {
                                        check = await obj3.add_to_cart_method(obj.id, "", "LANG2", obj1.VariantText);
                                    }
                                }

                                // On success the tile swaps the shopping icon for the grams grid.
                                // Gram choices store the variant text as the label, while
                                // quantities store "QTY" plus three spaces plus the count, the
                                // same form the comparison and parsing above strip back off.
                                if (check == "success")
                                {
                                    if (obj1.VariantText.Contains('g'))
                                    {
                                        product_dt.Where(x => x.id == f.id).FirstOrDefault().shoping_img_isvisible = false;
                                        product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_grid_isvisible = true;
                                        product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_lbl_text = obj1.VariantText;
                                        product_dt.Where(x => x.id == f.id).FirstOrDefault().VariantId = obj1.VariantId;
                                    }
                                    else
                                    {
                                        product_dt.Where(x => x.id == f.id).FirstOrDefault().shoping_img_isvisible = false;
                                        product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_grid_isvisible = true;
                                        product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_lbl_text = "QTY" + "   " + obj1.VariantText;
                                        product_dt.Where(x => x.id == f.id).FirstOrDefault().VariantId = obj1.VariantId;
                                    }

                                    if (PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync();
                                    }
                                    try
                                    {
                                        added_to_fav_popup pe = new added_to_fav_popup("Added To Bag");
                                        await PopupNavigation.Instance.PushAsync(pe);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(pe);
                                    }

                                    catch (Exception rr)
                                    {
                                        rr.Report();
                                    }
                                }
                                else
                                if (check == "outofstock")
                                {
                                    // "outofstock" and "inactive" both close the popups and show
                                    // the same unavailable message for 2 seconds.
                                    if (PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync();
                                    }

                                    try
                                    {
                                        added_to_fav_popup pe = new added_to_fav_popup("Item is currently unavailable");
                                        await PopupNavigation.Instance.PushAsync(pe);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(pe);
                                    }

                                    catch (Exception rr)
                                    {
                                        rr.Report();
                                    }
                                }
                                else
                                if (check == "inactive")
                                {
                                    if (PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync();
                                    }
                                    try
                                    {
                                        added_to_fav_popup pe = new added_to_fav_popup("Item is currently unavailable");
                                        await PopupNavigation.Instance.PushAsync(pe);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(pe);
                                    }

                                    catch (Exception rr)
                                    {
                                        rr.Report();
                                    }
                                }
                                else
                                {
                                    // Any other reply, including the empty string left when no
                                    // call was made, shows the generic error popup.
                                    try
                                    {
                                        if (PopupNavigation.Instance.PopupStack.Any())
                                        {
                                            await Navigation.PopAllPopupAsync();
                                        }
                                        no_internet pc = new no_internet("Something went wrong");
                                        await PopupNavigation.Instance.PushAsync(pc);
                                    }
                                    catch (Exception ee)
                                    {
                                        ee.Report();
                                    }
                                }

                            }
                            else
                            {
                                if (PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Navigation.PopAllPopupAsync();
                                }
                                no_internet pc = new no_internet("Please check your internet connection");
                                await Navigation.PushPopupAsync(pc);
                            }
                        }
                    }
                }
                // Every path that throws no exception ends here, including an unchanged choice.
                // The grams list is hidden and the ListView selection is cleared.
                list_grams.IsVisible = false;
                ListView1.SelectedItem = null;
            }

            catch (Exception ee)
            {
                // The exception is reported first, then any loading popup is closed so that the
                // error popup is not stacked on top of it.
                ee.Report();
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }
                no_internet pc = new no_internet("Something went wrong");
                await PopupNavigation.Instance.PushAsync(pc);
            }
        }
    }
}
