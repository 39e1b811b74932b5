/*
 * Shows a list and a map of store locations from the API service in one of two modes, chosen by
 * the constructor flag. loadAsync keeps only the locations whose group name matches the name
 * passed in, while load_kms keeps every location within 20 km of the device's position. Both modes
 * fill the shared Location_dt collection and the shared map, which searchLocation later filters by
 * text and foucus_location_and_find_near_shop refills with stores within 3 km. Every loader
 * follows the same popup pattern: it pushes a loading popup, pops all popups on each exit path,
 * and then pushes a message popup when there is nothing to show or the load fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using SELLEREL.CustomRender;
using SELLEREL.model;
using static SELLEREL.model.api_cls.location_cls_api;
using SELLEREL.Service;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Location_sub_category : Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Fixed filter choices bound to the filter ListView; the constructor adds its four
        /// entries.
        /// </summary>
        public ObservableCollection<location_list> Dt1 { get; set; }
        /// <summary>
        /// Map shared by the loaders, the search and the near-me refresh; each load method creates
        /// it and adds it to map_stack only when it has locations to show.
        /// </summary>
        private CustomMap map;
        private double lat;
        private double lng;
        private Plugin.Geolocator.Abstractions.Position savedPosition;
        private string lat_lon;
        /// <summary>
        /// Location rows shown in both lists. All loaders add to it,
        /// foucus_location_and_find_near_shop clears it first, and searchLocation filters it
        /// without changing it.
        /// </summary>
        public ObservableCollection<Location> Location_dt { get; set; }

        public ObservableCollection<Plugin.Geolocator.Abstractions.Position> Positions { get; } = new ObservableCollection<Plugin.Geolocator.Abstractions.Position>();
        private bool is_first = true;
        private readonly IAPIService service;
        /// <summary>
        /// Records whether the page was opened in near-me mode; the view toggle and the search use
        /// it to choose between the distance list and the plain list.
        /// </summary>
        private bool KMS_ISVIS = false;
        /// <summary>
        /// Location group name used by loadAsync to select which group's stores are shown.
        /// </summary>
        private string na = "";

        /// <summary>
        /// Only one of the two load methods runs, and only one of the two list panels is made
        /// visible. Both loaders are async void, so each runs up to its first await and then
        /// returns here, which means KMS_ISVIS and Dt1 are set before any location data arrives.
        /// </summary>
        public Location_sub_category(Boolean kms_isvible, string name)
        {
            InitializeComponent();
            service = new APIService();
            na = name;
            Location_dt = new ObservableCollection<Location>();
            if (kms_isvible == true)
            {
                lsit_stack.IsVisible = false;
                lsit_stack_kms.IsVisible = true;
                Title_lbl.Text = "NEAR ME";
                load_kms();
            }
            else
            {
                lsit_stack.IsVisible = true;
                lsit_stack_kms.IsVisible = false;
                loadAsync();
            }
            KMS_ISVIS = kms_isvible;
            Dt1 = new ObservableCollection<location_list>();
            Dt1.Add(new location_list { txt = "ALL" });
            Dt1.Add(new location_list { txt = "BELVEVO Tea Boutique" });
            Dt1.Add(new location_list { txt = "BELVEVO Tea Salon & Boutique" });
            Dt1.Add(new location_list { txt = "BELVEVO Tea Salon" });
            ListView.ItemsSource = Dt1;
        }
        /// <summary>
        /// Fetches all location groups, keeps those whose locationGroupName equals the name passed
        /// to the constructor, and flattens their locations into Location_dt and into one pin per
        /// store. The map is added to the page only when at least one group matches.
        /// </summary>
        public async void loadAsync()
        {
            LoadingPopupPage pop_up = new LoadingPopupPage(3.0);
            await Navigation.PushPopupAsync(pop_up, true);
            try
            {
                // The map is replaced on each call; earlier pins are not carried over.
                map = new CustomMap { IsShowingUser = true, VerticalOptions = LayoutOptions.FillAndExpand };
                IList<GeoLocation> L_loc = null;
                if (CrossConnectivity.Current.IsConnected == true)
                {
                    List<CustomPin> cp = new List<CustomPin>();
                    var result_location = await service.get_location_world();
                    // The comparison is exact and case-sensitive; if no group has this name, the
                    // "No Store Found" popup is shown instead of a map.
                    L_loc = result_location.GeoLocation.Where(x => x.locationGroupName == na).ToList();
                    if (L_loc.Any())
                    {
                        foreach (var item in L_loc)
                        {
                            foreach (var item2 in item.locations)
                            {
                                Location_dt.Add(item2);
                                // Coordinates arrive as strings and are parsed with the invariant
                                // culture, so "51.5" keeps its dot as the decimal separator
                                // whatever the device language. Url holds the same coordinates
                                // joined as "lat,lng".
                                CustomPin Custom_pin = new CustomPin()
                                {
                                    Type = PinType.Place,
                                    Position = new Xamarin.Forms.Maps.Position(Convert.ToDouble(item2.GeoLocationLat, CultureInfo.InvariantCulture), Convert.ToDouble(item2.GeoLocationLng, CultureInfo.InvariantCulture)),
                                    Label = item2.name,
                                    Address = item2.address,
                                    Id = "Xamarin",
                                    Url = item2.GeoLocationLat + "," + item2.GeoLocationLng,
                                };
                                cp.Add(Custom_pin);
                                map.Pins.Add(Custom_pin);
                            }
                        }
                        // CustomPins receives the same pin objects that were added to map.Pins.
                        map.CustomPins = cp;
                        loc_listview.ItemsSource = Location_dt;
                        map_stack.Children.Add(map);
                        // The view is centred on the first location of the first matching group,
                        // with a 1500 km radius so that stores spread across a wide area stay in
                        // view.
                        map.MoveToRegion(
                             MapSpan.FromCenterAndRadius(
                                 new Position(Convert.ToDouble(L_loc.FirstOrDefault().locations.FirstOrDefault().GeoLocationLat, CultureInfo.InvariantCulture), Convert.ToDouble(L_loc.FirstOrDefault().locations.FirstOrDefault().GeoLocationLng, CultureInfo.InvariantCulture)), Xamarin.Forms.Maps.Distance.FromKilometers(1500d)
                             )
                         );
                        // The loading popup is removed only after the map and list are in place.
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                        no_internet dt = new no_internet("No Store Found");
                        await Navigation.PushPopupAsync(dt, true);
                    }
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }

                    no_internet dt = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(dt, true);
                }
            }
            catch (Exception ex)
            {
                // The report runs on a background task and is not awaited, so the error popup is
                // not held up by it.
                var _ = Task.Run(() => AnalyticsService.Report(ex));
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);
                }
                no_internet dt = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(dt, true);
            }
        }
        /// <summary>
        /// Great-circle distance by the spherical law of cosines. The arc in degrees is multiplied
        /// by 60 × 1.1515 (about 69.09 per degree) and then scaled by the unit factor. Worked
        /// example: (0,0) to (0,1) gives cos θ ≈ 0.99985, an arc of 1 degree, 69.09 before scaling
        /// and about 111.19 with the default 'M'. Two identical points give acos(1) = 0. Any unit
        /// other than 'M', 'N' or 'L' returns the value unscaled.
        /// </summary>
        public double Distance(double sourceLat, double sourceLog, double destinationLat, double destinationLog, char unit = 'M')
        {
            double rlat1 = Math.PI * sourceLat / 180;
            double rlat2 = Math.PI * destinationLat / 180;
            double theta = sourceLog - destinationLog;
            double rtheta = Math.PI * theta / 180;
            double dist = Math.Sin(rlat1) * Math.Sin(rlat2) + Math.Cos(rlat1) * Math.Cos(rlat2) * Math.Cos(rtheta);
            dist = Math.Acos(dist);
            dist = dist * 180 / Math.PI;
            dist = dist * 60 * 1.1515;
            switch (unit)
            {
                case 'M': dist = dist * 1.609344; break; //Kilometers -> default
                case 'N': dist = dist * 0.8684; break;   //Nautical Miles
                case 'L': break;   //Statue Miles
            }

            return (dist);
        }
        /// <summary>
        /// Returns the device position as an invariant-culture "lat,lng" string, such as
        /// "25.2,55.3", so callers can split on the comma and parse each part. It returns the
        /// literal "error" if location permission is refused, no position comes back, or any
        /// exception is thrown, and callers test for that exact string.
        /// </summary>
        public async Task<string> location()
        {
            try
            {
                var granted = await Utils.CheckPermissions(Plugin.Permissions.Abstractions.Permission.Location);
                if (!granted)
                {
                    return "error";
                }
                var locator = CrossGeolocator.Current;
                locator.DesiredAccuracy = 50;
                // Waits at most 10 seconds for a fix. A timeout or failure here ends in the catch
                // block and therefore in "error".
                var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10), null, false);

                if (position == null) { return "error"; }

                return position.Latitude.ToString(CultureInfo.InvariantCulture) + "," + position.Longitude.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                var _ = Task.Run(() => AnalyticsService.Report(ex));
                return "error";
            }
        }
        /// <summary>
        /// Near-me load: fetches every group, reads the device position, and keeps each store
        /// within 20 km, copying it into a new Location that carries its distance. The map is
        /// created before the try block, so it exists even when the GPS or network branch exits
        /// early.
        /// </summary>
        public async void load_kms()
        {
            LoadingPopupPage pop_up = new LoadingPopupPage(3.0);
            await Navigation.PushPopupAsync(pop_up, true);
            map = new CustomMap { IsShowingUser = true, VerticalOptions = LayoutOptions.FillAndExpand };
            try
            {
                if (CrossConnectivity.Current.IsConnected == true)
                {
                    List<CustomPin> cp = new List<CustomPin>();
                    var result_location = await service.get_location_world();
                    // The fetch above has already finished by this point; if the position comes
                    // back as "error", the fetched data is dropped and a GPS prompt is shown
                    // instead.
                    var loc_result = await location();
                    if (loc_result == "error")
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                        no_internet dt = new no_internet("Please Turn On Your GPS");
                        await Navigation.PushPopupAsync(dt, true);
                        return;
                    }
                    foreach (var item in result_location.GeoLocation)
                    {
                        foreach (var item2 in item.locations)
                        {
                            // Distance is in kilometres because of the 'M' unit, so 20 here means
                            // 20 km. The device string is split and parsed again for every store.
                            if (Distance(Convert.ToDouble(loc_result.ToString().Split(',')[0], CultureInfo.InvariantCulture), Convert.ToDouble(loc_result.ToString().Split(',')[1], CultureInfo.InvariantCulture), Convert.ToDouble(item2.GeoLocationLat, CultureInfo.InvariantCulture), Convert.ToDouble(item2.GeoLocationLng, CultureInfo.InvariantCulture), 'M') <= 20)
                            {
                                Location loc = new Location();
                                loc.address = item2.address;
                                loc.GeoLocationLat = item2.GeoLocationLat;
                                loc.GeoLocationLng = item2.GeoLocationLng;
                                loc.image = item2.image;
                                loc.name = item2.name;
                                loc.openinghour = item2.openinghour;
                                loc.pdfnames = item2.pdfnames;
                                loc.pdfs = item2.pdfs;
                                loc.phone = item2.phone;
                                // kms holds the display text, formatted with "0.##" in the current
                                // culture and followed by a line break and the unit. For example,
                                // 3.14159 becomes "3.14" and 2.5 becomes "2.5".
                                loc.kms = Distance(Convert.ToDouble(loc_result.ToString().Split(',')[0], CultureInfo.InvariantCulture), Convert.ToDouble(loc_result.ToString().Split(',')[1], CultureInfo.InvariantCulture), Convert.ToDouble(item2.GeoLocationLat, CultureInfo.InvariantCulture), Convert.ToDouble(item2.GeoLocationLng, CultureInfo.InvariantCulture), 'M').ToString("0.##") + "\nKM";
                                // kms_int holds the numeric distance, which is used for sorting
                                // here and in searchLocation.
                                loc.kms_int = Distance(Convert.ToDouble(loc_result.ToString().Split(',')[0], CultureInfo.InvariantCulture), Convert.ToDouble(loc_result.ToString().Split(',')[1], CultureInfo.InvariantCulture), Convert.ToDouble(item2.GeoLocationLat, CultureInfo.InvariantCulture), Convert.ToDouble(item2.GeoLocationLng, CultureInfo.InvariantCulture), 'M');
                                CustomPin Custom_pin = new CustomPin()
                                {
                                    Type = PinType.Place,
                                    Position = new Xamarin.Forms.Maps.Position(Convert.ToDouble(item2.GeoLocationLat, CultureInfo.InvariantCulture), Convert.ToDouble(item2.GeoLocationLng, CultureInfo.InvariantCulture)),
                                    Label = item2.name,
                                    Address = item2.address,
                                    Id = "Xamarin",
                                    Url = item2.GeoLocationLat + "," + item2.GeoLocationLng,
                                };
                                Location_dt.Add(loc);
                                cp.Add(Custom_pin);
                                map.Pins.Add(Custom_pin);
                            }
                        }
                    }
                    // When no store lies within 20 km, the map is never added to the page and the
                    // "Please select a Country" popup is shown instead.
                    if (Location_dt.Count() > 0)
                    {
                        map.CustomPins = cp;
                        // ls is ordered by distance, so the store it yields first is the nearest
                        // one.
                        var ls = Location_dt.OrderBy(x => x.kms_int);
                        kms_listview.ItemsSource = Location_dt;
                        map_stack.Children.Add(map);
                        // Centres on the nearest store with a 1 km radius.
                        map.MoveToRegion(
                             MapSpan.FromCenterAndRadius(
                                 new Position(Convert.ToDouble(ls.Take(5).FirstOrDefault().GeoLocationLat, CultureInfo.InvariantCulture), Convert.ToDouble(ls.Take(5).FirstOrDefault().GeoLocationLng, CultureInfo.InvariantCulture)), Xamarin.Forms.Maps.Distance.FromKilometers(1d)
                             )
                         );
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                        no_internet dt = new no_internet("Please select a Country");
                        await Navigation.PushPopupAsync(dt, true);
                    }
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }

                    no_internet dt = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(dt, true);
                }
            }
            catch (Exception ex)
            {
                var _ = Task.Run(() => AnalyticsService.Report(ex));
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);
                }
                no_internet dt = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(dt, true);
            }
        }
        /// <summary>
        /// Removes this page from the navigation stack directly instead of popping it, so it is
        /// removed even when it is not the top page.
        /// </summary>
        private void backbutton_click(object sender, EventArgs e)
        {
            Navigation.RemovePage(this);
        }
        /// <summary>
        /// The icon shows which view a tap switches to. When the icon is "map.png", the tap shows
        /// the map, hides both lists and swaps the icon to "list.png"; otherwise it does the
        /// reverse.
        /// </summary>
        private void map_show_tap(object sender, EventArgs e)
        {
            if ((map_icon.Source as FileImageSource) == "map.png")
            {
                map_icon.Source = "list.png";
                map_stack.IsVisible = true;
                lsit_stack_kms.IsVisible = false;
                lsit_stack.IsVisible = false;
            }
            else
            {
                map_stack.IsVisible = false;
                // The distance list is chosen in near-me mode, or after the near-me refresh has
                // given kms_listview a source, even if the page was opened in group mode.
                if (KMS_ISVIS || kms_listview.ItemsSource != null)
                {
                    lsit_stack_kms.IsVisible = true;
                    lsit_stack.IsVisible = false;
                }
                else
                {
                    lsit_stack.IsVisible = true;
                }
                map_icon.Source = "map.png";
            }
        }
        /// <summary>
        /// Opens the panel holding the Dt1 filter choices.
        /// </summary>
        private void show_filter_list_tap(object sender, EventArgs e)
        {
            filter_stack_list.IsVisible = true;
        }
        /// <summary>
        /// Hides the filter panel and clears the selection, so the same entry can be chosen again
        /// next time.
        /// </summary>
        private void filter_done_tap(object sender, EventArgs e)
        {
            try
            {
                var item = (location_list)ListView.SelectedItem;
                filter_stack_list.IsVisible = false;
                ListView.SelectedItem = null;
            }
            catch (Exception ex)
            {
                var _ = Task.Run(() => AnalyticsService.Report(ex));
            }
        }
        /// <summary>
        /// The row's BindingContext is the Location it displays; it is passed to Location_info
        /// together with two zero values.
        /// </summary>
        private void Item_Tapped(object sender, EventArgs e)
        {
            StackLayout bt = (StackLayout)sender;
            Navigation.PushAsync(new Location_info((SELLEREL.model.api_cls.location_cls_api.Location)((BindableObject)bt).BindingContext, 0d, 0d));
        }
        /// <summary>
        /// Typing and pressing Enter both run the same search, so results update on each keystroke.
        /// </summary>
        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            searchLocation();
        }
        /// <summary>
        /// Keeps the rows whose name or address contains the trimmed search text, ignoring case.
        /// Empty text matches every row because Contains("") is true, so clearing the box brings
        /// back the full list. Location_dt itself is never changed; only the pins and the bound
        /// list are replaced.
        /// </summary>
        private void searchLocation()
        {
            // ls is a deferred query over Location_dt, so it is evaluated again each time it is
            // enumerated, including by the list it is bound to.
            var ls = Location_dt.Where(x => x.name.Contains(search_ent.Text.Trim(), StringComparison.InvariantCultureIgnoreCase) || x.address.Contains(search_ent.Text.Trim(), StringComparison.InvariantCultureIgnoreCase));
            if (ls.Any())
            {
                NotFoundPanel.IsVisible = false;
                MainPanel.IsVisible = true;
                // The distance list gets its results sorted nearest first; the group list keeps
                // the order from Location_dt.
                if (KMS_ISVIS || kms_listview.ItemsSource != null)
                {
                    var ss = ls.OrderBy(x => x.kms_int);
                    // Pins are rebuilt from scratch so that the map shows only the matching
                    // stores.
                    map.Pins.Clear();
                    foreach (var item4 in ss)
                    {
                        var pin = new CustomPin
                        {
                            Type = PinType.Place,
                            Position = new Xamarin.Forms.Maps.Position(Convert.ToDouble(item4.GeoLocationLat, CultureInfo.InvariantCulture), Convert.ToDouble(item4.GeoLocationLng, CultureInfo.InvariantCulture)),
                            Label = item4.name,
                            Address = item4.address,
                            Id = item4.GeoLocationLat + "," + item4.GeoLocationLng,
                            Url = "https://stores.example/",
                        };
                        map.Pins.Add(pin);
                    }
                    // Clearing ItemsSource first makes the ListView rebind even though the new
                    // source is of the same query type.
                    kms_listview.ItemsSource = null;
                    kms_listview.ItemsSource = ss;
                }
                else
                {
                    map.Pins.Clear();
                    foreach (var item4 in ls)
                    {
                        var pin = new CustomPin
                        {
                            Type = PinType.Place,
                            Position = new Xamarin.Forms.Maps.Position(Convert.ToDouble(item4.GeoLocationLat, CultureInfo.InvariantCulture), Convert.ToDouble(item4.GeoLocationLng, CultureInfo.InvariantCulture)),
                            Label = item4.name,
                            Address = item4.address,
                            Id = item4.GeoLocationLat + "," + item4.GeoLocationLng,
                            Url = "https://stores.example/",
                        };
                        map.Pins.Add(pin);
                    }
                    loc_listview.ItemsSource = null;
                    loc_listview.ItemsSource = ls;
                }

            }
            else
            {
                // The not-found panel takes the place of the main panel. For the text "abc" the
                // label reads "0 locations(s) matching 'abc'"; the label is blank when the box is
                // empty.
                NotFoundPanel.IsVisible = true;
                MainPanel.IsVisible = false;
                if (search_ent.Text != "")
                {
                    error_lbl.Text = "0 locations(s) matching '" + search_ent.Text.ToString() + "'";
                }
                else
                {
                    error_lbl.Text = "";
                }
            }
        }
        /// <summary>
        /// Hides the group list before the near-me refresh fills the distance list.
        /// </summary>
        private async void focus_my_location(object sender, EventArgs e)
        {
            lsit_stack.IsVisible = false;
            foucus_location_and_find_near_shop();
        }
        /// <summary>
        /// Refills the page with stores within 3 km of the device. It clears Location_dt and both
        /// list sources first, moves the existing map to the device position and then fetches every
        /// group. It relies on a map already created by one of the load methods.
        /// </summary>
        public async void foucus_location_and_find_near_shop()
        {
            Location_dt.Clear();
            kms_listview.ItemsSource = null;
            loc_listview.ItemsSource = null;
            LoadingPopupPage pop_up = new LoadingPopupPage(3.0);
            await Navigation.PushPopupAsync(pop_up, true);
            try
            {
                if (CrossConnectivity.Current.IsConnected == true)
                {
                    var loc_result = await location();
                    if (loc_result == "error")
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                        no_internet dt = new no_internet("Please Turn On Your GPS");
                        await Navigation.PushPopupAsync(dt, true);
                        return;
                    }
                    // Centres on the device, with a 1 km radius, before the store list is fetched.
                    map.MoveToRegion(
                        MapSpan.FromCenterAndRadius(
                            new Position(Convert.ToDouble(loc_result.Split(',')[0], CultureInfo.InvariantCulture), Convert.ToDouble(loc_result.Split(',')[1], CultureInfo.InvariantCulture)), Xamarin.Forms.Maps.Distance.FromKilometers(1d)
                        )
                    );
                    var result_location = await service.get_location_world();
                    foreach (var item in result_location.GeoLocation)
                    {
                        foreach (var item2 in item.locations)
                        {
                            // Uses a 3 km cutoff, tighter than the 20 km used by load_kms.
                            // Matching stores are added to the list only; no pins are added in
                            // this method.
                            if (Distance(Convert.ToDouble(loc_result.ToString().Split(',')[0], CultureInfo.InvariantCulture), Convert.ToDouble(loc_result.ToString().Split(',')[1], CultureInfo.InvariantCulture), Convert.ToDouble(item2.GeoLocationLat, CultureInfo.InvariantCulture), Convert.ToDouble(item2.GeoLocationLng, CultureInfo.InvariantCulture), 'M') <= 3)
                            {
                                Location loc = new Location();
                                loc.address = item2.address;
                                loc.GeoLocationLat = item2.GeoLocationLat;
                                loc.GeoLocationLng = item2.GeoLocationLng;
                                loc.image = item2.image;
                                loc.name = item2.name;
                                loc.openinghour = item2.openinghour;
                                loc.pdfnames = item2.pdfnames;
                                loc.pdfs = item2.pdfs;
                                loc.phone = item2.phone;
                                loc.kms = Distance(Convert.ToDouble(loc_result.ToString().Split(',')[0], CultureInfo.InvariantCulture), Convert.ToDouble(loc_result.ToString().Split(',')[1], CultureInfo.InvariantCulture), Convert.ToDouble(item2.GeoLocationLat, CultureInfo.InvariantCulture), Convert.ToDouble(item2.GeoLocationLng, CultureInfo.InvariantCulture), 'M').ToString("0.##") + "\nKM";
                                loc.kms_int = Distance(Convert.ToDouble(loc_result.ToString().Split(',')[0], CultureInfo.InvariantCulture), Convert.ToDouble(loc_result.ToString().Split(',')[1], CultureInfo.InvariantCulture), Convert.ToDouble(item2.GeoLocationLat, CultureInfo.InvariantCulture), Convert.ToDouble(item2.GeoLocationLng, CultureInfo.InvariantCulture), 'M');
                                Location_dt.Add(loc);
                            }
                        }
                    }
                    if (Location_dt.Count() > 0)
                    {
                        var ls = Location_dt.OrderBy(x => x.kms_int);
                        // The list is bound to a query sorted by distance, nearest first.
                        kms_listview.ItemsSource = ls.Where(x => x.kms_int <= 3);
                        // The distance list is shown only when the icon is "map.png", meaning the
                        // list view is active; while the map is showing, the list stays hidden.
                        if (((map_icon.Source as FileImageSource) != "map.png"))
                        {
                            lsit_stack_kms.IsVisible = false;
                        }
                        else
                        {
                            lsit_stack_kms.IsVisible = true;
                        }

                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync(true);
                        }
                        // This popup appears when no store lies within 3 km; the page keeps the
                        // lists that were cleared at the start of the call.
                        no_internet dt = new no_internet("Please select a Country");
                        await Navigation.PushPopupAsync(dt, true);
                    }
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }

                    no_internet dt = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(dt, true);
                }
            }
            catch (Exception ex)
            {
                var _ = Task.Run(() => AnalyticsService.Report(ex));
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);
                }
                no_internet dt = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(dt, true);
            }
        }

        /// <summary>
        /// Tapping the search area moves focus into the search entry.
        /// </summary>
        private void search_entry_tab(object sender, EventArgs e)
        {
            search_ent.Focus();
        }

        private void Enter_search_Completed(object sender, EventArgs e)
        {
            searchLocation();
        }
    }
}
