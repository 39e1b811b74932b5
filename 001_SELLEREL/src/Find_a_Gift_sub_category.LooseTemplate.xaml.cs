/*
 * Builds, in code, the view for one product row: a ViewCell with a tappable name, a product image,
 * a price with an optional "- for -" variant caption, and a right-hand column holding a favourite
 * icon, a divider and a shopping icon or quantity badge. LooseTemplateLoader keeps a reference to
 * the page and forwards its LoadDataTemplate call to the page method, which builds a fresh element
 * tree on every call. Every changing value comes from bindings against the row's binding context,
 * and taps are routed to the page handlers img_tap_for_more_info, img_tap_for_more_info1, fav_tap
 * and grid_tap_for_shoping. Last of all, four of the cell's elements are registered under names in
 * a scope attached to that cell.
 */
using Xamarin.Forms; 
using Xamarin.Forms.Internals;
using System.Net.Http; 
using Newtonsoft.Json; 
using Newtonsoft.Json.Linq; 
using Plugin.Connectivity;
using Plugin.Messaging;
using FFImageLoading.Forms;
using SELLEREL.CustomRender;

namespace SELLEREL
{ 
	public partial class Find_a_Gift_sub_category : ContentPage
    {
        /// <summary>
        /// Row loader of the product list (loose_listview): each row is LoadDataTemplate's.
        /// </summary>
        private sealed class LooseTemplateLoader
        {
            internal object[] parentValues;
            /// <summary>
            /// Page whose LoadDataTemplate builds the cells; it has to be assigned before
            /// LoadDataTemplate is called on the loader, or that call fails with a null reference.
            /// </summary>
            internal Find_a_Gift_sub_category root;

            /// <summary>
            /// Each call returns a new ViewCell from the page, so rows never share element or
            /// gesture recognizer instances.
            /// </summary>
            internal object LoadDataTemplate() => root.LoadDataTemplate();
        }

        /// <summary>
        /// Creates the recognizers, the labels and images that are referenced more than once, and
        /// then the nested layout, and returns the cell as object, the shape a DataTemplate load
        /// function takes.
        /// </summary>
        object LoadDataTemplate()
        {
            // Name and price taps both go to img_tap_for_more_info1, while the image tap goes to
            // img_tap_for_more_info. For each one the sender is the tapped view, whose binding
            // context is the row item.
            var nameTap = new TapGestureRecognizer();
            nameTap.Tapped += img_tap_for_more_info1;

            var imageTap = new TapGestureRecognizer();
            imageTap.Tapped += img_tap_for_more_info;

            var priceTap = new TapGestureRecognizer();
            // A separate recognizer instance is used for the price area even though its handler
            // matches the name's, because each recognizer is added to the GestureRecognizers of a
            // different view.
            priceTap.Tapped += img_tap_for_more_info1;

            var favTap = new TapGestureRecognizer();
            favTap.Tapped += fav_tap;

            var shopingTap = new TapGestureRecognizer();
            shopingTap.Tapped += grid_tap_for_shoping;

            // Fixed caption that sits beside variantLabel in a stack whose visibility is bound to
            // is_vis_variant_stack, so the two are shown or hidden together.
            var forLabel = new Label
            {
                Text="- for -",
                FontAttributes=FontAttributes.Italic,
                FontSize=14,
                VerticalOptions=LayoutOptions.CenterAndExpand,
                HorizontalOptions=LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment=TextAlignment.Center,
                Opacity=0.7,
                TextColor=Color.FromRgb(193,174,126),
            };
            // The font family is looked up by resource key, so the label follows any later change
            // to that resource; if the key is never defined, the label keeps its default font.
            forLabel.SetDynamicResource(Label.FontFamilyProperty, "AGaramondProItalic");

            var variantLabel = new Label
            {
                FontAttributes=FontAttributes.Italic,
                FontSize=14,
                VerticalOptions=LayoutOptions.CenterAndExpand,
                HorizontalOptions=LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment=TextAlignment.Center,
                Opacity=0.7,
                TextColor=Color.FromRgb(193,174,126),
            };
            // Only the text comes from the item; colour, size and opacity match forLabel so the
            // two read as one caption.
            variantLabel.SetBinding(Label.TextProperty, "VariantText");
            variantLabel.SetDynamicResource(Label.FontFamilyProperty, "AGaramondProItalic");

            // The icon source is bound to fav_typ_img, so the shown image follows the item's
            // property; tapping it raises fav_tap directly rather than the shopping tap further
            // down.
            var fav_img = new CachedImage()
            {
                StyleId="fav_img",
                HeightRequest=20,
                VerticalOptions=LayoutOptions.CenterAndExpand,
                HorizontalOptions=LayoutOptions.CenterAndExpand,
                WidthRequest=20,
                Aspect=Aspect.AspectFit,
                GestureRecognizers = { favTap }
            };
            // StyleId and the name registered at the end both use "fav_img", and both can be used
            // to pick this element out of a row.
            fav_img.SetBinding(CachedImage.SourceProperty, "fav_typ_img");

