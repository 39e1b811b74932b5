/*
 * Runs a one-step sign-up page where picker lists fill labels and submit checks every field before
 * sending the account to the registration service. Each picker is an overlay list: its tap handler
 * opens it, its item handler highlights a row and sets SelectedItem, and its done handler copies
 * that item to a label, so submit reads choices from label text. load_country keeps the service's
 * countries in dt_country, which submit searches by the country label to get codes. submit rejects
 * a bad password alone, shows every other error in one popup, or else builds a RootObject and
 * reports the reply.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using SELLEREL.interface_dependancy;
using SELLEREL.model.api_cls;
using SELLEREL.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static SELLEREL.model.api_cls.register_user_cls;

namespace SELLEREL
{
	public partial class registration_one_step : ContentPage
	{
        /// <summary>
        /// Set once in the constructor before load_country runs; both load_country and createuser
        /// call it.
        /// </summary>
        IAPIService service { get; }
        /// <summary>
        /// Starts empty and is replaced by the service's list; submit looks up the chosen country
        /// here, so it has to be filled before a country can be matched.
        /// </summary>
        ObservableCollection<get_country_cls> dt_country = new ObservableCollection<get_country_cls>();
        // Month names, January first: the month list shows them and submit finds the chosen one here.
        List<string> month_listitem = CultureInfo.InvariantCulture.DateTimeFormat.MonthNames.Take(12).ToList();
        // The chosen month's number (1 to 12), set by month_done_tap.
        string selected_month;
        /// <summary>
        /// Row last highlighted in each picker list. They start as throwaway Grids so the first
        /// item tap has something to reset to transparent.
        /// </summary>
        Grid old_title_stack = new Grid();
        Grid old_country_stack = new Grid();
        Grid old_day_stack = new Grid();
        Grid old_month_stack = new Grid();
        Grid old_year_stack = new Grid();

        public registration_one_step()
        {
            InitializeComponent();
            service = new APIService();
            // Not awaited: the country list fills in when the service answers.
            load_country();
            // The title label later gets one of these txt values, and submit treats its unchanged
            // "TITLE*" text as no title chosen.
            ListView1.ItemsSource = new List<model.type_list_cls> { new model.type_list_cls { txt = "Mr" }, new model.type_list_cls { txt = "Mrs" }, new model.type_list_cls { txt = "Ms" } };
            // Days 1 to 31 for every month; an impossible day such as 31 with February is caught
            // later by validateDate.
            ListView_day.ItemsSource = Enumerable.Range(1, 31).Select(d => d.ToString()).ToList();
            ListView_month.ItemsSource = month_listitem;
            // The last 101 years, newest first: the range starts 100 years before the current year
            // and ends at it.
            ListView_year.ItemsSource = Enumerable.Range(DateTime.Now.Year - 100, 101).Reverse().Select(y => y.ToString()).ToList();
            SetListItemTemplates();
            ListView_year.ItemTemplate = CreateYearItemTemplate();
        }

        /// <summary>
        /// Fetches the countries and shows them in the country list. Being async void, its errors
        /// cannot reach the caller, so the catch reports them and shows a popup instead.
        /// </summary>
        async void load_country()
        {
            try
            {
                dt_country = await service.getAllCountry();
                foreach (var v in dt_country)
                {
                    // Upper-casing here is what the country label shows after a pick; submit
                    // compares names lower-cased, so the match still holds.
                    v.CountryName = v.CountryName.ToUpper();
                }
                ListView.ItemsSource = dt_country;
            }
            catch (Exception ex)
            {
                // Reporting runs on a background task and is not awaited, so the popup shows
                // without waiting for it.
                _ = Task.Run(() => AnalyticsService.Report(ex));
                await Navigation.PushPopupAsync(new no_internet("Something went wrong"));
            }
        }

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
            // Nothing chosen leaves the label's earlier text, so the list can be closed with DONE
            // without changing the title.
            if (ListView1.SelectedItem != null)
            {
                type_lbl.Text = ((model.type_list_cls)ListView1.SelectedItem).txt;
            }
            type_list.IsVisible = false;
        }

        private void country_done_tap(object sender, EventArgs e)
        {
            if (ListView.SelectedItem != null)
            {
                Countrylbl.Text = ((get_country_cls)ListView.SelectedItem).CountryName;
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
                // Stores the month number as text, found by position in month_listitem: "March" is
                // at index 2, so selected_month becomes "3".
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
            // The sender is the check box Image itself, so one handler serves every box on the
            // page.
            var check_box = (Image)sender;
            check_box.Source = (string)(check_box.Source as FileImageSource) == "checkbox2.png" ? "checkbox1.png" : "checkbox2.png";
        }

        /// <summary>
        /// Checks the form and, if it passes and a connection exists, sends the new account. The
        /// loading popup pushed first stays until a path ends: every exit pops all popups before
        /// showing its own message, or the success panel.
        /// </summary>
        private async void submit(object sender, EventArgs e)
        {
            LoadingPopupPage loadingpopuppage = new LoadingPopupPage(3.0);
            await Navigation.PushPopupAsync(loadingpopuppage, true);
            try
            {
                string title_err = null;
                string first_name_err = null;
                string last_err = null;
                string email_err = null;
                string pwd_err = null;
                string pwd_cnf_err = null;
                string pwd_not_match_err = null;
                string country_err = null;
                string postal_err = null;
                string addr1_err = null;
                string city_err = null;
                string citycode_err = null;
                string mobile_err = null;
                string day_err = null;
                string month_err = null;
                string year_err = null;
                string is_agree_err = null;

                // Password rules are checked first and each failure stops submit with its own
                // popup, before the other fields are looked at. For example "abcdef" is long
                // enough but has no digit, so it fails the third check.
                if (pwd_txt.Text == null || pwd_txt.Text == "")
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    no_internet no_internet_page = new no_internet("Please fill in Password");
                    await Navigation.PushPopupAsync(no_internet_page, true);
                    return;
                }
                else if (pwd_txt.Text.Length < 6)
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    no_internet no_internet_page = new no_internet("Password should be more than 6 characters");
                    await Navigation.PushPopupAsync(no_internet_page, true);
                    return;
                }
                else if (!pwd_txt.Text.Any(c => Char.IsLetter(c)) || !pwd_txt.Text.Any(c => Char.IsDigit(c)))
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    no_internet no_internet_page = new no_internet("Password should contain Alphabets and Numbers");
                    await Navigation.PushPopupAsync(no_internet_page, true);
                    return;
                }
                // From here each check only records a message; the checks all run, so one error
                // popup can list every problem at once.
                if (type_lbl.Text == "TITLE*")
                {
                    title_err = "Please fill in Title";
                }
                if (First_name_txt.Text == "" || First_name_txt.Text == null)
                {
                    first_name_err = "Please fill in First Name";
                }
                if (Last_name_txt.Text == "" || Last_name_txt.Text == null)
                {
                    last_err = "Please fill in Last Name";
                }
                if (email_txt.Text == "" || email_txt.Text == null)
                {
                    email_err = "Please fill in Email Address";
                }
                else if (App.validate("email", email_txt.Text) != "success")
                {
                    email_err = "Please enter a valid Email Address";
                }
                
                
                // Only reached when a password was entered, since an empty one returned above; a
                // blank confirm box also fails the match check below.
                if (pwd_txt.Text == "" || pwd_txt.Text == null)
                {
                    pwd_err = "Please fill in Password";
                }
                if (pwd_cnf_txt.Text == "" || pwd_cnf_txt.Text == null)
                {
                    pwd_cnf_err = "Please fill in Confirm Password";
                }
                if (pwd_txt.Text != pwd_cnf_txt.Text)
                {
                    pwd_not_match_err = "Confirm password and password is not matching";
                }
                // The country label keeps this starting text until country_done_tap replaces it
                // with a chosen name.
                if (Countrylbl.Text == "COUNTRY OF RESIDENCE*")
                {
                    country_err = "Please Select Country of Residence";
                }
                if (b_postal_code.Text == "" || b_postal_code.Text == null)
                {
                    postal_err = "Please fill in Postal Code";
                }
                if (addr_line1.Text == "" || addr_line1.Text == null)
                {
                    addr1_err = "Please fill in Address Line 1";
                }
                if (cty.Text == "" || cty.Text == null)
                {
                    city_err = "Please fill in City";
                }
                if (cty_code.Text == "" || cty_code.Text == null)
                {
                    citycode_err = "Please fill in CTY Code";
                }
                if (contact_no.Text == "" || contact_no.Text == null)
                {
                    mobile_err = "Please fill in Mobile Number";
                }


                // A date label still holding its starting text, which contains "day", "month" or
                // "year", counts as not picked; picked values are digits or month names, which
                // contain none of these words. A missing day is an error only when month or year
                // was picked.
                if (day_pick.Text.ToString().ToLower().Contains("day"))
                {
                    if (!month_pick.Text.ToString().ToLower().Contains("month") || !year_pick.Text.ToString().ToLower().Contains("year"))
                    {
                        day_err= "Please fill in Day of Birth";
                    }
                }
                // A missing month is an error only when day or year was picked. Together with the
                // checks above and below, the date of birth is all-or-nothing: none picked passes,
                // some picked flags each missing part.
                if (!day_pick.Text.ToString().ToLower().Contains("day") || !year_pick.Text.ToString().ToLower().Contains("year"))
                {
                    if (month_pick.Text.ToString().ToLower().Contains("month"))
                    {
                        month_err = "Please fill in Month of Birth";
                    }
                }
                // Flags a missing year when day or month was picked.
                if (!day_pick.Text.ToString().ToLower().Contains("day") && year_pick.Text.ToString().ToLower().Contains("year") || !month_pick.Text.ToString().ToLower().Contains("month") && year_pick.Text.ToString().ToLower().Contains("year"))
                {
                    year_err= "Please fill in Year of Birth";
                }
                // With all three picked the date must also exist: day 31 with February makes
                // validateDate false and sets the day message.
                if (!day_pick.Text.ToString().ToLower().Contains("day") && !month_pick.Text.ToString().ToLower().Contains("month") && !year_pick.Text.ToString().ToLower().Contains("year"))

                {
                    // Finds the full month name containing the label text, then builds a date
                    // string from it only to read its Month number; for "March" that gives 3.
                    string month_id = month_listitem.FirstOrDefault(a => a.Contains(month_pick.Text.ToString().Trim()));
                    DateTime date = Convert.ToDateTime("1900-" + month_id + "-01", System.Globalization.CultureInfo.InvariantCulture);
                    if (!validateDate(Convert.ToInt32(year_pick.Text.ToString().Trim()), date.Month, Convert.ToInt32(day_pick.Text.ToString().Trim())))
                    {
                        day_err = "Please fill in valid Date of Birth";
                    }
                }
               
                // Submitting needs the terms box ticked; its unticked picture is "checkbox2.png".
                if ((string)(check_box_img_i_accept.Source as FileImageSource) == "checkbox2.png")
                {
                    is_agree_err= "You must agree to Terms and Condition";
                }
                // Any non-null message opens the error popup with all seventeen values; null ones
                // mean that field passed.
                if (title_err!= null || first_name_err != null || last_err != null || email_err != null || pwd_err != null || pwd_cnf_err != null || pwd_not_match_err != null || country_err != null || postal_err != null || addr1_err != null || city_err != null || citycode_err != null || mobile_err != null || day_err != null || month_err != null || year_err != null || is_agree_err != null)
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    // The messages go in a fixed order, matching the popup's constructor
                    // parameters.
                    registration_one_step_error_popup registration_one_step_page = new registration_one_step_error_popup( title_err, first_name_err,  last_err,  email_err,  pwd_err,  pwd_cnf_err,  pwd_not_match_err,  country_err,  postal_err,  addr1_err,  city_err,  citycode_err,  mobile_err,  day_err,  month_err,  year_err,  is_agree_err);
                    await Navigation.PushPopupAsync(registration_one_step_page, true);
                    return;
                }
                else // to api
                {
                    // Checked only after validation passes, so the form's errors show even without
                    // a connection.
                    if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet no_internet_page = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(no_internet_page, true);
                        return;
                    }

                    bool email_check;
                    bool sms_check;
                    bool phone_check;

                    // Each marketing box counts as chosen when its picture is anything other than
                    // the unticked one.
                    if ((string)(check_box_img_email.Source as FileImageSource) == "checkbox2.png")
                    {
                        email_check = false;
                    }
                    else
                    {
                        email_check = true;
                    }
                    if ((string)(check_box_img_sms.Source as FileImageSource) == "checkbox2.png")
                    {
                        sms_check = false;
                    }
                    else
                    {
                        sms_check = true;
                    }
                    if ((string)(check_box_img_phone.Source as FileImageSource) == "checkbox2.png")
                    {
                        phone_check = false;
                    }
                    else
                    {
                        phone_check = true;
                    }

                    // RootObject carries two views of the same person: DWProfile, and
                    // ProfileCreateDTO with its Profile, Membership and Purchase parts.
                    RootObject root = new RootObject();
                    DWProfile dWProfile = new DWProfile();
                    dWProfile.Address = addr_line1.Text.Trim();
                    dWProfile.Address_2 = addr_line2.Text;
                    dWProfile.Address_3 = "";
                    // Finds the country whose name matches the label ignoring case. If none
                    // matches, FirstOrDefault gives null, the property read throws, and the outer
                    // catch shows "Something went wrong".
                    dWProfile.CountryCode = dt_country.Where(x => x.CountryName.ToLower() == Countrylbl.Text.ToLower()).ToList().FirstOrDefault().CountryPrefix;
                    dWProfile.DWCity = cty.Text.Trim();
                    dWProfile.DWCountry = Countrylbl.Text;
                    string dayformatteddate = "";
                    // Unpicked day and month fall back to 1 from DateTime.MinValue; year falls
                    // back to "1900", which below means no date of birth.
                    if (day_pick.Text.ToString().ToLower().Contains("day"))
                    {
                        dayformatteddate = DateTime.MinValue.Day.ToString();
                    }
                    else
                    {
                        dayformatteddate = day_pick.Text;
                    }

                    // A picked month keeps the number month_done_tap stored in selected_month.
                    if (month_pick.Text.ToString().ToLower().Contains("month"))
                    {
                        selected_month = DateTime.MinValue.Month.ToString();
                    }
                    string yearformatteddate = "";
                    if (year_pick.Text.ToString().ToLower().Contains("year"))
                    {
                        yearformatteddate = "1900";
                    }
                    else
                    {
                        yearformatteddate = year_pick.Text;
                    }
                    // The date of birth is set only when a year was picked; by the checks above
                    // that means day and month were picked too. A pick of 15 March 2000 builds
                    // "2000-3-15".
                    if (yearformatteddate != "1900")
                    {
                        dWProfile.DWDOB = Convert.ToDateTime(yearformatteddate + "-" + selected_month + "-" + dayformatteddate, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    dWProfile.DWFirstName = First_name_txt.Text.Trim();
                    dWProfile.DWLastName = Last_name_txt.Text.Trim();
                    dWProfile.DWMobile = contact_no.Text.Trim(); ;
                    dWProfile.DWNickName = "";
                    dWProfile.DWReceiveEmail = email_check;
                    dWProfile.DWReceivePhone = phone_check;
                    dWProfile.DWReceiveSMS = sms_check;
                    dWProfile.DWState = state.Text;
                    dWProfile.DWTitle = type_lbl.Text.Trim();
                    dWProfile.DWZipCode = b_postal_code.Text.Trim();
                    root.DWProfile = dWProfile;

                    // Membership and Purchase are filled with empty strings and empty lists; only
                    // the password comes from the form.
                    ProfileCreateDTO profileCreateDTO = new ProfileCreateDTO();
                    profileCreateDTO.Password = pwd_txt.Text.Trim();
                    Membership membership = new Membership();
                    membership.CardName = "";
                    membership.Date = "";
                    membership.Description = "";
                    membership.LocationCode = "";
                    membership.MemberNumber = "";
                    membership.MemberType = "";
                    membership.PromoCode = "";
                    membership.Registrator = "";
                    membership.SalePerson = "";

                    profileCreateDTO.Membership = membership;
                    Purchase purchase = new Purchase();
                    purchase.Description = "";
                    purchase.DeviceId = "";
                    purchase.DeviceType = "";
                    purchase.Items = null;
                    purchase.OperatorId = "";
                    purchase.Payments = null;
                    purchase.POSId = "";
                    purchase.PromotionCodes = "";
                    purchase.ReceiptNumber = "";
                    purchase.ReceiptNumber = "";
                    purchase.StoreCode = "";
                    purchase.TransactionDate = "";
                    profileCreateDTO.Purchase = purchase;
                    List<PurchaseItem> purchaseItem = new List<PurchaseItem>();
                    purchase.Items = purchaseItem;
                    List<PurchasePayment> purchasePayment = new List<PurchasePayment>();
                    purchase.Payments = purchasePayment;

                    // One home address is sent; it uses the country's CountryCode2, whereas
                    // DWProfile got CountryPrefix.
                    List<Address> addresslist = new List<Address>();
                    string country_code_alpha = dt_country.Where(x => x.CountryName.ToLower() == Countrylbl.Text.ToLower()).ToList().FirstOrDefault().CountryCode2;
                    Address address = new Address();
                    address.Address1 = addr_line1.Text.Trim();
                    address.Address2 = addr_line2.Text;
                    address.Address3 = Countrylbl.Text;
                    address.Address4 = "";
                    address.AddressType = "HOME";
                    address.City = cty.Text.Trim();
                    address.CityCode = "";
                    address.CountryCode = country_code_alpha;
                    address.District = "";
                    address.DistrictCode = "";
                    address.PostalCode = b_postal_code.Text.Trim();
                    address.State = state.Text;
                    address.StateValue = "";
                    address.SubDistrict = "";
                    address.SubDistrictCode = "";
                    addresslist.Add(address);

                    Profile profile = new Profile();
                    profile.Addresses = addresslist;
                    // Three preferences, EMAIL, SMS and CALL, each "Y" or "N" from its box.
                    List<ContactPreference> contactPreferences = new List<ContactPreference>();
                    ContactPreference contactPreference = new ContactPreference();
                    contactPreference.Code = "EMAIL";
                    if (email_check)
                        contactPreference.Value = "Y";
                    else
                        contactPreference.Value = "N";

                    contactPreferences.Add(contactPreference);
                    ContactPreference contactPreference1 = new ContactPreference();
                    contactPreference1.Code = "SMS";
                    if (sms_check)
                        contactPreference1.Value = "Y";
                    else
                        contactPreference1.Value = "N";
                    contactPreferences.Add(contactPreference1);

                    ContactPreference contactPreference2 = new ContactPreference();
                    contactPreference2.Code = "CALL";
                    if (phone_check)
                        contactPreference2.Value = "Y";
                    else
                        contactPreference2.Value = "N";
                    contactPreferences.Add(contactPreference2);
                    profile.ContactPreferences = contactPreferences;

                    List<ContactPerson> contactPersons = new List<ContactPerson>();
                    profile.ContactPersons = contactPersons;

                    // TNC01 is always sent as "Y", since submit only gets here with the terms box
                    // ticked.
                    List<Interest> interests = new List<Interest>();
                    Interest interest = new Interest();
                    interest.Code = "TNC01";
                    interest.Value = "Y";
                    interests.Add(interest);
                    profile.Interests = interests;
                    // Today's UTC date turned to text with the current culture's format.
                    profile.DateJoined = DateTime.UtcNow.Date.ToString();
                    profile.DefaultAddress = "HOME";
                    // Same date as DWDOB, written as yyyy-MM-dd with a fixed suffix: 15 March 2000
                    // becomes "2000-03-15 T00:00:00+08:00".
                    if (yearformatteddate != "1900")
                    {
                        var date = Convert.ToDateTime(yearformatteddate + "-" + selected_month + "-" + dayformatteddate, System.Globalization.CultureInfo.InvariantCulture).Date;
                        var dateparsed = date.ToString("yyyy-MM-dd");
                        profile.DOB = dateparsed + " T00:00:00+08:00";
                    }
                    profile.Email = email_txt.Text.Trim();
                    profile.FirstName = First_name_txt.Text.Trim();
                    profile.GenderCode = "";
                    profile.HomePhone = "";
                    profile.HomePhoneCountryCode = "";
                    profile.IC = "";
                    profile.JoinLocation = "LWEB";
                    profile.LastName = Last_name_txt.Text.Trim();
                    profile.Mobile = contact_no.Text.Trim();
                    profile.MobileCountryCode = cty_code.Text.Trim();
                    profile.NationalityCode = "";
                    profile.NickName = "";
                    profile.OfficePhone = "";
                    profile.OfficePhoneCountryCode = "";
                    profile.Remark = "";
                    profile.Title = type_lbl.Text.Trim();


                    
                    profileCreateDTO.Profile = profile;
                    root.ProfileCreateDTO = profileCreateDTO;

                    // The outcome is read from the returned text, not from a status: it is tested
                    // for "SUCCESS", then for the duplicate email message.
                    var msg = await createuser(root);

                    if (msg.Contains("SUCCESS"))
                    {
                        var analytics = DependencyService.Get<IFirebaseAnalyticsService>();
                        analytics?.LogEvent("sign_up");
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        // On success the loading popup is removed and the page's success panel is
                        // shown; the page stays open.
                        success_msg_stack.IsVisible = true;
                    }
                    else if (msg.Contains("Email is already exist"))
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet no_internet_page = new no_internet("This email already exist");
                        await Navigation.PushPopupAsync(no_internet_page, true);
                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet no_internet_page = new no_internet("Something went wrong");
                        await Navigation.PushPopupAsync(no_internet_page, true);
                    }
                }
            }

            catch (Exception ex)
            {
                _ = Task.Run(() => AnalyticsService.Report(ex));
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }
                no_internet no_internet_page = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(no_internet_page, true);
            }
        }
        /// <summary>
        /// Tells whether the numbers make a real date by trying to build one: DateTime throws for
        /// 2001, 2, 29, so that gives false.
        /// </summary>
        public bool validateDate(int year, int month, int day)
        {
            try
            {
                var newDate = new DateTime(year, month, day);
                return true;
            }
            catch (System.ArgumentOutOfRangeException)
            {
                return false;
            }
        }
        /// <summary>
        /// Passes the request to the service and returns its reply text unchanged; service errors
        /// go to submit's catch.
        /// </summary>
        public async Task<string> createuser(RootObject r)
        {
            var user = await service.createuser(r);
            return user;
        }

        /// <summary>
        /// Removes this page from the navigation stack instead of popping, leaving the pages below
        /// it in place.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Navigation.RemovePage(this);
        }

        /// <summary>
        /// Row tap in the title list: moves the highlight from the last tapped row to this one and
        /// selects the row's item, which type_done_tap then reads. The four handlers below do the
        /// same for the other lists.
        /// </summary>
        private void title_item_tapped(object sender, EventArgs e)
        {
            old_title_stack.BackgroundColor = Color.Transparent;
            var tapped_item = (Grid)sender;
            tapped_item.BackgroundColor = Color.FromHex("#E3D6D0");
            old_title_stack = tapped_item;
            ListView1.SelectedItem= tapped_item.BindingContext;
        }

        private void country_ListView_ItemSelected(object sender, EventArgs e)
        {
            old_country_stack.BackgroundColor = Color.Transparent;
            var tapped_item = (Grid)sender;
            tapped_item.BackgroundColor = Color.FromHex("#E3D6D0");
            old_country_stack = tapped_item;
            ListView.SelectedItem = tapped_item.BindingContext;

        }

        private void day_ListView_ItemSelected(object sender, EventArgs e)
        {
            old_day_stack.BackgroundColor = Color.Transparent;
            var tapped_item = (Grid)sender;
            tapped_item.BackgroundColor = Color.FromHex("#E3D6D0");
            old_day_stack = tapped_item;
            ListView_day.SelectedItem = tapped_item.BindingContext;
        }

        private void month_ListView_ItemSelected(object sender, EventArgs e)
        {
            old_month_stack.BackgroundColor = Color.Transparent;
            var tapped_item = (Grid)sender;
            tapped_item.BackgroundColor = Color.FromHex("#E3D6D0");
            old_month_stack = tapped_item;
            ListView_month.SelectedItem = tapped_item.BindingContext;


        }

        private void year_ListView_ItemSelected(object sender, EventArgs e)
        {
            old_year_stack.BackgroundColor = Color.Transparent;
            var tapped_item = (Grid)sender;
            tapped_item.BackgroundColor = Color.FromHex("#E3D6D0");
            old_year_stack = tapped_item;
            ListView_year.SelectedItem = tapped_item.BindingContext;

        }

        /// <summary>
        /// Tapping outside a list closes it without copying any choice to its label; the next four
        /// handlers do the same for the other lists.
        /// </summary>
        private void background_Tapped(object sender, EventArgs e)
        {
            type_list.IsVisible = false;
        }

        private void background_Tapped1(object sender, EventArgs e)
        {
            country_list.IsVisible = false;
        }

        private void background_Tapped2(object sender, EventArgs e)
        {
            day_list_stack.IsVisible = false;
        }

        private void background_Tapped3(object sender, EventArgs e)
        {
            month_list_stack.IsVisible = false;
        }

        private void background_Tapped4(object sender, EventArgs e)
        {
            year_list_stack.IsVisible = false;
        }

        /// <summary>
        /// Opens the online shopping terms page with its heading and a page address under
        /// App.Portal; the push is not awaited.
        /// </summary>
        private void Online_condition_tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new more_online_shopping_terms("ONLINE SHOPPING TERMS AND CONDITIONS", App.Portal + "/belvevo-tea-en-sg/mobile-online-shopping-terms-conditions"));
        }
    }
}
