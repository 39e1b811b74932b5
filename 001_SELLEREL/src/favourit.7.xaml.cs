/*
 * Builds the row template for a favourites list in code. Each row is a ViewCell whose labels,
 * images and visibility flags are bound by property name to the item the list sets as the cell's
 * binding context. The row stacks the name, then a three-column detail grid, then a divider image.
 * The grid holds the picture, the price with an optional variant line, and an icon column with a
 * favourite toggle and a shopping or quantity overlay. Taps on these areas go to the page's
 * handlers, so the bound item must expose every property name used here.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using FFImageLoading.Forms;
using Plugin.Permissions;
using Plugin.Connectivity;
using Newtonsoft.Json.Bson;
using Plugin.Permissions.Abstractions;
using BELVEVO;
using SELLEREL.EnotecaModels;
using SELLEREL.EnotecaManagers;

namespace SELLEREL
{
	public partial class favourit : ContentPage
	{

		/// <summary>
		/// These lists start as null until other members of the class assign them; only track below
		/// is created along with the page.
		/// </summary>
		private List<string> _fav_seperate_list;
		private List<EnotecaData> _enoteca_list;
		private List<Product> _prod_list;
		private List<Shopping> _shoping_list;
		private List<EnotecaGridModel> enotecaGridDataList;
		private ObservableCollection<EnotecaGridModel> enoteca_list;
		public List<Cart> Cart_list;
		int cnt = 0;
		private string _product_list_call = "yes";
		private string _last_update_time;
		private int trk;
		private List<Track> track = new List<Track>();

		public favourit()
		{
			// Loads the XAML-declared part of the page, so it must run before any element named in
			// the XAML is used.
			InitializeComponent();
		}

		/// <summary>
		/// Creates a new set of views on every call, so no view is shared between rows; a view can
		/// have only one parent. A misspelt or missing binding path does not throw in
		/// Xamarin.Forms, it just leaves that property unset.
		/// </summary>
		private ViewCell CreateFavouriteCell()
		{
			Color nameColor = Color.FromHex("#E0BCB6");
			Color variantColor = Color.FromHex("#C1AE7E");

			// Wine name row
			var nameLabel = new Label
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				FontSize = 22,
				TextColor = nameColor
			};
			// Binding paths are case-sensitive and must match the item's property names exactly.
			nameLabel.SetBinding(Label.TextProperty, "name");

			var nameStack = new StackLayout();
			var nameTap = new TapGestureRecognizer();
			// The name row and the price block (infoTap below) share img_tap_for_more_info1, while
			// the picture uses img_tap_for_more_info.
			nameTap.Tapped += img_tap_for_more_info1;
			nameStack.GestureRecognizers.Add(nameTap);
			nameStack.Children.Add(nameLabel);

			// Wine picture
			var wineImage = new CachedImage
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				LoadingPlaceholder = "belvevo_default_image1.jpg",
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Aspect = Aspect.AspectFill,
				HeightRequest = new OnIdiom<double> { Tablet = 120d, Phone = 110d },
				WidthRequest = new OnIdiom<double> { Tablet = 150d, Phone = 150d }
			};
			wineImage.SetBinding(CachedImage.SourceProperty, "image");
			var imageTap = new TapGestureRecognizer();
			imageTap.Tapped += img_tap_for_more_info;
			wineImage.GestureRecognizers.Add(imageTap);

			var imageStack = new StackLayout
			{
				WidthRequest = 150,
				HeightRequest = 120,
				Padding = new Thickness(2)
			};
			imageStack.Children.Add(wineImage);
			// Grid.SetColumn only stores an attached value on the view; detailGrid reads it at
			// layout, after the view is added near the end of this method.
			Grid.SetColumn(imageStack, 0);

			// Price and variant
			var priceLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				FontSize = 22,
				TextColor = nameColor
			};
			priceLabel.SetBinding(Label.TextProperty, "price");

			var forLabel = new Label
			{
				FontAttributes = FontAttributes.Italic,
				HorizontalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Opacity = 0.7,
				TextColor = variantColor,
				FontSize = 14,
				Text = "- for -"
			};
			// Takes the font from the resources under this key, and follows it if the resource
			// changes later. If the key is absent, the default font stays.
			forLabel.SetDynamicResource(Label.FontFamilyProperty, "AGaramondProItalic");

			var variantLabel = new Label
			{
				FontAttributes = FontAttributes.Italic,
				FontSize = 14,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				Opacity = 0.7,
				TextColor = variantColor
			};
			variantLabel.SetBinding(Label.TextProperty, "VariantText");
			variantLabel.SetDynamicResource(Label.FontFamilyProperty, "AGaramondProItalic");

			var variantStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Spacing = 3
			};
			// A single flag hides both the "- for -" label and the variant text, so they never
			// show apart.
			variantStack.SetBinding(VisualElement.IsVisibleProperty, "is_vis_variant_stack");
			variantStack.Children.Add(forLabel);
			variantStack.Children.Add(variantLabel);

			var infoStack = new StackLayout
			{
				Spacing = 3,
				Margin = new Thickness(0, 0, 0, 0),
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			var infoTap = new TapGestureRecognizer();
			infoTap.Tapped += img_tap_for_more_info1;
			infoStack.GestureRecognizers.Add(infoTap);
			infoStack.Children.Add(priceLabel);
			infoStack.Children.Add(variantStack);
			Grid.SetColumn(infoStack, 1);

			// Favourite and shopping icons
			var separatorImage = new CachedImage
			{
				HeightRequest = 110,
				WidthRequest = 10,
				Source = "lll1.png",
				Aspect = Aspect.Fill
			};

			var favImage = new CachedImage
			{
				StyleId = "fav_img",
				HeightRequest = 20,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 20,
				Aspect = Aspect.AspectFit
			};
			// The favourite icon's image comes from the item, so changing fav_typ_img on the item
			// changes the icon shown.
			favImage.SetBinding(CachedImage.SourceProperty, "fav_typ_img");
			var favTap = new TapGestureRecognizer();
			favTap.Tapped += fav_tap;
			favImage.GestureRecognizers.Add(favTap);

			var favStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			favStack.Children.Add(favImage);
			Grid.SetRow(favStack, 0);

			var lineImage = new CachedImage
			{
				Margin = new Thickness(-5, 0, 0, 0),
				WidthRequest = 50,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Source = "lb2.png",
				Aspect = Aspect.Fill
			};
			Grid.SetRow(lineImage, 1);

			var shopingImage = new CachedImage
			{
				StyleId = "shoping_img",
				HeightRequest = 30,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 20,
				Source = "shoppinglist.png",
				Aspect = Aspect.AspectFit
			};
			// The shopping icon and the quantity grid have separate visibility flags. Both sit in
			// row 0, column 0 of shopingGrid, so the item's flags decide which one is seen in that
			// spot.
			shopingImage.SetBinding(VisualElement.IsVisibleProperty, "shoping_img_isvisible");

			var shopingStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			shopingStack.Children.Add(shopingImage);

			var quantityImage = new CachedImage
			{
				HeightRequest = 45,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 45,
				Source = "btn_yellow.png",
				Aspect = Aspect.AspectFit
			};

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
			grmsLabel.SetDynamicResource(Label.FontFamilyProperty, "AGaramondProBold");

			var grmsGrid = new Grid
			{
				StyleId = "grms_grid",
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			grmsGrid.SetBinding(VisualElement.IsVisibleProperty, "grms_grid_isvisible");
			// Neither child gets a row or column, so the quantity text lies on top of the yellow
			// button image.
			grmsGrid.Children.Add(quantityImage);
			grmsGrid.Children.Add(grmsLabel);

			var shopingGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			var shopingTap = new TapGestureRecognizer();
			// The tap recognizer is on the enclosing grid, so a tap on either the shopping icon or
			// the quantity badge reaches grid_tap_for_shoping.
			shopingTap.Tapped += grid_tap_for_shoping;
			shopingGrid.GestureRecognizers.Add(shopingTap);
			shopingGrid.Children.Add(shopingStack);
			shopingGrid.Children.Add(grmsGrid);
			Grid.SetRow(shopingGrid, 2);

			var iconGrid = new Grid
			{
				RowSpacing = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			// Rows are star, 10 and star: the favourite icon goes on top, a 10-unit line in the
			// middle, and the shopping area below. The two star rows split the remaining height
			// equally.
			iconGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			iconGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
			iconGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			iconGrid.Children.Add(favStack);
			iconGrid.Children.Add(lineImage);
			iconGrid.Children.Add(shopingGrid);

			var iconStack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 0
			};
			iconStack.Children.Add(separatorImage);
			iconStack.Children.Add(iconGrid);

			var iconColumn = new Grid
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				WidthRequest = 60
			};
			iconColumn.Children.Add(iconStack);
			Grid.SetColumn(iconColumn, 2);

			var detailGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			// The Auto column sizes to the picture's 150-wide request, the star column takes what
			// is left for price and variant, and the fixed 60 column matches iconColumn's
			// WidthRequest.
			detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
			detailGrid.Children.Add(imageStack);
			detailGrid.Children.Add(infoStack);
			detailGrid.Children.Add(iconColumn);

			// Divider
			var dividerImage = new CachedImage
			{
				Margin = new Thickness(0, 10, 0, 10),
				HeightRequest = 15,
				WidthRequest = 15,
				Source = "l10.png",
				Aspect = Aspect.AspectFit
			};
			var dividerGrid = new Grid();
			dividerGrid.Children.Add(dividerImage);

			var contentStack = new StackLayout();
			contentStack.Children.Add(nameStack);
			contentStack.Children.Add(detailGrid);
			// The divider image is the last child, so it appears below each row's details and
			// separates consecutive rows.
			contentStack.Children.Add(dividerGrid);

			var outerStack = new StackLayout
			{
				Margin = new Thickness(0, 10, 0, 0)
			};
			outerStack.Children.Add(contentStack);

			// The top margin of 10 on outerStack adds space above each row.
			return new ViewCell { View = outerStack };
		}
	}
}
