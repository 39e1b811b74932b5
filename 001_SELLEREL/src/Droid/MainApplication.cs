/*
 * Android application class that registers an AppDomain unhandled-exception handler at start-up.
 * The handler turns the exception into a message and sends it to Sentry through SharpRaven, tagged
 * "Live_android". It then appends a record with the time, the exception and device build details
 * to a log file in the app's personal folder. Finally it writes the message to debug output.
 */
using System;

using Android.App;
using Android.Runtime;

namespace SELLEREL.Droid
{
    //You can specify additional application information in this attribute
    [Application]
    public class MainApplication : Application
    {
        /// <summary>
        /// Constructor the Android runtime uses to wrap the native object; it only passes the
        /// handle and ownership on to the base class.
        /// </summary>
        public MainApplication(IntPtr handle, JniHandleOwnership transer)
          :base(handle, transer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            AppDomain.CurrentDomain.UnhandledException += AndroidEnvironment_UnhandledExceptionRaiser;

        }

        private void AndroidEnvironment_UnhandledExceptionRaiser(object sender, UnhandledExceptionEventArgs e)
        {

            string msg;
            if (e.ExceptionObject is Exception)
            {
                // An Exception gives its message plus stack trace; any other thrown object falls
                // back to ToString.
                msg = ((Exception)e.ExceptionObject).Message.ToString() + "\n" + ((Exception)e.ExceptionObject).StackTrace;
            }
            else
            {
                msg = e.ExceptionObject.ToString();
            }

            SharpRaven.Data.SentryEvent sentryEvent = new SharpRaven.Data.SentryEvent(e.ExceptionObject as Exception);

            sentryEvent.Message = msg;
            sentryEvent.Environment = "Live_android";
            var ravenClient = new SharpRaven.RavenClient("https://SENTRY_KEY@sentry.io/SENTRY_PROJECT_ID");
            ravenClient.Capture(sentryEvent);

            var filecontext1 = global::Android.App.Application.Context;

            var manufacturer1 = global::Android.OS.Build.Manufacturer;
            var model1 = global::Android.OS.Build.Model;
            var version1 = global::Android.OS.Build.VERSION.Sdk;

            var datetime1 = DateTime.Now;
            var welcomeText1 = filecontext1.GetString(Resource.String.welcome_Text);

            var ex1 = e.ExceptionObject as Exception;

            var wwwPath1 = Environment.GetFolderPath(Environment.SpecialFolder.Personal); //Android
            // The file name is the welcome_Text string resource plus "_Log.txt"; AppendAllText
            // creates the file on first use and appends after that.
            var filePath1 = System.IO.Path.Combine(wwwPath1, welcomeText1 + "_Log.txt");

            string notes1 = welcomeText1 + "" + datetime1 + "" + ex1.Message.ToString() + "" + ex1.StackTrace.ToString() + "" + manufacturer1 + "  " + model1 + "" + version1;
            System.IO.File.AppendAllText(filePath1, notes1);

            System.Diagnostics.Debug.WriteLine(msg);
            return;
        }
    }
}
