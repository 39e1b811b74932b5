/*
 * ListView subclass that uses RecycleElement caching on every platform and turns a ScrollToTop
 * call into an EventScrollToTop event; whatever subscribes does the scrolling, not this class.
 */
using System;
using Xamarin.Forms;

namespace SELLEREL.CustomRender
{
    public class Listview_scroll_to_top : ListView
    {
        // common API
        public event EventHandler EventScrollToTop;

        public Listview_scroll_to_top() : base(GetCachingStrategy()) { }

        public Listview_scroll_to_top(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy) { }

        static ListViewCachingStrategy GetCachingStrategy()
        {
            switch (Device.RuntimePlatform)
            {

                case Device.Android:
                    return ListViewCachingStrategy.RecycleElement;

                default:
                    return ListViewCachingStrategy.RecycleElement;
            }

        }

        // new API
        public void ScrollToTop(bool animate = true)
        {
            // The null-conditional invoke makes the call a no-op when nothing has subscribed.
            EventScrollToTop?.Invoke(this, EventArgs.Empty);
        }
    }



}
