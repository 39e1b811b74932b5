/*
 * Builds the row template for a year list, where each row shows its item as centred grey text
 * inside a padded grid whose taps go to year_ListView_ItemSelected.
 */
using Xamarin.Forms;

namespace SELLEREL
{
    public partial class account_edit : ContentPage
    {
        private DataTemplate CreateYearItemTemplate()
        {
            // The factory runs once for each cell it creates, so every row gets its own label,
            // grid and tap recognizer.
            return new DataTemplate(() =>
            {
                var yearTapGesture = new TapGestureRecognizer();
                yearTapGesture.Tapped += year_ListView_ItemSelected;

                var yearLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 15,
                    TextColor = Color.FromRgb(138, 135, 134)
                };
                // The path "." binds to the item itself, so the year value is displayed as-is.
                yearLabel.SetBinding(Label.TextProperty, ".");

                var yearGrid = new Grid
                {
                    Padding = new Thickness(0, 10, 0, 10)
                };
                yearGrid.GestureRecognizers.Add(yearTapGesture);
                yearGrid.Children.Add(yearLabel);

                return new ViewCell
                {
                    View = yearGrid
                };
            });
        }
    }
}
