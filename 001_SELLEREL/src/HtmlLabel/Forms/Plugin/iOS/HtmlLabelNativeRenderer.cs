/*
 * iOS renderer that shows HtmlLabel text in a UILabel. SetText wraps the decoded HTML in a span
 * carrying the element's font size and family and a white colour. It converts that span to an
 * attributed string with the HTML document importer and assigns it with unlimited lines and tail
 * truncation. SetText runs once when an element attaches and again whenever HtmlText or either
 * text alignment changes. Exceptions in both paths are caught and written to debug output.
 */
using Foundation;
using HtmlLabel.Forms.Plugin.Abstractions;
using HtmlLabel.Forms.Plugin.iOS;
using System;
using System.ComponentModel;
using UIKit;
using Xamarin.Forms;
using Xamarin.Forms.Platform.iOS;
using ViewLabel = HtmlLabel.Forms.Plugin.Abstractions.HtmlLabel;

[assembly: ExportRenderer(typeof(ViewLabel), typeof(HtmlLabelNativeRenderer))]
namespace HtmlLabel.Forms.Plugin.iOS
{
    public class HtmlLabelNativeRenderer : ViewRenderer<ViewLabel, UILabel>
    {
        #region Instance Methods

        /// <summary>
        /// Used for registration with dependency service.
        /// </summary>
        public static void Init()
        {
            // Reads the clock and discards the value; the call has no other effect.
            var temp = DateTime.Now;
        }
        /// <summary>
        /// On element property changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Arguments.</param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            try
            {
                if (e != null)
                {
                    // Changes to HtmlText or alignment cause a redraw of the native label.
                    if (e.PropertyName.Equals(nameof(Element.HtmlText)) || e.PropertyName.Equals(nameof(Element.HorizontalTextAlignment)) || e.PropertyName.Equals(nameof(Element.VerticalTextAlignment)))
                    {
                        SetText();
                    }
                }
            }
            catch (Exception ex)
            {
                // The error goes to debug output and the label keeps its previous text.
                System.Diagnostics.Debug.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Ons the element changed.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<ViewLabel> e)
        {
            base.OnElementChanged(e);

            var control = new UILabel();

            SetNativeControl(control);

            // SetText returns without changes when Element is null, which covers a detach.
            SetText();
        }

        /// <summary>
        /// Sets the text to the native label.
        /// </summary>
        private void SetText()
        {
            try
            {
                if (Control != null && Element != null)
                {
                    // The previous attributed text is kept only to compare against the new one
                    // before replacing it.
                    var oldValue = Control.AttributedText;
                    string html = System.Net.WebUtility.HtmlDecode(Element.HtmlText);
                    // The size is written without a unit and the colour is fixed to white, so the
                    // element's TextColor does not reach the native text.
                    html = $@"<span style=""font-weight:normal; font-size: {Element.FontSize}; font-family: '{Element.FontFamily}'; color:#fff;"">{html}</span>";
                    NSAttributedStringDocumentAttributes attributedStringDocumentAttributes = new NSAttributedStringDocumentAttributes();
                    NSError ns = new NSError();
                    attributedStringDocumentAttributes.DocumentType = NSDocumentType.HTML;
                    // The HTML is encoded as Unicode (UTF-16) below and the importer is told the
                    // same encoding, so the two settings must change together.
                    attributedStringDocumentAttributes.StringEncoding = NSStringEncoding.Unicode;
                    var pardis = new UIParagraphStyle()
                    {
                        Alignment = this.Element.HorizontalTextAlignment.ToNativeTextAlignment(),
                        LineBreakMode = UILineBreakMode.TailTruncation
                    };
                    var attr = new UIStringAttributes
                    {
                        Font = Control.Font,
                        ParagraphStyle = pardis
                    };
                    var convertedHtml = new NSAttributedString(NSData.FromString(html, NSStringEncoding.Unicode), attributedStringDocumentAttributes, ref ns);
                    // Lines = 0 removes the line limit; long text wraps and is cut with an
                    // ellipsis only where the label's height runs out.
                    Control.MinimumScaleFactor = 0.3F;
                    Control.Lines = 0;
                    Control.LineBreakMode = UILineBreakMode.TailTruncation;

                    if (oldValue != convertedHtml)
                    {
                        Control.AttributedText = convertedHtml;
                        convertedHtml.Dispose();
                    }
                    // The helper native objects are released at once rather than left to the
                    // garbage collector.
                    attributedStringDocumentAttributes.Dispose();
                    ns.Dispose();
                    pardis.Dispose();
                    attr.Dispose();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.StackTrace);
            }
        }
        #endregion
    }
}
