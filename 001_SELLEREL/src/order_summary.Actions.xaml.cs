/*
 * Handles the order summary page's bag actions: deleting a line and its dependent child lines
 * through the cart API, toggling checkboxes and the personal-message section, applying a reward
 * voucher, and simple navigation. Deletion keeps two copies of the cart in step, the order's
 * OrderLines in Dt_cart_obj and the flat product_dt list, and tallies the removed quantity and
 * price in cartQty and changedPrice. Each server-bound action first pushes a loading popup. On the
 * failure paths shown it pops every popup and shows a message popup. Caught exceptions are passed
 * to AnalyticsService.Report on a background task so the UI flow carries on.
 */
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SELLEREL.model;
using SELLEREL.model.common_method;
using SELLEREL.Service;
using SELLEREL.SQLite_AppSample;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace SELLEREL
{
    public partial class order_summary : ContentPage
    {
        private async void delete_tap(SELLEREL.model.api_cls.cart_api.OrderLine obj)
        {
            // cartQty and changedPrice are running totals that removeProduct adds to, so they must
            // be zeroed before any line is removed; f holds the line being deleted for the rest of
            // the method.
            cartQty = 0;
            LoadingPopupPagemytwg loadingPage = new LoadingPopupPagemytwg();
            await this.Navigation.PushPopupAsync(loadingPage);
            changedPrice = 0;
            f = obj;
            var Hautelist_Item = ListView1.SelectedItem as SELLEREL.model.Haute_list;
            var subCategory = ListView2.SelectedItem as SELLEREL.model.Find_a_tea_sub_category_list;


            try
            {
                // A connectivity check turns into a string and is compared below; with no
                // connection, no API call is made and only the message popup is shown.
                string intent = Plugin.Connectivity.CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";

                if (intent == "Connected")
                {
                    var adds = new SELLEREL.model.common_method.add_to_cart();
                    string res = "";


                    var prod = this.f;
                    if (prod.LineVariantId != "")
                    {

                        // The main line is deleted first, and its children are looked up only
                        // after the server reports success. A failed parent delete therefore
                        // leaves the children untouched.
                        res = await adds.Del_Cart_Item(prod.LineId, "1");
                        if (res == "success")
                        {
                            // Child lines are found by substring match of their LineParentLineId
                            // against product id + variant id + "_" + loose-tea parent number. For
                            // example, product "P1", variant "V2" and parent number "3" give
                            // "P1V2_3".
                            string id = prod.LineProductId + prod.LineVariantId + "_" + prod.LineLooseTeaParentNo;
                            removeProduct(prod.LineId);
                            // ToList takes a snapshot, so removeProduct can remove items from
                            // product_dt while the loop walks the copy. Each child is deleted on
                            // its own and removed locally only if its own call succeeds.
                            var ite = this.product_dt.Where(x => x.LineParentLineId.Contains(id)).ToList();
                            foreach (var cp in ite)
                            {
                                string res2 = await adds.Del_Cart_Item(cp.LineId, "0");
                                if (res2 == "success")
                                {
                                    removeProduct(cp.LineId);
                                }
                            }
                        }
                    }
                    else
                    {
                        res = await adds.Del_Cart_Item(prod.LineId, prod.LineVariantId.Replace("QTY", "").TrimStart());
                        if (res == "success")
                        {
                            // This branch builds the child key from LineBoxNumber rather than
                            // LineLooseTeaParentNo. It follows the same delete-then-remove pattern
                            // as above.
                            string id = prod.LineProductId + prod.LineVariantId + "_" + prod.LineBoxNumber;
                            removeProduct(prod.LineId);

                            var ite = this.product_dt.Where(x => x.LineParentLineId.Contains(id)).ToList();
                            foreach (var cp in ite)
                            {
                                string res2 = await adds.Del_Cart_Item(cp.LineId, "0");
                                if (res2 == "success")
                                {
                                    removeProduct(cp.LineId);
                                }
                            }
                        }
                    }

                    // Success depends only on the main line's result; a child delete that fails
                    // does not change the outcome here.
                    if (res == "success")
                    {
                        // cartQty now holds the quantity of the removed top-level lines only. For
                        // example, deleting a parent with quantity 2 and two children with
                        // quantity 1 each subtracts 2 from the app-wide count.
                        App.cart_total_number = App.cart_total_number - Convert.ToDouble(this.cartQty);
                        await refreshPageAsync(loadingPage, null);

                        try
                        {
                            var added_fav = new added_to_fav_popup("Removed From Bag");
                            await this.Navigation.PushPopupAsync(added_fav);
                            // The confirmation popup stays up for two seconds and is then removed
                            // by reference, leaving any other popups alone.
                            await Task.Delay(2000);
                            await this.Navigation.RemovePopupPageAsync(added_fav);
                        }
                        catch (Exception e)
                        {
                            var ex = e; Task.Run(() => AnalyticsService.Report(ex));
                        }

                        return;
                    }
                    else
                    {


                        try
                        {
                            // Popping all popups also dismisses the loading popup pushed at the
                            // start, before the error message is shown.
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await this.Navigation.PopAllPopupAsync();

                            }
                            var no_int = new no_internet("Something went wrong");
                            await this.Navigation.PushPopupAsync(no_int);
                            return;
                        }
                        catch (Exception e)
                        {
                            var ex = e; Task.Run(() => AnalyticsService.Report(ex));
                        }
                    }
                }
                else
                {

                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await this.Navigation.PopAllPopupAsync();

                    }

                    var no_int = new no_internet("Please check your internet connection");
                    await this.Navigation.PushPopupAsync(no_int);
                }
            }
            catch (Exception e)
            {
                {
                    var ex = e; Task.Run(() => AnalyticsService.Report(ex));
                }
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await this.Navigation.PopAllPopupAsync();

                }
                var no_int = new no_internet("Something went wrong");
                await this.Navigation.PushPopupAsync(no_int);
            }
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops this page receiving these two MessagingCenter messages once it leaves the
            // screen, so hidden instances do not react to them.
            MessagingCenter.Unsubscribe<App>(Application.Current as App, "RefreshTeaTableSubCategory");
            MessagingCenter.Unsubscribe<App, string>(Application.Current as App, "CalculateCheckOutItem");
        }

        private void removeProduct(string id)
        {
            // Only the first cart object is updated. The line is matched by Id here and by LineId
            // in product_dt, so both copies lose the same line.
            var oldProduct = this.Dt_cart_obj.FirstOrDefault().OrderDTO.OrderLines.ToList().Where(b => b.Id == id).FirstOrDefault();
            this.Dt_cart_obj.FirstOrDefault().OrderDTO.OrderLines.Remove(oldProduct);

            var newProduct = this.product_dt.Where(a => a.LineId == id).FirstOrDefault();

            this.product_dt.Remove(newProduct);

            // Lines with an empty LineParentLineId are top-level and count toward cartQty. Every
            // removed line, child or not, adds its unit price to changedPrice.
            if (string.IsNullOrEmpty(newProduct.LineParentLineId))
            {
                cartQty = cartQty + newProduct.LineQuantity;
            }
            changedPrice = changedPrice + newProduct.LineUnitPrice;
        }


        private void cancel_amt_msg(object sender, EventArgs e)
        {
            min_amt_msg.IsVisible = false;
        }

        private void register_now_tap(object sender, EventArgs e)
        {
            this.Navigation.PushAsync(new registration_one_step());
        }
        private void forget_pwd(object sender, EventArgs e)
        {
            this.Navigation.PushAsync(new Forget_password());
        }
        private void sign_in_tap(object sender, EventArgs e)
        {

        }
        private async void checkbox_tap(object sender, EventArgs e)
        {
            // The image file name is the checkbox's only state; each tap swaps it between the two
            // files.
            if (check_box_img.Source as FileImageSource == "checkbox2.png")
            {
                check_box_img.Source = "checkbox1.png";
            }
            else
            {
                check_box_img.Source = "checkbox2.png";
            }
        }
        private async void add_personal_msg(object sender, EventArgs e)
        {
            // Opening the message section is purely local. The row is sized Auto so it fits its
            // content, and the stack is shown by setting Scale to 1.
            if (check_box_img_add_message.Source as FileImageSource == "checkbox2.png")
            {
                check_box_img_add_message.Source = "checkbox1.png";
                personal_msg_grid.RowDefinitions.ElementAt(0).Height = new GridLength(200, GridUnitType.Auto);
                add_to_from_stack.Scale = 1;
            }
            else
            {

                LoadingPopupPage loadingPage = new LoadingPopupPage(3);
                await this.Navigation.PushPopupAsync(loadingPage);

                try
                {



                    // Reads the stored login row with key 1. A token of "hello" is treated as
                    // having no account, so the no_account popup is shown instead of calling the
                    // API.
                    var active_user_detail = App._sqLiteConnection.Get<Login_sql>(1);
                    if (active_user_detail.access_token == "hello")
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await this.Navigation.PopAllPopupAsync();

                        }
                        var no_int = new no_account();
                        await this.Navigation.PushPopupAsync(no_int);
                    }
                    else
                    {
                        // The section is collapsed (checkbox image reset, row height 0, stack
                        // Scale 0) only after the server confirms removal. On failure the UI stays
                        // as it was and an error popup is shown.
                        string res_api = await remove_personal_msg_api();
                        if (res_api == "success")
                        {
                            check_box_img_add_message.Source = "checkbox2.png";
                            personal_msg_grid.RowDefinitions.ElementAt(0).Height = new GridLength(0);
                            add_to_from_stack.Scale = 0;
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await this.Navigation.PopAllPopupAsync();

                            }
                        }
                        else
                        {

                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await this.Navigation.PopAllPopupAsync();

                            }
                            var no_int = new no_internet("Something went wrong");
                            await this.Navigation.PushPopupAsync(no_int);
                        }
                    }
                }
                catch (Exception err)
                {
                    {
                        var ex = err; Task.Run(() => AnalyticsService.Report(ex));
                    }

                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await this.Navigation.PopAllPopupAsync();

                    }
                    var no_int = new no_internet("Something went wrong");
                    await this.Navigation.PushPopupAsync(no_int);

                }
            }
        }


        /// <summary>
        /// Shows the reward picker; done_rewards_tap hides it again.
        /// </summary>
        private void rewards_tap(object sender, EventArgs e)
        {
            rewards_list.IsVisible = true;
        }

        private void cont_shopping(object sender, EventArgs e)
        {
            // Replacing MainPage with a new NavigationPage discards the current navigation stack
            // instead of pushing onto it.
            Application.Current.MainPage = new NavigationPage(new Mainpage3(false));
        }

        private async void done_rewards_tap(object sender, EventArgs e)
        {

            LoadingPopupPage loadingPage = new LoadingPopupPage(3);
            await this.Navigation.PushPopupAsync(loadingPage);
            try
            {
                // With nothing selected, the loading popup is simply closed and the picker is
                // hidden below.
                if (ListView.SelectedItem == null)
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await this.Navigation.PopAllPopupAsync();

                    }
                }
                else
                {
                    var rewards_data = ListView.SelectedItem as model.api_cls.rewards_payment_checkout_cls.PromotionCollection;

                    // The label shows the chosen reward's name before the server call, so it keeps
                    // that name even if the voucher is rejected.
                    this.rewards_lbl.Text = rewards_data.Name;
                    string is_set_voucher_sucess = await set_voucher_id();
                    if (is_set_voucher_sucess == "error")
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await this.Navigation.PopAllPopupAsync();

                        }
                        var no_int = new no_internet("Something went wrong");
                        await this.Navigation.PushPopupAsync(no_int);
                    }
                    else
                    {
                        await refreshPageAsync(null, loadingPage);
                        // After the refresh, a line with an empty ProductId, a Type other than "0"
                        // and no "shipping" in its name (any case) counts as a promotion line. Any
                        // such line rebuilds the promotion stack; otherwise the excluded-items
                        // stack is cleared and hidden.
                        if (this.Dt_cart_obj.FirstOrDefault().OrderDTO.OrderLines.Where(x => x.ProductId == "" && x.Type != "0" && !x.ProductName.ToLower().Contains("shipping")).Any())
                        {
                            add_promotion_stack();
                        }
                        else
                        {
                            if (excludeded_item_for_rewards_stack.Children.Any())
                            {
                                excludeded_item_for_rewards_stack.Children.Clear();
                            }
                            excludeded_item_for_rewards_stack.IsVisible = false;
                        }
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await this.Navigation.PopAllPopupAsync();

                        }

                    }
                }
                // Both the picker and the selection are reset on every path that completes without
                // an exception, including rejected vouchers.
                rewards_list.IsVisible = false;
                ListView.SelectedItem = null;

            }
            catch (Exception err)
            {
                var ex = err; Task.Run(() => AnalyticsService.Report(ex));
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await this.Navigation.PopAllPopupAsync();

                    }
                    // The exception text is checked for "TaskCanceledException" or
                    // "UnwrapPromise". In that case the page shows an update notice for four
                    // seconds and redraws through showUIAsync; otherwise it shows the generic
                    // error.
                    if (ex.ToString().Contains("TaskCanceledException") || ex.ToString().Contains("UnwrapPromise"))
                    {
                        var added_fav2 = new refresh("Your shopping bag is updated");
                        await this.Navigation.PushPopupAsync(added_fav2);
                        await Task.Delay(4000);
                        await this.Navigation.RemovePopupPageAsync(added_fav2);
                        await showUIAsync();
                    }
                    else
                    {
                        var no_int = new no_internet("Something went wrong");
                        await this.Navigation.PushPopupAsync(no_int);
                    }
                }
            }
        }
        /// <summary>
        /// Posts the selected reward as the voucher for order CART_ID and returns "success" or
        /// "error". The caller only invokes it when a list item is selected, since con is used
        /// without a null check.
        /// </summary>
        public async Task<string> set_voucher_id()
        {
            string code = "";
            string type = "";
            var con = ListView.SelectedItem as model.api_cls.rewards_payment_checkout_cls.PromotionCollection;
            // The "Select Your Reward" entry sends an empty code and type, which clears the
            // applied reward, although its Number is still sent.
            if (con.Name == "Select Your Reward")
            {
                code = "";
            }
            else
            {
                code = con.Code;
                type = con.Type;
            }

            var obj_api = new model.api_cls.post_rewards_cls();
            obj_api.OrderId = CART_ID;
            obj_api.VoucherCode = code;
            obj_api.ApplyVoucherType = type;
            obj_api.VoucherNumber = con.Number;
            string res = await service.set_voucher_id(obj_api);
            // Any response containing "SUCCESS" counts as accepted. is_reward_applyed then records
            // whether a real reward is now set: false for the placeholder entry, true otherwise.
            if (res.Contains("SUCCESS"))
            {
                if (con.Name == "Select Your Reward")
                {
                    this.is_reward_applyed = false;
                }
                else
                {
                    this.is_reward_applyed = true;
                }
                return "success";
            }
            else
            {
                return "error";
            }

        }
    }
}
