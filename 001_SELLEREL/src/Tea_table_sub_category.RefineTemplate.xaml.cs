/*
 * Builds the visual tree for one row of a filter list: a title row showing a facet name with an
 * up/down arrow, and a sub-row with a tappable image beside a label. Every dynamic value comes
 * from bindings on the row's binding context: visibility of both rows, texts, images and the label
 * colour. Taps are forwarded to the root page: a tap on the title row goes to
 * popular_searches_up_down_arrow, and a tap on the sub-row image goes to check_sub_list. root must
 * be assigned before LoadDataTemplate runs, because both handlers are read from it while the cell
 * is built.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SELLEREL {
    public partial class Tea_table_sub_category : ContentPage {
        private sealed partial class RefineTemplateLoader {
            internal object[] parentValues;
            internal Tea_table_sub_category root;

            /// <summary>
            /// Returns a new ViewCell each time it is called, so each row gets its own controls and
            /// its own name scope.
            /// </summary>
            internal object LoadDataTemplate () {
                ViewCell viewCell = new ViewCell();
                StackLayout cellLayout = new StackLayout();
                StackLayout titleLayout = new StackLayout();
                Grid layout1 = new Grid();
                StackLayout layout2 = new StackLayout();
                Label label0 = new Label();
                StackLayout layout3 = new StackLayout();
                CachedImage arrow_updown_img = new CachedImage();
                StackLayout popularlist = new StackLayout();
                Grid layout4 = new Grid();
                StackLayout layout5 = new StackLayout();
                CachedImage image3 = new CachedImage();
                Label label1 = new Label();

                // A name scope per cell keeps the names arrow_updown_img and popularlist unique
                // within one row, so several rows can hold elements with the same names.
                NameScope nameScope = new NameScope();
                NameScope.SetNameScope(viewCell, nameScope);
                ((INameScope)nameScope).RegisterName("arrow_updown_img", arrow_updown_img);
                if (arrow_updown_img.StyleId == null) {
                    arrow_updown_img.StyleId = "arrow_updown_img";
                }
                ((INameScope)nameScope).RegisterName("popularlist", popularlist);
                if (popularlist.StyleId == null) {
                    popularlist.StyleId = "popularlist";
                }

                cellLayout.SetValue(StackLayout.SpacingProperty, 0.0);
                // Only the is_vis_title value controls whether the title row is shown. Its height
                // is fixed at 50.
                titleLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("is_vis_title"));
                titleLayout.SetValue(VisualElement.HeightRequestProperty, 50.0);
                titleLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
                {
                    CachedImage cachedImage = new CachedImage();
                    cachedImage.SetValue(CachedImage.SourceProperty, ImageSource.FromFile("bg_brown5.png"));
                    cachedImage.SetValue(CachedImage.AspectProperty, Aspect.Fill);
                    cachedImage.SetValue(VisualElement.WidthRequestProperty, 390.0);
                    // layout1 is a Grid and its children get no row or column, so they share cell
                    // 0,0. This image is added first and fills that cell as a background, and
                    // layout2 is drawn over it.
                    layout1.Children.Add(cachedImage);
                }
                // A spacing of -50 makes neighbouring children overlap by 50 units. The arrow
                // container is 50 wide, so it is pulled back over the end of the label area.
                layout2.SetValue(StackLayout.SpacingProperty, -50.0);
                layout2.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
                layout2.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
                {
                    TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                    // The gesture sits on the whole horizontal stack, so a tap on the name or on
                    // the arrow calls the same handler.
                    tapGestureRecognizer.Tapped += root.popular_searches_up_down_arrow;
                    layout2.GestureRecognizers.Add(tapGestureRecognizer);
                }
                label0.SetValue(View.MarginProperty, new Thickness(20.0, 0.0, 0.0, 0.0));
                label0.SetValue(Label.FontSizeProperty, 15.0);
                // The title colour is a fixed, opaque RGB value, unlike the sub-row label, whose
                // colour comes from a binding.
                label0.SetValue(Label.TextColorProperty, new Color(0.7568627595901489, 0.7450980544090271, 0.7450980544090271, 1.0));
                label0.SetBinding(Label.TextProperty, new Binding("FacetName"));
                label0.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
                label0.SetValue(View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
                label0.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
                layout2.Children.Add(label0);
                layout3.SetValue(View.MarginProperty, new Thickness(10.0, 0.0, 10.0, 0.0));
                layout3.SetValue(VisualElement.WidthRequestProperty, 50.0);
                arrow_updown_img.SetValue(VisualElement.HeightRequestProperty, 15.0);
                arrow_updown_img.SetValue(VisualElement.WidthRequestProperty, 15.0);
                // The arrow image comes from arrow_img, so the row's data decides whether it
                // points up or down.
                arrow_updown_img.SetBinding(CachedImage.SourceProperty, new Binding("arrow_img"));
                arrow_updown_img.SetValue(CachedImage.AspectProperty, Aspect.AspectFit);
                layout3.Children.Add(arrow_updown_img);
                layout2.Children.Add(layout3);
                layout1.Children.Add(layout2);
                titleLayout.Children.Add(layout1);
                cellLayout.Children.Add(titleLayout);

                // The sub-row is shown or hidden only through is_vis_sub_title, separately from
                // the title row.
                popularlist.SetBinding(VisualElement.IsVisibleProperty, new Binding("is_vis_sub_title"));
                popularlist.SetValue(View.MarginProperty, new Thickness(10.0, 0.0, 0.0, 0.0));
                layout4.SetValue(View.MarginProperty, new Thickness(10.0, 0.0, 0.0, 0.0));
                layout5.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
                image3.SetBinding(CachedImage.SourceProperty, new Binding("imgsrc"));
                image3.SetValue(CachedImage.AspectProperty, Aspect.AspectFit);
                image3.SetValue(VisualElement.WidthRequestProperty, 15.0);
                image3.SetValue(VisualElement.HeightRequestProperty, 15.0);
                {
                    TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                    // Only the small 15×15 image takes taps and calls check_sub_list. A tap on the
                    // label text beside it does nothing.
                    tapGestureRecognizer.Tapped += root.check_sub_list;
                    image3.GestureRecognizers.Add(tapGestureRecognizer);
                }
                layout5.Children.Add(image3);
                label1.SetValue(View.MarginProperty, new Thickness(10.0));
                label1.SetValue(Label.FontSizeProperty, 13.0);
                // Both the colour and the text are bound, so the row's data can restyle the label,
                // for example to mark a chosen entry.
                label1.SetBinding(Label.TextColorProperty, new Binding("txt_clr"));
                label1.SetBinding(Label.TextProperty, new Binding("Label"));
                label1.SetValue(View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
                label1.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
                layout5.Children.Add(label1);
                layout4.Children.Add(layout5);
                popularlist.Children.Add(layout4);
                cellLayout.Children.Add(popularlist);
                // The root StackLayout has zero spacing, so the title row and the sub-row sit
                // directly against each other.
                viewCell.View = cellLayout;
                return viewCell;
            }
        }
    }
}
