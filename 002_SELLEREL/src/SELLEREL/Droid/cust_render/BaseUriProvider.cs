/*
 * Registered with the Forms DependencyService, it returns a fixed URL to an HTML file bundled in
 * the Android assets.
 */
using SELLEREL.interface_dependancy;
using SELLEREL.Droid.cust_render;
using Xamarin.Forms;

[assembly: Dependency(typeof(BaseUriProvider))]

namespace SELLEREL.Droid.cust_render
{
    public class BaseUriProvider : IBaseUrl
    {
        public string Get()
        {
            
            return "file:///android_asset/payment_file.html";
        }
    }
}
