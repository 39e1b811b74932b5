/*
 * Builds the page in code as a three-row grid: a 50-unit header, a filling content row and an
 * auto-height footer. Rows 1 and 2 stack several panels in the same cell, such as the list, the
 * refine panel, the error text, the loading overlay and the two footers. Only their IsVisible
 * values decide which one shows. Taps and search completion go to the page's handlers.
 */
using FFImageLoading.Forms;
using SELLEREL.CustomRender;
using Xamarin.Forms;

namespace SELLEREL
{
    public partial class Find_a_Tea_sub_category : ContentPage
    {
        private Grid super_grid;
        private StackLayout Header;
        private Grid default_header;
        private Label Title_lbl;
        private CachedImage search_stack_img;
        /// <summary>
        /// Shares a cell with default_header and starts hidden, so the two headers swap by
        /// visibility.
        /// </summary>
        private Grid search_header;
        private Entry enter_search;
        private Grid main_layout;
        private Label sort_lbl;
        private CachedImage up_down_price_arrow;
        private StackLayout refined_is_true_stack;
        private ScrollView refine_result_string_listview;
        private StackLayout st_lv;
        private Listview_scroll_to_top loose_listview;
        private back_to_top bck_2_top;
        /// <summary>
        /// Overlays the list inside main_layout; its full-size transparent BoxView catches taps
        /// outside the picker.
        /// </summary>
        private Grid list_grams;
        private BoxView background_boxview;
        private ListView ListView1;
        private Grid short_list;
        private ListView ListView2;
        private StackLayout main_search_layout;
        private StackLayout Refine_listview;
        private StackLayout error_stack;
        private Label error_lbl;
        private Grid search_loader_stack;
        private CachedImage im;
        private Botom_bar footer;
        private StackLayout search_footer;

        private void InitializeComponent()
        {
            var pageBackground = Color.FromHex("#201B19");
            var titleColor = Color.FromHex("#F3D174");
            var sortColor = Color.FromHex("#E0BCB6");
            var greyColor = Color.FromHex("#8A8784");

            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = pageBackground;
            NavigationPage.SetHasNavigationBar(this, false);

            var contentGrid = new Grid();

            super_grid = new Grid
            {
                RowSpacing = -1,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            super_grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            super_grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            super_grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Header
            Header = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(Header, 0);

            var headerGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };

            default_header = new Grid { IsVisible = true };
            default_header.Children.Add(new CachedImage
            {
                Source = "bg_menu.jpg",
                Aspect = Aspect.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            var defaultHeaderRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var backStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 50
            };
            var backImage = new CachedImage
            {
                HeightRequest = 25,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 25,
                Source = "arrow_back.png",
                Aspect = Aspect.AspectFit
            };
            var backTap = new TapGestureRecognizer();
            backTap.Tapped += backbutton_click;
            backImage.GestureRecognizers.Add(backTap);
            backStack.Children.Add(backImage);
            defaultHeaderRow.Children.Add(backStack);

            var titleStack = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
            Title_lbl = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = titleColor,
                FontSize = 18,
                Text = "REFINE RESULTS",
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            titleStack.Children.Add(Title_lbl);
            defaultHeaderRow.Children.Add(titleStack);

            var searchStack = new StackLayout
            {
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            var searchTap = new TapGestureRecognizer();
            searchTap.Tapped += search_tap;
            searchStack.GestureRecognizers.Add(searchTap);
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
            searchStack.Children.Add(search_stack_img);
            defaultHeaderRow.Children.Add(searchStack);

            default_header.Children.Add(defaultHeaderRow);
            headerGrid.Children.Add(default_header);

            search_header = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false
            };
            search_header.Children.Add(new Image
            {
                Source = "bg_menu.jpg",
                Aspect = Aspect.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            var searchHeaderRow = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            var searchEntryStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            enter_search = new Entry
            {
                ReturnType = ReturnType.Done,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(30, 0, 0, 0),
                Placeholder = "Quick Search...",
                FontSize = 20,
                PlaceholderColor = Color.White,
                TextColor = Color.White
            };
            enter_search.Completed += Enter_search_Completed;
            searchEntryStack.Children.Add(enter_search);

            var crossImage = new Image
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 30,
                WidthRequest = 30,
                Source = "close5.png",
                Aspect = Aspect.AspectFill
            };
            var crossTap = new TapGestureRecognizer();
            crossTap.Tapped += cross_btn_tap;
            crossImage.GestureRecognizers.Add(crossTap);
            searchEntryStack.Children.Add(crossImage);
            searchHeaderRow.Children.Add(searchEntryStack);

            var cancelGrid = new Grid();
            var cancelTap = new TapGestureRecognizer();
            cancelTap.Tapped += cancel_tap;
            cancelGrid.GestureRecognizers.Add(cancelTap);
            cancelGrid.Children.Add(new Image
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 80,
                HeightRequest = 60,
                Source = "bg_row5.png",
                Aspect = Aspect.Fill
            });
            cancelGrid.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 20,
                TextColor = Color.White,
                Text = "  Cancel  "
            });
            searchHeaderRow.Children.Add(cancelGrid);

