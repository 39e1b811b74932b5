/*
 * Shows an order confirmation page. The constructor stores the email and order number it is given,
 * then starts a load that covers the page with a loading popup, checks connectivity, fetches the
 * member record from the API service and fills three labels before showing the thanks stack. Each
 * outcome first clears any open popups, so the loading popup is gone before a no_internet error
 * popup is pushed. Both tap handlers replace the app's main page with a new Mainpage3 root.
 */
using HtmlLabel.Forms.Plugin.Abstractions;
using Plugin.Connectivity;
using Plugin.Messaging;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using SQLite;
using System;
using System.Linq;
using System.Threading.Tasks;
using SELLEREL.model;
using SELLEREL.model.api_cls;
using SELLEREL.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Order_receipt : ContentPage
    {
        private IAPIService service { get; }
        string EMAIL;
        string ORDER;
        /// <summary>
        /// email and order are only used in label text; the API call takes no arguments.
        /// </summary>
        public Order_receipt(string email, string order)
        {
            InitializeComponent();
            service = new APIService();
            EMAIL = email;
            ORDER = order;
            // This is not awaited, so the constructor returns at once and the labels are filled
            // later.
            Order_receipt_Appearing();
        }

        private async void Order_receipt_Appearing()
        {

            LoadingPopupPage popup = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(popup);


            try
            {
                var networkConnection = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                // When offline, no request is made and the else branch shows a connection message.
                if (networkConnection == "Connected")
                {
                    var x = await service.get_members();
                    // A null member result is shown as an error popup, and thanks_stack is left as
                    // it was.
                    if (x == null)
                    {

                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }

                        no_internet page = new no_internet("Invalid Email Address or Password");

                        await Navigation.PushPopupAsync(page);
                    }
                    else
                    {

                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        // The labels use this second get_members result. For example, Title "Dr"
                        // and Name "A" give "Thank you, Dr. A".
                        member_info.RootObject x1 = await service.get_members();

                        thank_you_lbl.Text = "Thank you, " + x1.Title + ". " + x1.Name;
                        cust_order.Text = "Your order " + ORDER + " has been confirmed.";
                        cust_email.Text = "An email receipt including the details about your order has been sent to " + EMAIL + ". Please keep it for your records.";
                        thanks_stack.IsVisible = true;
                    }
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    no_internet page = new no_internet("Please check your internet connection");

                    await Navigation.PushPopupAsync(page);

                }
            }
            catch (Exception ex)
            {
                // Reporting runs on a background task that is not awaited, so the error popup does
                // not wait for it.
                Task task = Task.Run(() => AnalyticsService.Report(ex, "Order_receipt_Appearing", 78, "C:\\00_Projects\\BELVEVO Mobile Project\\SELLEREL\\SELLEREL\\Order_receipt.xaml.cs"));

                // This removes the loading popup if the exception came before it was popped.
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }


                no_internet page = new no_internet("Something went wrong");

                await Navigation.PushPopupAsync(page);

            }


        }
        private void backbutton_click(object sender, EventArgs e)
        {
            // Setting MainPage drops this page and its navigation history instead of popping back.
            Application.Current.MainPage = new NavigationPage(new Mainpage3(false));
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new Mainpage3(false));
        }
    }
}
