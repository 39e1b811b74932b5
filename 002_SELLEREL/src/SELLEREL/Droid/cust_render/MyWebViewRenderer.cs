/*
 * Replaces the renderer for every Forms WebView to turn on JavaScript and to use cached content
 * whenever it exists, even if expired, going to the network only otherwise.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Webkit;
using SELLEREL.Droid.cust_render;

[assembly: ExportRenderer(typeof(WebView), typeof(MyWebViewRenderer))]

namespace SELLEREL.Droid.cust_render
{
    public class MyWebViewRenderer : WebViewRenderer
    {
        public MyWebViewRenderer(Android.Content.Context context) : base(context) { }
        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {

                Control.Settings.CacheMode = CacheModes.CacheElseNetwork;
                Control.Settings.JavaScriptEnabled = true;
            }
        }
    }
}
