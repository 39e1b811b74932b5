/*
 * Runs a page that lists the user's favourite teas and lets them change that list.
 * ref_list_product fills product_dt from the favourites service, fetching details one product at a
 * time, and marks each tea already in the cart with its quantity or weight label. fav_tap adds or
 * removes a favourite depending on which heart icon file the tapped image shows, then updates
 * product_dt in place. Two tap handlers check whether a product is active before opening its info
 * page, share_Tapped hands the tea's name and link to a platform share service, and two grid
 * handlers highlight the chosen weight or quantity row. Apart from share_Tapped, each async
 * handler pushes a loading popup first and clears the whole popup stack before it shows any result
 * popup.
 */
namespace SELLEREL
{
    using FFImageLoading.Forms;
    using Plugin.Connectivity;
    using Rg.Plugins.Popup.Extensions;
    using Rg.Plugins.Popup.Services;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using SELLEREL.interface_dependancy;
    using SELLEREL.Service;
    using SELLEREL.model;
    using static SELLEREL.model.api_cls.get_pure_cart;
    using static SELLEREL.model.api_cls.loose_tea_api;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using SELLEREL.model.common_method;

    public partial class favourit : ContentPage
    {
        #region fav_tap
        /// <summary>
        /// Toggles the tapped tea's favourite state; the tapped image is the heart icon, and its
        /// BindingContext is the Product whose id is sent to the add_to_fav service.
        /// </summary>
        private async void fav_tap(object sender, EventArgs e)
        {
            CachedImage ci = (CachedImage)sender;
            var u = ((FileImageSource)ci.Source).File;
            Product list_con = (Product)ci.BindingContext;
            try
            {
                // The icon file decides the action: "favourite.png" means the tea is not yet a
                // favourite, so the tap adds it, and any other file, such as the "favourite2.png"
                // set after an add or by ref_list_product, makes the tap remove it.
                if (u == "favourite.png")
                {
                    LoadingPopupPagemytwg customPopupPage = new LoadingPopupPagemytwg();
                    await Navigation.PushPopupAsync(customPopupPage, true);
                    // Reads the login row stored under key 1; a token equal to "hello" is treated
                    // as having no account, so the loading popup is cleared and the no-account
                    // popup is shown without calling the service.
                    if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token == "hello")
                    {

                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                        Favourite_no_account_popup no_internet = new Favourite_no_account_popup();
                        await Navigation.PushPopupAsync(no_internet, true);
                        return;
                    }
                    // Connectivity becomes a string and is then compared; only "Connected" goes on
                    // to the service call.
                    var status = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                    if (status == "Connected")
                    {

                        var f = new SELLEREL.model.common_method.add_to_fav();
                        string res = "";
                        // The weight argument is "1" for a tea with empty VariantText and "50g"
                        // for a tea with any variant text at all.
                        if (list_con.VariantText == "")
                        {
                            res = await f.add_to_fav_method(list_con.id, "LANG2", "1");
                        }
                        else
                        {
                            res = await f.add_to_fav_method(list_con.id, "LANG2", "50g");
                        }


                        // Only the exact result "success" updates the list; any other result just
                        // closes the popups and returns, with no message.
                        if (res == "success")
                        {

                            // Finds the list item by id and switches its icon to "favourite2.png",
                            // so a second tap on the same tea takes the removal path.
                            product_dt.Where(x => x.id == list_con.id).FirstOrDefault().fav_typ_img = "favourite2.png";

                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                            try
                            {
                                // The confirmation stays up for 2 seconds and is then removed; its
                                // own catch reports and returns, so a popup failure does not reach
                                // the outer "Something went wrong" message.
                                added_to_fav_popup added_fav = new added_to_fav_popup("Added to Favourites");
                                await Navigation.PushPopupAsync(added_fav, true);
                                await Task.Delay(2000);
                                await Navigation.RemovePopupPageAsync(added_fav, true);
                                return;
                            }
                            catch (Exception eX)
                            {
                                Exception ex = eX;
                                _ = Task.Run(() => ex.Report());
                                return;
                            }
                        }
                        else
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                            return;
                            

                        }

                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                        // Offline: the loading popup is cleared and a connection message is shown,
                        // and the favourite state is left unchanged.
                        no_internet popup_p = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(popup_p, true);
                        return;
                    }
                }
                else
                {
                    // Removal runs the same account and connectivity checks as the add path, in
                    // the same order.
                    LoadingPopupPagemytwg customPopupPage = new LoadingPopupPagemytwg();
                    await Navigation.PushPopupAsync(customPopupPage, true);
                    if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token == "hello")
                    {

                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                        Favourite_no_account_popup no_internet = new Favourite_no_account_popup();
                        await Navigation.PushPopupAsync(no_internet, true);
                        return;
                    }