            // Fixed image whose visibility is bound; it has no recognizer of its own, and taps on
            // it reach shopingTap on the enclosing grid in row 2.
            var shoping_img = new CachedImage()
            {
                StyleId="shoping_img",
                HeightRequest=30,
                VerticalOptions=LayoutOptions.CenterAndExpand,
                HorizontalOptions=LayoutOptions.CenterAndExpand,
                WidthRequest=20,
                Source="shoppinglist.png",
                Aspect=Aspect.AspectFit
            };
            shoping_img.SetBinding(VisualElement.IsVisibleProperty, "shoping_img_isvisible");

            // Bold count text drawn over the yellow button image inside grms_grid; it is 40 wide
            // so it fits inside the 45-wide button.
            var grms_lbl = new Label()
            {
                StyleId="grms_lbl",
                FontSize=14,
                TextColor=Color.Black,
                FontAttributes=FontAttributes.Bold,
                VerticalOptions=LayoutOptions.CenterAndExpand,
                HorizontalOptions=LayoutOptions.CenterAndExpand,
                WidthRequest=40,
                HorizontalTextAlignment=TextAlignment.Center
            };
            grms_lbl.SetBinding(Label.TextProperty, "grms_lbl_text");
            grms_lbl.SetDynamicResource(Label.FontFamilyProperty, "AGaramondProBold");

            // Neither child is given a row or column, so both sit in cell 0,0 and the label, added
            // second, is drawn over the button image.
            var grms_grid = new Grid()
            {
                StyleId="grms_grid",
                HorizontalOptions= LayoutOptions.CenterAndExpand,
                Children=
                {
                    new CachedImage()
                    {
                        // A 45 by 45 request makes this button larger than the 20-wide shopping
                        // icon that shares its grid cell.
                        HeightRequest=45,
                        WidthRequest=45,
                        VerticalOptions=LayoutOptions.CenterAndExpand,
                        HorizontalOptions=LayoutOptions.CenterAndExpand,
                        Source="btn_yellow.png",
                        Aspect=Aspect.AspectFit
                    },
                    grms_lbl
                }
            };
            // grms_grid and the shopping icon sit in the same grid cell, each with its own
            // visibility binding, so the two item flags decide which of them appears.
            grms_grid.SetBinding(VisualElement.IsVisibleProperty, "grms_grid_isvisible");

