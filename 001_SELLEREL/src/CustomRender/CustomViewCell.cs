/*
 * ViewCell exposing SelectedItemBackgroundColor as a bindable property, so the color can be set
 * from XAML or a binding.
 */
using Xamarin.Forms;

namespace SELLEREL.CustomRender
{
    public class CustomViewCell : ViewCell
    {
        public Color SelectedItemBackgroundColor
        {
            set { SetValue(SelectedItemBackgroundColorProperty, value); }
            get { return (Color)GetValue(SelectedItemBackgroundColorProperty); }
        }

        /// <summary>
        /// The name string must match the CLR property name for XAML to find it.
        /// </summary>
        public static readonly BindableProperty SelectedItemBackgroundColorProperty =
          BindableProperty.Create("SelectedItemBackgroundColor", typeof(Color), typeof(CustomViewCell));
    }
}
