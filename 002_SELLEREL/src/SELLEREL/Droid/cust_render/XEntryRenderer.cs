/*
 * Replaces the renderer for every Forms Entry and swaps the native background, including its
 * default underline, for a transparent drawable, so entries draw no border of their own.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using SELLEREL.Droid.cust_render;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: ExportRenderer(typeof(Entry), typeof(XEntryRenderer))]

namespace SELLEREL.Droid.cust_render
{
    public class XEntryRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {    
                Control.Background = new ColorDrawable(Android.Graphics.Color.Transparent);
            }


        }
    }
}
