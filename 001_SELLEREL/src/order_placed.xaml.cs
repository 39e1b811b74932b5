/*
 * Shows a card payment form in a web view and completes the order once the form yields a payment
 * nonce. ShowUI reads an embedded HTML template and fills in the client token, the amount and the
 * portal action URL. It writes the result to a timestamped file in the documents folder and points
 * the web view at that file. Browser_Navigated watches for a URL containing payment_method_nonce
 * and takes the nonce from it. start_payment then sends that nonce with the order id through the
 * API service, and a successful JSON reply opens the receipt page. enableBack is set by the
 * navigation handler and read by OnBackButtonPressed, so the back button stays blocked while a
 * payment is running.
 */
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using SELLEREL.interface_dependancy;
using SELLEREL.model.api_cls;
using SELLEREL.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class order_placed : ContentPage
    {
        /// <summary>
        /// ORDER_ID, token and amount are set in ShowUI; NOUNCE is set only when a nonce URL
        /// arrives, and order_dt holds the parsed receipt.
        /// </summary>
        string ORDER_ID, NOUNCE, token, amount; order_receipt_cls.RootObject order_dt;
        private IAPIService service { get; }
        /// <summary>
        /// Becomes false once a nonce is captured and true again on any failure path.
        /// </summary>
        bool enableBack = true;

        public order_placed(payment_order_cls.RootObject newobject,string amt)
        {
            InitializeComponent();
            service = new APIService();
            // ShowUI is async void, so the constructor returns before the two-second delay ends
            // and the web view appears.
            ShowUI(newobject,amt);
        }

        private async void ShowUI(payment_order_cls.RootObject newobject,string amt)
        {
            // Stays hidden until the delay at the end of ShowUI has passed.
            web_view1.IsVisible = false;


            ORDER_ID = newobject.OrderId;
            token = newobject.ClientToken;
            amount = amt;

            HtmlWebViewSource html_src = new HtmlWebViewSource();
            html_src.BaseUrl = DependencyService.Get<IBaseUrl>().Get();

            var assembly = typeof(order_placed).GetTypeInfo().Assembly;
            // The resource name is the namespace plus the file name; if no resource matches, the
            // stream is null and the StreamReader constructor throws.
            Stream stream = assembly.GetManifestResourceStream("SELLEREL.ORDER_PLACED_final_html.html");
            string html_msg = "";

            using (StreamReader reader = new StreamReader(stream))
            {
                html_msg = reader.ReadToEnd();
            }
            string data = token;
            string compressedString = Compress(data);

            // Replaces the literal placeholder text in the template with the client token.
            string html_replace2 = html_msg.Replace("PASTE TOKEN HERE", data);
            string display_amt = "Pay " + amt;
            // Strips every '$' and every capital 'S', so "S$12.50" becomes "12.50".
            string html_replace3 = html_replace2.Replace("<!--@Braintree.payAmount-->", amt.Replace("$", "").Replace("S", ""));

            html_replace3 = html_replace3.Replace("<!--ACTIONURL-->", App.Portal + "/braintreepayment");

            string ROOT = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);

            // A tick-based name gives each visit a new file, and this page does not delete them.
            string filename = DateTime.Now.Ticks.ToString() + ".html";
            File.WriteAllText(Path.Combine(ROOT, filename), html_replace3);

            web_view1.BackgroundColor = Color.Transparent;
            web_view1.Source = new Uri(System.IO.Path.Combine(ROOT, filename));

            await Task.Delay(2000);
            web_view1.IsVisible = true;
        }

        /// <summary>
        /// Parses the last whitespace-separated token with invariant culture, so "Total 12.50"
        /// gives 12.5; an empty or non-numeric tail gives 0.
        /// </summary>
        private double GetNumber(string buff)
        {
            var last = buff.Split().Last();
            if (Double.TryParse(last, NumberStyles.Any, CultureInfo.InvariantCulture, out var data))
            {
                return data;
            }
            return 0;
        }

        /// <summary>
        /// Reverses Compress: base64 decodes to a 4-byte original-length prefix followed by gzip
        /// data, and the prefix sizes the output buffer.
        /// </summary>
        public static string Decompress(string compressedText)
        {
            byte[] gzBuffer = Convert.FromBase64String(compressedText);
            using (MemoryStream ms = new MemoryStream())
            {
                int msgLength = BitConverter.ToInt32(gzBuffer, 0);
                ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

                byte[] buffer = new byte[msgLength];

                // Rewinds the stream so the gzip reader starts at the first compressed byte rather
                // than at the end of the copy.
                ms.Position = 0;
                using (GZipStream zip = new GZipStream(ms, CompressionMode.Decompress))
                {
                    zip.Read(buffer, 0, buffer.Length);
                }

                return Encoding.UTF8.GetString(buffer);
            }
        }

        /// <summary>
        /// Gzips the UTF-8 bytes of the text; leaveOpen keeps ms alive after the gzip stream is
        /// disposed, and that disposal is what flushes the gzip trailer before ms is read.
        /// </summary>
        public static string Compress(string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            MemoryStream ms = new MemoryStream();
            using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress, true))
            {
                zip.Write(buffer, 0, buffer.Length);
            }

            ms.Position = 0;
            MemoryStream outStream = new MemoryStream();

            byte[] compressed = new byte[ms.Length];
            ms.Read(compressed, 0, compressed.Length);

            byte[] gzBuffer = new byte[compressed.Length + 4];
            System.Buffer.BlockCopy(compressed, 0, gzBuffer, 4, compressed.Length);
            // The prefix is the UTF-8 byte count, not the character count; "abc" stores 3.
            System.Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gzBuffer, 0, 4);
            return Convert.ToBase64String(gzBuffer);
        }

        private void backbutton_click(object sender, EventArgs e)
        {

            Navigation.RemovePage(this);
        }

        /// <summary>
        /// Returning true swallows the back press while a payment is in progress; otherwise the
        /// base handler runs.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (enableBack)
            {
                base.OnBackButtonPressed();
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Ignores every navigation except one whose URL contains payment_method_nonce.
        /// </summary>
        private async void Browser_Navigated(object sender, WebNavigatedEventArgs e)
        {

            var new_link = e.Url;
            place_holder.IsVisible = false;

            if (new_link.Contains("payment_method_nonce"))
            {
                enableBack = false;
                // The loading popup is cleared by PopAllPopupAsync on each outcome below.
                await Navigation.PushPopupAsync(new LoadingPopupPage(3));
                web_view1.IsVisible = false;
                // Takes the text after the last '=', so ".../?payment_method_nonce=abc123" gives
                // "abc123".
                var reply = new_link.Substring(new_link.LastIndexOf('=') + 1);

                NOUNCE = reply;
                try
                {
                    // This string comparison is simply a test of IsConnected.
                    if ((CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection") == "Connected")
                    {

                        var data = await start_payment();

                        // The service reports failure with the literal "error" instead of
                        // throwing.
                        if (data == "error")
                        {
                            enableBack = true;
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }

                            no_internet pp = new no_internet("Something went wrong");
                            await Navigation.PushPopupAsync(pp);
                            await Task.Delay(2000);
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }

                        }
                        else
                        {
                            order_dt = JsonConvert.DeserializeObject<order_receipt_cls.RootObject>(data);

                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync(true);
                            }
                            // Clears the cart count only after a successful payment reply has been
                            // parsed.
                            App.cart_total_number = 0;
                            await Navigation.PushAsync(new Order_receipt(order_dt.CustomerEmail, order_dt.OrderId));
                            // Removing this page after the receipt is pushed keeps back navigation
                            // from returning to the used payment form.
                            Navigation.RemovePage(this);
                        }
                    }
                    else
                    {

                        enableBack = true;
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                        no_internet ps = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(ps);



                    }
                }
                catch (Exception ex)
                {
                    // Lets the user leave again, and reports the exception without awaiting it.
                    enableBack = true;
                    _ = Task.Run(async () => await AnalyticsService.Report(ex));

                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }
                    no_internet pp = new no_internet("Something went wrong");
                    await Navigation.PushPopupAsync(pp);


                }


            }
        }

        private void close_tap(object sender, EventArgs e)
        {

            // Replaces the whole navigation root, discarding the stack.
            Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new Mainpage3(false));
        }

        /// <summary>
        /// Needs ORDER_ID from ShowUI and NOUNCE from Browser_Navigated; both are sent under the
        /// keys OrderId and BraintreeNonce.
        /// </summary>
        public async Task<string> start_payment()
        {
            Dictionary<string, string> replyData = new Dictionary<string, string>();
            replyData.Add("OrderId", ORDER_ID);
            replyData.Add("BraintreeNonce", NOUNCE);
            return await service.start_payment(replyData);
        }

    }


}