            search_header.Children.Add(searchHeaderRow);
            headerGrid.Children.Add(search_header);
            Header.Children.Add(headerGrid);
            super_grid.Children.Add(Header);

            // Main layout
            main_layout = new Grid
            {
                Margin = new Thickness(0, 2, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsVisible = true
            };
            Grid.SetRow(main_layout, 1);

            var mainStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };
            var mainInnerStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };

            var sortRefineGrid = new Grid();
            sortRefineGrid.Children.Add(new CachedImage
            {
                Source = "bg_row11.jpg",
                HeightRequest = 75,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            var sortRefineColumns = new Grid
            {
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            sortRefineColumns.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            sortRefineColumns.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var sortStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(sortStack, 0);
            var sortTap = new TapGestureRecognizer();
            sortTap.Tapped += sort_stack_tap;
            sortStack.GestureRecognizers.Add(sortTap);

            var sortTextStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0
            };
            sortTextStack.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Opacity = 0.6,
                TextColor = sortColor,
                Text = "SORT BY"
            });
            sort_lbl = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = sortColor,
                Text = "A-Z"
            };
            sortTextStack.Children.Add(sort_lbl);
            sortStack.Children.Add(sortTextStack);

            up_down_price_arrow = new CachedImage
            {
                Margin = new Thickness(10, 0, 0, 0),
                IsVisible = false,
                HeightRequest = 10,
                WidthRequest = 10,
                Source = "price_high.png",
                Aspect = Aspect.AspectFit
            };
            sortStack.Children.Add(up_down_price_arrow);
            sortStack.Children.Add(new CachedImage
            {
                Margin = new Thickness(10, 0, 0, 0),
                HeightRequest = 15,
                WidthRequest = 15,
                Source = "arrow_down.png",
                Aspect = Aspect.AspectFit
            });
            sortRefineColumns.Children.Add(sortStack);

            var refineStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(refineStack, 1);
            var refineTap = new TapGestureRecognizer();
            refineTap.Tapped += Refine_stack_tap;
            refineStack.GestureRecognizers.Add(refineTap);
            refineStack.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = sortColor,
                Text = "REFINE",
                Opacity = 0.6
            });
            refineStack.Children.Add(new CachedImage
            {
                Margin = new Thickness(10, 0, 0, 0),
                HeightRequest = 10,
                WidthRequest = 10,
                Source = "arrow_right.png",
                Aspect = Aspect.AspectFit
            });
            sortRefineColumns.Children.Add(refineStack);

            refined_is_true_stack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Spacing = 0,
                BackgroundColor = Color.Black
            };
            Grid.SetColumn(refined_is_true_stack, 1);
            var refinedTap = new TapGestureRecognizer();
            refinedTap.Tapped += Refine_stack_tap;
            refined_is_true_stack.GestureRecognizers.Add(refinedTap);

            var refinedInnerStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            refinedInnerStack.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = greyColor,
                Text = "REFINED"
            });
            refinedInnerStack.Children.Add(new CachedImage
            {
                Margin = new Thickness(10, 0, 0, 0),
                HeightRequest = 15,
                WidthRequest = 15,
                Source = "tick_yellow.png",
                Aspect = Aspect.AspectFit
            });
            refined_is_true_stack.Children.Add(refinedInnerStack);
            sortRefineColumns.Children.Add(refined_is_true_stack);

            sortRefineGrid.Children.Add(sortRefineColumns);
            mainInnerStack.Children.Add(sortRefineGrid);

            mainInnerStack.Children.Add(new CachedImage
            {
                Margin = new Thickness(0, 0, 0, 0),
                HeightRequest = 2,
                Source = "l7.png",
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            refine_result_string_listview = new ScrollView
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                IsVisible = false,
                Orientation = ScrollOrientation.Horizontal
            };
            st_lv = new StackLayout
            {
                HeightRequest = 30,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Black,
                Orientation = StackOrientation.Horizontal
            };
            refine_result_string_listview.Content = st_lv;
            mainInnerStack.Children.Add(refine_result_string_listview);

            var looseListStack = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            loose_listview = new Listview_scroll_to_top
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = pageBackground,
                SelectionMode = ListViewSelectionMode.None,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            var looseListHeight = new OnIdiom<double> { Tablet = 1020, Phone = 720 };
            loose_listview.HeightRequest = looseListHeight;

            var looseTemplate = new DataTemplate();
            var looseTemplateLoader = new LooseTemplateLoader();
            looseTemplateLoader.parentValues = new object[] { looseTemplate, loose_listview, looseListStack, mainInnerStack, mainStack, main_layout, super_grid, contentGrid, this };
            looseTemplateLoader.root = this;
            ((Xamarin.Forms.Internals.IDataTemplate)looseTemplate).LoadTemplate = looseTemplateLoader.LoadDataTemplate;
            loose_listview.ItemTemplate = looseTemplate;
            looseListStack.Children.Add(loose_listview);
            mainInnerStack.Children.Add(looseListStack);
            mainStack.Children.Add(mainInnerStack);
            main_layout.Children.Add(mainStack);

            bck_2_top = new back_to_top
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 10),
                VerticalOptions = LayoutOptions.EndAndExpand,
                IsVisible = false
            };
            var backToTopTap = new TapGestureRecognizer();
            backToTopTap.Tapped += back_2_top_Tapped;
            bck_2_top.GestureRecognizers.Add(backToTopTap);
            main_layout.Children.Add(bck_2_top);

            // Weight pick list
            list_grams = new Grid { IsVisible = false };
            background_boxview = new BoxView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            var backgroundTap = new TapGestureRecognizer();
            backgroundTap.Tapped += background_Tapped;
            background_boxview.GestureRecognizers.Add(backgroundTap);
            list_grams.Children.Add(background_boxview);

            var gramsStack = new StackLayout
            {
                BackgroundColor = pageBackground,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            var gramsBar = new StackLayout
            {
                HeightRequest = 50,
                BackgroundColor = Color.Black
            };
            var gramsDone = new Label
            {
                Margin = new Thickness(0, 0, 20, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = titleColor,
                Text = "DONE"
            };
            var gramsDoneTap = new TapGestureRecognizer();
            gramsDoneTap.Tapped += Done_grms_tap;
            gramsDone.GestureRecognizers.Add(gramsDoneTap);
            gramsBar.Children.Add(gramsDone);
            gramsStack.Children.Add(gramsBar);

            ListView1 = new ListView
            {
                HeightRequest = 150,
                BackgroundColor = pageBackground,
                SelectionMode = ListViewSelectionMode.None,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            var gramsTemplate = new DataTemplate();
            var gramsTemplateLoader = new GramsTemplateLoader();
            gramsTemplateLoader.parentValues = new object[] { gramsTemplate, ListView1, gramsStack, list_grams, main_layout, super_grid, contentGrid, this };
            gramsTemplateLoader.root = this;
            ((Xamarin.Forms.Internals.IDataTemplate)gramsTemplate).LoadTemplate = gramsTemplateLoader.LoadDataTemplate;
            ListView1.ItemTemplate = gramsTemplate;
            gramsStack.Children.Add(ListView1);
            list_grams.Children.Add(gramsStack);
            main_layout.Children.Add(list_grams);

            // Price pick list
            short_list = new Grid { IsVisible = false };
            var shortListBackground = new BoxView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            var shortListBackgroundTap = new TapGestureRecognizer();
            shortListBackgroundTap.Tapped += background_Tapped1;
            shortListBackground.GestureRecognizers.Add(shortListBackgroundTap);
            short_list.Children.Add(shortListBackground);

            var shortListStack = new StackLayout
            {
                BackgroundColor = pageBackground,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            var shortListBar = new StackLayout
            {
                HeightRequest = 50,
                BackgroundColor = Color.Black
            };
            var priceDone = new Label
            {
                Margin = new Thickness(0, 0, 20, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.FromHex("#F3C949"),
                Text = "DONE"
            };
            var priceDoneTap = new TapGestureRecognizer();
            priceDoneTap.Tapped += Done_price_tap;
            priceDone.GestureRecognizers.Add(priceDoneTap);
            shortListBar.Children.Add(priceDone);
            shortListStack.Children.Add(shortListBar);

            ListView2 = new ListView
            {
                HeightRequest = 150,
                BackgroundColor = pageBackground,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            var priceTemplate = new DataTemplate();
            var priceTemplateLoader = new PriceTemplateLoader();
            priceTemplateLoader.parentValues = new object[] { priceTemplate, ListView2, shortListStack, short_list, main_layout, super_grid, contentGrid, this };
            priceTemplateLoader.root = this;
            ((Xamarin.Forms.Internals.IDataTemplate)priceTemplate).LoadTemplate = priceTemplateLoader.LoadDataTemplate;
            ListView2.ItemTemplate = priceTemplate;
            shortListStack.Children.Add(ListView2);
            short_list.Children.Add(shortListStack);
            main_layout.Children.Add(short_list);

            super_grid.Children.Add(main_layout);

            // Refine layout
            main_search_layout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false
            };
            Grid.SetRow(main_search_layout, 1);
            var refineScroll = new ScrollView
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = pageBackground
            };
            Refine_listview = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0)
            };
            refineScroll.Content = Refine_listview;
            main_search_layout.Children.Add(refineScroll);
            super_grid.Children.Add(main_search_layout);

            // Error message
            error_stack = new StackLayout
            {
                Margin = new Thickness(0, 75, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false
            };
            Grid.SetRow(error_stack, 1);
            error_lbl = new Label
            {
                Margin = new Thickness(20),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 14,
                TextColor = greyColor,
                Text = "dfd"
            };
            error_stack.Children.Add(error_lbl);
            super_grid.Children.Add(error_stack);

            // Loading overlay
            search_loader_stack = new Grid { IsVisible = false };
            Grid.SetRow(search_loader_stack, 1);
            search_loader_stack.Children.Add(new BoxView
            {
                BackgroundColor = Color.Black,
                Opacity = 0.3
            });
            var loaderStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            im = new CachedImage
            {
                Source = "LOADER_GIF_IMG.gif",
                HeightRequest = 50,
                WidthRequest = 50,
                Aspect = Aspect.AspectFit
            };
            loaderStack.Children.Add(im);
            search_loader_stack.Children.Add(loaderStack);
            super_grid.Children.Add(search_loader_stack);

            // Footers
            footer = new Botom_bar { IsVisible = true };
            Grid.SetRow(footer, 2);
            super_grid.Children.Add(footer);

            search_footer = new StackLayout
            {
                HeightRequest = 70,
                IsVisible = false,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetRow(search_footer, 2);

            var searchFooterGrid = new Grid { VerticalOptions = LayoutOptions.EndAndExpand };
            searchFooterGrid.Children.Add(new CachedImage
            {
                Source = "bg_row11.jpg",
                HeightRequest = 70,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            var footerButtons = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            var resetStack = new StackLayout
            {
                Margin = new Thickness(0, 0, 25, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 70,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var resetTap = new TapGestureRecognizer();
            resetTap.Tapped += clear_all_tap;
            resetStack.GestureRecognizers.Add(resetTap);
            resetStack.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 15,
                TextColor = greyColor,
                Text = "RESET"
            });
            footerButtons.Children.Add(resetStack);

            var applyStack = new StackLayout
            {
                Margin = new Thickness(-15, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var applyTap = new TapGestureRecognizer();
            applyTap.Tapped += Done_sub_list_tap;
            applyStack.GestureRecognizers.Add(applyTap);
            applyStack.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 15,
                TextColor = greyColor,
                Text = "APPLY"
            });
            footerButtons.Children.Add(applyStack);

            searchFooterGrid.Children.Add(footerButtons);
            search_footer.Children.Add(searchFooterGrid);
            super_grid.Children.Add(search_footer);

            contentGrid.Children.Add(super_grid);
            Content = contentGrid;
        }
    }
}
