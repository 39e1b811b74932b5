/*
 * Android activity that locks orientation by device class, initialises Xamarin.Forms with its
 * popup, maps, image-loading and calendar libraries, tunes the image cache and then loads the
 * shared App. Permission results are handed to the Permissions plugin.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Plugin.Permissions;
using Rg.Plugins.Popup;
using SharpRaven;
using SharpRaven.Data;
using Xamarin.Forms;


namespace SELLEREL.Droid
{
    /// <summary>
    /// Screen size and orientation changes are declared as handled, so Android does not recreate
    /// the activity on rotation.
    /// </summary>
    [Activity(Label = "BELVEVO Tea Store", Icon = "@drawable/icon", Theme = "@style/MainTheme", MainLauncher = false, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            bool isTablet = Resources.GetBoolean(Resource.Boolean.isTablet);

            // Tablets use sensor landscape and turn between both landscape sides; phones stay in
            // portrait.
            RequestedOrientation = isTablet ? Android.Content.PM.ScreenOrientation.SensorLandscape : Android.Content.PM.ScreenOrientation.Portrait;

            // Both layouts must be set before base.OnCreate, which reads them.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            Popup.Init(this, bundle);
            Xamarin.FormsMaps.Init(this, bundle);
           

 
            Xamarin.Forms.Forms.Init(this, bundle);
            FFImageLoading.Forms.Droid.CachedImageRenderer.Init(true);
            XamForms.Controls.Calendar.Init();

            var settings = FFImageLoading.Config.Configuration.Default;
            // TimeSpan(days, hours, minutes, seconds) gives 120 days and 10:10:10.
            settings.DiskCacheDuration = new TimeSpan(120, 10, 10, 10);
            // 512000 × 1512 = 774,144,000, which is within int range.
            settings.MaxDiskCacheSize = 512000 * 1512;
            FFImageLoading.Config.Configuration.Default.ClearMemoryCachePercentage = 80;
            FFImageLoading.Config.Configuration.Default.ClearMemoryCacheOnOutOfMemory = true;



            FFImageLoading.ImageService.Instance.Initialize(settings);

            LoadApplication(new App());
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
[GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {

            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
