/*
 * Builds the row views of the page's three lists in code instead of XAML. Each nested loader keeps
 * the page in root and, when LoadDataTemplate is called, returns a new ViewCell. The weight and
 * sort loaders build that cell through CreateGramsItemTemplate and CreateShortItemTemplate. The
 * refine loader builds its cell inline. Every row sends taps to handlers on the page, so what each
 * row shows and does comes from the bound item properties and those handlers.
 */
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
        /// Row loader of the weight list (ListView1): one CreateGramsItemTemplate row.
        /// </summary>
        private sealed class GramsTemplateLoader
        {
            internal object[] parentValues;
            /// <summary>
            /// The page whose handlers and template methods the loader uses; it must be set before
            /// LoadDataTemplate runs, or that call throws a NullReferenceException.
            /// </summary>
            internal Find_a_Gift_sub_category root;

            /// <summary>
            /// Each call makes a fresh DataTemplate and runs its factory at once, so every row gets
            /// its own grid, label and gesture recognizer.
            /// </summary>
            internal object LoadDataTemplate() => root.CreateGramsItemTemplate().CreateContent();
        }

        /// <summary>
        /// Row loader of the sort list (ListView2): one CreateShortItemTemplate row.
        /// </summary>
        private sealed class PriceTemplateLoader
        {
            internal object[] parentValues;
            internal Find_a_Gift_sub_category root;

            internal object LoadDataTemplate() => root.CreateShortItemTemplate().CreateContent();
        }

        /// <summary>
        /// Row loader of the refine list (Refine_listview), as Tea_table_sub_category's RefineTemplateLoader: a
        /// header row (FacetName and arrow, tapped into popular_searches_up_down_arrow) and a
        /// checkbox row (imgsrc tapped into check_sub_list, Label in txt_clr).
        /// </summary>
        private sealed class RefineTemplateLoader
        {
            internal object[] parentValues;
            internal Find_a_Gift_sub_category root;

            internal object LoadDataTemplate()
            {
                var titleLayout = new StackLayout { HeightRequest = 50, Orientation = StackOrientation.Horizontal };
                // Both the header and the option section are built for every item, and the
                // is_vis_title and is_vis_sub_title flags pick what shows: both false gives an
                // empty row, and both true stacks the header above the option.
                titleLayout.SetBinding(VisualElement.IsVisibleProperty, "is_vis_title");
                var titleGrid = new Grid();
                // The image and titleRow are added without a row or column, so both sit in cell
                // (0,0); the image is added first and so is drawn behind the row as its
                // background.
                titleGrid.Children.Add(new FFImageLoading.Forms.CachedImage { Source = "bg_brown5.png", Aspect = Aspect.Fill, WidthRequest = 390 });
                // Negative spacing pulls each child 50 units toward the one before it, so the
                // 50-wide arrow holder moves back over the label's space.
                var titleRow = new StackLayout { Spacing = -50, VerticalOptions = LayoutOptions.CenterAndExpand, Orientation = StackOrientation.Horizontal };
                var arrowTap = new TapGestureRecognizer();
                // The tap is on the whole header row, so touching either the facet label or the
                // arrow reaches popular_searches_up_down_arrow.
                arrowTap.Tapped += root.popular_searches_up_down_arrow;
                titleRow.GestureRecognizers.Add(arrowTap);
                var facetLabel = new Label { Margin = new Thickness(20, 0, 0, 0), FontSize = 15, TextColor = Color.FromRgb(193, 190, 190), FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                facetLabel.SetBinding(Label.TextProperty, "FacetName");
                titleRow.Children.Add(facetLabel);
                var arrowImage = new FFImageLoading.Forms.CachedImage { HeightRequest = 15, WidthRequest = 15, Aspect = Aspect.AspectFit };
                arrowImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "arrow_img");
                titleRow.Children.Add(new StackLayout { Margin = new Thickness(10, 0, 10, 0), WidthRequest = 50, Children = { arrowImage } });
                titleGrid.Children.Add(titleRow);
                titleLayout.Children.Add(titleGrid);

                var popularlist = new StackLayout { Margin = new Thickness(10, 0, 0, 0) };
                popularlist.SetBinding(VisualElement.IsVisibleProperty, "is_vis_sub_title");
                var checkImage = new FFImageLoading.Forms.CachedImage { Aspect = Aspect.AspectFit, WidthRequest = 15, HeightRequest = 15 };
                checkImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "imgsrc");
                var checkTap = new TapGestureRecognizer();
                checkTap.Tapped += root.check_sub_list;
                // Only the checkbox image has a tap here; tapping the option text does nothing.
                checkImage.GestureRecognizers.Add(checkTap);
                var optionLabel = new Label { Margin = new Thickness(10), FontSize = 13, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                optionLabel.SetBinding(Label.TextColorProperty, "txt_clr");
                optionLabel.SetBinding(Label.TextProperty, "Label");
                var optionRow = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { checkImage, optionLabel } };
                popularlist.Children.Add(new Grid { Margin = new Thickness(10, 0, 0, 0), Children = { optionRow } });

                return new ViewCell { View = new StackLayout { Spacing = 0, Children = { titleLayout, popularlist } } };
            }
        }

        private DataTemplate CreateGramsItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(0, 10, 0, 10) };
                // The row's background comes from the item's bg_color, so showing a chosen weight
                // means changing that property on the item, not on the list.
                grid.SetBinding(VisualElement.BackgroundColorProperty, "bg_color");

                var tap = new TapGestureRecognizer();
                // Rows are chosen through this tap on the grid rather than through the list's
                // ItemSelected event.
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

        private DataTemplate CreateShortItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // Unlike the weight rows, this grid has no background binding, so a tap gives no
                // highlight from the item itself.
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
                // The row text comes from the item's sort_by property, shown centred in the same
                // grey as the weight rows.
                label.SetBinding(Label.TextProperty, "sort_by");
                grid.Children.Add(label);

                return new ViewCell { View = grid };
            });
        }
    }
}
