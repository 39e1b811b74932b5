/*
 * Builds, in code, the row views for three list item templates of the Find_a_Tea_sub_category
 * page: a detailed product row, a weight-choice row and a sort-option row. Each loader holds the
 * page in root and wires the tap gestures in its rows to handler methods on that page. Every row
 * built therefore shares the page's handlers, while its visible values come from bindings that
 * resolve against the row's own data item. Each LoadDataTemplate call creates a fresh, unshared
 * tree of views wrapped in a ViewCell. Because root is dereferenced while wiring the taps, it must
 * be set before that call.
 */
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    public partial class Find_a_Tea_sub_category
    {
        private sealed partial class LooseTemplateLoader
        {
            internal object[] parentValues;
            /// <summary>
            /// The page whose handler methods receive the taps of every row this loader builds; it
            /// is dereferenced when subscribing, so a null root makes LoadDataTemplate throw before
            /// any view is returned.
            /// </summary>
            internal Find_a_Tea_sub_category root;

            /// <summary>
            /// Builds one product row from top to bottom: a name line, a three-column grid holding
            /// the image, the price and variant text, and a narrow action column, then a small
            /// divider image underneath. The data item should expose name, image, price,
            /// is_vis_variant_stack, VariantText, fav_typ_img, shoping_img_isvisible,
            /// grms_grid_isvisible and grms_lbl_text; a binding path that is missing leaves that
            /// property at its default instead of throwing.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The outer wrapper has 20 units of side margin, 10 on top and none at the bottom,
                // so consecutive rows are separated only by the divider image added last.
                StackLayout tiStack6 = new StackLayout { Margin = new Thickness(20, 10, 20, 0) };
                StackLayout childGrid = new StackLayout();

                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                // Tapping the name goes to img_tap_for_more_info1, the same handler as the price
                // column, while the product image uses img_tap_for_more_info. The handler receives
                // the tapped view as sender and can reach the row's item through that view's
                // BindingContext.
                tapGestureRecognizer.Tapped += root.img_tap_for_more_info1;
                StackLayout tiStack1 = new StackLayout();
                tiStack1.GestureRecognizers.Add(tapGestureRecognizer);
                // Color takes components in the 0 to 1 range, so each byte value is divided by
                // 255; for example, 224/255 is about 0.878. FontSizeConverter turns the string
                // "22" into a size of 22.
                Label lbl_name = new Label { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("22"), TextColor = new Color(224d / 255.0, 188.0 / 255.0, 182.0 / 255.0, 1.0) };
                lbl_name.SetBinding(Label.TextProperty, new Binding { Path = "name" });
                tiStack1.Children.Add(lbl_name);
                childGrid.Children.Add(tiStack1);

                // Column widths: auto fits the 150-wide image stack, * gives the price column
                // whatever width is left, and 60 fixes the action column; childGrid4 also requests
                // a width of 60 so it fills exactly that column.
                Grid childGrid2 = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
                childGrid2.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto")
                });
                childGrid2.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")
                });
                childGrid2.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("60")
                });

                // Reserves 150 by 120 for the image, plus 2 units of padding on every side.
                StackLayout childStack1 = new StackLayout { WidthRequest = 150d, HeightRequest = 120d, Padding = 2.0 };
                Grid.SetColumn(childStack1, 0);
                // LoadingPlaceholder is shown while the bound image source loads. OnIdiom picks a
                // height of 120 on tablets and 110 on phones, with a width of 150 on both.
                CachedImage img_tea = new CachedImage
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    LoadingPlaceholder = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("belvevo_default_image1.jpg"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.Fill,
                    HeightRequest = new OnIdiom<double> { Tablet = 120.0, Phone = 110.0 },
                    WidthRequest = new OnIdiom<double> { Tablet = 150.0, Phone = 150.0 }
                };
                img_tea.SetBinding(CachedImage.SourceProperty, new Binding { Path = "image" });
                TapGestureRecognizer tapGestureRecognizer1 = new TapGestureRecognizer();
                tapGestureRecognizer1.Tapped += root.img_tap_for_more_info;
                img_tea.GestureRecognizers.Add(tapGestureRecognizer1);
                childStack1.Children.Add(img_tea);
                childGrid2.Children.Add(childStack1);

                // Zero margin and CenterAndExpand keep the price and variant block centred in the
                // remaining * column.
                StackLayout childStack2 = new StackLayout { Spacing = 3.0, Margin = new Thickness(0.0, 0.0, 0.0, 0.0), VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand };
                Grid.SetColumn(childStack2, 1);
                TapGestureRecognizer tapGestureRecognizer2 = new TapGestureRecognizer();
                tapGestureRecognizer2.Tapped += root.img_tap_for_more_info1;
                childStack2.GestureRecognizers.Add(tapGestureRecognizer2);
                Label lbl_price = new Label { HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"), VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("22"), TextColor = new Color(224d / 255.0, 188.0 / 255.0, 182.0 / 255.0, 1.0) };
                lbl_price.SetBinding(Label.TextProperty, new Binding { Path = "price" });
                childStack2.Children.Add(lbl_price);

                StackLayout childStack3 = new StackLayout { Spacing = 3.0, HorizontalOptions = LayoutOptions.CenterAndExpand };
                // The "- for -" label and the variant text are shown or hidden together through
                // the single is_vis_variant_stack value.
                childStack3.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = "is_vis_variant_stack" });
                Label lbl_for = new Label { FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Italic"), HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"), HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, Opacity = 0.7, TextColor = new Color(193d / 255.0, 174.0 / 255.0, 126.0 / 255.0, 1.0), FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("14"), Text = "- for -" };
                // SetDynamicResource looks up the font family key in the resource dictionaries at
                // runtime and reapplies it if that resource changes later.
                lbl_for.SetDynamicResource(Label.FontFamilyProperty, "AGaramondProItalic");
                childStack3.Children.Add(lbl_for);
                Label lbl_variant = new Label { FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Italic"), FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("14"), HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"), Opacity = 0.7, TextColor = new Color(193d / 255.0, 174.0 / 255.0, 126.0 / 255.0, 1.0) };
                lbl_variant.SetBinding(Label.TextProperty, new Binding { Path = "VariantText" });
                lbl_variant.SetDynamicResource(Label.FontFamilyProperty, "AGaramondProItalic");
                childStack3.Children.Add(lbl_variant);
                childStack2.Children.Add(childStack3);
                childGrid2.Children.Add(childStack2);

                // EndAndExpand pins the action column to the right edge of its 60-wide cell.
                Grid childGrid4 = new Grid { VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.EndAndExpand, WidthRequest = 60.0 };
                Grid.SetColumn(childGrid4, 2);
                StackLayout childStack4 = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0.0 };
                // This 10-wide, 110-high image is stretched with Aspect.Fill and sits to the left
                // of the action controls in the horizontal stack, taking 10 of the 60 units.
                childStack4.Children.Add(new CachedImage { HeightRequest = 110.0, WidthRequest = 10.0, Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("lll1.png"), Aspect = Aspect.Fill });

                // Three rows: the favourite icon on top, a 10-high image in the middle and the
                // shopping or weight control at the bottom. The two * rows split the remaining
                // height equally.
                Grid childGrid3 = new Grid { RowSpacing = 0.0, HorizontalOptions = LayoutOptions.FillAndExpand };
                childGrid3.RowDefinitions.Add(new RowDefinition
                {
                    Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")
                });
                childGrid3.RowDefinitions.Add(new RowDefinition
                {
                    Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("10")
                });
                childGrid3.RowDefinitions.Add(new RowDefinition
                {
                    Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")
                });

                StackLayout childStack5 = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
                Grid.SetRow(childStack5, 0);
                CachedImage fav_img = new CachedImage
                {
                    HeightRequest = 20.0,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 20.0,
                    Aspect = Aspect.AspectFit
                };
                // The favourite icon's picture comes from fav_typ_img, so the item decides which
                // image marks its state. The icon's only tap handler is fav_tap.
                fav_img.SetBinding(CachedImage.SourceProperty, new Binding { Path = "fav_typ_img" });
                TapGestureRecognizer tapGestureRecognizer3 = new TapGestureRecognizer();
                tapGestureRecognizer3.Tapped += root.fav_tap;
                fav_img.GestureRecognizers.Add(tapGestureRecognizer3);
                childStack5.Children.Add(fav_img);
                childGrid3.Children.Add(childStack5);

                // The negative left margin shifts this image 5 units to the left of its cell.
                CachedImage childStack6 = new CachedImage
                {
                    Margin = new Thickness(-5, 0, 0, 0),
                    WidthRequest = 50.0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter()
                        .ConvertFromInvariantString("lb2.png"),
                    Aspect = Aspect.Fill
                };
                Grid.SetRow(childStack6, 1);
                childGrid3.Children.Add(childStack6);

                Grid childStack7 = new Grid { HorizontalOptions = LayoutOptions.CenterAndExpand };
                Grid.SetRow(childStack7, 2);
                TapGestureRecognizer tapGestureRecognizer0 = new TapGestureRecognizer();
                // The tap is attached to the container grid rather than to either icon, so
                // grid_tap_for_shoping fires whichever of the two children below is showing.
                tapGestureRecognizer0.Tapped += root.grid_tap_for_shoping;
                childStack7.GestureRecognizers.Add(tapGestureRecognizer0);

                StackLayout childStack8 = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
                // shoping_img_isvisible and grms_grid_isvisible are separate bindings. Both
                // children occupy the same cell of childStack7, so when both are true grms_grid,
                // added later, is drawn on top.
                childStack8.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = "shoping_img_isvisible" });
                CachedImage shoping_img = new CachedImage
                {
                    HeightRequest = 30.0,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 20.0,
                    Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("shoppinglist.png"),
                    Aspect = Aspect.AspectFit
                };
                childStack8.Children.Add(shoping_img);
                childStack7.Children.Add(childStack8);

                Grid grms_grid = new Grid { HorizontalOptions = LayoutOptions.CenterAndExpand };
                grms_grid.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = "grms_grid_isvisible" });
                // The 45-square background image and grms_lbl share one cell of grms_grid, so the
                // grms_lbl_text value is drawn over the image; the label's requested width of 40
                // keeps the text inside it.
                CachedImage childStack9Grid = new CachedImage
                {
                    HeightRequest = 45.0,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 45.0,
                    Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("btn_yellow.png"),
                    Aspect = Aspect.AspectFit
                };
                grms_grid.Children.Add(childStack9Grid);
                Label grms_lbl = new Label { FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"), HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"), HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("14"), WidthRequest = 40.0, TextColor = Color.Black };
                grms_lbl.SetBinding(Label.TextProperty, new Binding { Path = "grms_lbl_text" });
                grms_lbl.SetDynamicResource(Label.FontFamilyProperty, "AGaramondProBold");
                grms_grid.Children.Add(grms_lbl);
                childStack7.Children.Add(grms_grid);
                childGrid3.Children.Add(childStack7);

                // The nested views are attached from the inside out, and this group ends up in the
                // third column of childGrid2.
                childStack4.Children.Add(childGrid3);
                childGrid4.Children.Add(childStack4);
                childGrid2.Children.Add(childGrid4);
                childGrid.Children.Add(childGrid2);

                Grid childStack10 = new Grid();
                childStack10.Children.Add(new CachedImage
                {
                    Margin = new Thickness(0, 10, 0, 10),
                    HeightRequest = 15.0,
                    WidthRequest = 15.0,
                    Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("l10.png"),
                    Aspect = Aspect.AspectFit
                });
                childGrid.Children.Add(childStack10);
                tiStack6.Children.Add(childGrid);

                // A fresh NameScope is attached to each cell so the names below are unique per
                // row. Registering the same name twice in one scope throws, which a shared scope
                // would do as soon as a second row was built.
                ViewCell viewCell = new ViewCell { View = tiStack6 };
                NameScope nameScope = new NameScope();
                NameScope.SetNameScope(viewCell, nameScope);
                ((INameScope)nameScope).RegisterName("fav_img", fav_img);
                // StyleId is filled with the registered name only when nothing has set it yet, so
                // an existing StyleId is kept.
                if (fav_img.StyleId == null)
                {
                    fav_img.StyleId = "fav_img";
                }
                ((INameScope)nameScope).RegisterName("shoping_img", shoping_img);
                if (shoping_img.StyleId == null)
                {
                    shoping_img.StyleId = "shoping_img";
                }
                ((INameScope)nameScope).RegisterName("grms_grid", grms_grid);
                if (grms_grid.StyleId == null)
                {
                    grms_grid.StyleId = "grms_grid";
                }
                ((INameScope)nameScope).RegisterName("grms_lbl", grms_lbl);
                if (grms_lbl.StyleId == null)
                {
                    grms_lbl.StyleId = "grms_lbl";
                }
                return viewCell;
            }
        }

        /// <summary>
        /// Builds one row of the weight list: a grid coloured by the variant's bg_color, tapped
        /// into grams_ItemSelected, showing VariantText.
        /// </summary>
        private sealed partial class GramsTemplateLoader
        {
            internal object[] parentValues;
            /// <summary>
            /// The page whose grams_ItemSelected handler receives every weight-row tap.
            /// </summary>
            internal Find_a_Tea_sub_category root;

            internal object LoadDataTemplate()
            {
                var grid = new Grid { Padding = new Thickness(0, 10, 0, 10) };
                // BackgroundColor is bound on the grid itself, so the whole row, including its
                // 10-unit top and bottom padding, takes the item's bg_color.
                grid.SetBinding(VisualElement.BackgroundColorProperty, "bg_color");
                var tap = new TapGestureRecognizer();
                // The handler receives the grid as sender; its BindingContext is the variant item
                // for that row.
                tap.Tapped += root.grams_ItemSelected;
                grid.GestureRecognizers.Add(tap);
                // Color.FromRgb takes byte components from 0 to 255, unlike the divided 0 to 1
                // values in the product row.
                var label = new Label { HorizontalTextAlignment = TextAlignment.Center, FontSize = 15, TextColor = Color.FromRgb(138, 135, 134) };
                label.SetBinding(Label.TextProperty, "VariantText");
                grid.Children.Add(label);
                return new ViewCell { View = grid };
            }
        }

        /// <summary>
        /// Builds one row of the sort list: a grid tapped into short_ItemSelected, showing sort_by.
        /// </summary>
        private sealed partial class PriceTemplateLoader
        {
            internal object[] parentValues;
            /// <summary>
            /// The page whose short_ItemSelected handler receives every sort-row tap.
            /// </summary>
            internal Find_a_Tea_sub_category root;

            internal object LoadDataTemplate()
            {
                // There is no background binding here, so every sort row keeps the list's own
                // background.
                var grid = new Grid { Padding = new Thickness(0, 10, 0, 10) };
                var tap = new TapGestureRecognizer();
                // The handler receives the grid as sender; its BindingContext is the sort item
                // whose sort_by text is shown.
                tap.Tapped += root.short_ItemSelected;
                grid.GestureRecognizers.Add(tap);
                var label = new Label { HorizontalTextAlignment = TextAlignment.Center, FontSize = 15, TextColor = Color.FromRgb(138, 135, 134) };
                label.SetBinding(Label.TextProperty, "sort_by");
                grid.Children.Add(label);
                return new ViewCell { View = grid };
            }
        }
    }
}
