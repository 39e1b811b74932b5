/*
 * Event handlers for one part of a tea product detail page: a pop-up weight list, a favourite
 * toggle, a share action and a slide-up description panel. The weight list and the favourite call
 * both use the shared variant_dt list: opening the list can refill it with 21 placeholder entries,
 * and the favourite request picks its variant code from the list's count. Image file names act as
 * toggle state: the favourite icon's file decides add or remove, and the arrow's file decides
 * expand or collapse. old_Y and old_gram_stack carry state from one tap to the next.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms.PlatformConfiguration;
using SELLEREL.SQLite_AppSample;
using static SELLEREL.model.api_cls.detail_info;
using System.Text.RegularExpressions;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Find_a_Tea_info : ContentPage
    {
        void grid_tap_for_shoping(object sender, EventArgs e)
        {
            // Clearing ItemsSource first makes the ListView rebind when the same list is assigned
            // again below, so the bg_color changes made here are shown.
            ListView1.ItemsSource = null;

            list_grams.IsVisible = true;
            // A list of two or fewer entries, including exactly two, is replaced by 21
            // placeholders named "0" to "20". After this step the list always has at least three
            // entries, so index 1, the default selection, is always valid.
            if (variant_dt.Count <= 2 && variant_dt.Count < 3)
            {
                variant_dt.Clear();
                for (int i = 0; i < 21; i++)
                {
                    variant_dt.Add(new Variant()
                    {
                        ID = "0",
                        PriceFormatted = "0",
                        Name = i.ToString(),
                        bg_color = "#201B19"
                    });
                }
            }
            // Every row is reset to the dark colour before one row is highlighted below.
            foreach (Variant item in variant_dt)
            {
                item.bg_color = "#201B19";
            }
            // Defaults to row 1 when nothing matches. A match at row 0 is also moved to 1, so row
            // 0 is never highlighted.
            int select_index = 1;
            for (int k = 0; k < variant_dt.Count(); k++)
            {
                if (!string.IsNullOrEmpty(grms_lbl.Text))
                {
                    // Label text without "g" is matched by its trailing digits. For example, "Qty
                    // 5" gives "5", which matches the entry named "5" at index 5, so select_index
                    // becomes 5. Label text containing "g" must equal an entry's Name exactly.
                    if (!grms_lbl.Text.Contains("g"))
                    {
                        Regex r = new Regex(@"\d+$");
                        Match m = r.Match(grms_lbl.Text.ToString());
                        if (m.Success)
                        {
                            if (m.ToString() == variant_dt[k].Name)
                            {
                                select_index = k == 0 ? 1 : k;
                                break;
                            }
                        }
                    }
                    else
                    if (grms_lbl.Text == variant_dt[k].Name)
                    {
                        select_index = k == 0 ? 1 : k;
                        break;
                    }
                }
            }
            // The highlight is set on the data item before rebinding, so the row is drawn with it.
            variant_dt[select_index].bg_color = "#E3D6D0";
            ListView1.ItemsSource = variant_dt;
            ListView1.SelectedItem = variant_dt[select_index];
            // On Android the list jumps, without animation, so the selected row is at the top. On
            // other platforms it scrolls with animation to centre the row.
            if (Device.RuntimePlatform == "Android")
            {
                ListView1.ScrollTo(ListView1.SelectedItem, ScrollToPosition.Start, false);
            }
            else
            {
                ListView1.ScrollTo(ListView1.SelectedItem, ScrollToPosition.Center, true);
            }
        }
        /// <summary>
        /// The icon's current file name decides the action: "favourite.png" adds and
        /// "favourite2.png" removes. A successful call swaps the file, so the next tap takes the
        /// other branch. A loading popup is pushed first, and every outcome clears the popup stack
        /// before showing its own popup.
        /// </summary>
        async void fav_tap(object sender, EventArgs e)
        {
            FFImageLoading.Forms.CachedImage image = (FFImageLoading.Forms.CachedImage)sender;
            var ctx = image.BindingContext;
            FileImageSource source = image.Source as FileImageSource;
            var filename = source.File;
            try
            {
                if (filename == "favourite.png")
                {
                    LoadingPopupPagemytwg pop = new LoadingPopupPagemytwg();
                    await Navigation.PushPopupAsync(pop);
                    Login_sql log_sql = new Login_sql();
                    // Reads the stored login row with key 1. A token equal to the literal "hello"
                    // leads to the no-account popup instead of a server call.
                    log_sql = App._sqLiteConnection.Get<Login_sql>(1);
                    if (log_sql.access_token == "hello")
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            await Navigation.PopAllPopupAsync(true);
                        App.originPageName = "Find_a_Tea_info";
                        Favourite_no_account_popup pop2 = new Favourite_no_account_popup();
                        await Navigation.PushPopupAsync(pop2);
                    }
                    else if (((Plugin.Connectivity.CrossConnectivity.Current.IsConnected) ? "Connected" : "No Connection") == "Connected")
                    {
                        model.common_method.add_to_fav add_To_Fav = new model.common_method.add_to_fav();
                        string message = "";
                        // The variant code depends only on how many entries variant_dt holds.
                        // Counts of 21 or 0 send an empty code, 2 sends "VO21", and any other
                        // count sends "VO22". After grid_tap_for_shoping has refilled the list,
                        // the count is 21, so the code is empty.
                        if (variant_dt.Count == 21)
                        {
                            message = await add_To_Fav.add_to_fav_method(p_id, "LANG2", "");
                        }
                        else if (variant_dt.Count == 0)
                        {
                            message = await add_To_Fav.add_to_fav_method(p_id, "LANG2", "");
                        }
                        else if (variant_dt.Count == 2)
                        {
                            message = await add_To_Fav.add_to_fav_method(p_id, "LANG2", "VO21");
                        }
                        else
                        {
                            message = await add_To_Fav.add_to_fav_method(p_id, "LANG2", "VO22");
                        }
                        if (message == "success")
                        {
                            // Switching to the filled icon stores the new favourite state in the
                            // image itself.
                            image.Source = "favourite2.png";
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                await Navigation.PopAllPopupAsync(true);
                            try
                            {
                                added_to_fav_popup added_Fav = new added_to_fav_popup("Added to Favourites");
                                await Navigation.PushPopupAsync(added_Fav);
                                // The confirmation stays for two seconds and is then removed. A
                                // failure here is only reported and does not undo the icon change.
                                await Task.Delay(2000);
                                await Navigation.RemovePopupPageAsync(added_Fav);
                            }
                            catch (Exception ex)
                            {
                                // The exception is copied to a local and reported on a background
                                // task. The task is discarded, so reporting never delays the UI.
                                var ex1 = ex;
                                _ = Task.Run(() => AnalyticsService.Report(ex1));
                            }
                        }
                        else
                        {
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                await Navigation.PopAllPopupAsync(true);
                        }
                    }
                    else
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            await Navigation.PopAllPopupAsync(true);
                        no_internet popup = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(popup);
                    }
                }
                else if (filename == "favourite2.png")
                {
                    LoadingPopupPagemytwg pop = new LoadingPopupPagemytwg();
                    await Navigation.PushPopupAsync(pop);
                    Login_sql log_sql = new Login_sql();
                    log_sql = App._sqLiteConnection.Get<Login_sql>(1);
                    if (log_sql.access_token == "hello")
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            await Navigation.PopAllPopupAsync(true);
                        App.originPageName = "Find_a_Tea_info";
                        no_account lpp = new no_account();
                        await Navigation.PushPopupAsync(lpp);
                    }
                    else if (((Plugin.Connectivity.CrossConnectivity.Current.IsConnected) ? "Connected" : "No Connection") == "Connected")
                    {
                        model.common_method.add_to_fav add_To_Fav = new model.common_method.add_to_fav();
                        string message = "";
                        // Both branches remove by PRODUCT_ID alone, with no variant code.
                        if (VARIANT_ID == "")
                        {
                            message = await add_To_Fav.remove_fromo_fav_method(PRODUCT_ID, "LANG2");
                        }
                        else
                        {
                            message = await add_To_Fav.remove_fromo_fav_method(PRODUCT_ID, "LANG2");
                        }

                        if (message == "success")
                        {
                            // Restores the outline icon, so the next tap adds the item again.
                            image.Source = "favourite.png";
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                await Navigation.PopAllPopupAsync(true);
                            try
                            {
                                added_to_fav_popup added_Fav = new added_to_fav_popup("Removed from Favourites");
                                await Navigation.PushPopupAsync(added_Fav);
                                await Task.Delay(2000);
                                await Navigation.RemovePopupPageAsync(added_Fav);
                            }
                            catch (Exception ex)
                            {
                                var ex1 = ex;
                                _ = Task.Run(() => AnalyticsService.Report(ex1));
                            }
                        }
                        else
                        {
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                                await Navigation.PopAllPopupAsync(true);
                        }
                    }
                    else
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                            await Navigation.PopAllPopupAsync(true);
                        no_internet popup = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(popup);
                    }
                }
            }
            catch (Exception ex)
            {
                var ex1 = ex;
                _ = Task.Run(() => AnalyticsService.Report(ex1));
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    await Navigation.PopAllPopupAsync(true);
                no_internet popup = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(popup);
            }
        }
        async void share_Tapped(object sender, EventArgs e)
        {
            // Sharing goes ahead only when the storage permission check returns true. Otherwise
            // the tap does nothing.
            var status = await Utils.CheckPermissions(Plugin.Permissions.Abstractions.Permission.Storage);
            if (status == true)
            {
                try
                {
                    // The message text includes title and product_web_url. The platform share
                    // service also receives share_img.Source so the image can be attached.
                    DependencyService.Get<interface_dependancy.IShare>().Share_local("Hello," + Environment.NewLine +
                        " ", " " + Environment.NewLine +
                        "I would like to share the following BELVEVO Tea item with you: " + title + "." + Environment.NewLine +
                        "Link: " + product_web_url + Environment.NewLine +
                         Environment.NewLine + Environment.NewLine +
                        "Regards,", share_img.Source);
                }
                catch (Exception ex)
                {
                    var ex1 = ex;
                    _ = Task.Run(() => AnalyticsService.Report(ex1));
                }
            }
        }
        /// <summary>
        /// Same toggle as more_tap, started by a swipe gesture.
        /// </summary>
        private void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
        {
            // The panel's layout Y is captured once, when old_Y is still 0. If the panel really
            // sits at Y 0, it is read again on each call.
            if (old_Y == 0)
                old_Y = more_satck.Y;
            FileImageSource underlyingSource = arrow_img.Source as FileImageSource;
            // "arrow_yellow2.png" marks the collapsed state. Expanding animates more_satck from
            // old_Y - 150 to 0. For example, an old_Y of 500 starts the animation at 350. It also
            // shows full_desc and switches the arrow.
            if ((string)underlyingSource == "arrow_yellow2.png")
            {
                var animation = model.CommonAnimations.TransLateYAnimation(more_satck, old_Y - 150, 0);
                full_desc.IsVisible = true;
                // The animation ticks every 16 ms for 800 ms with linear easing. It has a no-op
                // finish callback, and the repeat callback returns false, so it runs once.
                this.Animate("tranx", animation, 16, 800, Easing.Linear, (x, y) => { }, () => false);
                arrow_img.Source = "arrow_yellow.png";
            }
            else if ((string)underlyingSource == "arrow_yellow.png")
            {
                // Collapsing animates from 0 to 380. full_desc stays visible.
                var animation = model.CommonAnimations.TransLateYAnimation(more_satck, 0, 380);
                this.Animate("tranx", animation, 16, 800, Easing.Linear, (x, y) => { }, () => false);
                arrow_img.Source = "arrow_yellow2.png";
            }
        }
        /// <summary>
        /// Same toggle as SwipeGestureRecognizer_Swiped, bound to a second swipe gesture.
        /// </summary>
        private void SwipeGestureRecognizer_Swiped_1(object sender, SwipedEventArgs e)
        {
            if (old_Y == 0)
                old_Y = more_satck.Y;
            FileImageSource underlyingSource = arrow_img.Source as FileImageSource;
            if ((string)underlyingSource == "arrow_yellow2.png")
            {
                var animation = model.CommonAnimations.TransLateYAnimation(more_satck, old_Y - 150, 0);
                full_desc.IsVisible = true;
                this.Animate("tranx", animation, 16, 800, Easing.Linear, (x, y) => { }, () => false);
                arrow_img.Source = "arrow_yellow.png";
            }
            else if ((string)underlyingSource == "arrow_yellow.png")
            {
                var animation = model.CommonAnimations.TransLateYAnimation(more_satck, 0, 380);
                this.Animate("tranx", animation, 16, 800, Easing.Linear, (x, y) => { }, () => false);
                arrow_img.Source = "arrow_yellow2.png";
            }

        }
        /// <summary>
        /// Tap version of the panel toggle. It has the same state rules as the swipe handlers:
        /// old_Y is captured lazily and the arrow's file name selects expand or collapse.
        /// </summary>
        async void more_tap(object sender, EventArgs e)
        {
            if (old_Y == 0)
                old_Y = more_satck.Y;
            FileImageSource underlyingSource = arrow_img.Source as FileImageSource;
            if ((string)underlyingSource == "arrow_yellow2.png")
            {
                var animation = model.CommonAnimations.TransLateYAnimation(more_satck, old_Y - 150, 0);
                full_desc.IsVisible = true;
                this.Animate("tranx", animation, 16, 800, Easing.Linear, (x, y) => { }, () => false);
                arrow_img.Source = "arrow_yellow.png";
            }
            else if ((string)underlyingSource == "arrow_yellow.png")
            {
                var animation = model.CommonAnimations.TransLateYAnimation(more_satck, 0, 380);
                this.Animate("tranx", animation, 16, 800, Easing.Linear, (x, y) => { }, () => false);
                arrow_img.Source = "arrow_yellow2.png";
            }
        }
 
        /// <summary>
        /// Expects sender to be a row Grid and old_gram_stack to already hold a Grid, since both
        /// are dereferenced without a check.
        /// </summary>
        private void grams_ItemSelected(object sender, EventArgs e)
        {
            foreach (Variant item in variant_dt)
            {
                item.bg_color = "#201B19";
            }
            // Clears the previously tapped row's background, then paints and remembers the new
            // one. This keeps only one row highlighted through the Grid backgrounds.
            old_gram_stack.BackgroundColor = Color.Transparent;
            Grid sd_st = (Grid)sender;
            sd_st.BackgroundColor = Color.FromHex("#E3D6D0");
            old_gram_stack = sd_st;
            // Setting SelectedItem to null first means that choosing the same item again still
            // counts as a change of selection.
            ListView1.SelectedItem = null;
            ListView1.SelectedItem = sd_st.BindingContext;
        }
        /// <summary>
        /// Hides the weight list opened by grid_tap_for_shoping. variant_dt and the highlight are
        /// left as they are.
        /// </summary>
        void background_Tapped(object sender, EventArgs e)
        {
            list_grams.IsVisible = false;
        }
    }
}
