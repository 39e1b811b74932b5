/*
 * Shows the detail of one product. On creation, and on each "RefreshFindAGiftInfo" message while
 * visible, it reads favourite ids and the cart (only when the stored access token is not "hello").
 * It then fetches the product detail JSON from App.Api plus LINK and fills labels, images, a
 * variant list and five strips of related-product tiles. A loading popup covers the load, and all
 * popups are closed at the end. No connection, or any exception, ends in a message popup instead,
 * and an exception also removes the page. Tapping a tile pushes a new instance of this page for
 * that tile's link, image and id, and the cart line for this product decides whether the bag icon
 * or the grams/quantity box shows.
 */
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using static SELLEREL.model.api_cls.detail_info;
using SELLEREL.SQLite_AppSample;
using SELLEREL.Service;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

using static SELLEREL.App;

namespace SELLEREL
{
    public partial class find_a_gift_info : ContentPage
    {
        /// <summary>
        /// Created once in the constructor; it supplies the favourites, cart and detail requests
        /// made by the load.
        /// </summary>
        private readonly IAPIService service;
        /// <summary>
        /// Cleared at each load that requests the cart and then given the one cart returned, if
        /// any, so it holds zero or one cart; only its first element is searched for this product's
        /// line.
        /// </summary>
        public ObservableCollection<model.api_cls.get_pure_cart.RootObject> Dt_cart_obj { get; set; }
        /// <summary>
        /// Filled by the load: a "0g" placeholder with ID "0" first, then the product's variants.
        /// It is left empty when the product has none.
        /// </summary>
        public ObservableCollection<Variant> variant_dt { get; set; }
        Grid old_gram_stack;
        // The bag control last tapped (grid_tap_for_shoping); Done_grms_tap reads it.
        View f;
        /// <summary>
        /// Constructor arguments kept for the load. LINK is appended to App.Api, IMG_SRC goes to
        /// img, and PRODUCT_ID is matched against favourites and cart lines. VARIANT_ID is shown in
        /// grms_lbl when the cart has no line for this product, and is otherwise replaced by that
        /// line's variant id.
        /// </summary>
        string LINK, IMG_SRC, PRODUCT_ID, VARIANT_ID;
        /// <summary>
        /// Set near the end of a successful load from the detail: p_id from ID, title upper-cased,
        /// product_web_url as Portal plus ProductUrl, and message from Description. Inside the tile
        /// loops, a local Label also named title hides this field.
        /// </summary>
        string p_id, title, product_web_url, message;
        double old_Y;

        /// <summary>
        /// Opens the detail of one gift: link is the detail query after App.Api, image the picture
        /// shown until the detail arrives, variant the variant id or gram text of the row.
        /// </summary>
        public find_a_gift_info(string link, string image, string productId, string variant)
        {
            // The controls must exist before the load writes to them, so InitializeComponent has
            // to run first.
            InitializeComponent();
            service = new APIService();
            Dt_cart_obj = new ObservableCollection<model.api_cls.get_pure_cart.RootObject>();
            variant_dt = new ObservableCollection<Variant>();
            old_gram_stack = new Grid();
            LINK = link;
            IMG_SRC = image;
            PRODUCT_ID = productId;
            VARIANT_ID = variant;
            ListView1.ItemTemplate = CreateGramsItemTemplate();
            // Not awaited: the constructor returns while the load runs, and the load pushes its
            // own loading popup. Exceptions are handled inside the load's catch block.
            find_a_gift_info_AppearingAsync();
        }

