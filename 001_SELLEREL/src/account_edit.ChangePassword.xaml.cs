/*
 * Handles the password change on the account edit page, plus taps on the background that close the
 * page's dropdown lists. save_change_pwd_Tapped shows a loading popup and checks connectivity. It
 * then runs the field checks in a fixed order and stops at the first failure, swapping all popups
 * for one message popup. Only when every check passes is the typed old password checked against
 * the stored hash in login row 1, before change_pwd_api sends the trimmed passwords through the
 * service. A "success" reply moves to the sign-in page and removes this page from the navigation
 * stack.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using SELLEREL.model.api_cls;
using SELLEREL.Service;
using SELLEREL.SQLite_AppSample;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    public partial class account_edit : ContentPage
    {
        #region save_change_pwd
        private async void save_change_pwd_Tapped(object sender, EventArgs e)
        {
            // Every branch below pops all popups before pushing its message, which is what takes
            // this loading popup down again.
            LoadingPopupPage app = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(app);
            try
            {
                if (((Plugin.Connectivity.CrossConnectivity.Current.IsConnected) ? "Connected" : "No Connection") == "Connected")
                {
                    // Row 1 is read before any field check. If Get throws here, the catch below
                    // shows the generic error even when a field is empty.
                    Login_sql sql = App._sqLiteConnection.Get<Login_sql>(1);
                    if (old_pwd.Text == "" || old_pwd.Text == null)
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(true); }
                        no_internet noss = new no_internet("Please enter old password");
                        await Navigation.PushPopupAsync(noss);
                    }
                    else if (new_pwd.Text == "" || new_pwd.Text == null)
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(true); }
                        no_internet noss = new no_internet("Please enter a new password");
                        await Navigation.PushPopupAsync(noss);
                    }
                    else if (new_pwd.Text.Length < 6)
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(true); }
                        no_internet noss = new no_internet("Password should be more than 6 characters");
                        await Navigation.PushPopupAsync(noss);
                    }
                    else if (!new_pwd.Text.Any(c => char.IsLetter(c)) || !new_pwd.Text.Any(c => char.IsDigit(c)))
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(true); }
                        no_internet noss = new no_internet("Password should contain Alphabets and Numbers");
                        await Navigation.PushPopupAsync(noss);
                    }
                    else if (cnf_pwd.Text == "" || cnf_pwd.Text == null)
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(true); }
                        no_internet noss = new no_internet("Please enter confirm password");
                        await Navigation.PushPopupAsync(noss);
                    }
                    else if (cnf_pwd.Text != new_pwd.Text)
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(true); }
                        no_internet noss = new no_internet("New password does not match");
                        await Navigation.PushPopupAsync(noss);
                    }
                    else if (new_pwd.Text == old_pwd.Text)
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(true); }
                        no_internet noss = new no_internet("New password can not be same.");
                        await Navigation.PushPopupAsync(noss);
                    }
                    else if (App.hash_password(old_pwd.Text.Trim(), sql.password) == sql.password)
                    {
                        // Any reply other than "success" falls to the else branch and its message.
                        if (await change_pwd_api() == "success")
                        {
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(true); }
                            no_internet noss = new no_internet("Password is successfully changed");
                            await Navigation.PushPopupAsync(noss);
                            // The sign-in page is pushed first and this page removed afterwards,
                            // so Back does not return to the password form.
                            await Navigation.PushAsync(new My_account_sign_in());
                            Navigation.RemovePage(this);
                        }
                        else
                        {
                            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(true); }
                        no_internet noss = new no_internet("Invalid Email Address");
                        await Navigation.PushPopupAsync(noss);
                        }
                    }
                    else
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(true); }
                        no_internet noss = new no_internet("Old password is wrong");
                        await Navigation.PushPopupAsync(noss);
                    }
                }
                else
                {
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(true); }
                    no_internet noss = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(noss);
                }
            }
            catch (Exception ex)
            {
                // Reporting runs on a separate task and is not awaited, so the error popup appears
                // without waiting for it.
                Task.Run(() => AnalyticsService.Report(ex));
                Debug.WriteLine(ex.ToString());
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(true); }
                no_internet noss = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(noss);
            }
        }

        #region change_password
        /// <summary>
        /// Builds the request from the trimmed old and new password fields and returns the
        /// service's reply string unchanged. It does no checks of its own: a null field makes Trim
        /// throw. It is called only after save_change_pwd_Tapped has confirmed both fields are
        /// non-empty.
        /// </summary>
        public async Task<string> change_pwd_api()
        {
            change_pwd_cls model = new change_pwd_cls();
            model.OldPassword = old_pwd.Text.Trim();
            model.Password = new_pwd.Text.Trim();
            return  await service.change_password( model);
        }
        #endregion
        #endregion
        #region background_tapped
        /// <summary>
        /// Each background handler hides one dropdown overlay. Tapping outside the open list closes
        /// only that list and leaves its selection as it was.
        /// </summary>
        private void background_Tapped(object sender, EventArgs e)
        {
            type_list.IsVisible = false;
        }
        private void background_Tapped1(object sender, EventArgs e)
        {
            country_list.IsVisible = false;
        }
        private void background_Tapped2(object sender, EventArgs e)
        {
            day_list_stack.IsVisible = false;
        }
        private void background_Tapped3(object sender, EventArgs e)
        {
            month_list_stack.IsVisible = false;
        }
        private void background_Tapped4(object sender, EventArgs e)
        {
            year_list_stack.IsVisible = false;
        }
        #endregion
    }
}
