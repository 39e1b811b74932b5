using Xamarin.Forms;

namespace HtmlLabel.Forms.Plugin.Abstractions
{
    public class HtmlLabel : Label
    {
        #region BindableProperties

        /// <summary>
        /// The string to set to the HTML Text.
        /// </summary>
        public static BindableProperty HtmlTextProperty = BindableProperty.Create(propertyName: nameof(HtmlText), returnType: typeof(string), declaringType: typeof(HtmlLabel), defaultValue: string.Empty);

        #endregion
        #region Implementation

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string HtmlText
        {
            // HtmlText defaults to an empty string, not null. The Android renderer redraws only
            // when this property changes.
            get { return (string)this.GetValue(HtmlTextProperty); }
            set { this.SetValue(HtmlTextProperty, value); }
        }

        #endregion
    }
}
