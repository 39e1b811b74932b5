/*
 * Builds the row templates for two lists on this page and assigns them through SetListTemplates.
 * In the first list, each row's background comes from the item's bg_color, the row shows its Name,
 * and a tap on the row calls grams_ItemSelected. The second list shows each item itself as centred
 * text. Both templates share one grey text colour.
 */
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Messaging;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using System.Net.Http.Headers;
using SELLEREL.CustomRender;

namespace SELLEREL
{
    public partial class Find_a_Tea_info : ContentPage
    {
        /// <summary>
        /// Both templates use this colour, so the two lists' text matches.
        /// </summary>
        private static readonly Color ListTextColor = Color.FromHex("#8A8786");

        private void SetListTemplates()
        {
            ListView1.ItemTemplate = CreateGramsTemplate();
            ListView_share.ItemTemplate = CreateShareTemplate();
        }

        private DataTemplate CreateGramsTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(0, 10, 0, 10)
                };
                grid.SetBinding(VisualElement.BackgroundColorProperty, "bg_color");

                var tap = new TapGestureRecognizer();
                // The tap handler belongs to the row grid, so grams_ItemSelected receives that
                // grid as its sender.
                tap.Tapped += grams_ItemSelected;
                grid.GestureRecognizers.Add(tap);

                var label = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 15,
                    TextColor = ListTextColor
                };
                label.SetBinding(Label.TextProperty, "Name");
                grid.Children.Add(label);

                return new ViewCell { View = grid };
            });
        }

        private DataTemplate CreateShareTemplate()
        {
            return new DataTemplate(() =>
            {
                var stack = new StackLayout
                {
                    Padding = new Thickness(0, 0, 0, 20)
                };

                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 15,
                    TextColor = ListTextColor
                };
                // Binding to "." shows the whole item through its string form, rather than one of
                // its properties.
                label.SetBinding(Label.TextProperty, ".");
                stack.Children.Add(label);

                return new ViewCell { View = stack };
            });
        }
    }
}
