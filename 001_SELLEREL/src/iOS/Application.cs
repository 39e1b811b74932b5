/*
 * iOS process entry point: it subscribes an AppDomain unhandled-exception handler, then starts
 * UIKit with AppDelegate as the delegate class. The handler builds a message from the exception,
 * reports it to Sentry through SharpRaven tagged "Live_Ios", and writes it to debug output.
 */
using System;
using System.Linq;

using Foundation;
using UIKit;

namespace SELLEREL.iOS
{
    public class Application
    {
        // This is the main entry point of the application.
        static void Main(string[] args)
        {
            // if you want to use a different Application Delegate class from "AppDelegate"
            // you can specify it here.

            AppDomain.CurrentDomain.UnhandledException += AndroidEnvironment_UnhandledExceptionRaiser;
            // UIApplication.Main does not return while the app runs, so the handler must be
            // attached before this call.
            UIApplication.Main(args, null, "AppDelegate");

        }
        private static void AndroidEnvironment_UnhandledExceptionRaiser(object sender, UnhandledExceptionEventArgs e)
        {

            string msg;
            if (e.ExceptionObject is Exception)
            {
                msg = ((Exception)e.ExceptionObject).Message.ToString() + "\n" + ((Exception)e.ExceptionObject).StackTrace;
            }
            else
            {
                msg = e.ExceptionObject.ToString();
            }
            SharpRaven.Data.SentryEvent sentryEvent = new SharpRaven.Data.SentryEvent(e.ExceptionObject as Exception);

            sentryEvent.Message = msg;
            sentryEvent.Environment = "Live_Ios";
            var ravenClient = new SharpRaven.RavenClient("https://SENTRY_KEY@sentry.io/SENTRY_PROJECT_ID");
            ravenClient.Capture(sentryEvent);


            System.Diagnostics.Debug.WriteLine(msg);
            return;
        }
    }
}
