/*
 * Bare ViewCell subclass whose empty constructor adds no behavior.
 */
using Xamarin.Forms;

namespace SELLEREL.CustomRender
{
    public class ios_viewcell : ViewCell
    {
        public ios_viewcell()
        {
        }
    }
}
