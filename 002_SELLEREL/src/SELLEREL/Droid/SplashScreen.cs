/*
 * Launcher activity shown with the splash theme. It starts MainActivity as soon as it is created,
 * and NoHistory keeps it off the back stack.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace SELLEREL.Droid
{
    //theme changed: splash screen - it will use the splash screen theme from styles.xml
    [Activity(Label = "BELVEVO Tea", Icon = "@drawable/belvevo_logo", Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class SplashScreen : Activity
    {       
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
   
            var mainActivity = new Intent(this, typeof(MainActivity));
            StartActivity(mainActivity);
            // Finishing here means Back from MainActivity leaves the app instead of returning to
            // the splash.
            Finish();
        }
    }
}
