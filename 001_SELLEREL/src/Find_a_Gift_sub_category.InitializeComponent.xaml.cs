/*
 * Builds the whole page in code: a three-row grid holds a header, a content area and a footer.
 * Each row stacks several views, and their IsVisible flags decide which one shows. Tap and
 * Completed events are wired to the page's handlers. The four list views get DataTemplates whose
 * loaders receive the page and an array of their enclosing views.
 */
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using SELLEREL.CustomRender;
using SELLEREL.model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{

	public partial class Find_a_Gift_sub_category : ContentPage
	{
		public StackLayout Header { get; private set; }
		public Grid default_header { get; private set; }
		public Label Title_lbl { get; private set; }
		public CachedImage search_stack_img { get; private set; }
		/// <summary>
		/// Hidden at start; it shares one header cell with default_header.
		/// </summary>
		public Grid search_header { get; private set; }
		public Entry enter_search { get; private set; }
		/// <summary>
		/// Shares row 1 with main_search_layout, error_stack and search_loader_stack.
		/// </summary>
		public Grid main_layout { get; private set; }
		public Label sort_lbl { get; private set; }
		public CachedImage up_down_price_arrow { get; private set; }
		public ScrollView refine_result_string_listview { get; private set; }
		public StackLayout st_lv { get; private set; }
		public Listview_scroll_to_top loose_listview { get; private set; }
		public back_to_top bck_2_top { get; private set; }
		public Grid list_grams { get; private set; }
		public ListView ListView1 { get; private set; }
		public Grid short_list { get; private set; }
		public ListView ListView2 { get; private set; }
		public Grid main_search_layout { get; private set; }
		public ListView Refine_listview { get; private set; }
		public StackLayout error_stack { get; private set; }
		public Label error_lbl { get; private set; }
		public Grid search_loader_stack { get; private set; }
		public CachedImage im { get; private set; }
		public Botom_bar footer { get; private set; }
		public StackLayout search_footer { get; private set; }

		/// <summary>
		/// Assigns every property above and sets Content last. The templates are created only after
		/// page_grid and content_grid exist, because each loader's parentValues includes them.
		/// </summary>
		private void InitializeComponent()
		{
			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			BackgroundColor = Color.FromHex("#201B19");
			NavigationPage.SetHasNavigationBar(this, false);

			//default header
			var back_tap = new TapGestureRecognizer();
			back_tap.Tapped += backbutton_click;
			var back_img = new CachedImage
			{
				HeightRequest = 25,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 25,
				Source = "arrow_back.png",
				Aspect = Aspect.AspectFit,
				GestureRecognizers = { back_tap }
			};
			var back_stack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				WidthRequest = 50,
				Children = { back_img }
			};

			Title_lbl = new Label
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				TextColor = Color.FromHex("#F3D174"),
				Text = "REFINE RESULTS",
				FontSize = 18,
				HorizontalTextAlignment = TextAlignment.Center,
				LineBreakMode = LineBreakMode.TailTruncation
			};
			var title_stack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Children = { Title_lbl }
			};

			var search_gesture = new TapGestureRecognizer();
			search_gesture.Tapped += search_tap;
			search_stack_img = new CachedImage
			{
				IsVisible = true,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Margin = new Thickness(0, 0, 20, 0),
				HeightRequest = 25,
				WidthRequest = 25,
				Source = "search.png",
				Aspect = Aspect.AspectFit
			};
			var search_stack = new StackLayout
			{
				WidthRequest = 50,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				GestureRecognizers = { search_gesture },
				Children = { search_stack_img }
			};

			default_header = new Grid
			{
				IsVisible = true,
				Children = {
					new CachedImage { Source = "bg_menu.jpg", Aspect = Aspect.Fill },
					new StackLayout
					{
						Orientation = StackOrientation.Horizontal,
						VerticalOptions = LayoutOptions.FillAndExpand,
						Children = { back_stack, title_stack, search_stack }
					}
				}
			};

			//search header
			enter_search = new Entry
			{
				ReturnType = ReturnType.Done,
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Placeholder = "Quick Search...",
				Margin = new Thickness(30, 0, 0, 0),
				FontSize = 20,
				PlaceholderColor = Color.White,
				TextColor = Color.White
			};
			enter_search.Completed += Enter_search_Completed;

			var cross_tap = new TapGestureRecognizer();
			cross_tap.Tapped += cross_btn_tap;
			var cross_img = new CachedImage
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				HeightRequest = 30,
				WidthRequest = 30,
				Source = "close5.png",
				Aspect = Aspect.AspectFill,
				GestureRecognizers = { cross_tap }
			};

			var cancel_gesture = new TapGestureRecognizer();
			cancel_gesture.Tapped += cancel_tap;
			var cancel_grid = new Grid
			{
				GestureRecognizers = { cancel_gesture },
				Children = {
					new Image
					{
						VerticalOptions = LayoutOptions.CenterAndExpand,
						HorizontalOptions = LayoutOptions.EndAndExpand,
						WidthRequest = 80,
						HeightRequest = 60,
						Source = "bg_row5.png",
						Aspect = Aspect.Fill
					},
					new Label
					{
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						FontSize = 20,
						TextColor = Color.White,
						Text = "  Cancel  "
					}
				}
			};

			search_header = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				IsVisible = false,
				Children = {
					new CachedImage { Source = "bg_menu.jpg", Aspect = Aspect.Fill, WidthRequest = 390 },
					new StackLayout
					{
						VerticalOptions = LayoutOptions.FillAndExpand,
						Orientation = StackOrientation.Horizontal,
						Children = {
							new StackLayout
							{
								Spacing = -150,
								HorizontalOptions = LayoutOptions.FillAndExpand,
								Orientation = StackOrientation.Horizontal,
								Children = { enter_search, cross_img }
							},
							cancel_grid
						}
					}
				}
			};

			Header = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				Children = {
					new Grid
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = { default_header, search_header }
					}
				}
			};
			Grid.SetRow(Header, 0);

			//sort bar
			sort_lbl = new Label
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromHex("#E0BCB6"),
				Text = "A-Z"
			};
			up_down_price_arrow = new CachedImage
			{
				Margin = new Thickness(10, 0, 0, 0),
				IsVisible = false,
				HeightRequest = 10,
				WidthRequest = 10,
				Source = "price_high.png",
				Aspect = Aspect.AspectFit
			};
			var sort_gesture = new TapGestureRecognizer();
			sort_gesture.Tapped += sort_stack_tap;
			var sort_stack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				GestureRecognizers = { sort_gesture },
				Children = {
					new StackLayout
					{
						Orientation = StackOrientation.Horizontal,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						Spacing = 10,
						Children = {
							new Label
							{
								HorizontalOptions = LayoutOptions.FillAndExpand,
								VerticalOptions = LayoutOptions.CenterAndExpand,
								Opacity = 0.6,
								TextColor = Color.FromHex("#E0BCB6"),
								Text = "SORT BY"
							},
							sort_lbl
						}
					},
					up_down_price_arrow,
					new CachedImage
					{
						Margin = new Thickness(10, 0, 0, 0),
						HeightRequest = 20,
						WidthRequest = 20,
						Source = "arrow_down.png",
						Aspect = Aspect.AspectFit
					}
				}
			};
			var sort_grid = new Grid
			{
				IsVisible = false,
				Children = {
					new CachedImage { Source = "bg_row4.jpg", HeightRequest = 75, Aspect = Aspect.Fill, WidthRequest = 390 },
					new Grid
					{
						ColumnSpacing = 0,
						VerticalOptions = LayoutOptions.FillAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = { sort_stack }
					}
				}
			};

			st_lv = new StackLayout
			{
				HeightRequest = 30,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				BackgroundColor = Color.Black,
				Orientation = StackOrientation.Horizontal
			};
			refine_result_string_listview = new ScrollView
			{
				HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
				VerticalScrollBarVisibility = ScrollBarVisibility.Never,
				IsVisible = false,
				Orientation = ScrollOrientation.Horizontal,
				Content = st_lv
			};

			loose_listview = new Listview_scroll_to_top
			{
				VerticalScrollBarVisibility = ScrollBarVisibility.Never,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.FromHex("#201B19"),
				SelectionMode = ListViewSelectionMode.None,
				HasUnevenRows = true,
				SeparatorVisibility = SeparatorVisibility.None,
				HeightRequest = new OnIdiom<double> { Tablet = 1020, Phone = 720 }
			};
			var loose_list_stack = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children = { loose_listview }
			};
			var content_stack = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 0,
				Children = { sort_grid, refine_result_string_listview, loose_list_stack }
			};
			var outer_content_stack = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 0,
				Children = { content_stack }
			};

			//back to top
			var back_to_top_gesture = new TapGestureRecognizer();
			back_to_top_gesture.Tapped += back_2_top_Tapped;
			bck_2_top = new back_to_top
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0, 0, 0, 10),
				VerticalOptions = LayoutOptions.EndAndExpand,
				IsVisible = false,
				GestureRecognizers = { back_to_top_gesture }
			};

			//grams list
			var grams_background_gesture = new TapGestureRecognizer();
			grams_background_gesture.Tapped += background_Tapped;
			var grams_done_gesture = new TapGestureRecognizer();
			grams_done_gesture.Tapped += Done_grms_tap;
			ListView1 = new ListView
			{
				HeightRequest = 150,
				BackgroundColor = Color.FromHex("#201B19"),
				HasUnevenRows = true,
				SeparatorVisibility = SeparatorVisibility.None
			};
			var grams_stack = new StackLayout
			{
				BackgroundColor = Color.FromHex("#201B19"),
				VerticalOptions = LayoutOptions.EndAndExpand,
				Children = {
					new StackLayout
					{
						HeightRequest = 50,
						BackgroundColor = Color.Black,
						Children = {
							new Label
							{
								Margin = new Thickness(0, 0, 20, 0),
								HorizontalOptions = LayoutOptions.EndAndExpand,
								VerticalOptions = LayoutOptions.CenterAndExpand,
								TextColor = Color.FromHex("#F3C949"),
								Text = "DONE",
								GestureRecognizers = { grams_done_gesture }
							}
						}
					},
					ListView1
				}
			};
			list_grams = new Grid
			{
				IsVisible = false,
				Children = {
					new BoxView
					{
						VerticalOptions = LayoutOptions.FillAndExpand,
						BackgroundColor = Color.Transparent,
						GestureRecognizers = { grams_background_gesture }
					},
					grams_stack
				}
			};

			//price list
			var price_background_gesture = new TapGestureRecognizer();
			price_background_gesture.Tapped += background_Tapped1;
			var price_done_gesture = new TapGestureRecognizer();
			price_done_gesture.Tapped += Done_price_tap;
			ListView2 = new ListView
			{
				HeightRequest = 150,
				BackgroundColor = Color.FromHex("#201B19"),
				HasUnevenRows = true,
				SeparatorVisibility = SeparatorVisibility.None
			};
			var price_stack = new StackLayout
			{
				BackgroundColor = Color.FromHex("#201B19"),
				VerticalOptions = LayoutOptions.EndAndExpand,
				Children = {
					new StackLayout
					{
						HeightRequest = 50,
						BackgroundColor = Color.Black,
						Children = {
							new Label
							{
								Margin = new Thickness(0, 0, 20, 0),
								HorizontalOptions = LayoutOptions.EndAndExpand,
								VerticalOptions = LayoutOptions.CenterAndExpand,
								TextColor = Color.FromHex("#F3C949"),
								Text = "DONE",
								GestureRecognizers = { price_done_gesture }
							}
						}
					},
					ListView2
				}
			};
			short_list = new Grid
			{
				IsVisible = false,
				Children = {
					new BoxView
					{
						VerticalOptions = LayoutOptions.FillAndExpand,
						BackgroundColor = Color.Transparent,
						GestureRecognizers = { price_background_gesture }
					},
					price_stack
				}
			};

			main_layout = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				IsVisible = true,
				Children = { outer_content_stack, bck_2_top, list_grams, short_list }
			};
			Grid.SetRow(main_layout, 1);

			//search results
			Refine_listview = new ListView
			{
				SelectionMode = ListViewSelectionMode.None,
				VerticalOptions = LayoutOptions.Fill,
				BackgroundColor = Color.FromHex("#201B19"),
				HasUnevenRows = true,
				SeparatorVisibility = SeparatorVisibility.None,
				HeightRequest = new OnIdiom<double> { Tablet = 1020, Phone = 720 }
			};
			main_search_layout = new Grid
			{
				IsVisible = false,
				Children = { Refine_listview }
			};
			Grid.SetRow(main_search_layout, 1);

			//error
			error_lbl = new Label
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				FontSize = 14,
				TextColor = Color.FromHex("#8A8786")
			};
			error_stack = new StackLayout
			{
				Margin = new Thickness(20),
				IsVisible = false,
				Children = { error_lbl }
			};
			Grid.SetRow(error_stack, 1);

			//loader
			im = new CachedImage
			{
				Source = "LOADER_GIF_IMG.gif",
				HeightRequest = 50,
				WidthRequest = 50,
				Aspect = Aspect.AspectFit
			};
			search_loader_stack = new Grid
			{
				IsVisible = false,
				Children = {
					new BoxView { BackgroundColor = Color.Black, Opacity = 0.3 },
					new StackLayout
					{
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						Children = { im }
					}
				}
			};
			Grid.SetRow(search_loader_stack, 1);

			//footers
			footer = new Botom_bar();
			Grid.SetRow(footer, 2);

			var clear_all_gesture = new TapGestureRecognizer();
			clear_all_gesture.Tapped += clear_all_tap;
			var done_sub_list_gesture = new TapGestureRecognizer();
			done_sub_list_gesture.Tapped += Done_sub_list_tap;
			search_footer = new StackLayout
			{
				HeightRequest = 200,
				IsVisible = false,
				VerticalOptions = LayoutOptions.EndAndExpand,
				Orientation = StackOrientation.Horizontal,
				Children = {
					new Grid
					{
						VerticalOptions = LayoutOptions.EndAndExpand,
						Children = {
							new CachedImage { HeightRequest = 60, Source = "bg_row11.jpg", Aspect = Aspect.Fill, WidthRequest = 390 },
							new StackLayout
							{
								Spacing = 0,
								VerticalOptions = LayoutOptions.CenterAndExpand,
								HorizontalOptions = LayoutOptions.FillAndExpand,
								Orientation = StackOrientation.Horizontal,
								Children = {
									new StackLayout
									{
										Margin = new Thickness(0, 0, 25, 0),
										HorizontalOptions = LayoutOptions.FillAndExpand,
										HeightRequest = 50,
										VerticalOptions = LayoutOptions.FillAndExpand,
										GestureRecognizers = { clear_all_gesture },
										Children = {
											new Label
											{
												HorizontalOptions = LayoutOptions.CenterAndExpand,
												VerticalOptions = LayoutOptions.CenterAndExpand,
												FontSize = 15,
												TextColor = Color.FromHex("#8A8786"),
												Text = "CLEAR ALL"
											}
										}
									},
									new StackLayout
									{
										Margin = new Thickness(-15, 0, 0, 0),
										HorizontalOptions = LayoutOptions.FillAndExpand,
										HeightRequest = 50,
										VerticalOptions = LayoutOptions.FillAndExpand,
										GestureRecognizers = { done_sub_list_gesture },
										Children = {
											new Label
											{
												HorizontalOptions = LayoutOptions.CenterAndExpand,
												VerticalOptions = LayoutOptions.CenterAndExpand,
												FontSize = 15,
												TextColor = Color.FromHex("#8A8786"),
												Text = "DONE"
											}
										}
									}
								}
							}
						}
					}
				}
			};
			Grid.SetRow(search_footer, 2);

			//page layout
			var page_grid = new Grid
			{
				RowSpacing = -1,
				VerticalOptions = LayoutOptions.FillAndExpand,
				RowDefinitions = {
					new RowDefinition { Height = 50 },
					new RowDefinition { Height = GridLength.Star },
					new RowDefinition { Height = GridLength.Auto }
				},
				Children = { Header, main_layout, main_search_layout, error_stack, search_loader_stack, footer, search_footer }
			};
			var content_grid = new Grid
			{
				Children = { page_grid }
			};

			//item templates
			var loose_loader = new LooseTemplateLoader { root = this };
			var loose_template = new DataTemplate(loose_loader.LoadDataTemplate);
			loose_loader.parentValues = new object[] { loose_template, loose_listview, loose_list_stack, content_stack, outer_content_stack, main_layout, page_grid, content_grid, this };
			loose_listview.ItemTemplate = loose_template;

			var grams_loader = new GramsTemplateLoader { root = this };
			var grams_template = new DataTemplate(grams_loader.LoadDataTemplate);
			grams_loader.parentValues = new object[] { grams_template, ListView1, grams_stack, list_grams, main_layout, page_grid, content_grid, this };
			ListView1.ItemTemplate = grams_template;

			var price_loader = new PriceTemplateLoader { root = this };
			var price_template = new DataTemplate(price_loader.LoadDataTemplate);
			price_loader.parentValues = new object[] { price_template, ListView2, price_stack, short_list, main_layout, page_grid, content_grid, this };
			ListView2.ItemTemplate = price_template;

			var refine_loader = new RefineTemplateLoader { root = this };
			var refine_template = new DataTemplate(refine_loader.LoadDataTemplate);
			refine_loader.parentValues = new object[] { refine_template, Refine_listview, main_search_layout, page_grid, content_grid, this };
			Refine_listview.ItemTemplate = refine_template;

			Content = content_grid;
		}
	}
}
