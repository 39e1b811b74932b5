/*
 * Runs the picker overlays of the shipping-details page: country, title, delivery date and time,
 * shipping method and self-collection date. Picking a country builds an address request from the
 * stored customer record n and the form fields. It then clears the cart's shipping method on the
 * server, saves the address and reloads prices. Next it loads time slots and shipping methods and
 * shows the self-collection, delivery date-time or shipping-method section, depending on the
 * country and on what came back. The date handlers mark the loaded dates on a calendar and, once a
 * day is picked, gather that day's time strings into ListView_time; row taps highlight a Grid and
 * keep it in a field so the next tap or the Done handler can clear the highlight. Each network
 * step shows a loading popup first, pops all popups when done or on error, and may show a message
 * popup instead.
 */
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using SELLEREL.model;
using SELLEREL.model.api_cls;
using Xamarin.Forms;
using static SELLEREL.model.api_cls.delivery_date_time_cls;
using static SELLEREL.model.api_cls.shipping_method_cls;

namespace SELLEREL
{
    public partial class Shipping_details : ContentPage
    {
        /// <summary>
        /// Done handler for the country list. The country label is set before the request b is
        /// built, because DeliveryCountry is copied from it, and the old shipping method is cleared
        /// before the new address is saved.
        /// </summary>
        async void country_done_tap(object sender, System.EventArgs e)
        {
            // Nothing is done if no country is selected, because this cast and the next line run
            // before the try block.
            var SelectedItem = (get_country_cls)ListView2.SelectedItem;
            if (SelectedItem == null) return;
            // The name is stored uppercased, and the Singapore check further down compares against
            // an uppercase literal, so that branch depends on this ToUpper.
            b1_Countrylbl.Text = SelectedItem.CountryName.ToUpper();
            // With no dialling code yet, the prefix is found by a case-insensitive match on the
            // uppercased label; otherwise the code is cleared and looked up by the exact name of
            // the selected item, so in both cases it follows the newly chosen country.
            if (cty_code.Text == null || cty_code.Text == "")
            {
                cty_code.Text = dt_country.Where(x => x.CountryName.ToLower() == b1_Countrylbl.Text.ToLower()).ToList().FirstOrDefault().CountryPrefix;
            }
            else
            {
                cty_code.Text = null;
                cty_code.Text = dt_country.Where(x => x.CountryName == SelectedItem.CountryName).ToList().FirstOrDefault().CountryPrefix;
            }
            // Customer fields are copied from the stored record n and delivery fields from the
            // form; company, house number and delivery fax are sent empty. DeliveryName joins
            // title, first and last name with single spaces, e.g. "MR", "X", "Y" gives "MR X Y".
            set_billing_method_cls b = new set_billing_method_cls();
            b.Id = CART_ID;
            b.CustomerAddress = n.Address1;
            b.CustomerAddress2 = n.Address2;
            b.CustomerCity = n.City;
            b.CustomerCompany = "";
            b.CustomerCountry = n.Country;
            b.CustomerEmail = n.Email;
            b.CustomerFax = n.Fax;
            b.CustomerFirstName = n.FirstName;
            b.CustomerHouseNumber = "";
            b.CustomerInitial = n.Title;
            b.CustomerLastName = n.LastName;
            b.CustomerMobile = n.MobilePhone;
            b.CustomerName = n.Name;
            b.CustomerNumber = n.CustomerNumber;
            b.CustomerPhone = n.Phone;
            b.CustomerRegion = n.State;
            b.CustomerZip = n.ZipCode;
            b.DeliveryAddress = b1_addr_line1.Text;
            b.DeliveryAddress2 = b1_addr_line2.Text;
            b.DeliveryCity = b1_city.Text;
            b.DeliveryCompany = "";
            b.DeliveryCountry = b1_Countrylbl.Text;
            b.DeliveryEmail = n.Email;
            b.DeliveryFax = "";
            b.DeliveryFirstName = b1_fname.Text;
            b.DeliveryHouseNumber = "";
            b.DeliveryInitial = b1_type_lbl.Text;
            b.DeliveryLastName = b1_lname.Text;
            b.DeliveryMobile = b1_contact_no.Text;
            b.DeliveryName = b1_type_lbl.Text + " " + b1_fname.Text + " " + b1_lname.Text;
            b.DeliveryPhone = b1_contact_no.Text;
            b.DeliveryRegion = b1_state.Text;
            b.DeliveryZip = b1_postal_code.Text;
            // The loading popup is pushed before the try, so each branch inside, and the catch,
            // pops all popups before or after its own work.
            LoadingPopupPage p = new LoadingPopupPage(03);
            await Navigation.PushPopupAsync(p);
            try
            {
                var current = CrossConnectivity.Current;
                if (current.IsConnected)
                {

                    // The call with an empty id and name goes with resetting shipping_method_lbl
                    // to its prompt, so any earlier method choice is dropped; any result other
                    // than "success" ends in the generic error popup.
                    if (await set_remove_Shipping_method("", "") == "success")
                    {
                        shipping_method_lbl.Text = "SELECT SHIPPING METHOD";
                        // set_shipping_address reports failure by returning "error"; any other
                        // string is treated as saved.
                        if (await service.set_shipping_address(b) == "error")
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }
                            var display = new no_internet("Something went wrong");
                            await Navigation.PushPopupAsync(display);
                        }
                        else
                        {
                            // Prices are reloaded after the address is saved and before any
                            // section is chosen.
                            await get_latest_price();
                            // Singapore orders use time slots: self-collection dates take
                            // precedence over delivery dates, and the shipping-method section is
                            // hidden. get_shipping_method is awaited here, but its result is not
                            // checked.
                            if (b1_Countrylbl.Text == "SINGAPORE")
                            {
                                total_inclusive_footer_lbl.Text = "Total (Inclusive Of Taxes)";
                                string result = await get_time_slot();
                                await get_shipping_method();
                                if (result == "success")
                                {
                                    if (self_coll_date_dt.Count > 0)
                                    {
                                        delivery_instruction_main_stack.IsVisible = false;
                                        delevry_date_time_stack.IsVisible = false;
                                        self_collection_stack.IsVisible = true;
                                    }
                                    else if (date_collection_dt.Count > 0)
                                    {
                                        delivery_instruction_main_stack.IsVisible = true;
                                        delevry_date_time_stack.IsVisible = true;
                                        self_collection_stack.IsVisible = false;
                                        // Only the first delivery entry's isdefault flag decides
                                        // whether the time picker grid is shown.
                                        if (date_collection_dt.FirstOrDefault().DeliveryTime.isdefault)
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
                                        // Neither self-collection nor delivery dates came back, so
                                        // a message popup is shown.
                                        if (PopupNavigation.Instance.PopupStack.Any())
                                        {
                                            await Navigation.PopAllPopupAsync();
                                        }
                                        var display = new no_internet("No Self Collection and Delivery Date Time.");
                                        await Navigation.PushPopupAsync(display);
                                    }
                                    // Runs only when get_time_slot returned "success"; on any
                                    // other result the sections keep their earlier visibility.
                                    shipping_method_stack.IsVisible = false;
                                }
                            }
                            else
                            {
                                // Other countries: the total is labelled without the tax note, and
                                // a non-empty shipping-method list replaces the date sections.
                                total_inclusive_footer_lbl.Text = "Total ";
                                var result = await get_time_slot();
                                if (result == "success")
                                {
                                    if (self_coll_date_dt.Count > 0)
                                    {
                                        delivery_instruction_main_stack.IsVisible = false;
                                        delevry_date_time_stack.IsVisible = false;
                                        self_collection_stack.IsVisible = true;
                                    }
                                    // This runs whether or not self-collection dates exist, so the
                                    // instruction section is visible on this path.
                                    delivery_instruction_main_stack.IsVisible = true;
                                    var b1 = await get_shipping_method();
                                    if (b1 == "success")
                                    {
                                        // With at least one method, the list is bound, and the
                                        // condition text comes from the first method until the
                                        // user picks one.
                                        if (shipping_method_dt.Count > 0)
                                        {
                                            delevry_date_time_stack.IsVisible = false;
                                            self_collection_stack.IsVisible = false;
                                            shipping_method_stack.IsVisible = true;
                                            ListView_shipping_method.ItemsSource = shipping_method_dt;
                                            shipping_method_condition_lbl.Text = shipping_method_dt.FirstOrDefault().DescriptionFromWebsiteSetting;
                                        }
                                    }
                                }
                            }
                            // Closes the loading popup on the saved-address path, after all
                            // section changes are made.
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
                        var display = new no_internet("Something went wrong");
                        await Navigation.PushPopupAsync(display);
                    }
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    var display = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(display);
                }
            }
            catch (Exception ex)
            {
                #region..............Exception Log...................
                // The report is started on the thread pool and not awaited, so logging does not
                // delay the UI handling below.
                _ = Task.Run(async () => await AnalyticsService.Report(ex, "country_done_tap", 1462, @"C:\00_Projects\BELVEVO Mobile Project\SELLEREL\SELLEREL\Shipping_details.xaml.cs"));
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }
                // Any exception whose text mentions TaskCanceledException, including inner
                // exceptions, is treated as a changed cart: a notice shows for four seconds, then
                // showUIAsync rebuilds the page.
                if (ex.ToString().Contains("TaskCanceledException"))
                {
                    var display = new refresh("Your shopping bag is updated");
                    await Navigation.PushPopupAsync(display);
                    await Task.Delay(4000);
                    await Navigation.RemovePopupPageAsync(display);
                    await showUIAsync();
                }
                else
                {
                    var display = new no_internet("Something went wrong");
                    await Navigation.PushPopupAsync(display);
                }
            }
            #endregion
            // These lines come after the try and catch, so once a country was selected the overlay
            // closes and the selection and highlight reset even after an error.
            country_list.IsVisible = false;
            ListView2.SelectedItem = null;
            old_country_stack.BackgroundColor = Color.Transparent;
        }
        /// <summary>
        /// Copies the chosen title, uppercased, into b1_type_lbl, which later becomes
        /// DeliveryInitial and the first word of DeliveryName. With nothing selected the cast gives
        /// null, the ToUpper call throws, the catch only logs, and the overlay stays open.
        /// </summary>
        void type_done_tap(object sender, System.EventArgs e)
        {
            try
            {
                type_list_cls SelectedItem = (type_list_cls)ListView1.SelectedItem;
                b1_type_lbl.Text = SelectedItem.txt.ToUpper();
                type_list.IsVisible = false;
                ListView1.SelectedItem = null;
                old_title_stack.BackgroundColor = Color.Transparent;
            }
            catch (Exception ex)
            {
                #region..............Exception Log...................
                _ = Task.Run(async () => await AnalyticsService.Report(ex, "type_done_tap", 1502, @"C:\00_Projects\BELVEVO Mobile Project\SELLEREL\SELLEREL\Shipping_details.xaml.cs"));//Line number here
                #endregion
            }
        }
        //..............................Date picker.........................
        void select_date_Tapped(object sender, EventArgs e)
        {
            // Nothing happens when no delivery dates are loaded.
            if (date_collection_dt.Count > 0)
            {
                ObservableCollection<DateTime> my_dates = new ObservableCollection<DateTime>();
                foreach (var data in date_collection_dt)
                {
                    my_dates.Add(data.DeliveryDate1);
                }
                foreach (var date in my_dates)
                {
                    // Each date is rebuilt as a day-month-year string with App.getMonthName
                    // supplying the month part, then parsed by Convert.ToDateTime under the
                    // current culture, and added as a selectable special date.
                    avai_date_delivery.Add(new XamForms.Controls.SpecialDate(Convert.ToDateTime(Convert.ToInt32(date.Day) + "-" + App.getMonthName(date.Month.ToString()) + "-" + Convert.ToInt32(date.Year)))
                    { Selectable = true });
                }
                // Assigning the collection marks those dates on the calendar before its grid is
                // shown.
                cal_picker_delivery.SpecialDates = avai_date_delivery;
                calender_delivery_grid.IsVisible = true;
            }
        }
        /// <summary>
        /// Calendar click handler: month and day are zero-padded by checking string length, so
        /// month 3 becomes "03" while day 12 stays "12", and date_lbl reads year-MM-dd.
        /// </summary>
        private void Cal_picker_DateClicked(object sender, XamForms.Controls.DateTimeEventArgs e)
        {
            var f_month = "";
            if (e.DateTime.Date.Month.ToString().Count() == 1)
            {
                f_month = "0" + e.DateTime.Date.Month.ToString();
            }
            else
            {
                f_month = e.DateTime.Date.Month.ToString();
            }
            var f_day = "";
            if (e.DateTime.Date.Day.ToString().Count() == 1)
            {
                f_day = "0" + e.DateTime.Date.Day.ToString();
            }
            else
            {
                f_day = e.DateTime.Date.Day.ToString();
            }
            // The earlier day's times are cleared, then loaded delivery entries are matched on
            // year, month and day only, ignoring time of day.
            time_dt.Clear();
            ListView_time.ItemsSource = null;
            var filter_time = date_collection_dt.Where(x => x.DeliveryDate1.Year == e.DateTime.Date.Year && x.DeliveryDate1.Month == e.DateTime.Date.Month && x.DeliveryDate1.Day == e.DateTime.Date.Day);
            // A day with no entry leaves date_lbl unchanged and shows a message; the calendar
            // still closes at the end.
            if (filter_time.Count() == 0)
            {
                var display = new no_internet("No pick up time is available for this date please choose another date");
                Navigation.PushPopupAsync(display);
            }
            else
            {
                // The time strings of every matching entry are flattened, in their received order,
                // into one list that is bound to ListView_time.
                List<string> time_dt1 = new List<string>();
                foreach (var V in filter_time)
                {
                    foreach (var t in V.DeliveryTime.Time)
                    {
                        time_dt1.Add(t);
                    }
                }
                ListView_time.ItemsSource = time_dt1;
                // A day with exactly one time whose first entry is marked default has that time
                // written straight into time_lbl.
                if (time_dt1.Count == 1 && filter_time.FirstOrDefault().DeliveryTime.isdefault == true)
                {
                    time_lbl.Text = time_dt1[0].ToString();
                }
                date_lbl.Text = e.DateTime.Date.Year.ToString() + "-" + f_month + "-" + f_day;
            }
            calender_delivery_grid.IsVisible = false;
        }
        /// <summary>
        /// Uses the same padding and matching as Cal_picker_DateClicked, but reads the native
        /// date_picker_delivery; it returns early on a day with no entry and never fills time_lbl
        /// itself.
        /// </summary>
        void Date_picker_delivery_DateSelected(System.Object sender, Xamarin.Forms.DateChangedEventArgs e)
        {
            var f_month = "";
            if (date_picker_delivery.Date.Month.ToString().Count() == 1)
            {
                f_month = "0" + date_picker_delivery.Date.Month.ToString();
            }
            else
            {
                f_month = date_picker_delivery.Date.Month.ToString();
            }
            var f_day = "";
            if (date_picker_delivery.Date.Day.ToString().Count() == 1)
            {
                f_day = "0" + date_picker_delivery.Date.Day.ToString();
            }
            else
            {
                f_day = date_picker_delivery.Date.Day.ToString();
            }
            time_dt.Clear();
            ListView_time.ItemsSource = null;
            var filter_time = date_collection_dt.Where(x => x.DeliveryDate1.Year == date_picker_delivery.Date.Year && x.DeliveryDate1.Month == date_picker_delivery.Date.Month && x.DeliveryDate1.Day == date_picker_delivery.Date.Day);
            if (filter_time.Count() == 0)
            {
                var display = new no_internet("No pick up time is available for this date please choose another date");
                Navigation.PushPopupAsync(display);
                return;
            }
            List<string> time_dt1 = new List<string>();
            foreach (var V in filter_time)
            {
                foreach (var t in V.DeliveryTime.Time)
                {
                    time_dt1.Add(t);
                }
            }
            ListView_time.ItemsSource = time_dt1;
            date_lbl.Text = date_picker_delivery.Date.Year.ToString() + "-" + f_month + "-" + f_day;
        }
        /// <summary>
        /// Only shows the overlay; its list was bound when a date was chosen.
        /// </summary>
        void time_picker_Tapped(object sender, EventArgs e)
        {
            time_list.IsVisible = true;
        }
        /// <summary>
        /// Row tap handler on each time row's Grid: it clears the previous row's tint through
        /// old_time_stack, tints this row, keeps it for the next tap and for time_done_Tapped, and
        /// selects the row's bound time string.
        /// </summary>
        void time_ListView_ItemSelected(System.Object sender, System.EventArgs e)
        {
            old_time_stack.BackgroundColor = Color.Transparent;
            var b = (Grid)sender;
            b.BackgroundColor = Color.FromHex("#E3D6D0");
            old_time_stack = b;
            ListView_time.SelectedItem = b.BindingContext;
        }
        void time_done_Tapped(object sender, EventArgs e)
        {
            try
            {
                // SelectedItem is the string set by the row tap; if no row was tapped, ToString on
                // null throws, the catch only logs, and the list stays open.
                var SelectedItem = ListView_time.SelectedItem;
                time_lbl.Text = SelectedItem.ToString();
                time_list.IsVisible = false;
                ListView_time.SelectedItem = null;
                old_time_stack.BackgroundColor = Color.Transparent;
            }
            catch (Exception ex)
            {
                #region..............Exception Log...................
                _ = Task.Run(async () => await AnalyticsService.Report(ex, "time_done_Tapped", 1670, @"C:\00_Projects\BELVEVO Mobile Project\SELLEREL\SELLEREL\Shipping_details.xaml.cs"));//Line number here
                #endregion
            }
        }
        void shipping_method_picker_Tapped(object sender, EventArgs e)
        {
            shipping_method_list.IsVisible = true;
        }
        /// <summary>
        /// Same highlight pattern as the time rows; here each row's BindingContext is the
        /// ShippingCollection that shipping_method_done_Tapped casts.
        /// </summary>
        void shipping_method_ListView_ItemSelected(System.Object sender, System.EventArgs e)
        {
            old_shipping_method_stack.BackgroundColor = Color.Transparent;
            var b = (Grid)sender;
            b.BackgroundColor = Color.FromHex("#E3D6D0");
            old_shipping_method_stack = b;
            ListView_shipping_method.SelectedItem = b.BindingContext;
        }
        /// <summary>
        /// The loading popup is pushed before the selection is checked, and all popups are popped
        /// at the end, so with nothing selected the method only shows and removes the loading
        /// popup.
        /// </summary>
        async void shipping_method_done_Tapped(object sender, System.EventArgs e)
        {
            LoadingPopupPage p = new LoadingPopupPage(03);
            await Navigation.PushPopupAsync(p);
            var sm = (ShippingCollection)ListView_shipping_method.SelectedItem;
            if (ListView_shipping_method.SelectedItem != null)
            {
                try
                {
                    var current = CrossConnectivity.Current;
                    if (current.IsConnected)
                    {
                        // Sends the chosen method's id and name; only "error" counts as failure.
                        // Otherwise prices reload and the label and condition text switch to the
                        // chosen method.
                        if (await set_remove_Shipping_method(sm.Id, sm.Name) == "error")
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }
                            var display = new no_internet("Something went wrong");
                            await Navigation.PushPopupAsync(display);
                        }
                        else
                        {
                            await get_latest_price();
                            shipping_method_lbl.Text = sm.Name.ToString();
                            shipping_method_condition_lbl.Text = sm.DescriptionFromWebsiteSetting;
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }
                        }
                    }
                    else
                    {
                        var display = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(display);
                    }
                    // The list closes and the selection and highlight reset on both the connected
                    // and the offline path.
                    shipping_method_list.IsVisible = false;
                    ListView_shipping_method.SelectedItem = null;
                    old_shipping_method_stack.BackgroundColor = Color.Transparent;
                }
                catch (Exception ex)
                {
                    // The catch resets the list first, so it is closed before the notice, the page
                    // rebuild or the error message.
                    shipping_method_list.IsVisible = false;
                    ListView_shipping_method.SelectedItem = null;
                    old_shipping_method_stack.BackgroundColor = Color.Transparent;
                    #region..............Exception Log...................
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    _ = Task.Run(async () => await AnalyticsService.Report(ex, "shipping_method_done_Tapped", 1740, @"C:\00_Projects\BELVEVO Mobile Project\SELLEREL\SELLEREL\Shipping_details.xaml.cs"));//Line number here
                    // Same cancelled-request handling as country_done_tap: a four-second notice,
                    // then showUIAsync rebuilds the page.
                    if (ex.ToString().Contains("TaskCanceledException"))
                    {
                        shipping_method_list.IsVisible = false;
                        var display = new refresh("Your shopping bag is updated");
                        await Navigation.PushPopupAsync(display);
                        await Task.Delay(4000);
                        await Navigation.RemovePopupPageAsync(display);
                        await showUIAsync();
                    }
                    else
                    {
                        shipping_method_list.IsVisible = false;
                        var display = new no_internet("Something went wrong");
                        await Navigation.PushPopupAsync(display);
                    }
                    #endregion
                }
            }
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await Navigation.PopAllPopupAsync();
            }
        }
        /// <summary>
        /// Unlike select_date_Tapped there is no empty check: with no self-collection dates the
        /// calendar opens with nothing marked.
        /// </summary>
        void self_coll_date_Tapped(object sender, EventArgs e)
        {
            ObservableCollection<DateTime> my_dates = new ObservableCollection<DateTime>();
            foreach (var data in self_coll_date_dt)
            {
                my_dates.Add(data.DeliveryDate1);
            }
            foreach (var date in my_dates)
            {
                // Dates are converted with the same day-month-year parsing as the delivery
                // calendar and added to avai_date_self_coll.
                avai_date_self_coll.Add(new XamForms.Controls.SpecialDate(Convert.ToDateTime(Convert.ToInt32(date.Day) + "-" + App.getMonthName(date.Month.ToString()) + "-" + Convert.ToInt32(date.Year)))
                { Selectable = true });
            }
            cal_picker_selfcoll.SpecialDates = avai_date_self_coll;
            calender_selfcoll_grid.IsVisible = true;
        }
    }
}
