/*
 * ListView subclass whose parameterless constructor gets its caching strategy from a static
 * helper, which returns RetainElement on Android and on every other platform alike.
 */
using Xamarin.Forms;

namespace SELLEREL.CustomRender
{
    public class CustomListView : ListView
    {
        public CustomListView() : base(GetCachingStrategy()) { }

        public CustomListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy) { }

        /// <summary>
        /// Static because a base-constructor argument cannot reference instance members.
        /// </summary>
        static ListViewCachingStrategy GetCachingStrategy()
        {
            switch (Device.RuntimePlatform)
            {

                case Device.Android:
                    return ListViewCachingStrategy.RetainElement;

                default:
                    return ListViewCachingStrategy.RetainElement;
            }

        }
    }


}
