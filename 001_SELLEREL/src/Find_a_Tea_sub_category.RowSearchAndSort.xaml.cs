/*
 * Event handlers for a product listing page: choosing a pack size, adding or removing favourites,
 * switching between the normal header and a search header, and picking a sort order. Tapping a
 * product rebuilds the Dt1 size list from that product's variants, then highlights and scrolls to
 * the entry that matches its label. The favourite handler calls add_to_fav and, on success, flips
 * the icon of the matching product in product_dt. The search, cancel and sort handlers change
 * header visibility and the shared search_str and api_order fields, then call Page_Appearing to
 * reload the listing. Network and account checks follow one pattern: a loading popup is pushed,
 * all popups are popped once the outcome is known, and a popup for no account, no connection or
 * the result is shown.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SELLEREL {
	
	
	public partial class Find_a_Tea_sub_category : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Opens the pack-size list for the tapped product row. Connectivity is checked before
        /// anything is shown. A stored access token equal to "hello" sends the user to the
        /// no-account popup instead of the list.
        /// </summary>
        async void grid_tap_for_shoping(object sender, System.EventArgs e)
        {
            LoadingPopupPagemytwg popup = new LoadingPopupPagemytwg();
            var current = Plugin.Connectivity.CrossConnectivity.Current;
            string Connection_status = current.IsConnected ? "Connected" : "No Connection";
            // Dt1 is emptied here and again after the loading popup closes, so the no-connection
            // and no-account paths also leave no list from an earlier tap.
            Dt1.Clear();
            if (Connection_status == "Connected")
            {
                // Show loading popup page  
                await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, popup);
                // Reads the login row with key 1. The popup stack is cleared first so the loading
                // popup does not stay under the no-account popup.
                if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token == "hello")
                {
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation);
                    }
                    // originPageName is set before the no-account popup opens and names this page
                    // as the place the user came from.
                    App.originPageName = "Find_a_Tea_sub_category";
                    no_account account_pop = new no_account();
                    /// Show pop for no account  
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, account_pop);
                }
                else
                {
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation);
                    }
                    Dt1.Clear();
                    ListView1.ItemsSource = null;
                    list_grams.IsVisible = true;
                    // The tapped element is expected to be a Grid whose BindingContext is a
                    // Product, and the cast throws otherwise. The product is kept in f and read
                    // back by the matching loop below.
                    global::Xamarin.Forms.Grid main_layout = (global::Xamarin.Forms.Grid)sender;
                    model.api_cls.loose_tea_api.Product list_con = (model.api_cls.loose_tea_api.Product)main_layout.BindingContext;
                    f = list_con;                    
                    // With three or more real variants, a "0g" placeholder goes at index 0 ahead
                    // of them, so real variants start at index 1. Two or fewer variants are
                    // ignored and replaced by 21 numbered entries, "0" to "20".
                    if (list_con.Variants.Count > 2)
                    {
                        model.api_cls.loose_tea_api.Variant variant = new model.api_cls.loose_tea_api.Variant();
                        variant.VariantId = "0";
                        variant.VariantPrice = "0";
                        variant.VariantText = "0g";
                        variant.bg_color = "#201B19";
                        Dt1.Add(variant);
                        // Every real variant is reset to the base colour so a highlight left from
                        // an earlier tap is cleared.
                        foreach (var item in list_con.Variants)
                        {
                            item.bg_color = "#201B19";
                            Dt1.Add(item);
                        }
                    }
                    else if (list_con.Variants.Count < 3)
                    {
                        for (int i = 0; i < 21; i++)
                        {
                            Dt1.Add(new model.api_cls.loose_tea_api.Variant() { VariantId = "0", VariantPrice = "0", VariantText = i.ToString(), bg_color = "#201B19" });
                        }
                    }
                    // new_var defaults to 1, so with no label or no match the second row is
                    // selected. Both list shapes hold at least four rows, so index 1 always
                    // exists.
                    int new_var = 1;
                    for (int i = 0; i < Dt1.Count(); i++)
                    {
                        // A label containing "g" must equal a VariantText exactly. Any other label
                        // is matched by its trailing digits. An empty label stops the search at
                        // once.
                        if (string.IsNullOrEmpty(f.grms_lbl_text))
                        {
                            break;
                        }
                        else if (f.grms_lbl_text.Contains("g"))
                        {
                            if (f.grms_lbl_text == Dt1[i].VariantText)
                            {
                                // Index 0 is never selected and a match there moves to 1. For
                                // example, a label of "0g" against the placeholder row still
                                // selects row 1.
                                new_var = i == 0 ? 1 : i;
                                break;
                            }
                        }
                        else
                        {
                            // \d+$ takes the digits at the end of the label. For example, "Pack 5"
                            // gives "5", which equals Dt1[5].VariantText in the numbered list, so
                            // new_var becomes 5.
                            Regex digitsOnly = new Regex(@"\d+$");
                            Match match = digitsOnly.Match(f.grms_lbl_text.ToString());

                            if (match.Success)
                                if (match.ToString() == Dt1[i].VariantText)
                                {
                                    new_var = i == 0 ? 1 : i;
                                    break;
                                }
                        }
                    }
                    // Only the chosen row gets the highlight colour. The list is bound after the
                    // colour is set, and selection and scrolling happen after binding so they find
                    // the row.
                    Dt1[new_var].bg_color = "#E3D6D0";
                    ListView1.ItemsSource = this.Dt1;
                    ListView1.SelectedItem = Dt1[new_var];
                    // Android scrolls the row to the top without animation. Other platforms centre
                    // it with animation.
                    if (Device.RuntimePlatform == "Android")
                    {
                        ListView1.ScrollTo(Dt1[new_var], ScrollToPosition.Start, false);
                    }
                    else
                    {
                        ListView1.ScrollTo(Dt1[new_var], ScrollToPosition.Center, true);
                    }
                }

            }
            else
            {
                // Without a connection the loading popup was never pushed. Any open popups are
                // still cleared before the no-internet popup is shown.
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation);
                }
                no_internet internet_popup = new no_internet("Please check your internet connection");
                await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, internet_popup);
            }
        }

        /// <summary>
        /// Adds or removes a favourite, based on the file name of the tapped heart image. Here the
        /// order is login check first, then connectivity, which is the reverse of grid_tap. Any
        /// exception in the body is reported and shown as "Something went wrong".
        /// </summary>
        async void fav_tap(object sender, System.EventArgs e)
        {
            global::FFImageLoading.Forms.CachedImage fav_type = (global::FFImageLoading.Forms.CachedImage)sender;
            object image_type = fav_type.BindingContext;
            // The image source must be a FileImageSource. Its file name records the current state:
            // "favourite.png" means not yet a favourite, and any other name means it already is
            // one.
            string fav_img_url = (fav_type.Source as FileImageSource).File;
            model.api_cls.loose_tea_api.Product list_con = (model.api_cls.loose_tea_api.Product)fav_type.BindingContext;
            try
            {
                if (fav_img_url == "favourite.png")
                {
                    LoadingPopupPagemytwg popup = new LoadingPopupPagemytwg();
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, popup);
                    // Checking if user is login or not      
                    if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token == "hello")
                    {
                        // In both the add and remove paths, the loading popup is cleared before
                        // the account popup. The add path shows the favourite-specific no-account
                        // popup.
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation);
                        }
                        App.originPageName = "Find_a_Tea_sub_category";
                        Favourite_no_account_popup no_account = new Favourite_no_account_popup();
                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, no_account);
                    }
                    else
                    {
                        var current = Plugin.Connectivity.CrossConnectivity.Current;
                        string Connection_status = current.IsConnected ? "Connected" : "No Connection";
                        if (Connection_status == "Connected")
                        {
                            //add to fav     
                            model.common_method.add_to_fav add_to_fav = new model.common_method.add_to_fav();
                            string add_to_cart_result = "";
                            // The third argument depends on the product's VariantText. An empty
                            // text sends "", text containing "40" (for example "40g") sends
                            // "VO21", and anything else sends "VO22".
                            if (list_con.VariantText == "")
                            {
                                add_to_cart_result = await add_to_fav.add_to_fav_method(list_con.id, "LANG2", "");
                            }
                            else if (list_con.VariantText.Contains("40"))
                            {
                                add_to_cart_result = await add_to_fav.add_to_fav_method(list_con.id, "LANG2", "VO21");
                            }
                            else
                            {
                                add_to_cart_result = await add_to_fav.add_to_fav_method(list_con.id, "LANG2", "VO22");
                            }

                            // Only the exact string "success" counts. Any other result just closes
                            // the loading popup, with no message.
                            if (add_to_cart_result == "success")
                            {
                                // The product in product_dt with the same id gets the filled icon,
                                // so the next tap on it takes the remove path.
                                model.api_cls.loose_tea_api.Product catche_info = this.product_dt.Where(x => x.id == list_con.id).FirstOrDefault();
                                catche_info.fav_typ_img = "favourite2.png";
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation);
                                }
                                try
                                {
                                    added_to_fav_popup added_to_fav = new added_to_fav_popup("Added to Favourites");
                                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, added_to_fav);
                                    // The confirmation stays up for 2000 ms and is then removed.
                                    // The early return skips the popup clearing after this block.
                                    await Task.Delay(2000);
                                    await Rg.Plugins.Popup.Extensions.NavigationExtension.RemovePopupPageAsync(Navigation, added_to_fav);
                                    return;
                                }
                                catch (Exception exception)
                                {
                                    Exception le_x = exception;
                                    // A failure while showing the confirmation is reported in the
                                    // background and not awaited, and the handler returns without
                                    // showing an error popup.
                                    Task.Run(() => AnalyticsService.Report(le_x, "fav_tap"));
                                    return;
                                }
                            }
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation);
                            }
                        }
                        else
                        {
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation);
                            }
                            no_internet internet_popup = new no_internet("Please check your internet connection");
                            await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, internet_popup);
                        }
                    }
                }
                else
                {
                    // The remove path mirrors the add path. Its only differences are the account
                    // popup it shows and the call to remove_fromo_fav_method, which takes no
                    // variant argument.
                    LoadingPopupPagemytwg popup = new LoadingPopupPagemytwg();
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, popup);
                    // Checking if user is login or not      
                    if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token == "hello")
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation);
                        }
                        App.originPageName = "Find_a_Tea_sub_category";
                        no_account account_pop = new no_account();
                        /// Show pop for no account  
                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, account_pop);
                        return;
                    }
                    else
                    {
                        var current = Plugin.Connectivity.CrossConnectivity.Current;
                        string Connection_status = current.IsConnected ? "Connected" : "No Connection";
                        if (Connection_status == "Connected")
                        {
                            //remove fav    
                            model.common_method.add_to_fav remove_from_fav = new model.common_method.add_to_fav();
                            // On "success" the cached product goes back to the empty icon, then a
                            // "Removed from Favourites" popup shows for 2000 ms.
                            string del_fav_result = await remove_from_fav.remove_fromo_fav_method(list_con.id, "LANG2");
                            if (del_fav_result == "success")
                            {
                                model.api_cls.loose_tea_api.Product catche_info = this.product_dt.Where(x => x.id == list_con.id).FirstOrDefault();
                                catche_info.fav_typ_img = "favourite.png";
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                { 
                                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation);
                                }
                                try
                                {
                                    added_to_fav_popup removed_to_fav = new added_to_fav_popup("Removed from Favourites");
                                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, removed_to_fav);
                                    await Task.Delay(2000);
                                    await Rg.Plugins.Popup.Extensions.NavigationExtension.RemovePopupPageAsync(Navigation, removed_to_fav);
                                    return;
                                }
                                catch (Exception exception)
                                {
                                    Exception le_x = exception;
                                    Task.Run(() => AnalyticsService.Report(le_x, "fav_tap"));
                                    return;
                                }
                            }
                            else
                            {
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation);
                                }
                            }
                        }
                        else
                        {
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation);
                            }
                            no_internet internet_popup = new no_internet("Please check your internet connection");
                            await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, internet_popup);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                {
                    // The report runs on a background task and is not awaited, so the error popup
                    // opens without waiting for it.
                    Exception le_x = exception;
                    Task.Run(() => AnalyticsService.Report(le_x, "fav_tap"));
                }
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation);
                }
                no_internet internet_popup = new no_internet("Something went wrong");
                await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, internet_popup);
            }
        }

        //=========================header tap========================//  
        void cancel_tap(object sender, System.EventArgs e)
        {
            // When main_api_part is "Find_A_TEA_LOCAL_SEARCH", cancelling removes this page from
            // the navigation stack. Otherwise the page returns to its normal header.
            if (this.main_api_part == "Find_A_TEA_LOCAL_SEARCH")
            {
                this.Navigation.RemovePage(this);
            }
            else
            {
                //normal part  
                default_header_visible = true;
                search_stack_img.IsVisible = true;
                Title_lbl.Text = this.main_title.ToUpper();
                default_header.IsVisible = true;
                search_header.IsVisible = false;
                main_layout.IsVisible = true;
                // search_str is cleared before Page_Appearing runs, so the listing reloads without
                // the search filter.
                this.search_str = "";
                enter_search.Text = "";
                this.Page_Appearing();
                error_stack.IsVisible = false;
                search_loader_stack.IsVisible = false;
            }
        }

        //===================================search==================//  
        void cross_btn_tap(object sender, System.EventArgs e)
        {
            // Only the entry text and loader are cleared. Clearing the text fires
            // Entry_TextChanged, which with fewer than three characters only hides the error
            // stack.
            enter_search.Text = "";
            search_loader_stack.IsVisible = false;
        }

        void Entry_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            error_stack.IsVisible = false;
            // Searching starts at three characters. Every further keystroke of three or more
            // characters reloads again, with no debounce.
            if (e.NewTextValue.Count() >= 3)
            {
                main_layout.IsVisible = false;
                // Spaces become '+' before the search runs, so "green tea" is stored as
                // "green+tea".
                this.search_str = e.NewTextValue.Replace(' ', '+');  
                this.Page_Appearing();
            }
        }

        void search_tap(object sender, System.EventArgs e)
        {
            // The default header is hidden together with the product list, and focus moves to the
            // search entry so typing can start right away.
            default_header_visible = false;
            default_header.IsVisible = false;
            search_header.IsVisible = true;
            main_layout.IsVisible = false;
            this.enter_search.Focus();
        }


        //------------for sort-------------------//  
        void Done_price_tap(object sender, System.EventArgs e)
        {
            try
            {
                // The cast is null when no sort row is selected, so reading sort_by throws and the
                // catch only reports it, leaving the sort unchanged.
                var list_con = (model.sort_list)ListView2.SelectedItem;
                if (list_con.sort_by == "New arrivals")
                {
                    up_down_price_arrow.IsVisible = false;
                    this.sort_lbl.Text = "NEW ARRIVALS";
                    // Each api_order value holds a sort field followed by an &SortOrder=
                    // parameter, so one field sets both the field and the direction.
                    this.api_order = "NewArrival&SortOrder=Desc";

                }
                else if (list_con.sort_by == "Most popular")
                {
                    up_down_price_arrow.IsVisible = false;
                    this.sort_lbl.Text = "+ POP";
                    this.api_order = "BestSeller&SortOrder=Desc";
                }
                else if (list_con.sort_by == "A-Z")
                {
                    up_down_price_arrow.IsVisible = false;
                    this.sort_lbl.Text = "A-Z";
                    this.api_order = "Name&SortOrder=Asc";
                }
                else if (list_con.sort_by == "Price low to high")
                {
                    // Only the two price orders show the arrow icon, and each uses a different
                    // image to show the direction.
                    up_down_price_arrow.Source = "price_high.png";
                    up_down_price_arrow.IsVisible = true;
                    this.sort_lbl.Text = "PRICE ";
                    this.api_order = "Price&SortOrder=Asc";
                }
                else
                {
                    // This branch handles any sort_by text not matched above.
                    up_down_price_arrow.Source = "price_low.png";
                    up_down_price_arrow.IsVisible = true;
                    this.sort_lbl.Text = "PRICE ";
                    this.api_order = "Price&SortOrder=Desc";
                }
                short_list.IsVisible = false;
                // The selection is cleared so the same option can be picked again later.
                // Page_Appearing then reloads with the new api_order.
                ListView2.SelectedItem = null;
                this.Page_Appearing();
            }
            catch (Exception exception) {
                Exception le_x = exception;
                Task.Run(() => AnalyticsService.Report(le_x, "Done_price_tap"));
            }
        }

        void sort_stack_tap(object sender, System.EventArgs e)
        {
            short_list.IsVisible = true;
        }

        public async Task<string> animate_refinelist()
        {
            // Moves main_search_layout along X from ScreenWidth to 0, sliding it in from the right
            // edge.
            Animation TranslateYAnimation = model.CommonAnimations.TransLateXAnimation(main_search_layout, App.ScreenWidth, 0);
            // Runs for 500 ms, with a 16 ms frame rate and linear easing. Both slide methods use
            // the handle "trany", so starting one replaces a running animation of the other.
            this.Animate("trany", TranslateYAnimation, 16, 500, Xamarin.Forms.Easing.Linear, (d, f) =>
            {
                return;
            });
            // Returns right away, because nothing awaits the animation, so callers do not wait for
            // the slide to finish.
            return "";
        }
        public async Task<string> remove_animate_refinelist()
        {
            // Moves main_search_layout along X from 0 to ScreenWidth, sliding it off to the right.
            Animation TranslateYAnimation = model.CommonAnimations.TransLateXAnimation(main_search_layout, 0, App.ScreenWidth);
            this.Animate("trany", TranslateYAnimation, 16, 500, Xamarin.Forms.Easing.Linear, (d, f) =>
            {
                return;
            });
            return "";
        }

        //------capital linear string--------//  
        public static string FirstCharToUpper(string value)
        {
            // Convert input string to char Array  
            char[] array = value.ToCharArray();
            // Handle the first letter in the string.  
            if (array.Length >= 1)
            {
                // The first character is capitalised only if it is lowercase. An empty string
                // skips this step and the loop, and comes back empty.
                if (char.IsLower(array[0]))
                {
                    array[0] = char.ToUpper(array[0]);
                }
            }
            // Scan through the letters of the string.  
            for (int i = 1; i < array.Length; i++)
            {
                // Only a character right after a plain space is capitalised. Tabs and other
                // separators do not count, and the rest of each word is left as is. For example,
                // "green tea-leaf" becomes "Green Tea-leaf".
                if (array[i - 1] == ' ')
                {
                    if (char.IsLower(array[i]))
                    {
                        array[i] = char.ToUpper(array[i]);
                    }
                }
            }
            // The result is a new string built from the edited array. The input string is not
            // changed.
            return new string(array);
        }
    }
}
