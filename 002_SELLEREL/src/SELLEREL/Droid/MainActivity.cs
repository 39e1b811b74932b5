/*
 * Hosts the Xamarin.Forms app on Android: OnCreate sets the theme and layout resources, removes
 * the status bar spacing, sets up the plugins and records the screen size in dp, and only then
 * calls base.OnCreate, Forms.Init and LoadApplication. Back presses and permission results are
 * routed to the popup and permissions plugins.
 */
using Android.Content;
using Android.App;
using Android.OS;
using Android.Content.PM;
using Android.Runtime;
using Plugin.Permissions;
using SELLEREL.Droid;
using Xamarin.Forms;
using static Xamarin.Forms.Forms;
using SELLEREL;
using Android.Support.V4.App;
using TaskStackBuilder = Android.Support.V4.App.TaskStackBuilder;
using Google.Apis.Android;

namespace SELLEREL.Droid
{
    [Activity(Label = "BELVEVO Tea", Icon = "@drawable/ic_launcher", MainLauncher = false, Theme = "@style/Theme.Splash", ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
  
   

    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// The popup plugin calls the lambda, and so the default back behaviour, only when no open
        /// popup handles the press.
        /// </summary>
        public async override void OnBackPressed()
        {

            Rg.Plugins.Popup.Popup.SendBackPressed(() =>
            {
                base.OnBackPressed();
            });
        }
    

        protected override void OnCreate(Bundle bundle)
        {
            SetTheme(Resource.Style.MainTheme);
            // These layout resources have to be set before base.OnCreate, which reads them when it
            // builds the activity.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            Window.AddFlags(Android.Views.WindowManagerFlags.Fullscreen | Android.Views.WindowManagerFlags.TurnScreenOn);
            
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                // Zeroes the base class's private status bar height through reflection so Forms
                // adds no top padding, matching the Fullscreen flag; if neither field name exists,
                // nothing changes.
                var fieldInfo =
                  typeof(Xamarin.Forms.Platform.Android.FormsAppCompatActivity).GetField("statusBarHeight",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (fieldInfo == null)
                {
                    //app-compat might have changed to use a new variable name! 
                    fieldInfo = typeof(Xamarin.Forms.Platform.Android.FormsAppCompatActivity).GetField("_statusBarHeight",
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                }
                if (fieldInfo != null)
                {
                    fieldInfo.SetValue(this, 0);
                }
            }

            Xamarin.FormsMaps.Init(this, bundle);
           

            Android.OS.StrictMode.VmPolicy.Builder builder = new Android.OS.StrictMode.VmPolicy.Builder();
            Android.OS.StrictMode.SetVmPolicy(builder.Build());

            FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true);
            Rg.Plugins.Popup.Popup.Init(this, bundle);

           
            // Xamarin.Forms stuff 
            LabelHtml.Forms.Plugin.Droid.HtmlLabelRenderer.Initialize();

            // Converts pixels to density-independent units and truncates the result, so 1920 px at
            // density 3.0 gives 640.
            App.ScreenHeight = (int)(Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density);
            App.ScreenWidth = (int)(Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density);


            // Certificates are accepted only when validation reports no SSL policy errors.
            System.Net.ServicePointManager.ServerCertificateValidationCallback +=
      (o, cert, chain, errors) => errors == System.Net.Security.SslPolicyErrors.None;

            base.OnCreate(bundle);

            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = this;
            Forms.Init(this, bundle);
            LoadApplication(new App());

           

        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