        /// <summary>
        /// Listens while shown: a sign-in from this page's popups reloads the detail. The load
        /// appends the variants and the tiles, so the old ones go first.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The subscription lives only between appearing and disappearing, so a page covered by
            // a tile's detail page does not reload while hidden.
            MessagingCenter.Subscribe<App>(App.Current as App, "RefreshFindAGiftInfo", sender =>
            {
                variant_dt.Clear();
                // Only the five tile strips and the variants are reset here. Dt_cart_obj is
                // cleared by the load itself, and the labels and images are set again by the load.
                foreach (var strip in new[] { horizontal_liststack_also_avai, horizontal_liststack_also_like, horizontal_liststack_explore_color, horizontal_liststack_explore_size, horizontal_liststack_in_same_coll })
                    strip.Children.Clear();
                find_a_gift_info_AppearingAsync();
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // This must use the same sender type, instance and message name as the Subscribe call
            // in OnAppearing; otherwise the handler stays registered and a later sign-in would
            // reload this hidden page.
            MessagingCenter.Unsubscribe<App>(App.Current as App, "RefreshFindAGiftInfo");
        }

        /// <summary>
        /// Opens the detail of the tapped tile of a strip (image, title, link, id), with an empty
        /// fourth argument.
        /// </summary>
        async void Tgr_Tapped(object sender, EventArgs e)
        {
            // The sender is a tile StackLayout built in the load, whose children are, in order:
            // image, title, hidden link and hidden ID. Index 2 is therefore the link label despite
            // the variable name, and it becomes the new page's link argument. Changing the child
            // order in the load breaks this lookup.
            StackLayout rcv = (StackLayout)sender;
            Label prdt_name = (Label)rcv.Children[2];
            CachedImage _pimg = (CachedImage)rcv.Children[0];
            Label Pid = (Label)rcv.Children[3];
            // The first four characters of the image source's string form are removed before it is
            // passed on as the image. The empty variant argument means grms_lbl shows nothing
            // unless the cart has a line for the tapped product.
            await Navigation.PushAsync(new find_a_gift_info(prdt_name.Text, _pimg.Source.ToString().Remove(0, 4), Pid.Text, ""));
        }

        void backbutton_click(object sender, EventArgs e)
        {
            // Removes this page from the navigation stack directly rather than popping it.
            Navigation.RemovePage(this);
        }

        /// <summary>
        /// Loads the detail and fills the page. It is async void, so callers continue at once.
        /// Every path ends by closing the popup stack: on success, with no connection (then a
        /// message), or on any exception (then a message and removal of this page).
        /// </summary>
        async void find_a_gift_info_AppearingAsync()
        {
            // Pushed first, so it is on the popup stack when the later paths call
            // PopAllPopupAsync.
            var popup_loading = new LoadingPopupPage(3);

            await Navigation.PushPopupAsync(popup_loading);

            try
            {

                // Only the top safe-area inset is kept as page padding; the right, left and bottom
                // sides are zeroed.
                var safeInsets = On<iOS>().SafeAreaInsets();
                safeInsets.Right = 0;
                safeInsets.Left = 0;
                safeInsets.Bottom = 0;
                this.Padding = safeInsets;

                var networkConnection = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";

                // Connectivity is read once, before any request is made.
                if (networkConnection == "Connected")
                {

                    // Reads the stored login row with primary key 1. When its access_token is the
                    // literal "hello", neither favourites nor the cart is requested.
                    var orders = App._sqLiteConnection.Get<Login_sql>(1);
                    string fav_list_pids = "";
                    if (orders.access_token != "hello")
                    {
                        fav_list_pids = await service.get_fav_pid_method();

                        var pure_cart = await service.get_pure_cart_item();
                        // Cleared before adding, so a reload does not keep the previous cart. A
                        // null result leaves it empty, which the bag-icon check below treats as no
                        // cart.
                        Dt_cart_obj.Clear();
                        if (pure_cart != null)
                        {


                            Dt_cart_obj.Add(pure_cart);



                        }
                    }

                    // This looks for the whole id among the comma-separated ids returned by
                    // get_fav_pid_method. It chooses between the filled and the outline favourite
                    // icon.
                    if (fav_list_pids.Split(',').Contains(PRODUCT_ID))
                    {
                        fav_img.Source = "favourite2.png";
                    }
                    else
                    {
                        fav_img.Source = "favourite.png";
                    }



                    // LINK is appended to App.Api as it is, and the response's ReturnData is
                    // deserialized into the detail root object.
                    var json_url = Api + LINK;

                    var json_res = await service.GetAsync(json_url);


                    // A null or malformed response, or a null list in the detail, throws here or
                    // further down and ends in the catch block, which removes the page.
                    model.api_cls.detail_info.RootObject RootObject = JsonConvert.DeserializeObject<model.api_cls.detail_info.RootObject>(json_res.ReturnData);
                    // Image paths from the detail are prefixed with Portal here, for the large
                    // image and for every tile.
                    share_img.Source = Portal + RootObject.ImageMedium;

                    // The placeholder is added only when real variants exist, so variant_dt is
                    // either empty or holds Count + 1 entries. For example, 3 variants give 4
                    // rows, with the "0g" one at index 0.
                    if (RootObject.Variants.Count > 0)
                    {
                        Variant empty_variant = new Variant();

                        empty_variant.ID = "0";
                        empty_variant.PriceFormatted = "0";
                        empty_variant.Name = "0g";
                        empty_variant.Price = "0";
                        variant_dt.Add(empty_variant);
                        foreach (Variant dt_var in RootObject.Variants)
                        {

                            variant_dt.Add(dt_var);
                        }

                    }

                    if (Dt_cart_obj.Count > 0)
                    {

                        // Only the first cart is searched, for lines whose LineProductId equals
                        // PRODUCT_ID. When several lines match, only the first one sets the label
                        // and the variant.
                        var qury = Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == PRODUCT_ID);

                        if (qury.Any())
                        {
                            // The bag icon and the grams box are never visible together: each
                            // branch below sets one true and the other false.
                            shoping_img.IsVisible = false;
                            grms_grid.IsVisible = true;


                            string res = "";

                            // A line with an empty LineVariantId is shown as a quantity. For
                            // example, LineQuantity 2 gives "QTY   2", with three spaces.
                            if (qury.FirstOrDefault().LineVariantId == "")
                            {
                                res = "QTY   " + qury.FirstOrDefault().LineQuantity;
                            }
                            else
                            {
                                // This takes the Name of the first variant whose ID equals the
                                // cart line's variant ID, and the label is left empty if no
                                // variant matches.
                                res = RootObject.Variants.Where(x => x.ID == qury.FirstOrDefault().LineVariantId).FirstOrDefault()?.Name ?? "";

                            }

                            // Overwrites the constructor's variant with the cart line's, so
                            // VARIANT_ID matches the cart after this load.
                            VARIANT_ID = qury.FirstOrDefault().LineVariantId;

                            grms_lbl.Text = res;



                        }
                        else
                        {
                            // No cart line for this product: the bag icon shows, and grms_lbl
                            // shows the variant passed in, which is empty for pages opened from a
                            // tile.
                            shoping_img.IsVisible = true;
                            grms_grid.IsVisible = false;
                            grms_lbl.Text = VARIANT_ID;
                        }
                    }
                    else
                    {
                        // Same as the branch above, for when no cart is held at all.
                        shoping_img.IsVisible = true;
                        grms_grid.IsVisible = false;
                        grms_lbl.Text = VARIANT_ID;
                    }





                    {
                        // One recognizer is shared by every tile of all five strips; Tgr_Tapped
                        // tells tiles apart by their sender.
                        var tgr = new TapGestureRecognizer();
                        tgr.Tapped += Tgr_Tapped;



                        // Each tile is a StackLayout of image, title, hidden link and hidden ID,
                        // added in that order because Tgr_Tapped reads them by index 0, 2 and 3.
                        // The five loops differ only in the source list, the target strip and
                        // where the recognizer is attached.
                        foreach (var item in RootObject.AlsoAvailableIn)
                        {
                            StackLayout sl = new StackLayout
                            {

                                Spacing = 10
                            };
                            sl.GestureRecognizers.Add(tgr);
                            var img = new CachedImage()
                            {
                                HeightRequest = 70,
                                WidthRequest = 75,
                                Aspect = Aspect.AspectFit,
                                Source = Portal + item.Image,
                                LoadingPlaceholder = "belvevo_default_image1.jpg",
                            };
                            // This local title hides the title field for the rest of the loop
                            // body.
                            var title = new Label
                            {
                                WidthRequest = 90,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = 12,
                                TextColor = Color.FromHex("#E0BCB6"),
                                Text = item.Title,
                                FontAttributes = FontAttributes.Bold,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.StartAndExpand,

                            };
                            // The hidden labels carry the data Tgr_Tapped passes on; with
                            // IsVisible false they take no layout space.
                            var link = new Label
                            {
                                WidthRequest = 90,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = 12,
                                TextColor = Color.FromHex("#E0BCB6"),
                                Text = item.Link,
                                FontAttributes = FontAttributes.Bold,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                IsVisible = false
                            };
                            var ID = new Label
                            {
                                WidthRequest = 90,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = 12,
                                TextColor = Color.FromHex("#c1bebe"),
                                Text = item.ID,
                                FontAttributes = FontAttributes.Bold,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                IsVisible = false
                            };
                            sl.Children.Add(img);
                            sl.Children.Add(title);
                            sl.Children.Add(link);
                            sl.Children.Add(ID);
                            horizontal_liststack_also_avai.Children.Add(sl);
                        }




                        // Same tile layout. Here the recognizer is attached after the children,
                        // which does not change what Tgr_Tapped receives.
                        foreach (var item in RootObject.YouMayAlsoLike)
                        {
                            StackLayout sl = new StackLayout
                            {

                                Spacing = 10
                            };
                            var img = new CachedImage()
                            {
                                HeightRequest = 70,
                                WidthRequest = 75,
                                Aspect = Aspect.AspectFit,
                                Source = Portal + item.Image,
                                LoadingPlaceholder = "belvevo_default_image1.jpg",
                            };
                            var title = new Label
                            {
                                WidthRequest = 90,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = 12,
                                TextColor = Color.FromHex("#E0BCB6"),
                                Text = item.Title,
                                FontAttributes = FontAttributes.Bold,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.StartAndExpand
                            };
                            var link = new Label
                            {
                                WidthRequest = 90,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = 12,
                                TextColor = Color.FromHex("#E0BCB6"),
                                Text = item.Link,
                                FontAttributes = FontAttributes.Bold,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                IsVisible = false
                            };
                            var ID = new Label
                            {
                                WidthRequest = 90,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = 12,
                                TextColor = Color.FromHex("#c1bebe"),
                                Text = item.ID,
                                FontAttributes = FontAttributes.Bold,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                IsVisible = false
                            };
                            sl.Children.Add(img);
                            sl.Children.Add(title);
                            sl.Children.Add(link);
                            sl.Children.Add(ID);
                            sl.GestureRecognizers.Add(tgr);
                            horizontal_liststack_also_like.Children.Add(sl);
                        }

                        // Same tile layout, filling the other-colours strip.
                        foreach (var item in RootObject.ExploreOtherColors)
                        {
                            StackLayout sl = new StackLayout
                            {

                                Spacing = 10
                            };
                            sl.GestureRecognizers.Add(tgr);
                            var img = new CachedImage()
                            {
                                HeightRequest = 70,
                                WidthRequest = 75,
                                Aspect = Aspect.AspectFit,
                                Source = Portal + item.Image,
                                LoadingPlaceholder = "belvevo_default_image1.jpg",
                            };
                            var title = new Label
                            {
                                WidthRequest = 90,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = 12,
                                TextColor = Color.FromHex("#E0BCB6"),
                                Text = item.Title,
                                FontAttributes = FontAttributes.Bold,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.StartAndExpand
                            };
                            var link = new Label
                            {
                                WidthRequest = 90,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = 12,
                                TextColor = Color.FromHex("#E0BCB6"),
                                Text = item.Link,
                                FontAttributes = FontAttributes.Bold,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                IsVisible = false
                            };
                            var ID = new Label
                            {
                                WidthRequest = 90,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = 12,
                                TextColor = Color.FromHex("#c1bebe"),
                                Text = item.ID,
                                FontAttributes = FontAttributes.Bold,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                IsVisible = false
                            };
                            sl.Children.Add(img);
                            sl.Children.Add(title);
                            sl.Children.Add(link);
                            sl.Children.Add(ID);
                            horizontal_liststack_explore_color.Children.Add(sl);
                        }

                        // Same tile layout, filling the other-sizes strip.
                        foreach (var item in RootObject.ExploreOtherSizes)
                        {
                            StackLayout sl = new StackLayout
                            {

                                Spacing = 10
                            };
                            sl.GestureRecognizers.Add(tgr);
                            var img = new CachedImage()
                            {
                                HeightRequest = 70,
                                WidthRequest = 75,
                                Aspect = Aspect.AspectFit,
                                Source = Portal + item.Image,
                                LoadingPlaceholder = "belvevo_default_image1.jpg",
                            };
                            var title = new Label
                            {
                                WidthRequest = 90,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = 12,
                                TextColor = Color.FromHex("#E0BCB6"),
                                Text = item.Title,
                                FontAttributes = FontAttributes.Bold,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.StartAndExpand
                            };
                            var link = new Label
                            {
                                WidthRequest = 90,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = 12,
                                TextColor = Color.FromHex("#E0BCB6"),
                                Text = item.Link,
                                FontAttributes = FontAttributes.Bold,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                IsVisible = false
                            };
                            var ID = new Label
                            {
                                WidthRequest = 90,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = 12,
                                TextColor = Color.FromHex("#c1bebe"),
                                Text = item.ID,
                                FontAttributes = FontAttributes.Bold,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                IsVisible = false
                            };
                            sl.Children.Add(img);
                            sl.Children.Add(title);
                            sl.Children.Add(link);
                            sl.Children.Add(ID);
                            horizontal_liststack_explore_size.Children.Add(sl);
                        }

                        // Same tile layout, filling the same-collection strip.
                        foreach (var item in RootObject.InTheSameCollection)
                        {
                            StackLayout sl = new StackLayout
                            {

                                Spacing = 10
                            };
                            sl.GestureRecognizers.Add(tgr);
                            var img = new CachedImage()
                            {
                                HeightRequest = 70,
                                WidthRequest = 75,
                                Aspect = Aspect.AspectFit,
                                Source = Portal + item.Image,
                                LoadingPlaceholder = "belvevo_default_image1.jpg",
                            };
                            var title = new Label
                            {
                                WidthRequest = 90,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = 12,
                                TextColor = Color.FromHex("#E0BCB6"),
                                Text = item.Title,
                                FontAttributes = FontAttributes.Bold,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.StartAndExpand,

                            };
                            var link = new Label
                            {
                                WidthRequest = 90,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = 12,
                                TextColor = Color.FromHex("#E0BCB6"),
                                Text = item.Link,
                                FontAttributes = FontAttributes.Bold,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                IsVisible = false
                            };
                            var ID = new Label
                            {
                                WidthRequest = 90,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = 12,
                                TextColor = Color.FromHex("#c1bebe"),
                                Text = item.ID,
                                FontAttributes = FontAttributes.Bold,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                IsVisible = false
                            };
                            sl.Children.Add(img);
                            sl.Children.Add(title);
                            sl.Children.Add(link);
                            sl.Children.Add(ID);
                            horizontal_liststack_in_same_coll.Children.Add(sl);
                        }
                    }
                    {

                        // Each empty list hides its strip container. These lines only ever set
                        // IsVisible to false.
                        if (RootObject.YouMayAlsoLike.Count == 0)
                        {
                            scroll_also_like.IsVisible = false;
                        }

                        if (RootObject.AlsoAvailableIn.Count == 0)
                        {
                            scroll_also_avail.IsVisible = false;
                        }


                        if (RootObject.ExploreOtherColors.Count == 0)
                        {
                            explore_color_stack.IsVisible = false;
                        }

                        if (RootObject.ExploreOtherSizes.Count == 0)
                        {
                            explore_size_stack.IsVisible = false;
                        }

                        if (RootObject.InTheSameCollection.Count == 0)
                        {
                            in_same_coll_stack.IsVisible = false;
                        }

                    }
                    // The fields and header labels are set from the detail. The title is
                    // upper-cased for the field and for title_detail_lbl but shown as it is in
                    // Title_lbl.
                    product_web_url = Portal + RootObject.ProductUrl;
                    white_dot.IsVisible = true;
                    large_img.Source = Portal + RootObject.ImageLarge;
                    message = RootObject.Description;
                    title = RootObject.Title.ToUpper();
                    Title_lbl.Text = RootObject.Title;


                    price_lbl.Text = RootObject.PriceFormatted;


                    title_detail_lbl.Text = RootObject.Title.ToUpper();


                    // img shows the image passed to the constructor, while large_img and share_img
                    // use the detail's own images.
                    img.Source = IMG_SRC;

                    // On Android, a "<br/>" is inserted before every "<p", and then the first
                    // "<br/>" is removed, so a break separates each paragraph after the first. For
                    // example, "<p>A</p><p>B</p>" becomes "<p>A</p><br/><p>B</p>". Triple
                    // apostrophes become a double quote on every platform. On other platforms the
                    // text is wrapped in a div that sets the colour and a 16px font size.
                    if (!string.IsNullOrEmpty(RootObject.Description))
                    {
                        var str = RootObject.Description;
                        if (Device.RuntimePlatform == "Android")
                        {
                            str = str.Replace("<p", "<br/><p");

                            var index = str.IndexOf("<br/>");
                            // When the text has no "<p", the first "<br/>" already in the text is
                            // removed instead; with none at all, the text is unchanged.
                            str = index < 0 ? str : str.Remove(index, "<br/>".Length);
                            desc_lbl.Text = str.Replace("'''", "\"");
                        }
                        else
                        {
                            desc_lbl.Text = "<div style=\"color:#E0BCB6;font-size:16px;\">" + str.Replace("'''", "\"") + "</div>";
                        }
                    }

                    // A null or empty value hides the whole row rather than showing an empty
                    // label. The optional fields that follow use the same rule.
                    if (RootObject.Number == "" || RootObject.Number == null)
                    {

                        tea_code_super_stack.IsVisible = false;

                    }
                    else
                    {
                        tea_code_lbl.Text = RootObject.Number;
                    }


                    if (RootObject.CountryOfOrigin == "" || RootObject.CountryOfOrigin == null)
                    {

                        CountryOfOrigin_stack.IsVisible = false;

                    }
                    else
                    {
                        CountryOfOrigin_lbl.Text = RootObject.CountryOfOrigin;

                        var countryOfOgiginLblTxt = "";

                        // Each comma-separated part is lower-cased, title-cased with the current
                        // culture, and rejoined with plain commas. Spaces around parts are kept,
                        // so "CHINA, INDIA" becomes "China, India".
                        if (CountryOfOrigin_lbl.Text.Contains(","))
                        {

                            foreach (var countryOfogigin in CountryOfOrigin_lbl.Text.Split(','))
                            {

                                // The first part is appended without a leading comma. If the text
                                // starts with a comma, the empty first part also keeps the next
                                // part from getting one.
                                if (countryOfOgiginLblTxt == "")
                                {
                                    countryOfOgiginLblTxt += CultureInfo.CurrentCulture.TextInfo.ToTitleCase(countryOfogigin.ToLower());
                                }
                                else
                                {
                                    countryOfOgiginLblTxt = countryOfOgiginLblTxt + "," + CultureInfo.CurrentCulture.TextInfo.ToTitleCase(countryOfogigin.ToLower());
                                }
                            }

                            CountryOfOrigin_lbl.Text = "";
                            CountryOfOrigin_lbl.Text = countryOfOgiginLblTxt;
                        }
                        else
                        {
                            // A single value goes through the same lower-casing and then
                            // title-casing, so "SRI LANKA" becomes "Sri Lanka".
                            countryOfOgiginLblTxt = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(CountryOfOrigin_lbl.Text.ToLower());
                            CountryOfOrigin_lbl.Text = "";
                            CountryOfOrigin_lbl.Text = countryOfOgiginLblTxt;
                        }

                     
                    }

                    // Uses the same null-or-empty hiding, Android break insertion and div wrapping
                    // as the description. The else-if test always holds once the first test fails.
                    if (RootObject.ProductContentOfGift == "" || RootObject.ProductContentOfGift == null)
                    {

                        content_set_stack.IsVisible = false;

                    }
                    else if (!string.IsNullOrEmpty(RootObject.ProductContentOfGift))
                    {
                        var str = RootObject.ProductContentOfGift;

                        if (Device.RuntimePlatform == "Android")
                        {
                            str = str.Replace("<p", "<br/><p");

                            var index = str.IndexOf("<br/>");
                            str = index < 0 ? str : str.Remove(index, "<br/>".Length);
                            content_set_lbl.Text = str.Replace("'''", "\"");
                        }
                        else
                        {
                            content_set_lbl.Text = "<div style=\"color:#E0BCB6;font-size:16px;\">" + str.Replace("'''", "\"") + "</div>";
                        }
                    }


                    if (RootObject.VarietiesOfTea == "" || RootObject.VarietiesOfTea == null)
                    {

                        tea_verity_super_stack.IsVisible = false;

                    }
                    else
                    {
                        verity_lbl.Text = RootObject.VarietiesOfTea;
                        var vareityLblTxt = "";

                        // Same splitting, title-casing and rejoining as the country of origin,
                        // applied to the varieties.
                        if (verity_lbl.Text.Contains(","))
                        {

                            foreach (var vareity in verity_lbl.Text.Split(','))
                            {

                                if (vareityLblTxt == "")
                                {
                                    vareityLblTxt +=CultureInfo.CurrentCulture.TextInfo.ToTitleCase(vareity.ToLower());
                                }
                                else
                                {
                                    vareityLblTxt = vareityLblTxt + "," + CultureInfo.CurrentCulture.TextInfo.ToTitleCase(vareity.ToLower());
                                }
                            }

                            verity_lbl.Text = "";
                            verity_lbl.Text = vareityLblTxt;


                        }
                        else
                        {
                            vareityLblTxt = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(verity_lbl.Text.ToLower());
                            verity_lbl.Text = "";
                            verity_lbl.Text = vareityLblTxt;


                        }
                    }

                    // The preparation text is shown unchanged, with no title-casing or HTML
                    // handling.
                    if (RootObject.ProductTeaPreparation == "" || RootObject.ProductTeaPreparation == null)
                    {

                        tea_Preparation_super_stack.IsVisible = false;

                    }
                    else
                    {
                        preparation_lbl.Text = RootObject.ProductTeaPreparation;
                    }



                    p_id = RootObject.ID;


                    // An exact, case-sensitive match on "loose tea" sets grms_lbl1; for any other
                    // classification, the label keeps whatever text it already had.
                    if (RootObject.ItemClassification == "loose tea")
                    {
                        grms_lbl1.Text = "50 grams";
                    }


                // After the page is filled, any popups still open, including the loading popup,
                // are closed. With no connection the "check your internet connection" message is
                // pushed instead.
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);
                }
                }
                else
                {
                    // No connection: the loading popup is closed first, so the message popup ends
                    // up alone on the stack, and the page stays open with whatever it already
                    // showed.
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);

                    }

                    var internetpopup = new no_internet("Please check your internet connection");

                    await Navigation.PushPopupAsync(internetpopup);

                }
            }
            catch (Exception e)
            {
                // Reported on a background task without awaiting, so the popups are dealt with at
                // once.
                Task.Run(() => AnalyticsService.Report(e));

                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);

                }
                var internetpopup = new no_internet("Something went wrong");

                await Navigation.PushPopupAsync(internetpopup);
                


                // Removed after the message popup is pushed, so a failed load leaves the previous
                // page underneath the message.
                Navigation.RemovePage(this);

            }

        }



    }

}
