/*
 * Shows a gift sub-category page with two lists of g1 items. The lists are either restored from
 * _navigation.save_g1 or created empty, then replaced by a query result when the device is online.
 * The query is chosen from the last entries of _navigation.GiftsSelection, and its boolean results
 * show or hide the two selection grids. Each list cell is built in code, and its arrow image and
 * sub-list are registered in the cell's own name scope. The constructor clears save_g1 at the end,
 * so a saved copy is restored at most once.
 */
using FFImageLoading.Forms;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Find_a_Gift_sub_category : ContentPage
    {
        /// <summary>
        /// Outer list is the ItemsSource of mylist; index 0 receives the query's Item2 and index 1
        /// its Item1, so it must hold at least two inner lists before those assignments run.
        /// </summary>
        public List<List<g1>> l1 { get; set; }


        public Find_a_Gift_sub_category()
        {
            InitializeComponent();
            l1 = new List<List<g1>>();

           
            _navigation.navigate = true;
            _navigation.fileName = "g1_Find_a_Gift_sub_category.xaml";

            // On the first visit the flag is false, so two empty lists are created and the flag is
            // set; every later construction copies whatever save_g1 holds instead.
            if (_navigation.do_i_save_g1) { getList(); }
            else { getListFirst(); _navigation.do_i_save_g1 = true; }

            mylist.ItemsSource = l1;


            // When offline no query runs, so l1 keeps the restored or empty lists and both grids
            // keep their XAML visibility.
            if (CrossConnectivity.Current.IsConnected)
            {
                Tuple<List<g1>, List<g1>, bool, bool, string, List<g1>> t;
                // Reads the second-to-last selection, which needs at least two entries in
                // GiftsSelection; "General" takes the category query with only "General" as its
                // argument.
                if (_navigation.GiftsSelection[_navigation.GiftsSelection.Count - 2].name == "General")
                {
                    t = ForSearch.get_queries_g1_for_giftCategory("gift", "General");
                    _navigation.reply = t.Item5;
                    l1[0] = t.Item2;
                    l1[1] = t.Item1;
                    if (!t.Item3)
                    {
                        // The grid is both hidden and given zero height; when it is shown again
                        // its height becomes 100.
                        popular_selection_grid.IsVisible = false;
                        popular_selection_grid.HeightRequest = 0;
                    }
                    else
                    {
                        popular_selection_grid.IsVisible = true;
                        popular_selection_grid.HeightRequest = 100;
                    }
                    if (!t.Item4)
                    {
                        general_selection_grid.IsVisible = false;
                        general_selection_grid.HeightRequest = 0;
                    }
                    else
                    {
                        general_selection_grid.IsVisible = true;
                        general_selection_grid.HeightRequest = 100;
                    }
                }
                else if ((_navigation.GiftsSelection[_navigation.GiftsSelection.Count - 3].name == "Event") && (_navigation.GiftsSelection[_navigation.GiftsSelection.Count - 2].name != "Anniversary"))
                {

                    t = ForSearch.get_queries_g1_for_giftCategory("gift", "Event", _navigation.GiftsSelection[_navigation.GiftsSelection.Count - 2].name);

                    _navigation.reply = t.Item5;
                    l1[0] = t.Item2;
                    l1[1] = t.Item1;
                    if (!t.Item3)
                    {
                        popular_selection_grid.IsVisible = false;
                        popular_selection_grid.HeightRequest = 0;
                    }
                    else
                    {
                        popular_selection_grid.IsVisible = true;
                        popular_selection_grid.HeightRequest = 100;
                    }
                    if (!t.Item4)
                    {
                        general_selection_grid.IsVisible = false;
                        general_selection_grid.HeightRequest = 0;
                    }
                    else
                    {
                        general_selection_grid.IsVisible = true;
                        general_selection_grid.HeightRequest = 100;
                    }
                }
                else
                {
                    // Any other selection, including Event followed by Anniversary, is queried as
                    // a relationship by the second-to-last name.
                    t = ForSearch.get_queries_g1_for_relationship("gift" , _navigation.GiftsSelection[_navigation.GiftsSelection.Count - 2].name);

                    _navigation.reply = t.Item5;
                    l1[0] = t.Item2;
                    l1[1] = t.Item1;

                    if (!t.Item3)
                    {
                        popular_selection_grid.IsVisible = false;
                        popular_selection_grid.HeightRequest = 0;
                    }
                    else
                    {
                        popular_selection_grid.IsVisible = true;
                        popular_selection_grid.HeightRequest = 100;
                    }
                    if (!t.Item4)
                    {
                        general_selection_grid.IsVisible = false;
                        general_selection_grid.HeightRequest = 0;
                    }
                    else
                    {
                        general_selection_grid.IsVisible = true;
                        general_selection_grid.HeightRequest = 100;
                    }
                }
            }
            // Runs whether or not a query ran, after the lists and grids are settled.
            menu.ActivateSelectedButton(3);
            navbar.SetFindGiftAttribute(navbar.settingValueWhenPagesLoad);
            // Replaces save_g1 with a new empty list, so the next getList call adds nothing unless
            // save_g1 is filled again first.
            _navigation.save_g1 = new List<List<g1>>();
        }
        /// <summary>
        /// Appends the saved inner lists in their stored order; the same list objects are added,
        /// not copies.
        /// </summary>
        public void getList()
        {
            foreach( var item in _navigation.save_g1 )
            {
                l1.Add(item);
            }
        }
        /// <summary>
        /// Creates the two slots that the constructor's indexed assignments to l1[0] and l1[1]
        /// expect.
        /// </summary>
        public void getListFirst()
        {

            l1.Add(new List<g1>());
            l1.Add(new List<g1>());
        }
        /// <summary>
        /// Tap handler for a title row; it passes the tap on together with arrow_updown_img and
        /// popularlist.
        /// </summary>
        public async void popular_searches_up_down_arrow(object sender, EventArgs e)
        {
            ToggleableGridWithAnimation( sender, e, arrow_updown_img, popularlist  );
        }

        /// <summary>
        /// Tap handler for a cell's check image; it passes the sender and event on unchanged.
        /// </summary>
        public async void check_sub_list(object sender, EventArgs e)
        {
            AlterIsVisThenReOrientateArrowImage(sender, e);
            
        }

        /// <summary>
        /// Builds one list cell in code and returns it as object, the shape a DataTemplate factory
        /// takes. All bindings resolve against the item the cell displays.
        /// </summary>
        private object LoadSubCategoryCell()
        {
            var cell = new ViewCell();
            var cellScope = new NameScope();
            // Each cell gets its own name scope, so the names registered below are looked up per
            // cell and do not clash between cells.
            NameScope.SetNameScope(cell, cellScope);

            var cellLayout = new StackLayout { Spacing = 0 };

            var titleLayout = new StackLayout
            {
                HeightRequest = 50,
                Orientation = StackOrientation.Horizontal
            };
            // The whole title strip is shown only while the item's is_vis_title is true.
            titleLayout.SetBinding(VisualElement.IsVisibleProperty, "is_vis_title");

            var titleGrid = new Grid();

            var titleBackground = new CachedImage
            {
                Source = ImageSource.FromFile("bg_brown5.png"),
                Aspect = Aspect.Fill,
                WidthRequest = 390
            };
            titleGrid.Children.Add(titleBackground);

            // Negative spacing pulls the arrow holder 50 units back over the label's end.
            var titleRow = new StackLayout
            {
                Spacing = -50,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            var titleTap = new TapGestureRecognizer();
            // Tapping anywhere on the title row raises popular_searches_up_down_arrow.
            titleTap.Tapped += popular_searches_up_down_arrow;
            titleRow.GestureRecognizers.Add(titleTap);

            var titleLabel = new Label
            {
                Margin = new Thickness(20, 0, 0, 0),
                FontSize = 15,
                TextColor = Color.FromRgb(193, 190, 190),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            titleLabel.SetBinding(Label.TextProperty, "FacetName");
            titleRow.Children.Add(titleLabel);

            var arrowHolder = new StackLayout
            {
                Margin = new Thickness(10, 0, 10, 0),
                WidthRequest = 50
            };
            var arrowImage = new CachedImage
            {
                HeightRequest = 15,
                WidthRequest = 15,
                Aspect = Aspect.AspectFit,
                StyleId = "arrow_updown_img"
            };
            arrowImage.SetBinding(CachedImage.SourceProperty, "arrow_img");
            ((INameScope)cellScope).RegisterName("arrow_updown_img", arrowImage);
            arrowHolder.Children.Add(arrowImage);
            titleRow.Children.Add(arrowHolder);

            titleGrid.Children.Add(titleRow);
            titleLayout.Children.Add(titleGrid);
            cellLayout.Children.Add(titleLayout);

            var subList = new StackLayout
            {
                Margin = new Thickness(10, 0, 0, 0),
                StyleId = "popularlist"
            };
            // The sub-list is shown only while the item's is_vis_sub_title is true, independent of
            // the title strip.
            subList.SetBinding(VisualElement.IsVisibleProperty, "is_vis_sub_title");
            ((INameScope)cellScope).RegisterName("popularlist", subList);

            var subGrid = new Grid { Margin = new Thickness(10, 0, 0, 0) };

            var subRow = new StackLayout { Orientation = StackOrientation.Horizontal };

            var checkImage = new CachedImage
            {
                Aspect = Aspect.AspectFit,
                WidthRequest = 15,
                HeightRequest = 15
            };
            checkImage.SetBinding(CachedImage.SourceProperty, "imgsrc");
            var checkTap = new TapGestureRecognizer();
            // Only the check image is tappable in the sub row; tapping the label does nothing.
            checkTap.Tapped += check_sub_list;
            checkImage.GestureRecognizers.Add(checkTap);
            subRow.Children.Add(checkImage);

            var subLabel = new Label
            {
                Margin = new Thickness(10),
                FontSize = 13,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Text colour and text both come from the item, through txt_clr and Label.
            subLabel.SetBinding(Label.TextColorProperty, "txt_clr");
            subLabel.SetBinding(Label.TextProperty, "Label");
            subRow.Children.Add(subLabel);

            subGrid.Children.Add(subRow);
            subList.Children.Add(subGrid);
            cellLayout.Children.Add(subList);

            cell.View = cellLayout;
            return cell;
        }
    }
}
