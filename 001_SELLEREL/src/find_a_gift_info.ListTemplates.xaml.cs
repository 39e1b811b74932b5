/*
 * Builds two list-cell templates. One shows an item's Name on a background taken from its bg_color
 * and sends row taps to grams_ItemSelected. The other shows each item itself as centered text.
 * Each factory lambda runs once per created cell, so every cell gets its own views and bindings.
 */
using Xamarin.Forms;

namespace SELLEREL
{
    public partial class find_a_gift_info : ContentPage
    {
        private DataTemplate CreateGramsItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var nameLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 15,
                    TextColor = Color.FromHex("#8A8786")
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");

                var gramsGrid = new Grid
                {
                    Padding = new Thickness(0, 10, 0, 10)
                };
                // Binding the grid's background lets each item's bg_color property set its row
                // color.
                gramsGrid.SetBinding(VisualElement.BackgroundColorProperty, "bg_color");

                // Each cell gets a new recognizer. The tap handler's sender is this grid, whose
                // binding context is the row's item.
                var gramsTap = new TapGestureRecognizer();
                gramsTap.Tapped += grams_ItemSelected;
                gramsGrid.GestureRecognizers.Add(gramsTap);

                gramsGrid.Children.Add(nameLabel);

                return new ViewCell { View = gramsGrid };
            });
        }

        private DataTemplate CreateShareItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var shareLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 15,
                    TextColor = Color.FromHex("#8A8786")
                };
                // The path "." binds to the item itself, so the label shows the item's string
                // form.
                shareLabel.SetBinding(Label.TextProperty, ".");

                var shareStack = new StackLayout
                {
                    Padding = new Thickness(0, 0, 0, 20)
                };
                shareStack.Children.Add(shareLabel);

                return new ViewCell { View = shareStack };
            });
        }
    }
}
