/*
 * Shows one past order. The constructor fills the header labels from its arguments and, depending
 * on the shipping fee and self-collection location, builds or empties those sections. It then
 * starts an unawaited load that asks the API service for the order by its id, deserializes the
 * JSON and splits the order lines into list items and a separate promotion section. Dt_cart_obj
 * holds the fetched order, and both the load loop and add_promotion_stack read it through
 * FirstOrDefault, so the order must be added before either runs. A loading popup is pushed before
 * the fetch, and each success, offline, failure or error path pops the popup stack.
 */
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using static SELLEREL.model.api_cls.cart_api;
using SELLEREL.Service;
using Xamarin.Forms;
using SELLEREL.SQLite_AppSample;
using System.Linq;
using static SELLEREL.model.api_cls.cart_and_order_get_final;
using System.Threading.Tasks;

namespace SELLEREL
{
    public partial class my_orders_history : ContentPage
    {
        /// <summary>
        /// Cleared at the start of each load and then given the one deserialized order, so after a
        /// successful load it has exactly one element.
        /// </summary>
        public ObservableCollection<model.api_cls.cart_and_order_get_final.RootObject> Dt_cart_obj { get; set; }
        /// <summary>
        /// Created once in the constructor; the load appends one display line for each order line
        /// that is not a promotion line, and this collection becomes the list view's items source.
        /// </summary>
        public ObservableCollection<model.api_cls.cart_api.OrderLine> product_dt { get; set; }
        /// <summary>
        /// Sent to the service as the value of the "Id" key in get_specific_order_history.
        /// </summary>
        string ORDER_ID;
        private readonly IAPIService service;
        /// <summary>
        /// A zero fee means the shipping section is emptied; any other value builds the shipping
        /// row and lets the load make it visible.
        /// </summary>
        double shippingFee_price;
        public my_orders_history(string order_id, string date, string order_state, string order_tracking, string self_location, string selfColl_date, double shipping_fee)
        {
            InitializeComponent();
            service = new APIService();
            date_lbl.Text = date;
            ORDER_ID = order_id;
            ord_id_lbl.Text = ORDER_ID;
            Dt_cart_obj = new ObservableCollection<model.api_cls.cart_and_order_get_final.RootObject>();
            product_dt = new ObservableCollection<model.api_cls.cart_api.OrderLine>();

            status_lbl.Text = order_state;
            // Every comma becomes a space, so a tracking value "A1,B2" is shown as "A1 B2".
            if (order_tracking.Contains(","))
            {
                string txt = order_tracking.Replace(',', ' ');
                Tracking_lbl.Text = txt;
            }
            else
            {
                Tracking_lbl.Text = order_tracking;
            }
            shippingFee_price = shipping_fee;

            // A null or empty location removes the section's children instead of hiding it;
            // otherwise the location and date are filled in and the section is shown.
            if (self_location == null || self_location == "")
            {
                stack_selfcollection.Children.Clear();
            }
            else
            {
                selfcollection_lbl.Text = self_location;
                selfcollectiondate_lbl.Text = selfColl_date;
                stack_selfcollection.IsVisible = true;
            }

            // The shipping row is built here but the stack is only made visible at the end of a
            // successful load.
            if (shippingFee_price == 0)
            {
                shipping_fee_stack.Children.Clear();
            }

            else
            {
                // The first column takes the remaining width for the caption and the second sizes
                // itself to the price text.
                Grid g1 = new Grid()
                {
                    Margin = new Thickness(10, 0, 10, 0),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    ColumnDefinitions = new ColumnDefinitionCollection()
            {
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) },
            }
                };

                Label l = new Label()
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 16,
                    TextColor = Color.FromHex("#E0BCB6"),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Text = "Shipping Charges"
                };

