/*
 * Handles the promotion code, price display, delivery slot and shipping method steps of the
 * shipping details page. Tap handlers show a LoadingPopupPage and call the helpers here, which
 * post to the service. After a change they reload the cart with get_cart_item, recompute the
 * labels in calculatePrice, and then clear the popup stack. The helpers share page state: CART_ID
 * identifies the order in each post built here, and Dt_cart_obj holds the cart that calculatePrice
 * reads. The lists promotion_dt, date_collection_dt, self_coll_date_dt and shipping_method_dt are
 * filled from service responses. Helpers signal failure with the string "error" or a null result,
 * which the handlers turn into a no_internet popup.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SELLEREL.model.api_cls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{

    public partial class Shipping_details : ContentPage
    {
        /// <summary>
        /// Applies the code typed in promocode_entry by posting it through set_voucher_id. Prices
        /// are reloaded and recomputed only when the response message is "SUCCESS" and
        /// IsPromotionApplied is true. A null response, any other message or an unapplied promotion
        /// goes to promotionCodeNoteFound instead. The loading popup pushed first is removed by the
        /// PopupStack checks on each path, including the catch.
        /// </summary>
        private async void apply_promocede(object sender, EventArgs e)
        {
            LoadingPopupPage loadingPage = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(loadingPage);
            try
            {
                // Null here means the voucher post returned "error".
                model.api_cls.promo_code_api_cls.RootObject promo_code = await set_voucher_id();

                if (promo_code == null)
                {
                    await promotionCodeNoteFound(loadingPage);
                }
                else
                {
                    if (promo_code.ResponseStatus.Message == "SUCCESS")
                    {
                        if (promo_code.IsPromotionApplied == true)
                        {
                            no_promo_found.IsVisible = false;
                            // Reloads the cart so that Dt_cart_obj, the only source calculatePrice
                            // reads, reflects the order after the voucher post.
                            String get_result = await get_cart_item();
                            if (get_result == "error")
                            {
                                if (PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Navigation.PopAllPopupAsync(true);
                                }

                                // The stack is cleared first so this message is the only popup
                                // showing.
                                no_internet loadingpage = new no_internet("No Item in cart");
                                await Navigation.PushPopupAsync(loadingpage);
                            }
                            else
                            {
                                calculatePrice();

                                //if Promotion code contain total discountes 
                                if (String.IsNullOrEmpty(Dt_cart_obj.FirstOrDefault().OrderDTO.VoucherStillValid))
                                {
                                    // An empty VoucherStillValid hides the label whatever the
                                    // discount flags say, because it is tested before the flags.
                                    no_promo_found.IsVisible = false;
                                }
                                else if (Dt_cart_obj.FirstOrDefault().OrderDTO.HasVoucherDiscount == true && !String.IsNullOrEmpty(Dt_cart_obj.FirstOrDefault().OrderDTO.VoucherCode) ||
                                    Dt_cart_obj.FirstOrDefault().OrderDTO.HasProductDiscount == true && !String.IsNullOrEmpty(Dt_cart_obj.FirstOrDefault().OrderDTO.VoucherCode))
                                {
                                    // A voucher code together with either a voucher discount or a
                                    // product discount counts as applied. Because && binds tighter
                                    // than ||, each flag is paired with its own VoucherCode check.
                                    no_promo_found.Text = "Promotion Code Applied";
                                    no_promo_found.IsVisible = true;
                                    no_promo_found.TextColor = Color.Gray;
                                }
                                else
                                {
                                    // A non-empty VoucherStillValid with no discount flag or no
                                    // voucher code is reported as not found, even though the
                                    // server accepted the post.
                                    no_promo_found.IsVisible = true;
                                    no_promo_found.Text = "Promotion Code Not Found";
                                    no_promo_found.TextColor = Color.Red;
                                }
                            }
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                        }
                        else
                        {
                            await promotionCodeNoteFound(loadingPage);
                        }
                    }
                    else
                    {
                        await promotionCodeNoteFound(loadingPage);
                    }
                }

                // Popping only when the stack is non-empty keeps this repeat call harmless after a
                // branch has already cleared it.
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);
                }
            }
            catch (Exception ex)
            {
                // Reporting runs on a background task and is not awaited, so it does not delay the
                // error popup.
                Task.Run(() => AnalyticsService.Report(ex));
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);
                }
                // Exception.ToString includes the type name and any inner exceptions, so a wrapped
                // TaskCanceledException also takes this branch.
                if (ex.ToString().Contains("TaskCanceledException"))
                {
                    refresh no_int = new refresh("Your shopping bag is updated");
                    await Navigation.PushPopupAsync(no_int);
                    // The refresh notice stays up for 4000 ms, four seconds, before it is removed
                    // and showUIAsync is awaited.
                    await Task.Delay(4000);
                    await Navigation.RemovePopupPageAsync(no_int);
                    await showUIAsync();
                }
                else
                {
                    no_internet loadingpage = new no_internet("Something went wrong");
                    await Navigation.PushPopupAsync(loadingpage);
                }
            }
        }
        /// <summary>
        /// Handles a rejected or unapplied code. An empty or null entry counts as the user clearing
        /// the code: the label is hidden and prices are recomputed from a fresh cart. Any other
        /// text keeps the current prices and shows a red not-found message. Either way, the popup
        /// stack is cleared at the end.
        /// </summary>
        private async Task promotionCodeNoteFound(LoadingPopupPage loadingPage)
        {
            // check promotion code text null
            if (promocode_entry.Text == "" || promocode_entry.Text == null)
            {
                no_promo_found.IsVisible = false;
                string get_result = await get_cart_item();
                if (get_result == "error")
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }

                    no_internet loadingpage = new no_internet("No Item in cart");
                    await Navigation.PushPopupAsync(loadingpage);
                }
                else
                {
                    calculatePrice();
                }
            }
            else
            {
                no_promo_found.IsVisible = true;
                no_promo_found.Text = "Promotion Code Not Found";
                no_promo_found.TextColor = Color.Red;
            }

            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await Navigation.PopAllPopupAsync(true);
            }
        }

        /// <summary>
        /// Fills the price labels from the first cart in Dt_cart_obj, so a loaded cart is required.
        /// Each caller here runs it only after get_cart_item returned something other than "error".
        /// Amounts are formatted with two decimals, and most built labels have all their whitespace
        /// removed.
        /// </summary>
        private void calculatePrice()
        {
            // check the shippingCharges Price
            double shippingCharges = 0;
            // A zero fee hides both shipping rows and leaves shippingCharges at 0 in the final
            // sum.
            if (Dt_cart_obj.FirstOrDefault().OrderDTO.ShippingFee.Price != 0.0)
            {
                shippingCharges = Dt_cart_obj.FirstOrDefault().OrderDTO.ShippingFee.Price;
                Shipping_charges_main_stack_price.IsVisible = true;
                shipping_charges_total_price_lbl.Text = Dt_cart_obj.FirstOrDefault().OrderDTO.ShippingFee.PriceWithoutVATFormatted;

                // Shipping discounts are order lines with an empty ProductId whose name contains
                // "shipping" in any letter case. Only the first match is shown.
                var ch_shippingCharges = Dt_cart_obj.FirstOrDefault().OrderDTO.OrderLines.Where(x => x.ProductId == "" && x.ProductName.ToLower().Contains("shipping"));
                if (ch_shippingCharges.Any())
                {
                    Shipping_charges_discount_main_stack_price.IsVisible = true;
                    string returnToPlus = "";
                    // Minus signs become spaces, which the next step strips along with any other
                    // whitespace, so a formatted value of -5.00 shows as 5.00.
                    if (ch_shippingCharges.FirstOrDefault().Price.PriceWithoutVATFormatted.Contains("-"))
                    {
                        returnToPlus = ch_shippingCharges.FirstOrDefault().Price.PriceWithoutVATFormatted.Replace("-", " ");
                    }
                    else
                    {
                        returnToPlus = ch_shippingCharges.FirstOrDefault().Price.PriceWithoutVATFormatted;
                    }
                    shipping_charges_discount_total_price_lbl.Text = returnToPlus;
                    shipping_charges_discount_total_price_lbl.Text = String.Concat(shipping_charges_discount_total_price_lbl.Text.Where(c => !Char.IsWhiteSpace(c)));
                }
            }
            else
            {
                Shipping_charges_main_stack_price.IsVisible = false;
                Shipping_charges_discount_main_stack_price.IsVisible = false;
            }

            // SubTotal calculate price
            var SubTotal = Dt_cart_obj.FirstOrDefault().OrderDTO.OrderLines.Where(a => a.ProductId != "" && a.Type == "0" && a.DiscountType.ToLower() == "none").Sum(a => a.Price.Price);
            // SubTotal sums Price.Price over product lines, meaning a non-empty ProductId, Type
            // "0" and a DiscountType of "none" in any case. Shipping and discount lines are left
            // out. amtAfterDiscount stays 0 when there is no total discount.
            var amtAfterDiscount = 0.0;
            amt_total.Text = Dt_cart_obj.FirstOrDefault().OrderDTO.Currency.Symbol + " " + string.Format("{0:0.00}", SubTotal);
            // Removing whitespace joins the symbol to the amount: a symbol of $ and a SubTotal of
            // 120.5 give "$ 120.50", then "$120.50".
            amt_total.Text = String.Concat(amt_total.Text.Where(c => !Char.IsWhiteSpace(c)));
            if (Dt_cart_obj.FirstOrDefault().OrderDTO.TotalDiscount.Price != 0.0)
            {

                var dict = SubTotal + Convert.ToDouble(Dt_cart_obj.FirstOrDefault().OrderDTO.TotalDiscount.PriceFormattedNoSymbol);
                amtAfterDiscount = Convert.ToDouble(Dt_cart_obj.FirstOrDefault().OrderDTO.TotalDiscount.PriceFormattedNoSymbol);
                var discount = dict;
                string format = string.Format("{0:0.00}", discount);
                sub_total_after_discount_price_lbl.Text = Dt_cart_obj.FirstOrDefault().OrderDTO.Currency.Symbol + " " + format.ToString();
                sub_total_after_discount_price_lbl.Text = String.Concat(sub_total_after_discount_price_lbl.Text.Where(c => !Char.IsWhiteSpace(c)));
            }
            else
            {
                // Without a discount, the server's own formatted total is shown and its whitespace
                // is kept.
                sub_total_after_discount_price_lbl.Text = Dt_cart_obj.FirstOrDefault().OrderDTO.TotalPriceWithoutDiscounts.PriceWithVATFormatted;
            }

            // Continuing the example with a shipping fee of 5.00: 120.50 + (-20.00) + 5.00 =
            // 105.50.
            var final_price = SubTotal + amtAfterDiscount + shippingCharges;
            amt_total_inclusive.Text = Dt_cart_obj.FirstOrDefault().OrderDTO.Currency.Symbol + " " + string.Format("{0:0.00}", final_price);
            amt_total_inclusive.Text = String.Concat(amt_total_inclusive.Text.Where(c => !Char.IsWhiteSpace(c)));

            // call add promotion stack
            add_promotion_stack();
        }

        // setvoucherid
        public async Task<model.api_cls.promo_code_api_cls.RootObject> set_voucher_id()
        {
            // check and add promotion
            model.api_cls.rewards_payment_checkout_cls.RootObject rootObject = await service.getPromotion();
            // The fetched promotions are appended to promotion_dt, and the lookup below reads the
            // first entry of that list.
            promotion_dt.Add(rootObject);
            string promotocde_value = promocode_entry.Text;
            String apply_voucherType = "";
            String number = "";
            // Matching is an exact, case-sensitive comparison with the entry text. If several
            // promotions match, the foreach leaves the last one's Type and Number. With no match,
            // both stay empty strings and the code is still posted.
            var result = promotion_dt.FirstOrDefault().PromotionCollection.Where(x => x.Code == promocode_entry.Text);
            if (result.Any())
            {
                foreach (model.api_cls.rewards_payment_checkout_cls.PromotionCollection a in result)
                {
                    apply_voucherType = a.Type;
                    number = a.Number;
                }
            }
            model.api_cls.post_rewards_cls post_promo = new model.api_cls.post_rewards_cls();
            post_promo.OrderId = CART_ID;
            post_promo.VoucherCode = promotocde_value;
            post_promo.ApplyVoucherType = apply_voucherType;
            post_promo.VoucherNumber = number;
            String json_result = await service.set_voucher_id(post_promo);
            // A service result of "error" becomes null, which apply_promocede treats as not found.
            // Anything else is deserialized as JSON, so a reply that is not valid JSON throws into
            // apply_promocede's catch.
            if (json_result == "error")
            {
                return null;
            }
            else
            {
                return JsonConvert.DeserializeObject<model.api_cls.promo_code_api_cls.RootObject>(json_result);
            }
        }

        // post Delivery Date and Time 
        public async Task<string> set_time_slot(string deliverydate, string deliverytime, string self_coll)
        {
            // Sends the chosen date, time and self-collection location for order CART_ID, and
            // returns the service's string unchanged.
            model.api_cls.delivery_date_time_cls.post_set_date_time PostObj = new model.api_cls.delivery_date_time_cls.post_set_date_time();
            PostObj.OrderId = CART_ID;
            PostObj.DeliveryDate = deliverydate;
            PostObj.DeliveryTime = deliverytime;
            PostObj.SelfCollectionLocation = self_coll;
            var result = await service.set_time_slot(PostObj);
            return result;
        }
        // get dateTimeSlots
        public async Task<string> get_time_slot()
        {
            // A converter with the dd/MM/yyyy pattern, handed to service.get_time_slot for its
            // date handling.
            var dateFormat = new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy" };
            model.api_cls.delivery_date_time_cls.RootObject rootObject = await service.get_time_slot(dateFormat);
            if (rootObject == null)
            {
                return "error"; ;
            }
            else
            {
                // All three lists are cleared before refilling so that repeated calls do not pile
                // up slots. self_coll_shop_dt is cleared but not filled in this method.
                date_collection_dt.Clear();
                self_coll_shop_dt.Clear();
                self_coll_date_dt.Clear();
                foreach (model.api_cls.delivery_date_time_cls.DeliveryDateTimeCollection deliverydatetime_slot in rootObject.DeliveryDateTimeCollection)
                {
                    model.api_cls.delivery_date_time_cls.DeliveryDateTimeCollection ddtc = new model.api_cls.delivery_date_time_cls.DeliveryDateTimeCollection();
                    DateTime dt = new DateTime();
                    // Text from the first '+' onward is dropped before parsing, which removes a
                    // positive UTC offset. The next line rebuilds the date from year, month and
                    // day, so any time of day is discarded and DeliveryDate1 holds midnight.
                    dt = DateTime.Parse((deliverydatetime_slot.DeliveryDate.Contains("+")) ? deliverydatetime_slot.DeliveryDate.Substring(0, deliverydatetime_slot.DeliveryDate.IndexOf('+')) : deliverydatetime_slot.DeliveryDate);
                    ddtc.DeliveryDate1 = Convert.ToDateTime(dt.Year.ToString() + '-' + dt.Month.ToString() + '-' + dt.Day.ToString());
                    ddtc.DeliveryTime = deliverydatetime_slot.DeliveryTime;
                    date_collection_dt.Add(ddtc);
                }
                foreach (model.api_cls.delivery_date_time_cls.DeliveryDateTimeDTOSelfCollection deliverydatetime_slot in rootObject.DeliveryDateTimeDTO_SelfCollections)
                {
                    model.api_cls.delivery_date_time_cls.DeliveryDateTimeDTOSelfCollection ddtc = new model.api_cls.delivery_date_time_cls.DeliveryDateTimeDTOSelfCollection();
                    DateTime dt = new DateTime();
                    // Self-collection dates get the same offset trimming and time removal, and
                    // each keeps its PickupShopCollection.
                    dt = DateTime.Parse((deliverydatetime_slot.DeliveryDate.Contains("+")) ? deliverydatetime_slot.DeliveryDate.Substring(0, deliverydatetime_slot.DeliveryDate.IndexOf('+')) : deliverydatetime_slot.DeliveryDate);
                    ddtc.DeliveryDate1 = Convert.ToDateTime(dt.Year.ToString() + '-' + dt.Month.ToString() + '-' + dt.Day.ToString());
                    ddtc.PickupShopCollection = deliverydatetime_slot.PickupShopCollection;
                    self_coll_date_dt.Add(ddtc);
                }
                return "success";
            }
        }
        // get shipping methods
        public async Task<string> get_shipping_method()
        {
            model.api_cls.shipping_method_cls.RootObject rootObject = await service.get_shipping_method();
            if (rootObject == null)
            {
                return "error";
            }
            else
            {
                // The list is cleared only on a non-null response, so a failed fetch leaves the
                // previous methods in place.
                if (shipping_method_dt.Count > 0)
                {
                    shipping_method_dt.Clear();
                }

                foreach (model.api_cls.shipping_method_cls.ShippingCollection shipping_dt in rootObject.ShippingCollection)
                {
                    // Each method is copied field by field into a new object, with only Name
                    // altered, to upper case.
                    model.api_cls.shipping_method_cls.ShippingCollection ddtc = new model.api_cls.shipping_method_cls.ShippingCollection();
                    ddtc.CountryId = shipping_dt.CountryId;
                    ddtc.Description = shipping_dt.Description;
                    ddtc.FeeSelection = shipping_dt.FeeSelection;
                    ddtc.FreeFeeAmount = shipping_dt.FreeFeeAmount;
                    ddtc.Icon = shipping_dt.Icon;
                    ddtc.Id = shipping_dt.Id;
                    ddtc.IsDefault = shipping_dt.IsDefault;
                    ddtc.LanguageId = shipping_dt.LanguageId;
                    ddtc.Name = shipping_dt.Name.ToUpper();
                    ddtc.PriceOverMaxWeight = shipping_dt.PriceOverMaxWeight;
                    ddtc.ServiceParameters = shipping_dt.ServiceParameters;
                    ddtc.ServiceSystemName = shipping_dt.ServiceSystemName;
                    ddtc.Sorting = shipping_dt.Sorting;
                    ddtc.DescriptionFromWebsiteSetting = shipping_dt.DescriptionFromWebsiteSetting;
                    shipping_method_dt.Add(ddtc);
                }

                return "success";
            }
        }

        /// <summary>
        /// Posts OrderId, ShippingMethodId and ShippingMethodName as key/value pairs and returns
        /// the result string unchanged for the caller to test against "error".
        /// same_as_billing_Tapped passes empty strings for both the id and the name.
        /// </summary>
        public async Task<string> set_remove_Shipping_method(string id, string name)
        {
            Dictionary<string, string> post_shipping_method = new Dictionary<string, string>();
            post_shipping_method.Add("OrderId", CART_ID);
            post_shipping_method.Add("ShippingMethodId", id);
            post_shipping_method.Add("ShippingMethodName", name);

            var result = await service.set_remove_Shipping_method(post_shipping_method);
            return result;
        }

        /// <summary>
        /// Reloads the cart, recomputes the labels and returns "success" or "error". Unlike the tap
        /// handlers, it pushes the no_internet popup without clearing the popup stack first.
        /// </summary>
        public async Task<string> get_latest_price()
        {
            // Get Latest price
            string get_result = await get_cart_item();
            if (get_result == "error")
            {
                no_internet loadingpage = new no_internet("No Item in cart");
                await Navigation.PushPopupAsync(loadingpage);
                return "error";
            }
            else
            {
                calculatePrice();
                return "success";
            }
        }

        /// <summary>
        /// Acts only while the checkbox image is checkbox2.png, reading the file name through
        /// FileImageSource's string conversion; any other image makes the tap do nothing. On
        /// success it posts an empty shipping method and resets the address, delivery date,
        /// delivery time and shipping method labels to their prompts. It then hides their stacks
        /// and awaits same_As_billing_auto_method before closing the loading popup.
        /// </summary>
        private async void same_as_billing_Tapped(object sender, EventArgs e)
        {
            if ((string)(check_box_img_same_as_billing.Source as FileImageSource) == "checkbox2.png")
            {
                LoadingPopupPage loadingPage = new LoadingPopupPage(3);
                await Navigation.PushPopupAsync(loadingPage);
                try
                {
                    // Connectivity is checked before any service call. When offline, the server is
                    // skipped and a connection message is shown.
                    var status = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                    if (status == "Connected")
                    {
                        // An empty id and name are posted for the order before the form fields are
                        // reset.
                        string set_result = await set_remove_Shipping_method("", "");
                        if (set_result == "error")
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }

                            no_internet loadingpage = new no_internet("Something went wrong");
                            await Navigation.PushPopupAsync(loadingpage);
                        }
                        else
                        {
                            b1_Countrylbl.Text = "COUNTRY*";
                            // set people address null
                            address_lbl.Text = "SELECT AN ADDRESS";
                            //delivery date and time
                            date_lbl.Text = "PREFERRED DELIVERY DATE*";
                            time_lbl.Text = "PREFERRED DELIVERY TIME*";
                            delevry_date_time_stack.IsVisible = false;

                            // choice shipping method
                            shipping_method_lbl.Text = "SELECT SHIPPING METHOD";
                            shipping_method_condition_lbl.Text = "";
                            shipping_method_stack.IsVisible = false;
                            // Awaited before the popup is closed, so the loading popup stays up
                            // through it.
                            await same_As_billing_auto_method();
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                        }
                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }

                        no_internet loadingpage = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(loadingpage);
                    }
                }
                catch (Exception ex)
                {
                    // Same handling as in apply_promocede: a background report, then the popup
                    // stack is cleared. When the text mentions TaskCanceledException, a
                    // four-second refresh notice is followed by showUIAsync.
                    _ = Task.Run(() => AnalyticsService.Report(ex));
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }

                    if (ex.ToString().Contains("TaskCanceledException"))
                    {
                        refresh no_int = new refresh("Your shopping bag is updated");
                        await Navigation.PushPopupAsync(no_int);
                        await Task.Delay(4000);
                        await Navigation.RemovePopupPageAsync(no_int);
                        await showUIAsync();
                    }
                    else
                    {
                        no_internet loadingpage = new no_internet("Something went wrong");
                        await Navigation.PushPopupAsync(loadingpage);
                    }
                }
            }
        }
    }
}
