/*
 * Builds the row templates for four list views on the registration page, each row a centred grey
 * label bound to one path inside a padded grid. A tap on the grid calls the handler given for that
 * list.
 */
using System;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace SELLEREL
{
    public partial class registration_one_step : ContentPage
    {
        // Item templates of the type, country, day and month lists.
        private void SetListItemTemplates()
        {
            ListView1.ItemTemplate = CreateListItemTemplate("txt", title_item_tapped);
            ListView.ItemTemplate = CreateListItemTemplate("CountryName", country_ListView_ItemSelected);
            // The "." path binds the label to the item itself, so the day and month rows show each
            // item's own string form.
            ListView_day.ItemTemplate = CreateListItemTemplate(".", day_ListView_ItemSelected);
            ListView_month.ItemTemplate = CreateListItemTemplate(".", month_ListView_ItemSelected);
        }

        private DataTemplate CreateListItemTemplate(string bindingPath, EventHandler tappedHandler)
        {
            // The factory runs for every cell it creates, so each row gets its own label,
            // recognizer and grid.
            return new DataTemplate(() =>
            {
                var itemLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 15,
                    TextColor = Color.FromRgb(138, 135, 134)
                };
                itemLabel.SetBinding(Label.TextProperty, bindingPath);

                var tapGesture = new TapGestureRecognizer();
                // The tap goes through the grid's recognizer rather than list selection, so each
                // handler receives the tapped Grid as sender.
                tapGesture.Tapped += tappedHandler;

                // The 10-unit top and bottom padding makes the tappable area taller than the text.
                var itemGrid = new Grid
                {
                    Padding = new Thickness(0, 10, 0, 10)
                };
                itemGrid.GestureRecognizers.Add(tapGesture);
                itemGrid.Children.Add(itemLabel);

                return new ViewCell { View = itemGrid };
            });
        }
    }
}
