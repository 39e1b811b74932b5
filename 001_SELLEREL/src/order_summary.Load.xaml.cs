/*
 * Turns the first cart entry's order lines into display rows, draws those rows as Xamarin.Forms
 * views, fills the two price labels and handles both back actions. buildProductList walks the
 * order lines and sends promotion lines to add_promotion_stack. It maps the rest into OrderLine
 * objects in product_dt, working out each one's labels, visibility flags and gift checkbox image.
 * createListView reads only product_dt, so it draws whatever buildProductList last stored there,
 * and it wires each row's taps to the gift, quantity and delete handlers. calculateTotal reads the
 * order lines directly rather than product_dt, and both back actions replace the app's main page
 * with a fresh navigation root.
 */
using System;
using System.Linq;
using SELLEREL.model.api_cls;
using static SELLEREL.model.api_cls.cart_api;
using static SELLEREL.model.api_cls.cart_and_order_get_final;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Plugin.Connectivity;
using FFImageLoading.Forms;

namespace SELLEREL
{
    public partial class order_summary : ContentPage
    {
        /// <summary>
        /// Rebuilds the row views from product_dt. Each product adds three children to mainstack in
        /// this order: a name grid, a three-column product grid (image, price and controls,
        /// quantity/delete column), and a grid holding a divider image.
        /// </summary>
        private void createListView()
        {
            // Clearing first means a repeat call replaces the rows instead of appending a second
            // copy of them.
            mainstack.Children.Clear();


            for (int i = 0; i < product_dt.Count(); i++)
            {


                Grid btm_cat_text_grid;
                btm_cat_text_grid = new Grid();


                Label Product_name;
                string name = product_dt[i].LineProductName;
                Product_name = new Label
                {
                    Text = name,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 16,
                    TextColor = Color.FromHex("#E0BCB6"),
                    LineBreakMode = LineBreakMode.TailTruncation

                };
                btm_cat_text_grid.Children.Add(Product_name);
                mainstack.Children.Add(btm_cat_text_grid);

                Grid product_grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // Columns are star, auto, star: the image column and the quantity/delete column
                // share the leftover width equally, while the middle price stack takes its natural
                // width.
                product_grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                product_grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                product_grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });



                StackLayout img_stack;
                img_stack = new StackLayout
                {
                    Padding = 2,
                };
                CachedImage img;
                img = new CachedImage
                {

                    LoadingPlaceholder = "belvevo_default_image1.jpg",


                    HeightRequest = 100,

                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    WidthRequest=120,

                };

                // LineProductImage already carries the App.Portal prefix added in
                // buildProductList; the placeholder image shows until CachedImage has loaded this
                // source.
                img.Source = product_dt[i].LineProductImage;
                img.Aspect = Aspect.Fill;


                img_stack.Children.Add(img);
                product_grid.Children.Add(img_stack);
                Grid.SetColumn(img_stack, 0);







