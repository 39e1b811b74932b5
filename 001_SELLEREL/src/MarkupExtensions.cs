using Xamarin.Forms;

namespace SELLEREL
{
    /// <summary>
    /// The few C# Markup helpers (as Xamarin.CommunityToolkit.Markup has them) that the code-built
    /// rows use; that package is not served here.
    /// </summary>
    public static class MarkupExtensions
    {
        /// <summary>Binds property to path on the view's BindingContext and returns the view.</summary>
        public static TBindable Bind<TBindable>(this TBindable bindable, BindableProperty property, string path) where TBindable : BindableObject
        {
            bindable.SetBinding(property, path);
            return bindable;
        }

        /// <summary>Puts the view in grid row row and returns it.</summary>
        public static TView Row<TView>(this TView view, int row) where TView : BindableObject
        {
            Grid.SetRow(view, row);
            return view;
        }

        /// <summary>Puts the view in grid column column and returns it.</summary>
        public static TView Column<TView>(this TView view, int column) where TView : BindableObject
        {
            Grid.SetColumn(view, column);
            return view;
        }
    }
}
