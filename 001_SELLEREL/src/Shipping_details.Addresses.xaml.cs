/*
 * Manages the checkout page's choice of shipping address among three exclusive options: same as
 * billing, a saved address, or a new address. Each option's state is held in its checkbox image,
 * where "checkbox1.png" marks the chosen option and "checkbox2.png" the others, and every switch
 * updates all three images together. The same-as-billing path copies the billing member `n` into a
 * shipping request, sends it through `service`, refreshes the price, and then uses the time-slot
 * and shipping-method lists to pick which delivery panel to show. The tapped handlers show a
 * loading popup, check connectivity, call `set_remove_Shipping_method`, reset the delivery labels,
 * switch the checkboxes and refresh the price. The auto variants only switch checkboxes and
 * visibility. The row handlers highlight one tapped row per list and push its data into the
 * matching ListView selection.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using System.IO;
using System.Linq;
using SELLEREL.Service;
using static SELLEREL.model.api_cls.delivery_date_time_cls;
using static SELLEREL.model.api_cls.member_info;
using static SELLEREL.model.api_cls.shipping_method_cls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SELLEREL.model.api_cls;
using Plugin.Connectivity;
using System.Collections.ObjectModel;

namespace SELLEREL
{
    public partial class Shipping_details : ContentPage
    {
        public async Task same_As_billing_auto_method()
        {
            // Runs only when this option is not already chosen. The cast works because assigning a
            // string to an image Source creates a FileImageSource, so `File` holds the image name.
            if ((check_box_img_same_as_billing.Source as FileImageSource).File == "checkbox2.png")
            {
                check_box_img_same_as_billing.Source = "checkbox1.png";
                check_box_img_saved_addrs.Source = "checkbox2.png";
                check_box_img_new_addrs.Source = "checkbox2.png";
                // Hides the saved-address dropdown, the new-address form and the details stack,
                // since billing data replaces all of them.
                shipping_drop_down.IsVisible = false;
                new_shipping_addrs_1.IsVisible = false;
                shipping_details_stack.IsVisible = false;
                // Both the customer and the delivery fields are filled from the same billing
                // record `n`. Company and house number are always sent empty, and
                // `CustomerInitial`/`DeliveryInitial` take the title.
                set_billing_method_cls total = new set_billing_method_cls();
                total.Id = CART_ID;
                total.CustomerAddress = n.Address1;
                total.CustomerAddress2 = n.Address2;
                total.CustomerCity = n.City;
                total.CustomerCompany = "";
                total.CustomerCountry = n.Country;
                total.CustomerEmail = n.Email;
                total.CustomerFax = n.Fax;
                total.CustomerFirstName = n.FirstName;
                total.CustomerHouseNumber = "";
                total.CustomerInitial = n.Title;
                total.CustomerLastName = n.LastName;
                total.CustomerMobile = n.MobilePhone;
                total.CustomerName = n.Name;
                total.CustomerNumber = n.CustomerNumber;
                total.CustomerPhone = n.Phone;
                total.CustomerRegion = n.State;
                total.CustomerZip = n.ZipCode;
                total.DeliveryAddress = n.Address1;
                total.DeliveryAddress2 = n.Address2;
                total.DeliveryCity = n.City;
                total.DeliveryCompany = "";
                total.DeliveryCountry = n.Country;
                total.DeliveryEmail = n.Email;
                total.DeliveryFax = n.Fax;
                total.DeliveryFirstName = n.FirstName;
                total.DeliveryHouseNumber = "";
                total.DeliveryInitial = n.Title;
                total.DeliveryLastName = n.LastName;
                total.DeliveryMobile = n.MobilePhone;
                total.DeliveryName = n.Name;
                total.DeliveryPhone = n.Phone;
                total.DeliveryRegion = n.State;
                total.DeliveryZip = n.ZipCode;
                // The service reports failure as the literal string "error". Any other value
                // counts as success here.
                string response = await service.set_shipping_address(total);
                if (response == "error")
                {
                    // Closes every open popup first so that the error popup does not stack on top
                    // of them. The method then returns, and the price and delivery panels stay
                    // unchanged.
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    no_internet popup = new no_internet("Something went wrong");
                    await Navigation.PushPopupAsync(popup);
                    return;
                }
                else
                {
                    // The price is refreshed only after the shipping address has been stored, so
                    // the new address can affect the total.
                    await get_latest_price();
                    // The comparison ignores case, so "Singapore" and "SINGAPORE" both take the
                    // taxed-total branch.
                    if (n.Country.ToLower() == "singapore")
                    {
                        total_inclusive_footer_lbl.Text = "Total (Inclusive Of Taxes)";
                        // For Singapore, self-collection dates take priority over delivery dates.
                        // If both lists are empty, a notice popup is shown. If the time-slot call
                        // does not return "success", no panel is changed.
                        string timeslot_response = await get_time_slot();
                        if (timeslot_response == "success")
                        {
                            if (self_coll_date_dt.Count > 0)
                            {
                                delivery_instruction_main_stack.IsVisible = false;
                                delevry_date_time_stack.IsVisible = false;
                                self_collection_stack.IsVisible = true;
                                // Showing self-collection also hides the three-method chooser.
                                All_three_method_stack.IsVisible = false;
                            }
                            else if (date_collection_dt.Count > 0)
                            {
                                delivery_instruction_main_stack.IsVisible = true;
                                delevry_date_time_stack.IsVisible = true;
                                self_collection_stack.IsVisible = false;
                                // Only the first delivery entry is checked. When its time is
                                // marked default, the time picker grid is hidden and only a date
                                // is chosen.
                                if (date_collection_dt.FirstOrDefault().DeliveryTime.isdefault == true)
                                {
                                    TimeGrid.IsVisible = false;
                                }
                                else
                                {
                                    TimeGrid.IsVisible = true;
                                }
                            }
                            else
                            {
                                no_internet popup = new no_internet("No Self Collection and Delivery Date Time.");
                                await Navigation.PushPopupAsync(popup);
                            }
                            // The shipping-method panel is hidden in every successful Singapore
                            // case, because delivery there is handled by date/time or
                            // self-collection instead.
                            shipping_method_stack.IsVisible = false;
                        }
                    }
                    else
                    {
                        // For other countries the total label drops the tax wording, and delivery
                        // dates are never offered. Either self-collection is shown or the shipping
                        // methods are fetched.
                        total_inclusive_footer_lbl.Text = "Total ";
                        string timeslot_response = await get_time_slot();
                        if (timeslot_response == "success")
                        {
                            if (self_coll_date_dt.Count > 0)
                            {
                                delivery_instruction_main_stack.IsVisible = false;
                                delevry_date_time_stack.IsVisible = false;
                                self_collection_stack.IsVisible = true;
                                All_three_method_stack.IsVisible = false;
                            }
                            else
                            {
                                // The delivery-instruction stack is shown before the
                                // shipping-method request returns. If that request fails or
                                // returns an empty list, the other panels keep their previous
                                // visibility.
                                delivery_instruction_main_stack.IsVisible = true;
                                string shipping_response = await get_shipping_method();
                                if (shipping_response == "success")
                                {
                                    if (shipping_method_dt.Count > 0)
                                    {
                                        delevry_date_time_stack.IsVisible = false;
                                        self_collection_stack.IsVisible = false;
                                        shipping_method_stack.IsVisible = true;
                                        ListView_shipping_method.ItemsSource = shipping_method_dt;
                                        // The condition text shown under the list is taken from
                                        // the first method's website-setting description.
                                        shipping_method_condition_lbl.Text = shipping_method_dt.FirstOrDefault().DescriptionFromWebsiteSetting;
                                    }
                                }
                            }
                        }
                    }
                    // Final cleanup that closes any popup still open, including a notice pushed
                    // earlier in this method.
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                }
            }
        }

        private async void ship_to_save_Tapped(object sender, EventArgs e)
        {
            // Ignores taps on the option that is already chosen, so the server call and price
            // refresh are not repeated.
            if ((check_box_img_saved_addrs.Source as FileImageSource).File == "checkbox2.png")
            {
                LoadingPopupPage loadingpopup = new LoadingPopupPage(3);
                await Navigation.PushPopupAsync(loadingpopup);
                try
                {
                    // Connectivity is turned into a string and then compared. Only "Connected"
                    // proceeds.
                    string internetstatus = Plugin.Connectivity.CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                    if (internetstatus == "Connected")
                    {
                        // Called with two empty arguments before the address changes. An "error"
                        // result stops the switch before any label or checkbox is touched.
                        string response = await set_remove_Shipping_method("", "");
                        if (response == "error")
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }
                            no_internet popup = new no_internet("Something went wrong");
                            await Navigation.PushPopupAsync(popup);
                            return;
                        }
                        // Resets every delivery label to its placeholder and hides the date/time
                        // and shipping-method panels, so choices made under the previous option
                        // are not shown for the new one.
                        b1_Countrylbl.Text = "COUNTRY*";
                        address_lbl.Text = "SELECT AN ADDRESS";
                        date_lbl.Text = "PREFERRED DELIVERY DATE*";
                        time_lbl.Text = "PREFERRED DELIVERY TIME*";
                        delevry_date_time_stack.IsVisible = false;
                        shipping_method_lbl.Text = "SELECT SHIPPING METHOD";
                        shipping_method_condition_lbl.Text = "";
                        shipping_method_stack.IsVisible = false;
                        // Checks the same condition as the outer test again; it is still true at
                        // this point, so the saved option is always selected here.
                        if ((check_box_img_saved_addrs.Source as FileImageSource).File == "checkbox2.png")
                        {
                            check_box_img_saved_addrs.Source = "checkbox1.png";
                            check_box_img_same_as_billing.Source = "checkbox2.png";
                            check_box_img_new_addrs.Source = "checkbox2.png";
                            shipping_drop_down.IsVisible = true;
                            new_shipping_addrs_1.IsVisible = false;
                        }
                        // The price is refreshed after the switch. The loading popup is closed
                        // only after that call returns.
                        await get_latest_price();
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet popup = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(popup);
                    }
                }
                catch (Exception ex)
                {
                    // The error report runs in the background and is not awaited, so the popups
                    // below are not held up by reporting.
                    _ = Task.Run(() =>
                    {
                        return AnalyticsService.Report(ex);
                    });
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    // Detection works by text match. Exception.ToString includes inner exceptions,
                    // so a cancellation wrapped inside another exception also matches.
                    if (ex.ToString().Contains("TaskCanceledException"))
                    {
                        refresh popup = new refresh("Your shopping bag is updated");
                        await Navigation.PushPopupAsync(popup);
                        // The notice stays for four seconds, is removed, and then `showUIAsync`
                        // rebuilds the page.
                        await Task.Delay(4000);
                        await Navigation.RemovePopupPageAsync(popup);
                        await showUIAsync();
                    }
                    else
                    {
                        no_internet popup = new no_internet("Something went wrong");
                        await Navigation.PushPopupAsync(popup);
                    }
                }
            }
        }
        /// <summary>
        /// Performs the same checkbox and visibility switch as the tapped handler, but with no
        /// server call, no loading popup, no label reset and no price refresh.
        /// </summary>
        public void ship_to_save_auto_method()
        {
            if ((check_box_img_saved_addrs.Source as FileImageSource).File == "checkbox2.png")
            {
                check_box_img_saved_addrs.Source = "checkbox1.png";
                check_box_img_same_as_billing.Source = "checkbox2.png";
                check_box_img_new_addrs.Source = "checkbox2.png";
                shipping_drop_down.IsVisible = true;
                new_shipping_addrs_1.IsVisible = false;
            }
        }
        private async void ship_to_new_Tapped(object sender, EventArgs e)
        {
            // Same flow as the saved-address handler. It differs only in showing the new-address
            // form and also hiding `shipping_details_stack`.
            if ((check_box_img_new_addrs.Source as FileImageSource).File == "checkbox2.png")
            {
                LoadingPopupPage loadingpopup = new LoadingPopupPage(3);
                await Navigation.PushPopupAsync(loadingpopup);
                try
                {
                    string internetstatus = Plugin.Connectivity.CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                    if (internetstatus == "Connected")
                    {
                        // An "error" result here aborts the switch before the new-address form is
                        // shown.
                        string response = await set_remove_Shipping_method("", "");
                        if (response == "error")
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }
                            no_internet popup = new no_internet("Something went wrong");
                            await Navigation.PushPopupAsync(popup);
                            return;
                        }
                        b1_Countrylbl.Text = "COUNTRY*";
                        address_lbl.Text = "SELECT AN ADDRESS";
                        date_lbl.Text = "PREFERRED DELIVERY DATE*";
                        time_lbl.Text = "PREFERRED DELIVERY TIME*";
                        delevry_date_time_stack.IsVisible = false;
                        shipping_method_lbl.Text = "SELECT SHIPPING METHOD";
                        shipping_method_condition_lbl.Text = "";
                        shipping_method_stack.IsVisible = false;
                        // Still true at this point, so the new-address option becomes selected and
                        // the dropdown is hidden.
                        if ((check_box_img_new_addrs.Source as FileImageSource).File == "checkbox2.png")
                        {
                            check_box_img_new_addrs.Source = "checkbox1.png";
                            check_box_img_same_as_billing.Source = "checkbox2.png";
                            check_box_img_saved_addrs.Source = "checkbox2.png";
                            new_shipping_addrs_1.IsVisible = true;
                            shipping_drop_down.IsVisible = false;
                            shipping_details_stack.IsVisible = false;
                        }
                        // The price is refreshed after switching, and popups are closed only once
                        // that call returns.
                        await get_latest_price();
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet popup = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(popup);
                    }
                }
                catch (Exception ex)
                {
                    // Same background error report as in the saved-address handler.
                    _ = Task.Run(() =>
                    {
                        return AnalyticsService.Report(ex);
                    });
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    // Same cancellation handling: a four-second notice is shown, then the page is
                    // rebuilt through `showUIAsync`.
                    if (ex.ToString().Contains("TaskCanceledException"))
                    {
                        refresh popup = new refresh("Your shopping bag is updated");
                        await Navigation.PushPopupAsync(popup);
                        await Task.Delay(4000);
                        await Navigation.RemovePopupPageAsync(popup);
                        await showUIAsync();
                    }
                    else
                    {
                        no_internet popup = new no_internet("Something went wrong");
                        await Navigation.PushPopupAsync(popup);
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors the checkbox and visibility changes of the new-address tap without any network
        /// work.
        /// </summary>
        public void ship_to_new_auto_method()
        {
            if ((check_box_img_new_addrs.Source as FileImageSource).File == "checkbox2.png")
            {
                check_box_img_new_addrs.Source = "checkbox1.png";
                check_box_img_same_as_billing.Source = "checkbox2.png";
                check_box_img_saved_addrs.Source = "checkbox2.png";
                new_shipping_addrs_1.IsVisible = true;
                shipping_drop_down.IsVisible = false;
                shipping_details_stack.IsVisible = false;
            }
        }
        /// <summary>
        /// Keeps one highlighted title row. `old_title_stack` must already refer to a view before
        /// the first tap, because its background is cleared first. Then the tapped Grid is
        /// highlighted and stored as the new previous row.
        /// </summary>
        private void title_item_tapped(object sender, EventArgs e)
        {
            old_title_stack.BackgroundColor = Color.Transparent;
            var view = sender as Grid;
            view.BackgroundColor = Color.FromHex("#E3D6D0");
            old_title_stack = view;
            // The row's BindingContext is the bound item, so setting it as
            // `ListView1.SelectedItem` makes the tap count as a selection.
            ListView1.SelectedItem = view.BindingContext;
        }
        /// <summary>
        /// Same single-highlight pattern for country rows, using `old_country_stack` and
        /// `ListView2`.
        /// </summary>
        private void country_ListView_ItemSelected(object sender, EventArgs e)
        {
            old_country_stack.BackgroundColor = Color.Transparent;
            var view = sender as Grid;
            view.BackgroundColor = Color.FromHex("#E3D6D0");
            old_country_stack = view;
            ListView2.SelectedItem = view.BindingContext;
        }
        /// <summary>
        /// Same single-highlight pattern for saved-address rows, using `old_address_stack` and
        /// `ListView`.
        /// </summary>
        private void address_ListView_ItemSelected(object sender, EventArgs e)
        {
            old_address_stack.BackgroundColor = Color.Transparent;
            var view = sender as Grid;
            view.BackgroundColor = Color.FromHex("#E3D6D0");
            old_address_stack = view;
            ListView.SelectedItem = view.BindingContext;
        }
        /// <summary>
        /// Only shows the type list. No code here hides it again.
        /// </summary>
        private void type_tap1(object sender, EventArgs e)
        {
            type_list.IsVisible = true;
        }
        /// <summary>
        /// Only shows the country list. No code here hides it again.
        /// </summary>
        private void country_show_tap1(object sender, EventArgs e)
        {
            country_list.IsVisible = true;
        }
    }
}