                StackLayout tot_stack;
                tot_stack = new StackLayout
                {

                    Margin = new Thickness(0, 0, 10, 0),

                    Spacing = 3,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(tot_stack, 1);







                Grid p_gird;
                p_gird = new Grid();



                Label total;
                // Any minus sign in this text was already turned into a space by buildProductList.
                string tot_new = product_dt[i].LinePriceWithVAT_str;

                total = new Label
                {
                    Text = tot_new,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 16,
                    TextColor = Color.FromHex("#c1ae7e"),
                    Opacity = 0.7,


                };


                p_gird.Children.Add(total);
                tot_stack.Children.Add(p_gird);













                StackLayout gift_stack;
                gift_stack = new StackLayout
                {

                    HorizontalOptions = LayoutOptions.Start,
                    Orientation = StackOrientation.Horizontal,
                };
                // Visibility follows AllowGift on the source line, and imgsrc holds the ticked or
                // unticked checkbox image chosen from the line's Gift value.
                gift_stack.IsVisible = product_dt[i].is_vis_gift_stack;




                Grid g_gird;
                g_gird = new Grid();

                Image checkbox;
                checkbox = new Image
                {

                    HeightRequest = 20,
                    WidthRequest = 20,
                    Aspect = Aspect.AspectFit,
                };
                checkbox.Source = product_dt[i].imgsrc;

                var checkbox_tap = new TapGestureRecognizer();
                // A per-iteration copy of i is required: the three tap lambdas would otherwise
                // capture the single loop variable, which equals product_dt.Count() once the loop
                // ends, so every tap would index past the end of the list.
                int index = i;
                checkbox_tap.Tapped += (_s, _e) =>
                {
                    // The handler receives the OrderLine model for this row, not the view, so it
                    // works on the row's data as built by buildProductList.
                    checkbox_tap_is_a_gift(product_dt[index]);

                };
                checkbox.GestureRecognizers.Add(checkbox_tap);

                g_gird.Children.Add(checkbox);


                gift_stack.Children.Add(g_gird);

                Label gift;
                gift = new Label
                {
                    Text = "IS THIS A GIFT ?",
                    HorizontalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 14,
                    TextColor = Color.FromHex("#c1ae7e"),
                    Opacity = 0.7,

                };
                gift_stack.Children.Add(gift);
                tot_stack.Children.Add(gift_stack);


                Label pro_qty;
                pro_qty = new Label
                {
                    Text = "x " + product_dt[i].LineQuantity,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 16,
                    TextColor = Color.FromHex("#c1ae7e"),
                    Opacity = 0.7

                };
                // is_vis_qty_lbl1 is set to true only for type "0" lines that have a
                // ParentProductId; buildProductList leaves it unset for all other lines.
                pro_qty.IsVisible = product_dt[i].is_vis_qty_lbl1;
                tot_stack.Children.Add(pro_qty);
                product_grid.Children.Add(tot_stack);








                Grid top_del_gird;
                top_del_gird = new Grid
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                top_del_gird.WidthRequest = 60;
                // is_vis_qty_del hides this whole column for child lines and for lines whose Type
                // isn't "0", so their badge and trash button are not shown.
                top_del_gird.IsVisible = product_dt[i].is_vis_qty_del;




                Grid.SetColumn(top_del_gird, 2);




                StackLayout top_del;
                top_del = new StackLayout
                {

                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,



                };




                Image tm;
                tm = new Image
                {

                    HeightRequest = 110,
                    WidthRequest = 10,
                    Aspect = Aspect.Fill,

                };
                tm.Source = "lll1.png";

                top_del.Children.Add(tm);



                Grid top_del_grid;
                // Three rows: the quantity or weight badge on top, a fixed 10-unit separator image
                // in the middle, and the trash button below, each placed by Grid.SetRow.
                top_del_grid = new Grid
                {
                    RowSpacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = 10},
                        new RowDefinition {Height = GridLength.Star},
                    },
                   
                };

                Grid top_grid;
                top_grid = new Grid
                {
                    RowSpacing = 0,
                    HorizontalOptions = LayoutOptions.Center,


                };
                Grid.SetRow(top_grid, 0);

                Grid full_grid;
                full_grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                Image img4;
                img4 = new Image
                {
                    HeightRequest = 45,

                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 45,


                    Aspect = Aspect.AspectFit
                };
                img4.Source = "btn_yellow.png";

                full_grid.Children.Add(img4);


                Label top_tot;

