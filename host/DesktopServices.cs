// Desktop equivalents of the Android head's DependencyService implementations (002_SELLEREL/src/SELLEREL/Droid):
// what a phone would show or do is printed instead.
using System;
using System.Collections.Generic;
using System.Linq;
using SELLEREL.CustomRender;
using SELLEREL.interface_dependancy;
using Platform;
using Xamarin.Forms;

namespace SELLEREL.Host
{
    /// <summary>As PackageNameDroid: the installed app's id, here the app assembly's name.</summary>
    public class PackageNameDesktop : IPackageName
    {
        public string PackageName => typeof(App).Assembly.GetName().Name;
    }

    /// <summary>As BaseUriProvider: the folder the payment page's relative links resolve against.</summary>
    public class BaseUrlDesktop : IBaseUrl
    {
        public string Get() => new Uri(AppContext.BaseDirectory).AbsoluteUri;
    }

    /// <summary>As IShareService: the share sheet gets the text and the picture.</summary>
    public class ShareDesktop : IShare
    {
        public void Share_local(string subject, string message, ImageSource image)
        {
            var picture = image is FileImageSource file ? file.File : image is UriImageSource uri ? uri.Uri.ToString() : null;
            Phone.Print("share: " + subject + message + (picture == null ? "" : " [" + picture + "]"));
        }
    }

    /// <summary>As FirebaseAnalyticsServiceDroid: each event is logged.</summary>
    public class FirebaseAnalyticsDesktop : IFirebaseAnalyticsService
    {
        public void LogEvent(string eventId) => LogEvent(eventId, null);

        public void LogEvent(string eventId, string paramName, string value)
            => LogEvent(eventId, new Dictionary<string, string> { { paramName, value } });

        public void LogEvent(string eventId, IDictionary<string, string> parameters)
        {
            var values = parameters == null ? "" : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
            Console.Error.WriteLine("analytics: " + eventId + values);
        }

        public void SetUserId(string userId) => Console.Error.WriteLine("analytics user: " + userId);
    }
}
