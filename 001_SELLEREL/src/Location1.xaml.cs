/*
 * Shows a list of countries that have locations, loaded from an API, and opens a location
 * sub-category page either for the chosen country or for nearby places. The constructor starts the
 * permission request and the list load together, because neither call is awaited. Tapping a row
 * Grid highlights it and makes its bound item the list selection. The done tap copies that item's
 * group name into country_lbl and hides the list, and the map taps pass that label text on.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Plugin.Connectivity;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using static SELLEREL.model.api_cls.location_cls_api;
using SELLEREL.Service;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Location1 : ContentPage
    {
        public ObservableCollection<GeoLocation> dt_country { get; set; }
        private IAPIService service { get; }
        /// <summary>
        /// Grid that was highlighted last, so the next tap can clear it; it starts as a detached
        /// Grid, so the first reset has no visible effect.
        /// </summary>
        Grid old_country_stack = new Grid();

        public Location1()
        {
            InitializeComponent();
            service = new APIService();
            dt_country = new ObservableCollection<GeoLocation>();
            // Not awaited, so the permission prompt and the country load below run at the same
            // time.
            LocAsync1();
            Location_Appearing();
        }

        private async void Location_Appearing()
        {
            dt_country.Clear();
            // Detaches the list before reloading so it does not show a half-filled collection.
            ListView.ItemsSource = null;
            LoadingPopupPage loading = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(loading, true);
            try
            {
                string connect = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                if (connect == "Connected")
                {
                    var x = await service.get_location_world();
                    foreach (var i in x.GeoLocation)
                    {
                        // Countries whose locations list is empty are left out of the picker.
                        if (i.locations.Count != 0)
                        {
                            dt_country.Add(i);
                        }
                    }
                    ListView.ItemsSource = dt_country;
                    // Closes the loading popup only if a popup is still open, so the pop call is
                    // not made on an empty stack.
                    if (PopupNavigation.Instance.PopupStack.Any() == true)
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Any() == true)
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }
                    var no_ = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(no_, true);
                }
            }
            catch (Exception ex)
            {
                // Reporting runs on a background task and is not awaited, so the error popup below
                // is not held up.
                Task.Run(() => AnalyticsService.Report(ex));
                if (PopupNavigation.Instance.PopupStack.Any() == true)
                {
                    await Navigation.PopAllPopupAsync(true);
                }
                var no_ = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(no_, true);
            }
        }

        private void country_ListView_ItemSelected (object sender, EventArgs e)
        {
            old_country_stack.BackgroundColor = Color.Transparent;

            // The sender must be a row Grid; any other sender makes the cast throw.
            var stack_ = (Grid)sender;
            stack_.BackgroundColor = Color.FromHex("#E3D6D0");

            old_country_stack = stack_;
            // Sets the selection by hand from the row's binding context; country_done_tap later
            // reads that selection.
            ListView.SelectedItem = stack_.BindingContext;
        }

        void backbutton_click(object sender, EventArgs e)
        {
            Navigation.RemovePage(this);
        }

        protected override bool OnBackButtonPressed()
        {
            Navigation.RemovePage(this);
            // Returning true tells the platform the back press is handled after this page has been
            // removed.
            return true;
        }

        void country_done_tap(object sender, EventArgs e)
        {
            try
            {
                // If nothing has been selected, the cast gives null and reading its name throws;
                // the catch reports it and the list stays open.
                var data_selected = (GeoLocation)ListView.SelectedItem;
                country_lbl.Text = data_selected.locationGroupName;
                country_list.IsVisible = false;
                ListView.SelectedItem = null;
            }
            catch(Exception ex)
            {
                Task.Run(() => AnalyticsService.Report(ex));
            }
        }

        void show_country_list_tap(object sender, EventArgs e)
        {
            country_list.IsVisible = true;
        }

        void map_page_tap(object sender, EventArgs e)
        {
            // Navigation only happens when the label text is not that fixed string.
            if (country_lbl.Text != "FIND BELVEVO TEA IN")
            {
                Navigation.PushAsync(new Location_sub_category(false, country_lbl.Text));
            }
        }

        void map_page_nearby_me_tap(object sender, EventArgs e)
        {
            // Passes true with the label text whether or not a country has been chosen.
            Navigation.PushAsync(new Location_sub_category(true, country_lbl.Text));
        }

        public async Task LocAsync1()
        {
            try
            {
                var status1 = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);

                // Asks for location permission only when it is not already granted.
                if (status1 != PermissionStatus.Granted)
                {
                    await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location);

                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);

                    status1 = results[Permission.Location];
                }
            }
            catch (Exception ex)
            {
                Task.Run(() => AnalyticsService.Report(ex));
            }
        }

        void background_Tapped(object sender, EventArgs e)
        {
            country_list.IsVisible = false;
        }
    }
}