                    var status = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                    if (status == "Connected")
                    {
                        var f = new SELLEREL.model.common_method.add_to_fav();
                        string res = "";
                        // Removal sends only the id and the language code, so both branches make
                        // the same call whatever the variant text is.
                        if (list_con.VariantText == "")
                        {
                            res = await f.remove_fromo_fav_method(list_con.id, "LANG2");
                        }
                        else
                        {
                            res = await f.remove_fromo_fav_method(list_con.id, "LANG2");
                        }

                        if (res == "success")
                        {

                            // Removes the first item with that id, because this page lists
                            // favourites only and an unfavourited tea must disappear from it.
                            product_dt.Remove(product_dt.Where(x => x.id == list_con.id).FirstOrDefault());

                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                            try
                            {
                                added_to_fav_popup added_fav = new added_to_fav_popup("Removed from Favourites");
                                await Navigation.PushPopupAsync(added_fav, true);
                                await Task.Delay(2000);
                                await Navigation.RemovePopupPageAsync(added_fav, true);

                            }
                            catch (Exception eX)
                            {
                                Exception ex = eX;
                                _ = Task.Run(() => ex.Report());
                            }

                            // Re-assigning ItemsSource refreshes the list; when the last favourite
                            // is gone, main_layout is hidden and error_stack shown, as
                            // ref_list_product does for an empty load.
                            loose_listview.ItemsSource = product_dt;
                            if (product_dt.Count == 0)
                            {
                                main_layout.IsVisible = false;
                                error_stack.IsVisible = true;
                            }
                        }
                        else
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                            return;

                        }

                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                        no_internet popup_p = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(popup_p, true);
                    }

                }
            }
            catch (Exception eX)
            {
                // Any exception in the toggle, including a failed cast or lookup inside the try,
                // is reported without waiting and ends with a "Something went wrong" popup.
                Exception ex = eX;
                _ = Task.Run(() => ex.Report());
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);
                }
                no_internet popup_p = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(popup_p, true);
                
            }
        }
        #endregion
        #region ref_list_product
        /// <summary>
        /// Rebuilds the favourites list from the server and returns a Task so callers can await the
        /// reload; product_dt is cleared and ItemsSource nulled first, so old rows do not show
        /// while loading.
        /// </summary>
        public async Task ref_list_product()
        {
            product_dt.Clear();
            loose_listview.ItemsSource = null;
            LoadingPopupPage lp_popup_p = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(lp_popup_p, true);
            try
            {
                // Connectivity is checked before the account here, the reverse of fav_tap, so an
                // offline user without an account sees the connection message.
                var status = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                if (status == "Connected")
                {
                    if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token == "hello")
                    {

                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                        Favourite_no_account_popup no_internet = new Favourite_no_account_popup();
                        await Navigation.PushPopupAsync(no_internet, true);
                        return;
                    }
                    // The favourites response is raw JSON text; if it contains "error" anywhere,
                    // the load stops and the message below is shown.
                    var data_dt = await service.get_fav_pid_method();
                    if (data_dt.Contains("error"))
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }

                        no_internet popup_p = new no_internet("Invalid Email Address or Password");
                        await Navigation.PushPopupAsync(popup_p, true);
                        return;
                    }

                    var c = new SELLEREL.model.common_method.add_to_cart();
                    // The cart is fetched once before the loop, and every favourite is matched
                    // against this one snapshot.
                    SELLEREL.model.api_cls.get_pure_cart.RootObject data_cart = await service.get_pure_cart_item();
                    // A null cart means the bag is empty, so Dt_cart_obj is left empty.
                    Dt_cart_obj.Clear();
                    if (data_cart != null)
                    {
                        Dt_cart_obj.Add(data_cart);
                    }


                    // The response is an array of roots, each holding a Products list, and the
                    // nested loops flatten them into one product_dt.
                    var _list = Newtonsoft.Json.JsonConvert.DeserializeObject<SELLEREL.model.api_cls.favourite_get_api.RootObject[]>(data_dt);
                    foreach (var list in _list)
                    {
                        foreach (var list_lp in list.Products)
                        {
                            // Each product's details come from App.Api plus its reference URL,
                            // awaited one after another, so load time grows with the number of
                            // favourites.
                            var url = App.Api + list_lp.ProductReferenceUrl;
                            var data_lp = await service.GetAsync(url);
                            var _list_lp = Newtonsoft.Json.JsonConvert.DeserializeObject<SELLEREL.model.api_cls.favourite_get_api.product_info_details>(data_lp.ReturnData);

                            Product product = new Product();
                            product.description = _list_lp.Description;
                            product.id = _list_lp.ID;
                            // Image URLs are built by prefixing App.Portal to the small image
                            // path, and the stored link keeps the relative reference URL used for
                            // the info page and for sharing.
                            product.image = App.Portal + _list_lp.ImageSmall;
                            product.link = list_lp.ProductReferenceUrl;
                            product.name = _list_lp.Title;
                            // The price is shown as text with a prefix, so a Price of 12.5 becomes
                            // "S$ 12.5".
                            product.price = "S$ " + _list_lp.Price;
                            product.Variants = null;
                            // With an empty variant the variant row is hidden; otherwise every 'g'
                            // becomes a space, so "50g" becomes "50 " and then "50  grams".
                            if(_list_lp.Varient == "")
                            {
                                product.is_vis_variant_stack = false;
                            }
                            else
                            {
                                product.VariantText = _list_lp.Varient.Replace('g',' ') + " grams";
                                product.is_vis_variant_stack = true;
                            }
                            

                            // Every tea loaded here is already a favourite, so each one starts
                            // with the "favourite2.png" icon.
                            product.fav_typ_img = "favourite2.png";
                            if (Dt_cart_obj.Count > 0)
                            {
                                // Only the first cart root is searched, and lines are matched on
                                // the ProductId from the favourites entry, not on the ID from the
                                // detail response.
                                var data_f = Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == list_lp.ProductId);
                                if (data_f.Any())
                                {
                                    product.grms_grid_isvisible = true;
                                    product.shoping_img_isvisible = false;
                                    string lb = "";
                                    // The label is built from the first matching line: an empty
                                    // variant gives "QTY   " plus the quantity, for example "QTY
                                    // 3"; VO22, VO23, VO26, VO28 and VO29 map to 50g, 100g, 250g,
                                    // 500g and 1kg; any other code leaves it empty while the grams
                                    // grid still shows.
                                    if (data_f.FirstOrDefault().LineVariantId == "")
                                    {
                                        lb = "QTY   " + data_f.FirstOrDefault().LineQuantity;
                                    }
                                    else if (data_f.FirstOrDefault().LineVariantId == "VO22")
                                    {
                                        lb = "50g";
                                    }
                                    else if (data_f.FirstOrDefault().LineVariantId == "VO23")
                                    {
                                        lb = "100g";
                                    }
                                    else if (data_f.FirstOrDefault().LineVariantId == "VO26")
                                    {
                                        lb = "250g";
                                    }
                                    else if (data_f.FirstOrDefault().LineVariantId == "VO28")
                                    {
                                        lb = "500g";
                                    }
                                    else if (data_f.FirstOrDefault().LineVariantId == "VO29")
                                    {
                                        lb = "1kg";
                                    }

                                    product.grms_lbl_text = lb;
                                    product.VariantId = data_f.FirstOrDefault().LineVariantId;
                                }
                                else
                                {
                                    // A tea that is not in the cart shows the shopping image
                                    // instead of the grams grid, with an empty VariantId and the
                                    // label "0g".
                                    product.VariantId = "";
                                    product.grms_grid_isvisible = false;
                                    product.shoping_img_isvisible = true;
                                    product.grms_lbl_text = "0g";
                                }

                            }
                            else
                            {
                                // With an empty cart, every tea gets the same not-in-cart values
                                // as above.
                                product.VariantId = "";
                                product.grms_grid_isvisible = false;
                                product.shoping_img_isvisible = true;
                                product.grms_lbl_text = "0g";
                            }



                            product_dt.Add(product);
                            // ItemsSource is set again after each add, so rows appear one by one
                            // while the later detail requests are still running.
                            loose_listview.ItemsSource = product_dt;
                            // The loading popup is closed after the first tea arrives; with no
                            // favourites at all this loop never runs and the check below closes it.
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                        }
                    }

                    // Reached with an empty list when no favourites came back; the popups are
                    // closed and error_stack replaces main_layout.
                    if (product_dt.Count == 0)
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                        main_layout.IsVisible = false;
                        error_stack.IsVisible = true;
                    }

                    return;
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }
                    no_internet popup_p = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(popup_p, true);
                    return;
                }
            }
            catch (Exception eX)
            {
                Exception ex = eX;
                _ = Task.Run(() => ex.Report());
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);
                }
                no_internet popup_p = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(popup_p, true);
            }
        }
        #endregion
        #region img_tap_for_more_info

        /// <summary>
        /// Opens the info page only when the service returns "success"; "incative_product" shows a
        /// 2-second notice, and any other result does nothing more than close the loading popup.
        /// </summary>
        private async void img_tap_for_more_info(object sender, EventArgs e)
        {
            LoadingPopupPage lp_popup_p = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(lp_popup_p, true);
            try
            {
                CachedImage st_layout = (CachedImage)sender;
                Product con = (Product)st_layout.BindingContext;
               var data = await service.inactive_product(con.id);
                if (data== "success")
                {
                    // PushAsync is not awaited, so the popup stack is cleared below while the info
                    // page is still being pushed.
                    _ = Navigation.PushAsync(new SELLEREL.Find_a_Tea_info(con.link, con.image, con.id,con.VariantId));
                }
               else if(data == "incative_product")
                {
                    try
                    {
                        added_to_fav_popup added_fav = new added_to_fav_popup("Item is currently unavailable");
                        await Navigation.PushPopupAsync(added_fav, true);
                        await Task.Delay(2000);
                        await Navigation.RemovePopupPageAsync(added_fav, true);

                    }
                    catch (Exception eX)
                    {
                        Exception ex = eX;
                        _ = Task.Run(() => ex.Report());
                    }
                }
                
            }
            catch (Exception eX)
            {
                Exception ex = eX;
                _ = Task.Run(() => ex.Report());
            }
            // This runs after the try and catch, so the loading popup is cleared on every path,
            // errors included.
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await Navigation.PopAllPopupAsync(true);
            }
        }
        /// <summary>
        /// Same check for taps on a StackLayout, with a different rule: any result other than
        /// "incative_product", including an error string, opens the info page.
        /// </summary>
        private async void img_tap_for_more_info1(object sender, EventArgs e)
        {
            LoadingPopupPage lp_popup_p = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(lp_popup_p, true);
            try
            {
                var st_layout = (StackLayout)sender;
                Product con = (Product)st_layout.BindingContext;
                var data = await service.inactive_product(con.id);
                if (data == "incative_product")
                {
                    try
                    {
                        added_to_fav_popup added_fav = new added_to_fav_popup("Item is currently unavailable");
                        await Navigation.PushPopupAsync(added_fav, true);
                        await Task.Delay(2000);
                        await Navigation.RemovePopupPageAsync(added_fav, true);

                    }
                    catch (Exception eX)
                    {
                        Exception ex = eX;
                        _ = Task.Run(() => ex.Report());
                    }
                }
                else
                {
                    _ = Navigation.PushAsync(new SELLEREL.Find_a_Tea_info(con.link, con.image, con.id, con.VariantId));
                }
            }
            catch (Exception eX)
            {
                Exception ex = eX;
                _ = Task.Run(() => ex.Report());
            }
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await Navigation.PopAllPopupAsync(true);
            }
        }
        #endregion
        #region share

        /// <summary>
        /// Share uses the tapped tea from the sender's binding context; a missing context is
        /// only reported by the catch.
        /// </summary>
        private async void share_Tapped(object sender, EventArgs e)
        {



            try
            {

                // The tapped control's BindingContext must be a Product; the Image exists only to
                // turn the image URL string into an ImageSource through Image.Source's implicit
                // string conversion.
                Product tapped = (Product)((BindableObject)sender).BindingContext;
                Image im = new Image();
                im.Source = tapped.image;
                
                // The share runs only when storage permission is granted; if it is refused, the
                // tap does nothing.
                if (await Utils.CheckPermissions(Plugin.Permissions.Abstractions.Permission.Storage))
                {
                    // The first argument is the greeting and the second is the body with the tea
                    // name and its relative link, followed by the image source.
                    DependencyService.Get<IShare>().Share_local("Hello,"
                        + Environment.NewLine + " ", " "
                        + Environment.NewLine + "I would like to share the following BELVEVO Tea item with you "
                        + tapped.name
                        + "." + Environment.NewLine + "Link: "
                        + tapped.link
                        + Environment.NewLine
                        + Environment.NewLine
                        + Environment.NewLine
                        + " Regards,", im.Source);
                }


            }
            catch (Exception eX)
            {
                Exception ex = eX;
                _ = Task.Run(() => ex.Report());
            }


        }
        #endregion

        

    /// <summary>
    /// Highlights the tapped weight grid: every Dt2 item's bg_color is reset to the dark colour and
    /// the previously highlighted grid is cleared before the new one is coloured.
    /// </summary>
    private void grams_ItemSelected(object sender, EventArgs e)
    {
            foreach (var old_data in Dt2)
            {
                old_data.bg_color = "#201B19";
            }

            // old_gram_stack must already reference a grid before the first tap, since its
            // background is reset unconditionally.
            old_gram_stack.BackgroundColor = Color.Transparent;
            var hit = (Grid)sender;
        hit.BackgroundColor = Color.FromHex("#E3D6D0");
        old_gram_stack = hit;
        // Clearing SelectedItem first makes the next assignment a real change, so selecting the
        // same item again still registers in ListView2.
        ListView2.SelectedItem = null;
        ListView2.SelectedItem = hit.BindingContext;
    }

    /// <summary>
    /// Follows the same pattern as grams_ItemSelected for the quantity list, using Dt1,
    /// old_short_stack and ListView1.
    /// </summary>
    private void sel_qty_itemselected(object sender, EventArgs e)
    {
            foreach (var old_data in Dt1)
            {
                old_data.bg_color = "#201B19";
            }

            // old_short_stack must also reference a grid before the first tap.
            old_short_stack.BackgroundColor = Color.Transparent;
            var hit = (Grid)sender;
        hit.BackgroundColor = Color.FromHex("#E3D6D0");
        old_short_stack = hit;
        ListView1.SelectedItem = null;
        ListView1.SelectedItem = hit.BindingContext;
    }
}
}
