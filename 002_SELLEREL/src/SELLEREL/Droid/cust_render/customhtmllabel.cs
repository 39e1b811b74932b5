/*
 * Renders HtmlLabel_cust on Android by parsing the label's Text as HTML and showing the styled
 * result in the native TextView.
 */
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

using SELLEREL.CustomRender;

using SELLEREL.Droid.cust_render;
using Android.Text;
using Android.Widget;



[assembly:ExportRenderer(typeof(HtmlLabel_cust), typeof(customhtmllabel))]
namespace SELLEREL.Droid.cust_render
{
    public class customhtmllabel : LabelRenderer
    {
       public customhtmllabel(Android.Content.Context context)
            : base(context)
        {

        }


        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            HtmlLabel_cust HL_extension = (HtmlLabel_cust)Element;

            // HTML is parsed only here, when an element is attached. The Spannable buffer keeps
            // the styling spans, so for example "<b>Hi</b>" shows Hi in bold.
            if (HL_extension == null) return;

            // Legacy mode keeps the older HTML spacing between blocks; a null Text is treated as empty.
            Control.SetText(Html.FromHtml((((Label)HL_extension).Text ?? string.Empty).ToString(), FromHtmlOptions.ModeLegacy), (TextView.BufferType.Spannable));
        }
    }
}
