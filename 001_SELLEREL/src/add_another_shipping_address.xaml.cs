/*
 * Shows a shipping-address form filled from constructor arguments and lets the user pick a title
 * from a fixed Mr/Ms list and a country from a list fetched from the API. It then saves the form
 * either as a new address or as an edit of an existing one. The constructor starts the country
 * load without awaiting it, so the country list can arrive after the form is already shown. Both
 * pickers work the same way: tapping a row highlights its Grid and sets the list's SelectedItem,
 * and the done tap copies that item into the form label and clears the selection. Save checks the
 * required fields, picks add or edit by whether the stored address id is empty, and on "success"
 * replaces this page with the account page. A loading popup is pushed before each network
 * operation, and each outcome of loading or saving pops the popup stack before showing the next
 * popup.
 */
using System;
using Plugin.Geolocator.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System.Collections.ObjectModel;
using SELLEREL.Service;
using SELLEREL.model;
using SELLEREL.model.api_cls;
using FFImageLoading.Forms;
using static SELLEREL.model.api_cls.register_user_cls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class add_another_shipping_address : ContentPage
    {
        /// <summary>
        /// Created once in the constructor; the same instance serves the country fetch, the add
        /// call and the edit call.
        /// </summary>
        IAPIService service { get; }
        /// <summary>
        /// The appearing method replaces this collection with the API result, so the ListView has
        /// to be pointed at the new instance afterwards. The country done tap and both request
        /// builders look up entries here by name.
        /// </summary>
        public ObservableCollection<get_country_cls> dt_country { get; set; }
        /// <summary>
        /// Fixed title choices bound to ListView1; the done tap uppercases the chosen text before
        /// showing it.
        /// </summary>
        public ObservableCollection<type_list_cls> Dt2 { get; set; }
        /// <summary>
        /// Set once from the constructor; null or empty puts the page in add mode, and any other
        /// value is sent as AddressId on edit.
        /// </summary>
        string ADDR_ID = "";
        public ObservableCollection<Address> address_dt { get; set; }

        /// <summary>
        /// Holds the last highlighted row so the next tap can reset its background. It starts as a
        /// detached Grid, so the first tap has something to reset without a null check.
        /// </summary>
        Grid old_title_stack = new Grid();
        Grid old_country_stack = new Grid();

        /// <summary>
        /// Every address field arrives as a string and is copied into the matching control.
        /// add_of_no and count only shape the heading text, and add_id decides between add and edit
        /// mode.
        /// </summary>
        public add_another_shipping_address(string page_title, string add_id, string addr_title, string type, string lname, string fname, string country, string postal_code, string addr1, string addr2, string city, string state, string city_code, string area_code, string contact_number, string add_of_no, int count)
        {
            InitializeComponent();

            this.service = new APIService();

            ADDR_ID = add_id;
            address_dt = new ObservableCollection<Address>();
            dt_country = new ObservableCollection<get_country_cls>();
            Dt2 = new ObservableCollection<type_list_cls>();
            Dt2.Add(new type_list_cls { txt = ("Mr") });
            Dt2.Add(new type_list_cls { txt = ("Ms") });
            ListView1.ItemsSource = Dt2;

            // Not awaited: the method runs until its first pending await, and the rest of the
            // country load finishes after the constructor has returned.
            Add_another_shipping_address_Appearing();

            Title_lbl.Text = page_title;
            b1_addr_title.Text = addr_title;
            b1_type_lbl.Text = type;
            b1_lname.Text = lname;
            b1_fname.Text = fname;
            b1_Countrylbl.Text = country;
            b1_postal_code.Text = postal_code;
            b1_addr_line1.Text = addr1;
            b1_addr_line2.Text = addr2;
            b1_city.Text = city;
            b1_state.Text = state;
            cty_code.Text = city_code;
            b1_contact_no.Text = contact_number;

            // For example, add_of_no " 2" with count 3 gives "SHIPPING ADDRESS (2 OF 3)", while
            // "ADD" with count 3 gives "SHIPPING ADDRESS 4", the next position.
            if (add_of_no != "ADD")
            {
                of_no.Text = "SHIPPING ADDRESS (" + add_of_no.Trim() + " OF " + count.ToString() + ")";
            }
            else
            {
                of_no.Text = "SHIPPING ADDRESS " + (count + 1).ToString();
            }

            // In add mode the title and country labels are overwritten with placeholder text, even
            // if values were passed in. Save treats exactly these strings as "not chosen".
            if (ADDR_ID == "" || ADDR_ID == null)
            {
                b1_type_lbl.Text = "TITLE*";
                b1_Countrylbl.Text = "COUNTRY*";
            }
		}

        async void Add_another_shipping_address_Appearing()
        {
            // Clears the old data and detaches the list before the fetch, so a failed load leaves
            // the picker empty rather than stale.
            dt_country.Clear();
            ListView.ItemsSource = null;
            var loading = new LoadingPopupPage();
            await Navigation.PushPopupAsync(loading);

            try
            {
                // Equivalent to testing IsConnected directly; with no connection the fetch is
                // skipped and a message popup is shown instead.
                if ((CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection") == "Connected")
                {
                    // Replaces the collection instance, which is why ItemsSource is set again
                    // below rather than relying on the cleared collection.
                    dt_country = await service.getAllCountry();

                    foreach (get_country_cls r in dt_country)
                    {
                        r.AreaID = r.AreaID;
                        r.CountryCode = r.CountryCode;
                        r.CountryCode2 = r.CountryCode2;
                        r.CountryID = r.CountryID;
                        // Names are uppercased so the picker and the label show the same form. The
                        // later name lookups compare both sides with ToLower, so they match
                        // regardless of case.
                        r.CountryName = r.CountryName.ToUpper();
                        r.CountryPrefix = r.CountryPrefix;
                    }

                    ListView.ItemsSource = dt_country;
                    
                    // Pops only when a popup is open, which closes the loading popup pushed above.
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

                    var no_internet = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(no_internet);
                }
            }
            catch (Exception ex)
            {
                // The report runs in the background and is not awaited; the user only sees a
                // generic message popup.
                Task.Run(() => AnalyticsService.Report(ex));
                var message = ex.ToString();

                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }

                var no_internet = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(no_internet);
            }
        }

        /// <summary>
        /// Clearing the refresh flag tells the account page there is nothing new to reload. The
        /// page is then removed from the stack directly instead of being popped.
        /// </summary>
        void backbutton_click(System.Object sender, System.EventArgs e)
        {
            App.refreshMyAccountSignInPage = false;
			Navigation.RemovePage(this);
        }

        /// <summary>
        /// Hardware back also clears the refresh flag, then keeps the default back behaviour.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            App.refreshMyAccountSignInPage = false;
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Shows the title overlay; the selection is committed by type_done_tap and discarded by
        /// background_Tapped.
        /// </summary>
        void type_tap1(System.Object sender, System.EventArgs e)
        {
            type_list.IsVisible = true;
        }

        /// <summary>
        /// Shows the country overlay; the selection is committed by country_done_tap and discarded
        /// by background_Tapped1.
        /// </summary>
        void country_show_tap1(System.Object sender, System.EventArgs e)
        {
            country_list.IsVisible = true;
        }

        void country_done_tap(System.Object sender, System.EventArgs e)
        {
            try
            {
                // SelectedItem is set by country_ListView_ItemSelected. If done is tapped with no
                // row chosen, the cast gives null, the next line throws, the catch reports it, and
                // the overlay stays open.
                get_country_cls selected_data = (get_country_cls)ListView.SelectedItem;

                b1_Countrylbl.Text = selected_data.CountryName.ToUpper();

                // Both branches end with the chosen country's CountryPrefix in the city-code box,
                // replacing whatever was typed there. The lookup matches the label back to its
                // list entry by lowercased name.
                if (cty_code.Text == null || cty_code.Text == "")
                {
                    cty_code.Text = dt_country.Where(x => x.CountryName.ToLower() == b1_Countrylbl.Text.ToLower()).ToList().FirstOrDefault().CountryPrefix;
                }
                else
                {
                    cty_code.Text = null;
                    cty_code.Text = dt_country.Where(x => x.CountryName.ToLower() == b1_Countrylbl.Text.ToLower()).ToList().FirstOrDefault().CountryPrefix;
                }

                country_list.IsVisible = false;

                // Clearing the selection means the next done tap needs a fresh row tap; the old
                // row's highlight stays until another row is tapped.
                ListView.SelectedItem = null;
            }

            catch (Exception ex)
            {
                Task.Run(() => AnalyticsService.Report(ex));
            }
        }

        void type_done_tap(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Set by title_item_tapped; with no row chosen this is null and the exception is
                // reported by the catch.
                type_list_cls selected_data = (type_list_cls)ListView1.SelectedItem;

                // "Mr" becomes "MR", which no longer equals the "TITLE*" placeholder, so save
                // accepts it.
                b1_type_lbl.Text = selected_data.txt.ToUpper();

                type_list.IsVisible = false;

                ListView1.SelectedItem = null;
            }

            catch (Exception ex)
            {
                Task.Run(() => AnalyticsService.Report(ex));
            }
        }

        /// <summary>
        /// Validates, checks connectivity, calls add or edit, and routes every result to a popup or
        /// to the account page. The loading popup is pushed first, and each branch pops the popup
        /// stack before showing anything else.
        /// </summary>
        async void save_tap(System.Object sender, System.EventArgs e)
        {
            var loading = new LoadingPopupPage();
            await Navigation.PushPopupAsync(loading);

            try
            {
                // All twenty-four strings go to the error popup in this fixed order; null means
                // that field passed.
                string v_email_err = null;
                string v_last_name_err = null;
                string v_first_name_err = null;
                string v_country_err = null;
                string v_postal_code_err = null;
                string v_addr1_err = null;
                string v_addr2_err = null;
                string v_city_err = null;
                string v_state_err = null;
                string v_citycode_err = null;
                string v_areacode_err = null;
                string v_contno_err = null;

                string vs_email_err = null;
                string vs_last_name_err = null;
                string vs_first_name_err = null;
                string vs_country_err = null;
                string vs_postal_code_err = null;
                string vs_addr1_err = null;
                string vs_addr2_err = null;
                string vs_city_err = null;
                string vs_state_err = null;
                string vs_citycode_err = null;
                string vs_areacode_err = null;
                string vs_contno_err = null;

                if (b1_addr_title.Text != "" && b1_addr_title.Text != null)
                {
                    b1_addr_title.Text.Trim();
                }

                // Title and country are judged by their placeholder text, not by emptiness,
                // because their labels are never blank in add mode.
                if (b1_type_lbl.Text == "TITLE*")
                {
                    vs_state_err = "Please fill in Title";
                }
                else
                {
                    b1_type_lbl.Text.Trim();
                }

                if (b1_lname.Text == "" || b1_lname.Text == null)
                {
                    vs_last_name_err = "Please fill in Last Name";
                }
                else
                {
                    b1_lname.Text.Trim();
                }

                if (b1_fname.Text == "" || b1_fname.Text == null)
                {
                    vs_first_name_err = "Please fill in First Name";
                }
                else
                {
                    b1_fname.Text.Trim();
                }

                if (b1_Countrylbl.Text == "COUNTRY*")
                {
                    vs_country_err = "Please Select Country";
                }
                else
                {
                    b1_Countrylbl.Text.Trim();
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

                if (b1_addr_line2.Text != "" && b1_addr_line2.Text != null)
                {
                    b1_addr_line2.Text.Trim();
                }

                if (b1_city.Text == "" || b1_city.Text == null)
                {
                    vs_city_err = "Please fill in City";
                }
                else
                {
                    b1_city.Text.Trim();
                }

                if (b1_state.Text != "" && b1_state.Text != null)
                {
                    b1_state.Text.Trim();
                }

                // Required, but it is filled automatically whenever a country is picked.
                if (cty_code.Text == "" || cty_code.Text == null)
                {
                    vs_citycode_err = "Please fill in CTY Code";
                }
                else
                {
                    cty_code.Text.Trim();
                }

                if (b1_contact_no.Text == "" || b1_contact_no.Text == null)
                {
                    vs_contno_err = "Please fill in Mobile Number";
                }
                else
                {
                    b1_contact_no.Text.Trim();
                }



                // Any non-null message sends the whole set to one error popup, and no request is
                // made.
                if (v_email_err != null || v_last_name_err != null || v_first_name_err != null || v_country_err != null || v_postal_code_err != null || v_addr1_err != null || v_addr2_err != null || v_city_err != null || v_state_err != null || v_citycode_err != null || v_areacode_err != null || v_contno_err != null
                    || vs_email_err != null || vs_last_name_err != null || vs_first_name_err != null || vs_country_err != null || vs_postal_code_err != null || vs_addr1_err != null || vs_addr2_err != null || vs_city_err != null || vs_state_err != null || vs_citycode_err != null || vs_areacode_err != null || vs_contno_err != null)
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }

                    var create_user_2page_error_popup = new create_user_2page_error_popup(v_email_err, v_last_name_err, v_first_name_err, v_country_err, v_postal_code_err, v_addr1_err, v_addr2_err, v_city_err, v_state_err, v_citycode_err, v_areacode_err, v_contno_err, vs_email_err, vs_last_name_err, vs_first_name_err, vs_country_err, vs_postal_code_err, vs_addr1_err, vs_addr2_err, vs_city_err, vs_state_err, vs_citycode_err, vs_areacode_err, vs_contno_err);
                    await Navigation.PushPopupAsync(create_user_2page_error_popup);
                }
                else
                {
                    if ((CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection") == "Connected")
                    { 
                        string m = "";
                        // A null or empty ADDR_ID creates a new address. Any other value goes to
                        // edit_address1 with that value as AddressId.
                        if (string.IsNullOrEmpty(ADDR_ID))
                        {
                            m = await add_address1();
                        }
                        else
                        {
                            m = await edit_address1();
                        }

                        // Only the exact string "success" counts as saved; any other reply,
                        // including an empty one, shows the generic error.
                        if (m == "success")
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }

                            // The account page is pushed before this page is removed, so the stack
                            // is never left without a page. The refresh flag is set after the
                            // push.
                            await Navigation.PushAsync(new My_account_sign_in());

                            App.refreshMyAccountSignInPage = true;

							// Removing this page means back from the account page does not return
							// to the form.
							Navigation.RemovePage(this);
                        }
                        else
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }

                            var no_internet = new no_internet("Something went wrong");
                            await Navigation.PushPopupAsync(no_internet);
                        }
                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }

                        var no_internet = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(no_internet);
                    }
                }
            }

            catch (Exception ex)
            {
                Task.Run(() => AnalyticsService.Report(ex));
                var message = ex.ToString();

                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }

                var no_internet = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(no_internet);
            }
        }

        /// <summary>
        /// Builds the add request from the current control values; it is called only after save has
        /// confirmed that the required fields are present.
        /// </summary>
        public async Task<string> add_address1()
        {
            add_address_cls add_addr = new add_address_cls();

            if (b1_addr_title.Text == "" || b1_addr_title.Text == null)
            {
                // A blank address title is sent as a single space rather than empty or null; the
                // nickname is always a single space.
                add_addr.AddressName = " ";
            }
            else
            {
                add_addr.AddressName = b1_addr_title.Text.Trim();
            }

            add_addr.UserTitle = b1_type_lbl.Text.Trim();
            add_addr.UserFirstName = b1_fname.Text.Trim();
            add_addr.UserLastName = b1_lname.Text.Trim();
            add_addr.UserNickName = " ";
            add_addr.Country = b1_Countrylbl.Text.Trim();
            add_addr.Zip = b1_postal_code.Text.Trim();
            add_addr.Address1 = b1_addr_line1.Text.Trim();
            add_addr.Address2 = b1_addr_line2.Text;
            add_addr.State = b1_state.Text;
            add_addr.City = b1_city.Text.Trim();

            // CountryCode2 comes from the list entry whose name matches the country label ignoring
            // case, so it needs the country list to have loaded.
            add_addr.CountryCode2 = dt_country.Where(x => x.CountryName.ToLower() == b1_Countrylbl.Text.ToLower()).ToList().FirstOrDefault().CountryCode2;

            // The city-code box fills the request's CountryCode, which holds the country prefix
            // when it was auto-filled.
            add_addr.CountryCode = cty_code.Text.Trim();
            add_addr.Mobile = b1_contact_no.Text.Trim();

            return await service.addAddress(add_addr);
        }

        /// <summary>
        /// Same mapping as add_address1, plus AddressId from ADDR_ID, sent through the edit
        /// endpoint.
        /// </summary>
        public async Task<string> edit_address1()
        {
            edit_address_cls edit_addr = new edit_address_cls();

            edit_addr.AddressId = ADDR_ID;

            if (b1_addr_title.Text == "" || b1_addr_title.Text == null)
            {
                edit_addr.AddressName = " ";
            }
            else
            {
                edit_addr.AddressName = b1_addr_title.Text.Trim();
            }

            edit_addr.UserTitle = b1_type_lbl.Text.Trim();
            edit_addr.UserFirstName = b1_fname.Text.Trim();
            edit_addr.UserLastName = b1_lname.Text.Trim();
            edit_addr.UserNickName = " ";
            edit_addr.Country = b1_Countrylbl.Text.Trim();
            edit_addr.Zip = b1_postal_code.Text.Trim();
            edit_addr.Address1 = b1_addr_line1.Text.Trim();
            edit_addr.Address2 = b1_addr_line2.Text?.Trim();
            edit_addr.State = b1_state.Text?.Trim();
            edit_addr.City = b1_city.Text.Trim();

            edit_addr.CountryCode2 = dt_country.Where(x => x.CountryName.ToLower() == b1_Countrylbl.Text.ToLower()).ToList().FirstOrDefault().CountryCode2;

            edit_addr.CountryCode = cty_code.Text.Trim();
            edit_addr.Mobile = b1_contact_no.Text.Trim();

            return await service.edit_address(edit_addr);
        }

        /// <summary>
        /// Each tap resets the previous row's background, highlights the tapped Grid, and makes its
        /// bound item the list selection that the done tap reads.
        /// </summary>
        void title_item_tapped(System.Object sender, System.EventArgs e)
        {
            old_title_stack.BackgroundColor = Color.Transparent;

            Grid v = (Grid)sender;
            v.BackgroundColor = Color.FromHex("#E3D6D0");
            old_title_stack = v;
            ListView1.SelectedItem = v.BindingContext;
        }

        /// <summary>
        /// Same highlight-and-select pattern as the title list, keeping its own previous row in
        /// old_country_stack.
        /// </summary>
        void country_ListView_ItemSelected(System.Object sender, System.EventArgs e)
        {
            old_country_stack.BackgroundColor = Color.Transparent;

            Grid v = (Grid)sender;
            v.BackgroundColor = Color.FromHex("#E3D6D0");
            old_country_stack = v;
            ListView.SelectedItem = v.BindingContext;
        }

        /// <summary>
        /// Hides the overlay without clearing SelectedItem, so a later done tap still uses the row
        /// tapped before.
        /// </summary>
        void background_Tapped(System.Object sender, System.EventArgs e)
        {
            type_list.IsVisible = false;
        }

        /// <summary>
        /// Same as background_Tapped for the country overlay; the tapped country stays selected.
        /// </summary>
        void background_Tapped1(System.Object sender, System.EventArgs e)
        {
            country_list.IsVisible = false;
        }
    }
}
