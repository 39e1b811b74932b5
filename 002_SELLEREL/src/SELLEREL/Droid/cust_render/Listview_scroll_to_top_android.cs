/*
 * Android renderer for Listview_scroll_to_top that listens for the element's EventScrollToTop and
 * smoothly scrolls the native list back to its first row.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using SELLEREL.CustomRender;
using SELLEREL.Droid.cust_render;

[assembly: ExportRenderer(typeof(Listview_scroll_to_top), typeof(listview_scroll_to_top_android))]
namespace SELLEREL.Droid.cust_render
{
    class listview_scroll_to_top_android : ListViewRenderer
    {
       

       protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);

            Listview_scroll_to_top listView = (Listview_scroll_to_top)Element;
            if (listView == null) return;


            listView.EventScrollToTop += OnScrollToTop;
 
        }

        public async void OnScrollToTop(object sender, EventArgs eventArgs)
        {

            // Position 0 with offset 0 puts the first item flush with the top edge of the list.
            Control.SmoothScrollToPositionFromTop(0, 0);
        }
    }
}
