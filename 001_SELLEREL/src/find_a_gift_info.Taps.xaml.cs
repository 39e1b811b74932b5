/*
 * Handles the taps, swipes and selections of a product detail page. The heart image's file name
 * stands as the favourite state: a tap reads it, checks the stored login and the network, calls
 * add_to_fav, and on "success" flips the image and shows a short confirmation popup. The arrow
 * image's file name holds the description panel's state in the same way, and tap and both swipe
 * handlers run one identical toggle that shares the cached old_Y. Sharing asks for storage
 * permission before it hands text and an image to the platform share service. Choosing a weight
 * variant highlights its grid, remembers it in old_gram_stack and mirrors it into ListView1's
 * selection.
 */
using FFImageLoading.Forms;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using System;
using System.Linq;
using System.Threading.Tasks;
using SELLEREL.model;
using SELLEREL.model.api_cls;
using static SELLEREL.model.api_cls.detail_info;
using SELLEREL.model.common_method;
using SELLEREL.SQLite_AppSample;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Permissions.Abstractions;

namespace SELLEREL
{
    public partial class find_a_gift_info : ContentPage
    {
        /// <summary>
        /// Tap handler for the favourite icon. The sender's file name picks adding or removing.
        /// Each exit path that runs after the loading popup is shown clears the popup stack before
        /// it shows its own popup, so two popups never stack.
        /// </summary>
        private async void fav_tap(object sender, EventArgs e)
        {
            var fav_img_img = (CachedImage)sender;
            var imageBtn1 = fav_img_img.BindingContext;
            string value = (fav_img_img.Source as FileImageSource).File;
            try
            {
                // The plain image means the item is not yet a favourite, so this branch adds it.
                if (value == "favourite.png")
                {
                    // The loading popup goes up first because every later branch dismisses it with
                    // PopAllPopupAsync instead of removing it by reference.
                    LoadingPopupPagemytwg loadingPopupPage = new LoadingPopupPagemytwg();
                    await Navigation.PushPopupAsync(loadingPopupPage);
                    // Reads the login row with key 1, which sqlite-net's Get throws on if it is
                    // missing, landing in the outer catch. A token equal to this literal sends the
                    // user to the no-account popup instead of calling the API.
                    if (App._sqLiteConnection.Get<Login_sql>(1).access_token == "hello")
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }

                        App.originPageName = "find_a_gift_info";
                        Favourite_no_account_popup favourite_No_Account_Popup1 = new Favourite_no_account_popup();
                        await Navigation.PushPopupAsync(favourite_No_Account_Popup1);
                        return;
                    }


                    // The connectivity flag is turned into a string, and only "Connected" goes on
                    // to the API call.
                    var network_status = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                    if (network_status == "Connected")
                    {
                        add_to_fav afo = new add_to_fav();
                        string fav = "";
                        // The variant argument depends on variant_dt.Count: 21 or 0 pass an empty
                        // string, 2 passes "VO21", and any other count, for example 1 or 3, passes
                        // "VO22".
                        if (variant_dt.Count == 21)
                        {
                            fav = await afo.add_to_fav_method(p_id, "LANG2", "");
                        }
                        else if (variant_dt.Count == 0)
                        {
                            fav = await afo.add_to_fav_method(p_id, "LANG2", "");
                        }
                        else if (variant_dt.Count == 2)
                        {
                            fav = await afo.add_to_fav_method(p_id, "LANG2", "VO21");
                        }
                        else
                        {
                            fav = await afo.add_to_fav_method(p_id, "LANG2", "VO22");
                        }
                        // Only the exact string "success" counts. Any other result just clears the
                        // popups and shows no message.
                        if (fav == "success")
                        {
                            // Sets the page's fav_img to the favourited image, so a later tap on
                            // it takes the removal branch.
                            fav_img.Source = "favourite2.png";
                            // Clears the loading popup first so the confirmation is the only popup
                            // on screen.
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                            try
                            {
                                added_to_fav_popup add_fav_page = new added_to_fav_popup("Added to Favourites");
                                await Navigation.PushPopupAsync(add_fav_page);

                                // Leaves the confirmation up for 2000 ms, then removes only that
                                // page, and the method returns.
                                await Task.Delay(2000);

                                await Navigation.RemovePopupPageAsync(add_fav_page);
                                return;
                            }
                            catch (Exception e1)
                            {
                                // A failure while showing or removing the confirmation is only
                                // reported, and control then leaves the method.
                                e1.Report();
                            }
                        }
                        else
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                        }
                    }
                    else
                    {
                        // Offline: the loading popup is cleared and the no-internet message shown.
                        // No API call is made.
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }

