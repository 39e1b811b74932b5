/*
 * Shows the details of one location: its name, address, phone, opening hours, a header image and a
 * map with a single pin, plus share, directions and call actions. The constructor stores the given
 * location and coordinates. Each Appearing event first sizes the layout on Android and then calls
 * load. When no location was passed, load fetches the world list through IAPIService and picks the
 * entry whose coordinates equal the passed ones. load fills the labels that share_Tapped,
 * direction_Tapped and call_tap later read, so those handlers depend on it having run. load and
 * direction_Tapped each push a loading popup and clear the popup stack before showing a result or
 * an error popup.
 */
using FFImageLoading.Forms;
using Plugin.Geolocator;
using Plugin.Messaging;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using SELLEREL.CustomRender;
using SELLEREL.interface_dependancy;
using static SELLEREL.model.api_cls.location_cls_api;
using SELLEREL.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Location_info : ContentPage {
        #region Variable
        /// <summary>
        /// Created in load and appended to map_stack; it stays null until a location has been
        /// displayed.
        /// </summary>
        CustomMap map;
        string TITLE_share;
        string text_share;
        string imgshare;
        private IAPIService service { get;}
        /// <summary>
        /// When null, load looks the location up by LATITUDE and LONGITUDE. Once a match is
        /// assigned here, later runs of load take the direct branch and make no network call.
        /// </summary>
        Location dt_loc = new Location();
        double LATITUDE;
        double LONGITUDE;
        string location_url;
        /// <summary>
        /// h and w are measured from demoimg only on Android; elsewhere they keep their default 0,
        /// which then becomes the map's HeightRequest.
        /// </summary>
        double h;
        double w;
        #endregion
        public Location_info(Location dt, double latitude, double longitude) {
            InitializeComponent();
            service = new APIService();
            dt_loc = dt;
            LATITUDE = latitude;
            LONGITUDE = longitude;
            // On iOS the placeholder image is hidden at once, while Android hides it only after
            // measuring it in the Appearing handler.
            if (Device.RuntimePlatform == "iOS") {
                demoimg.IsVisible = false;
            }
            // Appearing can fire each time the page becomes visible; every time, load runs again
            // and appends another map to map_stack.
            Appearing += (sender, e) => Location_info_Appearing1(sender, e);
        }

        #region All Method
        void Location_info_Appearing1(object sender, EventArgs e) {
            if (Device.RuntimePlatform == "Android") {
                // By the time the page appears, demoimg has been laid out, so its size is real.
                // For example, a 200-high demoimg gives the placeholder and grid row 220, while
                // the header image gets 200.
                h = demoimg.Height + 20.0;
                w = demoimg.Width;
                map_placeholder.HeightRequest = h;
                map_placeholder.WidthRequest = w;
                demoimg.IsVisible = false;
                image_map_grid_super.RowDefinitions[0].Height = h;
                img_header.HeightRequest = h-20.0;
                img_header.WidthRequest = w;
            }
            // load is async void, so this returns before any data arrives; load handles its own
            // errors.
            load();
        }
        public async void load() {

            // The popup is pushed before anything else because every branch below pops all popups,
            // and that is what closes it.
            var mp = new LoadingPopupPage(3);
            await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, mp);
            try {
                // Connectivity is checked once up front; when offline, all data work is skipped
                // and only a message popup is shown.
                var current = Plugin.Connectivity.CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                if (current == "Connected") {
                    if (dt_loc == null) {
                        List<CustomPin> cp = new List<CustomPin>();
                        var locations = await service.get_location_world();
                        foreach (var item in locations.GeoLocation) {
                            // API coordinates are strings, parsed with the invariant culture so
                            // that "51.5" reads as 51.5 even on a device whose culture uses a
                            // decimal comma. A match needs exact equality with the passed doubles.
                            // If no group matches, nothing is filled in, yet the detail stack
                            // still becomes visible.
                            if (item.locations.Where(x => Convert.ToDouble(x.GeoLocationLat, System.Globalization.CultureInfo.InvariantCulture) == LATITUDE && Convert.ToDouble(x.GeoLocationLng, System.Globalization.CultureInfo.InvariantCulture) == LONGITUDE).Any()) {
                                // Keeps the first match in the first group that has one; the break
                                // below stops the scan of later groups.
                                dt_loc = item.locations.Where(x => Convert.ToDouble(x.GeoLocationLat, System.Globalization.CultureInfo.InvariantCulture) == LATITUDE && Convert.ToDouble(x.GeoLocationLng, System.Globalization.CultureInfo.InvariantCulture) == LONGITUDE).FirstOrDefault();
                                Title_lbl.Text = dt_loc.name.ToUpper();
                                TITLE_share= dt_loc.name.ToUpper();
                                text_share = dt_loc.address;
                                imgshare = App.Portal + dt_loc.image;
                                img_header.Source = App.Portal + dt_loc.image;
                                name_lbl.Text = dt_loc.name;
                                address_lbl.Text = dt_loc.address;
                                phone_lbl.Text = dt_loc.phone;
                                opening_lbl.Text = dt_loc.openinghour;
                                map = new CustomMap {
                                    IsShowingUser = true,
                                    HeightRequest = h,
                                    VerticalOptions = LayoutOptions.FillAndExpand
                                };
                                // The same pin goes into map.Pins and into the CustomPins list,
                                // with a fixed Id and no Url.
                                CustomPin pin = new CustomPin {
                                    Type = Xamarin.Forms.Maps.PinType.Generic,                                    
                                    Position = new Xamarin.Forms.Maps.Position(Convert.ToDouble(dt_loc.GeoLocationLat, System.Globalization.CultureInfo.InvariantCulture),Convert.ToDouble(dt_loc.GeoLocationLng, System.Globalization.CultureInfo.InvariantCulture)),
                                    Label = dt_loc.name,
                                    Address = dt_loc.address,
                                    Id = "Xamarin",
                                    Url = null
                                };
                                cp.Add(pin);
                                map.Pins.Add(pin);
                                map.CustomPins = cp;
                                map_stack.Children.Add(map);
                                // This lookup branch zooms to an 80 m radius around the pin, while
                                // the direct branch uses 50 m.
                                map.MoveToRegion(Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius(new Xamarin.Forms.Maps.Position(Convert.ToDouble(dt_loc.GeoLocationLat, System.Globalization.CultureInfo.InvariantCulture), Convert.ToDouble(dt_loc.GeoLocationLng, System.Globalization.CultureInfo.InvariantCulture)), Xamarin.Forms.Maps.Distance.FromMeters(80)));
                                break;
                            }
                        }
                    }
                    else {
                        // Repeats the display steps for the location passed to the constructor; a
                        // connection is still required even though nothing is fetched.
                        List<CustomPin> cp = new List<CustomPin>();
                        Title_lbl.Text = dt_loc.name.ToUpper();
                        TITLE_share = dt_loc.name.ToUpper();
                        text_share = dt_loc.address;
                        imgshare = App.Portal + dt_loc.image;
                        img_header.Source =App.Portal+ dt_loc.image;
                        name_lbl.Text = dt_loc.name;
                        address_lbl.Text = dt_loc.address;
                        phone_lbl.Text = dt_loc.phone;
                        opening_lbl.Text = dt_loc.openinghour;
                        map = new CustomMap {
                            IsShowingUser = true,
                            HeightRequest = h,
                            VerticalOptions = LayoutOptions.FillAndExpand
                        };
                        CustomPin pin = new CustomPin {
                            Type = Xamarin.Forms.Maps.PinType.Generic,
                            Position = new Xamarin.Forms.Maps.Position(Convert.ToDouble(dt_loc.GeoLocationLat, System.Globalization.CultureInfo.InvariantCulture), Convert.ToDouble(dt_loc.GeoLocationLng, System.Globalization.CultureInfo.InvariantCulture)),
                            Label = dt_loc.name,
                            Address = dt_loc.address,
                            Id = "Xamarin",
                            Url = null
                        };
                        cp.Add(pin);
                        map.Pins.Add(pin);
                        map.CustomPins = cp;
                        map_stack.Children.Add(map);
                        map.MoveToRegion(Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius(new Xamarin.Forms.Maps.Position(Convert.ToDouble(dt_loc.GeoLocationLat, System.Globalization.CultureInfo.InvariantCulture), Convert.ToDouble(dt_loc.GeoLocationLng, System.Globalization.CultureInfo.InvariantCulture)), Xamarin.Forms.Maps.Distance.FromMeters(50)));
                    }
                    // Runs after either branch, including a lookup that found nothing.
                    deatil_stack.IsVisible = true;

                    // Closes the loading popup pushed at the start.
                    if (PopupNavigation.Instance.PopupStack.Any()) {
                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation);
                    }
                }
                else {
                    if (PopupNavigation.Instance.PopupStack.Any()) {
                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation);
                    }
                    var mpage = new no_internet("Please check your internet connection");
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, mpage);
                }
            }
            catch (Exception ex) {
                // The report runs on the thread pool and is not awaited, so it does not delay the
                // error popup.
                _ = Task.Run(() => AnalyticsService.Report(ex));
                if (PopupNavigation.Instance.PopupStack.Any()) {
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation);
                }
                var mpage = new no_internet("Something went wrong");
                await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, mpage);
            }
        }
        async void share_Tapped(object sender, EventArgs e) {
            // Needs storage permission and a loaded location; otherwise the tap does nothing.
            var response = await Utils.CheckPermissions(Permission.Storage);
            if (response && dt_loc != null) {
                string geoLocation = string.Empty;
                // The link is built from the raw coordinate strings, for example "51.5" and
                // "-0.12" become q=51.5,-0.12.
                geoLocation = string.Format("http://maps.apple.com/maps?q={0},{1}", dt_loc.GeoLocationLat, dt_loc.GeoLocationLng);
                
                // The first string is the greeting. The second carries the name, address, opening
                // hours, phone and map link, and the header image source is passed along.
                DependencyService.Get<IShare>().Share_local("Hello," + System.Environment.NewLine + " ",
                " " + System.Environment.NewLine + "I would like to share the following BELVEVO Tea location with you: " + System.Environment.NewLine
                 + name_lbl.Text + System.Environment.NewLine + System.Environment.NewLine
                 + text_share + System.Environment.NewLine + opening_lbl.Text + System.Environment.NewLine
                 + phone_lbl.Text + System.Environment.NewLine + System.Environment.NewLine 
                 + System.Environment.NewLine + "Regards," + System.Environment.NewLine + System.Environment.NewLine
                 + geoLocation, img_header.Source);
            }
        }
        /// <summary>
        /// map_tap and img_tap toggle the same pair of stacks and mark the active tab label black.
        /// </summary>
        void map_tap(object sender, EventArgs e) {
            map_stack.IsVisible = true;
            img_stack.IsVisible = false;
            image_lbl_stack.BackgroundColor = Color.Transparent;
            map_lbl_stack.BackgroundColor = Color.Black;
        }
        async void direction_Tapped(object sender, EventArgs e) {
            var mp = new LoadingPopupPage(3);
            await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, mp);
            try {
                var current = Plugin.Connectivity.CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                if (current == "Connected") {
                    // location() returns "lat,lon" or "error". Denied permission, a null position,
                    // a timeout or any exception all become "error", which is shown here as the
                    // GPS message.
                    var userlocation = await location();
                    if (userlocation == "error") {
                        if (PopupNavigation.Instance.PopupStack.Any()) {
                            await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation);
                        }
                        var mpage = new no_internet("Please Turn On Your GPS");
                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, mpage);
                    }
                    else {
                        // An ampersand would split the URL query, so "Tea & Co" becomes "Tea and
                        // Co", and the Apple form then turns spaces into "+", giving "Tea+and+Co".
                        string address = name_lbl.Text.Replace("&", "and");
                        String LocationCoordinates = String.Format("{0},{1}", dt_loc.GeoLocationLat, dt_loc.GeoLocationLng);
                        // userlocation is "lat,lon" from location(); each part is formatted with
                        // the invariant culture, so it splits into exactly two pieces.
                        String userCoordinates = String.Format("{0},{1}", userlocation.Split(',')[0], userlocation.Split(',')[1]);
                        // Device.OnPlatform picks the first string on iOS, the second on Android
                        // and the third on Windows Phone. Only the iOS and Windows forms carry the
                        // user's coordinates; the Android form gives the destination and query
                        // alone. If dt_loc is still null, the exception lands in the catch and
                        // shows "Something went wrong".
                        Device.OpenUri(new Uri(Device.OnPlatform(
                            $"http://maps.apple.com/maps?q={address.Replace(' ', '+')}&saddr={userCoordinates}&daddr={LocationCoordinates}",
                            $"https://maps.google.com/maps?f=d&daddr="+LocationCoordinates+"&q="+address+"", 
                            $"bingmaps:?cp={userCoordinates}&q={address}")));
                        if (PopupNavigation.Instance.PopupStack.Any()) {
                            await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation);
                        }
                    }
                }
                else {
                    if (PopupNavigation.Instance.PopupStack.Any()) {
                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation);
                    }
                    var mpage = new no_internet("Please check your internet connection");
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, mpage);
                }
            }
            catch (Exception ex) {
                _ = Task.Run(() => AnalyticsService.Report(ex));
                if (PopupNavigation.Instance.PopupStack.Any()) {
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation);
                }
                var mpage = new no_internet("Something went wrong");
                await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, mpage);
            }
        }
        /// <summary>
        /// Turns the geolocator result into a string so callers can compare it with "error" instead
        /// of handling exceptions.
        /// </summary>
        public async Task<string> location() {
            try {
                var response = await Utils.CheckPermissions(Permission.Location);
                if (!response) {
                    return "error";                  
                }
                var locator = CrossGeolocator.Current;
                // Asks for roughly 50 m accuracy; the call below gives up after 10 seconds.
                locator.DesiredAccuracy = 50;
                var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));
                if (position == null) {
                    return "error";
                }
                // For example, 12.5 and 77.25 give "12.5,77.25". The invariant culture keeps the
                // comma as the only separator.
                return position.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture)+","+ position.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex) {
                _ = Task.Run(() => AnalyticsService.Report(ex));
                return "error";
            }
        }
        void img_tap(object sender, EventArgs e) {
            map_stack.IsVisible = false;
            img_stack.IsVisible = true;
            image_lbl_stack.BackgroundColor = Color.Black;
            map_lbl_stack.BackgroundColor = Color.Transparent;
        }
        /// <summary>
        /// Dials the text shown in phone_lbl, with the location name as the display name; devices
        /// that cannot make calls ignore the tap.
        /// </summary>
        void call_tap(object sender, EventArgs e) {
            if (CrossMessaging.Current.PhoneDialer.CanMakePhoneCall) {
                CrossMessaging.Current.PhoneDialer.MakePhoneCall(phone_lbl.Text, name_lbl.Text);
            }
        }
        /// <summary>
        /// Removes this page from the navigation stack directly rather than popping it.
        /// </summary>
        void backbutton_click(object sender, EventArgs e) {
            Navigation.RemovePage(this);
        }
        #endregion
    }
}
