/*
 * Starts the app, polls the server for popup settings in the background, and holds a few static
 * helpers. At launch it opens the SQLite connection, makes sure the login table exists with one
 * row, and shows Mainpage3. OnStart and OnResume set the three static popup flags to true, create
 * a new shared cancellation source and start timer. Every two minutes, timer calls
 * checkPopupSetting on the main thread. That method shows at most one popup per call, clears the
 * flags that no longer apply, and cancels the shared source once all three flags are false, which
 * ends the loop. OnSleep cancels the source directly.
 */
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Services;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using SELLEREL.Service;
using SELLEREL.SQLite_AppSample;
using XamarinForms.SQLite.SQLite;
using Xamarin.Forms;
using SELLEREL.CustomRender;
using Xamarin.Essentials;

namespace SELLEREL
{
    public partial class App : Application
    {
        /// <summary>
        /// Used by checkPopupSetting to fetch the popup settings and, on iOS, the store link.
        /// </summary>
        readonly IAPIService service;
        /// <summary>
        /// timer writes its tick count here on the main thread after each two-minute wait.
        /// </summary>
        Label _label = new Label();
        int _counter;

        public static string Api = "https://sellerel.example/";
        public static string Portal = "https://sellerel.example";

        public static DateTime sel_calendar_date;
        /// <summary>
        /// Opened once in the constructor and shared through this static field.
        /// </summary>
        public static SQLiteConnection _sqLiteConnection;

        /// <summary>
        /// The three flags below mean the maintenance, update or custom popup may still be shown in
        /// the current foreground session. They are set to true at start and resume, and set to
        /// false once a popup has been shown, has been ruled out, or the app sleeps.
        /// </summary>
        public static bool isMaintenancePopUpAlive { get; set; }
        public static bool isVersionUpgradePopUpAlive { get; set; }
        public static bool isCustomPopUpAlive { get; set; }
        public static string appstore_url { get; set; }
        public static string playstore_url { get; set; }

        public static bool refreshMyAccountSignInPage { get; set; }
        public static string originPageName { get; set; }
        public static int ScreenHeight { get; set; }
        public static bool is_notch { get; set; }
        public static List<string> cart_id_total { get; set; }

        public static double cart_total_number { get; set; }
        public static int ScreenWidth { get; set; }
        /// <summary>
        /// Shared by the lifecycle methods, timer and checkPopupSetting. timer reads this property
        /// on every pass, so it checks whichever source is current.
        /// </summary>
        public static CancellationTokenSource CancellationToken { get; set; }

        public App()
        {
            // The flags and token source are set before any page is built, so they are ready
            // before OnStart runs.
            CancellationToken = new CancellationTokenSource();
            isMaintenancePopUpAlive = true;
            isVersionUpgradePopUpAlive = true;
            isCustomPopUpAlive = true;

            InitializeComponent();
            service = new APIService();

            cart_id_total = new List<string>();

            _sqLiteConnection = DependencyService.Get<ISQLite>().GetConnection();
            string login_sql = "Login_sql";
            // sqlite-net names a table after its class by default, so an empty table info means
            // Login_sql has never been created. In that case the table is created with one row; on
            // later runs it is left as it is.
            if (_sqLiteConnection.GetTableInfo(login_sql).Any() == false)
            {
                _sqLiteConnection.CreateTable<Login_sql>();

                _sqLiteConnection.Insert(new Login_sql()
                {
                    user_name = "hello",
                    access_token = "hello"
                });
            }

            MainPage = new NavigationPage(new Mainpage3(true));
        }