                        no_internet no_inter_popup = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(no_inter_popup);
                    }
                }
                else if (value == "favourite2.png")
                {
                    LoadingPopupPagemytwg loadingPopupPage = new LoadingPopupPagemytwg();
                    await Navigation.PushPopupAsync(loadingPopupPage);
                    // Same login check as when adding, but this path shows the no_account popup.
                    if (App._sqLiteConnection.Get<Login_sql>(1).access_token == "hello")
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                        App.originPageName = "find_a_gift_info";
                        no_account no_acc = new no_account();
                        await Navigation.PushPopupAsync(no_acc);
                        return;
                    }

                    var network_status = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                    if (network_status == "Connected")
                    {
                        add_to_fav afo = new add_to_fav();
                        string fav = "";
                        if (VARIANT_ID == "")
                        {
                            fav = await afo.remove_fromo_fav_method(p_id, "LANG2");
                        }
                        else
                        {
                            fav = await afo.remove_fromo_fav_method(p_id, "LANG2");
                        }
                        if (fav == "success")
                        {
                            // Resets the tapped image itself, so its next tap takes the adding
                            // branch.
                            fav_img_img.Source = "favourite.png";
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                            try
                            {
                                // Same 2000 ms confirmation pattern as adding, with the removal
                                // text.
                                added_to_fav_popup add_fav_page = new added_to_fav_popup("Removed from Favourites");
                                await Navigation.PushPopupAsync(add_fav_page);

                                await Task.Delay(2000);

                                await Navigation.RemovePopupPageAsync(add_fav_page);
                                return;
                            }
                            catch (Exception e1)
                            {
                                e1.Report();
                            }
                        }
                        else
                        {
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
                        no_internet no_inter_popup = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(no_inter_popup);
                    }
                }
            }
            catch (Exception er)
            {
                // Any exception in either branch, such as from the database read or the API call,
                // is reported. The popups are cleared and a generic message replaces them.
                er.Report();
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);
                }
                no_internet no_inter_popup = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(no_inter_popup);
            }
        }

        /// <summary>
        /// Toggles the expanded description panel. The arrow image's file name records whether the
        /// panel is collapsed or expanded.
        /// </summary>
        private async void more_tap(object sender, EventArgs e)
        {
            // old_Y is the stack's laid-out Y, captured on the first toggle. A value of 0 counts
            // as not captured, so a stack truly at Y 0 is re-read each time.
            if (old_Y == 0)
            {
                old_Y = more_satck.Y;
            }
            var image_uri_arrow = arrow_img.Source as FileImageSource;
            // arrow_yellow2.png marks the collapsed state. Expanding shows full_desc and animates
            // with old_Y - 150 and 0, for example 350 and 0 when old_Y is 500.
            if (image_uri_arrow == "arrow_yellow2.png")
            {

                var fileImagecartoon3 = CommonAnimations.TransLateYAnimation(more_satck, old_Y - 150, 0);
                full_desc.IsVisible = true;
                // Runs the translation under the handle "tranx" at a 16 ms rate for 800 ms with
                // linear easing. The finish callback is empty.
                this.Animate("tranx", fileImagecartoon3, 16, 800, Easing.Linear,
                                      (x, y) =>
                                      {
                                      });
                // Swapping the arrow image is what makes the next toggle take the other branch.
                arrow_img.Source = "arrow_yellow.png";
            }
            else if (image_uri_arrow == "arrow_yellow.png")
            {
                // Collapsing passes the fixed values 0 and 380 and leaves full_desc visible.
                var fileImagecartoon3 = CommonAnimations.TransLateYAnimation(more_satck, 0, 380);
                this.Animate("tranx", fileImagecartoon3, 16, 800, Easing.Linear,
                                      (x, y) =>
                                      {
                                      });
                arrow_img.Source = "arrow_yellow2.png";
            }
        }

        /// <summary>
        /// Shares the product only after Utils.CheckPermissions grants storage access. A denial
        /// does nothing. The message is built from title and product_web_url, and share_img's
        /// source goes along with it.
        /// </summary>
        private async void share_Tapped(object sender, EventArgs e)
        {
            if (await Utils.CheckPermissions(Permission.Storage))
            {
                DependencyService.Get<SELLEREL.interface_dependancy.IShare>().Share_local("Hello," + Environment.NewLine + " ",
                   " " + Environment.NewLine + "I would like to share the following BELVEVO Tea item with you: " + title + "." + Environment.NewLine + "Link: " + product_web_url + Environment.NewLine + Environment.NewLine + Environment.NewLine + "Regards,",
                   share_img.Source);
            }
        }

        /// <summary>
        /// Swipe gesture that runs the same toggle as more_tap, reading and updating the same old_Y
        /// and arrow state.
        /// </summary>
        private void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
        {
            if (old_Y == 0)
            {
                old_Y = more_satck.Y;
            }

            var image_uri_arrow = arrow_img.Source as FileImageSource;
            if (image_uri_arrow == "arrow_yellow2.png")
            {

                var fileImagecartoon3 = CommonAnimations.TransLateYAnimation(more_satck, old_Y - 150, 0);
                full_desc.IsVisible = true;
                this.Animate("tranx", fileImagecartoon3, 16, 800, Easing.Linear,
                                      (x, y) =>
                                      {
                                      });
                arrow_img.Source = "arrow_yellow.png";
            }
            else if (image_uri_arrow == "arrow_yellow.png")
            {
                var fileImagecartoon3 = CommonAnimations.TransLateYAnimation(more_satck, 0, 380);
                this.Animate("tranx", fileImagecartoon3, 16, 800, Easing.Linear,
                                      (x, y) =>
                                      {
                                      });
                arrow_img.Source = "arrow_yellow2.png";
            }
        }

        /// <summary>
        /// A second swipe recognizer with the same toggle, so either gesture keeps the shared state
        /// in step.
        /// </summary>
        private void SwipeGestureRecognizer_Swiped_1(object sender, SwipedEventArgs e)
        {
            if (old_Y == 0)
            {
                old_Y = more_satck.Y;
            }

            var image_uri_arrow = arrow_img.Source as FileImageSource;
            if (image_uri_arrow == "arrow_yellow2.png")
            {

                var fileImagecartoon3 = CommonAnimations.TransLateYAnimation(more_satck, old_Y - 150, 0);
                full_desc.IsVisible = true;
                this.Animate("tranx", fileImagecartoon3, 16, 800, Easing.Linear,
                                      (x, y) =>
                                      {
                                      });
                arrow_img.Source = "arrow_yellow.png";
            }
            else if (image_uri_arrow == "arrow_yellow.png")
            {
                var fileImagecartoon3 = CommonAnimations.TransLateYAnimation(more_satck, 0, 380);
                this.Animate("tranx", fileImagecartoon3, 16, 800, Easing.Linear,
                                      (x, y) =>
                                      {
                                      });
                arrow_img.Source = "arrow_yellow2.png";
            }
        }

        /// <summary>
        /// Highlights the tapped variant grid. It first resets every variant's bg_color and the
        /// previously highlighted grid, so only one stays marked.
        /// </summary>
        private void grams_ItemSelected(object sender, EventArgs e)
        {
            foreach (Variant var_all in variant_dt)
            {
                var_all.bg_color = "#201B19";
            }
            // old_gram_stack must already hold a grid before the first selection, or this line
            // throws.
            old_gram_stack.BackgroundColor = Color.Transparent;

            var s = (Grid)sender;
            s.BackgroundColor = Color.FromHex("#E3D6D0");
            // Remembers the grid so the next selection can clear its background.
            old_gram_stack = s;
            // Clearing the selection first makes picking the same item again still count as a
            // change of SelectedItem.
            ListView1.SelectedItem = null;
            ListView1.SelectedItem = s.BindingContext;
        }

        /// <summary>
        /// A tap on the background closes the weight list.
        /// </summary>
        private void background_Tapped(object sender, EventArgs e)
        {
            list_grams.IsVisible = false;
        }
    }
}
