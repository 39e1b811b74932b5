/*
 * ListView subclass that picks caching by platform: RetainElement on Android, RecycleElement
 * everywhere else.
 */
using Xamarin.Forms;

namespace SELLEREL.CustomRender
{
    public class custom_list_news : ListView
    {
        public custom_list_news() : base(GetCachingStrategy()) { }

        public custom_list_news(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy) { }

        /// <summary>
        /// Static so it can be called in the base-constructor argument, before the instance exists.
        /// </summary>
        static ListViewCachingStrategy GetCachingStrategy()
        {
            switch (Device.RuntimePlatform)
            {

                case Device.Android:
                    return ListViewCachingStrategy.RetainElement;

                default:
                    return ListViewCachingStrategy.RecycleElement;
            }

        }
    }

}
