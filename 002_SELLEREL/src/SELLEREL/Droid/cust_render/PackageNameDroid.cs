/*
 * DependencyService implementation that reports the running Android app's package name, read from
 * the application context on each access.
 */
using Xamarin.Forms;
using SELLEREL.Droid.cust_render;
using SELLEREL.CustomRender;

[assembly: Dependency(typeof(PackageNameDroid))]
namespace SELLEREL.Droid.cust_render
{
    public class PackageNameDroid : IPackageName
    {

        public PackageNameDroid() { }

        public string PackageName
        {
            get
            {
                return Android.App.Application.Context.PackageName;
            }
        }

    }


}
