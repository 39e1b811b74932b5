/*
 * Android renderer for HtmlLabel. When an element attaches, it creates a TextView that copies the
 * label's font size, colour and horizontal alignment, then draws the HTML text. Each later
 * HtmlText change decodes HTML entities, parses the markup into a spanned string and installs link
 * handling so anchors respond to taps. Other property changes only reach the base renderer.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Widget;
using HtmlLabel.Forms.Plugin.Abstractions;
using HtmlLabel.Forms.Plugin.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(HtmlLabel.Forms.Plugin.Abstractions.HtmlLabel), typeof(HtmlLabelRenderer))]
namespace HtmlLabel.Forms.Plugin.Droid
{
    /// <summary>
    /// Renderer for Html label.
    /// </summary>
    public class HtmlLabelRenderer : ViewRenderer<HtmlLabel.Forms.Plugin.Abstractions.HtmlLabel, TextView>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Xamarin.Forms.Platform.Android.LabelRenderer"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        public HtmlLabelRenderer(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// On element changed create the view.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnElementChanged(ElementChangedEventArgs<HtmlLabel.Forms.Plugin.Abstractions.HtmlLabel> e)
        {
            base.OnElementChanged(e);

            // Nothing is built when the element is being detached.
            if (e.NewElement == null)
            {
                return;
            }

            var label = (HtmlLabel.Forms.Plugin.Abstractions.HtmlLabel)Element;
            var txtView = new TextView(Context);
            // Sp units follow the user's font-scale setting.
            txtView.SetTextSize(Android.Util.ComplexUnitType.Sp, (float)label.FontSize);

            txtView.SetTextColor(label.TextColor.ToAndroid());
            txtView.TextAlignment = label.HorizontalTextAlignment.ToAndroidHorizontalTextAlignment();
            // The control must exist before the redraw below, because that path writes to Control.
            SetNativeControl(txtView);

            if (label.HtmlText != null)
            {
                // A synthetic HtmlText change lets the first draw reuse the property-changed path.
                OnElementPropertyChanged(label, new System.ComponentModel.PropertyChangedEventArgs(nameof(HtmlLabel.Forms.Plugin.Abstractions.HtmlLabel.HtmlText)));
            }
        }
        /// <summary>
        /// Raises the element property changed event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Arguments.</param>
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e != null)
            {
                // Only HtmlText changes cause a redraw; the initial HtmlText is drawn when the
                // element is attached.
                if (e.PropertyName.Equals(nameof(HtmlLabel.Forms.Plugin.Abstractions.HtmlLabel.HtmlText)))
                {
                    // Entity-escaped markup such as &lt;b&gt; becomes real tags before
                    // Html.FromHtml parses it.
                    var source = System.Net.WebUtility.HtmlDecode(Element.HtmlText);
                    Android.Text.ISpanned _textSource;
                    // From API 24 the options overload is used, and ModeLegacy keeps the older
                    // block spacing; the single-argument call is obsolete there, hence the
                    // suppressed warning.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                    {
                        _textSource = Html.FromHtml(source, FromHtmlOptions.ModeLegacy);
                    }
                    else
                    {
#pragma warning disable CS0618
                        _textSource = Html.FromHtml(source);
#pragma warning restore CS0618
                    }
                    Control.TextFormatted = _textSource;
                    // Without this movement method, link spans show but do not respond to taps.
                    Control.MovementMethod = LinkMovementMethod.Instance;
                    Control.LinksClickable = true;
                }
            }
        }
    }
}
