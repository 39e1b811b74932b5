using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System.Net.Http;
using System.Net.Http.Headers;
using SELLEREL.CustomRender;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SELLEREL
{
    public partial class Find_a_Gift_sub_category : ContentPage
    {
        /// <summary>
        /// Builds the row template for the variant list; the factory runs once per realised cell,
        /// so each row gets its own grid, gesture recognizer and label.
        /// </summary>
        private DataTemplate CreateGramsItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(0, 10, 0, 10) };
                // Row tint comes from each item's bg_color property, so changing a row's colour
                // means changing the data item, not the template.
                grid.SetBinding(VisualElement.BackgroundColorProperty, "bg_color");

                // Taps are caught on the grid rather than through list selection, so
                // grams_ItemSelected receives the tapped grid as sender.
                var tap = new TapGestureRecognizer();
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
        /// Same layout as the variant rows but without a bound background, so sort rows stay
        /// untinted.
        /// </summary>
        private DataTemplate CreateShortItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(0, 10, 0, 10) };

                var tap = new TapGestureRecognizer();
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
