/*
 * Validates the shopping bag and moves the user from the order summary to shipping details. It
 * also handles the gift toggle, the personal-message API calls and several picker selection
 * handlers on the same page. next_step shows a loading popup, checks connectivity and asks the
 * service for out-of-stock or inactive items. It then recomputes a qualifying subtotal from the
 * first cart object's order lines, enforces a minimum of 50, validates the optional personal
 * message and builds Shipping_details from page state. The picker handlers share old_*_stack
 * fields that remember the last highlighted Grid, so only one row per list stays highlighted.
 */
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using SELLEREL.model.api_cls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static SELLEREL.model.api_cls.cart_and_order_get_final;
using Plugin.Connectivity;
using System.Net.Http;
using Rg.Plugins.Popup.Pages;
using SELLEREL.SQLite_AppSample;
using SELLEREL.model;

namespace SELLEREL
{
    public partial class order_summary : ContentPage
    {
        async void next_step(object sender, EventArgs e)
        {
            // Each failure branch below clears the whole popup stack, including this loader,
            // before pushing its own message popup.
            var loadingpage = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(loadingpage);

            // Connectivity is turned into a string and compared against "Connected"; only the
            // connected branch talks to the service.
            var INTERNET_CONNECTIVITY = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
            ObservableCollection<Promotion_price_text_cls> pro_collection_dt_to_send = new ObservableCollection<Promotion_price_text_cls>();

            if (INTERNET_CONNECTIVITY == "Connected")
            {
                bool allProductValid = true;
                // A null or empty reply means no item is unavailable. Any other text is either the
                // literal "error" or a list of item names, and both block checkout in the else
                // branch at the end.
                string out_of_stock_msg = await service.get_oos_inactive_list();
                if (!string.IsNullOrEmpty(out_of_stock_msg))
                {
                    allProductValid = false;
                }
                
                if (allProductValid)
                {
                    // Only regular product lines count toward the subtotal: a non-empty ProductId,
                    // Type "0" and DiscountType "none" in any letter case. Dt_cart_obj must hold
                    // at least one element, otherwise FirstOrDefault returns null and the property
                    // access throws before the try block is reached.
                    double subtotal = Dt_cart_obj.FirstOrDefault().OrderDTO.OrderLines.Where(a => a.ProductId != "" && a.Type == "0" && a.DiscountType.ToLower() == "none").Sum(a => a.Price.Price);
                    // Lines with no ProductId, a Type other than "0" and a percentage discount are
                    // treated as reward lines whose prices adjust the subtotal.
                    var free_pro_item = Dt_cart_obj.FirstOrDefault().OrderDTO.OrderLines.Where(a => a.ProductId == "" && a.Type != "0" && a.DiscountType.ToLower() == "percentage");
                    if (free_pro_item.Any())
                    {
                        double reward_deduction = 0;
                        foreach (var item in free_pro_item)
                        {
                            reward_deduction += item.Price.Price;
                        }

                        // Example: reward lines priced -5 and -3 sum to -8, negation gives 8, and
                        // a subtotal of 60 becomes 52; reward lines with positive prices would
                        // raise the subtotal instead.
                        reward_deduction = reward_deduction * -1;
                        subtotal -= reward_deduction;
                    }

                    // The threshold is compared against this adjusted subtotal, not against the
                    // label text shown on the page; below 50 the minimum-purchase popup is shown.
                    if (subtotal >= 50)
                    {

                        try
                        {
                            // checkbox1.png marks the ticked state on this page (the gift handler
                            // sets checkbox1.png after enabling a gift), so this branch runs when
                            // the personal-message option is ticked and all three fields must be
                            // filled.
                            if ((check_box_img_add_message.Source as FileImageSource) == "checkbox1.png")
                            {
                                // The three message fields are checked in the order To, From,
                                // body, and each empty one produces the same prompt. After them, a
                                // stored access token equal to "hello" in Login_sql row 1 shows
                                // no_account instead of saving the message.
                                if (msg_to_txt.Text == "" || msg_to_txt.Text == null)
                                {
                                    if (PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync(true);
                                    }
                                    var internet = new no_internet("Please Complete Personalised Message");
                                    await Navigation.PushPopupAsync(internet);
                                }
                                else if (msg_from_txt.Text == "" || msg_from_txt.Text == null)
                                {
                                    if (PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync(true);
                                    }
                                    var internet = new no_internet("Please Complete Personalised Message");
                                    await Navigation.PushPopupAsync(internet);
                                }
                                else if (msg_txt.Text == "" || msg_txt.Text == null)
                                {
                                    if (PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync(true);
                                    }
                                    var internet = new no_internet("Please Complete Personalised Message");
                                    await Navigation.PushPopupAsync(internet);
                                }
                                else if (App._sqLiteConnection.Get<Login_sql>(1).access_token == "hello")
                                {
                                    if (PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await Navigation.PopAllPopupAsync(true);
                                    }
                                    var internet = new no_account();
                                    await Navigation.PushPopupAsync(internet);
                                }
                                else
                                {
                                    // The message is saved on the server before navigation; only
                                    // the exact "success" return from add_personal_msg_api
                                    // continues, and anything else shows the generic error.
                                    string res = await add_personal_msg_api();
                                    if (res == "success")
                                    {
                                        string title = "";
                                        string price = "";

                                        // Each child of the excluded-items stack is expected to be
                                        // a Grid whose first two children are Labels holding a
                                        // title and a price. A child of another shape throws, is
                                        // reported, and is skipped without stopping the loop.
                                        if (excludeded_item_for_rewards_stack.Children.Any())
                                        {
                                            foreach (var item in excludeded_item_for_rewards_stack.Children)
                                            {
                                                try
                                                {
                                                    Grid data_source = (Grid)item;
                                                    title = ((Label)data_source.Children.ElementAt(0)).Text;
                                                    price = ((Label)data_source.Children.ElementAt(1)).Text;

                                                    pro_collection_dt_to_send.Add(new Promotion_price_text_cls { title = title, price = price });
                                                }
                                                catch (Exception ex)
                                                {
                                                    Task.Run(async () => await AnalyticsService.Report(ex));
                                                }
                                            }
                                        }

                                        // Shipping_details receives the total and subtotal as the
                                        // label texts currently displayed, the collected promotion
                                        // rows, and the voucher and discount flags read from the
                                        // first cart object's OrderDTO.
                                        await Navigation.PushAsync(new Shipping_details(Dt_cart_obj,
                                            CART_ID,
                                            is_reward_applyed,
                                            total_price_lbl.Text,
                                            sub_total_price_lbl.Text,
                                            pro_collection_dt_to_send,
                                            is_self_collection,
                                            Dt_cart_obj.FirstOrDefault().OrderDTO.VoucherCode,
                                            Dt_cart_obj.FirstOrDefault().OrderDTO.VoucherStillValid,
                                            Dt_cart_obj.FirstOrDefault().OrderDTO.HasVoucherDiscount,
                                            Dt_cart_obj.FirstOrDefault().OrderDTO.HasProductDiscount));
                                    }
                                    else
                                    {
                                        if (PopupNavigation.Instance.PopupStack.Any())
                                        {
                                            await Navigation.PopAllPopupAsync(true);
                                        }
                                        var internet = new no_internet("Something went wrong");
                                        await Navigation.PushPopupAsync(internet);
                                    }
                                }
                            }
                            else
                            {
                                // Without a personal message the same promotion rows are collected
                                // and the same navigation happens, with no API call and no login
                                // check.
                                string title = "";
                                string price = "";

                                if (excludeded_item_for_rewards_stack.Children.Any())
                                {
                                    foreach (var item in excludeded_item_for_rewards_stack.Children)
                                    {
                                        try
                                        {
                                            Grid data_source = (Grid)item;
                                            title = ((Label)data_source.Children.ElementAt(0)).Text;
                                            price = ((Label)data_source.Children.ElementAt(1)).Text;

                                            pro_collection_dt_to_send.Add(new Promotion_price_text_cls { title = title, price = price });
                                        }
                                        catch (Exception ex)
                                        {
                                            Task.Run(async () => await AnalyticsService.Report(ex));
                                        }
                                    }
                                }

                                await Navigation.PushAsync(new Shipping_details(Dt_cart_obj,
                                        CART_ID,
                                        is_reward_applyed,
                                        total_price_lbl.Text,
                                        sub_total_price_lbl.Text,
                                        pro_collection_dt_to_send,
                                        is_self_collection,
                                        Dt_cart_obj.FirstOrDefault().OrderDTO.VoucherCode,
                                        Dt_cart_obj.FirstOrDefault().OrderDTO.VoucherStillValid,
                                        Dt_cart_obj.FirstOrDefault().OrderDTO.HasVoucherDiscount,
                                        Dt_cart_obj.FirstOrDefault().OrderDTO.HasProductDiscount
                                    ));
                            }
                        }
                        catch (Exception ex)
                        {
                            // Reporting runs on a background task that is not awaited, so the
                            // popup handling below is not delayed by it.
                            Task.Run(async () => await AnalyticsService.Report(ex));
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }

                            // The exception's full text is searched for these two names. A match
                            // is treated as a changed bag: a refresh popup shows for 4000 ms, is
                            // removed, and showUIAsync reloads the page. Any other exception gets
                            // the generic error popup.
                            if (ex.ToString().Contains("TaskCanceledException") || ex.ToString().Contains("UnwrapPromise"))
                            {
                                var internetq = new refresh("Your shopping bag is updated");
                                await Navigation.PushPopupAsync(internetq);
                                await Task.Delay(4000);
                                await Navigation.RemovePopupPageAsync(internetq);
                                await showUIAsync();
                            }
                            else
                            {
                                var internet = new no_internet("Something went wrong");
                                await Navigation.PushPopupAsync(internet);
                            }
                        }
                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                        var internet = new no_internet("Minimum purchase of S$50 is required for every transaction.");
                        await Navigation.PushPopupAsync(internet);
                    }
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }
                    // The literal "error" from get_oos_inactive_list means the check itself
                    // failed; any other text is appended to the removal prompt.
                    var internet = new no_internet(out_of_stock_msg == "error"? "Something went wrong" : " Kindly remove the following unavailable item(s) before check out: " + out_of_stock_msg);
                    await Navigation.PushPopupAsync(internet);
                }
            }
            else
            {
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);
                }
                var internet = new no_internet("Please check your internet connection");
                await Navigation.PushPopupAsync(internet);
            }
        }

        /// <summary>
        /// Highlights the tapped row and makes its binding context the ListView selection.
        /// old_rewards_stack must already reference a Grid, because its background is cleared
        /// first.
        /// </summary>
        private void rewards_ListView_ItemSelected(object sender, EventArgs e)
        {
            //Unselect the  
            old_rewards_stack.BackgroundColor = Color.Transparent;
            //selection UI to show selected item 
            Grid data_source = (Grid)sender;
            data_source.BackgroundColor = Color.FromHex("#E3D6D0");
            old_rewards_stack = data_source;

            // The selection is driven from the tapped Grid's BindingContext rather than from the
            // ListView's own tap handling.
            ListView.SelectedItem = data_source.BindingContext;
        }

        /// <summary>
        /// Toggles the gift flag for every product at once. The current checkbox image decides the
        /// direction: checkbox2.png calls set_as_A_gift, and any other image calls
        /// remove_as_A_gift, both with true and an empty string.
        /// </summary>
        async void is_a_gift_for_all_items_Tapped(object sender, EventArgs e)
        {
            var loadingpage = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(loadingpage);
            try
            {
                var INTERNET_CONNECTIVITY = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                if (INTERNET_CONNECTIVITY == "Connected")
                {

                    if ((check_box_img_gift.Source as FileImageSource) == "checkbox2.png")
                    {
                        var res = await set_as_A_gift(true, "");
                        if (res == "error")
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                            var internet = new no_internet("Something went wrong");
                            await Navigation.PushPopupAsync(internet);
                        }
                        else
                        {
                            // On success the local model is updated to match the server: each
                            // product_dt row's image and the Gift flag of the order line with the
                            // matching ProductId. If no order line matches, FirstOrDefault returns
                            // null, the assignment throws and the catch below handles it.
                            foreach (var item in product_dt)
                            {
                                item.imgsrc = "checkbox1.png";
                                Dt_cart_obj.FirstOrDefault().OrderDTO.OrderLines.Where(x => x.ProductId == item.LineProductId).FirstOrDefault().Gift = true;

                            }

                            // The list is rebuilt after the row images change, and then the header
                            // checkbox is switched to the new state.
                            createListView();
                            check_box_img_gift.Source = "checkbox1.png";
                        }
                    }
                    else
                    {
                        var res = await remove_as_A_gift(true, "");
                        if (res == "error")
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                            var internet = new no_internet("Something went wrong");
                            await Navigation.PushPopupAsync(internet);
                        }
                        else
                        {
                            foreach (var item in product_dt)
                            {
                                item.imgsrc = "checkbox2.png";
                                Dt_cart_obj.FirstOrDefault().OrderDTO.OrderLines.Where(x => x.ProductId == item.LineProductId).FirstOrDefault().Gift = false;
                            }

                            createListView();
                            check_box_img_gift.Source = "checkbox2.png";
                        }
                    }

                    // The cart is fetched again after either direction. On this path the loading
                    // popup is cleared only after that fetch.
                    var res2 = await service.get_pure_cart_item();

                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }
                    var internet = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(internet);
                }
            }
            catch (Exception ex)
            {
                Task.Run(async () => await AnalyticsService.Report(ex));
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);
                }

                if (ex.ToString().Contains("TaskCanceledException") || ex.ToString().Contains("UnwrapPromise"))
                {
                    var internetq = new refresh("Your shopping bag is updated");
                    await Navigation.PushPopupAsync(internetq);
                    await Task.Delay(4000);
                    await Navigation.RemovePopupPageAsync(internetq);
                    await showUIAsync();
                }
                else
                {
                    var internet = new no_internet("Something went wrong");
                    await Navigation.PushPopupAsync(internet);
                }

            }

        }

        /// <summary>
        /// After each call exactly one of the main view and the empty-bag stack is visible; false
        /// shows the empty-bag stack.
        /// </summary>
        public void hide_show_main(bool main_view)
        {
            if (main_view == false)
            {
                super_main_view.IsVisible = false;
                empty_shoping_stack.IsVisible = true;
            }
            else
            {
                super_main_view.IsVisible = true;
                empty_shoping_stack.IsVisible = false;
            }
        }

        /// <summary>
        /// Resets every Dt2 row's bg_color before highlighting the tapped Grid, and old_gram_stack
        /// remembers that Grid for the next tap.
        /// </summary>
        void grams_ItemSelected(System.Object sender, System.EventArgs e)
        {
            foreach (var item in Dt2)
            {
                item.bg_color = "#201B19";
            }

            //Unselect the  
            old_gram_stack.BackgroundColor = Color.Transparent;
            //selection UI to show selected item
            var selectedGrid = (Grid)sender;
            selectedGrid.BackgroundColor = Color.FromHex("#E3D6D0");
            old_gram_stack = selectedGrid;
            // Clearing SelectedItem first means that selecting the same row again still changes
            // the property and raises the selection again.
            ListView2.SelectedItem = null;
            ListView2.SelectedItem = selectedGrid.BindingContext;
        }

        /// <summary>
        /// Follows the same pattern as grams_ItemSelected for the quantity list, using Dt1,
        /// old_short_stack and ListView1.
        /// </summary>
        void sel_qty_itemselected(System.Object sender, System.EventArgs e)
        {
            foreach (var item in Dt1)
            {
                item.bg_color = "#201B19";
            }

            //Unselect the
            old_short_stack.BackgroundColor = Color.Transparent;
            //selection UI to show selected item
            var selectedGrid = (Grid)sender;
            selectedGrid.BackgroundColor = Color.FromHex("#E3D6D0");
            old_short_stack = selectedGrid;
            ListView1.SelectedItem = null;
            ListView1.SelectedItem = selectedGrid.BindingContext;
        }

        /// <summary>
        /// Tapping the background closes the rewards overlay; the next two handlers close the
        /// quantity and grams lists the same way.
        /// </summary>
        void background_Tapped(System.Object sender, System.EventArgs e)
        {
            rewards_list.IsVisible = false;
        }

        void background_Tapped1(System.Object sender, System.EventArgs e)
        {
            list_qty.IsVisible = false;
        }

        void background_Tapped2(System.Object sender, System.EventArgs e)
        {
            list_grams.IsVisible = false;
        }

        /// <summary>
        /// Sends the trimmed To, body and From texts with AddPersonalMessage true for CART_ID.
        /// Because Trim is called on each field, all three must be non-null; next_step checks that
        /// before calling.
        /// </summary>
        public async Task<string> add_personal_msg_api()
        {
            personal_message_add_remove_cls item = new personal_message_add_remove_cls();
            item.OrderId = CART_ID;
            item.MessageTo = msg_to_txt.Text.Trim();
            item.MessageBody = msg_txt.Text.Trim();
            item.MessageFrom = msg_from_txt.Text.Trim();
            item.AddPersonalMessage = true;

            var res = await service.add_personal_msg_api(item);

            // The check is a case-sensitive substring match on the raw response; any reply without
            // "SUCCESS" maps to "error".
            if(res.Contains("SUCCESS"))
            {
                return "success";
            }
            else
            {
                return "error";
            }
        }

        /// <summary>
        /// Clears the personal message on the server by sending empty strings with
        /// AddPersonalMessage false, and maps the reply to "success" or "error" the same way.
        /// </summary>
        public async Task<string> remove_personal_msg_api()
        {
            personal_message_add_remove_cls item = new personal_message_add_remove_cls();
            item.OrderId = CART_ID;
            item.MessageTo = "";
            item.MessageBody = "";
            item.MessageFrom = "";
            item.AddPersonalMessage = false;

            var res = await service.remove_personal_msg_api(item);

            if(res.Contains("SUCCESS"))
            {
                return "success";
            }
            else
            {
                return "error";
            }
        }
    }
}
