/*
 * Shares text plus an image from Xamarin.Forms through the Android share sheet, and offers a
 * blocking helper that downloads a URL's bytes. Share_local loads the image into a bitmap, writes
 * it as a PNG to a fixed file in the public Downloads folder, attaches that file to a send intent
 * and opens a chooser.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Graphics;
using Android.Views;
using Java.IO;
using System;
using System.Net;
using System.IO;
using SELLEREL.interface_dependancy;
using System.Web;
using static Android.OS.Build;
using Android.Widget;

namespace SELLEREL.Droid
{
    public class IShareService : Activity, IShare
    {
        /// <summary>
        /// Downloads the whole response body into memory on the calling thread, and any WebClient
        /// error passes straight to the caller.
        /// </summary>
        public static byte[] GetBytes(string image_url)
        {
            byte[] Image; using (WebClient WC = new WebClient())
                Image = WC.DownloadData(image_url);
            return Image;
        }

        public async void Share_local(string title, string message, Xamarin.Forms.ImageSource image)
        {
            try
            {
                var sendIntent = new Intent(Intent.ActionSend);
                sendIntent.PutExtra(Intent.ExtraText, title + message);
                sendIntent.SetType("text/plain");

                Xamarin.Forms.Platform.Android.ImageLoaderSourceHandler handler =
                    new Xamarin.Forms.Platform.Android.ImageLoaderSourceHandler();

                Bitmap bitmap = await handler.LoadImageAsync(image, this);
                Bitmap bmp = bitmap;
                Java.IO.File file =
                    Android.OS.Environment.GetExternalStoragePublicDirectory(
                        Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "SelleRel" + ".png");

                // FileMode.Create overwrites SelleRel.png on each share, so only the latest image
                // is kept; PNG is lossless, so the quality value 100 has no effect.
                using (var os = new System.IO.FileStream(file.AbsolutePath, System.IO.FileMode.Create))
                {
                    bmp.Compress(Bitmap.CompressFormat.Png, 100, os);
                }
                sendIntent.PutExtra(Intent.ExtraStream, Android.Net.Uri.FromFile(file));

                Xamarin.Forms.Forms.Context.StartActivity(Intent.CreateChooser(sendIntent, "Share Image"));
            }
            catch (Exception Exception)
            {

            }
        }
    }
}
