/*
 * Shows a sign-in popup where a user can log in, or go to registration or password recovery,
 * closing popups as it navigates. Tapping sign in shows a loading popup, checks connectivity and
 * empty fields, then calls loginasyn. loginasyn sends the credentials through the API service,
 * saves the returned token to the local SQLite table and returns "success" or "error". On success,
 * refreshPage sends a MessagingCenter message chosen by App.originPageName so the page that opened
 * this popup can reload, then clears that name. Each failure path shows a no_internet popup with a
 * message.
 */
using FFImageLoading.Forms;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SELLEREL.Service;
using SELLEREL.SQLite_AppSample;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class no_account : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// The API client is created once in the constructor, and loginasyn is its only user.
        /// </summary>
        private IAPIService service { get; }

        public no_account()
        {
            InitializeComponent();
            service = new APIService();
        }


        /// <summary>
        /// Closes the open popups with animation before the default back handling. The pop is not
        /// awaited, so the base handling runs while it proceeds.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                Navigation.PopAllPopupAsync(true);
            }
            return base.OnBackButtonPressed();
        }

        async void register_now_tap(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new registration_one_step());
            // Popups are cleared after the push so this popup and any loading popup do not stay
            // stacked over the new page.
            if (PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(true); }

        }
        async void forget_pwd(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new Forget_password());
            if (PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(true); }


        }
        async void sign_in_tap(object sender, System.EventArgs e)
        {
            // The loading popup is kept in a variable so the invalid-credentials branch can remove
            // that page alone.
            LoadingPopupPage loadingPage = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(loadingPage);
            try
            {
                string isconnected = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                if (isconnected == "Connected")
                {
                    // Null and empty text both count as missing. Whitespace-only text passes and
                    // is sent to the server.
                    if (email_txt.Text == "" || email_txt.Text == null || pwd_txt.Text == "" || pwd_txt.Text == null)
                    {
                        if (PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(true); }
                        no_internet popup = new no_internet("Please enter Email Address and Password");
                        await Navigation.PushPopupAsync(popup);
                    }
                    else
                    {
                        // loginasyn returns only "error" or "success", and anything it throws goes
                        // to the catch below.
                        string sts = await loginasyn();

                        if (sts == "error")
                        {
                            // Only the loading popup is removed here, instead of clearing the
                            // whole stack as the other branches do.
                            if (PopupNavigation.Instance.PopupStack.Any()) { await Navigation.RemovePopupPageAsync(loadingPage); }

                            no_internet popup = new no_internet("Invalid Email Address or Password");
                            await Navigation.PushPopupAsync(popup);

                        }
                        else if (sts == "success")
                        {
                            if (PopupNavigation.Instance.PopupStack.Any()) { await Navigation.PopAllPopupAsync(true); }
                            refreshPage();
                        }
                    }
                }
                else
                {

                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }


                    no_internet popup = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(popup);
                }

            }
            catch (Exception ex)
            {
                // Reporting runs on a background task without await, so it does not delay the
                // message shown to the user.
                System.Threading.Tasks.Task.Run(() => AnalyticsService.Report(ex));

                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);
                }
                no_internet popup = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(popup);
            }




        }


        /// <summary>
        /// Names are matched by substring in the order listed, so the first match wins, and a null
        /// or empty name sends nothing. The name is reset in every case so a later login does not
        /// refresh a page left over from before.
        /// </summary>
        void refreshPage()
        {
            if (!string.IsNullOrEmpty(App.originPageName))
            {
                if (App.originPageName.Contains("Find_a_Tea_sub_category"))
                {
                    MessagingCenter.Send(((App)Application.Current), "RefreshFineATeaSubCategory");
                }

                else if (App.originPageName.Contains("find_a_gift_info"))
                {
                    MessagingCenter.Send(((App)Application.Current), "RefreshFindAGiftInfo");
                }

                else if (App.originPageName.Contains("Find_a_Gift_sub_category"))
                {
                    MessagingCenter.Send(((App)Application.Current), "RefreshFindAGiftSubCategory");
                }

                else if (App.originPageName.Contains("Find_a_Tea_info"))
                {
                    MessagingCenter.Send(((App)Application.Current), "RefreshFindATeaInfo");
                }
                else if (App.originPageName.Contains("Tea_table_sub_category"))
                {
                    MessagingCenter.Send(((App)Application.Current), "RefreshTeaTableSubCategory");
                }


            }
            App.originPageName = "";

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();


        }



        public async Task<string> loginasyn()
        {
          
            // These are the form fields of an OAuth password grant, and the entry text is sent
            // unchanged.
            Dictionary<string, string> content = new Dictionary<string, string>
            {
                        { "username", email_txt.Text},
                        { "password", pwd_txt.Text},
                        { "grant_type", "password" }

            };


            string sts = await service.login(content);
            // A response containing "error" anywhere is treated as a failed login before
            // deserialization is attempted.
            if (sts.Contains("error"))
                return "error";
            SELLEREL.model.api_cls.login_token_api.RootObject lst_login = JsonConvert.DeserializeObject<SELLEREL.model.api_cls.login_token_api.RootObject>(sts);


            string hour = null;

            // Pads each time part to two digits. For example, at 9:05:03 hour becomes "09", min
            // "05" and sec "03".
            if (DateTime.Now.Hour.ToString().Count() == 1)
            {
                hour = "0" + DateTime.Now.Hour.ToString();
            }
            else
            {
                hour = DateTime.Now.Hour.ToString();
            }
            string min = null;
            if (DateTime.Now.Minute.ToString().Count() == 1)
            {
                min = "0" + DateTime.Now.Minute.ToString();
            }
            else
            {
                min = DateTime.Now.Minute.ToString();
            }
            string sec = null;
            if (DateTime.Now.Second.ToString().Count() == 1)
            {
                sec = "0" + DateTime.Now.Second.ToString();
            }
            else
            {
                sec = DateTime.Now.Second.ToString();
            }
            SQLite.SQLiteConnection _sqLiteConnection = App._sqLiteConnection;

            // Writes the record with ID 1, so each sign-in overwrites the single stored login. The
            // token gets a "bearer " prefix, and the password is stored as the result of
            // App.hash_password.
            _sqLiteConnection.Update(new Login_sql()
            {
                ID = 1,
                access_token = "bearer " + lst_login.access_token,
                created_date = DateTime.Now.Day + "-" + App.getMonthName((DateTime.Now.Month.ToString())) + "-" + DateTime.Now.Year + " " + hour + ":" + min + ":" + sec,
                expires_in = lst_login.expires_in,
                password = App.hash_password(pwd_txt.Text),
                refresh_token = lst_login.refresh_token, 
                token_type = lst_login.token_type,
                user_name = email_txt.Text
            });

            return "success";
        }

        /// <summary>
        /// Switches between the two checkbox images by comparing the current file name. Any source
        /// other than checkbox2.png becomes checkbox2.png.
        /// </summary>
        void checkbox_tap(object sender, System.EventArgs e)
        {
            string nm = check_box_img.Source as FileImageSource;
            if (nm == "checkbox2.png") { check_box_img.Source = "checkbox1.png"; } else { check_box_img.Source = "checkbox2.png"; }
        }
        /// <summary>
        /// Removes this popup alone and leaves any other popups on the stack.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            await Navigation.RemovePopupPageAsync(this);
        }
    }
}
