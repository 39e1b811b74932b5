/*
 * Builds, in code, one row of a product list: a ViewCell showing the product's name, image, price
 * with an optional variant line, and a narrow column with a favourite icon above a shopping-list
 * icon or a grams badge. Every visible value binds by name to the row's item, so the item must
 * expose name, image, price, VariantText, fav_typ_img, grms_lbl_text and the visibility flags.
 * LooseTemplateLoader hands each row request back to the page through root. Taps are routed to the
 * page's own handlers: the name and the price area share one handler, the image has another, and
 * the favourite icon and shopping area each have their own.
 */
using System.Windows.Input;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Plugin.Geolocator;
using Plugin.Permissions;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
	public partial class Tea_table_sub_category : ContentPage
	{
        /// <summary>
        /// Row loader of the product list (loose_listview): each row is CreateSubCategoryCell's.
        /// </summary>
        private sealed partial class LooseTemplateLoader
        {
            internal object[] parentValues;
            /// <summary>
            /// Must be assigned before LoadDataTemplate runs, since the call goes through it; a
            /// null root makes that call throw NullReferenceException.
            /// </summary>
            internal Tea_table_sub_category root;

            /// <summary>
            /// Each call builds a new cell, so no two rows share view instances, while every row's
            /// taps still reach handlers on this one page.
            /// </summary>
            internal object LoadDataTemplate() => root.CreateSubCategoryCell();
        }

        /// <summary>
        /// Builds one row of the product list.
        /// </summary>
        ViewCell CreateSubCategoryCell()
        {
            // No BindingContext is set here; each binding below resolves against whatever context
            // the list gives the cell, normally that row's item.
            var cell = new ViewCell();

            var favImage = new CachedImage
            {
                StyleId = "fav_img",
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.AspectFit
            };
            // The icon comes from the item, and the tap's sender is this image, whose
            // BindingContext is that same row's item.
            favImage.SetBinding(CachedImage.SourceProperty, "fav_typ_img");
            var favTap = new TapGestureRecognizer();
            favTap.Tapped += fav_tap;
            favImage.GestureRecognizers.Add(favTap);

            var shopingImage = new CachedImage
            {
                StyleId = "shoping_img",
                HeightRequest = 30,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "shoppinglist.png",
                Aspect = Aspect.AspectFit
            };
            // The source is fixed, so only visibility varies per item; it shares its grid cell
            // with grmsGrid, so the two can be switched against each other.
            shopingImage.SetBinding(VisualElement.IsVisibleProperty, "shoping_img_isvisible");

            var grmsLabel = new Label
            {
                StyleId = "grms_lbl",
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 14,
                WidthRequest = 40,
                TextColor = Color.Black
            };
            grmsLabel.SetBinding(Label.TextProperty, "grms_lbl_text");
            // The font family is looked up by resource key and follows changes to that resource
            // rather than being read once.
            grmsLabel.SetDynamicResource(Label.FontFamilyProperty, "AGaramondProBold");

            var grmsGrid = new Grid
            {
                StyleId = "grms_grid",
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // Neither child sets a row or column, so both sit in the same cell and the label,
            // added last, is drawn over the yellow button image.
            grmsGrid.SetBinding(VisualElement.IsVisibleProperty, "grms_grid_isvisible");
            grmsGrid.Children.Add(new CachedImage
            {
                HeightRequest = 45,
                WidthRequest = 45,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "btn_yellow.png",
                Aspect = Aspect.AspectFit
            });
            grmsGrid.Children.Add(grmsLabel);

            // Registering the names on the cell gives each row its own scope, so the same four
            // names can exist once per row without clashing with other rows or the page.
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(cell, nameScope);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("fav_img", favImage);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("shoping_img", shopingImage);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("grms_grid", grmsGrid);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("grms_lbl", grmsLabel);

            // Product name
            var nameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 22,
                TextColor = Color.FromHex("#E0BCB6")
            };
            nameLabel.SetBinding(Label.TextProperty, "name");

            var nameStack = new StackLayout();
            var nameTap = new TapGestureRecognizer();
            // The same handler is attached to the price area further down, so tapping the name or
            // the price behaves alike; the image uses the other handler.
            nameTap.Tapped += img_tap_for_more_info1;
            nameStack.GestureRecognizers.Add(nameTap);
            nameStack.Children.Add(nameLabel);

            // Product image
            var productImage = new CachedImage
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                LoadingPlaceholder = "belvevo_default_image1.jpg",
                Aspect = Aspect.AspectFill,
                HeightRequest = (double)new OnIdiom<double> { Tablet = 120, Phone = 110 },
                WidthRequest = (double)new OnIdiom<double> { Tablet = 150, Phone = 150 }
            };
            productImage.SetBinding(CachedImage.SourceProperty, "image");
            var imageTap = new TapGestureRecognizer();
            imageTap.Tapped += img_tap_for_more_info;
            productImage.GestureRecognizers.Add(imageTap);

            var imageStack = new StackLayout
            {
                WidthRequest = 150,
                HeightRequest = 120,
                Padding = new Thickness(2)
            };
            // The column is an attached value that takes effect once the stack is added to
            // detailGrid, whose column 0 is Auto and so sizes to this 150-wide stack.
            Grid.SetColumn(imageStack, 0);
            imageStack.Children.Add(productImage);

            // Price and variant
            var priceLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 22,
                TextColor = Color.FromHex("#E0BCB6")
            };
            priceLabel.SetBinding(Label.TextProperty, "price");

            var forLabel = new Label
            {
                FontAttributes = FontAttributes.Italic,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Opacity = 0.7,
                TextColor = Color.FromHex("#C1AE7E"),
                FontSize = 14,
                Text = "- for -"
            };
            forLabel.SetDynamicResource(Label.FontFamilyProperty, "AGaramondProItalic");

            var variantLabel = new Label
            {
                FontAttributes = FontAttributes.Italic,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Opacity = 0.7,
                TextColor = Color.FromHex("#C1AE7E")
            };
            // The "- for -" label and this variant text sit in one stack, so is_vis_variant_stack
            // shows or hides them together while the price stays visible.
            variantLabel.SetBinding(Label.TextProperty, "VariantText");
            variantLabel.SetDynamicResource(Label.FontFamilyProperty, "AGaramondProItalic");

            var variantStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 3
            };
            variantStack.SetBinding(VisualElement.IsVisibleProperty, "is_vis_variant_stack");
            variantStack.Children.Add(forLabel);
            variantStack.Children.Add(variantLabel);

            var priceStack = new StackLayout
            {
                Spacing = 3,
                Margin = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Column 1 is the star column, so the price area takes the width left after the Auto
            // image column and the fixed 60 of column 2.
            Grid.SetColumn(priceStack, 1);
            var priceTap = new TapGestureRecognizer();
            priceTap.Tapped += img_tap_for_more_info1;
            priceStack.GestureRecognizers.Add(priceTap);
            priceStack.Children.Add(priceLabel);
            priceStack.Children.Add(variantStack);

            // Favourite and shopping list
            var favStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // In actionGrid the rows are star, 10, star: the favourite icon gets row 0, the
            // divider the fixed 10-unit row 1, and the shopping area row 2, with the two star rows
            // splitting the remaining height equally.
            Grid.SetRow(favStack, 0);
            favStack.Children.Add(favImage);

            // The negative left margin pulls the divider 5 units left so it meets the vertical
            // strip image placed beside this grid.
            var dividerImage = new CachedImage
            {
                Margin = new Thickness(-5, 0, 0, 0),
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Source = "lb2.png",
                Aspect = Aspect.Fill
            };
            Grid.SetRow(dividerImage, 1);

            var shopingStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            shopingStack.Children.Add(shopingImage);

            var shopingGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(shopingGrid, 2);
            var shopingTap = new TapGestureRecognizer();
            // The recognizer sits on the grid holding both the shopping-list icon and the grams
            // badge, so a tap on either reaches the same handler with this grid as sender.
            shopingTap.Tapped += grid_tap_for_shoping;
            shopingGrid.GestureRecognizers.Add(shopingTap);
            shopingGrid.Children.Add(shopingStack);
            // Both children share the grid's single cell, so the badge, added last, overlays the
            // icon when both are visible.
            shopingGrid.Children.Add(grmsGrid);

            var actionGrid = new Grid
            {
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            actionGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            actionGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
            actionGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            actionGrid.Children.Add(favStack);
            actionGrid.Children.Add(dividerImage);
            actionGrid.Children.Add(shopingGrid);

            var actionStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            // A 10-wide, 110-high strip drawn left of the action grid, stretched by Aspect.Fill to
            // that size.
            actionStack.Children.Add(new CachedImage
            {
                HeightRequest = 110,
                WidthRequest = 10,
                Source = "lll1.png",
                Aspect = Aspect.Fill
            });
            actionStack.Children.Add(actionGrid);

            var actionColumn = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 60
            };
            // WidthRequest 60 matches the fixed 60-unit width of detailGrid's column 2, so the
            // action column fills it.
            Grid.SetColumn(actionColumn, 2);
            actionColumn.Children.Add(actionStack);

            var detailGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
            detailGrid.Children.Add(imageStack);
            detailGrid.Children.Add(priceStack);
            // Each child already carries its column from the Grid.SetColumn calls above: image 0,
            // price 1, actions 2.
            detailGrid.Children.Add(actionColumn);

            // Separator
            var separatorGrid = new Grid();
            // A small image with 10 units above and below, closing each row as a spacer before the
            // next.
            separatorGrid.Children.Add(new CachedImage
            {
                Margin = new Thickness(0, 10, 0, 10),
                HeightRequest = 15,
                WidthRequest = 15,
                Source = "l10.png",
                Aspect = Aspect.AspectFit
            });

            var contentStack = new StackLayout();
            contentStack.Children.Add(nameStack);
            contentStack.Children.Add(detailGrid);
            contentStack.Children.Add(separatorGrid);

            // Indents the whole row 20 units from each side and 10 from the top; the bottom
            // spacing comes from the separator's margin.
            var rootStack = new StackLayout
            {
                Margin = new Thickness(20, 10, 20, 0)
            };
            rootStack.Children.Add(contentStack);

            // Without setting View the cell would render nothing; rootStack wraps name, details
            // and separator in that order top to bottom.
            cell.View = rootStack;
            return cell;
        }
    }
}
