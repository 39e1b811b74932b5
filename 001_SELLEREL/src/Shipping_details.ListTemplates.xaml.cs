/*
 * Builds the row templates for the shipping page's country, time, shipping-method and
 * self-collection lists. Each row is a padded grid holding a centred grey label bound to one item
 * property, and a tap on the row raises the page handler passed in.
 */
using System;
using Xamarin.Forms;

namespace SELLEREL
{
    public partial class Shipping_details : ContentPage
    {
        private DataTemplate CreateCountryTemplate()
        {
            return CreateListRowTemplate("CountryName", country_ListView_ItemSelected);
        }

        private DataTemplate CreateTimeTemplate()
        {
            // The "." path binds the label to the list item itself rather than to one of its
            // properties.
            return CreateListRowTemplate(".", time_ListView_ItemSelected);
        }

        private DataTemplate CreateShippingMethodTemplate()
        {
            return CreateListRowTemplate("Name", shipping_method_ListView_ItemSelected);
        }

        private DataTemplate CreateSelfCollectionTemplate()
        {
            return CreateListRowTemplate("ShopName", self_coll_listview_item_Tapped);
        }

        private static DataTemplate CreateListRowTemplate(string bindingPath, EventHandler tapped)
        {
            // The factory runs for each row the list creates, so every row gets its own label and
            // tap recognizer, all sharing the one handler.
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += tapped;

                var label = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 15,
                    TextColor = Color.FromRgb(138, 135, 134)
                };
                // The path resolves against the row's BindingContext, which is that row's list
                // item.
                label.SetBinding(Label.TextProperty, bindingPath);

                var grid = new Grid
                {
                    Padding = new Thickness(0, 10, 0, 10)
                };
                // The tap recognizer sits on the grid rather than the label, so the padding around
                // the text also responds to taps.
                grid.GestureRecognizers.Add(tapGesture);
                grid.Children.Add(label);

                return new ViewCell { View = grid };
            });
        }
    }
}
