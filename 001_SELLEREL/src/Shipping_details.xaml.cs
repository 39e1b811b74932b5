/*
 * Builds a checkout step where the shopper chooses where the order goes and how it arrives. On
 * creation the page takes the cart, cart id and promotion rows, sets up list templates and title
 * options, then loads the member, the shippable countries and the saved addresses in the
 * background behind a loading popup. Picking a saved address clears any shipping method, sends the
 * member's billing details with the chosen delivery details for the cart, refreshes prices, and
 * then shows self-collection, delivery date and time, or shipping methods, depending on the
 * country and on what the time-slot lookup returned. The member record loaded first is read by
 * every later step, and cancellation errors lead to a notice followed by a full reload.
 */
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using SELLEREL.model;
using SELLEREL.model.api_cls;
using SELLEREL.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Shipping_details : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and used for every server call on the page.
        /// </summary>
        private readonly IAPIService service;
        /// <summary>
        /// Member record loaded by showUIAsync; Done_address_Tapped reads it for the billing half
        /// of the shipping request, so it must be loaded before an address is confirmed.
        /// </summary>
        model.api_cls.member_info.RootObject n;
        /// <summary>
        /// Holds the same member object as n, not a copy, since both are assigned from one
        /// reference.
        /// </summary>
        model.api_cls.member_info.RootObject bil_addrs;
        /// <summary>
        /// Cart identifier from the caller, sent as the request Id and used to fetch the payment
        /// token.
        /// </summary>
        string CART_ID = "";
        /// <summary>
        /// Payment order result filled by get_token; get_cart_item and get_pure_cart_item declare
        /// their own local of the same name, which hides this field inside them.
        /// </summary>
        model.api_cls.payment_order_cls.RootObject newobject;
        ObservableCollection<get_country_cls> dt_country;
        ObservableCollection<model.api_cls.get_addres.RootObject> address_dt;
        /// <summary>
        /// Self-collection dates; when this holds any entry the page switches to the
        /// self-collection layout instead of address and delivery choices.
        /// </summary>
        ObservableCollection<model.api_cls.delivery_date_time_cls.DeliveryDateTimeDTOSelfCollection> self_coll_date_dt;
        ObservableCollection<model.api_cls.delivery_date_time_cls.PickupShopCollection> self_coll_shop_dt;
        /// <summary>
        /// Delivery dates for the chosen address; its first entry decides whether the time picker
        /// is shown.
        /// </summary>
        ObservableCollection<model.api_cls.delivery_date_time_cls.DeliveryDateTimeCollection> date_collection_dt;
        ObservableCollection<model.api_cls.shipping_method_cls.ShippingCollection> shipping_method_dt;
        ObservableCollection<string> time_dt;
        ObservableCollection<model.api_cls.rewards_payment_checkout_cls.RootObject> promotion_dt;
        public ObservableCollection<model.api_cls.cart_and_order_get_final.RootObject> Dt_cart_obj { get; set; }
        public ObservableCollection<model.api_cls.get_pure_cart.RootObject> Dt_cart_pure_obj { get; set; }
        ObservableCollection<Promotion_price_text_cls> PRO_COLLECTION_DT;
        ObservableCollection<XamForms.Controls.SpecialDate> avai_date_delivery;
        ObservableCollection<XamForms.Controls.SpecialDate> avai_date_self_coll;
        /// <summary>
        /// Each of these holds the row last highlighted in its list so its colour can be reset
        /// later. Starting as a new Grid that is not on screen means a reset before any pick
        /// changes nothing visible.
        /// </summary>
        Grid old_title_stack = new Grid();
        Grid old_country_stack = new Grid();
        Grid old_address_stack = new Grid();
        Grid old_time_stack = new Grid();
        Grid old_shipping_method_stack = new Grid();
        Grid old_self_coll_shop_stack = new Grid();

        /// <summary>
        /// Opened by order_summary with its cart, cart id and promotion rows; the other arguments
        /// are passed on by the caller but the page reloads those values itself.
        /// </summary>
        public Shipping_details(ObservableCollection<model.api_cls.cart_and_order_get_final.RootObject> dt_cart_obj, string cartId, bool rewardApplied, string totalText, string subTotalText, ObservableCollection<Promotion_price_text_cls> pro_collection_dt, bool isSelfCollection, string VoucherCode, string VoucherStillValid, bool HasVoucherDiscount, bool HasProductDiscount)
        {
            // Must run first: the named XAML controls such as ListView2 and ListView1 are only set
            // once the markup is loaded.
            InitializeComponent();
            service = new APIService();
            dt_country = new ObservableCollection<get_country_cls>();
            address_dt = new ObservableCollection<model.api_cls.get_addres.RootObject>();
            self_coll_date_dt = new ObservableCollection<model.api_cls.delivery_date_time_cls.DeliveryDateTimeDTOSelfCollection>();
            self_coll_shop_dt = new ObservableCollection<model.api_cls.delivery_date_time_cls.PickupShopCollection>();
            date_collection_dt = new ObservableCollection<model.api_cls.delivery_date_time_cls.DeliveryDateTimeCollection>();
            shipping_method_dt = new ObservableCollection<model.api_cls.shipping_method_cls.ShippingCollection>();
            time_dt = new ObservableCollection<string>();
            promotion_dt = new ObservableCollection<model.api_cls.rewards_payment_checkout_cls.RootObject>();
            Dt_cart_pure_obj = new ObservableCollection<model.api_cls.get_pure_cart.RootObject>();
            avai_date_delivery = new ObservableCollection<XamForms.Controls.SpecialDate>();
            avai_date_self_coll = new ObservableCollection<XamForms.Controls.SpecialDate>();
            // Keeps the caller's collection object itself, so get_cart_item clearing and refilling
            // it also changes what the caller holds.
            Dt_cart_obj = dt_cart_obj;
            CART_ID = cartId;
            PRO_COLLECTION_DT = pro_collection_dt;

            // Templates are built in code and set before any items arrive, so rows render in the
            // right form once ItemsSource is assigned.
            ListView2.ItemTemplate = CreateCountryTemplate();
            ListView_time.ItemTemplate = CreateTimeTemplate();
            ListView_shipping_method.ItemTemplate = CreateShippingMethodTemplate();
            ListView_self_coll_shop.ItemTemplate = CreateSelfCollectionTemplate();

            // Fixed choices for the title picker; the chosen text feeds the "Title. First Last"
            // form of the name lines.
            ListView1.ItemsSource = new ObservableCollection<type_list_cls> { new type_list_cls { txt = "Mr" }, new type_list_cls { txt = "Ms" } };

            // Runs synchronously before the background load starts, on the cart and promotion rows
            // just stored.
            calculatePrice();
            // Not awaited: the page shows at once and fills itself as the member, countries and
            // addresses arrive.
            showUIAsync();
        }

        async Task showUIAsync()
        {
            // Any popup left open is cleared first, so the loading popup pushed next is the only
            // one and a later PopAllPopupAsync removes just it.
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
            {
                await this.Navigation.PopAllPopupAsync();
            }
            LoadingPopupPage lpp = new LoadingPopupPage(3);
            await this.Navigation.PushPopupAsync(lpp);
            try
            {
                // The connectivity flag is turned into a text status, and only the "Connected"
                // text lets the load go ahead.
                string status = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                if (status == "Connected")
                {
                    // The "same as billing" box starts ticked, matching the default of shipping to
                    // the member's own address.
                    check_box_img_same_as_billing.Source = "checkbox2.png";
                    n = await service.get_members();
                    // The member record is also the billing side that next_step sends.
                    bil_addrs = n;
                    // A missing member record means the login details failed, so the loading popup
                    // is replaced by a login error.
                    if (n == null)
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        {
                            await this.Navigation.PopAllPopupAsync();
                        }
                        no_internet npp = new no_internet("Invalid Email Address or Password");
                        await this.Navigation.PushPopupAsync(npp);
                    }
                    else
                    {
                        // The middle name and its trailing space appear only when present; for
                        // example Title "Mr", First "Tan", no middle name, Last "Lee" gives "Mr.
                        // Tan Lee".
                        b_full_name1.Text = n.Title + ". " + n.FirstName + " " + ((!string.IsNullOrEmpty(n.MiddleName)) ? (n.MiddleName + " ") : "") + n.LastName;
                        // Billing address is joined with single spaces and the country in
                        // capitals, so "Singapore" shows as "SINGAPORE".
                        b_address1.Text = n.Address1 + " " + n.Address2 + " " + n.State + " " + n.City + " " + n.Country.ToUpper() + " " + n.ZipCode;
                        // The country code is left out when it is null, giving "TEL : + " followed
                        // by the mobile number.
                        b_phone1.Text = "TEL : +" + (n.CRMCountryCode != null ? n.CRMCountryCode.ToString() : "") + " " + n.MobilePhone;
                    }
                    dt_country = await service.get_countries();
                    // Matching is case-insensitive, so a member country "Singapore" matches a list
                    // entry "SINGAPORE"; only on a match is the same-as-billing setup run.
                    if (dt_country.Where(a => a.CountryName.ToLower() == n.Country.ToLower()).Any())
                    {
                        await same_As_billing_auto_method();
                    }
                    else
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        {
                            await this.Navigation.PopAllPopupAsync();
                        }
                        no_internet npp = new no_internet("The selected country is not available to be shipped.");
                        await this.Navigation.PushPopupAsync(npp);
                    }
                    // When self-collection dates are present at this point, all three address
                    // choices are hidden because the order is collected rather than shipped.
                    if (self_coll_date_dt.Count > 0)
                    {
                        same_as_billing_main_stack.IsVisible = false;
                        saved_address_stack.IsVisible = false;
                        new_address_stack.IsVisible = false;
                    }
                    else
                    {
                        address_dt = await service.get_addesses();
                        if (address_dt != null)
                        {
                            ListView.ItemsSource = address_dt;
                        }
                        // With no saved addresses the saved-address option is hidden, leaving only
                        // same-as-billing and a new address.
                        if (address_dt.Count == 0)
                        {
                            saved_address_stack.IsVisible = false;
                        }
                        // Only CountryName actually changes here, to capitals for display; later
                        // matches use ToLower, so the capitals do not affect them.
                        foreach (model.api_cls.get_country_cls item in dt_country)
                        {
                            item.AreaID = item.AreaID;
                            item.CountryCode = item.CountryCode;
                            item.CountryCode2 = item.CountryCode2;
                            item.CountryID = item.CountryID;
                            item.CountryName = item.CountryName.ToUpper();
                            item.CountryPrefix = item.CountryPrefix;
                        }
                        ListView2.ItemsSource = dt_country;

                        // If the member's own country cannot be shipped to, same-as-billing is
                        // hidden and the page opens on a new address when none are saved, or on
                        // the saved list otherwise.
                        if (!dt_country.Where(x => x.CountryName.ToLower() == n.Country.ToLower()).Any())
                        {
                            same_as_billing_main_stack.IsVisible = false;
                            if (address_dt.Count == 0)
                            {
                                ship_to_new_auto_method();
                            }
                            else
                            {
                                ship_to_save_auto_method();
                            }
                        }
                    }
                }
                else
                {
                    // Offline: the loading popup is replaced by a connection notice and nothing
                    // else is loaded.
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await this.Navigation.PopAllPopupAsync();
                    }
                    no_internet npp = new no_internet("Please check your internet connection");
                    await this.Navigation.PushPopupAsync(npp);
                }
            }
            catch (Exception e)
            {
                // The report runs in the background and is not awaited, so reporting never holds up
                // the error popup.
                _ = Task.Run(() => AnalyticsService.Report(e));
                // Pops the loading popup before showing either error popup, so the two do not
                // stack.
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    await this.Navigation.PopAllPopupAsync();
                }
                // The check is made on the exception's full text, which includes inner exceptions,
                // so a cancellation wrapped inside another exception is treated the same way.
                if (e.ToString().Contains("TaskCanceledException"))
                {
                    // After a cancellation the page shows a notice for four seconds, removes only
                    // that popup, then reruns the whole load; each further cancellation repeats
                    // this cycle.
                    refresh rp = new refresh("Your shopping bag is updated");
                    await this.Navigation.PushPopupAsync(rp);
                    await Task.Delay(4000);
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.RemovePopupPageAsync(this.Navigation, rp);
                    await showUIAsync();
                }
                else
                {
                    // Any other failure ends the load with a generic error and leaves the page as
                    // far as it was filled.
                    no_internet ex = new no_internet("Something went wrong");
                    await this.Navigation.PushPopupAsync(ex);
                }
            }
        }
        async void backbutton_click(object sender, EventArgs e)
        {
            // A new order_summary is pushed without animation and this page is then removed, so
            // the stack ends on a fresh summary rather than returning to an earlier instance.
            await this.Navigation.PushAsync(new order_summary(), false);
            this.Navigation.RemovePage(this);
        }
        protected override bool OnBackButtonPressed()
        {
            // Navigation is queued on the main thread because the override has to return
            // synchronously. True is returned, so the platform's own back handling does not
            // also pop the page.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Same push-then-remove sequence as backbutton_click, so the hardware back button
                // and the on-screen button end in the same place.
                await this.Navigation.PushAsync(new order_summary(), false);
                this.Navigation.RemovePage(this);
            });
            return true;
        }
        /// <summary>
        /// Opens the saved-address overlay; Done_address_Tapped closes it once an address has been
        /// applied.
        /// </summary>
        void address_tap(object sender, EventArgs e)
        {
            address_list.IsVisible = true;
        }

        async void Done_address_Tapped(object sender, EventArgs e)
        {
            // With nothing selected the tap does nothing and the overlay stays open.
            if (ListView.SelectedItem != null)
            {
                model.api_cls.get_addres.RootObject x = (model.api_cls.get_addres.RootObject)ListView.SelectedItem;
                // The address's country must appear in the country list loaded by showUIAsync,
                // compared without case; otherwise an error is shown and the address is not
                // applied.
                if (dt_country.Where(a => a.CountryName.ToLower() == x.Country.ToLower()).Any())
                {
                    try
                    {
                        address_lbl.Text = x.Name;
                        // The custom field values are read by position: 4 is the title, 1 and 2
                        // the first and last name, 3 the next name part, and 5 the dialling code
                        // shown after the plus sign on the phone line.
                        s_full_name1.Text = x.CustomFieldValues.ElementAtOrDefault(4).Value + ". " + x.CustomFieldValues.ElementAtOrDefault(1).Value + " " + x.CustomFieldValues.ElementAtOrDefault(2).Value + " " + x.CustomFieldValues.ElementAtOrDefault(3).Value;
                        s_address1.Text = x.Address + " " + x.Address2 + " " + x.State + " " + x.City + " " + x.Country.ToUpper() + " " + x.Zip;
                        s_phone1.Text = "TEL : +" + x.CustomFieldValues.ElementAtOrDefault(5).Value + " " + x.Cell;

                        model.api_cls.get_addres.RootObject newobj = (model.api_cls.get_addres.RootObject)ListView.SelectedItem;

                        // One request carries both halves: Customer fields come from the member
                        // record n, Delivery fields from the chosen address.
                        model.api_cls.set_billing_method_cls newobject1 = new model.api_cls.set_billing_method_cls();
                        newobject1.Id = CART_ID;
                        // Billing address parts are copied one for one from the member record;
                        // company and house number are always sent empty.
                        newobject1.CustomerAddress = n.Address1;
                        newobject1.CustomerAddress2 = n.Address2;
                        newobject1.CustomerCity = n.City;
                        newobject1.CustomerCompany = "";
                        newobject1.CustomerCountry = n.Country;
                        newobject1.CustomerEmail = n.Email;
                        newobject1.CustomerFax = n.Fax;
                        newobject1.CustomerFirstName = n.FirstName;
                        newobject1.CustomerHouseNumber = "";
                        newobject1.CustomerInitial = n.Title;
                        newobject1.CustomerLastName = n.LastName;
                        newobject1.CustomerMobile = n.MobilePhone;
                        newobject1.CustomerName = n.Name;
                        newobject1.CustomerNumber = n.CustomerNumber;
                        newobject1.CustomerPhone = n.Phone;
                        newobject1.CustomerRegion = n.State;
                        newobject1.CustomerZip = n.ZipCode;

                        // Delivery fields come from the saved address, except that the email is
                        // the member's, and both phone and mobile take the address's cell number.
                        newobject1.DeliveryAddress = newobj.Address;
                        newobject1.DeliveryAddress2 = newobj.Address2;
                        newobject1.DeliveryCity = newobj.City;
                        newobject1.DeliveryCompany = "";
                        newobject1.DeliveryCountry = newobj.Country;
                        newobject1.DeliveryEmail = n.Email;
                        newobject1.DeliveryFax = newobj.Fax;
                        // Delivery names use the same positions as the display line above: 1 first
                        // name, 4 initial, 2 last name.
                        newobject1.DeliveryFirstName = newobj.CustomFieldValues.ElementAtOrDefault(1).Value;
                        newobject1.DeliveryHouseNumber = "";
                        newobject1.DeliveryInitial = newobj.CustomFieldValues.ElementAtOrDefault(4).Value;
                        newobject1.DeliveryLastName = newobj.CustomFieldValues.ElementAtOrDefault(2).Value;
                        newobject1.DeliveryMobile = newobj.Cell;
                        newobject1.DeliveryName = newobj.Name;
                        newobject1.DeliveryPhone = newobj.Cell;
                        newobject1.DeliveryRegion = newobj.State;
                        newobject1.DeliveryZip = newobj.Zip;
                        // The loading popup is pushed only after the request is built, so a
                        // failure while reading the address reaches the catch block before any
                        // popup is open.
                        LoadingPopupPage lpp = new LoadingPopupPage(3);
                        await this.Navigation.PushPopupAsync(lpp);

                        string status = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                        if (status == "Connected")
                        {
                            // Any shipping method already on the cart is cleared first, because a
                            // method chosen for the old address may not fit the new one; only a
                            // "success" result lets the change continue.
                            string result = await set_remove_Shipping_method("", "");
                            if (result == "success")
                            {
                                // The method label goes back to its prompt, matching the cleared
                                // method.
                                shipping_method_lbl.Text = "SELECT SHIPPING METHOD";
                                // Countries are fetched again so the delivery country is checked
                                // against the current list before the address is sent.
                                dt_country = await service.get_countries();
                                if (dt_country.Where(a => a.CountryName.ToLower() == newobject1.DeliveryCountry.ToLower()).Any())
                                {
                                    string response = await service.set_shipping_address(newobject1);
                                    if (response == "error")
                                    {
                                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                        {
                                            await this.Navigation.PopAllPopupAsync();
                                        }
                                        no_internet npp = new no_internet("Something went wrong");
                                        await this.Navigation.PushPopupAsync(npp);
                                    }
                                    else
                                    {
                                        // Prices are refreshed after the address is saved, since
                                        // delivery costs may depend on it.
                                        await get_latest_price();

                                        // Singapore addresses use delivery dates or
                                        // self-collection and never shipping methods; any other
                                        // country is offered shipping methods instead.
                                        if (x.Country.ToLower() == "singapore")
                                        {
                                            total_inclusive_footer_lbl.Text = "Total (Inclusive Of Taxes)";
                                            string result_time = await get_time_slot();

                                            if (result_time == "success")
                                            {
                                                // Self-collection takes priority: if any
                                                // self-collection dates came back, delivery
                                                // instructions and the date picker are hidden.
                                                if (self_coll_date_dt.Count > 0)
                                                {
                                                    delivery_instruction_main_stack.IsVisible = false;
                                                    delevry_date_time_stack.IsVisible = false;
                                                    self_collection_stack.IsVisible = true;
                                                }
                                                else
                                                {
                                                    if (date_collection_dt.Count > 0)
                                                    {
                                                        delivery_instruction_main_stack.IsVisible = true;
                                                        delevry_date_time_stack.IsVisible = true;
                                                        self_collection_stack.IsVisible = false;
                                                        // A default delivery time on the first date hides
                                                        // the time picker, since there is no time for the
                                                        // shopper to choose.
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
                                                        // Neither self-collection nor delivery dates came
                                                        // back, so the loading popup is replaced by a notice
                                                        // that no slot exists.
                                                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                        {
                                                            await this.Navigation.PopAllPopupAsync();
                                                        }
                                                        no_internet npp = new no_internet("No Self Collection and Delivery Date Time.");
                                                        await this.Navigation.PushPopupAsync(npp);
                                                    }
                                                }
                                                // Hidden whenever the time-slot lookup succeeds for
                                                // Singapore, whichever layout was picked above.
                                                shipping_method_stack.IsVisible = false;

                                            }
                                        }
                                        else
                                        {
                                            total_inclusive_footer_lbl.Text = "Total ";
                                            string result_time = await get_time_slot();
                                            if (result_time == "success")
                                            {
                                                if (self_coll_date_dt.Count > 0)
                                                {
                                                    delivery_instruction_main_stack.IsVisible = false;
                                                    delevry_date_time_stack.IsVisible = false;
                                                    self_collection_stack.IsVisible = true;
                                                }
                                                else
                                                {
                                                    delivery_instruction_main_stack.IsVisible = true;
                                                    // Shipping methods are fetched only for
                                                    // non-Singapore addresses without self-collection;
                                                    // the list is shown only when the call succeeds and
                                                    // returns at least one method.
                                                    string resultmethod = await get_shipping_method();

                                                    if ((resultmethod == "success") && (shipping_method_dt.Count > 0))
                                                    {
                                                        delevry_date_time_stack.IsVisible = false;
                                                        self_collection_stack.IsVisible = false;
                                                        shipping_method_stack.IsVisible = true;
                                                        ListView_shipping_method.ItemsSource = shipping_method_dt;
                                                        // The condition text shown is taken from the first
                                                        // method only.
                                                        shipping_method_condition_lbl.Text = shipping_method_dt.FirstOrDefault().DescriptionFromWebsiteSetting;
                                                    }
                                                }
                                            }
                                        }
                                        // Clears the loading popup on the success path; after an
                                        // "error" response the error popup opened above is removed
                                        // here too.
                                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                        {
                                            await this.Navigation.PopAllPopupAsync();
                                        }
                                    }
                                    // Runs after both the error and the success outcome of saving
                                    // the address: the overlay closes, the selection and the old
                                    // highlight are cleared, and the details section is shown.
                                    address_list.IsVisible = false;
                                    ListView.SelectedItem = null;
                                    old_address_stack.BackgroundColor = Color.Transparent;
                                    shipping_details_stack.IsVisible = true;
                                }
                                else
                                {
                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                    {
                                        await this.Navigation.PopAllPopupAsync();
                                    }
                                    no_internet npp = new no_internet("The selected country is not available to be shipped.");
                                    await this.Navigation.PushPopupAsync(npp);
                                }
                            }
                            else
                            {
                                // Reached when clearing the old shipping method did not return
                                // "success"; the address is not sent.
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await this.Navigation.PopAllPopupAsync();
                                }
                                no_internet npp = new no_internet("Something went wrong");
                                await this.Navigation.PushPopupAsync(npp);
                            }
                        }
                        else
                        {
                            // Offline after the loading popup was pushed, so it is popped before
                            // the connection notice.
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            {
                                await this.Navigation.PopAllPopupAsync();
                            }
                            no_internet npp = new no_internet("Please check your internet connection");
                            await this.Navigation.PushPopupAsync(npp);
                        }
                    }
                    catch (Exception exc)
                    {
                        // The report is started without waiting so it never delays the popups that
                        // follow.
                        _ = Task.Run(() => AnalyticsService.Report(exc));
                        // Same cancellation handling as in showUIAsync: a notice for four seconds,
                        // then the whole page is reloaded.
                        if (exc.ToString().Contains("TaskCanceledException"))
                        {
                            refresh rp = new refresh("Your shopping bag is updated");
                            await this.Navigation.PushPopupAsync(rp);
                            await Task.Delay(4000);
                            await Rg.Plugins.Popup.Extensions.NavigationExtension.RemovePopupPageAsync(this.Navigation, rp);
                            await showUIAsync();
                        }
                        else
                        {
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            {
                                await this.Navigation.PopAllPopupAsync();
                            }
                            no_internet ex = new no_internet("Something went wrong");
                            await this.Navigation.PushPopupAsync(ex);
                        }
                    }
                }
                else
                {
                    // No loading popup has been pushed on this path, so the notice is shown
                    // directly.
                    no_internet ex = new no_internet("Unable to ship to this country");
                    await this.Navigation.PushPopupAsync(ex);
                }
            }
        }
        /// <summary>
        /// Stores the payment order result in the field and reports "error" when the result is null
        /// or its client token is null or empty, for example a token of "" gives "error".
        /// </summary>
        public async Task<string> get_token()
        {
            newobject = await service.get_token(CART_ID);
            if (newobject == null)
            {
                return "error";
            }
            else
            {
                if ((newobject.ClientToken == null) || (newobject.ClientToken == ""))
                {
                    return "error";
                }
                else
                {
                    return "success";
                }
            }
        }
        public async Task<string> get_cart_item()
        {
            // This local hides the payment order field of the same name, so the field is left
            // untouched here.
            model.api_cls.cart_and_order_get_final.RootObject newobject = await service.get_cart_item();
            if (newobject == null)
            {
                return "error";
            }
            else
            {
                // Clear then Add leaves the collection holding exactly the one fetched cart, and
                // views bound to it update; on "error" the old contents are kept.
                Dt_cart_obj.Clear();
                Dt_cart_obj.Add(newobject);
                return "success";
            }
        }
        public async Task<string> get_pure_cart_item()
        {
            // Also a local that hides the payment order field; only Dt_cart_pure_obj changes.
            model.api_cls.get_pure_cart.RootObject newobject = await service.get_pure_cart_item();
            if (newobject == null)
            {
                return "error";
            }
            else
            {
                // Same replace-with-one-item pattern as get_cart_item; a null result leaves the
                // existing item in place.
                Dt_cart_pure_obj.Clear();
                Dt_cart_pure_obj.Add(newobject);
                return "success";
            }
        }
    }
}