                Label st = new Label()
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 16,
                    TextColor = Color.FromHex("#c1ae7e"),
                    Opacity = 0.7,
                    LineBreakMode = LineBreakMode.TailTruncation,
                };

                // The fee is printed with two decimals, so a fee of 5 shows as "S$5.00".
                st.Text = "S$" + shipping_fee.ToString("0.00");
                g1.Children.Add(l, 0, 0);
                g1.Children.Add(st, 1, 0);

                // An image placed under the fee row, using the same layout as the promotion rows.
                Image im = new Image()
                {
                    HeightRequest = 15,
                    Margin = new Thickness(0, 10, 0, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFit,
                    Source = "l10.png"
                };

                shipping_fee_stack.Children.Add(g1);
                shipping_fee_stack.Children.Add(im);

            }

            // Not awaited, because a constructor cannot await; the method catches its own
            // exceptions, so none escape from this call.
            My_orders_history_Appearing();
        }

        /// <summary>
        /// Runs in this order: reset, push loading popup, check connectivity, check the stored
        /// login, fetch, deserialize, build lines, then set the total and list height. Each exit
        /// path pops the popups and may push a message popup.
        /// </summary>
        private async void My_orders_history_Appearing()
        {
            Dt_cart_obj.Clear();
            // Detaching the list view first keeps it from showing items while Dt_cart_obj is
            // reset.
            product_listview.ItemsSource = null;

            var loadingPopup = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(loadingPopup);
            try
            {
                var connectionProfiles = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                if (connectionProfiles == "Connected")
                {
                    // The login row with key 1 is read; when its token equals this fixed value the
                    // user is sent to the no_account popup and this page is removed, with no
                    // fetch.
                    if (App._sqLiteConnection.Get<Login_sql>(1).access_token == "hello")
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_account a = new no_account();
                        await Navigation.PushPopupAsync(a);
                        Navigation.RemovePage(this);
                    }
                    else
                    {
                        var result = await get_specific_order_history();

                        // The service result is compared with the literal "error"; any other
                        // string is treated as the order JSON.
                        if (result == "error")
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }
                            no_internet i = new no_internet("No Item in cart");
                            await Navigation.PushPopupAsync(i);
                        }
                        else
                        {
                            model.api_cls.cart_and_order_get_final.RootObject rawdata = JsonConvert.DeserializeObject<model.api_cls.cart_and_order_get_final.RootObject>(result);

                            Dt_cart_obj.Add(rawdata);
                            // A line counts as a promotion when its ProductId is empty, its Type
                            // is not "0" and its name does not contain "shipping" in any letter
                            // case. For example ProductId "", Type "1", name "Member Discount" is
                            // a promotion, while the same line named "Shipping Fee" becomes a list
                            // item.
                            foreach (var item in Dt_cart_obj.FirstOrDefault().OrderDTO.OrderLines)
                            {

                                if (item.ProductId == "" && item.Type != "0" && !item.ProductName.ToLower().Contains("shipping"))
                                {
                                    // add_promotion_stack rebuilds the whole section from every
                                    // promotion line each time, so two promotion lines make it run
                                    // twice and the second run clears and redraws the same two
                                    // rows.
                                    add_promotion_stack();
                                }
                                else
                                {
                                    model.api_cls.cart_api.OrderLine obj = new model.api_cls.cart_api.OrderLine();

                                    if (item.ProductId == "" && item.Type != "0" && !item.ProductName.ToLower().Contains("shipping"))
                                    {
                                        obj.need_to_show_qty_for_promotion = false;
                                        string txt = "";
                                        if (item.Price.PriceWithVATFormatted.Contains('-'))
                                        {
                                            txt = "(" + item.Price.PriceWithVATFormatted.Replace('-', ' ') + ")";

                                        }
                                        else
                                        {
                                            txt = "(" + item.Price.PriceWithVATFormatted + ")";
                                        }

                                        obj.LinePriceWithVAT_str = txt;
                                    }
                                    else
                                    {
                                        obj.need_to_show_qty_for_promotion = true;

                                        obj.LinePriceWithVAT_str = item.Price.PriceWithVATFormatted;

                                    }

                                    // The image path from the API is relative and is prefixed with
                                    // App.Portal to form the full source.
                                    obj.LineProductImage = App.Portal + item.ProductImage;
                                    obj.LineProductName = item.ProductName;

                                    // An empty variant id shows the quantity with a fixed run of
                                    // spaces, such as "QTY        3". A variant id outside the
                                    // five listed codes leaves LineVariantText unset.
                                    if (item.ProductVariantId == "")
                                    {
                                        obj.LineVariantText = "QTY        " + item.Quantity.ToString();
                                    }
                                    else
                                    {
                                        if (item.ProductVariantId == "VO22")
                                        {
                                            obj.LineVariantText = "50g";
                                        }
                                        else if (item.ProductVariantId == "VO23")
                                        {
                                            obj.LineVariantText = "100g";
                                        }
                                        else if (item.ProductVariantId == "VO26")
                                        {
                                            obj.LineVariantText = "250g";
                                        }
                                        else if (item.ProductVariantId == "VO28")
                                        {
                                            obj.LineVariantText = "500g";
                                        }
                                        else if (item.ProductVariantId == "VO29")
                                        {
                                            obj.LineVariantText = "1kg";

                                        }
                                    }
                                    // LineVariantId is filled from the line's own Id, not from
                                    // ProductVariantId.
                                    obj.LineVariantId = item.Id;

                                    obj.LineProductId = item.ProductId;

                                    obj.imgsrc = "checkbox2.png";

                                    product_dt.Add(obj);
                                }

                            }

                            // The total comes straight from the server-formatted string; it is not
                            // summed from the lines.
                            Total_amt_lbl.Text = Dt_cart_obj.FirstOrDefault().OrderDTO.TotalPriceFormatted;
                            // This is the point where a shipping row built in the constructor
                            // becomes visible, so it never shows if the load fails.
                            if (shippingFee_price != 0)
                            {
                                shipping_fee_stack.IsVisible = true;


                            }

                            product_listview.ItemsSource = product_dt;
                            // The list height is fixed at 400 units per line, so three lines give
                            // a height of 1200.
                            product_listview.HeightRequest = product_dt.Count * 400;

                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }

                        }
                    }

                }
                else
                {
                    // Offline path: no request is made and only the connection message popup is
                    // shown.
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    no_internet i = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(i);
                }
            }
            catch (Exception ex)
            {
                // The report is started on a thread pool task and not awaited, so the popups below
                // are handled without waiting for it.
                System.Threading.Tasks.Task.Run(() => AnalyticsService.Report(ex, nameof(My_orders_history_Appearing)));

                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }
                no_internet i = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(i);
            }
        }

        /// <summary>
        /// Wraps ORDER_ID in a one-entry dictionary and returns the service's raw string, which the
        /// caller either compares with "error" or deserializes.
        /// </summary>
        public async Task<string> get_specific_order_history()
        {
            Dictionary<string, string> st = new Dictionary<string, string>()
            {
                { "Id",ORDER_ID}
            };
            return await service.get_specific_order_history(st);
        }

        /// <summary>
        /// Rebuilds the promotion section from Dt_cart_obj, so it must only be called after the
        /// order has been added. Each call clears existing rows, adds one row per promotion line
        /// and hides the section when no line matches.
        /// </summary>
        public void add_promotion_stack()
        {
            if (excludeded_item_for_rewards_stack.Children.Any())
            {
                excludeded_item_for_rewards_stack.Children.Clear();
            }
            excludeded_item_for_rewards_stack.IsVisible = true;

            // Uses the same three conditions as the load loop, so the rows here match the lines
            // skipped from the list.
            var specific_item = Dt_cart_obj.FirstOrDefault().OrderDTO.OrderLines.Where(x => x.ProductId == "" && x.Type != "0" && !x.ProductName.ToLower().Contains("shipping"));

            if (specific_item.Any())
            {
                foreach (var item in specific_item)
                {

                    string txt = "";
                    // A minus sign is swapped for a space and the text wrapped in brackets, so
                    // "-5.00" becomes "( 5.00)"; the whitespace stripping below then turns it into
                    // "(5.00)".
                    if (item.Price.PriceWithVATFormatted.Contains('-'))
                    {
                        txt = "(" + item.Price.PriceWithVATFormatted.Replace('-', ' ') + ")";
                    }
                    else
                    {
                        txt = "(" + item.Price.PriceWithVATFormatted + ")";
                    }
                    Grid g1 = new Grid()
                    {
                        Margin = new Thickness(10, 0, 10, 0),
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        ColumnDefinitions = new ColumnDefinitionCollection()
                        {
                            new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star)},
                            new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) },
                        }
                    };

                    Label l = new Label()
                    {
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Center,
                        FontSize = 16,
                        TextColor = Color.FromHex("#E0BCB6"),
                        LineBreakMode = LineBreakMode.TailTruncation,
                        Text = item.ProductName

                    };

                    Label st = new Label()
                    {
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Center,
                        FontSize = 16,
                        TextColor = Color.FromHex("#c1ae7e"),
                        Opacity = 0.7,
                        LineBreakMode = LineBreakMode.TailTruncation,
                        Text = string.Concat(txt.Where(c => !char.IsWhiteSpace(c))),
                    };



                    g1.Children.Add(l, 0, 0);
                    g1.Children.Add(st, 1, 0);


                    Image im = new Image()
                    {
                        HeightRequest = 15,
                        Margin = new Thickness(0, 10, 0, 0),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Aspect = Aspect.AspectFit,
                        Source = "l10.png"
                    };
                    excludeded_item_for_rewards_stack.Children.Add(g1);
                    excludeded_item_for_rewards_stack.Children.Add(im);
                }
            }
            else
            {
                // With no matching lines the section is emptied and hidden, so a stale promotion
                // row is never left on screen.
                if (excludeded_item_for_rewards_stack.Children.Any())
                {
                    excludeded_item_for_rewards_stack.Children.Clear();
                }
                excludeded_item_for_rewards_stack.IsVisible = false;
            }




        }

        /// <summary>
        /// Removing the page from the navigation stack returns to the previous page without a pop
        /// animation.
        /// </summary>
        private void backbutton_click(object sender, EventArgs e)
        {
            Navigation.RemovePage(this);
        }

    }
}
