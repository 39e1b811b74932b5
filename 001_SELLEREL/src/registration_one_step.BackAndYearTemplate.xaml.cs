/*
 * Makes the back button return to the navigation root and builds the year list's cells, each
 * showing its bound item and sending taps to year_ListView_ItemSelected.
 */
using Plugin.Connectivity;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class registration_one_step : ContentPage
    {
        protected override bool OnBackButtonPressed()
        {
            PopAsyncToTabbedView();
            // True marks the press as handled, so the default one-page pop does not also run.
            return true;
        }

        /// <summary>
        /// Goes back to the home page (the root of the navigation stack, with the bottom bar).
        /// </summary>
        private async void PopAsyncToTabbedView()
        {
            await Navigation.PopToRootAsync();
        }

        private DataTemplate CreateYearItemTemplate()
        {
            // The factory runs once per created cell, so each cell gets its own recognizer and
            // label.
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
                // Path "." binds to the item itself, so an item 2020 displays "2020".
                yearLabel.SetBinding(Label.TextProperty, ".");

                var yearGrid = new Grid
                {
                    Padding = new Thickness(0, 10, 0, 10)
                };
                // Tapping anywhere in the grid, including its 10-unit top and bottom padding,
                // fires the handler.
                yearGrid.GestureRecognizers.Add(yearTapGesture);
                yearGrid.Children.Add(yearLabel);

                return new ViewCell { View = yearGrid };
            });
        }
    }
}
