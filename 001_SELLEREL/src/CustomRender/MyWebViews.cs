/*
 * WebView subclass adding a bindable Url string, null by default, kept apart from the inherited
 * Source property.
 */
using Xamarin.Forms;

namespace SELLEREL.CustomRender
{
    public class MyWebViews : WebView
    {
        public static readonly BindableProperty UrlProperty = BindableProperty.Create("Url", typeof(string), typeof(MyWebViews), default(string));


        public string Url
        {
            get { return (string)GetValue(UrlProperty); }
            set { SetValue(UrlProperty, value); }
        }
    }
}
