/*
 * Code-behind for an order summary page. It loads the current cart from an API service, shows its
 * product lines, fills a reward dropdown and lets single lines be flagged as gifts. The
 * constructor fills two fixed picker lists and binds them, then starts page loading. showUIAsync
 * reads the plain cart first, may clear its shipping method, then reads the full cart into
 * Dt_cart_obj, which later steps read through FirstOrDefault. Both network methods push a loading
 * popup first and pop all open popups on their success, offline and exception paths.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using SELLEREL.model.api_cls;
using static SELLEREL.model.api_cls.cart_and_order_get_final;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Extensions;

using SELLEREL.Service;
using static SELLEREL.model.api_cls.rewards_payment_checkout_cls;
using Newtonsoft.Json;
using System.Net.Http;
using Plugin.Connectivity;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class order_summary : ContentPage
    {
        /// <summary>
        /// Items for the reward dropdown: a "Select Your Reward" placeholder first, then the reward
        /// and discount promotions. The dropdown is shown only when more than the placeholder is
        /// present.
        /// </summary>
        public ObservableCollection<PromotionCollection> Dt { get; set; }

        /// <summary>
        /// Holds at most one full cart, replaced on each successful load; the rest of showUIAsync
        /// reads it with FirstOrDefault after checking that Count is not zero.
        /// </summary>
        public ObservableCollection<model.api_cls.cart_and_order_get_final.RootObject> Dt_cart_obj { get; set; }
        /// <summary>
        /// Holds the plain cart response, used to decide whether a shipping method must be cleared
        /// before the full cart is read.
        /// </summary>
        public ObservableCollection<model.api_cls.get_pure_cart.RootObject> Dt_cart_pure_obj { get; set; }
        /// <summary>
        /// Quantity choices 1 to 20 for ListView1, built once in the constructor.
        /// </summary>
        public ObservableCollection<model.Haute_list> Dt1 { get; set; }
        /// <summary>
        /// Five fixed weight choices for ListView2, from 50g to 1kg.
        /// </summary>
        public ObservableCollection<model.Find_a_tea_sub_category_list> Dt2 { get; set; }
        private readonly IAPIService service;
        string CART_ID = "";
        bool is_self_collection;
        SELLEREL.model.api_cls.cart_api.OrderLine f = new SELLEREL.model.api_cls.cart_api.OrderLine();
        /// <summary>
        /// Cart lines shown on the page, cleared at the start of showUIAsync; their imgsrc values
        /// drive the page-level gift checkbox.
        /// </summary>
        public ObservableCollection<SELLEREL.model.api_cls.cart_api.OrderLine> product_dt { get; set; }
        Grid old_rewards_stack = new Grid();
        Grid old_gram_stack = new Grid();
        Grid old_short_stack = new Grid();
        double cartQty;
        double tot;
        double changedPrice;
        /// <summary>
        /// Set true only when the cart's voucher code matches a reward or discount promotion that
        /// is applied as an order line; otherwise false.
        /// </summary>
        bool is_reward_applyed;
        public order_summary()
        {
            InitializeComponent();
            service = new APIService();
            product_dt = new ObservableCollection<model.api_cls.cart_api.OrderLine>();
            Dt_cart_obj = new ObservableCollection<model.api_cls.cart_and_order_get_final.RootObject>();
            Dt_cart_pure_obj = new ObservableCollection<model.api_cls.get_pure_cart.RootObject>();
            Dt = new ObservableCollection<PromotionCollection>();
            Dt1 = new ObservableCollection<model.Haute_list>();
            // The bound i < 21 gives exactly twenty entries, quantities "1" to "20", all with the
            // same background colour.
            for (int i = 1; i < 21; i++)
            {
                Dt1.Add(new model.Haute_list()
                {
                    qty = i.ToString(),
                    bg_color = "#201B19"
                });
            }
            ListView1.ItemsSource = Dt1;

            Dt2 = new ObservableCollection<model.Find_a_tea_sub_category_list>();

            Dt2.Add(new model.Find_a_tea_sub_category_list()
            {
                grms = "50g",
                bg_color = "#201B19"
            });
            Dt2.Add(new model.Find_a_tea_sub_category_list()
            {
                grms = "100g",
                bg_color = "#201B19"
            });
            Dt2.Add(new model.Find_a_tea_sub_category_list()
            {
                grms = "250g",
                bg_color = "#201B19"
            });
            Dt2.Add(new model.Find_a_tea_sub_category_list()
            {
                grms = "500g",
                bg_color = "#201B19"
            });
            Dt2.Add(new model.Find_a_tea_sub_category_list()
            {
                grms = "1kg",
                bg_color = "#201B19"
            });
            ListView2.ItemsSource = Dt2;


            // Not awaited, so the constructor returns while page loading may still be running.
            Order_summary_AppearingAsync();
        }
        /// <summary>
        /// Loads cart, rewards and gift state and lays out the page. Only TaskCanceledException or
        /// UnwrapPromise errors make it call itself again; any other error shows a message popup.
        /// </summary>
        private async Task showUIAsync()
        {
            // Cleared before any network call, so the product list is rebuilt from scratch on each
            // load.
            product_dt.Clear();

            LoadingPopupPage test1 = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(test1);
            try
            {
                // Offline skips all API calls and shows only a connection message popup.
                var status = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                if (status == "Connected")
                {
                    SELLEREL.model.api_cls.get_pure_cart.RootObject getpurecart = await service.get_pure_cart_item();
                    if (getpurecart != null)
                    {
                        Dt_cart_pure_obj.Clear();
                        Dt_cart_pure_obj.Add(getpurecart);
                        // If the cart has an id and a shipping fee above zero, the shipping method
                        // is cleared first. The full cart is read only after that call completes,
                        // so it is read after the shipping change.
                        if (!string.IsNullOrEmpty(Dt_cart_pure_obj.FirstOrDefault().CartId) && Dt_cart_pure_obj.FirstOrDefault().ShippingMethodFee > 0)
                        {
                            await set_remove_Shipping_methodAsync("", "");
                            model.api_cls.cart_and_order_get_final.RootObject getcart = await service.get_cart_item();
                            Dt_cart_obj.Clear();
                            Dt_cart_obj.Add(getcart);
                        }
                        else
                        {
                            model.api_cls.cart_and_order_get_final.RootObject getcart = await service.get_cart_item();
                            Dt_cart_obj.Clear();
                            Dt_cart_obj.Add(getcart);
                        }
                    }

                    else
                    {
                        // With no plain cart, Dt_cart_obj is not touched here. Whatever it already
                        // holds decides the empty-page check below.
                        Dt_cart_pure_obj.Clear();
                    }

                    // An empty Dt_cart_obj hides the main content. Popups are dismissed both
                    // before and after the layout change.
                    if (Dt_cart_obj.Count == 0)
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        hide_show_main(false);
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                    }
                    else
                    {
                        hide_show_main(true);
                        // The product list is built before the list view is created, and both come
                        // before the gift checkbox check below reads product_dt.
                        buildProductList();
                        createListView();
                        SELLEREL.model.api_cls.rewards_payment_checkout_cls.RootObject getpayment_rews = await service.getRewards();
                        // A null rewards response shows a message popup and skips the whole reward
                        // section. The gift, message and total steps below still run.
                        if (getpayment_rews == null)
                        {
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }
                            String msg = "Invalid Email Address or Password";
                            no_internet popUp = new no_internet(msg);
                            await this.Navigation.PushPopupAsync(popUp);
                        }
                        else
                        {
                            // The placeholder entry goes in first so it sits at index 0 of the
                            // dropdown. Its expiry of one day ahead only fills the field.
                            PromotionCollection defcollection = new PromotionCollection();
                            defcollection.Code = "";
                            defcollection.ExipreOn = DateTime.Now.AddDays(1);
                            defcollection.Name = "Select Your Reward";
                            defcollection.Number = "";
                            defcollection.Type = "";
                            Dt.Add(defcollection);
                            foreach (var item in getpayment_rews.PromotionCollection)
                            {
                                PromotionCollection collection = new PromotionCollection();
                                collection.Code = item.Code;
                                collection.ExipreOn = item.ExipreOn;
                                collection.Name = item.Name;
                                collection.Number = item.Number;
                                collection.Type = item.Type;
                                string type = string.Empty;
                                // A null or empty Type becomes "" so ToLower below cannot meet a
                                // null. Such promotions match neither word and are left out.
                                type = !string.IsNullOrEmpty(collection.Type) ? collection.Type : "";

                                // The match is case-insensitive and by substring, so a type such
                                // as "Discount Voucher" is also accepted.
                                if (type.ToLower().Contains("reward") || type.ToLower().Contains("discount"))
                                {
                                    Dt.Add(collection);
                                }
                            }
                            ListView.ItemsSource = Dt;
                            // Only when the cart has an applied line is the voucher code checked.
                            // Such a line has an empty ProductId, a Type other than "0" and a name
                            // that does not contain "shipping".
                            if (Dt_cart_obj.FirstOrDefault().OrderDTO.OrderLines.Where(x => x.ProductId == "" && x.Type != "0" && !x.ProductName.ToLower().Contains("shipping")).Any())
                            {
                                string cart_code = Dt_cart_obj.FirstOrDefault().OrderDTO.VoucherCode;
                                // Count() counts characters, so a code of zero or one character
                                // falls back to the placeholder label. A null code would throw and
                                // be handled by the catch block.
                                if (cart_code.Count() > 1)
                                {
                                    // Unlike the list filter above, this needs the type to equal
                                    // "reward" or "discount" exactly, ignoring case, so a
                                    // promotion shown in the list may still not be recognised as
                                    // applied.
                                    if (getpayment_rews.PromotionCollection.Where(x => x.Code == cart_code && (x.Type.ToLower() == "reward" || x.Type.ToLower() == "discount")).Any())
                                    {
                                        var name = getpayment_rews.PromotionCollection.Where(x => x.Code == cart_code).FirstOrDefault().Name;
                                        is_reward_applyed = true;
                                        rewards_lbl.Text = name;
                                    }
                                    else
                                    {
                                        is_reward_applyed = false;
                                        rewards_lbl.Text = "Select Your Reward";
                                    }
                                }
                                else
                                {
                                    is_reward_applyed = false;
                                    rewards_lbl.Text = "Select Your Reward";
                                }
                            }
                            else
                            {
                                is_reward_applyed = false;
                                rewards_lbl.Text = "Select Your Reward";
                            }


                            // Dt always holds the placeholder, so a count above one means at least
                            // one real reward can be chosen.
                            if (Dt.Count > 1)
                            {
                                rewards_dropdown.IsVisible = true;
                            }
                            else
                            {
                                rewards_dropdown.IsVisible = false;
                            }
                        }
                        // Carts flagged OnlyGourmet hide the gift section entirely and skip the
                        // checkbox update.
                        if (Dt_cart_obj.FirstOrDefault().OrderDTO.OnlyGourmet)
                        {
                            gift_for_all_super_stack.IsVisible = false;
                        }
                        else
                        {
                            // The page-level gift checkbox shows "checkbox2.png" when any
                            // top-level product line also shows it. A top-level line has no parent
                            // line, has a product id and has no discount id.
                            if (product_dt.Any(x => x.imgsrc == "checkbox2.png" &&
                        string.IsNullOrEmpty(x.LineParentLineId) &&
                        !string.IsNullOrEmpty(x.LineProductId) &&
                        string.IsNullOrEmpty(x.LineDiscountId)))
                            {
                                check_box_img_gift.Source = "checkbox2.png";
                            }
                            else
                            {
                                check_box_img_gift.Source = "checkbox1.png";
                            }
                        }

                        // The personal message block is expanded and filled from the cart's custom
                        // field values only when the cart says a message was added and the
                        // checkbox image compares equal to "checkbox2.png".
                        if (Dt_cart_obj.FirstOrDefault().OrderDTO.OrderCustomFieldValues.AddPersonalMessage && check_box_img_add_message.Source as FileImageSource == "checkbox2.png")
                        {
                            // expand personal msg

                            check_box_img_add_message.Source = "checkbox1.png";
                            // A fixed 200-unit first row and a scale of 1 reveal the To, message
                            // and From fields.
                            personal_msg_grid.RowDefinitions.ElementAt(0).Height = new GridLength(200, GridUnitType.Absolute);
                            add_to_from_stack.Scale = 1;
                            msg_to_txt.Text = Dt_cart_obj.FirstOrDefault().OrderDTO.OrderCustomFieldValues.ToPersonalisedMessage;
                            msg_txt.Text = Dt_cart_obj.FirstOrDefault().OrderDTO.OrderCustomFieldValues.PersonalisedMessage;
                            msg_from_txt.Text = Dt_cart_obj.FirstOrDefault().OrderDTO.OrderCustomFieldValues.FromPersonalisedMessage;

                        }
                        // The total is worked out last, after lines, rewards and gift state are in
                        // place, and before the loading popup is dismissed.
                        calculateTotal();
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                    }
                }
                else
                {
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    String msg = "Please check your internet connection";
                    no_internet popUp = new no_internet(msg);
                    await this.Navigation.PushPopupAsync(popUp);
                }

            }
            catch (Exception ex)
            {

                // The report runs in the background so the error popup is not delayed by it.
                _ = Task.Run(() => AnalyticsService.Report(ex));
                var jk = ex.ToString();
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }


                // The match is on the full exception text, so a wrapped inner exception of these
                // kinds also triggers a retry. Each such failure starts another full load.
                if ((ex.ToString()).Contains("TaskCanceledException") || (ex.ToString()).Contains("UnwrapPromise"))
                {
                    await showUIAsync();
                }
                else
                {
                    String msg = "Something went wrong";
                    no_internet popUp = new no_internet(msg);
                    await this.Navigation.PushPopupAsync(popUp);
                }
            }
        }
        /// <summary>
        /// Toggles one cart line's gift flag on the server, then updates that line and the
        /// page-level checkbox. A line showing "checkbox2.png" is set as a gift and switches to
        /// "checkbox1.png" with LineGift true; otherwise the gift is removed and the line goes back
        /// to "checkbox2.png".
        /// </summary>
        private async void checkbox_tap_is_a_gift(SELLEREL.model.api_cls.cart_api.OrderLine obj)
        {
            LoadingPopupPage test1 = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(test1);
            try
            {
                var status = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                if (status == "Connected")
                {
                    var object1 = obj;
                    // The current image decides the direction of the toggle, so imgsrc must stay
                    // in step with the server's gift state.
                    if (object1.imgsrc == "checkbox2.png")
                    {
                        string output = await set_as_A_gift(false, object1.LineId);
                        // set_as_A_gift signals failure by returning the string "error". In that
                        // case the line's image and flag are left unchanged.
                        if (output == "error")
                        {
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }
                            String msg = "Something went wrong";
                            no_internet popUp = new no_internet(msg);
                            await this.Navigation.PushPopupAsync(popUp);
                        }
                        else
                        {
                            object1.imgsrc = "checkbox1.png";
                            // After this line becomes a gift, the page checkbox keeps
                            // "checkbox2.png" only if some other line still shows it.
                            if (product_dt.Any(x => x.imgsrc == "checkbox2.png"))
                            {
                                check_box_img_gift.Source = "checkbox2.png";
                            }
                            else
                            {
                                check_box_img_gift.Source = "checkbox1.png";
                            }

                            object1.LineGift = true;
                        }
                    }
                    else
                    {
                        string output1 = await remove_as_A_gift(false, object1.LineId);
                        if (output1 == "error")
                        {
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }
                            String msg = "Something went wrong";
                            no_internet popUp = new no_internet(msg);
                            await this.Navigation.PushPopupAsync(popUp);
                        }
                        else
                        {
                            // Removing a gift from any line leaves that line showing
                            // "checkbox2.png", so the page checkbox is set to match without
                            // scanning the other lines.
                            check_box_img_gift.Source = "checkbox2.png";
                            object1.imgsrc = "checkbox2.png";
                            object1.LineGift = false;
                        }
                    }
                    // The plain cart is fetched again after the change, then the list view is
                    // rebuilt so the changed line's image and flag are shown.
                    SELLEREL.model.api_cls.get_pure_cart.RootObject getpurecart = await service.get_pure_cart_item();
                    createListView();
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                }
                else
                {
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    String msg = "Please check your internet connection";
                    no_internet popUp = new no_internet(msg);
                    await this.Navigation.PushPopupAsync(popUp);
                }
            }
            catch (Exception ex)
            {

                // This handler is async void, so this catch is the only place its errors are
                // handled. They are reported and shown as a generic message with no retry.
                _ = Task.Run(() => AnalyticsService.Report(ex));

                var jk = ex.ToString();
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }
                String msg = "Something went wrong";
                no_internet popUp = new no_internet(msg);
                await this.Navigation.PushPopupAsync(popUp);
            }

        }

    }
}
