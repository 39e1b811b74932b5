/*
 * Handles the password-reset page: tapping reset shows a loading popup, checks connectivity, then
 * sends the trimmed email address through the API service. Each outcome first clears any open
 * popups and then shows a single message popup; only a successful send also closes the page.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using SELLEREL.model.api_cls;
using SELLEREL.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Forget_password : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and used by send_email for the reset request.
        /// </summary>
        private IAPIService service { get; }
        public Forget_password()
        {
            InitializeComponent();
            service = new APIService();

        }

        private void backbutton_click(object sender, EventArgs e)
        {
            Navigation.RemovePage(this);
        }

        private async void reset_tap(object sender, EventArgs e)
        {
            LoadingPopupPage lp = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(lp);
            try
            {
                var networkConnection = Plugin.Connectivity.CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";

                if (networkConnection == "Connected")
                {
                    // Only the exact result "success" counts as sent; any other returned string is
                    // reported as an invalid email address.
                    if (await send_email() == "success")
                    {
                        // Clears the loading popup, and any other open popups, before the message
                        // popup is pushed, so only the message stays on screen.
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet ni = new no_internet("An email has been sent to reset your password.");
                        await Navigation.PushPopupAsync(ni);

                        // The page is removed after the popup is pushed, so the message stays
                        // visible over the previous page.
                        Navigation.RemovePage(this);
                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet ni = new no_internet("Invalid Email Address");
                        await Navigation.PushPopupAsync(ni);
                    }
                    
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    no_internet ni = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(ni);

                }
            }
            catch(Exception ex)
            {
                // Reporting runs in the background and is not awaited, so the error popup appears
                // without waiting for it.
                _ = Task.Run(() => AnalyticsService.Report(ex));
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }
                no_internet ni = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(ni);
            }
        }

        public async Task<string> send_email()
        {
            forget_pwd fp = new forget_pwd();
            // A null Text throws here, and reset_tap's catch then shows "Something went wrong".
            fp.Email = Email_txt.Text.Trim();

            return await service.send_email(fp);
        }
    }
}
