/*
 * Two tap handlers for this page hide overlay lists: the first hides list_qty, the second
 * list_grams.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    public partial class favourit : ContentPage
    {
        private void background_Tapped(object sender, System.EventArgs e)
        {
            list_qty.IsVisible = false;
        }
        /// <summary>
        /// Leaves list_qty's visibility unchanged.
        /// </summary>
        private void background_Tapped1(object sender, System.EventArgs e)
        {
            list_grams.IsVisible = false;
        }
    }
}
