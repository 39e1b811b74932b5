/*
 * Lets a signed-in member edit their profile, contact preferences and billing address, then saves
 * them through IAPIService. The constructor fills the fields from the member data and sets up five
 * pop-up lists: title, country, day, month and year. Each list is opened by a tap handler and
 * highlighted by a row handler that sets its SelectedItem, and its DONE handler copies the chosen
 * row onto a label. save_tap_billing checks the labels against their placeholder text and checks
 * connectivity, then calls edit_info and edit_billing_addrerss in that order, each of which must
 * reply "success". State shared across handlers is dt_country, used for country codes, and
 * selected_month, set by month_done_tap and read by edit_info.
 */
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Messaging;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using SELLEREL.model.api_cls;
using SELLEREL.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    public partial class account_edit : ContentPage
    {
        /// <summary>
        /// Set once in the constructor; load_country reads the country list through it, and
        /// edit_info and edit_billing_addrerss send their requests through it.
        /// </summary>
        IAPIService service { get; }
        /// <summary>
        /// Empty until load_country replaces it with the service's list, with names uppercased.
        /// edit_info and edit_billing_addrerss look up the chosen country's codes here, so it stays
        /// empty if loading failed.
        /// </summary>
        ObservableCollection<get_country_cls> dt_country = new ObservableCollection<get_country_cls>();
        // Month names, January first: the month list shows them and save_tap_billing finds the chosen one here.
        List<string> month_listitem = CultureInfo.InvariantCulture.DateTimeFormat.MonthNames.Take(12).ToList();
        // The chosen month's number (1 to 12), set by month_done_tap.
        string selected_month;
        /// <summary>
        /// The row last highlighted in each pop-up list, so the next tap in that list can clear its
        /// colour. Each starts as a detached Grid, so the first tap has something harmless to
        /// reset.
        /// </summary>
        Grid old_title_stack = new Grid();
        Grid old_country_stack = new Grid();
        Grid old_day_stack = new Grid();
        Grid old_month_stack = new Grid();
        Grid old_year_stack = new Grid();

        /// <summary>
        /// Opens with the member's profile and billing address (from My_account_sign_in) filled in.
        /// </summary>
        public account_edit(ObservableCollection<member_info.RootObject> personal_dt)
        {
            InitializeComponent();
            service = new APIService();
            // Not awaited: the country list fills in when the service answers.
            load_country();
            // If the collection holds several members, each one overwrites the fields and the last
            // one wins; an empty collection leaves the fields as the page defines them.
            foreach (var member in personal_dt)
            {
                p_type_lbl.Text = member.Title;
                p_fname.Text = member.FirstName;
                p_lname.Text = member.LastName;
                p_phone_code.Text = member.CRMCountryCode;
                p_mobile_no.Text = member.MobilePhone;
                b_Countrylbl.Text = member.Country;
                b1_postal_code.Text = member.ZipCode;
                b1_addr_line1.Text = member.Address1;
                b1_addr_line2.Text = member.Address2;
                b1_city.Text = member.City;
                b1_state.Text = member.State;
            }
            // These three titles are the only choices; type_done_tap copies the chosen txt onto
            // p_type_lbl.
            ListView1.ItemsSource = new List<model.type_list_cls> { new model.type_list_cls { txt = "Mr" }, new model.type_list_cls { txt = "Mrs" }, new model.type_list_cls { txt = "Ms" } };
            // Days run from 1 to 31 for every month; impossible dates such as 31 April are caught
            // later by validateDate.
            ListView_day.ItemsSource = Enumerable.Range(1, 31).Select(d => d.ToString()).ToList();
            ListView_month.ItemsSource = month_listitem;
            // Newest year first: if the current year is Y, this lists Y down to Y-100, which is
            // 101 entries.
            ListView_year.ItemsSource = Enumerable.Range(DateTime.Now.Year - 100, 101).Reverse().Select(y => y.ToString()).ToList();
            load_item_templates();
            ListView_year.ItemTemplate = CreateYearItemTemplate();
        }

        async void load_country()
        {
            try
            {
                // Replaces the empty collection, so country lookups in edit_info only see the
                // loaded countries after this await completes.
                dt_country = await service.getAllCountry();
                foreach (var v in dt_country)
                {
                    // Names are uppercased in place. The label comparisons in edit_info and
                    // edit_billing_addrerss lowercase both sides, so a member country stored in
                    // any case still matches.
                    v.CountryName = v.CountryName.ToUpper();
                }
                ListView.ItemsSource = dt_country;
            }
            catch (Exception ex)
            {
                // Reported without waiting. The page stays usable, but the country list and
                // dt_country remain empty.
                _ = Task.Run(() => AnalyticsService.Report(ex));
                await Navigation.PushPopupAsync(new no_internet("Something went wrong"));
            }
        }

        /// <summary>
        /// Each of these five handlers only shows its list overlay; nothing is chosen until the
        /// matching DONE handler runs.
        /// </summary>
        private void type_tap(object sender, EventArgs e)
        {
            type_list.IsVisible = true;
        }

        private void country_show_tap(object sender, EventArgs e)
        {
            country_list.IsVisible = true;
        }

        private void day_tap(object sender, EventArgs e)
        {
            day_list_stack.IsVisible = true;
        }

        private void month_tap(object sender, EventArgs e)
        {
            month_list_stack.IsVisible = true;
        }

        private void year_tap(object sender, EventArgs e)
        {
            year_list_stack.IsVisible = true;
        }

        /// <summary>
        /// DONE of each list shows the row chosen in it (if any) on its label and closes the list.
        /// </summary>
        private void type_done_tap(object sender, EventArgs e)
        {
            // With no highlighted row, DONE just closes the list and the label keeps its previous
            // text.
            if (ListView1.SelectedItem != null)
            {
                p_type_lbl.Text = ((model.type_list_cls)ListView1.SelectedItem).txt;
            }
            type_list.IsVisible = false;
        }

        private void country_done_tap(object sender, EventArgs e)
        {
            if (ListView.SelectedItem != null)
            {
                b_Countrylbl.Text = ((get_country_cls)ListView.SelectedItem).CountryName;
            }
            country_list.IsVisible = false;
        }

        private void day_done_tap(object sender, EventArgs e)
        {
            if (ListView_day.SelectedItem != null)
            {
                day_pick.Text = (string)ListView_day.SelectedItem;
            }
            day_list_stack.IsVisible = false;
        }

        private void month_done_tap(object sender, EventArgs e)
        {
            if (ListView_month.SelectedItem != null)
            {
                month_pick.Text = (string)ListView_month.SelectedItem;
                // Stores the month as a number string: "March" has index 2, so selected_month
                // becomes "3". edit_info builds the birth date from it.
                selected_month = (month_listitem.IndexOf(month_pick.Text) + 1).ToString();
            }
            month_list_stack.IsVisible = false;
        }

        private void year_done_tap(object sender, EventArgs e)
        {
            if (ListView_year.SelectedItem != null)
            {
                year_pick.Text = (string)ListView_year.SelectedItem;
            }
            year_list_stack.IsVisible = false;
        }

        /// <summary>
        /// Ticks or unticks the tapped check box: "checkbox2.png" is unticked, "checkbox1.png" ticked.
        /// </summary>
        private void check_box_tap(object sender, EventArgs e)
        {
            var check_box = (Image)sender;
            // Any source other than checkbox2.png flips to checkbox2.png; edit_info reads the same
            // rule when sending preferences.
            check_box.Source = (string)(check_box.Source as FileImageSource) == "checkbox2.png" ? "checkbox1.png" : "checkbox2.png";
        }

        /// <summary>
        /// Checks every field and collects one message per failed field rather than stopping at the
        /// first. It then either shows all the messages in account_edit_error_popup or saves the
        /// profile and the billing address in turn. The loading popup stays up until one of these
        /// outcomes replaces it.
        /// </summary>
        private async void save_tap_billing(object sender, EventArgs e)
        {
            // Shown before any work. The success path removes it directly, and every other path
            // pops all popups before showing its message.
            LoadingPopupPage pop_pre = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(pop_pre);
            try
            {
                // A null message means the field passed. All thirteen are handed to
                // account_edit_error_popup in this order.
                string vs_type_err = null;
                string vs_first_name_err = null;
                string vs_last_name_err = null;
                string vs_citycode_err = null;
                string vs_contno_err = null;
                string vs_day_err = null;
                string vs_month_err = null;
                string vs_year_err = null;
                string vs_country_err = null;
                string vs_postal_code_err = null;
                string vs_addr1_err = null;
                string vs_city_err = null;
                string vs_state_err = null;

                // Title and country are labels, so an unset one is recognised by its placeholder
                // text rather than by being empty.
                if (p_type_lbl.Text == "TITLE*")
                {
                    vs_type_err = "Please fill in Title";
                }
                else
                {
                    p_type_lbl.Text.Trim();
                }
                // Text boxes count as empty only when null or ""; text made only of spaces passes.
                if (p_fname.Text == "" || p_fname.Text == null)
                {
                    vs_first_name_err = "Please fill in First Name";
                }
                else
                {
                    p_fname.Text.Trim();
                }
                if (p_lname.Text == "" || p_lname.Text == null)
                {
                    vs_last_name_err = "Please fill in Last Name";
                }
                else
                {
                    p_lname.Text.Trim();
                }
                if (p_phone_code.Text == "" || p_phone_code.Text == null)
                {
                    vs_citycode_err = "Please fill in Country Code";
                }
                else
                {
                    p_phone_code.Text.Trim();
                }
                if (p_mobile_no.Text == "" || p_mobile_no.Text == null)
                {
                    vs_contno_err = "Please fill in Mobile Number";
                }
                else
                {
                    p_mobile_no.Text.Trim();
                }
                // These three checks make the birth date all-or-nothing. A part still showing its
                // placeholder (a label containing "day", "month" or "year") is an error only if
                // another part was chosen. Example: with day 15 and year 1990 chosen and the month
                // unset, only the month error is set. With all three unset, there is no error and
                // no DOB is sent.
                if (day_pick.Text.ToString().ToLower().Contains("day") && (!month_pick.Text.ToString().ToLower().Contains("month") || !year_pick.Text.ToString().ToLower().Contains("year")))
                {
                    vs_day_err = "Please fill in Day of Birth";
                }
                else
                {
                    day_pick.Text.Trim();
                }
                if ((!day_pick.Text.ToString().ToLower().Contains("day") || !year_pick.Text.ToString().ToLower().Contains("year")) && month_pick.Text.ToString().ToLower().Contains("month"))
                {
                    vs_month_err = "Please fill in Month of Birth";
                }
                else
                {
                    month_pick.Text.Trim();
                }
                if (
                (!day_pick.Text.ToString().ToLower().Contains("day") && year_pick.Text.ToString().ToLower().Contains("year"))
                || (!month_pick.Text.ToString().ToLower().Contains("month") && year_pick.Text.ToString().ToLower().Contains("year"))
                )
                {
                    vs_year_err = "Please fill in Year of Birth";
                }
                // Only when all three parts are chosen is the date itself checked.
                if (
                    (!day_pick.Text.ToString().ToLower().Contains("day") && !month_pick.Text.ToString().ToLower().Contains("month") && !year_pick.Text.ToString().ToLower().Contains("year"))
                )
                {
                    // This local name hides the selected_month field and holds the month name
                    // found in month_listitem by the label text. The 1900 date string only turns
                    // that name into a month number, e.g. "February" gives 2.
                    string selected_month = month_listitem.FirstOrDefault(a => a.Contains(month_pick.Text.ToString().Trim()));
                    DateTime selected_birth = Convert.ToDateTime("1900" + "-" + selected_month + "-" + "01", CultureInfo.InvariantCulture);

                    // Day 31 with April, or 29 February 2023, makes validateDate return false; the
                    // message goes into the day slot.
                    if (!validateDate(Convert.ToInt32(year_pick.Text.ToString().Trim()), selected_birth.Month, Convert.ToInt32(day_pick.Text.ToString().Trim())))
                    {
                        vs_day_err = "Please fill in valid Date of Birth";
                    }
                }
                if (b_Countrylbl.Text == "COUNTRY OF RESIDENCE*")
                {
                    vs_country_err = "Please Select Country of Residence";
                }
                else
                {
                    b_Countrylbl.Text.Trim();
                }
                if (b1_postal_code.Text == "" || b1_postal_code.Text == null)
                {
                    vs_postal_code_err = "Please fill in Postal Code";
                }
                else
                {
                    b1_postal_code.Text.Trim();
                }
                if (b1_addr_line1.Text == "" || b1_addr_line1.Text == null)
                {
                    vs_addr1_err = "Please fill in Address Line 1";
                }
                else
                {
                    b1_addr_line1.Text.Trim();
                }
                if (b1_city.Text == "" || b1_city.Text == null)
                {
                    vs_city_err = "Please fill in City";
                }
                else
                {
                    b1_city.Text.Trim();
                }

                if (vs_type_err == null && vs_last_name_err == null && vs_first_name_err == null && vs_citycode_err == null && vs_contno_err == null && vs_day_err == null && vs_month_err == null && vs_year_err == null && vs_country_err == null && vs_postal_code_err == null && vs_addr1_err == null && vs_city_err == null && vs_state_err == null)
                {
                    string get_network_stat;
                    // Checked only after validation passes, so an offline user still sees field
                    // errors first.
                    if (CrossConnectivity.Current.IsConnected == true)
                    {
                        get_network_stat = "Connected";
                    }
                    else
                    {
                        get_network_stat = "No Connection";
                    }
                    if (get_network_stat == "Connected")
                    {
                        // The profile is saved first, and the billing address only if that reply
                        // is exactly "success". A billing failure therefore leaves the profile
                        // change already sent.
                        string re_data = await edit_info();
                        if (re_data == "success")
                        {
                            string re_data_billing = await edit_billing_addrerss();
                            if (re_data_billing == "success")
                            {

                                try
                                {
                                    // The loading popup is removed before navigating. A failure
                                    // here is only reported, so navigation still happens.
                                    await Navigation.RemovePopupPageAsync(pop_pre, true);
                                }
                                catch (Exception ex)
                                {
                                    _ = Task.Run(() => AnalyticsService.Report(ex));
                                }

                                // Pushes a fresh account page, then removes this one so Back does
                                // not return to the edit form.
                                await Navigation.PushAsync(new My_account_sign_in());
                                try
                                {
                                    Navigation.RemovePage(this);
                                }
                                catch (Exception ex)
                                {
                                    _ = Task.Run(() => AnalyticsService.Report(ex));
                                }
                            }
                            else
                            {
                                // Closes every popup, the loading one included, before showing the
                                // message.
                                if (PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Navigation.PopAllPopupAsync(true);
                                }
                                no_internet pop_add = new no_internet("Something went wrong");
                                await Navigation.PushPopupAsync(pop_add, true);
                            }
                        }
                        else
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                            no_internet pop_add = new no_internet("Something went wrong");
                            await Navigation.PushPopupAsync(pop_add, true);
                        }
                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                        no_internet pop_add = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(pop_add, true);
                    }
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }
                    // All messages go together, so the user sees every failed field at once.
                    account_edit_error_popup new_pageap = new account_edit_error_popup(vs_type_err, vs_first_name_err, vs_last_name_err, vs_citycode_err, vs_contno_err, vs_day_err, vs_month_err, vs_year_err, vs_country_err, vs_postal_code_err, vs_addr1_err, vs_city_err, vs_state_err);
                    await Navigation.PushPopupAsync(new_pageap, true);
                }
            }
            catch (Exception ex)
            {
                // Any exception during checking or saving ends here with the generic message. One
                // example is a country label that matches no entry in dt_country.
                _ = Task.Run(() => AnalyticsService.Report(ex));
                System.Diagnostics.Debug.WriteLine(ex.ToString());
                if (PopupNavigation.Instance.PopupStack.Any())
                { await Navigation.PopAllPopupAsync(true); }
                no_internet pop_add = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(pop_add, true);
            }
        }
        /// <summary>
        /// Lets the DateTime constructor judge the date. It throws ArgumentOutOfRangeException for
        /// a month outside 1 to 12 or a day past the month's length, so (2023, 2, 29) gives false
        /// and (2024, 2, 29) gives true.
        /// </summary>
        public bool validateDate(int year, int month, int day)
        {
            try
            {
                DateTime date = new DateTime(year, month, day);
                return true;
            }
            catch (ArgumentOutOfRangeException) { return false; }
        }
        /// <summary>
        /// Builds the profile request from the page's labels, entries and check boxes, and returns
        /// the service's reply string; save_tap_billing treats only "success" as done.
        /// </summary>
        public async Task<string> edit_info()
        {
            edit_personal_info edit_info = new edit_personal_info();
            edit_info.Title = p_type_lbl.Text.Trim();
            edit_info.FirstName = p_fname.Text.Trim();
            edit_info.LastName = p_lname.Text.Trim();

            string selected_day = string.Empty;
            // Unset parts get defaults: day 1 from DateTime.MinValue, month 1 written into the
            // selected_month field, and year "1900".
            if (day_pick.Text.ToString().ToLower().Contains("day"))
            {
                selected_day = DateTime.MinValue.Day.ToString();
            }
            else
            {
                selected_day = day_pick.Text;
            }
            if (month_pick.Text.ToString().ToLower().Contains("month"))
            {
                selected_month = DateTime.MinValue.Month.ToString();
            }
            string selected_year = "";
            if (year_pick.Text.ToString().ToLower().Contains("year"))
            {
                selected_year = "1900";
            }
            else
            {
                selected_year = year_pick.Text;
            }

            // Year 1900 marks no birth date, so DOB is left unset. Otherwise, e.g. year 1990,
            // month "3" and day "7" parse to 1990-03-07, and DOB becomes "1990-03-07
            // T00:00:00+08:00".
            if (selected_year != "1900")
            {
                DateTime selected_birth = Convert.ToDateTime(selected_year + "-" + selected_month + "-" + selected_day, CultureInfo.InvariantCulture);
                selected_birth = selected_birth.Date;
                string dateFormat = selected_birth.ToString("yyyy-MM-dd");
                edit_info.DOB = dateFormat + " T00:00:00+08:00";
            }

            edit_info.Country = b_Countrylbl.Text.Trim();
            // Matched case-insensitively against the loaded countries. FirstOrDefault gives null
            // when none matches, and reading CountryPrefix then throws into save_tap_billing's
            // catch.
            edit_info.NationalityCode = dt_country.Where(x => x.CountryName.ToLower() == b_Countrylbl.Text.ToLower()).ToList().FirstOrDefault().CountryPrefix;
            edit_info.NickName = " ";
            // Exactly one phone, typed MOBILE, built from the country code and mobile number
            // entries.
            List<Phones> phones_items = new List<Phones>();
            Phones phones_item = new Phones();
            phones_item.CountryCode = p_phone_code.Text.Trim();
            phones_item.Number = p_mobile_no.Text.Trim();
            phones_item.Type = "MOBILE";
            phones_items.Add(phones_item);
            edit_info.Phones = phones_items;

            List<ContactPreferences> ContactPreferences_items = new List<ContactPreferences>();

            ContactPreferences ContactPreferences_item = new ContactPreferences();
            bool email_pref;
            bool sms_pref;
            bool phone_pref;
            // Same rule as check_box_tap: only checkbox2.png means unticked, so any other source
            // sends Y.
            if ((string)(check_box_img_email.Source as FileImageSource) == "checkbox2.png") { email_pref = false; } else { email_pref = true; }
            if ((string)(check_box_img_sms.Source as FileImageSource) == "checkbox2.png") { sms_pref = false; } else { sms_pref = true; }
            if ((string)(check_box_img_phone.Source as FileImageSource) == "checkbox2.png") { phone_pref = false; } else { phone_pref = true; }

            // The three preferences always go in the order EMAIL, SMS, CALL, each Y or N; the
            // phone check box maps to CALL.
            ContactPreferences_item.Code = "EMAIL";
            if (email_pref) { ContactPreferences_item.Value = "Y"; } else { ContactPreferences_item.Value = "N"; }
            ContactPreferences_items.Add(ContactPreferences_item);
            ContactPreferences ContactPreferences_item2 = new ContactPreferences();
            ContactPreferences_item2.Code = "SMS";
            if (sms_pref) { ContactPreferences_item2.Value = "Y"; } else { ContactPreferences_item2.Value = "N"; }
            ContactPreferences_items.Add(ContactPreferences_item2);
            ContactPreferences ContactPreferences_item3 = new ContactPreferences();
            ContactPreferences_item3.Code = "CALL";
            if (phone_pref) { ContactPreferences_item3.Value = "Y"; } else { ContactPreferences_item3.Value = "N"; }
            ContactPreferences_items.Add(ContactPreferences_item3);
            edit_info.ContactPreferences = ContactPreferences_items;
            string re_data = await service.updateProfile(edit_info);
            return re_data;
        }
        /// <summary>
        /// Builds the billing request and returns the service's reply string. The country is sent
        /// as CountryCode2 of the dt_country entry found the same case-insensitive way as in
        /// edit_info.
        /// </summary>
        public async Task<string> edit_billing_addrerss()
        {
            edit_billing_cls edit_billing = new edit_billing_cls();
            edit_billing.Address1 = b1_addr_line1.Text.Trim();
            edit_billing.Address2 = b1_addr_line2.Text.Trim();
            edit_billing.State = b1_state.Text.Trim();
            edit_billing.City = b1_city.Text.Trim();
            edit_billing.PostalCode = b1_postal_code.Text.Trim();
            edit_billing.CountryCode = dt_country.Where(x => x.CountryName.ToLower() == b_Countrylbl.Text.ToLower()).ToList().FirstOrDefault().CountryCode2;
            string re_data = await service.edit_billing_address(edit_billing);
            return re_data;
        }
        /// <summary>
        /// Each row handler below clears the previous highlight in its list, highlights the tapped
        /// row Grid and sets the list's SelectedItem to the row's data item. The matching DONE
        /// handler then reads that item.
        /// </summary>
        private void title_item_tapped(object sender, EventArgs e)
        {
            ((Grid)old_title_stack).BackgroundColor = Color.Transparent;
            Grid grid = (Grid)sender;
            grid.BackgroundColor = Color.FromHex("#E3D6D0");
            old_title_stack = grid;
            // The row data here is a type_list_cls, which type_done_tap casts to read txt.
            ListView1.SelectedItem = grid.BindingContext;
        }

        private void country_ListView_ItemSelected(object sender, EventArgs e)

        {
            ((Grid)old_country_stack).BackgroundColor = Color.Transparent;
            Grid item = (Grid)sender;

            item.BackgroundColor = Color.FromHex("#E3D6D0");
            old_country_stack = item;
            // The row data here is a get_country_cls from dt_country, which country_done_tap casts
            // to read CountryName.
            ListView.SelectedItem = item.BindingContext;


        }
        private void day_ListView_ItemSelected(object sender, EventArgs e)
        {
            ((Grid)old_day_stack).BackgroundColor = Color.Transparent;
            Grid item = (Grid)sender;

            item.BackgroundColor = Color.FromHex("#E3D6D0");
            old_day_stack = item;
            // Days are strings, so day_done_tap casts the selection straight to label text.
            ListView_day.SelectedItem = item.BindingContext;
        }

        private void month_ListView_ItemSelected(object sender, EventArgs e)
        {
            ((Grid)old_month_stack).BackgroundColor = Color.Transparent;
            Grid item = (Grid)sender;

            item.BackgroundColor = Color.FromHex("#E3D6D0");
            old_month_stack = item;
            // Month names are strings; month_done_tap copies the chosen one and turns it into its
            // number.
            ListView_month.SelectedItem = item.BindingContext;
        }

        private void year_ListView_ItemSelected(object sender, EventArgs e)
        {
            ((Grid)old_year_stack).BackgroundColor = Color.Transparent;
            Grid item = (Grid)sender;

            item.BackgroundColor = Color.FromHex("#E3D6D0");
            old_year_stack = item;
            // The data item is one of the constructor's year strings, which year_done_tap copies
            // onto year_pick.
            ListView_year.SelectedItem = item.BindingContext;
        }
    }
}
