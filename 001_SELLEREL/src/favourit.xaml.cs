/*
 * Shows the member's wishlist as a list of product rows and marks each product that is already in
 * the cart with a quantity or weight label. The constructor builds two fixed picker lists, one of
 * 21 quantities and one of six weights, binds them, and hooks Appearing so the wishlist reloads
 * each time the page is shown. On appearing, the handler shows a loading popup and checks
 * connectivity and the stored login token. It then fetches the wishlist and the cart through the
 * API service, merges them into product_dt and binds that to loose_listview. Tapping a row's cart
 * grid opens the picker that fits the product and highlights the entry matching its current label.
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
using static SELLEREL.model.api_cls.loose_tea_api;
using SELLEREL.model.common_method;
using SELLEREL.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class favourit : ContentPage
    {
        /// <summary>
        /// API client created in the constructor and used for both the wishlist request and the
        /// cart fetch.
        /// </summary>
        private IAPIService service { get; }
        /// <summary>
        /// Quantity picker rows "0" to "20", bound to ListView1; bg_color marks the highlighted
        /// row.
        /// </summary>
        public ObservableCollection<Haute_list> Dt1 { get; set; }
        /// <summary>
        /// Weight picker rows bound to ListView2; grid_tap_for_shoping compares their grms text
        /// with a row's grms_lbl_text.
        /// </summary>
        public ObservableCollection<Find_a_tea_sub_category_list> Dt2 { get; set; }
        /// <summary>
        /// The row whose cart grid was last tapped, replaced on each call to grid_tap_for_shoping.
        /// </summary>
        Product f = new Product();
        /// <summary>
        /// Rows for loose_listview, cleared and rebuilt on every appearance.
        /// </summary>
        public ObservableCollection<model.api_cls.loose_tea_api.Product> product_dt { get; set; }
        public ObservableCollection<model.api_cls.get_pure_cart.RootObject> Dt_cart_obj { get; set; }
        public ObservableCollection<model.api_cls.favourite_get_api.product_info_details> prod_detail { get; set; }
        Grid old_gram_stack = new Grid();
        Grid old_short_stack = new Grid();

        public favourit()
        {
            InitializeComponent();
            service = new APIService();
            Dt_cart_obj = new ObservableCollection<model.api_cls.get_pure_cart.RootObject>();
            Dt1 = new ObservableCollection<Haute_list>();
            // Index and qty agree, so Dt1[j].qty equals j.ToString(); grid_tap_for_shoping depends
            // on this when it matches the trailing digits of a label.
            for (int i = 0; i < 21; i++)
            {
                Dt1.Add(new model.Haute_list { qty = i.ToString(), bg_color = "#201B19" });
            }
            ListView1.ItemsSource = null;
            ListView1.ItemsSource = Dt1;
            Dt2 = new ObservableCollection<Find_a_tea_sub_category_list>();
            // Order matters because the picker selects by index: "0g" is index 0, "50g" is index 1
            // and "1kg" is index 5.
            Dt2.Add(new model.Find_a_tea_sub_category_list { grms = "0g" , bg_color = "#201B19" });
            Dt2.Add(new model.Find_a_tea_sub_category_list { grms = "50g" , bg_color = "#201B19" });
            Dt2.Add(new model.Find_a_tea_sub_category_list { grms = "100g", bg_color = "#201B19" });
            Dt2.Add(new model.Find_a_tea_sub_category_list { grms = "250g", bg_color = "#201B19" });
            Dt2.Add(new model.Find_a_tea_sub_category_list { grms = "500g", bg_color = "#201B19" });
            Dt2.Add(new model.Find_a_tea_sub_category_list { grms = "1kg", bg_color = "#201B19" });
            ListView2.ItemsSource = null;
            ListView2.ItemsSource = Dt2;
            product_dt = new ObservableCollection<model.api_cls.loose_tea_api.Product>();
            // Loading in Appearing rather than here refreshes the list each time the page comes
            // back into view, not only when it is constructed.
            this.Appearing += Favourit_AppearingAsync;
        }


        private async void Favourit_AppearingAsync(object sender, EventArgs e)
        {
            // Clearing and unbinding first keeps a reload from appending to earlier rows, and the
            // list stays blank until the new rows are bound.
            product_dt.Clear();
            loose_listview.ItemsSource = null;
            try
            {
                // The loading popup stays on the popup stack until a PopAllPopupAsync call below;
                // each branch closes it before pushing its own message popup.
                LoadingPopupPage loading = new LoadingPopupPage(3);
                await Navigation.PushPopupAsync(loading);
                var current = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                if (current == "Connected")
                {
                    // Reads the login row with key 1 from the local SQLite store; when its
                    // access_token equals this literal, the page hides its content, removes itself
                    // and shows Favourite_no_account_popup without calling the API.
                    if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token == "hello")
                    {
                        Navigation.RemovePage(this);
                        this.main_layout.IsVisible = false;
                        this.error_stack.IsVisible = true;
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        Favourite_no_account_popup c_popup = new Favourite_no_account_popup();
                        await Navigation.PushPopupAsync(c_popup);
                    }
                    else
                    {
                        string wishlist_url = App.Api + "api/members/wishlist";
                        ReturnMessage result = await service.GetAsync(wishlist_url);
                        // Deserialization runs before the error check, so a body that is not a
                        // JSON array throws and is handled by the catch block's generic popup.
                        model.api_cls.favourite_get_api.RootObject[] wishlist_roots = Newtonsoft.Json.JsonConvert.DeserializeObject<model.api_cls.favourite_get_api.RootObject[]>(result.ReturnData);
                        // Any response text containing "error" takes this branch, whatever the
                        // parsed array holds.
                        if (result.ReturnData.Contains("error"))
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }
                            no_internet error_popup = new no_internet("Invalid Email Address or Password");
                            await Navigation.PushPopupAsync(error_popup);
                        }
                        else if (wishlist_roots.Length == 0)
                        {
                            // An empty array swaps main_layout for error_stack and closes the
                            // loading popup.
                            this.main_layout.IsVisible = false;
                            this.error_stack.IsVisible = true;
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }
                        }
                        else
                        {
                            // Only the first root's Products decides whether the empty view is
                            // shown; when it has items, the products of every root are still added
                            // below.
                            if (wishlist_roots.FirstOrDefault().Products.Count() == 0)
                            {
                                this.main_layout.IsVisible = false;
                                this.error_stack.IsVisible = true;
                            }
                            else
                            {
                                new SELLEREL.model.common_method.add_to_cart();
                                // The cart is fetched once, before the loop, and Dt_cart_obj holds
                                // at most that single cart. If this returns null (an empty bag),
                                // Dt_cart_obj is left empty.
                                var result11 = await service.get_pure_cart_item();
                                Dt_cart_obj.Clear();
                                if (result11 != null)
                                {
                                    Dt_cart_obj.Add(result11);
                                }

                                // Flattens all roots into product_dt, one row per wishlist
                                // product.
                                foreach (var wishlist_root in wishlist_roots)
                                {
                                    foreach (var item1 in wishlist_root.Products)
                                    {
                                        model.api_cls.loose_tea_api.Product a2 = new model.api_cls.loose_tea_api.Product();
                                        a2.id = item1.ProductId;
                                        // The image path is prefixed with App.Portal, and the
                                        // price joins the symbol and the amount with a space, so
                                        // "$" and "12.50" give "$ 12.50".
                                        a2.image = App.Portal + item1.ProductImage;
                                        a2.link = item1.ProductReferenceUrl;
                                        a2.name = item1.ProductName;
                                        a2.price = item1.ProductCurrencySymbol + " " + item1.ProductPrice;
                                        a2.Variants = null;
                                        // An empty variant name hides the variant stack; otherwise
                                        // every 'g' becomes a space and " grams" is appended, so
                                        // "50g" becomes "50  grams", which later sends taps to the
                                        // weight picker.
                                        if (item1.ProductVariantName == "")
                                        {
                                            a2.is_vis_variant_stack = false;
                                            
                                        }
                                        else
                                        {
                                            a2.VariantText = item1.ProductVariantName.Replace('g', ' ') + " grams";
                                            a2.is_vis_variant_stack = true;
                                        }

                                      
                                        // Every row gets the filled favourite icon because every
                                        // row here comes from the wishlist.
                                        a2.fav_typ_img = "favourite2.png";
                                        if (Dt_cart_obj.Count > 0)
                                        {
                                            // Matches cart lines by product id; only the first
                                            // matching line supplies the label and VariantId.
                                            var productInUse = Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == item1.ProductId);
                                            if (productInUse.Any())
                                            {
                                                a2.grms_grid_isvisible = true;
                                                a2.shoping_img_isvisible = false;
                                                string phone_nums = "";
                                                // An empty variant id or "VO21" gives "QTY   n" with
                                                // the line quantity, and each other listed id gives
                                                // the weight label from Dt2; any unlisted id leaves
                                                // the label empty.
                                                if (productInUse.FirstOrDefault().LineVariantId == ""|| productInUse.FirstOrDefault().LineVariantId == "VO21")
                                                {
                                                    phone_nums = "QTY   " + productInUse.FirstOrDefault().LineQuantity;
                                                }
                                                else if (productInUse.FirstOrDefault().LineVariantId == "VO22")
                                                { phone_nums = "50g"; }
                                                else if (productInUse.FirstOrDefault().LineVariantId == "VO23")
                                                { phone_nums = "100g"; }
                                                else if (productInUse.FirstOrDefault().LineVariantId == "VO26")
                                                { phone_nums = "250g"; }
                                                else if (productInUse.FirstOrDefault().LineVariantId == "VO28")
                                                { phone_nums = "500g"; }
                                                else if (productInUse.FirstOrDefault().LineVariantId == "VO29")
                                                { phone_nums = "1kg"; }
                                                // A visible grams grid and a hidden shopping image
                                                // show the row as already in the cart.
                                                a2.grms_lbl_text = phone_nums;
                                               a2.VariantId = productInUse.FirstOrDefault().LineVariantId;
                                            }
                                            else
                                            {
                                                // A product not found in the cart gets label "0g",
                                                // an empty VariantId and the shopping image; the
                                                // branch below applies the same reset when there is
                                                // no cart at all.
                                                a2.VariantId = "";
                                                a2.grms_grid_isvisible = false;
                                                a2.shoping_img_isvisible = true;
                                                a2.grms_lbl_text = "0g";
                                            }
                                        }
                                        else
                                        {
                                            a2.VariantId = "";
                                            a2.grms_grid_isvisible = false;
                                            a2.shoping_img_isvisible = true;
                                            a2.grms_lbl_text = "0g";
                                        }
                                        product_dt.Add(a2);
                                        

                                    }
                                    // ItemsSource is set after each root's products are added, so
                                    // with several roots the same collection is bound again each
                                    // time.
                                    loose_listview.ItemsSource = product_dt;
                                }
                            }
                        }
                        // Closes every popup still on the stack, including the loading popup,
                        // after the wishlist branches finish.
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                    }
                }
                else
                {
                    // Offline path: the loading popup is closed and a connection message is shown,
                    // and the list stays empty because product_dt was cleared above.
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    no_internet no_internet = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(no_internet);
                }

            }
            catch (Exception ex)
            {
                // The report is queued on the thread pool and not awaited, so the popup handling
                // below goes ahead without waiting for it.
                Task.Run(() =>
                    AnalyticsService.Report(
                        ex,
                        nameof(Favourit_AppearingAsync)));
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }
                no_internet no_internet = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(no_internet);

            }
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the page leaves only through
        /// RemovePage instead of the default back navigation.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.RemovePage(this);
            return true;
        }

        private void backbutton_click(object sender, EventArgs e)
        {
            Navigation.RemovePage(this);
        }
        private void grid_tap_for_shoping(object sender, EventArgs e)
        {
            // The tapped Grid's BindingContext is the row's Product, kept in f.
            f = (Product)((Grid)sender).BindingContext;
            // A product with no variant text, or with text containing "40", opens the quantity
            // picker; otherwise text containing "grams" opens the weight picker, and any other
            // text opens neither.
            if (f.VariantText == null || f.VariantText.Contains("40"))
            {
                list_qty.IsVisible = true;

                ListView1.ItemsSource = null;

                // All highlights are reset so that only the matched entry ends up marked.
                foreach (var item in Dt1)
                {
                    item.bg_color = "#201B19";
                }
                int aa = 1;
                // Takes the trailing digits of the label, so "QTY   3" yields "3" and selects
                // Dt1[3]; a match at index 0, an empty label or no match leaves aa at 1.
                for (int j = 0; j < Dt1.Count(); j++)
                {
                    if (!string.IsNullOrEmpty(f.grms_lbl_text))
                    {
                        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"\d+$");
                        System.Text.RegularExpressions.Match matches = regex.Match(f.grms_lbl_text);
                        if (matches.Success)
                        {
                            if (matches.ToString() == Dt1[j].qty)
                            {
                                aa = j == 0 ? 1 : j;
                                break;
                            }
                        }
                    }
                }
                // The highlight is set before rebinding so the list draws it; Android jumps to the
                // entry at the top without animation, while other platforms animate it to the
                // centre.
                Dt1[aa].bg_color = "#E3D6D0";
                ListView1.ItemsSource = Dt1;
                ListView1.SelectedItem = Dt1[aa];
                if (Device.RuntimePlatform == "Android")
                {
                    ListView1.ScrollTo(ListView1.SelectedItem, ScrollToPosition.Start, false);
                }
                else
                {
                    ListView1.ScrollTo(ListView1.SelectedItem, ScrollToPosition.Center, true);
                }
            }
            else if (f.VariantText.Contains("grams"))
            {
                list_grams.IsVisible = true;
                ListView2.ItemsSource = null;
                foreach (var item in Dt2)
                {
                    item.bg_color = "#201B19";
                }
                int aa = 1;
                // Compares the label with grms exactly, so "250g" selects index 3, while "0g" at
                // index 0 and labels such as "QTY   2" select index 1.
                for (int j = 0; j < Dt2.Count(); j++)
                {
                    if (f.grms_lbl_text == Dt2[j].grms)
                    {
                        aa = j == 0 ? 1 : j;
                        break;
                    }
                }
                // As in the quantity picker, the highlight is applied before rebinding, and the
                // scroll style depends on the platform.
                Dt2[aa].bg_color = "#E3D6D0";
                ListView2.ItemsSource = Dt2;
                ListView2.SelectedItem = Dt2[aa];
                if (Device.RuntimePlatform == "Android")
                {
                    ListView2.ScrollTo(ListView2.SelectedItem, ScrollToPosition.Start, false);
                }
                else
                {
                    ListView2.ScrollTo(ListView2.SelectedItem, ScrollToPosition.Center, true);
                }
            }
        }
    }
}
