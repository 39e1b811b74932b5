/*
 * Builds the order-summary requests for marking order lines as gifts, unmarking them and choosing
 * a shipping method, and draws the list of reward-excluded lines. The gift methods send the order
 * ID held in CART_ID together with a list of line IDs, taken either from every entry in product_dt
 * or from one given ID. Each service call's string result is passed back to the caller unchanged.
 * add_promotion_stack rebuilds excludeded_item_for_rewards_stack from the order lines in the first
 * Dt_cart_obj entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELLEREL.model.api_cls;
using Xamarin.Forms;

namespace SELLEREL
{
    public partial class order_summary : ContentPage
    {
        /// <summary>
        /// Sends CART_ID and the chosen line IDs to the service and returns its string reply as it
        /// is.
        /// </summary>
        public async System.Threading.Tasks.Task<string> set_as_A_gift(bool all, string single_gift_id)
        {
            post_is_a_gift_cls MODEL = new post_is_a_gift_cls();
            List<string> MODEL_LIST_LINE = new List<string>();
            MODEL.OrderId = CART_ID;
            // When all is true, single_gift_id is ignored and every line in product_dt is sent. An
            // empty product_dt sends an empty OrderLines list.
            if(all)
            {
                foreach (model.api_cls.cart_api.OrderLine item in product_dt)
                {
                    MODEL_LIST_LINE.Add(item.LineId);
                }
            }
            else
            {
                MODEL_LIST_LINE.Add(single_gift_id);
            }
            MODEL.OrderLines = MODEL_LIST_LINE;
            return await service.set_as_A_gift(MODEL);
        }
        /// <summary>
        /// Builds the same request as set_as_A_gift but sends it to the remove endpoint.
        /// </summary>
        public async System.Threading.Tasks.Task<string> remove_as_A_gift(bool all, string single_gift_id)
        {
            post_is_a_gift_cls MODEL = new post_is_a_gift_cls();
            List<string> MODEL_LIST_LINE = new List<string>();
            MODEL.OrderId = CART_ID;
            if (all)
            {
                foreach (var item in product_dt)
                {
                    MODEL_LIST_LINE.Add(item.LineId);
                }
            }
            else
            {
                MODEL_LIST_LINE.Add(single_gift_id);
            }
            MODEL.OrderLines = MODEL_LIST_LINE;
            return await service.remove_as_A_gift(MODEL);
        }
        /// <summary>
        /// Unlike the gift methods, the order ID comes from the first Dt_cart_pure_obj entry's
        /// CartId, not from CART_ID.
        /// </summary>
        public async System.Threading.Tasks.Task<string> set_remove_Shipping_methodAsync(string id, string name)
        {
            // Dt_cart_pure_obj must hold at least one entry, because FirstOrDefault returns null
            // on an empty sequence and CartId is then read from that null.
            Dictionary<string, string> Keys = new Dictionary<string, string>
                {
                    { "OrderId", Dt_cart_pure_obj.FirstOrDefault().CartId },
                    { "ShippingMethodId", id },
                    { "ShippingMethodName", name },
                };
            return await service.set_remove_Shipping_method(Keys);
        }
       
        /// <summary>
        /// Each call rebuilds the stack, so repeated calls replace the old rows instead of adding
        /// to them.
        /// </summary>
        public void add_promotion_stack()
        {
            if (excludeded_item_for_rewards_stack.Children.Any())
            {
                excludeded_item_for_rewards_stack.Children.Clear();
            }
            excludeded_item_for_rewards_stack.IsVisible = true;
            // Keeps lines that have an empty ProductId, a Type other than "0", and no "shipping"
            // anywhere in the name, in any letter case.
            var excluded_found_order_lines = Dt_cart_obj.FirstOrDefault().OrderDTO.OrderLines.Where(x => x.ProductId == "" && x.Type != "0" && !x.ProductName.ToLower().Contains("shipping"));
            if (excluded_found_order_lines.Any())
            {
                foreach (var item in excluded_found_order_lines)
                {
                    string Str_cur = "";
                    // A negative price has its minus sign turned into a space, so "-5.00 €"
                    // becomes "( 5.00 €)".
                    if (item.Price.PriceWithVATFormatted.Contains('-'))
                    {
                        Str_cur = "(" + item.Price.PriceWithVATFormatted.Replace('-',' ') + ")";
                    }
                    else
                    {
                        Str_cur = "(" + item.Price.PriceWithVATFormatted + ")";
                    }

                    
                    Grid newgrid = new Grid
                    {
                        Margin = new Thickness(10, 0, 10, 0),
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        ColumnDefinitions = new ColumnDefinitionCollection()
                    {
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                    }
                    };
                    Label newLabel = new Label()
                    {
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Center,
                        FontSize = 16,
                        TextColor = Color.FromHex("#E0BCB6"),
                        LineBreakMode = LineBreakMode.TailTruncation,
                        Text = item.ProductName,
                    };
                    // The price text has all whitespace removed, so "( 5.00 €)" shows as
                    // "(5.00€)".
                    Label newLabel_cur = new Label()
                    {
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Center,
                        FontSize = 16,
                        TextColor = Color.FromHex("#c1ae7e"),
                        LineBreakMode = LineBreakMode.TailTruncation,
                        Opacity = 0.7,
                        Text = string.Concat(Str_cur.Where(c => !Char.IsWhiteSpace(c))),
                    };
                    // The name fills the star column and is cut off with an ellipsis at its end,
                    // while the price takes only the width it needs.
                    newgrid.Children.Add(newLabel, 0, 0);
                    newgrid.Children.Add(newLabel_cur, 1, 0);

                    // A short image is added below each row as a separator.
                    Image item_image = new Image
                    {
                        Margin = new Thickness(0, 10, 0, 0),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HeightRequest = 15,
                        Aspect = Aspect.AspectFit,
                        Source = "l10.png",
                    };
                    excludeded_item_for_rewards_stack.Children.Add(newgrid);
                    excludeded_item_for_rewards_stack.Children.Add(item_image);
                }
            }
            else
            {
                // When no line matches, the stack is emptied and hidden.
                if (excludeded_item_for_rewards_stack.Children.Any())
                {
                    excludeded_item_for_rewards_stack.Children.Clear();
                }
                excludeded_item_for_rewards_stack.IsVisible = false;
            }
        }
        
    }
}
