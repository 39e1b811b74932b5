/*
 * Platform effect that, when attached to an EditText, adds an all-caps input filter after its
 * existing filters, so typed text is upper-cased.
 */
using System;
using System.Linq;

using System.Threading.Tasks;
using Android.Text;
using Android.Text.Method;
using Android.Widget;
using SELLEREL.Droid.cust_render;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace SELLEREL.Droid.cust_render
{
    public class FocusEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            try
            {
                var textView = Control as EditText;

                textView.SetFilters(textView.GetFilters().Append(new InputFilterAllCaps()).ToArray());
            }
            catch(Exception ex)
            {
                // If Control is not an EditText, the cast gives null and the call throws; the
                // effect then only reports the error and leaves the control unchanged.
                Task task = Task.Run(() => AnalyticsService.Report(ex));
                System.Console.WriteLine("Cannot set property on attached control. Error: ", ex.Message);
            }
        }

        protected override void OnDetached()
        {
        }

    }
}
