/*
 * Code-behind for a landing page that fills a list of home tiles from the API service and can show
 * a splash grid until tile images finish loading. On load it checks connectivity and may run a
 * popup check (maintenance, version upgrade, custom message) before building the tiles. That check
 * is gated by static flags on App and by App.CancellationToken, which is cancelled once all three
 * flags are false, so later loads skip the check. Tapping a tile opens a page chosen by the tile's
 * Title, or opens Tea_table for dynamic tiles.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Connectivity;
using SELLEREL.model;
using static SELLEREL.model.api_cls.dynamic_homepage_api_cls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Mainpage3 : ContentPage
    {

        /// <summary>
        /// Bound to main_listview; on_load clears and refills it on every load.
        /// </summary>
        public ObservableCollection<LandingPage> product_dt { get; set;}

        private SELLEREL.Service.IAPIService service { get; }
        /// <summary>
        /// Counts image Finish events: starting at 1, the first event raises it to 2 and the second
        /// and later events hide the splash.
        /// </summary>
        private int met_count = 1;

        /// <summary>
        /// The splash grid's visibility follows to_show_splash; on_load is started without being
        /// awaited, so the constructor returns before any data arrives.
        /// </summary>
        public Mainpage3(bool to_show_splash)
        {
            InitializeComponent();
            service = new SELLEREL.Service.APIService();
            if (!to_show_splash)
            {
                this.splash_local_grid.IsVisible = false;
            }
            else{
                this.splash_local_grid.IsVisible = true;
            }

            // Must exist before on_load runs, because on_load clears it first.
            product_dt = new ObservableCollection<LandingPage>();
            on_load();


        }

        public async void on_load() 
        {
            try
            {
                this.product_dt.Clear();
                // The list is detached while items are added and reattached once the collection is
                // filled.
                this.main_listview.ItemsSource = null;
                string status = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";

                if (status == "Connected")
                {

                    // The popup check runs only until checkPopupSetting cancels this shared token.
                    var cancellationToken = App.CancellationToken.Token;

                    if (!cancellationToken.IsCancellationRequested)
                    {
                        // Skips the check while any popup is already shown, so popups do not
                        // stack.
                        if(!Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        {
                            // Passing true means the custom-message popup is never shown from this
                            // page and its flag is cleared.
                            await checkPopupSetting(true);
                        }
                    }



                    var homepage_landing_dt = await service.getLandingData();

                   
                    foreach (var dt in homepage_landing_dt.LandingPage)
                    {

                        var oldWidth = Application.Current.MainPage.Width;
                        // Tile image height is 1.15 times the current page width; for example, a
                        // width of 400 gives 460.
                        double newWidth = 1.15 * oldWidth;

                        
                        var listito = new LandingPage();
                        // The image path from the API is appended to App.Portal to form the full
                        // source.
                        listito.Image_src = $"{App.Portal}{dt.Image}";
                        listito.Active = dt.Active;
                        listito.Dynamic = dt.Dynamic;
                        listito.Link = dt.Link;
                        listito.LinkText = dt.LinkText;
                        listito.Subtitle = dt.Subtitle;
                        listito.Summary = dt.Summary;
                        listito.Title = dt.Title;
                        listito.Image_Height = newWidth;
                        this.product_dt.Add(listito);
                    }

                    this.main_listview.ItemsSource = this.product_dt;

                }
                else {
                    // Without a connection the list stays empty and only this popup is shown.
                    no_internet no_Internet1 = new no_internet("Please check your internet connection");
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(this.Navigation, no_Internet1, true);
                }
            }
            catch (Exception ex)
            {
                // Any failure from the service or popups is reported in the background and a
                // generic popup is shown instead.
                Task.Run(() => AnalyticsService.Report(ex));
                no_internet no_Internet1 = new no_internet("Something went wrong");
                await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(this.Navigation, no_Internet1, true);
            }

        }

        /// <summary>
        /// Uses System.Version ordering when both strings parse, so "1.10" ranks above "1.9".
        /// Version.TryParse needs at least major.minor, so a single number such as "1" falls back
        /// to a culture-sensitive string comparison.
        /// </summary>
        private static int compare_versions(string left, string right)
        {
            Version left_version, right_version;
            if (Version.TryParse(left, out left_version) && Version.TryParse(right, out right_version))
            {
                return left_version.CompareTo(right_version);
            }
            return string.Compare(left, right);
        }

        /// <summary>
        /// Does nothing when the service returns null; the returned string is always empty.
        /// </summary>
        private async Task<string> checkPopupSetting(bool hideCustomPopUp)
        {

            string currentVersion = VersionTracking.CurrentVersion;
            string currentBuild = VersionTracking.CurrentBuild;

            var dt = await service.checkPopupSetting();

            if (dt != null)
            {
                string version_number = string.Empty;
                // The package name comes from a platform service and is used only to build store
                // URLs when the settings omit them.
                var package = DependencyService.Get<SELLEREL.CustomRender.IPackageName>().PackageName;

                if (Device.RuntimePlatform == "Android")
                {
                    // A platform-specific version number takes priority over the general
                    // VersionNo.
                    version_number = string.IsNullOrEmpty(dt.Android_VersionNo) ? dt.VersionNo.Trim().ToString() : dt.Android_VersionNo.Trim().ToString();
                    App.playstore_url = string.IsNullOrEmpty(dt.Playstore_url) ? $"https://play.google.com/store/apps/details?id={package}&hl=en" : dt.Playstore_url;
                }
                else
                {
                    version_number = string.IsNullOrEmpty(dt.IOS_Version_Number) ? dt.VersionNo.Trim().ToString() : dt.IOS_Version_Number.Trim().ToString();
                    // When no App Store URL is configured, it is fetched from the service using
                    // the package name.
                    App.appstore_url = string.IsNullOrEmpty(dt.Appstore_url) ? await service.getAppStoreUrl(package) : dt.Appstore_url;
                }
                // An empty version defaults to "1", which then goes through the string fallback in
                // compare_versions.
                version_number = string.IsNullOrEmpty(version_number) ? "1" :version_number;

                // Only one popup is shown per call, with priority maintenance, then upgrade, then
                // custom message.
                if (dt.MaintenanceFlag && App.isMaintenancePopUpAlive)
                {
                    // Maintenance clears all three flags, so no other popup follows and the token
                    // is cancelled at the end.
                    App.isMaintenancePopUpAlive = false;
                    App.isVersionUpgradePopUpAlive = false;
                    App.isCustomPopUpAlive = false;

                    var popup = new popup_must(string.IsNullOrEmpty(dt.MaintenaceMessage) ? "The app is currently undergoing some maintenance. In the meantime, you can still contact us via email at: support@leafhouse.example" : dt.MaintenaceMessage);

                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(this.Navigation, popup,true);

                }
                else if (compare_versions(version_number , currentVersion) > 0 && App.isVersionUpgradePopUpAlive)
                {
                    App.isVersionUpgradePopUpAlive = false;
                    // A mandatory update also clears the maintenance and custom flags; the
                    // optional update leaves them set.
                    if (dt.updateNoticFlag)
                    {
                        App.isMaintenancePopUpAlive = false;
                        App.isCustomPopUpAlive = false;

                        var versionupdate_must1 = new versionupdate_must(string.IsNullOrEmpty(dt.NoticeMessage) ? "This version is no longer working. Please visit the store for a quick update to continue using the Leafhouse App" : dt.NoticeMessage);

                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(this.Navigation, versionupdate_must1, true);
                    }
                    else
                    {
                        var versionupdate = new versionupdate(string.IsNullOrEmpty(dt.NoticeMessage) ? "This version is no longer working. Please visit the store for a quick update to continue using the Leafhouse App" : dt.NoticeMessage);

                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(this.Navigation, versionupdate,true);
                    }
                }
                else if(dt.Show_Custom_Message && App.isCustomPopUpAlive && !hideCustomPopUp){
                    // Reached only when hideCustomPopUp is false, which on_load never passes.
                    App.isCustomPopUpAlive = false;

                    var popup_not_must1 = new popup_not_must(string.IsNullOrEmpty(dt.Custom_Message) ? "Custom Message is needed" : dt.Custom_Message);

                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(this.Navigation, popup_not_must1, true);
                }

                // These clean-up steps clear a flag whose condition does not apply, so it cannot
                // keep the token alive.
                if (!dt.MaintenanceFlag && App.isMaintenancePopUpAlive){
                    App.isMaintenancePopUpAlive = false;
                }

                // The upgrade flag is cleared when the server version is equal to or lower than
                // the installed one.
                if (compare_versions(version_number, currentVersion) <= 0 && App.isVersionUpgradePopUpAlive)
                {
                    App.isVersionUpgradePopUpAlive = false;
                }

                if (!dt.Show_Custom_Message && App.isCustomPopUpAlive && !hideCustomPopUp){
                    App.isCustomPopUpAlive = false;
                }

                // Hiding custom popups means they count as handled.
                if (hideCustomPopUp) {
                    App.isCustomPopUpAlive = false;
                }


                // Once no popup remains pending, cancelling stops on_load from repeating the
                // check.
                if (App.CancellationToken != null && !App.isCustomPopUpAlive && !App.isVersionUpgradePopUpAlive && !App.isMaintenancePopUpAlive)
                {
                    App.CancellationToken.Cancel();
                }
            }
            return "";
        }

        /// <summary>
        /// Non-dynamic tiles route by exact, case-sensitive title, and an unmatched title does
        /// nothing. Dynamic is compared as the text "False", so any other value, including null,
        /// opens Tea_table.
        /// </summary>
        void list_view_item_tap(object sender, EventArgs e)
        {

            var dt = (LandingPage)((BindableObject)sender).BindingContext;
    

            if (dt.Dynamic == "False")
            {

                if (dt.Title == "FIND A TEA")
                {
                    this.Navigation.PushAsync(new Find_a_Tea());
                }
                else if (dt.Title == "FOR THE TEA TABLE")
                {
                    this.Navigation.PushAsync(new Tea_table(dt.Link, dt.Title.ToUpper()));
                }
                else if (dt.Title == "FIND A GIFT")
                {
                    this.Navigation.PushAsync(new Find_a_Gift());
                }
                else if (dt.Title == "NEWS")
                {
                    this.Navigation.PushAsync(new Trends_News());
                }
                else if (dt.Title == "LOCATION")
                {
                    this.Navigation.PushAsync(new Location1());
                }
                else if (dt.Title == "FAVOURITES")
                {
                    this.Navigation.PushAsync(new favourit());
                }
                else if (dt.Title == "MORE")
                {
                    this.Navigation.PushAsync(new more());
                }
            }
            else
            {
                this.Navigation.PushAsync(new Tea_table(dt.Link, dt.Title.ToUpper()));
            }
        }

        /// <summary>
        /// Hides the splash once the tile images have raised their second Finish event.
        /// </summary>
        private void CachedImage_Finish(object sender, FFImageLoading.Forms.CachedImageEvents.FinishEventArgs e)
        {
            if (met_count == 2)
            {
                this.splash_local_grid.IsVisible = false;
            }
            else
            {
                met_count = met_count + 1;
            }
        }

    }
}
