/*
 * Builds the row cells for the page's two lists: each row is a padded grid holding a centered grey
 * label bound to the item's Name, and a tap recognizer on the grid calls the handler the template
 * picks. The two nested loader classes create a cell from the page's templates on demand.
 */
using System;
using Xamarin.Forms;

namespace SELLEREL
{
    public partial class more_contacts : ContentPage
    {
        /// <summary>
        /// Expression-bodied, so each read builds a fresh DataTemplate, and every cell it creates
        /// routes taps to title_item_tapped.
        /// </summary>
        DataTemplate type_item_template => new DataTemplate(() => list_item_cell(title_item_tapped));

        DataTemplate enquiry_item_template => new DataTemplate(() => list_item_cell(enquiry_item_tap));

        ViewCell list_item_cell(EventHandler tapped)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;

            var grid = new Grid { Padding = new Thickness(0, 10, 0, 10) };
            // The tap is attached to the grid rather than the label, so the padded area also
            // responds.
            grid.GestureRecognizers.Add(tap);

            var label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 15,
                TextColor = Color.FromHex("#8a8786")
            };

            // Binds against the cell's BindingContext, so items need a Name property; otherwise
            // the label stays empty.
            label.SetBinding(Label.TextProperty, "Name");

            grid.Children.Add(label);

            var viewCell = new ViewCell { View = grid };
            return viewCell;
        }

        /// <summary>
        /// Row loaders that InitializeComponent hands to the two lists: TypeTemplateLoader makes a title row,
        /// EnquiryTemplateLoader an enquiry-type row.
        /// </summary>
        class TypeTemplateLoader
        {
            public more_contacts root;
            public object[] parentValues;
            public object LoadDataTemplate() => root.type_item_template.CreateContent();
        }

        class EnquiryTemplateLoader
        {
            public more_contacts root;
            public object[] parentValues;
            public object LoadDataTemplate() => root.enquiry_item_template.CreateContent();
        }
    }
}
