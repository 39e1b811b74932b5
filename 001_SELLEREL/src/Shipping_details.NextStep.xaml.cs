/*
 * Checks the shipping step of checkout and either shows a message popup naming the first missing
 * input or moves the user on. The handler puts up a loading popup, checks connectivity and
 * recomputes a minimum-purchase subtotal from the first cart's order lines. It then saves any
 * delivery instruction and requires one of the three address checkboxes to be ticked. Next it
 * branches on which address panel is visible (saved-address dropdown, new-address form or neither)
 * and which fulfilment panel is visible (delivery date and time, shipping method or
 * self-collection). Valid paths call GoToNextPage or push order_placed. Every message path clears
 * the popup stack before pushing a no_internet popup, and the catch block reports exceptions and
 * treats TaskCanceledException as a cart refresh.
 */
using System;
using System.Linq;
using SELLEREL.model.api_cls;
using System.Threading.Tasks;
using Xamarin.Forms;
using XamForms.Controls;
using Rg.Plugins.Popup.Services;
using static SELLEREL.model.api_cls.cart_and_order_get_final;
using static SELLEREL.order_summary;
using Rg.Plugins.Popup.Extensions;
using Plugin.Connectivity;

namespace SELLEREL
{
    public partial class Shipping_details : ContentPage
    {
        /// <summary>
        /// Event handler, so it is async void and nothing awaits it. Control flows strictly top to
        /// bottom through nested checks. Each message path ends the tap, and the user must tap
        /// again after fixing the input. All checks read live control state (label text, image
        /// sources, visibility), so the outcome depends on what the page shows at the moment of the
        /// tap, not on any stored model.
        /// </summary>
        async void next_step(object sender, EventArgs e)
        {
            // The loading popup is pushed before the try block. This same instance is handed to
            // GoToNextPage on the paths that proceed. The message paths do not remove it by
            // reference; they pop the whole popup stack instead.
            LoadingPopupPage loadingPage = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(loadingPage, true);

            // Everything after the loading popup runs inside this try, including server calls and
            // the LINQ over the cart. Any exception, such as a null cart or a null DiscountType,
            // ends in the catch block below rather than escaping the async void handler.
            try
            {
                // Maps IsConnected to a string and compares it, which is equivalent to testing
                // IsConnected directly. When IsConnected is true the string is "Connected" and the
                // checkout checks run. Otherwise the last else shows the connection message.
                if ((CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection") == "Connected")
                {
                    // Base amount for the minimum-purchase rule: the sum of Price.Price over
                    // product lines (non-empty ProductId and Type "0") whose DiscountType is
                    // "none" in any letter case. Example: undiscounted lines priced 30 and 25 give
                    // 55. Product lines with any other DiscountType are left out entirely.
                    // FirstOrDefault on an empty cart returns null, so the OrderDTO access throws,
                    // and the catch block shows "Something went wrong".
                    double minpurchase_final = Dt_cart_obj.FirstOrDefault().OrderDTO.OrderLines.Where(a => a.ProductId != "" && a.Type == "0" && a.DiscountType.ToLower() == "none").Sum(a => a.Price.Price);

                    // Selects percentage-discount lines: no ProductId, Type other than "0" and
                    // DiscountType "percentage". The query is lazy, so it is evaluated once by Any
                    // and again by the foreach below.
                    var min_purchase_disc_percent = Dt_cart_obj.FirstOrDefault().OrderDTO.OrderLines.Where(a => a.ProductId == "" && a.Type != "0" && a.DiscountType.ToLower() == "percentage");
                    if (min_purchase_disc_percent.Any())
                    {
                        // Accumulates the prices of all matching percentage-discount lines into
                        // one combined discount.
                        double combin_min_disc = 0;
                        foreach (var item in min_purchase_disc_percent)
                        {
                            combin_min_disc += item.Price.Price;
                        }

                        // The combined value is negated and then subtracted. A discount line
                        // priced -6 therefore becomes 6, and the base of 55 drops to 49. A line
                        // stored with a positive price would instead raise the base by that
                        // amount.
                        combin_min_disc = combin_min_disc * (-1);
                        minpurchase_final -= combin_min_disc;
                    }

                    // The threshold is inclusive: 50 passes and 49.99 fails. Only
                    // percentage-discount lines lower the base. A cart below the threshold skips
                    // every other check and shows the minimum-purchase message from the final else
                    // of this block.
                    if (minpurchase_final >= 50)
                    {
                        // Checkbox state is inferred from which image file each checkbox shows.
                        // The `as` cast yields null when a Source is not a FileImageSource. The
                        // comparison below treats "checkbox1.png" as the ticked image.
                        var checker_check_box_same_as_billing = check_box_img_same_as_billing.Source as FileImageSource;
                        var checker_check_box_saved_addrs = check_box_img_saved_addrs.Source as FileImageSource;
                        var checker_check_box_new_addrs = check_box_img_new_addrs.Source as FileImageSource;

                        // Result of the delivery-instruction step. Only the exact string "success"
                        // lets the address checks run.
                        string resultx = "";

                        // An empty or null instruction skips the server call and counts as
                        // success. Text made only of spaces is not empty here, so it is sent.
                        if (delivery_instruction_entry.Text == "" || delivery_instruction_entry.Text == null)
                        {
                            resultx = "success";
                        }
                        else
                        {
                            // set_Delivery_instruction is awaited before any address validation. A
                            // non-"success" result ends in "Something went wrong" even when the
                            // address inputs are valid. A successful save is not rolled back if a
                            // later check fails.
                            resultx = await set_Delivery_instruction();
                        }

                        if (resultx == "success")
                        {
                            // At least one of the three address checkboxes must show the ticked
                            // image. If none does, the else at the end shows "Please select any of
                            // the Shipping  Address." The code does not require that only one is
                            // ticked; the visible panels decide the path below.
                            if ((string)checker_check_box_same_as_billing == "checkbox1.png" || (string)checker_check_box_saved_addrs == "checkbox1.png" || (string)checker_check_box_new_addrs == "checkbox1.png")
                            {
                                // Saved-address path: the dropdown is visible. This branch never
                                // sends an address to the server. It only checks that an address
                                // label has been chosen and then hands off by fulfilment type.
                                if (shipping_drop_down.IsVisible)
                                {
                                    // Compares against the placeholder text. Any other text in the
                                    // label counts as a chosen address.
                                    if (address_lbl.Text == "SELECT AN ADDRESS")
                                    {
                                        // Pattern repeated before every message: if any popup is
                                        // on the stack, which includes the loading popup pushed at
                                        // the start, all popups are popped first. The message then
                                        // appears alone rather than stacked over the spinner.
                                        // PopupStack is read from the plugin singleton, so popups
                                        // pushed from other pages also count.
                                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                        {
                                            await (Navigation.PopAllPopupAsync(true));
                                        }
                                        // no_internet is the popup type used for every user-facing
                                        // message in this handler, including validation prompts
                                        // that have nothing to do with connectivity.
                                        no_internet no_int = new no_internet("Please select a Shipping Address");
                                        await Navigation.PushPopupAsync(no_int, true);
                                    }
                                    else
                                    {

                                        if (delevry_date_time_stack.IsVisible) // Self Collection Or deliver
                                        {
                                            // The fulfilment panels are tested in a fixed order:
                                            // delivery date and time, then shipping method, then
                                            // self-collection. Only the first visible one is
                                            // checked. If none of the three is visible, no branch
                                            // runs and the handler returns with the loading popup
                                            // still on screen.
                                            if (date_lbl.Text == "PREFERRED DELIVERY DATE*")
                                            {
                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please select Delivery Date");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (time_lbl.Text == "PREFERRED DELIVERY TIME*")
                                            {
                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please select Delivery Time");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else
                                            {
                                                // Delivery with a saved address passes true, the
                                                // chosen date and time labels, and an empty location
                                                // to GoToNextPage. The date and time are passed as
                                                // the label text itself, not as parsed values.
                                                await GoToNextPage(loadingPage, true, date_lbl.Text, time_lbl.Text, "");
                                            }
                                        }
                                        else if (shipping_method_stack.IsVisible)
                                        {

                                            // The shipping-method label must differ from its
                                            // placeholder before the user can proceed.
                                            if (shipping_method_lbl.Text == "SELECT SHIPPING METHOD")
                                            {
                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please select shipping method.");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else
                                            {
                                                // The shipping-method path passes false and three
                                                // empty strings. It is the only GoToNextPage call
                                                // that carries no date, time or location.
                                                await GoToNextPage(loadingPage, false, "", "", "");
                                            }

                                        }
                                        else if (self_collection_stack.IsVisible)
                                        {
                                            // Self-collection needs both a date and a location.
                                            // The date is checked first, so a user missing both is
                                            // told about the date.
                                            if (sel_coll_date_lbl.Text == "PLEASE SELECT A DATE")
                                            {
                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please select Self-Collection Date");

                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (self_coll_shop_lbl.Text == "SELECT LOCATION")
                                            {
                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please select Self-Collection Location");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else
                                            {
                                                // Self-collection with a saved address passes the
                                                // date label, an empty time and the shop label.
                                                // Unlike the other self-collection path, nothing is
                                                // sent to set_shipping_address first.
                                                await GoToNextPage(loadingPage, true, sel_coll_date_lbl.Text, "", self_coll_shop_lbl.Text);
                                            }
                                        }
                                    }

                                }
                                else if (new_shipping_addrs_1.IsVisible)
                                {
                                    // The country comes from a picker label, so it is tested
                                    // against its placeholder text rather than for null or empty.
                                    if (b1_Countrylbl.Text == "COUNTRY*")
                                    {
                                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                        {
                                            await (Navigation.PopAllPopupAsync(true));
                                        }
                                        no_internet no_int = new no_internet("Please Select Country of Residence");
                                        await Navigation.PushPopupAsync(no_int, true);
                                    }
                                    else
                                    {
                                        if (delevry_date_time_stack.IsVisible) // Self Collection Or deliver
                                        {
                                            if (date_lbl.Text == "PREFERRED DELIVERY DATE*")
                                            {
                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please select Delivery Date");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (time_lbl.Text == "PREFERRED DELIVERY TIME*")
                                            {
                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please select Delivery Time");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (b1_type_lbl.Text == "TITLE*")
                                            {
                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please select Title");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (b1_fname.Text == null || b1_fname.Text == "")
                                            {

                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please fill in First Name");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (b1_lname.Text == null || b1_lname.Text == "")
                                            {

                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please fill in Last Name");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (b1_postal_code.Text == null || b1_postal_code.Text == "")
                                            {

                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please fill in Postal Code");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (b1_addr_line1.Text == null || b1_addr_line1.Text == "")
                                            {

                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please fill in Address Line 1");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (b1_city.Text == null || b1_city.Text == "")
                                            {

                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please fill in City");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (cty_code.Text == null || cty_code.Text == "")
                                            {

                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please fill in CTY Code");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (b1_contact_no.Text == null || b1_contact_no.Text == "")
                                            {

                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please fill in Mobile Number");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else
                                            {
                                                // Builds the address payload for the cart identified
                                                // by CART_ID. The Customer* fields come from
                                                // bil_addrs, the billing address already held by the
                                                // page. The Delivery* fields come from the
                                                // new-address form. Company, house number and fax
                                                // are sent as empty strings.
                                                set_billing_method_cls billing_cl = new set_billing_method_cls();
                                                billing_cl.Id = CART_ID;
                                                billing_cl.CustomerAddress = bil_addrs.Address1;
                                                billing_cl.CustomerAddress2 = bil_addrs.Address2;
                                                billing_cl.CustomerCity = bil_addrs.City;
                                                billing_cl.CustomerCompany = "";
                                                billing_cl.CustomerCountry = bil_addrs.Country;
                                                billing_cl.CustomerEmail = bil_addrs.Email;
                                                billing_cl.CustomerFax = bil_addrs.Fax;
                                                billing_cl.CustomerFirstName = bil_addrs.FirstName;
                                                billing_cl.CustomerHouseNumber = "";
                                                billing_cl.CustomerInitial = bil_addrs.Title;
                                                billing_cl.CustomerLastName = bil_addrs.LastName;
                                                billing_cl.CustomerMobile = bil_addrs.MobilePhone;
                                                billing_cl.CustomerName = bil_addrs.Name;
                                                billing_cl.CustomerNumber = bil_addrs.CustomerNumber;
                                                billing_cl.CustomerPhone = bil_addrs.Phone;
                                                billing_cl.CustomerRegion = bil_addrs.State;
                                                billing_cl.CustomerZip = bil_addrs.ZipCode;

                                                billing_cl.DeliveryAddress = b1_addr_line1.Text;
                                                billing_cl.DeliveryAddress2 = b1_addr_line2.Text;
                                                billing_cl.DeliveryCity = b1_city.Text;
                                                billing_cl.DeliveryCompany = "";
                                                // The delivery country is the picker label text,
                                                // which the earlier check guarantees is not the
                                                // placeholder.
                                                billing_cl.DeliveryCountry = b1_Countrylbl.Text;
                                                // The form has no email field of its own; the
                                                // billing email is reused for delivery.
                                                billing_cl.DeliveryEmail = bil_addrs.Email;
                                                billing_cl.DeliveryFax = "";
                                                billing_cl.DeliveryFirstName = b1_fname.Text;
                                                billing_cl.DeliveryHouseNumber = "";
                                                // DeliveryInitial takes the title label text, the
                                                // same value the title check above required to be
                                                // chosen.
                                                billing_cl.DeliveryInitial = b1_type_lbl.Text;
                                                billing_cl.DeliveryLastName = b1_lname.Text;
                                                billing_cl.DeliveryMobile = b1_contact_no.Text;
                                                // The full delivery name joins title, first name and
                                                // last name with single spaces. For example, "Dr",
                                                // "A" and "B" give "Dr A B".
                                                billing_cl.DeliveryName = b1_type_lbl.Text + " " + b1_fname.Text + " " + b1_lname.Text;
                                                // Phone and mobile both receive the same contact
                                                // number.
                                                billing_cl.DeliveryPhone = b1_contact_no.Text;
                                                billing_cl.DeliveryRegion = b1_state.Text;
                                                billing_cl.DeliveryZip = b1_postal_code.Text;

                                                // Only the exact string "error" counts as failure.
                                                // Any other returned value lets the flow continue.
                                                string deta_addr_result = await service.set_shipping_address(billing_cl);
                                                if (deta_addr_result == "error")
                                                {
                                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                    {
                                                        await (Navigation.PopAllPopupAsync(true));
                                                    }
                                                    no_internet no_int = new no_internet("Something went wrong");
                                                    await Navigation.PushPopupAsync(no_int, true);
                                                }
                                                else
                                                {
                                                    // Prices are refreshed after the address is saved
                                                    // and before GoToNextPage runs. The refresh result
                                                    // is not checked here, so GoToNextPage runs
                                                    // regardless.
                                                    await get_latest_price();
                                                    // Passes the delivery date and time labels, as the
                                                    // saved-address delivery path does.
                                                    await GoToNextPage(loadingPage, true, date_lbl.Text, time_lbl.Text, "");
                                                }
                                            }

                                        }
                                        else if (shipping_method_stack.IsVisible)
                                        {
                                            if (shipping_method_lbl.Text == "SELECT SHIPPING METHOD")
                                            {
                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please select shipping method.");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (b1_type_lbl.Text == "TITLE*")
                                            {
                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please select Title");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (b1_fname.Text == null || b1_fname.Text == "")
                                            {

                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please fill in First Name");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (b1_lname.Text == null || b1_lname.Text == "")
                                            {

                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please fill in Last Name");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (b1_postal_code.Text == null || b1_postal_code.Text == "")
                                            {

                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please fill in Postal Code");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (b1_addr_line1.Text == null || b1_addr_line1.Text == "")
                                            {

                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please fill in Address Line 1");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (b1_city.Text == null || b1_city.Text == "")
                                            {

                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please fill in City");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (cty_code.Text == null || cty_code.Text == "")
                                            {

                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please fill in CTY Code");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (b1_contact_no.Text == null || b1_contact_no.Text == "")
                                            {

                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please fill in Mobile Number");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else
                                            {
                                                // Same payload as the delivery branch: billing
                                                // details from bil_addrs and delivery details from
                                                // the form fields just validated.
                                                set_billing_method_cls billing_cl = new set_billing_method_cls();
                                                billing_cl.Id = CART_ID;
                                                billing_cl.CustomerAddress = bil_addrs.Address1;
                                                billing_cl.CustomerAddress2 = bil_addrs.Address2;
                                                billing_cl.CustomerCity = bil_addrs.City;
                                                billing_cl.CustomerCompany = "";
                                                billing_cl.CustomerCountry = bil_addrs.Country;
                                                billing_cl.CustomerEmail = bil_addrs.Email;
                                                billing_cl.CustomerFax = bil_addrs.Fax;
                                                billing_cl.CustomerFirstName = bil_addrs.FirstName;
                                                billing_cl.CustomerHouseNumber = "";
                                                billing_cl.CustomerInitial = bil_addrs.Title;
                                                billing_cl.CustomerLastName = bil_addrs.LastName;
                                                billing_cl.CustomerMobile = bil_addrs.MobilePhone;
                                                billing_cl.CustomerName = bil_addrs.Name;
                                                billing_cl.CustomerNumber = bil_addrs.CustomerNumber;
                                                billing_cl.CustomerPhone = bil_addrs.Phone;
                                                billing_cl.CustomerRegion = bil_addrs.State;
                                                billing_cl.CustomerZip = bil_addrs.ZipCode;

                                                billing_cl.DeliveryAddress = b1_addr_line1.Text;
                                                billing_cl.DeliveryAddress2 = b1_addr_line2.Text;
                                                billing_cl.DeliveryCity = b1_city.Text;
                                                billing_cl.DeliveryCompany = "";
                                                billing_cl.DeliveryCountry = b1_Countrylbl.Text;
                                                billing_cl.DeliveryEmail = bil_addrs.Email;
                                                billing_cl.DeliveryFax = "";
                                                billing_cl.DeliveryFirstName = b1_fname.Text;
                                                billing_cl.DeliveryHouseNumber = "";
                                                billing_cl.DeliveryInitial = b1_type_lbl.Text;
                                                billing_cl.DeliveryLastName = b1_lname.Text;
                                                billing_cl.DeliveryMobile = b1_contact_no.Text;
                                                billing_cl.DeliveryName = b1_type_lbl.Text + " " + b1_fname.Text + " " + b1_lname.Text;
                                                billing_cl.DeliveryPhone = b1_contact_no.Text;
                                                billing_cl.DeliveryRegion = b1_state.Text;
                                                billing_cl.DeliveryZip = b1_postal_code.Text;

                                                // The address is saved before the token is
                                                // requested. A token failure therefore leaves the
                                                // new address already stored on the cart.
                                                var deta_addr_result = await service.set_shipping_address(billing_cl);
                                                if (deta_addr_result == "error")
                                                {
                                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                    {
                                                        await (Navigation.PopAllPopupAsync(true));
                                                    }
                                                    no_internet no_int = new no_internet("Something went wrong");
                                                    await Navigation.PushPopupAsync(no_int, true);
                                                }
                                                else
                                                {
                                                    // get_latest_price is awaited before get_token. Only
                                                    // the token result, with "error" as failure, decides
                                                    // whether the order page opens.
                                                    await get_latest_price();
                                                    var res = await get_token();
                                                    if (res == "error")
                                                    {
                                                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                        {
                                                            await (Navigation.PopAllPopupAsync(true));
                                                        }
                                                        no_internet no_int = new no_internet("Something went wrong");
                                                        await Navigation.PushPopupAsync(no_int, true);
                                                    }
                                                    else
                                                    {
                                                        // order_placed is pushed while the loading popup is
                                                        // still on the stack. The stack is cleared only
                                                        // after navigation, and the notice below is then
                                                        // shown over the new page.
                                                        await Navigation.PushAsync(new order_placed(newobject, amt_total_inclusive.Text));
                                                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                        {
                                                            await (Navigation.PopAllPopupAsync(true));
                                                        }
                                                        // On success, this notice about the minimum purchase
                                                        // and duties is shown on top of order_placed.
                                                        no_internet no_int1 = new no_internet("Minimum purchase of S$50 is required for every transaction. Shipments to all countries except Singapore will be made on a duties unpaid (DDU) basis, which means, you as an importer or the recipient are solely responsible for payment of any applicable duties and taxes upon receipt of your order.");
                                                        await Navigation.PushPopupAsync(no_int1, true);
                                                    }

                                                }

                                            }
                                        }
                                        else if (self_collection_stack.IsVisible)
                                        {

                                            // Self-collection with a new address validates only
                                            // the date and location, not the other form fields. It
                                            // does not call set_shipping_address.
                                            if (sel_coll_date_lbl.Text == "PLEASE SELECT A DATE")
                                            {
                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please select Self-Collection Date");

                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else if (self_coll_shop_lbl.Text == "SELECT LOCATION")
                                            {
                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Please select Self-Collection Location");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else
                                            {
                                                // Requests the token first. Only when it is not
                                                // "error" does the time-slot call run.
                                                var res = await get_token();
                                                if (res == "error")
                                                {
                                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                    {
                                                        await (Navigation.PopAllPopupAsync(true));
                                                    }
                                                    no_internet no_int = new no_internet("Something went wrong");
                                                    await Navigation.PushPopupAsync(no_int, true);
                                                }
                                                else
                                                {
                                                    // Sends the self-collection date, an empty time and
                                                    // the chosen location.
                                                    await set_time_slot(sel_coll_date_lbl.Text, "", self_coll_shop_lbl.Text);
                                                    if (res == "error")
                                                    {
                                                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                        {
                                                            await (Navigation.PopAllPopupAsync(true));
                                                        }
                                                        no_internet no_int = new no_internet("Something went wrong");
                                                        await Navigation.PushPopupAsync(no_int, true);
                                                    }
                                                    else
                                                    {
                                                        // Same hand-off as the shipping-method branch: push
                                                        // order_placed, clear the popups, then show the
                                                        // notice over the new page.
                                                        await Navigation.PushAsync(new order_placed(newobject, amt_total_inclusive.Text));
                                                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                        {
                                                            await (Navigation.PopAllPopupAsync(true));
                                                        }
                                                        no_internet no_int1 = new no_internet("Minimum purchase of S$50 is required for every transaction. Shipments to all countries except Singapore will be made on a duties unpaid (DDU) basis, which means, you as an importer or the recipient are solely responsible for payment of any applicable duties and taxes upon receipt of your order.");
                                                        await Navigation.PushPopupAsync(no_int1, true);
                                                    }
                                                }
                                            }

                                        }
                                    }

                                }
                                else
                                {
                                    if (delevry_date_time_stack.IsVisible) // Self Collection Or deliver
                                    {
                                        // Delivery here checks only the date and time labels and
                                        // sends no address before GoToNextPage.
                                        if (date_lbl.Text == "PREFERRED DELIVERY DATE*")
                                        {
                                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                            {
                                                await (Navigation.PopAllPopupAsync(true));
                                            }
                                            no_internet no_int = new no_internet("Please select Delivery Date");
                                            await Navigation.PushPopupAsync(no_int, true);
                                        }
                                        else if (time_lbl.Text == "PREFERRED DELIVERY TIME*")
                                        {
                                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                            {
                                                await (Navigation.PopAllPopupAsync(true));
                                            }
                                            no_internet no_int = new no_internet("Please select Delivery Time");
                                            await Navigation.PushPopupAsync(no_int, true);
                                        }
                                        else
                                        {
                                            await GoToNextPage(loadingPage, true, date_lbl.Text, time_lbl.Text, "");
                                        }
                                    }
                                    else if (shipping_method_stack.IsVisible)
                                    {
                                        // Shipping method here needs only a chosen method before
                                        // handing off with false and empty strings.
                                        if (shipping_method_lbl.Text == "SELECT SHIPPING METHOD")
                                        {
                                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                            {
                                                await (Navigation.PopAllPopupAsync(true));
                                            }
                                            no_internet no_int = new no_internet("Please select shipping method.");
                                            await Navigation.PushPopupAsync(no_int, true);
                                        }
                                        else
                                        {
                                            await GoToNextPage(loadingPage, false, "", "", "");
                                        }
                                    }
                                    else if (self_collection_stack.IsVisible)
                                    {

                                        // Self-collection is checked in the same order as the
                                        // other paths: date first, then location.
                                        if (sel_coll_date_lbl.Text == "PLEASE SELECT A DATE")
                                        {
                                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                            {
                                                await (Navigation.PopAllPopupAsync(true));
                                            }
                                            no_internet no_int = new no_internet("Please select Self-Collection Date");
                                            await Navigation.PushPopupAsync(no_int, true);
                                        }
                                        else if (self_coll_shop_lbl.Text == "SELECT LOCATION")
                                        {
                                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                            {
                                                await (Navigation.PopAllPopupAsync(true));
                                            }
                                            no_internet no_int = new no_internet("Please select Self-Collection Location");
                                            await Navigation.PushPopupAsync(no_int, true);
                                        }
                                        else
                                        {
                                            // The payload uses the billing address for the
                                            // Customer* fields. Every Delivery* field is an empty
                                            // string, because collection needs no delivery
                                            // address. This overwrites any delivery address
                                            // previously stored on the cart, given the same
                                            // set_shipping_address call is used.
                                            set_billing_method_cls billing_cl = new set_billing_method_cls();
                                            billing_cl.Id = CART_ID;

                                            billing_cl.CustomerAddress = bil_addrs.Address1;
                                            billing_cl.CustomerAddress2 = bil_addrs.Address2;
                                            billing_cl.CustomerCity = bil_addrs.City;
                                            billing_cl.CustomerCompany = "";
                                            billing_cl.CustomerCountry = bil_addrs.Country;
                                            billing_cl.CustomerEmail = bil_addrs.Email;
                                            billing_cl.CustomerFax = bil_addrs.Fax;
                                            billing_cl.CustomerFirstName = bil_addrs.FirstName;
                                            billing_cl.CustomerHouseNumber = "";
                                            billing_cl.CustomerInitial = bil_addrs.Title;
                                            billing_cl.CustomerLastName = bil_addrs.LastName;
                                            billing_cl.CustomerMobile = bil_addrs.MobilePhone;
                                            billing_cl.CustomerName = bil_addrs.Name;
                                            billing_cl.CustomerNumber = bil_addrs.CustomerNumber;
                                            billing_cl.CustomerPhone = bil_addrs.Phone;
                                            billing_cl.CustomerRegion = bil_addrs.State;
                                            billing_cl.CustomerZip = bil_addrs.ZipCode;

                                            billing_cl.DeliveryAddress = "";
                                            billing_cl.DeliveryAddress2 = "";
                                            billing_cl.DeliveryCity = "";
                                            billing_cl.DeliveryCompany = "";
                                            billing_cl.DeliveryCountry = "";
                                            billing_cl.DeliveryEmail = "";
                                            billing_cl.DeliveryFax = "";
                                            billing_cl.DeliveryFirstName = "";
                                            billing_cl.DeliveryHouseNumber = "";
                                            billing_cl.DeliveryInitial = "";
                                            billing_cl.DeliveryLastName = "";
                                            billing_cl.DeliveryMobile = "";
                                            billing_cl.DeliveryName = "";
                                            billing_cl.DeliveryPhone = "";
                                            billing_cl.DeliveryRegion = "";
                                            billing_cl.DeliveryZip = "";

                                            // As elsewhere, only "error" is treated as failure.
                                            string deta_addr_result = await service.set_shipping_address(billing_cl);
                                            if (deta_addr_result == "error")
                                            {
                                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                                {
                                                    await (Navigation.PopAllPopupAsync(true));
                                                }
                                                no_internet no_int = new no_internet("Something went wrong");
                                                await Navigation.PushPopupAsync(no_int, true);
                                            }
                                            else
                                            {
                                                // Prices are refreshed after the address is sent.
                                                // Then GoToNextPage receives the collection date, an
                                                // empty time and the shop label.
                                                await get_latest_price();
                                                await GoToNextPage(loadingPage, true, sel_coll_date_lbl.Text, "", self_coll_shop_lbl.Text);
                                            }
                                        }
                                    }

                                }
                            }
                            else
                            {
                                // No address checkbox shows the ticked image, so the user is asked
                                // to choose one.
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await (Navigation.PopAllPopupAsync(true));
                                }
                                no_internet no_int = new no_internet("Please select any of the Shipping  Address.");
                                await Navigation.PushPopupAsync(no_int, true);
                            }
                        }
                        else
                        {
                            // The delivery-instruction call returned something other than
                            // "success". No address check has run at this point.
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            {
                                await (Navigation.PopAllPopupAsync(true));
                            }
                            no_internet no_int = new no_internet("Something went wrong");
                            await Navigation.PushPopupAsync(no_int, true);
                        }
                    }
                    else
                    {
                        // The base amount from the order lines is below 50, so no other input is
                        // examined.
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        {
                            await (Navigation.PopAllPopupAsync(true));
                        }
                        no_internet no_int = new no_internet("Minimum purchase of S$50 is required for every transaction.");
                        await Navigation.PushPopupAsync(no_int, true);
                    }
                }
                else
                {
                    // The device reports no connection. The cart is not read and no server call is
                    // made.
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await (Navigation.PopAllPopupAsync(true));
                    }
                    no_internet no_int = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(no_int, true);
                }
            }
            catch (Exception ex)
            {
                // The report runs on a pool thread and its task is discarded. The popup cleanup
                // below does not wait for it, and a failure inside Report is not observed here.
                _ = Task.Run(() => AnalyticsService.Report(ex));
                // Clears the loading popup, and any other popup, before showing the outcome of the
                // exception.
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    await (Navigation.PopAllPopupAsync(true));
                }

                // Matches by text, so a TaskCanceledException anywhere in the exception's string
                // form, including an inner exception, takes this branch.
                if ((ex.ToString().Contains("TaskCanceledException")))
                {
                    // Shows the refresh popup, leaves it up for 4000 ms and removes that exact
                    // instance. It then calls showUIAsync, so the page is redrawn only after the
                    // popup is gone.
                    refresh no_int = new refresh("Your shopping bag is updated");
                    await Navigation.PushPopupAsync(no_int, true);
                    await Task.Delay(4000);
                    await Navigation.RemovePopupPageAsync(no_int, true);
                    await showUIAsync();
                }
                else
                {
                    // Any other exception gets the generic message. The page is not refreshed, so
                    // the user can retry with the same inputs.
                    no_internet no_int = new no_internet("Something went wrong");
                    await Navigation.PushPopupAsync(no_int, true);
                }
                
            }
        }
    }
}
