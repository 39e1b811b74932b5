/*
 * Finishes the shipping step of checkout and manages the overlays on the shipping page.
 * GoToNextPage gets a token, optionally sets a delivery time slot, and then either opens the
 * order_placed page with a notice popup or shows a "Something went wrong" popup. The tap handlers
 * hide overlay lists and calendar grids when their backgrounds are tapped.
 * set_Delivery_instruction sends the order id and the entered instruction to the service as header
 * values. add_promotion_stack rebuilds the rewards rows from the first cart's order lines, or from
 * PRO_COLLECTION_DT when the cart list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    public partial class Shipping_details : ContentPage
    {
        /// <summary>
        /// A token failure stops the flow before any time slot is set. After the time-slot branch,
        /// needToSetTimeSlot is reused as a "proceed" flag. Passing false skips set_time_slot and
        /// still navigates. Passing true navigates only if set_time_slot does not return "error".
        /// </summary>
        async Task GoToNextPage(LoadingPopupPage loadingPage, bool needToSetTimeSlot, string str1, string str2, string str3)
        {
            // get_token reports failure with the string "error" rather than by throwing, so the
            // result is compared against that string.
            var tok = await get_token();
            if (tok == "error")
            {
                // Popups are cleared only when the stack is non-empty, which removes any open
                // popup before the error popup is pushed.
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }
                no_internet no_p = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(no_p);
            }
            else
            {
                var res_set_timeSlot = "";
                if (needToSetTimeSlot)
                {
                    // str1, str2 and str3 are passed unchanged to set_time_slot.
                    res_set_timeSlot = await set_time_slot(str1, str2, str3);
                    if (res_set_timeSlot == "error")
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet no_p = new no_internet("Something went wrong");
                        await Navigation.PushPopupAsync(no_p);
                        // Setting the flag to false here blocks the navigation below after a
                        // failed time-slot call.
                        needToSetTimeSlot = false;
                    }
                    else
                    {
                        needToSetTimeSlot = true;
                    }
                }
                else
                {
                    // The flag is turned on even though no time slot was requested, so navigation
                    // still happens.
                    needToSetTimeSlot = true;
                }

                if (needToSetTimeSlot)
                {
                    // The next page is pushed first and the popups are cleared afterwards. The
                    // notice popup therefore appears on top of order_placed. The page receives
                    // newobject and the total exactly as shown in amt_total_inclusive.
                    await Navigation.PushAsync(new order_placed(newobject, amt_total_inclusive.Text));
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    no_internet no_p = new no_internet("Minimum purchase of S$50 is required for every transaction. Shipments to all countries except Singapore will be made on a duties unpaid (DDU) basis, which means, you as an importer or the recipient are solely responsible for payment of any applicable duties and taxes upon receipt of your order.");
                    await Navigation.PushPopupAsync(no_p);
                }
            }
        }

        /// <summary>
        /// Each background handler hides only its own overlay list. Tapping outside a dropdown
        /// closes it without changing any selection.
        /// </summary>
        void background_Tapped(System.Object sender, System.EventArgs e)
        {
            address_list.IsVisible = false;
        }
        void background_Tapped1(System.Object sender, System.EventArgs e)
        {
            type_list.IsVisible = false;
        }
        void background_Tapped2(System.Object sender, System.EventArgs e)
        {
            country_list.IsVisible = false;
        }
        void background_Tapped3(System.Object sender, System.EventArgs e)
        {
            time_list.IsVisible = false;
        }
        void background_Tapped4(System.Object sender, System.EventArgs e)
        {
            shipping_method_list.IsVisible = false;
        }
        void background_Tapped5(System.Object sender, System.EventArgs e)
        {
            self_collection_shop_list.IsVisible = false;
        }


        /// <summary>
        /// Builds the header dictionary for the delivery instruction request and returns the
        /// service's response string unchanged.
        /// </summary>
        public async Task<string> set_Delivery_instruction()
        {
            Dictionary<string, string> Custom_headers = new Dictionary<string, string>();
            String URL_string = App.Api + "api/Order/SetDeliveryInstruction";
            Custom_headers.Add("OrderId", CART_ID);

            // Null and empty text both become an empty instruction. Other text is trimmed, so "
            // leave at door " is sent as "leave at door", and text that is only whitespace becomes
            // "".
            if (delivery_instruction_entry.Text == "" || delivery_instruction_entry.Text == null)
            {
                Custom_headers.Add("DeliveryInstruction", "");
            }
            else
            {
                Custom_headers.Add("DeliveryInstruction", delivery_instruction_entry.Text.Trim());
            }


            var response = await service.set_Delivery_instruction(Custom_headers);
            return response;
        }

        /// <summary>
        /// Clears the existing rows first so repeated calls do not stack duplicate rows. Cart order
        /// lines take priority over PRO_COLLECTION_DT. When neither source has items, both stacks
        /// are hidden.
        /// </summary>
        public void add_promotion_stack()
        {
            if (if_rewards_applied_stack.Children.Any())
            {
                if_rewards_applied_stack.Children.Clear();
            }

            if (Dt_cart_obj.Any())
            {
                // Only the first cart's OrderDTO is read. A line is kept when it has an empty
                // ProductId, a Type other than "0", and a name that does not contain "shipping" in
                // any letter case.
                var order_line = Dt_cart_obj.FirstOrDefault().OrderDTO.OrderLines.Where(x => x.ProductId == "" && x.Type != "0" && !x.ProductName.ToLower().Contains("shipping"));

                if (order_line.Any())
                {
                    if_rewards_applied_stack.IsVisible = true;
                    after_discount_stack.IsVisible = true;
                    foreach (var item in order_line)
                    {
                        var price = "";
                        // A minus sign becomes a space and the amount is wrapped in brackets. For
                        // example, "-S$ 5.00" becomes "( S$ 5.00)" here and "(S$5.00)" after the
                        // whitespace strip below.
                        if (item.Price.PriceWithVATFormatted.Contains('-'))
                        {
                            price = "(" + item.Price.PriceWithVATFormatted.Replace('-', ' ') + ")";
                        }
                        else
                        {
                            price = "(" + item.Price.PriceWithVATFormatted + ")";
                        }

                        // Removes every whitespace character, including the space left in place of
                        // the minus sign.
                        price = new string(price.Where(c => !Char.IsWhiteSpace(c)).ToArray());

                        // The star column lets the name fill the remaining width, while the auto
                        // column sizes the price to its text at the right.
                        Grid gridinner = new Grid
                        {
                            ColumnDefinitions = new ColumnDefinitionCollection()
                        };

                        gridinner.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        gridinner.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

                        Label label1 = new Label
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            FontSize = 19,
                            Opacity = 0.9,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            TextColor = Color.White,
                            Text = item.ProductName
                        };

                        Label label = new Label
                        {
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            FontSize = 19,
                            Opacity = 0.9,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            TextColor = Color.White,
                            Margin = new Thickness(0, 0, 10, 0),
                            Text = price
                        };


                        gridinner.Children.Add(label1, 0, 0);
                        gridinner.Children.Add(label, 1, 0);

                        // Each kept order line adds one grid row to the rewards stack.
                        if_rewards_applied_stack.Children.Add(gridinner);
                    }
                }
                else
                {
                    // The cart has lines but none qualify, so both the rewards stack and the
                    // after-discount stack are hidden.
                    after_discount_stack.IsVisible = false;
                    if_rewards_applied_stack.IsVisible = false;
                    return;
                }
            }
            else if (PRO_COLLECTION_DT.Any())
            {
                // Used only when Dt_cart_obj is empty. Here title and price are shown as they are,
                // without the bracket formatting or whitespace stripping applied to cart lines.
                if_rewards_applied_stack.IsVisible = true;
                after_discount_stack.IsVisible = true;
                foreach (var item in PRO_COLLECTION_DT)
                {

                    Grid gridinner = new Grid
                    {
                        ColumnDefinitions = new ColumnDefinitionCollection()
                    };

                    gridinner.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    gridinner.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

                    Label label1 = new Label
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        FontSize = 19,
                        Opacity = 0.9,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        TextColor = Color.White,
                        Text = item.title
                    };

                    Label label = new Label
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        FontSize = 19,
                        Opacity = 0.9,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        TextColor = Color.White,
                        Margin = new Thickness(0, 0, 10, 0),
                        Text = item.price
                    };


                    gridinner.Children.Add(label1, 0, 0);
                    gridinner.Children.Add(label, 1, 0);

                    if_rewards_applied_stack.Children.Add(gridinner);
                }
            }
            else
            {
                // Neither source has any items, so both stacks are hidden.
                after_discount_stack.IsVisible = false;
                if_rewards_applied_stack.IsVisible = false;
                return;
            }
        }

        /// <summary>
        /// These two handlers close the delivery calendar and the self-collection calendar, each
        /// when its own background is tapped.
        /// </summary>
        void cal_background_Tapped(System.Object sender, System.EventArgs e)
        {
            calender_delivery_grid.IsVisible = false;
        }
        void self_background_Tapped(System.Object sender, System.EventArgs e)
        {
            calender_selfcoll_grid.IsVisible = false;
        }
    }
}
