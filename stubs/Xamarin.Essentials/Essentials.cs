// Stand-in for the device API layer of Xamarin.Essentials: the served package's .NET build throws off a device.
// Preferences persist to a file in the app's data folder (SELLEREL_DATA), the version is the app assembly's,
// and the launcher prints the address a phone would open.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object gate = new object();

        static string FilePath
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("SELLEREL_DATA");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SELLEREL");
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, "preferences.json");
            }
        }

        static Dictionary<string, string> Load()
        {
            var path = FilePath;
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        public static string Get(string key, string defaultValue)
        {
            lock (gate)
                return Load().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void Set(string key, string value)
        {
            lock (gate)
            {
                var all = Load();
                if (value == null)
                    all.Remove(key);
                else
                    all[key] = value;
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(all));
            }
        }
    }

    public static class VersionTracking
    {
        static Version AppVersion
            => (Xamarin.Forms.Application.Current?.GetType().Assembly ?? System.Reflection.Assembly.GetEntryAssembly()).GetName().Version;

        /// <summary>Major.minor.build, as a phone's version name.</summary>
        public static string CurrentVersion => AppVersion.ToString(3);

        /// <summary>The revision, as a phone's version code.</summary>
        public static string CurrentBuild => AppVersion.Revision.ToString();
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            // As on a phone, the platform opens it (Forms' OpenUriAction: the text screen prints "open: <uri>").
            Xamarin.Forms.Device.OpenUri(uri);
            return Task.CompletedTask;
        }
    }
}
