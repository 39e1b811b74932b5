/*
 * Android implementation of the shared analytics interface, registered with the DependencyService,
 * that forwards events and the user id to Firebase Analytics. Both shorter LogEvent overloads lead
 * into the dictionary version, which copies the string pairs into a Bundle. Each call gets the
 * Firebase instance from the current activity's application context.
 */
using System;

using Xamarin.Forms;
using SELLEREL.interface_dependancy;
using SELLEREL.Droid.cust_render;

using Android.OS;

using System.Collections.Generic;
using Firebase.Analytics;
using Plugin.CurrentActivity;

[assembly: Dependency(typeof(FirebaseAnalyticsServiceDroid))]
namespace SELLEREL.Droid.cust_render
{
    class FirebaseAnalyticsServiceDroid : IFirebaseAnalyticsService
    {
        public void LogEvent(string eventId)
        {
            LogEvent(eventId, null);
        }

        public void LogEvent(string eventId, string paramName, string value)
        {
            // A single pair such as ("screen", "home") becomes a one-entry dictionary; a null
            // paramName makes the dictionary initializer throw.
            LogEvent(eventId, new Dictionary<string, string> { { paramName, value } });
        }

        public void SetUserId(string userId)
        {

            var firebaseAnalytics = Firebase.Analytics.FirebaseAnalytics.GetInstance(CrossCurrentActivity.Current.AppContext);

            firebaseAnalytics.SetUserId(userId);
        }

        public void LogEvent(string eventId, IDictionary<string, string> parameters)
        {
            var firebaseAnalytics = Firebase.Analytics.FirebaseAnalytics.GetInstance(CrossCurrentActivity.Current.AppContext);
            // With no parameters, the event is logged with a null Bundle rather than an empty one.
            if (parameters == null)
            {
                firebaseAnalytics.LogEvent(eventId, null);
                return;
            }

            Bundle bundle = new Bundle();
            foreach (var param in parameters)
            {
                bundle.PutString(param.Key, param.Value);
            }
            firebaseAnalytics.LogEvent(eventId, bundle);
        }
    }
}
