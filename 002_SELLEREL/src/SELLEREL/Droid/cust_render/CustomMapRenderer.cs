/*
 * Draws the shared CustomMap with Google Maps on Android, chooses marker icons, and builds the
 * info window shown when a pin is tapped. OnElementChanged stores the map's custom pins and
 * requests the native map. OnMapReady then hooks the info-window click handler and registers this
 * class as the info-window adapter, so Google Maps calls GetInfoWindow and GetInfoContents for
 * each marker. Clicking an info window pushes a location page for that marker's coordinates. Most
 * methods catch exceptions and pass them to AnalyticsService.Report on a background task rather
 * than letting them reach the map.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Util;
using Android.Widget;
using SELLEREL.CustomRender;
using SELLEREL.Droid.cust_render;
using SELLEREL.model.api_cls.location_cls_api;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer (typeof (CustomMap), typeof (CustomMapRenderer))]

namespace SELLEREL.Droid.cust_render
{
    public class CustomMapRenderer : MapRenderer, GoogleMap.IInfoWindowAdapter
    {
        GoogleMap _map;

        public CustomMapRenderer (Context context) : base (context)
        {
        }

        /// <summary>
        /// Taken from the current CustomMap each time a new element is attached.
        /// </summary>
        List<CustomPin> customPins;

        protected override void OnElementChanged (Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Maps.Map> e)
        {
            try
            {
                base.OnElementChanged(e);

                if (e.OldElement != null) {
                    // This instance may be re-used for a new Xamarin.Forms.View - unhook unnecessary native events  
                    NativeMap.InfoWindowClick -= NativeMap_InfoWindowClick;
                }

                if (e.NewElement != null) {

                    var formsMap = (CustomMap)e.NewElement;
                    customPins = formsMap.CustomPins;

                    // for every native map instance, set the callback to let us know when Google Maps is loaded 
                    Control.GetMapAsync(this);
                }
            }
            catch (Exception ex) 
            {
                // Reporting runs on a thread-pool task so the UI thread is not held up. The
                // exception goes no further, and the map stays in whatever state it had reached.
                Task task = Task.Run(() => AnalyticsService.Report(ex));
                String stacktrace = ex.ToString();
            }
           
        }

        protected override void OnMapReady (GoogleMap map)
        {
            try
            {
                base.OnMapReady(map);

                // add a handler for when an info window on the native map is clicked 
                // necessary to track manually
                // as Xamarin.Forms does not natively support any map area click events
                NativeMap.InfoWindowClick += NativeMap_InfoWindowClick;
                // Registering the adapter here, after the native map exists, sends every info
                // window through GetInfoWindow and GetInfoContents.
                NativeMap.SetInfoWindowAdapter(this);


            }
            catch (Exception ex)
            {
                Task task = Task.Run(() => AnalyticsService.Report(ex));
                String stacktrace = ex.ToString();
            }

        }

        /// <summary>
        /// This is async void because it is an event handler, so failures have to be caught here;
        /// nothing awaits it.
        /// </summary>
        async void NativeMap_InfoWindowClick (object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
            try
            {
                Android.Gms.Maps.Model.LatLng currentlatlng = e.Marker.Position;
                // Location_info receives null plus the tapped marker's latitude and longitude, so
                // position is the only data carried to the new page.
                await Application.Current.MainPage.Navigation.PushAsync(new Location_info(null, currentlatlng.Latitude, currentlatlng.Longitude));
            }
            catch (Exception ex)
            {
                Task task = Task.Run(() => AnalyticsService.Report(ex));
                String stacktrace = ex.ToString();
            }
           
        }

        /// <summary>
        /// Builds the native marker for each Forms pin by copying its position, label and address.
        /// The icon depends on the address text: an address containing "Hong Kong" gets iconmap_hk,
        /// and any other address gets iconmap_mo.
        /// </summary>
        protected override MarkerOptions CreateMarker(Pin pin)
        {
            // add a detail section
            MarkerOptions marker = new MarkerOptions();

            try
            {
                marker.SetPosition(new LatLng(pin.Position.Latitude, pin.Position.Longitude));
                marker.SetTitle(pin.Label);
                marker.SetSnippet(pin.Address);

                // A null Address throws here. The catch then returns the marker with position,
                // title and snippet already set but no custom icon, so Google Maps shows its
                // default icon.
                if (pin.Address.Contains("Hong Kong"))
                {
                    marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.iconmap_hk));
                }
                else
                {
                    marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.iconmap_mo));
                }
                return marker;
            }
            catch(Exception ex)
            {
                Task task = Task.Run(() => AnalyticsService.Report(ex));
                String stacktrace = ex.ToString();
                return marker;
            }
            
        }

        #region Custom info window

        /// <summary>
        /// Fills the Location_Mapper layout for a marker: the title and snippet go into the two
        /// text views, and the image uses the same Hong Kong test as CreateMarker. It returns null
        /// when no layout inflater is available or an exception occurs.
        /// </summary>
        public Android.Views.View GetInfoContents (Marker marker)
        {
            try
            {
                
                var inflater = Android.App.Application.Context.GetSystemService(Context.LayoutInflaterService) as Android.Views.LayoutInflater;
                if (inflater != null)
                {

                    Android.Views.View view;

                    var customPin = marker;

                    if (customPin == null)
                    {
                        throw new Exception("Custom pin not found");
                    }

                    view = inflater.Inflate(Resource.Layout.Location_Mapper, null);

                    var infoTitle = view.FindViewById<TextView>(Resource.Id.InfoWindowTitle);
                    var infoSubtitle = view.FindViewById<TextView>(Resource.Id.InfoWindowAddress);

                    // The snippet is null-checked here, so a marker without a snippet gets the
                    // iconmap_mo image.
                    if (marker.Snippet != null && marker.Snippet.Contains("Hong Kong"))
                    {
                        view.FindViewById<ImageView>(Resource.Id.ImageOne).SetImageResource(Resource.Drawable.iconmap_hk);
                    }
                    else
                    {
                        view.FindViewById<ImageView>(Resource.Id.ImageOne).SetImageResource(Resource.Drawable.iconmap_mo);
                    }


                    if (infoTitle != null)
                    {
                        infoTitle.Text = marker.Title;
                    }
                    if (infoSubtitle != null)
                    {
                        infoSubtitle.Text = marker.Snippet;
                    }

                    return view;
                }
                return null;
            }
            catch (Exception ex)
            {
                Task task = Task.Run(() => AnalyticsService.Report(ex));
                String stacktrace = ex.ToString();
                return null;
            }
            
        }

        /// <summary>
        /// Returning null tells Google Maps to keep its default window frame and ask
        /// GetInfoContents for the inner view.
        /// </summary>
        public Android.Views.View GetInfoWindow(Marker marker)
        {
            return null;
        }

        #endregion
    }
}
