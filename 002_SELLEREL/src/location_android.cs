/*
 * Checks whether the network location provider is enabled and, if it is not, opens the system
 * location settings screen; the result is returned as the string "error" or "success".
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using SELLEREL;
using SELLEREL.Droid;
using Android.App;
using Android.Content;
using Android.Locations;

public class location_android : SELLEREL.ILocation_enable
{
  public async Task<string> loc()
    {

        MainActivity main = Xamarin.Forms.Forms.Context as MainActivity;
        Intent gpsOptionsIntent = new Intent();
        try
        {
            LocationManager locationManager = (LocationManager)Android.App.Application.Context.GetSystemService(Context.LocationService);


            // Only the network provider is checked, not GPS.
            bool gpsStatus = locationManager.IsProviderEnabled(LocationManager.NetworkProvider);
            if (gpsStatus == false)
            {
                main.StartActivity(new Intent(Android.Provider.Settings.ActionLocationSourceSettings));
                return "error";
            }
            else
            {
                return "success";
            }
        }
        catch (Exception exp)
        {
            // The exception is sent to analytics on a background task that is not awaited, so
            // "error" returns without waiting for the report.
            Task.Run(() => AnalyticsService.Report(exp, "loc", 56, "C:\\00_Projects\\BELVEVO Mobile Project\\SELLEREL\\SELLEREL.Android\\MainActivity.cs"));
            string z = exp.ToString();
            return "error";


        }

    }
}