        /// <summary>
        /// Returns "success" or "error". Any type other than "email" is checked as a phone number.
        /// </summary>
        public static string validate(string type, string txt)
        {
            try
            {
                if (type == "email")
                {
                    Regex regex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");
                    if (regex.Match(txt).Success)
                    {
                        return "success";
                    }
                    else
                    {
                        return "error";
                    }
                }
                else
                {
                    // Not anchored, so any run of ten digits anywhere in the text passes.
                    // "tel1234567890" and an eleven-digit number both succeed.
                    if (Regex.Match(txt, @"\d{10}").Success)
                    {
                        return "success";
                    }
                    else
                    {
                        return "error";
                    }
                }
            }
            catch (Exception ex)
            {
                // A null txt makes Regex throw ArgumentNullException. It ends up here: the
                // exception is reported in the background and the method returns "error".
                Task.Run(() => AnalyticsService.Report(ex));
                return "error";
            }
        }

        /// <summary>
        /// The form in which the login row keeps a password: a random salt and the PBKDF2 hash of
        /// the password with it, both Base64, as "salt:hash". Given that stored form, the password
        /// is hashed with its salt instead, so equal results mean the same password.
        /// </summary>
        public static string hash_password(string password, string stored = null)
        {
            // When checking, stored.Split(':')[0] is the Base64 salt in front of the colon.
            // Reusing that salt means the same password gives back the same "salt:hash" string.
            byte[] salt = stored == null ? RandomNumberGenerator.GetBytes(16) : Convert.FromBase64String(stored.Split(':')[0]);
            // Runs 100000 PBKDF2 iterations with SHA-256 and produces a 32-byte hash.
            return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(password, salt, 100000, HashAlgorithmName.SHA256, 32));
        }

        protected override void OnStart()
        {
            // A new source is needed because OnSleep cancels the old one, and a cancelled source
            // cannot be reset.
            CancellationToken = new CancellationTokenSource();
            isMaintenancePopUpAlive = true;
            isVersionUpgradePopUpAlive = true;
            isCustomPopUpAlive = true;

            // Fire-and-forget: the lifecycle method returns at once, and the polling loop runs on
            // the thread pool.
            Task.Run(async () => timer()
            );
        }

        protected override void OnResume()
        {
            CancellationToken = new CancellationTokenSource();
            isMaintenancePopUpAlive = true;
            isVersionUpgradePopUpAlive = true;
            isCustomPopUpAlive = true;

            Task.Run(async () => timer()
            );
        }

        protected override void OnSleep()
        {
            // Cancelling ends timer's wait early. Clearing the flags also stops a
            // checkPopupSetting call that is still running from showing any more popups.
            if (CancellationToken != null)
            {
                CancellationToken.Cancel();
                isMaintenancePopUpAlive = false;
                isVersionUpgradePopUpAlive = false;
                isCustomPopUpAlive = false;
            }
        }

