/*
 * Sign-in page that logs a user in and remembers the session in the local SQLite row with ID 1. A
 * tap on sign-in first reads that row, and if it already holds a token it goes straight to the
 * signed-in page. Otherwise it checks connectivity and the fields, then calls loginasyn, which
 * posts the credentials through the API service and overwrites row 1 with the returned token. Each
 * path shows a loading popup first and clears the popup stack before showing a message or
 * navigating. Other handlers open registration or password recovery, or toggle the checkbox image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rg.Plugins.Popup.Extensions;
using SELLEREL.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using static SELLEREL.App;
using SELLEREL.SQLite_AppSample;

namespace SELLEREL
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class My_account : ContentPage
	{
        /// <summary>
        /// API client that loginasyn uses to post credentials; it is set once in the constructor.
        /// </summary>
        IAPIService service { get; }
        public My_account ()
		{
			InitializeComponent ();
            service = new APIService();
        }

        void backbutton_click(object sender, EventArgs e)
        {
            this.Navigation.RemovePage(this);
        }

        /// <summary>
        /// Any exception in these steps, including the SQLite lookup, the connectivity check or the
        /// login call, ends in the catch block, which shows a generic message.
        /// </summary>
        async void sign_in_tap(object sender, EventArgs e)
        {
            var popuppage = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(popuppage);

            try
            {
                // Row 1 is the same row that loginasyn overwrites after a successful login.
                var login_token = _sqLiteConnection.Get<Login_sql>(1);
                // Any stored token other than the literal "hello" counts as already signed in, so
                // the form is skipped.
                if (login_token.access_token != "hello")
                {

                    // Clears the loading popup before navigating, so it is not left above the next
                    // page.
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    await Navigation.PushAsync(new My_account_sign_in());
                    return;

                }



                string connection_state = Plugin.Connectivity.CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                if (connection_state == "Connected")
                {
                    // Null and empty fields are both rejected, but whitespace-only input passes
                    // through to the server.
                    if (email_txt.Text == "" || email_txt.Text == null || pwd_txt.Text == "" || pwd_txt.Text == null)
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet message_popup = new no_internet("Please enter Email Address and Password");
                        await Navigation.PushPopupAsync(message_popup);
                        return;
                    }
                    string a_res = await loginasyn();
                    if (a_res == "error")
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet message_popup = new no_internet("Invalid Email Address or Password");
                        await Navigation.PushPopupAsync(message_popup);
                    }
                    else if (a_res == "success")
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        // Pushing the signed-in page and then removing this one means the back
                        // button will not return to the login form.
                        await Navigation.PushAsync(new My_account_sign_in());
                        this.Navigation.RemovePage(this);
                    }

                }
                else
                {
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    no_internet message_popup = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(message_popup);
                }
            }
            catch (Exception ex)
            {
                // The report runs on a background task and is not awaited, so the error message
                // appears without waiting for it.
                _ = System.Threading.Tasks.Task.Run(() => AnalyticsService.Report(ex));
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }
                no_internet message_popup = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(message_popup);
            }


        }
        /// <summary>
        /// Returns "error" or "success". Any response containing the substring "error" fails before
        /// JSON parsing, so a parse exception only reaches the caller's catch for other malformed
        /// replies.
        /// </summary>
        public async System.Threading.Tasks.Task<string> loginasyn()
        {
            var login_data = new Dictionary<string, string>();
            login_data.Add("username", email_txt.Text);
            login_data.Add("password", pwd_txt.Text);
            // The form fields follow the OAuth2 password grant: username, password and grant_type.
            login_data.Add("grant_type", "password");
            string res = await service.login(login_data);
            if (res.Contains("error"))
            {
                return "error";
            }
            var token = Newtonsoft.Json.JsonConvert.DeserializeObject<model.api_cls.login_token_api.RootObject>(res);
            string hours = "";
            string min = "";
            string second = "";
            // Hour, minute and second are zero-padded to two digits, so 7 becomes "07". The day is
            // not padded, so day 5, hour 7, minute 4 and second 9 give "5-" + month name + "-" +
            // year + " 07:04:09".
            if (DateTime.Now.Hour.ToString().Count() == 1)
            {
                hours = "0" + DateTime.Now.Hour.ToString();
            }
            else
            {
                hours = DateTime.Now.Hour.ToString();
            }
            if (DateTime.Now.Minute.ToString().Count() == 1)
            {
                min = "0" + DateTime.Now.Minute.ToString();
            }
            else
            {
                min = DateTime.Now.Minute.ToString();
            }
            if (DateTime.Now.Second.ToString().Count() == 1)
            {
                second = "0" + DateTime.Now.Second.ToString();
            }
            else
            {
                second = DateTime.Now.Second.ToString();
            }
            // Update replaces row 1 in place with the token prefixed by "bearer ", the token
            // details and the hashed password.
            _sqLiteConnection.Update
                 (
                        new Login_sql()
                        {
                            ID = 1,
                            access_token = "bearer " + token.access_token,
                            created_date = DateTime.Now.Day.ToString() + "-"
                            + getMonthName(DateTime.Now.Month.ToString()) + "-"
                            + DateTime.Now.Year.ToString() + " " + hours +
                                ":" + min + ":" + second + "",
                            expires_in = token.expires_in,
                            password = App.hash_password(pwd_txt.Text),
                            refresh_token = token.refresh_token,
                            token_type = token.token_type,
                            user_name = email_txt.Text,
                        }
                 );

            return "success";
        }

        /// <summary>
        /// Toggles between the two checkbox images. Any source other than checkbox2.png, including
        /// the initial one, switches to checkbox2.png.
        /// </summary>
        void checkbox_tap(object sender, EventArgs e)
        {
            if (check_box_img.Source as FileImageSource == "checkbox2.png")
            {
                check_box_img.Source = "checkbox1.png";
            }
            else
            {
                check_box_img.Source = "checkbox2.png";
            }
        }

        /// <summary>
        /// The loading popup covers the page push and is dismissed only after the registration page
        /// has been pushed.
        /// </summary>
        async void register_now_tap(object sender, EventArgs e)
        {
            var popuppage = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(popuppage);

            await Navigation.PushAsync(new registration_one_step());
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
            {
                await Navigation.PopAllPopupAsync();
            }

        }

        void forget_pwd(object sender, EventArgs e)
        {
            // The push is not awaited, so this handler returns before navigation completes.
            Navigation.PushAsync(new Forget_password());
        }

    }
}
