using Xamarin.Forms;

namespace SELLEREL.CustomRender
{
    public class HtmlLabel_cust : Label
    {
        // adding this property allows the LineHeight of the text to be modified
        public double LineHeight { get; set; }

    }
}