        async Task timer()
        {
            // The loop ends only when the shared source is cancelled, either by OnSleep or by
            // checkPopupSetting once all three flags are false.
            while (!CancellationToken.IsCancellationRequested)
            {
                try
                {
                    CancellationToken.Token.ThrowIfCancellationRequested();

                    // 120000 ms is two minutes. If the source is cancelled during the wait, the
                    // continuation still runs but skips its body. So the await does not throw, and
                    // the loop condition then ends the loop.
                    await Task.Delay(120000, CancellationToken.Token).ContinueWith(async (arg) =>
                    {
                        if (!CancellationToken.Token.IsCancellationRequested)
                        {
                            CancellationToken.Token.ThrowIfCancellationRequested();

                            // Popups and page navigation must be touched on the UI thread.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                if (Application.Current.MainPage.Navigation.NavigationStack.Count > 0)
                                {
                                    // The check runs only when no popup is open, so a popup that
                                    // is already showing is never covered by another one.
                                    if (PopupNavigation.Instance.PopupStack.Any() == false)
                                    {
                                        int last_index_no = Application.Current.MainPage.Navigation.NavigationStack.Count - 1;
                                        var currentPage = Application.Current.MainPage.Navigation.NavigationStack[last_index_no];
                                        // Passing true means the custom popup is never shown from
                                        // this loop, and checkPopupSetting clears its flag.
                                        await checkPopupSetting(true);
                                    }
                                }

                                _label.Text = (++_counter).ToString();
                            });
                        }
                    });
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Compares versions by number when both strings parse; otherwise it falls back to a plain
        /// string compare. Version.TryParse needs at least two parts, so "1" does not parse and "1"
        /// against "1.0" is decided by String.Compare.
        /// </summary>
        static int compareVersion(string left, string right)
        {
            if (Version.TryParse(left, out Version leftVersion) && Version.TryParse(right, out Version rightVersion))
            {
                return leftVersion.CompareTo(rightVersion);
            }
            return String.Compare(left, right);
        }

        /// <summary>
        /// Decides which popup, if any, to show from the server settings, updates the flags and may
        /// stop the poll. It always returns an empty string.
        /// </summary>
        private async Task<string> checkPopupSetting(bool hideCustomPopUp)
        {

            string currentVersion = VersionTracking.CurrentVersion;
            string currentBuild = VersionTracking.CurrentBuild;

            model.version_update_model obj = await service.checkPopupSetting();
            if (obj != null)
            {
                string version_number = String.Empty;
                var package_name = DependencyService.Get<IPackageName>().PackageName;
                if (Device.RuntimePlatform == "Android")
                {
                    // The platform-specific version wins. Otherwise the general VersionNo is used,
                    // trimmed. For example, an empty Android_VersionNo and a VersionNo of " 2.1 "
                    // give "2.1".
                    version_number = string.IsNullOrEmpty(obj.Android_VersionNo) ? obj.VersionNo?.Trim().ToString() : obj.Android_VersionNo.Trim().ToString();
                    playstore_url = string.IsNullOrEmpty(obj.Playstore_url) ? "https://play.google.com/store/apps/details?id=" + package_name + "&hl=en" : obj.Playstore_url;
                }
                else
                {
                    version_number = string.IsNullOrEmpty(obj.IOS_Version_Number) ? obj.VersionNo?.Trim().ToString() : obj.IOS_Version_Number.Trim().ToString();
                    appstore_url = string.IsNullOrEmpty(obj.Appstore_url) ? await service.getAppStoreUrl(package_name) : obj.Appstore_url;
                }
                // With no version from the server, "1" is used. Compared with a two-part current
                // version, it falls back to the string compare in compareVersion.
                version_number = String.IsNullOrEmpty(version_number) ? "1" : version_number;
                // Maintenance comes first. Showing it clears all three flags, so no other popup
                // follows in this session.
                if (obj.MaintenanceFlag == true && isMaintenancePopUpAlive == true)
                {
                    isMaintenancePopUpAlive = false;
                    isVersionUpgradePopUpAlive = false;
                    isCustomPopUpAlive = false;

                    popup_must popup_must_page = new popup_must(String.IsNullOrEmpty(obj.MaintenaceMessage) ? "The app is currently undergoing some maintenance. In the meantime, you can still contact us via email at: Digital@SelleRel.example" : obj.MaintenaceMessage.ToString());
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(MainPage.Navigation, popup_must_page, true);
                }
                else if (compareVersion(version_number, currentVersion) > 0 && isVersionUpgradePopUpAlive == true)
                {
                    isVersionUpgradePopUpAlive = false;

                    //1 force user must update the app by clicking update btn
                    if (obj.updateNoticFlag == true)
                    {
                        // A forced update also clears the other two flags, so nothing can appear
                        // over it.
                        isMaintenancePopUpAlive = false;
                        isCustomPopUpAlive = false;
                        versionupdate_must vv_updatemust = new versionupdate_must(String.IsNullOrEmpty(obj.NoticeMessage) ? "This version is no longer working. Please visit the store for a quick update to continue using the BELVEVO Tea App" : obj.NoticeMessage.ToString());
                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(MainPage.Navigation, vv_updatemust, true);
                    }
                    //2 user can update or skip 
                    else
                    {
                        versionupdate vv_update = new versionupdate(String.IsNullOrEmpty(obj.NoticeMessage) ? "This version is no longer working. Please visit the store for a quick update to continue using the BELVEVO Tea App" : obj.NoticeMessage.ToString());
                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(MainPage.Navigation, vv_update, true);
                    }
                }
                else if (obj.Show_Custom_Message == true && isCustomPopUpAlive == true && hideCustomPopUp == false)
                {
                    isCustomPopUpAlive = false;

                    popup_not_must popup_not_must_page = new popup_not_must(String.IsNullOrEmpty(obj.Custom_Message) ? "Custom Message is needed" : obj.Custom_Message.ToString());
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(MainPage.Navigation, popup_not_must_page, true);
                }


                // The four checks below clear the flags for popups that no longer apply, so that
                // the check at the end can stop polling.
                if (obj.MaintenanceFlag == false && isMaintenancePopUpAlive == true)
                {
                    isMaintenancePopUpAlive = false;
                }

                if (compareVersion(version_number, currentVersion) <= 0 && isVersionUpgradePopUpAlive == true)
                {
                    isVersionUpgradePopUpAlive = false;
                }

                if (obj.Show_Custom_Message == false && isCustomPopUpAlive == true && hideCustomPopUp == false)
                {
                    isCustomPopUpAlive = false;
                }

                if (hideCustomPopUp == true)
                {
                    isCustomPopUpAlive = false;
                }

                // When nothing is left to show, the shared source is cancelled, and timer leaves
                // its loop after the current pass.
                if (CancellationToken != null && isCustomPopUpAlive == false && isVersionUpgradePopUpAlive == false && isMaintenancePopUpAlive == false)
                {
                    CancellationToken.Cancel();
                }
            }

            return "";
        }

        /// <summary>
        /// Matches only the exact strings "1" to "12". A padded value such as "01", or anything
        /// else, returns an empty string.
        /// </summary>
        public static string getMonthName(string mntID)
        {
            string month_name = "";
            if (mntID == "1")
            {
                month_name = "Jan";
            }
            else if (mntID == "2")
            {
                month_name = "Feb";
            }
            else if (mntID == "3")
            {
                month_name = "Mar";
            }
            else if (mntID == "4")
            {
                month_name = "Apr";
            }
            else if (mntID == "5")
            {
                month_name = "May";
            }
            else if (mntID == "6")
            {
                month_name = "Jun";
            }
            else if (mntID == "7")
            {
                month_name = "Jul";
            }
            else if (mntID == "8")
            {
                month_name = "Aug";
            }
            else if (mntID == "9")
            {
                month_name = "Sep";
            }
            else if (mntID == "10")
            {
                month_name = "Oct";
            }
            else if (mntID == "11")
            {
                month_name = "Nov";
            }
            else if (mntID == "12")
            {
                month_name = "Dec";
            }
            return month_name;
        }

        /// <summary>
        /// Same matching as getMonthName, but returns the full English month name, or an empty
        /// string when there is no match.
        /// </summary>
        public static string getMonthName_full_name(string mntID)
        {
            string month_name = "";
            if (mntID == "1")
            {
                month_name = "January";
            }
            else if (mntID == "2")
            {
                month_name = "February";
            }
            else if (mntID == "3")
            {
                month_name = "March";
            }
            else if (mntID == "4")
            {
                month_name = "April";
            }
            else if (mntID == "5")
            {
                month_name = "May";
            }
            else if (mntID == "6")
            {
                month_name = "June";
            }
            else if (mntID == "7")
            {
                month_name = "July";
            }
            else if (mntID == "8")
            {
                month_name = "August";
            }
            else if (mntID == "9")
            {
                month_name = "September";
            }
            else if (mntID == "10")
            {
                month_name = "October";
            }
            else if (mntID == "11")
            {
                month_name = "November";
            }
            else if (mntID == "12")
            {
                month_name = "December";
            }
            return month_name;
        }


    }
}
