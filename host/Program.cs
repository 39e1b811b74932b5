// The start on this machine: what the Android head (MainActivity) does on a phone, then the text screen.
using System;
using System.IO;
using Platform;
using SELLEREL.CustomRender;
using SELLEREL.interface_dependancy;
using Xamarin.Forms;
using XamarinForms.SQLite.Droid.SQLite;
using XamarinForms.SQLite.SQLite;

namespace SELLEREL.Host
{
    public static class Program
    {
        /// <summary>
        /// Points the app at the shop server, initialises the phone stand-in, registers the platform services
        /// and starts the app, as MainActivity.OnCreate does. Tests call this too.
        /// </summary>
        public static App Setup(string api, string dataFolder)
        {
            App.Api = api.EndsWith("/") ? api : api + "/";
            App.Portal = App.Api.TrimEnd('/');

            // The app keeps its SQLite file and its written pages in the documents folder, preferences beside it.
            Environment.SetEnvironmentVariable("SELLEREL_DATA", dataFolder);
            Environment.SetEnvironmentVariable("HOME", dataFolder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dataFolder);
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify));
            Phone.DataFolder = dataFolder;
            Phone.Init();
            App.ScreenWidth = 411;
            App.ScreenHeight = 731;

            DependencyService.Register<ISQLite, SQLite_Android>();
            DependencyService.Register<IPackageName, PackageNameDesktop>();
            DependencyService.Register<IBaseUrl, BaseUrlDesktop>();
            DependencyService.Register<IShare, ShareDesktop>();
            DependencyService.Register<IFirebaseAnalyticsService, FirebaseAnalyticsDesktop>();
            // The video renderer's part: the screen shows the player's source and whether it plays.
            TextScreen.RegisterPrinter<FormsVideoLibrary.VideoPlayer>(v => "video: " + ((v.Source as FormsVideoLibrary.UriVideoSource)?.Uri
                ?? (v.Source as FormsVideoLibrary.ResourceVideoSource)?.Path ?? "-") + (v.Status == FormsVideoLibrary.VideoStatus.Playing ? " playing" : " not playing"));

            return Phone.Loop.Invoke(() =>
            {
                var app = new App();
                app.SendStart();
                return app;
            });
        }

        public static void Main()
        {
            var api = Environment.GetEnvironmentVariable("SELLEREL_API");
            var data = Environment.GetEnvironmentVariable("SELLEREL_DATA");
            Setup(string.IsNullOrEmpty(api) ? "http://127.0.0.1:5080/" : api,
                string.IsNullOrEmpty(data) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SELLEREL") : data);
            new TextScreen().RunConsole(Console.In, Console.Out);
        }
    }
}
