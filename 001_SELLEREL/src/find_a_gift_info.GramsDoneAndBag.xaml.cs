/*
 * Lets the user pick a weight or a quantity for a product from a list, then sends that choice to
 * the server as a change to the bag. grid_tap_for_shoping fills and shows the list and highlights
 * the row that matches the text of grms_lbl. Done_grms_tap reads the chosen row and decides
 * whether to remove the product, add it, swap its weight variant, or raise or lower its quantity.
 * The two handlers share variant_dt, ListView1, list_grams and grms_lbl, whose text is both shown
 * to the user and parsed back as the current state, so the list must be opened before Done is
 * tapped. Each server call is wrapped in a loading popup, a login check, a connectivity check and
 * a short result popup.
 */
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SELLEREL.model.api_cls;
using SELLEREL.Service;
using SELLEREL.SQLite_AppSample;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    public partial class find_a_gift_info : ContentPage
    {
        /// <summary>
        /// Applies the row chosen in ListView1 against what grms_lbl shows now. A name of "0g" or
        /// "0" removes the product, any other name containing "g" sets a weight variant, and any
        /// other name is read as a whole-number quantity. On success the label, the shopping icon
        /// and the grams grid are updated. Any exception thrown inside ends in the catch at the
        /// bottom.
        /// </summary>
        private async void Done_grms_tap(object sender, EventArgs e)
        {
            try

            {
                // The cast gives null when no row is selected, and the iOS fallback below covers
                // that case.
                var select = (model.api_cls.detail_info.Variant)ListView1.SelectedItem;

                //When ios device, update emoji unable to retrieved by app. So bg used to assign for selection.
                if (Device.RuntimePlatform == "iOS" && select == null)
                {
                    // grid_tap_for_shoping paints exactly one row in #E3D6D0, so this finds the
                    // row that was preselected when the list opened. FirstOrDefault returns null
                    // if no row carries that color.
                    select = variant_dt.Where(a => a.bg_color == "#E3D6D0").FirstOrDefault();
                }


                // Nothing is sent when the chosen name equals the label as shown, or equals it
                // once the "QTY" prefix and leading spaces are stripped. In that case the list
                // also stays open and the selection is kept. For example, a label of "QTY   3" and
                // a chosen "3" skip the whole block.
                if ((grms_lbl.Text != select.Name) && (grms_lbl.Text.Replace("QTY", "").TrimStart() != select.Name))
                {
                    //0g situation with free gift (minus value) - from negative to 0g
                    if (select.Name == "0g" || select.Name == "0")
                    {

                        // The loading popup pushed here is closed by each later PopAllPopupAsync,
                        // which clears the whole popup stack before any result popup is shown.
                        LoadingPopupPagemytwg _loadingPopup = new LoadingPopupPagemytwg();
                        await Navigation.PushPopupAsync(_loadingPopup);

                        var check_login = App._sqLiteConnection.Get<Login_sql>(1);
                        // The login row is read by primary key 1. When its token equals "hello",
                        // this branch only closes the popups and makes no removal call.
                        if (check_login.access_token == "hello")
                        {
                            //Check Popup 
                            var Alert = PopupNavigation.Instance.PopupStack.Any();

                            if (Alert == true)
                                await Navigation.PopAllPopupAsync(true);
                        }
                        else
                        {
                            // Connectivity is turned into a text label and compared to
                            // "Connected". With no connection the popups are closed and the
                            // no_internet popup is shown instead.
                            var internetstate = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";

                            if (internetstate == "Connected")
                            {
                                var model = new model.common_method.add_to_cart();
                                _ = f.BindingContext;
                                string result = "";

                                // For "0g" the line is removed by product and the current
                                // VARIANT_ID with a count of "1". For "0" the variant is left
                                // empty and the count is the quantity shown on the label, so a
                                // label of "QTY   4" sends "4".
                                if (select.Name == "0g")
                                {

                                    result = await model.Del(PRODUCT_ID, VARIANT_ID, "1");

                                }
                                else
                                {
                                    float grams = Convert.ToInt32(select.Name);
                                    // Convert.ToInt32 throws on a label that is not a plain number
                                    // after stripping, and that exception lands in the outer
                                    // catch.
                                    var first_qty = Convert.ToInt32(grms_lbl.Text.Replace("QTY", "").TrimStart());
                                    result = await model.Del(PRODUCT_ID, "", Convert.ToString(first_qty));
                                }

                                // Only the exact reply "success" updates the view: the shopping
                                // icon comes back, the grams grid hides and the label takes the
                                // chosen name, "0g" or "0". Any other reply just closes the
                                // popups.
                                if (result == "success")
                                {
                                    shoping_img.IsVisible = true;
                                    grms_grid.IsVisible = false;

                                    grms_lbl.Text = select.Name;


                                    var Alertss = PopupNavigation.Instance.PopupStack.Any();
                                    if (Alertss == true)
                                    {
                                        await Navigation.PopAllPopupAsync(true);
                                    }
                                    try
                                    {
                                        // The confirmation shows for two seconds and is then
                                        // removed. A failure here is reported to AnalyticsService
                                        // and does not reach the outer catch, so the "Something
                                        // went wrong" popup is not shown.
                                        var p_popup = new added_to_fav_popup("Removed From Bag");
                                        await Navigation.PushPopupAsync(p_popup);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(p_popup);
                                    }
                                    catch (Exception ex)
                                    {
                                        _ = Task.Run(() => AnalyticsService.Report(ex, "Done_grms_tap", 634, @"C:\00_Projects\BELVEVO Mobile Project\SELLEREL\SELLEREL\find_a_gift_info.xaml.cs"));
                                    }
                                }
                                else
                                {

                                    var Alert = PopupNavigation.Instance.PopupStack.Any();
                                    if (Alert == true)
                                        await Navigation.PopAllPopupAsync(true);
                                }
                            }
                            else
                            {
                                //Check Popup 
                                var Alert = PopupNavigation.Instance.PopupStack.Any();

                                if (Alert == true)
                                    await Navigation.PopAllPopupAsync(true);

                                var no_internet_popup = new no_internet("Please check your internet connection");
                                await Navigation.PushPopupAsync(no_internet_popup);
                            }
                        }
                        // Returning here skips the list-hiding and selection-clearing at the end
                        // of the method, which the other two branches reach.
                        return;
                    }

                    //another situation : normal grams
                    else if (select.Name.Contains("g"))
                    {
                        LoadingPopupPagemytwg _loadingPopup = new LoadingPopupPagemytwg();
                        await Navigation.PushPopupAsync(_loadingPopup);

                        var check_login = App._sqLiteConnection.Get<Login_sql>(1);
                        // Unlike the removal branch, a token equal to "hello" here sets
                        // App.originPageName to this page and opens the no_account popup instead
                        // of calling the server.
                        if (check_login.access_token == "hello")
                        {
                            //Check Popup 
                            var Alert = PopupNavigation.Instance.PopupStack.Any();
                            if (Alert == true)
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                            App.originPageName = "find_a_gift_info";
                            var account_popup = new no_account();
                            await Navigation.PushPopupAsync(account_popup);
                        }
                        else
                        {
                            var internetstate = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";

                            if (internetstate == "Connected")
                            {
                                //Cart Retrieve back
                                var RestService = service;
                                // The bag is fetched again so that the add-versus-change choice
                                // below uses the server's current lines. A null reply means the
                                // bag is empty, and so is Dt_cart_obj.
                                var item = await RestService.get_pure_cart_item();
                                // After this, Dt_cart_obj holds at most one bag, and only its
                                // first element is read below.
                                Dt_cart_obj.Clear();
                                if (item != null)
                                {
                                    Dt_cart_obj.Add(item);
                                }

                                _ = f.BindingContext;
                                string result = "";

                                var model = new model.common_method.add_to_cart();
                                string variant = "";

                                // Each known weight name sets both the local variant and the
                                // VARIANT_ID field, so a later removal by "0g" uses the variant
                                // last chosen here. A name outside this list leaves variant empty
                                // and VARIANT_ID unchanged.
                                if (select.Name == "40g")
                                {
                                    variant = "VO21";
                                    VARIANT_ID = "VO21";
                                }
                                if (select.Name == "50g")
                                {
                                    variant = "VO22";
                                    VARIANT_ID = "VO22";
                                }
                                else if (select.Name == "100g")
                                {
                                    variant = "VO23";
                                    VARIANT_ID = "VO23";
                                }
                                else if (select.Name == "250g")
                                {
                                    variant = "VO26";
                                    VARIANT_ID = "VO26";
                                }
                                else if (select.Name == "500g")
                                {
                                    variant = "VO28";
                                    VARIANT_ID = "VO28";

                                }
                                else if (select.Name == "1kg")
                                {
                                    variant = "VO29";
                                    VARIANT_ID = "VO29";
                                }

                                // With an empty bag the chosen variant is added with a quantity of
                                // "1". When the bag already has a line for PRODUCT_ID, that line's
                                // own variant and line id are sent along with the new variant, so
                                // the existing line is changed instead of a second line being
                                // added. Otherwise the product is added fresh.
                                if (Dt_cart_obj.Count == 0)
                                {
                                    result = await model.add_to_cart_method(PRODUCT_ID, variant, "LANG2", "1");
                                }
                                else
                                {
                                    if (Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == PRODUCT_ID).Any())
                                    {
                                        var item_cre = Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == PRODUCT_ID).FirstOrDefault();
                                        result = await model.increase_decrease_gram_cart_method(PRODUCT_ID, item_cre.LineVariantId, item_cre.LineId, variant);
                                    }
                                    else
                                        result = await model.add_to_cart_method(PRODUCT_ID, variant, "LANG2", "1");
                                }
                                // On "success" the grams grid replaces the shopping icon and the
                                // label shows the bare weight name, such as "250g", which
                                // grid_tap_for_shoping later matches by exact text.
                                if (result == "success")
                                {
                                    shoping_img.IsVisible = false;
                                    grms_grid.IsVisible = true;
                                    grms_lbl.Text = select.Name;


                                    var Alert = PopupNavigation.Instance.PopupStack.Any();
                                    if (Alert == true)
                                    {
                                        await Navigation.PopAllPopupAsync(true);
                                    }
                                    try
                                    {
                                        var p_popup = new added_to_fav_popup("Added To Bag");
                                        await Navigation.PushPopupAsync(p_popup);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(p_popup);
                                    }
                                    catch (Exception ex)
                                    {
                                        _ = Task.Run(() => AnalyticsService.Report(ex, "Done_grms_tap", 768, @"C:\00_Projects\BELVEVO Mobile Project\SELLEREL\SELLEREL\find_a_gift_info.xaml.cs"));
                                    }

                                }
                                else
                                if (result == "outofstock")
                                {
                                    //Check Popup 
                                    var Alert = PopupNavigation.Instance.PopupStack.Any();
                                    if (Alert == true)
                                    {
                                        await Navigation.PopAllPopupAsync(true);
                                    }
                                    try
                                    {
                                        // Both "outofstock" and "inactive" show this same
                                        // unavailable message. Any other reply, including an empty
                                        // result, only closes the popups.
                                        var p_popup = new added_to_fav_popup("Item is currently unavailable");
                                        await Navigation.PushPopupAsync(p_popup);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(p_popup);
                                    }
                                    catch (Exception ex)
                                    {
                                        _ = Task.Run(() => AnalyticsService.Report(ex, "Done_grms_tap", 785, @"C:\00_Projects\BELVEVO Mobile Project\SELLEREL\SELLEREL\find_a_gift_info.xaml.cs"));
                                    }

                                }
                                else
                                if (result == "inactive")
                                {
                                    //Check Popup 
                                    var Alert = PopupNavigation.Instance.PopupStack.Any();
                                    if (Alert == true)
                                    {
                                        await Navigation.PopAllPopupAsync(true);
                                    }
                                    try
                                    {
                                        var p_popup = new added_to_fav_popup("Item is currently unavailable");
                                        await Navigation.PushPopupAsync(p_popup);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(p_popup);
                                    }
                                    catch (Exception ex)
                                    {
                                        _ = Task.Run(() => AnalyticsService.Report(ex, "Done_grms_tap", 801, @"C:\00_Projects\BELVEVO Mobile Project\SELLEREL\SELLEREL\find_a_gift_info.xaml.cs"));
                                    }

                                }
                                else
                                {
                                    //Check Popup 
                                    var Alert = PopupNavigation.Instance.PopupStack.Any();
                                    if (Alert == true)
                                        await Navigation.PopAllPopupAsync(true);
                                }

                            }
                            else
                            {

                                //Check Popup 
                                var Alert = PopupNavigation.Instance.PopupStack.Any();
                                if (Alert == true)
                                    await Navigation.PopAllPopupAsync(true);
                                // No request is made without a connection, so the bag and the
                                // label stay as they were.
                                var no_internet_popup = new no_internet("Please check your internet connection");

                                await Navigation.PushPopupAsync(no_internet_popup);
                            }
                        }

                    }
                    //last situation
                    else
                    {
                        // Names without "g" reach this branch and are read as quantities, such as
                        // the "1" to "20" rows that grid_tap_for_shoping builds when there are few
                        // variants. The variant argument is left empty throughout.
                        LoadingPopupPagemytwg _loadingPopup = new LoadingPopupPagemytwg();
                        await Navigation.PushPopupAsync(_loadingPopup);

                        var check_login = App._sqLiteConnection.Get<Login_sql>(1);
                        if (check_login.access_token == "hello")
                        {
                            //Check Popup 
                            var Alert = PopupNavigation.Instance.PopupStack.Any();
                            if (Alert == true)
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }

                            App.originPageName = "find_a_gift_info";
                            var account_popup = new no_account();
                            await Navigation.PushPopupAsync(account_popup);
                        }
                        else
                        {
                            var internetstate = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";

                            if (internetstate == "Connected")
                            {
                                var model = new model.common_method.add_to_cart();
                                //Cart Retrieve back
                                var RestService = service;
                                // The bag is refreshed the same way as in the weight branch before
                                // choosing between adding the product and changing its quantity.
                                var item = await RestService.get_pure_cart_item();
                                Dt_cart_obj.Clear();
                                if (item != null)
                                {
                                    Dt_cart_obj.Add(item);
                                }
                                _ = f.BindingContext;
                                string result = "";
                                var model_remove = new model.common_method.add_to_cart();


                                //get value of cart
                                if (Dt_cart_obj.Count == 0)
                                {
                                    // With an empty bag the chosen number itself is sent as the
                                    // quantity, so "5" adds five.
                                    result = await model.add_to_cart_method(PRODUCT_ID, "", "LANG2", select.Name);
                                }
                                else
                                {

                                    if (Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == PRODUCT_ID).Any())
                                    {
                                        // With a line already in the bag, only the difference from
                                        // the label is sent. A label of "QTY   3" and a chosen "7"
                                        // call increase_cart_method with 4, while a chosen "1"
                                        // calls Decrease_cart_method with 2. If the two numbers
                                        // are equal, result stays empty and the final else only
                                        // closes the popups.
                                        if (Convert.ToInt32(select.Name) > Convert.ToInt32(grms_lbl.Text.Replace("QTY", "").TrimStart()))
                                        {

                                            double increase = Convert.ToInt32(select.Name);
                                            double first_qty0 = Convert.ToInt32(grms_lbl.Text.Replace("QTY", "").TrimStart());

                                            var increaseby = increase - first_qty0;
                                            result = await model.increase_cart_method(PRODUCT_ID, "", "LANG2", Convert.ToInt32(increaseby));
                                        }
                                        else
                                if (Convert.ToInt32(select.Name) < Convert.ToInt32(grms_lbl.Text.Replace("QTY", "").TrimStart()))
                                        {


                                            double increase = Convert.ToInt32(select.Name);
                                            double first_qty0 = Convert.ToInt32(grms_lbl.Text.Replace("QTY", "").TrimStart());
                                            double decreaseby = first_qty0 - increase;
                                            result = await model.Decrease_cart_method(PRODUCT_ID, "", "LANG2", Convert.ToInt32(decreaseby));
                                        }
                                    }
                                    else
                                    {
                                        // A non-empty bag with no line for this product means a
                                        // fresh add with the chosen quantity.
                                        result = await model.add_to_cart_method(PRODUCT_ID, "", "LANG2", select.Name);
                                    }
                                }
                                if (result == "success")
                                {
                                    shoping_img.IsVisible = false;
                                    grms_grid.IsVisible = true;


                                    // The label is written as "QTY", three spaces, then the
                                    // number. Both the Replace/TrimStart parsing in this method
                                    // and the \d+$ regex in grid_tap_for_shoping read the number
                                    // back from this form.
                                    grms_lbl.Text = "QTY" + "   " + select.Name;

                                    var Alert = PopupNavigation.Instance.PopupStack.Any();
                                    if (Alert == true)
                                    {
                                        await Navigation.PopAllPopupAsync(true);
                                    }
                                    try
                                    {
                                        var p_popup = new added_to_fav_popup("Added To Bag");
                                        await Navigation.PushPopupAsync(p_popup);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(p_popup);
                                    }
                                    catch (Exception ex)
                                    {
                                        _ = Task.Run(() => AnalyticsService.Report(ex, "Done_grms_tap", 911, @"C:\00_Projects\BELVEVO Mobile Project\SELLEREL\SELLEREL\find_a_gift_info.xaml.cs"));
                                    }

                                }
                                else
                                if (result == "outofstock")
                                {
                                    //Check Popup 
                                    var Alert = PopupNavigation.Instance.PopupStack.Any();
                                    if (Alert == true)
                                    {
                                        await Navigation.PopAllPopupAsync(true);
                                    }
                                    try
                                    {
                                        // The outcome popups match the weight branch: "outofstock"
                                        // and "inactive" share one message, and other replies only
                                        // close the popups.
                                        var p_popup = new added_to_fav_popup("Item is currently unavailable");
                                        await Navigation.PushPopupAsync(p_popup);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(p_popup);
                                    }
                                    catch (Exception ex)
                                    {
                                        _ = Task.Run(() => AnalyticsService.Report(ex, "Done_grms_tap", 928, @"C:\00_Projects\BELVEVO Mobile Project\SELLEREL\SELLEREL\find_a_gift_info.xaml.cs"));
                                    }
                                }
                                else
                                if (result == "inactive")
                                {
                                    //Check Popup 
                                    var Alert = PopupNavigation.Instance.PopupStack.Any();
                                    if (Alert == true)
                                    {
                                        await Navigation.PopAllPopupAsync(true);
                                    }
                                    try
                                    {
                                        var p_popup = new added_to_fav_popup("Item is currently unavailable");
                                        await Navigation.PushPopupAsync(p_popup);
                                        await Task.Delay(2000);
                                        await Navigation.RemovePopupPageAsync(p_popup);
                                    }
                                    catch (Exception ex)
                                    {
                                        _ = Task.Run(() => AnalyticsService.Report(ex, "Done_grms_tap", 944, @"C:\00_Projects\BELVEVO Mobile Project\SELLEREL\SELLEREL\find_a_gift_info.xaml.cs"));
                                    }

                                }
                                else
                                {
                                    var Alert = PopupNavigation.Instance.PopupStack.Any();
                                    if (Alert == true)
                                        await Navigation.PopAllPopupAsync(true);
                                }
                            }
                            else
                            {

                               //Check Popup 
                                var Alert = PopupNavigation.Instance.PopupStack.Any();
                                if (Alert == true)
                                    await Navigation.PopAllPopupAsync(true);
                                var no_internet_popup = new no_internet("Please check your internet connection");


                                await Navigation.PushPopupAsync(no_internet_popup);
                            }
                        }
                    }


                    //Hide
                    list_grams.IsVisible = false;
                    // Hiding the list and clearing the selection run for both the weight and
                    // quantity branches whatever the reply was, since only the removal branch
                    // returns early.
                    ListView1.SelectedItem = null;
                }

            }
            catch (Exception ex)
            {
                // Any exception thrown above, such as a label that does not parse as a number, is
                // reported in the background. The popup stack is then cleared and a "Something
                // went wrong" popup is shown, and the list is not hidden in this path.
                _ = Task.Run(() => AnalyticsService.Report(ex, "Done_grms_tap", 972, @"C:\00_Projects\BELVEVO Mobile Project\SELLEREL\SELLEREL\find_a_gift_info.xaml.cs"));
                //Check Popup 
                var Alert = PopupNavigation.Instance.PopupStack.Any();
                if (Alert == true)
                    await Navigation.PopAllPopupAsync(true);

                var no_internet_popup = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(no_internet_popup);


            }
        }

        /// <summary>
        /// Opens the selection list for the tapped view and preselects the row that matches
        /// grms_lbl. If variant_dt has two entries or fewer, it is replaced by 21 quantity rows
        /// named "0" to "20". Afterwards the list always has at least three rows, so index 1 is
        /// always valid.
        /// </summary>
        private void grid_tap_for_shoping(object sender, EventArgs e)
        {
            f = (View)sender;
            // The source is detached before the colors are rewritten and attached again at the
            // end, so the list rebinds its rows with the new bg_color values.
            ListView1.ItemsSource = null;
            list_grams.IsVisible = true;


            if (variant_dt.Count <= 2)
            {
                if (variant_dt.Count < 3)
                {
                    variant_dt.Clear();
                    // The placeholder rows carry ID and price "0". Only Name matters to
                    // Done_grms_tap, which treats these digit-only names as quantities.
                    for (int i = 0; i < 21; i++)
                    {
                        variant_dt.Add(new model.api_cls.detail_info.Variant()
                        { ID = "0", PriceFormatted = "0", Name = i.ToString(), bg_color = "#201B19" });
                    }
                }
            }


            foreach (var test in variant_dt)
            {
                // Every row goes back to the base color so that exactly one row is highlighted
                // below.
                test.bg_color = "#201B19";
            }


            // Index 1 is the default when no row matches the label, for example when the label is
            // empty.
            var updated_select = 1;

            for (int i = 0; i < variant_dt.Count(); i++)
            {

                if (!String.IsNullOrEmpty(grms_lbl.Text))
                {
                    // A label without "g" is a quantity such as "QTY   4": the regex takes the
                    // trailing digits "4" and compares them to each row name. A label with "g",
                    // such as "100g", must equal a row name exactly.
                    if (!grms_lbl.Text.Contains("g"))
                    {
                        Regex rx = new Regex(@"\d+$");
                        Match match = rx.Match(grms_lbl.Text.ToString());

                        if (match.Success)
                        {
                            if (match.ToString() == variant_dt[i].Name)
                            {
                                // A match on index 0 is moved to index 1, so the first row is
                                // never preselected. With the quantity rows, a label of "0"
                                // preselects "1".
                                updated_select = i == 0 ? 1 : i;
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (grms_lbl.Text == variant_dt[i].Name)
                        {
                            updated_select = i == 0 ? 1 : i;
                            break;
                        }
                    }
                }
            }

            // Only this row gets the highlight color that the iOS fallback in Done_grms_tap
            // searches for.
            variant_dt[updated_select].bg_color = "#E3D6D0";

            ListView1.ItemsSource = variant_dt;
            // Setting SelectedItem after ItemsSource makes the matched row the one Done_grms_tap
            // reads if the user taps Done without choosing.
            ListView1.SelectedItem = variant_dt[updated_select];


            if (Device.RuntimePlatform == Device.Android)
            {
                // Android scrolls the row to the top without animation, and other platforms center
                // it with animation.
                ListView1.ScrollTo(ListView1.SelectedItem, ScrollToPosition.Start, false);
            }
            else
            {
                ListView1.ScrollTo(ListView1.SelectedItem, ScrollToPosition.Center, true);
            }
        }

    }
}