                top_tot = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 14,
                };
                // Holds either "QTY" with the count or a weight text, chosen in buildProductList
                // from the line's variant id.
                top_tot.Text = product_dt[i].LineVariantText;
                top_tot.FontFamily = (OnPlatform<string>)Application.Current.Resources["AGaramondProBold"];
                top_tot.WidthRequest = 40;
                top_tot.TextColor = Color.FromHex("#000000");
                full_grid.Children.Add(top_tot);
                top_grid.Children.Add(full_grid);



                // The quantity tap is attached only to top-level type "0" lines that no other line
                // names as parent; otherwise the badge still shows but tapping it does nothing.
                if (product_dt[i].is_enable_increase_decrease == true)
                {
                    var grid_qty_tap = new TapGestureRecognizer();
                    grid_qty_tap.Tapped += (_s, _e) =>
                    {
                        grid_qty_tap_for_shoping(product_dt[index]);

                    };
                    top_grid.GestureRecognizers.Add(grid_qty_tap);
                }

                top_del_grid.Children.Add(top_grid);

                Image line;
                line = new Image
                {

                    WidthRequest = 50,
                    HorizontalOptions = LayoutOptions.FillAndExpand,

                    Margin = new Thickness(-5, 0, 0, 0),
                    Aspect = Aspect.Fill,
                };
                line.Source = "lb2.png";
                top_del_grid.Children.Add(line);
                Grid.SetRow(line, 1);



                Grid cart_del_grid;
                cart_del_grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                cart_del_grid.IsVisible = true;

                Grid inner_cart_del_grid;
                inner_cart_del_grid = new Grid();

                Image img2;
                img2 = new Image
                {
                    HeightRequest = 45,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 45,
                    Aspect = Aspect.AspectFit,
                   
                };
                img2.Source = "btn_yellow.png";

                inner_cart_del_grid.Children.Add(img2);


                Image img1;
                img1 = new Image
                {
                    HeightRequest = 25,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 25,
                    Aspect = Aspect.AspectFit

                };
                img1.Source = "trash.png";


                inner_cart_del_grid.Children.Add(img1);
                cart_del_grid.Children.Add(inner_cart_del_grid);




                // Attached on every row, but it can be reached only when top_del_gird is visible,
                // that is when is_vis_qty_del is true.
                var tap_del = new TapGestureRecognizer();
                tap_del.Tapped += (_s, _e) =>
                {
                    delete_tap(product_dt[index]);

                };
                cart_del_grid.GestureRecognizers.Add(tap_del);
                top_del_grid.Children.Add(cart_del_grid);
                Grid.SetRow(cart_del_grid, 2);


                top_del.Children.Add(top_del_grid);
                top_del_gird.Children.Add(top_del);

                product_grid.Children.Add(top_del_gird);

                // The product grid is added after the name grid, so the name appears above its
                // image and controls.
                mainstack.Children.Add(product_grid);



                Grid dil_line_grid;
                dil_line_grid = new Grid();



                Image dil_line;
                dil_line = new Image
                {

                    HeightRequest = 15,
                    WidthRequest=15,
                    Margin = new Thickness(0, 10, 0, 0),
                    Aspect = Aspect.AspectFit
                };

                dil_line.Source = "l10.png";
                dil_line_grid.Children.Add(dil_line);

                mainstack.Children.Add(dil_line_grid);
            }
        }

        /// <summary>
        /// Being async void, this returns to its caller at the first await that doesn't finish at
        /// once, and the caller can neither await it nor catch an exception from showUIAsync.
        /// </summary>
        private async void Order_summary_AppearingAsync()
        {
            await showUIAsync();

        }

        /// <summary>
        /// Refills product_dt from the order in the first entry of Dt_cart_obj and stores the cart
        /// id and self-collection flag. It expects at least one entry: FirstOrDefault returns null
        /// on an empty sequence and the OrderDTO access then throws.
        /// </summary>
        private void buildProductList()
        {

            // Cleared first so the list holds only the current order's lines and no rows from an
            // earlier call.
            product_dt.Clear();

            CART_ID = Dt_cart_obj.FirstOrDefault().OrderDTO.Id;
            is_self_collection = Dt_cart_obj.FirstOrDefault().OrderDTO.HavingSelfCollection;

            foreach (var item in Dt_cart_obj.FirstOrDefault().OrderDTO.OrderLines)
            {
                // A line with an empty ProductId and a Type other than "0" counts as a promotion
                // unless its name contains "shipping" in any case; it goes to add_promotion_stack
                // and gets no row. Empty-id shipping lines fall through and become rows.
                if (item.ProductId == "" && item.Type != "0" && (!item.ProductName.ToLower().Contains("shipping")))
                {
                    add_promotion_stack();
                }
                else
                {
                    model.api_cls.cart_api.OrderLine product_prep_obj = new model.api_cls.cart_api.OrderLine();

                    // The image path from the order line is relative, so the portal base is
                    // prefixed to form the source CachedImage loads.
                    product_prep_obj.LineProductImage = App.Portal + item.ProductImage;
                    product_prep_obj.LineProductName = item.ProductName;

                    // Minus signs become spaces, e.g. "-5.00" becomes " 5.00", so a negative line
                    // price shows without its sign.
                    if (item.Price.PriceWithVATFormatted.Contains('-'))
                    {
                        product_prep_obj.LinePriceWithVAT_str = item.Price.PriceWithVATFormatted.Replace('-', ' ');
                    }
                    else
                    {
                        product_prep_obj.LinePriceWithVAT_str = item.Price.PriceWithVATFormatted;
                    }

                    product_prep_obj.LineParentLineId = item.ParentProductId;
                    if (item.ProductVariantId == "")
                    {
                        // Without a variant the badge shows the count, e.g. quantity 3 gives "QTY
                        // 3" with three spaces between the parts.
                        product_prep_obj.LineVariantText = "QTY" + "   " + item.Quantity.ToString();
                    }
                    else
                    {


                        // Listed variant ids map to a weight text; an id matching none of them
                        // leaves LineVariantText unset. The first test is a separate if, but VO21
                        // matches none of the later tests, so its "40g" stands.
                        if (item.ProductVariantId == "VO21")
                        {
                            product_prep_obj.LineVariantText = "40" + "g";
                        }
                        if (item.ProductVariantId == "VO22")
                        {
                            product_prep_obj.LineVariantText = "50" + "g";
                        }

                        else if (item.ProductVariantId == "VO23")
                        {
                            product_prep_obj.LineVariantText = "100" + "g";
                        }
                        else if (item.ProductVariantId == "VO26")
                        {
                            product_prep_obj.LineVariantText = "250" + "g";
                        }
                        else if (item.ProductVariantId == "VO28")
                        {
                            product_prep_obj.LineVariantText = "500" + "g";
                        }
                        else if (item.ProductVariantId == "VO29")
                        {
                            product_prep_obj.LineVariantText = "1" + "kg";
                        }


                    }

                    product_prep_obj.LineVariantId = item.ProductVariantId;
                    product_prep_obj.LineProductId = item.ProductId;

                    string key = item.ParentProductId.Split('_')[0];
                    // Type "0" lines with a parent are child lines: they hide the quantity/delete
                    // column and show the quantity label. Type "0" lines without a parent show the
                    // column instead.
                    if (item.Type == "0")
                    {
                        if (!string.IsNullOrEmpty(item.ParentProductId))
                        {
                            product_prep_obj.is_vis_qty_del = false;
                            product_prep_obj.is_vis_qty_lbl1 = true;
                        }
                        else
                        {
                            product_prep_obj.is_vis_qty_del = true;
                            // Quantity change is turned off when some line's ParentProductId
                            // contains this line's ProductId as a substring, i.e. when another
                            // line points to this one as its parent.
                            if (Dt_cart_obj.FirstOrDefault().OrderDTO.OrderLines.Where(x => x.ParentProductId.Contains(item.ProductId)).Any())
                            {
                                product_prep_obj.is_enable_increase_decrease = false;
                            }
                            else
                            {
                                product_prep_obj.is_enable_increase_decrease = true;
                            }
                        }
                    }
                    else
                    {
                        if (product_prep_obj.LinePriceWithVAT_str.Contains('-'))
                        {
                            product_prep_obj.LinePriceWithVAT_str.Replace('-', ' ');
                            product_prep_obj.LinePriceWithVAT_str = new string(product_prep_obj.LinePriceWithVAT_str.Where(c => !char.IsWhiteSpace(c)).ToArray());
                        }
                        // Lines whose Type isn't "0" never show the quantity/delete column.
                        product_prep_obj.is_vis_qty_del = false;
                    }

                    product_prep_obj.LineType = item.Type;
                    product_prep_obj.LineGift = item.Gift;

                    // Lines that don't allow gifts get no gift stack, and their imgsrc is left
                    // unset.
                    if (item.AllowGift == true)
                    {

                        product_prep_obj.is_vis_gift_stack = true;
                        if (item.Gift == true)
                        {
                            product_prep_obj.imgsrc = "checkbox1.png";
                        }
                        else
                        {
                            product_prep_obj.imgsrc = "checkbox2.png";
                        }




                    }
                    else
                    {
                        product_prep_obj.is_vis_gift_stack = false;
                    }



                    product_prep_obj.LineAllowGift = item.AllowGift;

                    product_prep_obj.LineId = item.Id;
                    tot += Convert.ToDouble(item.Price.PriceWithVATFormattedNoSymbol);

                    product_prep_obj.PricePerUnit = item.UnitPrice.Price;
                    product_prep_obj.LineUnitPrice = item.Price.Price;

                    product_prep_obj.LineQuantity = item.Quantity;
                 
                    product_prep_obj.LineBoxNumber = item.BoxNumber;
                    product_prep_obj.LineLooseTeaParentNo = item.LooseTeaParentNo;
                    // The order-level discount, currency and undiscounted totals are copied onto
                    // every row, so each OrderLine carries the same values.
                    product_prep_obj.TotalDiscountPrice = Dt_cart_obj.FirstOrDefault().OrderDTO.TotalDiscount.Price;
                    product_prep_obj.TotalDiscountPriceFormattedNoSymbol = Dt_cart_obj.FirstOrDefault().OrderDTO.TotalDiscount.PriceFormattedNoSymbol;

                    product_prep_obj.CurrencySymbol = Dt_cart_obj.FirstOrDefault().OrderDTO.Currency.Symbol;
                    product_prep_obj.TotalPriceWithoutDiscountsPriceWithVATFormatted = Dt_cart_obj.FirstOrDefault().OrderDTO.TotalPriceWithoutDiscounts.PriceWithVATFormatted;
                    product_prep_obj.TotalPriceWithoutDiscountsPrice = Dt_cart_obj.FirstOrDefault().OrderDTO.TotalPriceWithoutDiscounts.Price;

                    product_dt.Add(product_prep_obj);

                    // Runs for each added row: as soon as one product line exists, the
                    // rewards-exclusion stack is emptied and hidden.
                    if (excludeded_item_for_rewards_stack.Children.Any())
                    {
                        excludeded_item_for_rewards_stack.Children.Clear();
                    }

                    excludeded_item_for_rewards_stack.IsVisible = false;
                   

                }

            }
        }
        /// <summary>
        /// Fills the two price labels straight from the order lines and the order's TotalDiscount,
        /// not from product_dt.
        /// </summary>
        private void calculateTotal()
        {
            string curr_code = Dt_cart_obj.FirstOrDefault().OrderDTO.Currency.Symbol;
            // Only lines with a ProductId, Type "0" and a DiscountType of "none" in any case are
            // summed, so lines with an empty ProductId, such as promotions, are left out. For
            // example, two such lines at 12.50 and 7.50 give 20.
            double cart_total = Dt_cart_obj.FirstOrDefault().OrderDTO.OrderLines.Where(a => a.ProductId != "" && a.Type == "0" && a.DiscountType.ToLower() == "none").Sum(a => a.Price.Price);

            // With symbol "€" and 20 the text becomes "€ 20.00", and the next line strips all
            // whitespace to "€20.00". The "{0:0.00}" format uses the current culture's decimal
            // separator.
            total_price_lbl.Text = curr_code + " " + string.Format("{0:0.00}", cart_total);
            total_price_lbl.Text = new string(total_price_lbl.Text.Where(c => !char.IsWhiteSpace(c)).ToArray());

            // total_price_lbl keeps the sum before discount; only sub_total_price_lbl reflects the
            // discount.
            if (Convert.ToDouble(Dt_cart_obj.FirstOrDefault().OrderDTO.TotalDiscount.Price) != 0)
            {
                // The discount is added as stored, so a TotalDiscount of -5 turns 20 into 15 and
                // the label shows "€15.00".
                double minus_tot = cart_total + Convert.ToDouble(Dt_cart_obj.FirstOrDefault().OrderDTO.TotalDiscount.Price);
                string tot = String.Format("{0:0.00}", minus_tot);
                sub_total_price_lbl.Text = curr_code + " " + tot.ToString();
                sub_total_price_lbl.Text = new string(sub_total_price_lbl.Text.Where(c => !char.IsWhiteSpace(c)).ToArray());

            }
            else
            {
                // With a zero discount both labels show the same amount.
                sub_total_price_lbl.Text = curr_code + " " + string.Format("{0:0.00}", cart_total);
                sub_total_price_lbl.Text = new string(sub_total_price_lbl.Text.Where(c => !char.IsWhiteSpace(c)).ToArray());

            }



        }


        private void backbutton_click(object sender, EventArgs e)
        {
            
            // Replacing MainPage, rather than popping a page, drops the current navigation stack;
            // the new root is a fresh Mainpage3 constructed with false.
            Application.Current.MainPage = new NavigationPage(new Mainpage3(false));

        }

        protected override bool OnBackButtonPressed()
        {
            // The hardware back button takes the same path as the on-screen back action. MainPage
            // is swapped and the press is reported as handled.
            Application.Current.MainPage = new NavigationPage(new Mainpage3(false));
            return true;
        }


    }
}
