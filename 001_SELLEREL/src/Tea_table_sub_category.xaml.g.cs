using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SELLEREL {
    public partial class Tea_table_sub_category : ContentPage {
        private StackLayout Header;
        private Grid default_header;
        private Label Title_lbl;
        private CachedImage search_stack_img;
        private Grid search_header;
        private Entry enter_search;
        private Grid main_layout;
        private Label sort_lbl;
        private CachedImage up_down_price_arrow;
        private ScrollView refine_result_string_listview;
        private StackLayout st_lv;
        private CustomRender.Listview_scroll_to_top loose_listview;
        private back_to_top bck_2_top;
        private Grid list_grams;
        private ListView ListView1;
        private Grid short_list;
        private ListView ListView2;
        private Grid main_search_layout;
        private ListView Refine_listview;
        private StackLayout error_stack;
        private Label error_lbl;
        private Grid search_loader_stack;
        private CachedImage im;
        private Botom_bar footer;
        private StackLayout search_footer;

        private void InitializeComponent() {
            var pageBackground = new Color(0.12549020349979401D, 0.10588235408067703D, 0.098039217293262482D, 1D);
            var sortTextColor = new Color(0.8784313797950745D, 0.7372549176216125D, 0.7137255072593689D, 1D);
            var doneTextColor = new Color(0.9529411792755127D, 0.7882353067398071D, 0.2862745225429535D, 1D);
            var greyTextColor = new Color(0.5411764979362488D, 0.529411792755127D, 0.5254902243614197D, 1D);

            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = pageBackground;
            NavigationPage.SetHasNavigationBar(this, false);

            var rootGrid = new Grid();
            var pageGrid = new Grid {
                RowSpacing = -1D,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Header
            Header = new StackLayout {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(Header, 0);
            var headerGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };

            default_header = new Grid { IsVisible = true };
            default_header.Children.Add(new CachedImage { Source = "bg_menu.jpg", Aspect = Aspect.Fill });
            var defaultHeaderRow = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var backStack = new StackLayout {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 50D
            };
            var backImage = new CachedImage {
                HeightRequest = 25D,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 25D,
                Source = "arrow_back.png",
                Aspect = Aspect.AspectFit
            };
            var backTap = new TapGestureRecognizer();
            backTap.Tapped += backbutton_click;
            backImage.GestureRecognizers.Add(backTap);
            backStack.Children.Add(backImage);
            defaultHeaderRow.Children.Add(backStack);

            var titleStack = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
            Title_lbl = new Label {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = new Color(0.95294117927551937D, 0.81960785388946533D, 0.454901963472366D, 1D),
                Text = "REFINE RESULTS",
                FontSize = 18D,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            titleStack.Children.Add(Title_lbl);
            defaultHeaderRow.Children.Add(titleStack);

            var searchStack = new StackLayout {
                WidthRequest = 50D,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            var searchTap = new TapGestureRecognizer();
            searchTap.Tapped += search_tap;
            searchStack.GestureRecognizers.Add(searchTap);
            search_stack_img = new CachedImage {
                IsVisible = true,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0D, 0D, 20D, 0D),
                HeightRequest = 25D,
                WidthRequest = 25D,
                Source = "search.png",
                Aspect = Aspect.AspectFit
            };
            searchStack.Children.Add(search_stack_img);
            defaultHeaderRow.Children.Add(searchStack);
            default_header.Children.Add(defaultHeaderRow);
            headerGrid.Children.Add(default_header);

            search_header = new Grid {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false
            };
            search_header.Children.Add(new CachedImage { Source = "bg_menu.jpg", Aspect = Aspect.Fill, WidthRequest = 390D });
            var searchRow = new StackLayout {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            var searchEntryStack = new StackLayout {
                Spacing = -150D,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            enter_search = new Entry {
                ReturnType = ReturnType.Done,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(30D, 0D, 0D, 0D),
                Placeholder = "Quick Search...",
                FontSize = 20D,
                PlaceholderColor = Color.White,
                TextColor = Color.White
            };
            enter_search.Completed += Enter_search_Completed;
            searchEntryStack.Children.Add(enter_search);
            var clearImage = new CachedImage {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 30D,
                WidthRequest = 30D,
                Source = "close5.png",
                Aspect = Aspect.AspectFill
            };
            var clearTap = new TapGestureRecognizer();
            clearTap.Tapped += cross_btn_tap;
            clearImage.GestureRecognizers.Add(clearTap);
            searchEntryStack.Children.Add(clearImage);
            searchRow.Children.Add(searchEntryStack);

            var cancelGrid = new Grid();
            var cancelTap = new TapGestureRecognizer();
            cancelTap.Tapped += cancel_tap;
            cancelGrid.GestureRecognizers.Add(cancelTap);
            cancelGrid.Children.Add(new Image {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 80D,
                HeightRequest = 60D,
                Source = "bg_row5.png",
                Aspect = Aspect.Fill
            });
            cancelGrid.Children.Add(new Label {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 20D,
                TextColor = Color.White,
                Text = "  Cancel  "
            });
            searchRow.Children.Add(cancelGrid);
            search_header.Children.Add(searchRow);
            headerGrid.Children.Add(search_header);
            Header.Children.Add(headerGrid);
            pageGrid.Children.Add(Header);

            // Main layout
            main_layout = new Grid {
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsVisible = true
            };
            Grid.SetRow(main_layout, 1);

            var mainStack = new StackLayout {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0D
            };
            var contentStack = new StackLayout {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0D
            };

            var sortGrid = new Grid();
            sortGrid.Children.Add(new CachedImage {
                Source = "bg_row4.jpg",
                HeightRequest = 75D,
                Aspect = Aspect.Fill,
                WidthRequest = 390D
            });
            var sortInnerGrid = new Grid {
                ColumnSpacing = 0D,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var sortStack = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            var sortTap = new TapGestureRecognizer();
            sortTap.Tapped += sort_stack_tap;
            sortStack.GestureRecognizers.Add(sortTap);
            var sortTextStack = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 10D
            };
            sortTextStack.Children.Add(new Label {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Opacity = 0.6D,
                TextColor = sortTextColor,
                Text = "SORT BY"
            });
            sort_lbl = new Label {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = sortTextColor,
                Text = "A-Z"
            };
            sortTextStack.Children.Add(sort_lbl);
            sortStack.Children.Add(sortTextStack);
            up_down_price_arrow = new CachedImage {
                Margin = new Thickness(10D, 0D, 0D, 0D),
                IsVisible = false,
                HeightRequest = 10D,
                WidthRequest = 10D,
                Source = "price_high.png",
                Aspect = Aspect.AspectFit
            };
            sortStack.Children.Add(up_down_price_arrow);
            sortStack.Children.Add(new CachedImage {
                Margin = new Thickness(10D, 0D, 0D, 0D),
                HeightRequest = 20D,
                WidthRequest = 20D,
                Source = "arrow_down.png",
                Aspect = Aspect.AspectFit
            });
            sortInnerGrid.Children.Add(sortStack);
            sortGrid.Children.Add(sortInnerGrid);
            contentStack.Children.Add(sortGrid);

            refine_result_string_listview = new ScrollView {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                IsVisible = false,
                Orientation = ScrollOrientation.Horizontal
            };
            st_lv = new StackLayout {
                HeightRequest = 30D,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Black,
                Orientation = StackOrientation.Horizontal
            };
            refine_result_string_listview.Content = st_lv;
            contentStack.Children.Add(refine_result_string_listview);

            var looseListStack = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            loose_listview = new CustomRender.Listview_scroll_to_top {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = pageBackground,
                SelectionMode = ListViewSelectionMode.None,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                HeightRequest = new OnIdiom<double> { Tablet = 1020D, Phone = 720D }
            };
            var looseTemplate = new DataTemplate();
            var looseTemplateLoader = new LooseTemplateLoader {
                parentValues = new object[] { looseTemplate, loose_listview, looseListStack, contentStack, mainStack, main_layout, pageGrid, rootGrid, this },
                root = this
            };
            ((IDataTemplate)looseTemplate).LoadTemplate = looseTemplateLoader.LoadDataTemplate;
            loose_listview.ItemTemplate = looseTemplate;
            looseListStack.Children.Add(loose_listview);
            contentStack.Children.Add(looseListStack);
            mainStack.Children.Add(contentStack);
            main_layout.Children.Add(mainStack);

            bck_2_top = new back_to_top {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0D, 0D, 0D, 10D),
                VerticalOptions = LayoutOptions.EndAndExpand,
                IsVisible = false
            };
            var backToTopTap = new TapGestureRecognizer();
            backToTopTap.Tapped += back_2_top_Tapped;
            bck_2_top.GestureRecognizers.Add(backToTopTap);
            main_layout.Children.Add(bck_2_top);

            // Grams picker
            list_grams = new Grid { IsVisible = false };
            var gramsBackground = new BoxView {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            var gramsBackgroundTap = new TapGestureRecognizer();
            gramsBackgroundTap.Tapped += background_Tapped;
            gramsBackground.GestureRecognizers.Add(gramsBackgroundTap);
            list_grams.Children.Add(gramsBackground);
            var gramsPanel = new StackLayout {
                BackgroundColor = pageBackground,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            var gramsDoneBar = new StackLayout {
                HeightRequest = 50D,
                BackgroundColor = Color.Black
            };
            var gramsDoneLabel = new Label {
                Margin = new Thickness(0D, 0D, 20D, 0D),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = doneTextColor,
                Text = "DONE"
            };
            var gramsDoneTap = new TapGestureRecognizer();
            gramsDoneTap.Tapped += Done_grms_tap;
            gramsDoneLabel.GestureRecognizers.Add(gramsDoneTap);
            gramsDoneBar.Children.Add(gramsDoneLabel);
            gramsPanel.Children.Add(gramsDoneBar);
            ListView1 = new ListView {
                HeightRequest = 150D,
                BackgroundColor = pageBackground,
                HasUnevenRows = false,
                SeparatorVisibility = SeparatorVisibility.None
            };
            var gramsTemplate = new DataTemplate();
            var gramsTemplateLoader = new GramsTemplateLoader {
                parentValues = new object[] { gramsTemplate, ListView1, gramsPanel, list_grams, main_layout, pageGrid, rootGrid, this },
                root = this
            };
            ((IDataTemplate)gramsTemplate).LoadTemplate = gramsTemplateLoader.LoadDataTemplate;
            ListView1.ItemTemplate = gramsTemplate;
            gramsPanel.Children.Add(ListView1);
            list_grams.Children.Add(gramsPanel);
            main_layout.Children.Add(list_grams);

            // Price picker
            short_list = new Grid { IsVisible = false };
            var priceBackground = new BoxView {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            var priceBackgroundTap = new TapGestureRecognizer();
            priceBackgroundTap.Tapped += background_Tapped1;
            priceBackground.GestureRecognizers.Add(priceBackgroundTap);
            short_list.Children.Add(priceBackground);
            var pricePanel = new StackLayout {
                BackgroundColor = pageBackground,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            var priceDoneBar = new StackLayout {
                HeightRequest = 50D,
                BackgroundColor = Color.Black
            };
            var priceDoneLabel = new Label {
                Margin = new Thickness(0D, 0D, 20D, 0D),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = doneTextColor,
                Text = "DONE"
            };
            var priceDoneTap = new TapGestureRecognizer();
            priceDoneTap.Tapped += Done_price_tap;
            priceDoneLabel.GestureRecognizers.Add(priceDoneTap);
            priceDoneBar.Children.Add(priceDoneLabel);
            pricePanel.Children.Add(priceDoneBar);
            ListView2 = new ListView {
                HeightRequest = 150D,
                BackgroundColor = pageBackground,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            var priceTemplate = new DataTemplate();
            var priceTemplateLoader = new PriceTemplateLoader {
                parentValues = new object[] { priceTemplate, ListView2, pricePanel, short_list, main_layout, pageGrid, rootGrid, this },
                root = this
            };
            ((IDataTemplate)priceTemplate).LoadTemplate = priceTemplateLoader.LoadDataTemplate;
            ListView2.ItemTemplate = priceTemplate;
            pricePanel.Children.Add(ListView2);
            short_list.Children.Add(pricePanel);
            main_layout.Children.Add(short_list);
            pageGrid.Children.Add(main_layout);

            // Refine list
            main_search_layout = new Grid { IsVisible = false };
            Grid.SetRow(main_search_layout, 1);
            Refine_listview = new ListView {
                SelectionMode = ListViewSelectionMode.None,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = pageBackground,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                HeightRequest = new OnIdiom<double> { Tablet = 1020D, Phone = 720D }
            };
            var refineTemplate = new DataTemplate();
            var refineTemplateLoader = new RefineTemplateLoader {
                parentValues = new object[] { refineTemplate, Refine_listview, main_search_layout, pageGrid, rootGrid, this },
                root = this
            };
            ((IDataTemplate)refineTemplate).LoadTemplate = refineTemplateLoader.LoadDataTemplate;
            Refine_listview.ItemTemplate = refineTemplate;
            main_search_layout.Children.Add(Refine_listview);
            pageGrid.Children.Add(main_search_layout);

            // Error message
            error_stack = new StackLayout {
                Margin = new Thickness(20D),
                IsVisible = false
            };
            Grid.SetRow(error_stack, 1);
            error_lbl = new Label {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 14D,
                TextColor = greyTextColor
            };
            error_stack.Children.Add(error_lbl);
            pageGrid.Children.Add(error_stack);

            // Loader
            search_loader_stack = new Grid { IsVisible = false };
            Grid.SetRow(search_loader_stack, 1);
            search_loader_stack.Children.Add(new BoxView {
                BackgroundColor = Color.Black,
                Opacity = 0.3D
            });
            var loaderStack = new StackLayout {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            im = new CachedImage {
                Source = "LOADER_GIF_IMG.gif",
                HeightRequest = 50D,
                WidthRequest = 50D,
                Aspect = Aspect.AspectFit
            };
            loaderStack.Children.Add(im);
            search_loader_stack.Children.Add(loaderStack);
            pageGrid.Children.Add(search_loader_stack);

            // Footer
            footer = new Botom_bar();
            Grid.SetRow(footer, 2);
            pageGrid.Children.Add(footer);

            search_footer = new StackLayout {
                HeightRequest = 200D,
                IsVisible = false,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(search_footer, 2);
            var searchFooterGrid = new Grid { VerticalOptions = LayoutOptions.EndAndExpand };
            searchFooterGrid.Children.Add(new CachedImage {
                HeightRequest = 60D,
                Source = "bg_row11.jpg",
                Aspect = Aspect.Fill,
                WidthRequest = 390D
            });
            var searchFooterRow = new StackLayout {
                Spacing = 0D,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            var clearAllStack = new StackLayout {
                Margin = new Thickness(0D, 0D, 25D, 0D),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50D,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var clearAllTap = new TapGestureRecognizer();
            clearAllTap.Tapped += clear_all_tap;
            clearAllStack.GestureRecognizers.Add(clearAllTap);
            clearAllStack.Children.Add(new Label {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 15D,
                TextColor = greyTextColor,
                Text = "CLEAR ALL"
            });
            searchFooterRow.Children.Add(clearAllStack);
            var doneSubListStack = new StackLayout {
                Margin = new Thickness(-15D, 0D, 0D, 0D),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50D,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var doneSubListTap = new TapGestureRecognizer();
            doneSubListTap.Tapped += Done_sub_list_tap;
            doneSubListStack.GestureRecognizers.Add(doneSubListTap);
            doneSubListStack.Children.Add(new Label {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 15D,
                TextColor = greyTextColor,
                Text = "DONE"
            });
            searchFooterRow.Children.Add(doneSubListStack);
            searchFooterGrid.Children.Add(searchFooterRow);
            search_footer.Children.Add(searchFooterGrid);
            pageGrid.Children.Add(search_footer);

            rootGrid.Children.Add(pageGrid);
            Content = rootGrid;
        }
    }
}
