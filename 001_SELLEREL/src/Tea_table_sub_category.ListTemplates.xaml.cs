/*
 * Builds the row views for the page's two lists in code. Each template method returns a
 * DataTemplate whose factory makes a ViewCell holding a padded Grid, with one centred grey Label
 * bound to a property of the row's item and a tap recognizer wired to a page handler. Each nested
 * loader holds a reference to the page and produces one row by building a template and calling
 * CreateContent on it straight away.
 */
using Xamarin.Forms;

namespace SELLEREL
{
    /// <summary>
    /// Interaction logic for Tea_table_sub_category.xaml
    /// </summary>
    public partial class Tea_table_sub_category : ContentPage
    {
        /// <summary>
        /// Row loader of the weight list (ListView1): one CreateGramsItemTemplate row.
        /// </summary>
        private sealed partial class GramsTemplateLoader
        {
            internal object[] parentValues;
            internal Tea_table_sub_category root;

            /// <summary>
            /// Each call builds a new DataTemplate and runs its factory once, so every row gets its
            /// own Grid, Label and tap recognizer. root must be set before this runs, or the call
            /// throws.
            /// </summary>
            internal object LoadDataTemplate() => root.CreateGramsItemTemplate().CreateContent();
        }

        /// <summary>
        /// Row loader of the sort list (ListView2): one CreateSortItemTemplate row.
        /// </summary>
        private sealed partial class PriceTemplateLoader
        {
            internal object[] parentValues;
            internal Tea_table_sub_category root;

            internal object LoadDataTemplate() => root.CreateSortItemTemplate().CreateContent();
        }

        /// <summary>
        /// Row template for the weight/variant list.
        /// </summary>
        DataTemplate CreateGramsItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(0, 10, 0, 10) };
                // Only the weight rows bind their background colour, to the bg_color property of
                // the row's item.
                grid.SetBinding(VisualElement.BackgroundColorProperty, "bg_color");

                var tap = new TapGestureRecognizer();
                // The tap is caught on the whole padded Grid, so a tap anywhere in the row, not
                // only on the text, reaches grams_ItemSelected.
                tap.Tapped += grams_ItemSelected;
                grid.GestureRecognizers.Add(tap);

                var label = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 15,
                    TextColor = Color.FromRgb(138, 135, 134)
                };
                label.SetBinding(Label.TextProperty, "VariantText");
                grid.Children.Add(label);

                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// Row template for the sort options list.
        /// </summary>
        DataTemplate CreateSortItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(0, 10, 0, 10) };

                var tap = new TapGestureRecognizer();
                // Sort rows keep the default background, and their taps go to short_ItemSelected.
                tap.Tapped += short_ItemSelected;
                grid.GestureRecognizers.Add(tap);

                var label = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 15,
                    TextColor = Color.FromRgb(138, 135, 134)
                };
                label.SetBinding(Label.TextProperty, "sort_by");
                grid.Children.Add(label);

                return new ViewCell { View = grid };
            });
        }
    }
}
