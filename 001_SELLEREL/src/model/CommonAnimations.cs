using Xamarin.Forms;

namespace SELLEREL.model
{
    /// <summary>
    /// Animations of one property of a view, run by the caller with Animate.
    /// </summary>
    public static class CommonAnimations
    {
        /// <summary>
        /// One turn of the view by the given degrees; the caller's Animate length sets its pace, as milliseconds does for the caller's loop.
        /// </summary>
        public static Animation Rotate(View view, double degrees, uint milliseconds)
        {
            return new Animation(v => view.Rotation = v, 0, degrees);
        }

        public static Animation TransLateXAnimation(View view, double from, double to)
        {
            return new Animation(v => view.TranslationX = v, from, to);
        }

        public static Animation TransLateYAnimation(View view, double from, double to)
        {
            return new Animation(v => view.TranslationY = v, from, to);
        }
    }
}
