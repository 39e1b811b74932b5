/*
 * Replaces the renderer for every Forms Editor so that the native text box has no background,
 * margins or padding, and the surrounding layout supplies any border and spacing.
 */
using Android.Content;
using Android.Graphics.Drawables;
using SELLEREL.Droid.cust_render;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Editor), typeof(BorderlessEditorRenderer))]

namespace SELLEREL.Droid.cust_render
{
    public class BorderlessEditorRenderer : EditorRenderer
    {
        public static void Init()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            // Runs only when there is no previous element, so a renderer that is reused for
            // another Editor is not set up a second time.
            if (e.OldElement == null)
            {
                this.Control.Background = null;

                var layoutParams = new Android.Views.ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                layoutParams.SetMargins(0, 0, 0, 0);
                LayoutParameters = layoutParams;

                Control.LayoutParameters = layoutParams;
                Control.SetPadding(0, 0, 0, 0);
                SetPadding(0, 0, 0, 0);


            }
        }
    }
}
