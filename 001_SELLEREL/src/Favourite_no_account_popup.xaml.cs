/*
 * Shows a sign-in popup for users without a session, with links to registration and password
 * recovery. Signing in shows a loading popup, checks connectivity and that both fields are filled,
 * then calls loginasyn. loginasyn posts the credentials through the API service and, on success,
 * updates the stored login row with the token and a timestamp. refreshPage then uses
 * App.originPageName to send one MessagingCenter message to the page that opened this popup, and
 * clears that name. Each failure path closes popups and shows a no_internet popup with a message.
 */
using FFImageLoading.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using SELLEREL.Service;
using SELLEREL.SQLite_AppSample;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Favourite_no_account_popup : Rg.Plugins.Popup.Pages.PopupPage {
		/// <summary>
		/// Created in the constructor and used only by loginasyn.
		/// </summary>
		IAPIService service { get; }

		public Favourite_no_account_popup () {
			InitializeComponent ();
			service = new APIService();
		}
		/// <summary>
		/// Closes every open popup before the default back handling; the pop is not awaited.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			if (PopupNavigation.Instance.PopupStack.Any())
			{
				Navigation.PopAllPopupAsync(true);
			}

			return base.OnBackButtonPressed();
		}
		/// <summary>
		/// Pushes the registration page first, then closes all popups, this one included.
		/// </summary>
		async void register_now_tap(object sender, EventArgs e) {
			await Navigation.PushAsync(new registration_one_step());
			if (PopupNavigation.Instance.PopupStack.Any())
			{
				await Navigation.PopAllPopupAsync(true);
			}
		}

		async void forget_pwd(object sender, EventArgs e) {
			await Navigation.PushAsync(new Forget_password());
			if (PopupNavigation.Instance.PopupStack.Any())
			{
				await Navigation.PopAllPopupAsync(true);
			}
		}

		async void sign_in_tap(object sender, EventArgs e) {
			// Kept in a variable so the invalid-credentials path can remove just this loading
			// popup.
			LoadingPopupPage loadingPage = new LoadingPopupPage(3);
			await Navigation.PushPopupAsync(loadingPage);
			try
			{
				string net = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";

				if (net == "Connected")
				{
					// A null or empty email or password closes every popup, this one included,
					// before the message is shown.
					if (email_txt.Text == "" || email_txt.Text == null || pwd_txt.Text == "" || pwd_txt.Text == null)
					{
						if (PopupNavigation.Instance.PopupStack.Any())
						{
							await Navigation.PopAllPopupAsync(true);
						}
						no_internet view = new no_internet("Please enter Email Address and Password");
						await Navigation.PushPopupAsync(view);
						return;
					}

					string temp_str = await loginasyn();
					if (temp_str == "error")
					{
						if (PopupNavigation.Instance.PopupStack.Any())
						{
							// Removes only the loading popup, so the sign-in form stays open for
							// another attempt.
							await Navigation.RemovePopupPageAsync(loadingPage);
						}
						no_internet view = new no_internet("Invalid Email Address or Password");
						await Navigation.PushPopupAsync(view);
						return;
					}
					else
						if (temp_str == "success") {
						if (PopupNavigation.Instance.PopupStack.Any()) {
							await Navigation.PopAllPopupAsync(true);
						}
						// Removes this page from the navigation stack before refreshPage notifies
						// the page that opened it.
						Navigation.RemovePage(this);
						refreshPage();
						return;
					}
				}
				else
				{
					if (PopupNavigation.Instance.PopupStack.Any())
					{
						await Navigation.PopAllPopupAsync(true);
					}
					no_internet view = new no_internet("Please check your internet connection");
					await Navigation.PushPopupAsync(view);
				}

			}
			catch (Exception ex)
			{
				// Reporting runs in the background and is not awaited, so the error popup appears
				// without waiting for it.
				Task.Run(() => AnalyticsService.Report(ex));

				if (PopupNavigation.Instance.PopupStack.Any())
				{
					await Navigation.PopAllPopupAsync(true);
				}
				no_internet view = new no_internet("Something went wrong");
				await Navigation.PushPopupAsync(view);
			}
		}

		void refreshPage() {
			// The checks run in order and the first match wins, so at most one message is sent;
			// Contains is case-sensitive, so "find_a_gift_info" and "Find_a_Gift_sub_category" are
			// told apart.
			if (!string.IsNullOrEmpty(App.originPageName)) {
				if (App.originPageName.Contains("Find_a_Tea_sub_category")) {
					MessagingCenter.Send(((App)Xamarin.Forms.Application.Current), "RefreshFineATeaSubCategory");
				} else if (App.originPageName.Contains("find_a_gift_info")) {
					MessagingCenter.Send(((App)Xamarin.Forms.Application.Current), "RefreshFindAGiftInfo");
				} else if (App.originPageName.Contains("Find_a_Gift_sub_category")) {
					MessagingCenter.Send(((App)Xamarin.Forms.Application.Current), "RefreshFindAGiftSubCategory");
				} else if (App.originPageName.Contains("Find_a_Tea_info")) {
					MessagingCenter.Send(((App)Xamarin.Forms.Application.Current), "RefreshFindATeaInfo");
				} else if (App.originPageName.Contains("Tea_table_sub_category")) {
					MessagingCenter.Send(((App)Xamarin.Forms.Application.Current), "RefreshTeaTableSubCategory");
				}
			}

			// Cleared even when no name matched, so a later sign-in does not refresh a stale page.
			App.originPageName = "";
		}

		protected override void OnDisappearing() {
			base.OnDisappearing();
		}

		public async System.Threading.Tasks.Task<string> loginasyn() {
			var dic = new Dictionary<string, string>();

			dic.Add("username", email_txt.Text);
			dic.Add("password", pwd_txt.Text);
			dic.Add("grant_type", "password");

			var respon = await service.login(dic);

			// Any response containing the substring "error" counts as a failed login.
			if (respon.Contains("error")) {
				return "error";
			} else {
				var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<model.api_cls.login_token_api.RootObject>(respon);

				string hr, min, sec;

				// Pads single-digit values to two digits, for example hour 7 becomes "07" while 14
				// stays "14"; minutes and seconds follow the same rule.
				if (DateTime.Now.Hour.ToString().Count() == 1) {
					hr = "0" + DateTime.Now.Hour.ToString();
				} else {
					hr = DateTime.Now.Hour.ToString();
				}

				if (DateTime.Now.Minute.ToString().Count() == 1) {
					min = "0" + DateTime.Now.Minute.ToString();
				} else {
					min = DateTime.Now.Minute.ToString();
				}

				if (DateTime.Now.Second.ToString().Count() == 1) {
					sec = "0" + DateTime.Now.Second.ToString();
				} else {
					sec = DateTime.Now.Second.ToString();
				}

				var _conn = App._sqLiteConnection;

				// Updates the row with ID 1 and stores the token with a "bearer " prefix and the
				// password in hashed form. created_date reads as day-monthname-year hh:mm:ss.
				_conn.Update(new Login_sql() {
					ID = 1,
					access_token = "bearer " + obj.access_token,
					created_date = DateTime.Now.Day.ToString() + "-" + App.getMonthName(DateTime.Now.Month.ToString()) + "-" + DateTime.Now.Year.ToString() + " " + hr + ":" + min + ":" + sec,
					expires_in = obj.expires_in,
					password = App.hash_password(pwd_txt.Text),
					refresh_token = obj.refresh_token,
					token_type = obj.token_type,
					user_name = email_txt.Text
				});


				return "success";
			}

		}
		void checkbox_tap(object sender, EventArgs e) {
			// Toggles between the two checkbox images; any source other than checkbox2.png becomes
			// checkbox2.png.
			if (check_box_img.Source as FileImageSource == "checkbox2.png") {
				check_box_img.Source = "checkbox1.png";
			} else {
				check_box_img.Source = "checkbox2.png";
			}

		}

		 /// <summary>
		 /// Closes only this popup and leaves any others open.
		 /// </summary>
		 async void TapGestureRecognizer_Tapped(object sender, EventArgs e) {

			await Navigation.RemovePopupPageAsync(this);
		}
	}
}
