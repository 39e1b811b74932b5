/*
 * Favourites page, assembled in code by InitializeComponent, that shows favourites held in the
 * local store App.favourites_db. Loading runs from the constructor through page_settings and
 * on_page_load to get_favourites. get_favourites binds three lists to the store's groups "1", "2"
 * and "3"; each row has a tap box that removes the favourite on the server or locally and then
 * reloads. get_favourites then fills the size pickers through last_viewed and, unless it is
 * already running inside that call, calls Onloadmethod to copy server favourites into the store
 * and rebuild once more. Closing either size overlay, with Done or a background tap, opens
 * MakeAnOrder with the picked index.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using SharpRaven;
using SELLEREL;
using System.Threading;
using System.Diagnostics;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class favourit : ContentPage
    {
        /// <summary>
        /// Views created by InitializeComponent, which each constructor calls first; every later
        /// use of these fields depends on that order.
        /// </summary>
        private StackLayout Header;
        private Label Title_lbl;
        private StackLayout search_stack_img;
        private Grid main_layout;
        private ListView loose_listview;
        private Grid list_qty;
        private ListView ListView1;
        private Grid list_grams;
        private ListView ListView2;
        private StackLayout error_stack;
        private Botom_bar footer;
        private StackLayout search_footer;

        /// <summary>
        /// Index chosen in the Itemsize picker. It is written by array_items and the picker's
        /// change handler, and order_list_loose passes it to MakeAnOrder for group "1".
        /// </summary>
        private int previewddl_loose;
        /// <summary>
        /// Counterpart for the itemsize_grams picker. It is written by array_items_arab and its
        /// change handler, and order_list passes it on for group "2".
        /// </summary>
        private int previewddl_gram;
        /// <summary>
        /// Starts at 1. The first back-arrow tap pops the page and sets it to 0; after that, taps
        /// only call TW_Api.Check_connection.
        /// </summary>
        int arrow_tap = 1;
        /// <summary>
        /// Favourite id that delete_favourite_item removes. It is used as text for the server and
        /// converted to int for the local store, so it must hold an integer string.
        /// </summary>
        string detele_favid;
        /// <summary>
        /// True only while Onloadmethod's own call to get_favourites runs.
        /// </summary>
        private bool syncing_favourites;
        /// <summary>
        /// Default constructor. It takes the page title from Tea.Alternative, sets a dark
        /// background and hides the navigation bar, adapts the header for Arabic, then
        /// page_settings wires the back arrow and starts loading. Any exception in these steps is
        /// written to debug output, and the page keeps whatever state it had reached.
        /// </summary>
        public favourit()
        {
            InitializeComponent();
            try
            {
                this.Title = Tea.Alternative;
                this.BackgroundColor = Color.FromRgb(33, 30, 26);
                NavigationPage.SetHasNavigationBar(this, false);

                // Lists every stored favourite's ItemId to debug output before anything is shown.
                foreach (var o in App.favourites_db.GetItems())
                {
                    Debug.WriteLine("  databaseoutpuy>" + o.ItemId);
                }

                Debug.WriteLine("_old>==>" + Globals.Languange_Changed_old);
                // Arabic mirrors the header, replaces the title with a fixed Arabic string and
                // sets that title's font and size.
                if (Globals.IsArabic)
                {
                    Header.FlowDirection = FlowDirection.RightToLeft;
                    Title_lbl.Text = "محبوبتي";
                    Title_lbl.FontFamily = "ProductSansRegular";
                    Title_lbl.FontSize = 15;

                }
                page_settings();
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Excepton in fav per change>" + ex.StackTrace);
            }
        }
        /// <summary>
        /// Edit mode changes only the header direction and title and skips page_settings, so it
        /// sets up neither the back-arrow handler on backbutton nor any list loading.
        /// </summary>
        public favourit(bool edit_mode)
        {
            InitializeComponent();
            if (edit_mode)
            {
                Header.FlowDirection = FlowDirection.LeftToRight;
                Title_lbl.Text = "EDIT FAVOURITES";
            }
            else
            {
                // Same setup as the default constructor, but without its try/catch, its debug dump
                // and its change to the Arabic title's font.
                this.Title = Tea.Alternative;
                this.BackgroundColor = Color.FromRgb(33, 30, 26);
                NavigationPage.SetHasNavigationBar(this, false);

                if (Globals.IsArabic)
                {
                    Header.FlowDirection = FlowDirection.RightToLeft;
                    Title_lbl.Text = "محبوبتي";
                }
                page_settings();
            }
        }
        /// <summary>
        /// Resets the page's Title property; the header's Title_lbl keeps its text.
        /// </summary>
        public void Change()
        {
            this.Title = "FAVOURITES";
        }


        /// <summary>
        /// Adds one tap recogniser to backbutton, then loads the page; calling this twice would add
        /// a second handler and load twice.
        /// </summary>
        private void page_settings()
        {
            var tapGestureRecognizer1 = new TapGestureRecognizer();
            backbutton.SetValue(BackgroundColorProperty, Color.Transparent);
            tapGestureRecognizer1.Tapped += (s, e) =>
            {

                // A tap after the pop has started finds arrow_tap at 0 and does not pop again.
                if (arrow_tap == 1)
                {
                    this.Navigation.PopAsync(false);
                    arrow_tap = 0;
                }

                else
                {
                    TW_Api.Check_connection();
                }

            };
            backbutton.SetValue(BackgroundColorProperty, Color.Transparent);
            backbutton.GestureRecognizers.Add(tapGestureRecognizer1);

            on_page_load();
        }

        /// <summary>
        /// For Arabic, the body runs right to left while the title stays left to right, and the
        /// search image holder fills the remaining header width.
        /// </summary>
        private void on_page_load()
        {
            if (Globals.IsArabic)
            {
                main_layout.FlowDirection = FlowDirection.RightToLeft;
                Title_lbl.FlowDirection = FlowDirection.LeftToRight;
                search_stack_img.HorizontalOptions = LayoutOptions.FillAndExpand;

            }
            get_favourites();
        }

        /// <summary>
        /// Rebuilds the three lists from the store. The body itself has no await, so although it is
        /// declared async void it runs to completion synchronously; only the tap handlers inside
        /// the templates await.
        /// </summary>
        public async void get_favourites()
        {
            Busy.Status(true);
            // The lists are built when the store holds at least one favourite of any group;
            // otherwise the empty-state branch below runs.
            if (App.favourites_db.GetItems().Count >= 1)
            {
                // Row template for group "1": the name label sits at column 0 row 0 and a spacer
                // at column 0 row 1. The tap box fills column 1 across both rows, and the Done
                // label spans columns 0 to 5 of row 0.
                var datatemplate_loose = new DataTemplate(() =>
                {
                    Grid gridview = new Grid
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand

                    };

                    Label lbl_item = new Label
                    {
                        TextColor = Color.FromRgb(242, 207, 73),
                        FontSize = 20,
                        FontFamily = "ProductSansRegular",
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Margin = new Thickness(20, 0, 0, 0),
                        VerticalTextAlignment = TextAlignment.Center,
                        FlowDirection = Globals.IsArabic ? FlowDirection.RightToLeft : FlowDirection.LeftToRight,
                        HorizontalTextAlignment = Globals.IsArabic ? TextAlignment.End : TextAlignment.Start,

                    };
                    // Row text comes from each item's TRANSLATION property.
                    lbl_item.SetBinding(Label.TextProperty, "TRANSLATION");
                    // Grid.Children.Add(view, left, right, top, bottom) treats right and bottom as
                    // exclusive, so this fills exactly cell (0,0).
                    gridview.Children.Add(lbl_item, 0, 1, 0, 1);

                    BoxView box_view_img = new BoxView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.FromHex("#1F1913")
                    };
                    var tap_to_fav = new TapGestureRecognizer();
                    // The handler reads the row's Teavariety from the Grid's binding context, so
                    // the box must stay a direct child of gridview for the casts to succeed.
                    tap_to_fav.Tapped += async (s, e) =>
                    {
                        // Blocks the handling thread for 500 ms before the row is read.
                        Thread.Sleep(500);
                        Debug.WriteLine(((Teavariety)((Grid)((BoxView)s).Parent).BindingContext).NEW_STATUS);
                        // This template lowercases NEW_STATUS and compares it with "true"; the
                        // other two templates compare the raw text with "True".
                        if (((Teavariety)((Grid)((BoxView)s).Parent).BindingContext).NEW_STATUS.ToString().ToLower()== "true")
                        {
                            // A favourite whose NEW_STATUS is true is removed through
                            // delete_from_favourites, and getitem reloads the page.
                            await TW_Api.delete_from_favourites(((Teavariety)((Grid)((BoxView)s).Parent).BindingContext).ID.ToString());
                            getitem();
                        }
                        else
                        {
                            if (App.favourites_db.GetItems().Count >= 0)
                            {
                                try
                                {
                                    string id = ((Teavariety)((Grid)((BoxView)s).Parent).BindingContext).ID.ToString();
                                    // When online, the server delete decides the path. A non-null
                                    // reply reloads the lists and refreshes favourites through
                                    // add_favourite(false). A null reply falls back to
                                    // Globals.remove_item, as does being offline.
                                    if (TW_Api.Check_connection(true))
                                    {
                                        var json_data = await TW_Api.delete_fav_item(id);

                                        if (json_data != null)
                                        {
                                            getitem();
                                            await Globals.add_favourite(false);
                                        }
                                        else
                                        {
                                            await Globals.remove_item(id);
                                        }

                                    }
                                    else
                                    {
                                        await Globals.remove_item(id);
                                    }

                                }
                                catch (Exception ex)
                                {
                                    Debug.WriteLine("Error in removing favourite>" + ex.StackTrace);
                                }
                            }
                        }
                        
                    };

                    BoxView box_view_lin = new BoxView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent
                    };

                    gridview.Children.Add(box_view_lin, 0, 1, 1, 2);
                    box_view_img.GestureRecognizers.Add(tap_to_fav);
                    gridview.Children.Add(box_view_img, 1, 2, 0, 2);
                    Label lbl_done = new Label
                    {
                        Margin = new Thickness(0, 0, 20, 0),
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        TextColor = Color.FromHex("#F3C949"),
                        FlowDirection = Globals.IsArabic ? FlowDirection.RightToLeft : FlowDirection.LeftToRight
                    };

                    lbl_done.Text = Globals.GetResource("MenuView_Done");
                    // The Done text is the localized MenuView_Done resource.
                    gridview.Children.Add(lbl_done, 0, 6, 0, 1);

                    ViewCell blocklistcell = null;
                    // iOS rows get a 10-unit top margin; Android rows are wrapped with none.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        blocklistcell = new ViewCell()
                        {
                            View = new StackLayout()
                            {
                                Children =
                            {
                                gridview,

                            }
                            },



                        };

                    }
                    else
                    {
                        blocklistcell = new ViewCell()
                            {
                                View = new StackLayout()
                                {
                                    Margin=new Thickness(0,10,0,0),
                                    Children =
                            {
                                gridview,

                            }
                                }

                            };
                    }

                    return blocklistcell;
                });
                // Device.OnIdiom takes the phone value first, giving 1020 on phones and 720 on
                // tablets; this replaces the height set in InitializeComponent.
                loose_listview.SetValue(Xamarin.Forms.ListView.HeightRequestProperty, Device.OnIdiom(1020, 720));
                loose_listview.ItemTemplate = datatemplate_loose;

                // Group "1" quantities are summed for Order.Check_if_favourite_editable; for
                // example, favourites with quantities 1, 2 and 1 pass 4, together with false.
                var items = App.favourites_db.GetItems("1");
                int favitemcount = 0;
                foreach (var o in items)
                {
                    favitemcount = favitemcount + o.Quantity;
                    Debug.WriteLine("  databaseoutpuy>" + o.Quantity);
                }
                Order.Check_if_favourite_editable(favitemcount,false);

                // The source is read from the store again rather than reusing items.
                loose_listview.SetValue(Xamarin.Forms.ListView.ItemsSourceProperty, App.favourites_db.GetItems("1"));

                stack_search_text.HorizontalOptions = LayoutOptions.FillAndExpand;
                // Row template for group "2" on ListView1: the name spans rows 0 to 1, the spacer
                // sits at row 2 and the tap box covers rows 0 to 2 of column 1.
                var datatemplate = new DataTemplate(() =>
                {
                    Grid gridview = new Grid
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand

                    };

                    Label lbl_item = new Label
                    {
                        TextColor = Color.FromRgb(242, 207, 73),
                        FontSize = 20,
                        FontFamily = "ProductSansRegular",
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        FlowDirection = Globals.IsArabic ? FlowDirection.RightToLeft : FlowDirection.LeftToRight,
                        Margin = new Thickness(20, 0, 0, 0),
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = Globals.IsArabic ? TextAlignment.End : TextAlignment.Start,
                    };
                    lbl_item.SetBinding(Label.TextProperty, "TRANSLATION");
                    gridview.Children.Add(lbl_item, 0, 1, 0, 2);

                    BoxView box_view_checkbox = new BoxView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.FromHex("#1F1913")


                    };

                    var tap_to_cart = new TapGestureRecognizer();
                    tap_to_cart.Tapped += async (s, e) =>
                    {
                        Thread.Sleep(500);
                        // The result of this check is not used; the later Check_connection(true)
                        // picks the online or offline path.
                        TW_Api.Check_connection();
                        // Exact comparison: only the NEW_STATUS text "True" takes the
                        // delete_from_favourites path.
                        if (((Teavariety)((Grid)((BoxView)s).Parent).BindingContext).NEW_STATUS.ToString()=="True")
                        {
                                await TW_Api.delete_from_favourites(((Teavariety)((Grid)((BoxView)s).Parent).BindingContext).ID.ToString());
                                getitem();
                        }
                        else
                        {

                            if (App.favourites_db.GetItems().Count >= 0)
                            {
                                try
                                {
                                    string id = ((Teavariety)((Grid)((BoxView)s).Parent).BindingContext).ID.ToString();
                                    if (TW_Api.Check_connection(true))
                                    {
                                        var json_data = await TW_Api.delete_fav_item(id);
                                        if (json_data != null)
                                        {
                                            getitem();
                                            await Globals.add_favourite(false);
                                        }
                                        else
                                        {
                                            await Globals.remove_item(id);
                                        }

                                    }
                                    else
                                    {
                                        await Globals.remove_item(id);
                                    }

                                }
                                catch (Exception ex)
                                {
                                    Debug.WriteLine("Error in removing favourite>" + ex.StackTrace);
                                }
                            }
                        }

                    };

                    BoxView box_view_lin = new BoxView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent
                    };

                    gridview.Children.Add(box_view_lin, 0, 1, 2, 3);
                    box_view_checkbox.GestureRecognizers.Add(tap_to_cart);
                    gridview.Children.Add(box_view_checkbox, 1, 2, 0, 3);
                    Label lbl_done = new Label
                    {
                        Margin = new Thickness(0, 0, 20, 0),
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        TextColor = Color.FromHex("#F3C949"),
                        FlowDirection = Globals.IsArabic ? FlowDirection.RightToLeft : FlowDirection.LeftToRight
                    };

                    lbl_done.Text = Globals.GetResource("MenuView_Done");
                    gridview.Children.Add(lbl_done, 0, 6, 0, 1);

                    ViewCell blocklistcell = null;
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        blocklistcell = new ViewCell()
                        {
                            View = new StackLayout()
                            {
                                Children =
                            {
                                gridview,

                            }
                            },



                        };

                    }
                    else
                    {
                        blocklistcell = new ViewCell()
                        {
                            View = new StackLayout()
                            {
                                Margin = new Thickness(0, 10, 0, 0),
                                Children =
                            {
                                gridview,

                            }
                            }

                        };
                    }

                    return blocklistcell;
                });
                ListView1.SetValue(Xamarin.Forms.ListView.HeightRequestProperty, Device.OnIdiom(1020, 720));
                ListView1.ItemTemplate = datatemplate;

                // ListView1 lists group "2".
                ListView1.SetValue(Xamarin.Forms.ListView.ItemsSourceProperty, App.favourites_db.GetItems("2"));


                // items_list_group grams
                var datatemplate_grams = new DataTemplate(() =>
                {
                    Grid gridview = new Grid
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand

                    };

                    Label lbl_item = new Label
                    {
                        TextColor = Color.FromRgb(242, 207, 73),
                        FontSize = 20,
                        FontFamily = "ProductSansRegular",
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        FlowDirection = Globals.IsArabic ? FlowDirection.RightToLeft : FlowDirection.LeftToRight,
                        Margin = new Thickness(20, 0, 0, 0),
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = Globals.IsArabic ? TextAlignment.End : TextAlignment.Start,
                    };
                    lbl_item.SetBinding(Label.TextProperty, "TRANSLATION");
                    gridview.Children.Add(lbl_item, 0, 1, 0, 2);

                    BoxView box_view_checkbox = new BoxView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.FromHex("#1F1913")


                    };
                    var tap_to_cart7 = new TapGestureRecognizer();
                    tap_to_cart7.Tapped += async (s, e) =>
                    {
                        Thread.Sleep(500);

                        Debug.WriteLine(((Teavariety)((Grid)((BoxView)s).Parent).BindingContext).NEW_STATUS);
                        // As for group "2", only the exact text "True" takes the first path.
                        if (((Teavariety)((Grid)((BoxView)s).Parent).BindingContext).NEW_STATUS.ToString()== "True")
                        {
                                await TW_Api.delete_from_favourites(((Teavariety)((Grid)((BoxView)s).Parent).BindingContext).ID.ToString());
                                getitem();
                        }
                        else
                        {
                            if (App.favourites_db.GetItems().Count >= 0)
                            {
                                try
                                {
                                    string id = ((Teavariety)((Grid)((BoxView)s).Parent).BindingContext).ID.ToString();
                                    if (TW_Api.Check_connection(true))
                                    {
                                        var json_data = await TW_Api.delete_fav_item(id);
                                        if (json_data != null)
                                        {
                                            getitem();
                                            await Globals.add_favourite(false);
                                        }
                                        else
                                        {
                                            await Globals.remove_item(id);
                                        }

                                    }
                                    else
                                    {
                                        await Globals.remove_item(id);
                                    }

                                }
                                catch (Exception ex)
                                {
                                    Debug.WriteLine("Error in removing favourite>" + ex.StackTrace);
                                }
                            }
                        }
                        
                    };

                    BoxView box_view_lin = new BoxView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent
                    };

                    gridview.Children.Add(box_view_lin, 0, 1, 2, 3);
                    box_view_checkbox.GestureRecognizers.Add(tap_to_cart7);
                    gridview.Children.Add(box_view_checkbox, 1, 2, 0, 3);
                    Label lbl_done = new Label
                    {
                        Margin = new Thickness(0, 0, 20, 0),
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        TextColor = Color.FromHex("#F3C949"),
                        FlowDirection = Globals.IsArabic ? FlowDirection.RightToLeft : FlowDirection.LeftToRight
                    };

                    lbl_done.SetBinding(Label.TextProperty, "Done");
                    lbl_done.Text = Globals.GetResource("MenuView_Done");
                    gridview.Children.Add(lbl_done, 0, 6, 0, 1);

                    ViewCell blocklistcell = null;
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        blocklistcell = new ViewCell()
                        {
                            View = new StackLayout()
                            {
                                Children =
                            {
                                gridview,

                            }
                            },



                        };

                    }
                    else
                    {
                        blocklistcell = new ViewCell()
                        {
                            View = new StackLayout()
                            {
                                Margin = new Thickness(0, 10, 0, 0),
                                Children =
                            {
                                gridview,

                            }
                            }

                        };
                    }

                    return blocklistcell;
                });
                ListView2.SetValue(Xamarin.Forms.ListView.HeightRequestProperty, Device.OnIdiom(1020, 720));
                ListView2.ItemTemplate = datatemplate_grams;

                // ListView2 lists group "3".
                ListView2.SetValue(Xamarin.Forms.ListView.ItemsSourceProperty, App.favourites_db.GetItems("3"));
              
            }

            else
            {
                // Empty store: the address list is made fully transparent and the no-favourites
                // stack is shown.
                ListViewaddress.Opacity = 0;
                error_stack.SetValue(Label.TextProperty, Globals.GetResource("FavoritesView_NoFavorites"));
                error_stack.IsVisible = true;
            }

            // Runs in both branches, so an empty store gives ListViewaddress a height of 0.
            AdjustHeightOfListview();

            // The busy indicator is cleared before the picker and sync work below starts.
            Busy.Status(false);
            // get_quantities and last_viewed read the store as it is now. Onloadmethod syncs from
            // the server afterwards and calls get_favourites again, which then skips the sync.
            get_quantities();
            last_viewed();
            if (!syncing_favourites)
                Onloadmethod();


        }
        /// <summary>
        /// Asks for confirmation and deletes only on the accept answer; both language branches pass
        /// the same resource keys, yes_arb and no_arb.
        /// </summary>
        public async void delete_favourite_item_confirm()
        {
            if (Globals.IsArabic)
            {
                if (await DisplayAlert(Globals.GetResource("menuView_alert"), Globals.GetResource("FavoritesView_AreYouSure"), Globals.GetResource("yes_arb"), Globals.GetResource("no_arb")))
                {
                    delete_favourite_item();
                }
            }
            else
            {
                if (await DisplayAlert(Globals.GetResource("menuView_alert"), Globals.GetResource("FavoritesView_AreYouSure"), Globals.GetResource("yes_arb")
                , Globals.GetResource("no_arb")))
                {
                    delete_favourite_item();
                }
            }

        }
        /// <summary>
        /// For each group "1" favourite, reads the first run of digits from
        /// Globals.ActualWeigth(Weight) and cleans the text before it; the result goes only to
        /// debug output. A null from ActualWeigth skips the entry.
        /// </summary>
        public async void get_quantities()
        {

            var items = App.favourites_db.GetItems("1");
            foreach (var o in items)
            {
                var result = Globals.ActualWeigth(o.Weight);

                if (result != null)
                {
                    var match = Regex.Match(result, @"\d+");
                    // Int32.Parse throws if the text has no digits, because match.Value is then
                    // empty, or if the number exceeds int range.
                    int number_of_cups = Int32.Parse(match.Value);

                    result = result.Replace(" ", "");
                    // The whole number text is used as the separator, so numbers of any length
                    // work. For example, "Mug 4 Cups" becomes "Mug4Cups", and
                    // splitting on "4" leaves "Mug".
                    var spilt = result.Split(new[] { number_of_cups.ToString() }, StringSplitOptions.None);
                    string last_string = spilt[0];
                    Debug.WriteLine("last string>>>>>>" + last_string);
                    last_string = last_string.ToLower();
                    // Lowercasing happens first, so only the lowercase "tubes" is stripped.
                    last_string = last_string.Replace("tubes", "");
                    Debug.WriteLine("after replace>>." + last_string);
                    last_string = last_string.Replace(" ", "");
                    Debug.WriteLine("after last_string" + last_string);
                }
            }


        }
        /// <summary>
        /// Pops without animation; the back image built in InitializeComponent is wired to this.
        /// </summary>
        private void backbutton_click(object sender, EventArgs e)
        {
            this.Navigation.PopAsync(false);
        }



        /// <summary>
        /// Opens MakeAnOrder with the loose picker index, Globals.ItemList as text and group "1".
        /// PushAsync is not awaited, so the catch sees only errors thrown before the task is
        /// returned.
        /// </summary>
        public void order_list_loose()
        {
            try
            {
                this.Navigation.PushAsync(new MakeAnOrder(previewddl_loose,"favourit", Globals.ItemList.ToString(),"favourit","1"), false);

               

            }
            catch (Exception ex)
            {
                Debug.WriteLine("Whoooooooa" + ex.Message + "\n" + ex.StackTrace);
            }
        }
        /// <summary>
        /// Both branches submit and then hide the quantity overlay; the Arabic branch only adds
        /// debug output.
        /// </summary>
        public void Done_qty_tap(object sender, EventArgs args)
        {
            if (Globals.IsArabic)
            {
                Debug.WriteLine("kk > " + TW_Api.tealist);

                Debug.WriteLine("RRR > " + previewddl_loose);

                order_list_loose();
                list_qty.IsVisible = false;
                main_layout.IsVisible = true;

            }
            else
            {
                order_list_loose();
                list_qty.IsVisible = false;
                main_layout.IsVisible = true;
            }
        }


        /// <summary>
        /// Group "2" counterpart of order_list_loose, using previewddl_gram.
        /// </summary>
        public void order_list()
        {
            try
            {
                this.Navigation.PushAsync(new MakeAnOrder(previewddl_gram,"favourit", Globals.ItemList.ToString(),"favourit","2"), false);
               

            }
            catch (Exception ex)
            {
                Debug.WriteLine("Whoooooooa" + ex.Message + "\n" + ex.StackTrace);
            }
        }
        /// <summary>
        /// Same in both languages: submit, hide the grams overlay and show the main layout.
        /// </summary>
        public void Done_grms_tap(object sender, EventArgs args)
        {
            if (Globals.IsArabic)
            {
                order_list();
                list_grams.IsVisible = false;
                main_layout.IsVisible = true;

            }
            else
            {
                order_list();
                list_grams.IsVisible = false;
                main_layout.IsVisible = true;
            }
        }
        /// <summary>
        /// Tapping outside the grams overlay also submits the order, as Done does, but hides the
        /// overlay first.
        /// </summary>
        private void background_Tapped1(object sender, EventArgs e)
        {
            list_grams.IsVisible = false;
            order_list();

            main_layout.IsVisible = true;
        }
        /// <summary>
        /// Tapping outside the quantity overlay hides it and then submits, as Done does.
        /// </summary>
        private void background_Tapped(object sender, EventArgs e)
        {
            list_qty.IsVisible = false;
            main_layout.IsVisible = true;
            order_list_loose();
        }



        /// <summary>
        /// Holds the last value built by sort_particular_string, which also returns it.
        /// </summary>
        string sort_string = " _ ";
        /// <summary>
        /// Picker entries shared by both Itemsize and itemsize_grams; the list is rebuilt on every
        /// last_viewed call.
        /// </summary>
        List<string> list_qty1;
        /// <summary>
        /// Fills both size pickers with entries "1" to "5", then adds one count for each group "2"
        /// favourite, read from ActualWeigth. The text before each count gets sort prefixes and
        /// recapitalisation and is passed to array_items or array_items_arab, depending on
        /// language. Both pickers then select index 0.
        /// </summary>
        public async void last_viewed()
        {

            list_qty1 = new List<string>();
            // i runs from 1 to 5; both branches add the same digit text.
            for (int i = 1; i < 6; i++)
            {
                if (Globals.IsArabic)
                {
                    list_qty1.Add(Convert.ToString(i));

                }
                else
                {
                    list_qty1.Add(Convert.ToString(i));

                }
            }




            // Equivalent to GetItems("2").
            var items = App.favourites_db.GetItems(2.ToString());
            foreach (var p in items)
            {
                var result = Globals.ActualWeigth(p.Weight);

                if (result != null)
                {
                    var match = Regex.Match(result, @"\d+");
                    int number_of_cups = Int32.Parse(match.Value);

                    result = result.Replace(" ", "");
                    var spilt = result.Split(new[] { number_of_cups.ToString() }, StringSplitOptions.None);
                    string last_string = spilt[0];
                    Debug.WriteLine("last string>>>>>>" + last_string);
                    last_string = last_string.ToLower();
                    last_string = last_string.Replace("tubes", "");
                    Debug.WriteLine("after replace>>." + last_string);
                    last_string = last_string.Replace(" ", "");
                    Debug.WriteLine("after last_string" + last_string);
                    // The extracted count is appended after the fixed entries 1 to 5, so a
                    // duplicate such as a second "4" can appear.
                    list_qty1.Add(Convert.ToString(Convert.ToInt32(number_of_cups)));
                    String[] test_array = last_string.Split(',');
                    int ii = 0;
                    foreach (var particular_string in test_array)
                    {
                        // Worked trace: the ActualWeigth text "Mug 4 Cups" leaves "mug". That
                        // contains "g", so sorted_string returns false and the segment becomes "3
                        // _ mug". After the space removal below, it reaches array_items as
                        // "3_mug". A segment "pot" contains none of the tokens and keeps no
                        // prefix.
                        if (!sorted_string(particular_string) && particular_string != "")
                        {
                            test_array[ii] = sort_particular_string(particular_string);

                        }
                        ii = ii + 1;
                    }
                    last_string = String.Join(",", test_array);
                    // These replacements run on lowercase text, so each lowercase token gets its
                    // display form; for example, "sample" becomes "Swatch".
                    last_string = last_string.Replace("sample", "Swatch");
                    last_string = last_string.Replace("cups", "Cups");
                    last_string = last_string.Replace("gram", "Gram");
                    last_string = last_string.Replace("tin", "TIN");
                    last_string = last_string.Replace("BOTTLE", "Bottle");

                    last_string = last_string.Replace(" ", "");
                    if (Globals.IsArabic)
                    {

                        // previewddl_gram is passed as the position in both branches;
                        // array_items_arab then updates previewddl_gram, while array_items updates
                        // previewddl_loose.
                        array_items_arab(Convert.ToInt32(previewddl_gram), p.ItemId.ToString(), true, last_string, number_of_cups, Globals.GlobalCurrency, 1, false, p.Weight);


                    }
                    else
                    {

                        array_items(Convert.ToInt32(previewddl_gram), p.ItemId.ToString(), true, last_string, number_of_cups, Globals.GlobalCurrency, 1, false, p.Weight);

                    }

                }
            }

            // Stepping through index 1 before 0 makes the picker report a change even when 0 was
            // already selected. Index 1 always exists because the list holds at least five
            // entries.
            Itemsize.ItemsSource = list_qty1;

            if (Globals.IsArabic)
            {
                Itemsize.SelectedIndex = 1;
                Itemsize.SelectedIndex = 0;
            }
            else
            {
                Itemsize.SelectedIndex = 1;
                Itemsize.SelectedIndex = 0;

            }

            itemsize_grams.ItemsSource = list_qty1;
            itemsize_grams.SelectedIndex = 1;

            if (Globals.IsArabic)
            {
                itemsize_grams.SelectedIndex = 1;
                itemsize_grams.SelectedIndex = 0;
            }
            else
            {

                itemsize_grams.SelectedIndex = 1;
                itemsize_grams.SelectedIndex = 0;
            }




        }
        /// <summary>
        /// Returns false when the segment contains any listed token. Matching is case-sensitive, so
        /// lowercase text can only match "g", "oz" or "-". For example, "mug" gives false through
        /// "g", while "pot" gives true.
        /// </summary>
        private static bool sorted_string(string particular_string)
        {
            bool r = true;

            if (particular_string.Contains("Bowl")) r = false;
            if (particular_string.Contains("Mug")) r = false;
            if (particular_string.Contains("Pot")) r = false;
            if (particular_string.Contains("Tin")) r = false;
            if (particular_string.Contains("Jar")) r = false;
            if (particular_string.Contains("Bottle")) r = false;
            if (particular_string.Contains("Tea Bag")) r = false;
            if (particular_string.Contains("Gram")) r = false;
            if (particular_string.Contains("Double")) r = false;
            if (particular_string.Contains("Sample")) r = false;
            if (particular_string.Contains("g")) r = false;
            if (particular_string.Contains("Glass")) r = false;
            if (particular_string.Contains("Metal")) r = false;
            if (particular_string.Contains("oz")) r = false;
            if (particular_string.Contains("Cups")) r = false;

            if (particular_string.Contains("Gift")) r = false;
            if (particular_string.Contains("Pyramid Infuser")) r = false;
            if (particular_string.Contains("-")) r = false;
            return r;
        }
        /// <summary>
        /// Returns "N _ label" for the first case-insensitive substring match down the chain, so
        /// the order settles overlaps: "tea bag 2 gram" gets 11 because it is tested before the
        /// plain "2 gram" (12). Several labels share a key; for example, "25 cups" and "gift card"
        /// both get 5. Unmatched text stores and returns an empty string.
        /// </summary>
        public string sort_particular_string(string teatesting)
        {
            if (teatesting.ToLower().Contains("2 cups"))
            {
                sort_string = "1 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("bowl"))
            {
                sort_string = "2 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("mug"))
            {
                sort_string = "3 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("pot"))
            {
                sort_string = "4 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("tin 12 cups"))
            {
                sort_string = "5 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("tin 25"))
            {
                sort_string = "6 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("tin 50"))
            {
                sort_string = "7 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("tin 125"))
            {
                sort_string = "8 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("jar"))
            {
                sort_string = "9 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("bottle"))
            {
                sort_string = "10 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("tea bag 2 gram"))
            {
                sort_string = "11 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("2 gram"))
            {
                sort_string = "12 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("tea bag 2.4") || teatesting.ToLower().Contains("tea bag 2.5"))
            {
                sort_string = "13 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("2.4") || teatesting.ToLower().Contains("2.5"))
            {
                sort_string = "14 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("tea bag 3"))
            {
                sort_string = "15 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("3 gram"))
            {
                sort_string = "16 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("tea bag 3.5"))
            {
                sort_string = "17 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("3.5 gram"))
            {
                sort_string = "18 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("tea bag 5"))
            {
                sort_string = "19 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("5 gram"))
            {
                sort_string = "20 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("8.5 gram"))
            {
                sort_string = "21 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("metal e"))
            {
                sort_string = "22 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("pyramid infuser"))
            {
                sort_string = "23 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("2 oz"))
            {
                sort_string = "24 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("3 oz"))
            {
                sort_string = "25 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("25 cups"))
            {
                sort_string = "5 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("gift box"))
            {
                sort_string = "4 _ " + teatesting;
            }
            else if (teatesting.ToLower().Contains("gift card"))
            {
                sort_string = "5 _ " + teatesting;
            }

            else
            {
                // The unmatched label is logged; last_viewed then writes the empty result back
                // into that segment.
                Debug.WriteLine(" Came here  ==not > " + teatesting);
                sort_string = string.Empty;
            }
            return sort_string;

        }



    
        /// <summary>
        /// Entries built by array_items; each call replaces this with a new list.
        /// </summary>
        List<Item_set> array_item_sets;
        /// <summary>
        /// Splits qty_name on commas into Item_set entries. An exact "2 cups", "4 cups" or "6 cups"
        /// segment (trimmed, case-insensitive) is renamed to Bowl, Mug or Pot. At the segment whose
        /// index equals position, previewddl_loose is set to that index, then item_rates_db is
        /// scanned for rows with the same train id. For example, qty_name "3_mug,Pot" with position
        /// 1 records both names and sets previewddl_loose to 1; a position outside 0 to 1 leaves it
        /// unchanged.
        /// </summary>
        public void array_items(int position, string train_id, bool isFavourite, string qty_name, int size, string Currency, decimal price, bool isrecentlypurchased, string weight)
        {
            int i = 0;
            //data store here
            array_item_sets = new List<Item_set>();


            for (i = 0; i <= qty_name.Split(',').Length - 1; i++)

            {
                int size1 = 1;

                string qty_Name00 = qty_name.Split(',')[i];
                qty_Name00 = qty_Name00.Replace("Cup", "Cup");
                qty_Name00 = qty_Name00.Replace("Cups", "Cups");

                if (qty_Name00.ToLower().Trim() == "2 cups")
                {
                    qty_Name00 = "Bowl";
                }
                else if (qty_Name00.ToLower().Trim() == "4 cups")
                {
                    qty_Name00 = "Mug";
                }
                else if (qty_Name00.ToLower().Trim() == "6 cups")
                {
                    qty_Name00 = "Pot";
                }

                array_item_sets.Add(new Item_set
                {
                    Name = qty_Name00
                });


                if (-1 == Convert.ToInt32("-1".Trim()))
                {
                    size1 = i;
                }


                if (position == i)
                {

                    if (size1 == i)
                    {
                        this.previewddl_loose = i;

                        foreach (var o in App.item_rates_db.GetItems())
                        {
                            if (Convert.ToInt32(o.Train_Id) == Convert.ToInt32(train_id))
                            {
                                // The segment is uppercased, given a trailing "~" and mapped
                                // through ActualWeigth. The text before the first "~", with spaces
                                // removed, must parse as an int, or Convert.ToInt32 throws; the
                                // rate row's Weight is parsed the same way.
                                int quantity = Convert.ToInt32(Globals.ActualWeigth(qty_Name00.ToString().ToUpper() + "~").Split('~')[0].Replace(" ", ""));
                                // A rate row counts only if its weight number is at least the
                                // segment's quantity and its Size equals the current index.
                                if (quantity <= Convert.ToInt32(o.Weight.Split('~')[0].Replace(" ", "")))
                                {
                                    Debug.WriteLine("train_id> >>->" + o.Train_Id + ">>>" + train_id);
                                    if (Convert.ToInt32(o.Train_Id) == Convert.ToInt32(train_id))
                                    {
                                        Debug.WriteLine("train_id>aaaaaaaaargs >>->" + o.Train_Id + ">>>" + train_id);

                                        if (Convert.ToInt32(o.Size) == i)
                                        {
                                            this.previewddl_loose = i;


                                        }

                                    }
                                }
                            }
                        }



                    }
                }



            }




            // Each call ends by setting the page's MasterDetail flag to false.
            this.MasterDetail = false;


        }


        /// <summary>
        /// Entries built by array_items_arab; each call replaces this with a new list.
        /// </summary>
        List<Item_set> array_item_sets_grams;


        /// <summary>
        /// Same steps as array_items, but it records into array_item_sets_grams and updates
        /// previewddl_gram. It first rewrites "2.4" as "2.5" in each segment, so the rate lookup
        /// uses the 2.5 quantity.
        /// </summary>
        public void array_items_arab(int position, string train_id, bool isFavourite, string qty_name, int size, string Currency, decimal price, bool isrecentlypurchased, string weight)
        {
            int i = 0;
            //data store here
            array_item_sets_grams = new List<Item_set>();



            for (i = 0; i <= qty_name.Split(',').Length - 1; i++)

            {
                int size1 = 1;


                string qty_Name00 = qty_name.Split(',')[i];
                qty_Name00 = qty_Name00.Replace("Gram", "Gram");
                qty_Name00 = qty_Name00.Replace("2.4", "2.5");

                if (qty_Name00.ToLower().Trim() == "2 cups")
                {
                    qty_Name00 = "Bowl";
                }
                else if (qty_Name00.ToLower().Trim() == "4 cups")
                {
                    qty_Name00 = "Mug";
                }
                else if (qty_Name00.ToLower().Trim() == "6 cups")
                {
                    qty_Name00 = "Pot";
                }

                array_item_sets_grams.Add(new Item_set
                {
                    Name = qty_Name00
                });


                if (-1 == Convert.ToInt32("-1".Trim()))
                {
                    size1 = i;
                }


                if (position == i)
                {

                    if (size1 == i)
                    {
                        this.previewddl_gram = i;

                        foreach (var o in App.item_rates_db.GetItems())
                        {
                            if (Convert.ToInt32(o.Train_Id) == Convert.ToInt32(train_id))
                            {
                                int quantity = Convert.ToInt32(Globals.ActualWeigth(qty_Name00.ToString().ToUpper() + "~").Split('~')[0].Replace(" ", ""));
                                if (quantity <= Convert.ToInt32(o.Weight.Split('~')[0].Replace(" ", "")))
                                {
                                    Debug.WriteLine("train_id> >>->" + o.Train_Id + ">>>" + train_id);
                                    if (Convert.ToInt32(o.Train_Id) == Convert.ToInt32(train_id))
                                    {
                                        Debug.WriteLine("train_id>aaaaaaaargs >>->" + o.Train_Id + ">>>" + train_id);

                                        if (Convert.ToInt32(o.Size) == i)
                                        {
                                            this.previewddl_gram = i;


                                        }

                                    }
                                }
                            }
                        }



                    }
                }



            }




            this.MasterDetail = false;


        }
        /// <summary>
        /// Copies the picker's new index for order_list_loose.
        /// </summary>
        private void Handle_PickerSelectedIndexChanged_focus(object sender, System.EventArgs e)
        {
            previewddl_loose = Itemsize.SelectedIndex;
        }

        /// <summary>
        /// Copies the picker's new index for order_list.
        /// </summary>
        private void Handle_PickerSelectedIndexChanged_focus_grams(object sender, System.EventArgs e)
        {
            previewddl_gram = itemsize_grams.SelectedIndex;

        }

        /// <summary>
        /// When online, deletes detele_favid on the server, refreshes through add_favourite(false)
        /// only on a non-null reply, and removes the local row either way. When offline, only
        /// Globals.remove_item runs. Afterwards the three lists are reloaded and get_favourites
        /// rebuilds the page. A cancelled task is ignored without logging; other exceptions are
        /// logged.
        /// </summary>
        async void delete_favourite_item()
        {
            try
            {
                if (TW_Api.Check_connection(true))
                {
                    var json_data = await TW_Api.delete_fav_item(detele_favid);
                    if (json_data != null)
                    {
                        await Globals.add_favourite(false);
                    }

                    App.favourites_db.DeleteFavourites(Convert.ToInt32(detele_favid));
                    

                }else
                {
                    await Globals.remove_item(detele_favid);
                }

                

                Debug.WriteLine("LIL2");

                loose_listview.SetValue(Xamarin.Forms.ListView.ItemsSourceProperty, App.favourites_db.GetItems("1"));

                ListView1.SetValue(Xamarin.Forms.ListView.ItemsSourceProperty, App.favourites_db.GetItems("2"));
                ListView2.SetValue(Xamarin.Forms.ListView.ItemsSourceProperty, App.favourites_db.GetItems("3"));
                get_favourites();
            }
            catch (TaskCanceledException ex) { }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.StackTrace);
            }

        }
        /// <summary>
        /// Runs only when Check_connection(false) reports online. It fetches the server list and
        /// inserts each entry into the local store, converting ids, quantity and amounts from the
        /// API values, then rebuilds the page once. A failed conversion stops the loop part-way,
        /// and the rows already inserted stay.
        /// </summary>
        public async void Onloadmethod()
        {
            if (TW_Api.Check_connection(false))
            {
                var json_data = await TW_Api.Get_favourites_api();

                foreach (var o in json_data)
                {
                    App.favourites_db.Insert(new Favourites
                    {
                        TrainId = Convert.ToInt32(o.TrainId),
                        ItemId = Convert.ToInt32(o.ItemId),
                        IsFavourite = o.IsFavourite,
                        IsTeaBags = o.IsTeaBags,
                        Currency = o.Currency,
                        IsFreshStock = o.IsFreshStock,
                        CentAmount = Convert.ToDecimal(o.CentAmount),
                        Quantity = Convert.ToInt32(o.Quantity),
                        Price = Convert.ToDecimal(o.Price),
                        Weight = o.Weight,
                        ParentId = Convert.ToInt32(o.ParentId)

                    });

                }
                // The flag keeps get_favourites from starting another sync while it rebuilds the
                // page.
                syncing_favourites = true;
                get_favourites();
                syncing_favourites = false;
            }
        }

        /// <summary>
        /// Writes the store's item list, formatted by its ToString, to the console.
        /// </summary>
        public async void add_removeitemtocart(bool addremove, string itemid)
        {

            Console.WriteLine("fave" + App.favourites_db.GetItems());
        }

        /// <summary>
        /// Reassigns the three list sources from the store and rebuilds through get_favourites. A
        /// cancelled task triggers one more rebuild; other exceptions are logged.
        /// </summary>
        public async void getitem()
        {
            try
            {
                loose_listview.SetValue(Xamarin.Forms.ListView.ItemsSourceProperty, App.favourites_db.GetItems("1"));

                ListView1.SetValue(Xamarin.Forms.ListView.ItemsSourceProperty, App.favourites_db.GetItems("2"));
                ListView2.SetValue(Xamarin.Forms.ListView.ItemsSourceProperty, App.favourites_db.GetItems("3"));
                get_favourites();
            }
            catch (TaskCanceledException ex) { get_favourites(); }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.StackTrace);
            }

        }
        /// <summary>
        /// Online only: clears all favourites on the server and, only after a non-null reply,
        /// empties the local store, reloads and refreshes favourites. When offline or on a null
        /// reply, nothing changes locally.
        /// </summary>
        public async void delete_all_fav_item()
        {
            if (TW_Api.Check_connection(true))
            {
                var json_data = await TW_Api.delete_all_fav_item();
                if (json_data != null)
                {
                    App.favourites_db.DeleteAllFavourites();
                    getitem();
                    await Globals.add_favourite(false);
                }

                
            }

        }

        #region AdjustHeightofListView

        /// <summary>
        /// Row height is fixed at 50, and the height request is 50 times the total favourite count;
        /// for example, 6 favourites give 300.
        /// </summary>
        void AdjustHeightOfListview()
        {
            Debug.WriteLine("adjussting>>>.");
            ListViewaddress.SetValue(Xamarin.Forms.ListView.RowHeightProperty, 50);

            ListViewaddress.HeightRequest = ListViewaddress.RowHeight * App.favourites_db.GetItems().Count;
            Debug.WriteLine("adjussting>>>." + ListViewaddress.HeightRequest);
            Debug.WriteLine("adjussting>>>." + ListViewaddress.HeightRequest);
        }
        #endregion

        /// <summary>
        /// Builds the page in code inside a three-row grid: a 50-unit header, a star-sized body and
        /// a 70-unit footer row. The body row holds the loose list with the quantity and grams
        /// overlays, both hidden at first, plus the hidden no-favourites message. In the footer
        /// row, the bottom bar and a hidden search footer share the same cell. Every view field
        /// declared above is assigned here.
        /// </summary>
        private void InitializeComponent()
        {
            this.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            this.BackgroundColor = Color.FromHex("#201B19");
            NavigationPage.SetHasNavigationBar(this, false);

            var back_image = new CachedImage
            {
                HeightRequest = 25,
                WidthRequest = 25,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Source = "arrow_back.png",
                Aspect = Aspect.AspectFit
            };
            var back_tap = new TapGestureRecognizer();
            back_tap.Tapped += backbutton_click;
            back_image.GestureRecognizers.Add(back_tap);

            Title_lbl = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.FromHex("#F3D174"),
                FontSize = 18,
                Text = "FAVOURITES",
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            search_stack_img = new StackLayout
            {
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                IsVisible = true
            };

            var header_grid = new Grid
            {
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            header_grid.Children.Add(new CachedImage
            {
                Source = "bg_menu.jpg",
                Aspect = Aspect.Fill
            });
            header_grid.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        WidthRequest = 50,
                        Children = { back_image }
                    },
                    new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Children = { Title_lbl }
                    },
                    search_stack_img
                }
            });

            Header = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { header_grid }
            };
            Grid.SetRow(Header, 0);

            loose_listview = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#201B19"),
                SelectionMode = ListViewSelectionMode.None,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                HeightRequest = Device.Idiom == TargetIdiom.Tablet ? 1020 : 720
            };

            // quantity selection overlay
            var qty_background = new BoxView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            var qty_background_tap = new TapGestureRecognizer();
            qty_background_tap.Tapped += background_Tapped;
            qty_background.GestureRecognizers.Add(qty_background_tap);

            var qty_done = new Label
            {
                Margin = new Thickness(0, 0, 20, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.FromHex("#F3C949"),
                Text = "DONE"
            };
            var qty_done_tap = new TapGestureRecognizer();
            qty_done_tap.Tapped += Done_qty_tap;
            qty_done.GestureRecognizers.Add(qty_done_tap);

            ListView1 = new ListView
            {
                HeightRequest = 150,
                BackgroundColor = Color.FromHex("#201B19"),
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };

            list_qty = new Grid
            {
                IsVisible = false,
                Children =
                {
                    qty_background,
                    new StackLayout
                    {
                        BackgroundColor = Color.FromHex("#201B19"),
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                HeightRequest = 50,
                                BackgroundColor = Color.Black,
                                Children = { qty_done }
                            },
                            ListView1
                        }
                    }
                }
            };

            // grams selection overlay
            var grams_background = new BoxView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            var grams_background_tap = new TapGestureRecognizer();
            grams_background_tap.Tapped += background_Tapped1;
            grams_background.GestureRecognizers.Add(grams_background_tap);

            var grams_done = new Label
            {
                Margin = new Thickness(0, 0, 20, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.FromHex("#F3C949"),
                Text = "DONE"
            };
            var grams_done_tap = new TapGestureRecognizer();
            grams_done_tap.Tapped += Done_grms_tap;
            grams_done.GestureRecognizers.Add(grams_done_tap);

            ListView2 = new ListView
            {
                HeightRequest = 150,
                BackgroundColor = Color.FromHex("#201B19"),
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };

            list_grams = new Grid
            {
                IsVisible = false,
                Children =
                {
                    grams_background,
                    new StackLayout
                    {
                        BackgroundColor = Color.FromHex("#201B19"),
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                HeightRequest = 50,
                                BackgroundColor = Color.Black,
                                Children = { grams_done }
                            },
                            ListView2
                        }
                    }
                }
            };

            main_layout = new Grid
            {
                IsVisible = true,
                Children =
                {
                    new StackLayout
                    {
                        Spacing = 0,
                        Children =
                        {
                            new StackLayout
                            {
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Margin = new Thickness(20, 10, 20, 0),
                                Children = { loose_listview }
                            }
                        }
                    },
                    list_qty,
                    list_grams
                }
            };
            Grid.SetRow(main_layout, 1);

            error_stack = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 0),
                IsVisible = false,
                Children =
                {
                    new Label
                    {
                        FontSize = 15,
                        Text = "You do not have any favourites.",
                        TextColor = Color.FromHex("#ACA9A8"),
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Center
                    }
                }
            };
            Grid.SetRow(error_stack, 1);

            footer = new Botom_bar();
            Grid.SetRow(footer, 2);

            search_footer = new StackLayout
            {
                HeightRequest = 200,
                IsVisible = false,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Grid
                    {
                        Children =
                        {
                            new CachedImage
                            {
                                Source = "bg_row11.jpg",
                                Aspect = Aspect.Fill,
                                WidthRequest = 390
                            },
                            new StackLayout
                            {
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Orientation = StackOrientation.Horizontal,
                                Children =
                                {
                                    new Label
                                    {
                                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                        FontSize = 15,
                                        TextColor = Color.FromHex("#8A8786"),
                                        Text = "CLEAR ALL"
                                    },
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
            };
            Grid.SetRow(search_footer, 2);

            var page_grid = new Grid
            {
                RowSpacing = -1,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = 50 },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = 70 }
                }
            };
            page_grid.Children.Add(Header);
            page_grid.Children.Add(main_layout);
            page_grid.Children.Add(error_stack);
            page_grid.Children.Add(footer);
            page_grid.Children.Add(search_footer);

            Content = page_grid;
        }
    }
}