            // Layout: an outer stack wraps a margin stack, which holds the name row, a
            // three-column grid (image, price, action column), and a small separator image.
            var viewCell = new ViewCell()
            {
                View = new StackLayout()
                {
                    Children =
                    {
                        new StackLayout()
                        {
                            // 20 units on the left and right, 10 on top and none at the bottom;
                            // the separator's own margins give the space below.
                            Margin = new Thickness(20, 10, 20, 0),
                            Children =
                            {
                                new StackLayout()
                                {
                                    // The name label is wrapped in a stack so that nameTap covers
                                    // the whole name row.
                                    Children =
                                    {
                                        new Label ()
                                        {
                                            // FillAndExpand lets the name take the full row width,
                                            // so the tap area is wider than the text.
                                            HorizontalOptions = LayoutOptions.FillAndExpand,
                                            VerticalOptions = LayoutOptions.CenterAndExpand,
                                            FontSize = 22,
                                            TextColor = Color.FromRgba(224,188,182,255),
                                        }.Bind(Label.TextProperty, "name")
                                    },
                                    GestureRecognizers = { nameTap }
                                },
                                new Grid
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    ColumnDefinitions =
                                    {
                                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                        new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) },
                                    },

                                    Children =
                                    {
                                        new StackLayout()
                                        {
                                            // Column 0 is Auto-sized, so its width follows this
                                            // 150 request, which includes the padding of 2.
                                            WidthRequest = 150,
                                            HeightRequest= 120,
                                            Padding=2,
                                            Children =
                                            {
                                                new CachedImage()
                                                {
                                                    // The placeholder is shown while the bound image
                                                    // loads; AspectFill crops to fill the box. Height is
                                                    // 120 on a tablet and 110 on a phone, and width is
                                                    // 150 on both.
                                                    VerticalOptions=LayoutOptions.FillAndExpand,
                                                    LoadingPlaceholder ="belvevo_default_image1.jpg",
                                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                                    Aspect=Aspect.AspectFill,
                                                    HeightRequest= new OnIdiom<double> { Tablet = 120, Phone = 110 },
                                                    WidthRequest= new OnIdiom<double> { Tablet = 150, Phone = 150 },
                                                    GestureRecognizers = { imageTap }
                                                }.Bind(CachedImage.SourceProperty, "image")
                                            }
                                        }.Column(0),

                                        new StackLayout()
                                        {
                                            Spacing=3,
                                            Margin=new Thickness(0),
                                            VerticalOptions=LayoutOptions.CenterAndExpand,
                                            HorizontalOptions=LayoutOptions.FillAndExpand,
                                            Children=
                                            {
                                                new Label()
                                                {
                                                    // The price sits in the Star column, which gets what
                                                    // is left once the Auto and 60-unit columns are laid
                                                    // out. For example, with 360 units inside the
                                                    // margins and the default column spacing of 6, it
                                                    // gets about 360 - 150 - 60 - 12 = 138.
                                                    HorizontalTextAlignment=TextAlignment.Center,
                                                    HorizontalOptions=LayoutOptions.CenterAndExpand,
                                                    VerticalOptions=LayoutOptions.CenterAndExpand,
                                                    FontSize=22,
                                                    TextColor=Color.FromRgba(224,188,182,255),
                                                }.Bind(Label.TextProperty, "price"),

                                                new StackLayout()
                                                {
                                                    HorizontalOptions=LayoutOptions.CenterAndExpand,
                                                    Spacing=3,
                                                    Children=
                                                    {
                                                        forLabel,
                                                        variantLabel
                                                    }
                                                }.Bind(StackLayout.IsVisibleProperty, "is_vis_variant_stack"),
                                            },
                                            GestureRecognizers = { priceTap }
                                        }.Column(1),

                                        new Grid()
                                        {
                                            WidthRequest = 60,
                                            VerticalOptions = LayoutOptions.CenterAndExpand,
                                            HorizontalOptions = LayoutOptions.EndAndExpand,
                                            Children=
                                            {
                                                new StackLayout()
                                                {
                                                    // Horizontal stack with no spacing: a thin vertical
                                                    // image placed directly against the three-row action
                                                    // grid.
                                                    Orientation=StackOrientation.Horizontal,
                                                    Spacing=0,
                                                    Children=
                                                    {
                                                        new CachedImage()
                                                        {
                                                            // Aspect.Fill stretches the image to exactly 10 by
                                                            // 110, the height matching the phone image height.
                                                            HeightRequest= 110,
                                                            WidthRequest= 10,
                                                            Source="lll1.png",
                                                            Aspect=Aspect.Fill
                                                        },

                                                        new Grid()
                                                        {
                                                            RowSpacing= 0,
                                                            HorizontalOptions = LayoutOptions.FillAndExpand,
                                                            RowDefinitions=
                                                            {
                                                                new RowDefinition{ Height= new GridLength (1,GridUnitType.Star) },
                                                                new RowDefinition { Height= new GridLength (10,GridUnitType.Absolute) },
                                                                new RowDefinition { Height= new GridLength (1,GridUnitType.Star) }
                                                            },
                                                            Children=
                                                            {
                                                                new StackLayout()
                                                                {
                                                                    // Rows 0 and 2 are Star and row 1 is a fixed 10,
                                                                    // with no row spacing, so the height is split
                                                                    // evenly. For example, at 110 high each Star row
                                                                    // gets (110 - 10) / 2 = 50.
                                                                    HorizontalOptions=LayoutOptions.CenterAndExpand,
                                                                    Children=
                                                                    {
                                                                        fav_img
                                                                    }
                                                                }.Row(0),

                                                                new CachedImage()
                                                                {
                                                                    Margin=new Thickness(-5,0,0,0),
                                                                    WidthRequest=50,
                                                                    HorizontalOptions=LayoutOptions.FillAndExpand,
                                                                    Source="lb2.png",
                                                                    Aspect=Aspect.Fill
                                                                }.Row(1),

                                                                new Grid()
                                                                {
                                                                    HorizontalOptions= LayoutOptions.CenterAndExpand,
                                                                    Children=
                                                                    {
                                                                        new StackLayout()
                                                                        {
                                                                            // This stack and grms_grid overlap in one cell, so a
                                                                            // tap on either the shopping icon or the badge
                                                                            // raises grid_tap_for_shoping through shopingTap.
                                                                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                                            Children =
                                                                            {
                                                                                shoping_img
                                                                            }
                                                                        },
                                                                        grms_grid
                                                                    },
                                                                    GestureRecognizers = { shopingTap }
                                                                }.Row(2)
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }.Column(2)
                                    }
                                },

                                new Grid()
                                {
                                    Children=
                                    {
                                        new CachedImage()
                                        {
                                            // Decorative separator with 10 units above and below,
                                            // which spaces one row from the next.
                                            Margin=new Thickness(0,10,0,10),
                                            HeightRequest=15,
                                            WidthRequest=15,
                                            Source="l10.png",
                                            Aspect=Aspect.AspectFit
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            };

            // The scope is attached to this cell alone, and each call creates a new one. That lets
            // every row register the same four names without clashing, and a lookup by name from
            // an element resolves to the copy in its own row.
            var nameScope = new NameScope();
            NameScope.SetNameScope(viewCell, nameScope);
            ((INameScope)nameScope).RegisterName("fav_img", fav_img);
            ((INameScope)nameScope).RegisterName("shoping_img", shoping_img);
            ((INameScope)nameScope).RegisterName("grms_grid", grms_grid);
            ((INameScope)nameScope).RegisterName("grms_lbl", grms_lbl);

            // The cell has no binding context of its own here; the bindings above resolve only
            // once the list gives the cell its item.
            return viewCell;
        }
	}
}
