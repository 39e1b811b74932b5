/*
 * Handles the save action on the billing step of account creation. It checks the two required
 * address blocks and then either lists every missing or invalid field in one error popup, or
 * builds a registration request and sends it. The request combines values the page already holds
 * (name, email, password, title, contact preference, country prefix) with the addresses typed on
 * this form, plus up to two optional shipping blocks when they are shown. After createuser reports
 * success, the code logs in and then calls add_address1, and it reveals the success message only
 * when both succeed. A loading popup is shown first, and each path that ends in a message clears
 * the popup stack before showing its own result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Maps;
using Xamarin.Essentials;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using static SELLEREL.model.api_cls.register_user_cls;
using SELLEREL.model.api_cls;


namespace SELLEREL
{
    public partial class Create_account_billing : ContentPage
    {
        async void save_tap(object sender, System.EventArgs e)
        {
            // The loading popup is pushed before any work starts. It is removed by the
            // PopAllPopupAsync calls in the branches below, since there is no finally block to do
            // it.
            var loading = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(loading, true);
            // The try covers validation, request building and all network calls, so any exception
            // ends in the catch below, which reports it and shows a generic message.
            try
            {
               
                    // There is one slot for each field of the first address block: null means the
                    // field passed, and a string is the message to show. All twelve slots are
                    // passed by position to the error popup, so their order matters.
                    String v_email_err = null;
                    String v_last_name_err = null;
                    String v_first_name_err = null;
                    String v_country_err = null;
                    String v_postal_code_err = null;
                    String v_addr1_err = null;
                    String v_addr2_err = null;
                    String v_city_err = null;
                    String v_state_err = null;
                    String v_citycode_err = null;
                    String v_areacode_err = null;
                    String v_contno_err = null;

                // bill 2
                    String vs_email_err = null;
                    // These are the same twelve slots for the second block, which uses the b1_
                    // controls.
                    String vs_last_name_err = null;
                    String vs_first_name_err = null;
                    String vs_country_err = null;
                    String vs_postal_code_err = null;
                    String vs_addr1_err = null;
                    String vs_addr2_err = null;
                    String vs_city_err = null;
                    String vs_state_err = null;
                    String vs_citycode_err = null;
                    String vs_areacode_err = null;
                    String vs_contno_err = null;
                
                // bill1
                    if (b_email.Text == "" || b_email.Text == null)
                    {
                        // Empty and null both count as missing. The comparison is with the empty
                        // string and not with trimmed text, so a value made only of spaces passes
                        // this test.
                        v_email_err = "Please fill in Email Address";
                    }
                    else if (App.validate("email", b_email.Text) != "success")
                    {
                        // The format check is done by App.validate, which must return exactly
                        // "success" for the address to be accepted. Any other return value is
                        // treated as an invalid address.
                        v_email_err = "Please enter a valid Email Address";
                    }
                    else
                    { b_email.Text.Trim(); }

                    // The other fields in this block use the same empty-or-null test, each with
                    // its own message. No failed field stops the later ones from being checked, so
                    // the popup can list every problem at once.
                    if (b_lname.Text == "" || b_lname.Text == null)
                    {
                        v_last_name_err = "Please fill in Last Name";
                    }
                    else
                    { b_lname.Text.Trim(); }

                    if (b_fname.Text == "" || b_fname.Text == null)
                    {
                        v_first_name_err = "Please fill in First Name";
                    }
                    else
                    { b_fname.Text.Trim(); }

                    // The country is picked from a list rather than typed, so it counts as unset
                    // only while the label still shows its placeholder text. The comparison is
                    // exact and case-sensitive, and the chosen name is used later to look up the
                    // country code.
                    if (b_Countrylbl.Text == "SELECT COUNTY OF RESIDENCE")
                    {
                        v_country_err = "Please fill in Country";
                    }
                    else
                    { b_Countrylbl.Text.Trim(); }

                    if (b_postal_code.Text == "" || b_postal_code.Text == null)
                    {
                        v_postal_code_err = "Please fill in Postal";
                    }
                    else
                    { b_postal_code.Text.Trim(); }

                    if (b_addr_line1.Text == "" || b_addr_line1.Text == null)
                    {
                        v_addr1_err = "Please fill in Address Line1";
                    }
                    else
                    { b_addr_line1.Text.Trim(); }

                    // The second address line is required here just like the first.
                    if (b_addr_line2.Text == "" || b_addr_line2.Text == null)
                    {
                        v_addr2_err = "Please fill in Address Line2";
                    }
                    else
                    { b_addr_line2.Text.Trim(); }

                    if (b_city.Text == "" || b_city.Text == null)
                    {
                        v_city_err = "Please fill in City";
                    }
                    else
                    { b_city.Text.Trim(); }

                    if (b_state.Text == "" || b_state.Text == null)
                    {
                        v_state_err = "Please fill in State";
                    }
                    else
                    { b_state.Text.Trim(); }

                    // City code, area code and contact number are checked only for presence; no
                    // digit or length rule is applied.
                    if (b_cty_code.Text == "" || b_cty_code.Text == null)
                    {
                        v_citycode_err = "Please fill in City Code";
                    }
                    else
                    { b_cty_code.Text.Trim(); }

                    if (b_area_code.Text == "" || b_area_code.Text == null)
                    {
                        v_areacode_err = "Please fill in Area Code";
                    }
                    else
                    { b_area_code.Text.Trim(); }

                    if (b_contact_no.Text == "" || b_contact_no.Text == null)
                    {
                        v_contno_err = "Please fill in Contact Number";
                    }
                    else
                    { b_contact_no.Text.Trim(); }



                //bill 2

                    if (b1_email.Text == "" || b1_email.Text == null)
                    {
                        // The second block repeats the first block's rules field by field and
                        // writes its messages into the vs_ slots.
                        vs_email_err = "Please fill in Email Address";
                    }
                    else if (App.validate("email", b1_email.Text) != "success")
                    {
                        vs_email_err = "Please enter a valid Email Address";
                    }
                    else
                    { b1_email.Text.Trim(); }

                    if (b1_lname.Text == "" || b1_lname.Text == null)
                    {
                        vs_last_name_err = "Please fill in Last Name";
                    }
                    else
                    { b1_lname.Text.Trim(); }

                    if (b1_fname.Text == "" || b1_fname.Text == null)
                    {
                        vs_first_name_err = "Please fill in First Name";
                    }
                    else
                    { b1_fname.Text.Trim(); }

                    // The same exact placeholder comparison decides whether the second block's
                    // country is set.
                    if (b1_Countrylbl.Text == "SELECT COUNTY OF RESIDENCE")
                    {
                        vs_country_err = "Please fill in Country";
                    }
                    else
                    { b1_Countrylbl.Text.Trim(); }

                    if (b1_postal_code.Text == "" || b1_postal_code.Text == null)
                    {
                        vs_postal_code_err = "Please fill in Postal";
                    }
                    else
                    { b1_postal_code.Text.Trim(); }

                    if (b1_addr_line1.Text == "" || b1_addr_line1.Text == null)
                    {
                        vs_addr1_err = "Please fill in Address Line1";
                    }
                    else
                    { b1_addr_line1.Text.Trim(); }

                    if (b1_addr_line2.Text == "" || b1_addr_line2.Text == null)
                    {
                        vs_addr2_err = "Please fill in Address Line2";
                    }
                    else
                    { b1_addr_line2.Text.Trim(); }

                    if (b1_city.Text == "" || b1_city.Text == null)
                    {
                        vs_city_err = "Please fill in City";
                    }
                    else
                    { b1_city.Text.Trim(); }

                    if (b1_state.Text == "" || b1_state.Text == null)
                    {
                        vs_state_err = "Please fill in State";
                    }
                    else
                    { b1_state.Text.Trim(); }

                    if (b1_cty_code.Text == "" || b1_cty_code.Text == null)
                    {
                        vs_citycode_err = "Please fill in City Code";
                    }
                    else
                    { b1_cty_code.Text.Trim(); }

                    if (b1_area_code.Text == "" || b1_area_code.Text == null)
                    {
                        vs_areacode_err = "Please fill in Area Code";
                    }
                    else
                    { b1_area_code.Text.Trim(); }

                    if (b1_contact_no.Text == "" || b1_contact_no.Text == null)
                    {
                        vs_contno_err = "Please fill in Contact Number";
                    }
                    else
                    { b1_contact_no.Text.Trim(); }
                

                // A single non-null slot among the 24 sends the user to the error popup instead of
                // saving. The network is not touched until every field passes.
                if (v_email_err != null ||
                        v_last_name_err != null ||
                        v_first_name_err != null ||
                        v_country_err != null ||
                        v_postal_code_err != null ||
                        v_addr1_err != null ||
                        v_addr2_err != null ||
                        v_city_err != null ||
                        v_state_err != null ||
                        v_citycode_err != null ||
                        v_areacode_err != null ||
                        v_contno_err != null||
                        vs_email_err != null ||
                        vs_last_name_err != null ||
                        vs_first_name_err != null ||
                        vs_country_err != null ||
                        vs_postal_code_err != null ||
                        vs_addr1_err != null ||
                        vs_addr2_err != null ||
                        vs_city_err != null ||
                        vs_state_err != null ||
                        vs_citycode_err != null ||
                        vs_areacode_err != null ||
                        vs_contno_err != null)
                {
                    // This clears the loading popup before the error popup appears. The Any()
                    // guard means the pop is only attempted when something is on the stack.
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }
                    // The arguments are positional: first the twelve first-block messages, then
                    // the twelve second-block messages, each null when its field passed.
                    var more_popup = new create_user_2page_error_popup(v_email_err, v_last_name_err, v_first_name_err, v_country_err, v_postal_code_err,v_addr1_err,v_addr2_err,v_city_err,v_state_err,v_citycode_err,v_areacode_err,v_contno_err,
                                                                        vs_email_err,vs_last_name_err,vs_first_name_err,vs_country_err,vs_postal_code_err,vs_addr1_err,vs_addr2_err,vs_city_err,vs_state_err,vs_citycode_err,vs_areacode_err,vs_contno_err);
                    await Navigation.PushPopupAsync(more_popup, true);
                }
                else
                {
                    // Connectivity is checked only after validation, so a user who is offline
                    // still sees field errors first.
                    if (CrossConnectivity.Current.IsConnected)//true if reacheable
                   {
                    // RootObject carries two forms of the same registration: DWProfile, a flat
                    // profile, and ProfileCreateDTO, the structured one with password, membership,
                    // purchase and profile parts.
                    RootObject r = new RootObject();
                    DWProfile d = new DWProfile();
                    // Address, city, state, zip and mobile come from the first block's entries.
                    // Name, country, title and the receive flags come from page fields instead.
                    d.Address = b_addr_line1.Text;
                    d.Address_2 = b_addr_line2.Text;
                    d.Address_3 = null;
                    // This CountryCode is the phone prefix, not the code looked up from dt_country
                    // further down.
                    d.CountryCode = p_country_prefix_number;
                    d.DWCity = b_city.Text;
                    d.DWCountry = p_country;
                    d.DWDOB = null;
                    d.DWFirstName = p_fname;
                    d.DWLastName = p_lname;
                    d.DWMobile = b_contact_no.Text;
                    d.DWNickName = null;
                    // One flag drives all three channels, so email, phone and SMS consent always
                    // match.
                    d.DWReceiveEmail = p_is_receive;
                    d.DWReceivePhone = p_is_receive;
                    d.DWReceiveSMS = p_is_receive;
                    d.DWState = b_state.Text;
                    d.DWTitle = p_type;
                    d.DWZipCode = b_postal_code.Text;
                    r.DWProfile = d;

                    ProfileCreateDTO pdto = new ProfileCreateDTO();
                    // The password comes from page state, not from this form.
                    pdto.Password = p_pwd;

                    // Membership is sent with every field null.
                    Membership ms = new Membership();
                    ms.CardName = null;
                    ms.Date = null;
                    ms.Description = null;
                    ms.LocationCode = null;
                    ms.MemberNumber = null;
                    ms.MemberType = null;
                    ms.PromoCode = null;
                    ms.Registrator = null;
                    ms.SalePerson = null;
                    pdto.Membership = ms;

                    // The purchase fields are null, but Items and Payments are set to empty lists,
                    // so the request carries empty collections rather than missing ones.
                    Purchase pr = new Purchase();
                    pr.Description = null;
                    pr.DeviceId = null;
                    pr.DeviceType = null;

                    List<PurchaseItem> pi = new List<PurchaseItem>();
                    pr.Items = pi;

                    pr.OperatorId = null;

                    List<PurchasePayment> pp = new List<PurchasePayment>();
                    pr.Payments = pp;

                    pr.POSId = null;
                    pr.PromotionCodes = null;
                    pr.ReceiptNumber = null;
                    pr.ReceiptNumber = null;
                    pr.StoreCode = null;
                    pr.TransactionDate = null;
                    pdto.Purchase = pr;

                    // add1 collects every address for Profile.Addresses in a fixed order: HOME,
                    // SHIPPING, then SHIPPING1 and SHIPPING2 when their blocks are visible. For
                    // example, with bill_2 shown and bill_3 hidden, the list holds three entries.
                    List<Address> add1 = new List<Address>();
                    // This maps the selected country name to its CountryCode2 by matching
                    // CountryName in dt_country. If no entry matches, FirstOrDefault yields null
                    // and reading CountryCode2 throws, which ends in the catch block's generic
                    // message.
                    string cadd1 = dt_country.Where(x => x.CountryName == b_Countrylbl.Text).ToList().FirstOrDefault().CountryCode2;
                    Address ad1 = new Address();
                    ad1.Address1 = b_addr_line1.Text;
                    ad1.Address2 = b_addr_line2.Text;
                    // Address3 holds the country's display name, while CountryCode holds the code
                    // that was looked up.
                    ad1.Address3 = b_Countrylbl.Text;
                    ad1.Address4 = null;
                    // DefaultAddress further down points to this type, so the two must stay the
                    // same string.
                    ad1.AddressType = "HOME";
                    ad1.City = b_city.Text;
                    ad1.CityCode = null;
                    ad1.CountryCode = cadd1;
                    ad1.District = null;
                    ad1.DistrictCode = "";
                    ad1.PostalCode = b_postal_code.Text;
                    ad1.State = b_state.Text;
                    ad1.StateValue = null;
                    ad1.SubDistrict = null;
                    ad1.SubDistrictCode = null;
                    add1.Add(ad1);



                    // The second block is always added as SHIPPING, right after HOME.
                    string cadd2 = dt_country.Where(x => x.CountryName == b1_Countrylbl.Text).ToList().FirstOrDefault().CountryCode2;
                    Address ad2 = new Address();
                    ad2.Address1 = b1_addr_line1.Text;
                    ad2.Address2 = b1_addr_line2.Text;
                    ad2.Address3 = b1_Countrylbl.Text;
                    ad2.Address4 = null;
                    ad2.AddressType = "SHIPPING";
                    ad2.City = b1_city.Text;
                    ad2.CityCode = null;
                    ad2.CountryCode = cadd2;
                    ad2.District = null;
                    ad2.DistrictCode = "";
                    ad2.PostalCode = b1_postal_code.Text;
                    ad2.State = b1_state.Text;
                    ad2.StateValue = null;
                    ad2.SubDistrict = null;
                    ad2.SubDistrictCode = null;
                    add1.Add(ad2);

                    // Whether an optional block is added depends only on whether its container is
                    // visible. Its b2_ fields go through none of the empty checks above.
                    if (bill_2.IsVisible == true)
                    {
                        string cadd3 = dt_country.Where(x => x.CountryName == b2_Countrylbl.Text).ToList().FirstOrDefault().CountryCode2;
                        Address ad3 = new Address();
                        ad3.Address1 = b2_addr_line1.Text;
                        ad3.Address2 = b2_addr_line2.Text;
                        ad3.Address3 = b2_Countrylbl.Text;
                        ad3.Address4 = null;
                        ad3.AddressType = "SHIPPING1";
                        ad3.City = b2_city.Text;
                        ad3.CityCode = null;
                        ad3.CountryCode = cadd3;
                        ad3.District = null;
                        ad3.DistrictCode = "";
                        ad3.PostalCode = b2_postal_code.Text;
                        ad3.State = b2_state.Text;
                        ad3.StateValue = null;
                        ad3.SubDistrict = null;
                        ad3.SubDistrictCode = null;
                        add1.Add(ad3);
                    }

                    // The local names cadd3 and ad3 can be reused because each lives inside its
                    // own if block; this entry is typed SHIPPING2.
                    if (bill_3.IsVisible == true)
                    {
                        string cadd3 = dt_country.Where(x => x.CountryName == b3_Countrylbl.Text).ToList().FirstOrDefault().CountryCode2;
                        Address ad3 = new Address();
                        ad3.Address1 = b3_addr_line1.Text;
                        ad3.Address2 = b3_addr_line2.Text;
                        ad3.Address3 = b3_Countrylbl.Text;
                        ad3.Address4 = null;
                        ad3.AddressType = "SHIPPING2";
                        ad3.City = b3_city.Text;
                        ad3.CityCode = null;
                        ad3.CountryCode = cadd3;
                        ad3.District = null;
                        ad3.DistrictCode = "";
                        ad3.PostalCode = b3_postal_code.Text;
                        ad3.State = b3_state.Text;
                        ad3.StateValue = null;
                        ad3.SubDistrict = null;
                        ad3.SubDistrictCode = null;
                        add1.Add(ad3);
                    }


                    // Profile holds the address list built above together with the contact,
                    // interest and identity fields set below.
                    Profile p = new Profile();
                    p.Addresses = add1;

                    // EMAIL, SMS and CALL all get the same value from p_is_receive: true gives Y
                    // for each, and false gives N for each.
                    List<ContactPreference> cp = new List<ContactPreference>();
                    ContactPreference c1 = new ContactPreference();
                    c1.Code = "EMAIL";
                    if (p_is_receive == true)
                        c1.Value = "Y";
                    else
                        c1.Value = "N";
                    cp.Add(c1);

                    ContactPreference c2 = new ContactPreference();
                    c2.Code = "SMS";
                    if (p_is_receive == true)
                        c2.Value = "Y";
                    else
                        c2.Value = "N";
                    cp.Add(c2);

                    ContactPreference c3 = new ContactPreference();
                    c3.Code = "CALL";
                    if (p_is_receive == true)
                        c3.Value = "Y";
                    else
                        c3.Value = "N";
                    cp.Add(c3);
                    p.ContactPreferences = cp;

                    // Contact persons are sent as an empty list.
                    List<ContactPerson> cper = new List<ContactPerson>();
                    p.ContactPersons = cper;

                    // A single interest with code TNC01 and value Y is always included.
                    List<Interest> intt = new List<Interest>();
                    Interest n = new Interest();
                    n.Code = "TNC01";
                    n.Value = "Y";
                    intt.Add(n);
                    p.Interests = intt;

                    // This is today's UTC date at midnight, turned into text in the current
                    // culture's default format, so the exact string depends on the device's
                    // settings.
                    p.DateJoined = DateTime.UtcNow.Date.ToString();
                    p.DefaultAddress = "HOME";
                    p.DOB = null;
                    p.Email = p_email;
                    p.FirstName = p_fname;
                    p.GenderCode = null;
                    p.HomePhone = null;
                    p.HomePhoneCountryCode = null;
                    p.IC = null;
                    p.JoinLocation = "LWEB";
                    p.LastName = p_lname;
                    // Only the contact number field is sent as Mobile, with
                    // p_country_prefix_number as its country code.
                    p.Mobile = b_contact_no.Text;
                    p.MobileCountryCode = p_country_prefix_number;
                    p.NationalityCode = null;
                    p.NickName = null;
                    p.OfficePhone = null;
                    p.OfficePhoneCountryCode = null;
                    p.Remark = null;
                    p.Title = p_type;
                    pdto.Profile = p;
                    r.ProfileCreateDTO = pdto;

                    // createuser returns the service's raw status text. The branches below test it
                    // with Contains, which is case-sensitive.
                    string statuss = "";
                    statuss = await createuser(r);
                    
                    // A status containing SUCCESS only means the account was created. Login and
                    // address saving must follow in this order, because add_address1 runs only
                    // after loginasyn returns success.
                    if (statuss.Contains("SUCCESS"))
                    {
                        var login = await loginasyn();

                        // loginasyn reports its result as a string: "error" shows a credentials
                        // message and "success" continues. Any other value takes neither branch.
                        if (login == "error")
                        {
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                            var no_intent = new no_internet("Invalid Email Address or Password");
                            await Navigation.PushPopupAsync(no_intent, true);
                        }
                        else if (login == "success")
                        {
                            // add_address1 must also return exactly "success" for the page to show
                            // its success message. Any other result is reported as a generic
                            // failure, even though createuser has already succeeded.
                            var success_add = await add_address1();

                            if (success_add == "success")
                            {
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Navigation.PopAllPopupAsync(true);
                                }
               
                                // Success is shown inline on the page rather than in a popup, once
                                // the loading popup has been cleared.
                                success_msg_stack.IsVisible = true;
                                                       
                            }
                            else
                            {
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Navigation.PopAllPopupAsync(true);
                                }
                                var no_intent = new no_internet("Something went wrong");
                                await Navigation.PushPopupAsync(no_intent, true);
                            }
                        }
                    }
                    else
                    {
                        // Registration failures are split by message text: the service's
                        // duplicate-email text gets its own popup, and every other status gets the
                        // generic one.
                        if (statuss.Contains("Email is already exist"))
                        {
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                            var no_intent = new no_internet("This email already exist");
                            await Navigation.PushPopupAsync(no_intent, true);
                        }
                        else
                        {
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                            var no_intent = new no_internet("Something went wrong");
                            await Navigation.PushPopupAsync(no_intent, true);
                        }
                    }

                    }
                   else
                    {
                        //show pop for connection
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        {
                            // When the device reports no connection, the loading popup is removed
                            // and a connectivity message replaces it.
                            await Navigation.PopAllPopupAsync(true);
                        }
                        var no_intent = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(no_intent, true);
                    }
                } // val
            }
            catch (Exception ex)
            {
                // The report is started with Task.Run and not awaited, so the popup appears
                // without waiting for the report to finish. The label and literal arguments are
                // passed through unchanged.
                Task.Run(() => AnalyticsService.Report(ex,"save_tap",907,"C:\\00_Projects\\BELVEVO Mobile Project\\SELLEREL\\SELLEREL\\Create_account_billing.xaml.cs"));
                // As in the other branches, the loading popup is removed before the error popup is
                // pushed.
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);
                }
                var no_intent = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(no_intent, true);
            }

        }

        /// <summary>
        /// This passes the request straight to the service object's createuser and returns its
        /// status string unchanged. save_tap relies on that string containing SUCCESS or the
        /// duplicate-email text.
        /// </summary>
        public async Task<string> createuser(RootObject r)
        {
            return await service.createuser(r);
        }
    }
}
