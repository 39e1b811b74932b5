/*
 * Loads tea categories and tea varieties from an API service when the page is built, binds the
 * categories to a list view and builds one card per variety by hand, then routes taps to deeper
 * pages. load shows a loading popup, checks connectivity, fills product_dt and binds it, fetches
 * the varieties into varity_dt, and then calls add_varity to turn them into Grids inside
 * vertical_liststack. Tap handlers recover the tapped item, from a binding context or from the
 * Grid's child labels, and use it to pick the next page. Before a no-connection or error popup is
 * shown, any popups on the stack are cleared, so the loading popup does not stay behind it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using Plugin.Connectivity;
using Plugin.Messaging;
using Rg.Plugins.Popup.Services;
using SELLEREL.model.api_cls;
using static SELLEREL.model.api_cls.findaTea_cls;
using static SELLEREL.model.api_cls.Find_a_tea_varity;
using SELLEREL.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static SELLEREL.App;
using TapGestureRecognizer = Xamarin.Forms.TapGestureRecognizer;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Find_a_Tea : ContentPage
    {
        IAPIService service { get; }
        /// <summary>
        /// Items are built in load rather than taken straight from the service, so the photo URL
        /// and the image size can be filled in.
        /// </summary>
        public ObservableCollection<Group> product_dt { get; set; }
        public ObservableCollection<Datum> varity_dt { get; set; }
        public Find_a_Tea()
        {
            InitializeComponent();
            service = new APIService();
            product_dt = new ObservableCollection<Group>();
            varity_dt = new ObservableCollection<Datum>();
            // load is async void, so the constructor returns before any data arrives, and load's
            // exceptions are handled inside load.
            load();
        }


       

        public async void load()
        {
            Title_lbl.Text = "FIND A TEA";
            LoadingPopupPage aa = new LoadingPopupPage(3);
            // The loading popup is removed on every path below by PopAllPopupAsync, but only when
            // the popup stack is not empty.
            await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, aa);
            try
            {
                product_dt.Clear();
                // The list is unbound while product_dt is refilled and bound again once the loop
                // finishes.
                main_listview.ItemsSource = null;
                // The string comparison is true exactly when IsConnected is true.
                if ((CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection") == "Connected")
                {
                    var aaaproduct = await service.get_findATea_list();

                    foreach (var i in aaaproduct.Group)
                    {

                        Group group = new Group();
                        // The photo URL is plain string concatenation, so AppImage has to fit
                        // directly after App.Portal.
                        group.TeaPhoto = App.Portal + i.AppImage;
                        group.TeaLink = i.TeaLink;
                        group.TeaName = i.TeaName;
                        group.AppLink = i.AppLink;
                        group.CategoryText = i.CategoryText;
                        // The sizes come from the demoimg placeholder as it stands at this moment;
                        // Xamarin.Forms reports -1 for an element that has not been laid out yet.
                        group.width_req = demoimg.Width;
                        group.height_req = demoimg.Height;
                        group.ChildPageLink = i.ChildPageLink;
                        product_dt.Add(group);
                    }

                    main_listview.ItemsSource = product_dt;
                    demoimg.IsVisible = false;

                    // Varieties are requested only after the categories are bound, so the category
                    // list is already visible during this second call.
                    var variety = await service.get_teaVariety_list();

                    foreach (var i in variety.data)
                    {
                        Datum dt = new Datum();
                        dt.Name = i.Name;
                        dt.Url = i.Url;
                        dt.Image = i.Image;
                        varity_dt.Add(dt);

                    }
                    // add_varity reads the whole of varity_dt, so it must run after this loop.
                    add_varity();
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(this.Navigation);
                    }

                }

                else
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(this.Navigation);
                    }
                    var model = new no_internet("Please check your internet connection");
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(this.Navigation, model);
                }


            }

            catch (Exception ae)
            {
                // Reporting is started on another task and not awaited, so it does not hold up the
                // error popup.
                Task.Run(() => AnalyticsService.Report(ae));
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(this.Navigation);
                }
                var model = new no_internet("Something went wrong");
                await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(this.Navigation, model);
            }





        }

        public void add_varity()
        {

            // One recognizer is shared by every variety Grid, and the handler tells them apart by
            // the sender.
            TapGestureRecognizer category_img = new TapGestureRecognizer();
            category_img.Tapped += categoer_varity_img_tap;


            foreach (Datum km in varity_dt)
            {
                Grid aa = null;
                // On iOS only the first card gets a 20-unit left margin; on Android only the last
                // card gets a 20-unit right margin.
                if (Device.RuntimePlatform == "iOS")
                {
                    if (varity_dt.FirstOrDefault() == km)
                    {
                        aa = new Grid()
                        {
                            RowSpacing = 10,
                            Margin = new Thickness(20, 0, 0, 0)

                        };
                    }

                    else
                    {
                        aa = new Grid()
                        {
                            RowSpacing = 10,
                            Margin = new Thickness(0, 0, 0, 0)

                        };
                    }
                }

                else if (Device.RuntimePlatform == "Android")
                {
                    if (varity_dt.LastOrDefault() == km)
                    {
                        aa = new Grid()
                        {
                            RowSpacing = 10,
                            Margin = new Thickness(0, 0, 20, 0)

                        };
                    }

                    else
                    {
                        aa = new Grid()
                        {
                            RowSpacing = 10,
                            Margin = new Thickness(0, 0, 0, 0)

                        };
                    }
                }


                aa.GestureRecognizers.Add(category_img);




                // Each card is a single 100-wide column, with a 100-high image row above an
                // auto-height title row.
                ColumnDefinition cd1 = new ColumnDefinition { Width = 100 };
                aa.ColumnDefinitions.Add(cd1);

                RowDefinition rd1 = new RowDefinition { Height = 100 };
                RowDefinition rd2 = new RowDefinition { Height = GridLength.Auto };
                aa.RowDefinitions.Add(rd1);
                aa.RowDefinitions.Add(rd2);

                var cardimg = new CachedImage()
                {
                    HeightRequest = 100,
                    WidthRequest = 100,

                    Source = App.Api + km.Image,
                    Aspect = Aspect.AspectFill,
                };

                var title = new Label()
                {
                    Margin = 0,
                    FontSize = 13,
                    TextColor = Color.FromHex("#c1bebe"),
                    Text = km.Name,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                };

                // The hidden label carries the variety's Url so the tap handler can read it back
                // from the Grid.
                var last_label = new Label()
                {
                    IsVisible = false,
                    Text = km.Url,
                    
                };

                // The order of adding matters: the title becomes Children[1] and the hidden Url
                // label Children[2], which is what categoer_varity_img_tap reads. The title and
                // the Url label share row 1.
                aa.Children.Add(cardimg, 0, 0);
                aa.Children.Add(title, 0, 1);
                aa.Children.Add(last_label, 0, 1);




                vertical_liststack.Children.Add(aa);
            }

            // The variety heading is shown only after all cards have been added.
            lbl_find_varity_hardcode.IsVisible = true;

        }



        private async void categoer_varity_img_tap(object sender, EventArgs e)
        {

            // The sender is the Grid, because the recognizer is attached to the Grid and not to
            // the image.
            Grid logoTapped = (Grid)sender;



            Label name_cls = (Label)logoTapped.Children[1];
            Label url_cls = (Label)logoTapped.Children[2];
            // The Url from the hidden label is passed as the link, and navigation is started
            // without being awaited.
            this.Navigation.PushAsync(new Find_a_Tea_sub_category(name_cls.Text, true, null, url_cls.Text, "", null, 0, 0));
        }

        private async void categoer_img_tap(object sender, EventArgs e)
        {


            Group gu = null;
            try
            {
                // The sender is cast to a CachedImage whose BindingContext is one Group from
                // product_dt; a different sender type lands in the catch block.
                CachedImage logoTapped = (CachedImage)sender;

                gu = (Group)logoTapped.BindingContext;

                // The route is picked in order. A non-empty ChildPageLink opens the collection
                // page. Otherwise a TeaName of exactly "Loose Leaf Teas" opens
                // Find_a_Tea_sub_category, and every other name opens Tea_table_sub_category. For
                // example, ChildPageLink "" with TeaName "Green" goes to Tea_table_sub_category. A
                // null ChildPageLink is not equal to "", so it takes the first branch.
                if (gu.ChildPageLink != "")
                {
                    this.Navigation.PushAsync(new Find_a_Tea_view_all_collection(gu.ChildPageLink));
                }
                else if (gu.TeaName == "Loose Leaf Teas")
                {
                    this.Navigation.PushAsync(new Find_a_Tea_sub_category(gu.TeaName, true, null, gu.AppLink, gu.TeaPhoto, gu.CategoryText,gu.height_req,gu.width_req));
                }
                else
                {
                    this.Navigation.PushAsync(new Tea_table_sub_category(gu.TeaName, true, null, gu.AppLink, gu.TeaPhoto, gu.CategoryText, gu.height_req, gu.width_req));
                }

            }

            catch (Exception aa)
            {
                Task.Run(() => AnalyticsService.Report(aa));

                // load sets the title to "FIND A TEA", so this retry runs only if the title has
                // been changed since then.
                if(Title_lbl.Text != "FIND A TEA")
                {
                    await this.Navigation.PushAsync(new Find_a_Tea_sub_category(gu.TeaName, true, null, gu.AppLink, gu.TeaPhoto, gu.CategoryText, gu.height_req, gu.width_req));
                }
               


            }

        }



        protected override bool OnBackButtonPressed()
        {
            // The page removes itself from the stack and reports the back press as handled.
            Navigation.RemovePage(this);

            return true;
        }

        void backbutton_click(object sender, EventArgs e)
        {
            // The on-screen back button removes the page in the same way as the hardware back
            // handler.
            Navigation.RemovePage(this);
        }

        private async void search_tap(object sender, EventArgs e)
        {
            // Search reuses the sub-category page, with a fixed title, false in place of true, and
            // the marker "Find_A_TEA_LOCAL_SEARCH" in the link argument.
            this.Navigation.PushAsync(new Find_a_Tea_sub_category("REFINE RESULTS", false, null, "Find_A_TEA_LOCAL_SEARCH", "", null, 0, 0));
        }
    }



}
