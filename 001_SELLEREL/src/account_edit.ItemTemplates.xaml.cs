/*
 * Builds the row templates for four drop-down ListViews on the account edit page and attaches them
 * to ListView1, ListView, ListView_day and ListView_month. Each template lambda makes a ViewCell
 * holding a padded Grid with one centred grey Label bound to the item, plus a TapGestureRecognizer
 * that routes taps on the row to that list's handler. All four list fields must already be set
 * when load_item_templates runs, or the assignments at the end throw.
 */
using Xamarin.Forms;

namespace SELLEREL
{
	public partial class account_edit : ContentPage
	{
		/* item templates of the drop-down lists */
		void load_item_templates()
		{
			// The lambda runs once per cell the ListView creates, so each row gets its own label,
			// grid and tap recognizer.
			DataTemplate typecode_dataTemplate = new DataTemplate(() =>
			{
				Label CTypeCodelbl = new Label();
				Grid CTypeCodegrid = new Grid(); 
				ViewCell viewCell = new ViewCell();

				{
					// The tap is attached to the whole grid, so a tap anywhere in the row,
					// including the 10-unit top and bottom padding, reaches title_item_tapped.
					CTypeCodegrid.Padding = new Thickness(0, 10, 0, 10);
					var tapGestureRecognizer = new TapGestureRecognizer();
					tapGestureRecognizer.Tapped += title_item_tapped;
					CTypeCodegrid.GestureRecognizers.Add(tapGestureRecognizer);
				};

				CTypeCodelbl.HorizontalTextAlignment = TextAlignment.Center;
				CTypeCodelbl.FontSize = 15;

				// Opaque grey (138, 135, 134, alpha 255), the same colour in all four templates.
				CTypeCodelbl.TextColor = Color.FromRgba(138, 135, 134, 255);
				// Shows the item's "txt" property; an item without it shows an empty label.
				CTypeCodelbl.SetBinding(Label.TextProperty, "txt");
				CTypeCodegrid.Children.Add(CTypeCodelbl);

				viewCell.View = CTypeCodegrid;
				return viewCell;

			});


			DataTemplate country_Template = new DataTemplate(() =>
			{
				Label CountryName_Label = new Label();
				Grid country_grid = new Grid();
				ViewCell viewCell = new ViewCell();
				{
					country_grid.Padding = new Thickness(0, 10, 0, 10);
					var tapGestureRecognizer = new TapGestureRecognizer();
					tapGestureRecognizer.Tapped += country_ListView_ItemSelected;
					country_grid.GestureRecognizers.Add(tapGestureRecognizer);
				};

				CountryName_Label.HorizontalTextAlignment = TextAlignment.Center;
				CountryName_Label.FontSize = 15;

				CountryName_Label.TextColor = Color.FromRgba(138, 135, 134, 255);
				// Country rows show the item's CountryName property.
				CountryName_Label.SetBinding(Label.TextProperty, "CountryName");
				country_grid.Children.Add(CountryName_Label);

				viewCell.View = country_grid;
				return viewCell;
			});



			DataTemplate day_Template = new DataTemplate(() =>
			{
				Label day_Label = new Label();
				Grid day_grid = new Grid();
				ViewCell viewCell = new ViewCell();
				{
					day_grid.Padding = new Thickness(0, 10, 0, 10);
					var tapGestureRecognizer = new TapGestureRecognizer();
					tapGestureRecognizer.Tapped += day_ListView_ItemSelected;
					day_grid.GestureRecognizers.Add(tapGestureRecognizer);
				};

				day_Label.HorizontalTextAlignment = TextAlignment.Center;
				day_Label.FontSize = 15;

				day_Label.TextColor = Color.FromRgba(138, 135, 134, 255);
				// "." binds the item itself, so a day entry shows its ToString() text; the item 5
				// shows "5".
				day_Label.SetBinding(Label.TextProperty, ".");
				day_grid.Children.Add(day_Label);

				viewCell.View = day_grid;
				return viewCell;
			});



			DataTemplate month_Template = new DataTemplate(() =>
			{
				Label month_Label = new Label();
				Grid month_grid = new Grid();
				ViewCell viewCell = new ViewCell();
				{
					month_grid.Padding = new Thickness(0, 10, 0, 10);
					var tapGestureRecognizer = new TapGestureRecognizer();
					tapGestureRecognizer.Tapped += month_ListView_ItemSelected;
					month_grid.GestureRecognizers.Add(tapGestureRecognizer);
				};

				month_Label.HorizontalTextAlignment = TextAlignment.Center;
				month_Label.FontSize = 15;

				month_Label.TextColor = Color.FromRgba(138, 135, 134, 255);
				// Months also bind the whole item, as the day rows do.
				month_Label.SetBinding(Label.TextProperty, ".");
				month_grid.Children.Add(month_Label);

				viewCell.View = month_grid;
				return viewCell;
			});


			/* attach to the lists */

			ListView1.ItemTemplate = typecode_dataTemplate;

			// The field named ListView holds the country list.
			ListView.ItemTemplate = country_Template;

			ListView_day.ItemTemplate = day_Template;

			ListView_month.ItemTemplate = month_Template;
		}
	}
}
