/*
 * Loads one product's detail from the API and lays it out on this page, starting from the
 * constructor and again whenever a refresh message arrives while the page is shown. The load shows
 * a loading popup and checks connectivity. If the stored token differs from a marker value, it
 * first reads the favourite IDs and the cart, then fetches the detail JSON at App.Api plus the
 * stored link. The result fills the labels and images, a variant list that leads with a
 * placeholder, the cart indicator and five horizontal strips of related-product tiles that all
 * share one tap recognizer. On any failure it reports the exception, shows a message popup and
 * removes this page from the navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using Plugin.Connectivity;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using Plugin.Messaging;
using System.Globalization;
using SELLEREL.model.common_method;
using System.Collections.ObjectModel;
using SELLEREL.Service;

namespace SELLEREL
{
    public partial class Find_a_Tea_info : ContentPage
    {
        /// <summary>
        /// Created in the constructor. It serves the favourites request, the cart request and the
        /// detail GET, in that order, during each load.
        /// </summary>
        private readonly IAPIService service;
        /// <summary>
        /// Holds at most one cart root. Each load that fetches the cart clears it before adding,
        /// and it stays empty when the cart is not fetched, which sends the page to the not-in-cart
        /// layout.
        /// </summary>
        public ObservableCollection<model.api_cls.get_pure_cart.RootObject> Dt_cart_obj { get; set; }
        /// <summary>
        /// After a load with variants, index 0 is a placeholder (ID "0", name "0g") and the
        /// service's variants follow it. The load never clears this list itself, so the refresh
        /// handler clears it before reloading.
        /// </summary>
        public ObservableCollection<model.api_cls.detail_info.Variant> variant_dt { get; set; }
        Grid old_gram_stack;
        /// <summary>
        /// Constructor arguments kept for the load. VARIANT_ID is replaced by the cart line's
        /// variant ID when this product is found in the cart.
        /// </summary>
        string LINK, IMG_SRC, PRODUCT_ID, VARIANT_ID;
        /// <summary>
        /// Filled from the loaded detail: p_id from its ID, title in upper case, product_web_url
        /// and image_share as portal-prefixed paths, and message as the raw, untransformed
        /// description.
        /// </summary>
        string p_id, title, product_web_url, image_share, message;
        double old_Y;

        /// <summary>
        /// Opens the detail of one product: link is the detail query after App.Api, image the
        /// picture shown until the detail arrives, variant the variant id or gram text of the row.
        /// </summary>
        public Find_a_Tea_info(string link, string image, string productId, string variant)
        {
            // Must run before the load starts, because the load writes to the XAML-named elements
            // (fav_img, grms_lbl, the strips and so on).
            InitializeComponent();
            service = new APIService();
            Dt_cart_obj = new ObservableCollection<model.api_cls.get_pure_cart.RootObject>();
            variant_dt = new ObservableCollection<model.api_cls.detail_info.Variant>();
            old_gram_stack = new Grid();
            LINK = link;
            IMG_SRC = image;
            PRODUCT_ID = productId;
            VARIANT_ID = variant;
            SetListTemplates();
            // Started without being awaited, so the constructor returns at once and the detail
            // fills in after the network calls complete.
            Find_a_Tea_info_AppearingAsync();
        }

        /// <summary>
        /// Listens while shown: a sign-in from this page's popups reloads the detail. The load
        /// appends the variants and the tiles, so the old ones go first.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The sender is not used. Subscribing here and unsubscribing in OnDisappearing limits
            // reloads to the time the page is visible. The load only ever hides empty sections and
            // never shows them again, so a section hidden by an earlier load stays hidden after a
            // refresh.
            MessagingCenter.Subscribe<App>(App.Current as App, "RefreshFindATeaInfo", sender =>
            {
                variant_dt.Clear();
                foreach (var strip in new[] { horizontal_liststack_also_avai, horizontal_liststack_also_like, horizontal_liststack_explore_color, horizontal_liststack_explore_size, horizontal_liststack_in_same_coll })
                    strip.Children.Clear();
                Find_a_Tea_info_AppearingAsync();
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Must use the same message name as the Subscribe call, or the handler would keep
            // firing after the page is hidden.
            MessagingCenter.Unsubscribe<App>(App.Current as App, "RefreshFindATeaInfo");
        }

        async void Find_a_Tea_info_AppearingAsync()
        {
            // Pushed before the try block, so a failure while pushing it is not caught below.
            // Every path that ends the load pops all popups, not only this one.
            var load = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(load);
            try
            {
                // Takes the iOS safe-area insets and keeps only the top inset as the page padding,
                // so content clears the status bar while extending to the sides and bottom.
                var layout1 = On<iOS>().SafeAreaInsets();
                layout1.Right = 0;
                layout1.Left = 0;
                layout1.Bottom = 0;
                this.Padding = layout1;
                // The status is turned into a string and compared below. Only "Connected" leads to
                // the load; anything else leads to the no-connection popup.
                var connection_status = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";

                if (connection_status == "Connected")
                {
                    var add_cart = new add_to_cart();

                    // Reads the row with primary key 1 of the login table. If that row is missing,
                    // sqlite-net's Get throws and the catch path runs.
                    var Login_sql = App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1);
                    string fav_item_ids = "";
                    // check login 

                    //get_all_favourites_items
                    if (!string.Equals(Login_sql.access_token, "hello"))
                    {
                        fav_item_ids = await service.get_fav_pid_method();

                        var resp1 = await service.get_pure_cart_item();

                        // Cleared before adding so that a reload replaces the earlier cart instead
                        // of stacking a second root.
                        Dt_cart_obj.Clear();
                        if (resp1 != null)
                        {
                            Dt_cart_obj.Add(resp1);

                        }
                    }
                    // fav_item_ids stays empty unless favourites were fetched, so the product then
                    // always shows as not a favourite. The check looks for the whole id among the
                    // comma-separated IDs returned.
                    if (fav_item_ids.Split(',').Contains(PRODUCT_ID))
                    {
                        fav_img.Source = "favourite2.png";
                    }
                    else
                    {

                        fav_img.Source = "favourite.png";
                    }

                    // The detail URL is plain concatenation, so LINK must already carry any path
                    // and query the API expects after App.Api.
                    var url = App.Api + LINK;
                    var response = await service.GetAsync(url);
                    var result = response.ReturnData;
                    // A null body makes JsonConvert throw, and a JSON null yields a null tqs that
                    // fails on the next line. Both cases end in the catch block.
                    var tqs = JsonConvert.DeserializeObject<model.api_cls.detail_info.RootObject>(result);
                    //Variant
                    if (tqs.Variants.Count > 0)
                    {
                        var vals = new model.api_cls.detail_info.Variant();
                        vals.ID = "0";
                        vals.PriceFormatted = "0";
                        vals.Name = "0g";
                        vals.Price = "0";
                        variant_dt.Add(vals);

                        foreach (var item in tqs.Variants)
                        {
                            variant_dt.Add(item);
                        }
                    }

                    if (Dt_cart_obj.Count > 0)
                    {
                        // Looks only at the first cart root, matching order lines by product ID.
                        // If several lines share this product, every later step uses the first of
                        // them.
                        var qury = Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == PRODUCT_ID);

                        if (qury.Any())
                        {
                            // The product is in the cart: the shopping icon gives way to the grid
                            // that shows the chosen variant or quantity.
                            shoping_img.IsVisible = false;
                            grms_grid.IsVisible = true;
                            var t1 = "";
                            // An empty variant ID means the cart line has no variant, so the
                            // quantity is shown. Otherwise the variant's name is looked up in this
                            // product's variants, and the label is left empty if the cart's
                            // variant ID is no longer listed there.
                            if (qury.FirstOrDefault().LineVariantId == "")
                            {
                                t1 = "QTY   " + qury.FirstOrDefault().LineQuantity;
                            }
                            else
                            {
                                t1 = tqs.Variants.Where(x => x.ID == qury.FirstOrDefault().LineVariantId).FirstOrDefault()?.Name ?? "";
                            }
                             
                            grms_lbl.Text = t1;
                            // Later actions on this page see the cart's variant, and an empty
                            // string when the line has no variant.
                            VARIANT_ID = qury.FirstOrDefault().LineVariantId;
                        }
                        else
                        {
                            // The product is not in the cart: the label shows the variant text the
                            // caller passed to the constructor, unchanged.
                            shoping_img.IsVisible = true;
                            grms_grid.IsVisible = false;
                            grms_lbl.Text = VARIANT_ID;

                        }
                    }
                    else
                    {
                        shoping_img.IsVisible = true;
                        grms_grid.IsVisible = false;
                        grms_lbl.Text = VARIANT_ID;
                    }
                                        
                    //also_available_in


                    var Tgr = new TapGestureRecognizer();
                    // One recognizer serves every tile in all five strips, so the handler cannot
                    // tell the strips apart and must find the tile from the tapped sender.
                    Tgr.Tapped += Tgr_Tapped;
                    foreach (var item in tqs.AlsoAvailableIn)
                    {
                        // Each tile holds, in this order, the image, the visible title, a hidden
                        // label with the item's link and a hidden label with its ID. All five
                        // strips build tiles in this same order, so any code that reads a tile by
                        // child position depends on it.
                        var stack_layout = new StackLayout
                        {
                            Spacing = 10,
                        };
                        stack_layout.GestureRecognizers.Add(Tgr);

                        // The image path from the API is relative and gets App.Portal in front.
                        // The local placeholder shows until the remote image loads.
                        var also_available_in_image = new FFImageLoading.Forms.CachedImage
                        {
                            HeightRequest = 70,
                            WidthRequest = 75,
                            Aspect = Aspect.AspectFit,
                            Source = App.Portal + item.Image,
                            LoadingPlaceholder = "belvevo_default_image1.jpg",

                        };

                        var also_available_in_title = new Label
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
                        // Hidden. It exists only to carry the item's link on the tile for whoever
                        // handles the tap.
                        var also_available_in_title_link = new Label
                        {
                            WidthRequest = 90,
                            HorizontalTextAlignment = TextAlignment.Center,
                            FontSize = 12,
                            TextColor = Color.FromHex("#E0BCB6"),
                            Text = item.Link,
                            FontAttributes = FontAttributes.Bold,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            IsVisible = false,

                        };

                        // Hidden. It carries the item's ID on the tile next to the link.
                        var also_available_in_title_id = new Label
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

                        stack_layout.Children.Add(also_available_in_image);
                        stack_layout.Children.Add(also_available_in_title);
                        stack_layout.Children.Add(also_available_in_title_link);
                        stack_layout.Children.Add(also_available_in_title_id);

                        horizontal_liststack_also_avai.Children.Add(stack_layout);
                    }
                    
                    // Same tile layout as above. Here the recognizer is attached after the
                    // children, which makes no difference to how the tap is received.
                    foreach (var item in tqs.YouMayAlsoLike)
                    {
                        var stack_layout = new StackLayout
                        {
                            Spacing = 10,
                        };

                        var you_may_also_like_image = new FFImageLoading.Forms.CachedImage
                        {
                            HeightRequest = 70,
                            WidthRequest = 75,
                            Aspect = Aspect.AspectFit,
                            Source = App.Portal + item.Image,
                            LoadingPlaceholder = "belvevo_default_image1.jpg",
                        };

                        var you_may_also_like_title = new Label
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

                        var you_may_also_like_title_link = new Label
                        {
                            WidthRequest = 90,
                            HorizontalTextAlignment = TextAlignment.Center,
                            FontSize = 12,
                            TextColor = Color.FromHex("#E0BCB6"),
                            Text = item.Link,
                            FontAttributes = FontAttributes.Bold,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            IsVisible = false,
                        };

                        var you_may_also_like_title_id = new Label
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
                        stack_layout.Children.Add(you_may_also_like_image);
                        stack_layout.Children.Add(you_may_also_like_title);
                        stack_layout.Children.Add(you_may_also_like_title_link);
                        stack_layout.Children.Add(you_may_also_like_title_id);
                        stack_layout.GestureRecognizers.Add(Tgr);
                        horizontal_liststack_also_like.Children.Add(stack_layout);
                    }
                    // Tiles for the other-colour items, built the same way as the strips above.
                    foreach (var item in tqs.ExploreOtherColors)
                    {
                        var stack_layout = new StackLayout
                        {
                            Spacing = 10,
                        };
                        stack_layout.GestureRecognizers.Add(Tgr);

                        var explore_color_image = new FFImageLoading.Forms.CachedImage
                        {
                            HeightRequest = 70,
                            WidthRequest = 75,
                            Aspect = Aspect.AspectFit,
                            Source = App.Portal + item.Image,
                            LoadingPlaceholder = "belvevo_default_image1.jpg",
                        };

                        var explore_color_title = new Label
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
                        var explore_color_title_link = new Label
                        {
                            WidthRequest = 90,
                            HorizontalTextAlignment = TextAlignment.Center,
                            FontSize = 12,
                            TextColor = Color.FromHex("#E0BCB6"),
                            Text = item.Link,
                            FontAttributes = FontAttributes.Bold,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            IsVisible = false,
                        };

                        var explore_color_title_id = new Label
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
                        stack_layout.Children.Add(explore_color_image);
                        stack_layout.Children.Add(explore_color_title);
                        stack_layout.Children.Add(explore_color_title_link);
                        stack_layout.Children.Add(explore_color_title_id);

                        horizontal_liststack_explore_color.Children.Add(stack_layout);
                    }
                    // Tiles for the other-size items, built the same way.
                    foreach (var item in tqs.ExploreOtherSizes)
                    {
                        var stack_layout = new StackLayout
                        {
                            Spacing = 10,
                        };
                        stack_layout.GestureRecognizers.Add(Tgr);

                        var explore_size_image = new FFImageLoading.Forms.CachedImage
                        {
                            HeightRequest = 70,
                            WidthRequest = 75,
                            Aspect = Aspect.AspectFit,
                            Source = App.Portal + item.Image,
                            LoadingPlaceholder = "belvevo_default_image1.jpg",
                        };

                        var explore_size_title = new Label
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
                        var explore_size_title_link = new Label
                        {
                            WidthRequest = 90,
                            HorizontalTextAlignment = TextAlignment.Center,
                            FontSize = 12,
                            TextColor = Color.FromHex("#E0BCB6"),
                            Text = item.Link,
                            FontAttributes = FontAttributes.Bold,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            IsVisible = false,
                        };

                        var explore_size_title_id = new Label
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
                        stack_layout.Children.Add(explore_size_image);
                        stack_layout.Children.Add(explore_size_title);
                        stack_layout.Children.Add(explore_size_title_link);
                        stack_layout.Children.Add(explore_size_title_id);

                        horizontal_liststack_explore_size.Children.Add(stack_layout);
                    };

                    // This is the only related list checked for null. When it is null, both the
                    // tiles and the hide step are skipped, so the section keeps whatever
                    // visibility the XAML gives it.
                    if (tqs.InTheSameCollection != null)
                    {
                        foreach (var item in tqs.InTheSameCollection)
                        {


                            var stack_layout = new StackLayout
                            {
                                Spacing = 10,
                            };
                            stack_layout.GestureRecognizers.Add(Tgr);

                            var other_size_image = new FFImageLoading.Forms.CachedImage
                            {
                                HeightRequest = 70,
                                WidthRequest = 75,
                                Aspect = Aspect.AspectFit,
                                Source = App.Portal + item.Image,
                                LoadingPlaceholder = "belvevo_default_image1.jpg",
                            };

                            var other_size_title = new Label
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
                            var other_size_title_link = new Label
                            {
                                WidthRequest = 90,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = 12,
                                TextColor = Color.FromHex("#E0BCB6"),
                                Text = item.Link,
                                FontAttributes = FontAttributes.Bold,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                IsVisible = false,
                            };

                            var other_size_title_id = new Label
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
                            stack_layout.Children.Add(other_size_image);
                            stack_layout.Children.Add(other_size_title);
                            stack_layout.Children.Add(other_size_title_link);
                            stack_layout.Children.Add(other_size_title_id);

                            horizontal_liststack_in_same_coll.Children.Add(stack_layout);
                        }
                        if (tqs.InTheSameCollection.Count == 0)
                        {
                            in_same_coll_stack.IsVisible = false;
                        }
                    }

                    // Each related section is hidden when its list is empty. These lists are not
                    // null-checked, so a null list throws and the load ends in the catch path.
                    if (tqs.YouMayAlsoLike.Count == 0)
                    {
                        scroll_also_like.IsVisible = false;
                    }
                    if (tqs.AlsoAvailableIn.Count == 0)
                    {
                        scroll_also_avail.IsVisible = false;
                    }
                    if (tqs.ExploreOtherColors.Count == 0)
                    {
                        explore_color_stack.IsVisible = false;
                    }
                    if (tqs.ExploreOtherSizes.Count == 0)
                    {
                        explore_size_stack.IsVisible = false;
                    }



                    // The API paths are relative, so the portal base is put in front of each one.
                    product_web_url = App.Portal + tqs.ProductUrl;
                    Title_lbl.Text = tqs.Title;
                    // Upper-cased with the current culture. The visible title label keeps the
                    // original case.
                    title = tqs.Title.ToUpper();
                    price_lbl.Text = tqs.PriceFormatted;
                    p_id = tqs.ID;

                    title_detail_lbl.Text = tqs.Title.ToUpper();

                    // The main image is the one the caller passed in. The large and share images
                    // come from the detail's own paths.
                    img.Source = IMG_SRC;
                    image_share = App.Portal + tqs.ImageMedium;
                    if (!string.IsNullOrEmpty(tqs.Description))
                    {
                        var desc1 = tqs.Description;
                        if (Device.RuntimePlatform == "Android")
                        {
                            // On Android every "<p" gets a "<br/>" in front, and then the first
                            // "<br/>" in the text is removed, so no break leads the text. For
                            // example, "<p>A</p><p>B</p>" becomes "<br/><p>A</p><br/><p>B</p>" and
                            // then "<p>A</p><br/><p>B</p>". If the description already had a
                            // "<br/>" before its first paragraph, that earlier one is the one
                            // removed. Triple quotes become a double quote.
                            desc1 = desc1.Replace("<p", "<br/><p");
                            var i1 = desc1.IndexOf("<br/>");
                            desc1 = (i1 < 0) ? desc1 : desc1.Remove(i1, "<br/>".Length);
                            desc_lbl.Text = desc1.Replace("'''", "\"");
                        }
                        else
                        {
                            // On other platforms the description is wrapped in a div with an
                            // inline colour and a 16px font size instead, after the same
                            // triple-quote replacement.
                            var reg7 = @"<div style=" + "\"" + "color:#E0BCB6;font-size:16px;" + "\"" + ">" + desc1.Replace("'''", "\"") + "</div>";
                            desc_lbl.Text = reg7;
                        }
                    }
                    white_dot.IsVisible = true;
                    large_img.Source = App.Portal + tqs.ImageLarge;
                    share_img.Source = App.Portal + tqs.ImageMedium;
                    // The raw description is kept here, not the platform-adjusted text shown in
                    // desc_lbl.
                    message = tqs.Description;
                    // Empty and null are treated alike, and either one hides the whole code
                    // section.
                    if (tqs.Number == "" || tqs.Number == null)
                    {
                        tea_code_super_stack.IsVisible = false;
                    }
                    else
                    {
                        tea_code_lbl.Text = tqs.Number;
                    }
                    if (tqs.CountryOfOrigin == "" || tqs.CountryOfOrigin == null)
                    {
                        CountryOfOrigin_stack.IsVisible = false;
                    }
                    else
                    {
                        CountryOfOrigin_lbl.Text = tqs.CountryOfOrigin;
                        var ntext = "";
                        // Each comma-separated part is lower-cased, title-cased and joined back
                        // with bare commas. Spaces are kept as they were, so "CHINA, INDIA" splits
                        // into "CHINA" and " INDIA" and becomes "China, India". Because a part is
                        // appended without a comma while ntext is still empty, a leading empty
                        // part disappears: ",CHINA" becomes "China".
                        if (CountryOfOrigin_lbl.Text.Contains(","))
                        {
                            foreach (var item in CountryOfOrigin_lbl.Text.Split(','))
                            {
                                if (ntext == "")
                                {
                                    ntext += CultureInfo.CurrentCulture.TextInfo.ToTitleCase(item.ToLower());
                                }
                                else
                                {
                                    ntext = ntext + "," +   CultureInfo.CurrentCulture.TextInfo.ToTitleCase(item.ToLower());
                                    
                                }
                            }
                            CountryOfOrigin_lbl.Text = "";
                            CountryOfOrigin_lbl.Text = ntext;
                        }
                        else
                        {
                            // A single value is title-cased whole. For example, "SRI LANKA"
                            // becomes "Sri Lanka".
                            ntext = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(CountryOfOrigin_lbl.Text.ToLower());
                            CountryOfOrigin_lbl.Text = "";
                            CountryOfOrigin_lbl.Text = ntext;
                        }
                    }
                    // A missing gift content hides its section. Otherwise the content gets the
                    // same platform-specific HTML handling as the description.
                    if (tqs.ProductContentOfGift == "" || tqs.ProductContentOfGift == null)
                    {
                        content_set_stack.IsVisible = false;
                    }
                    else if (!string.IsNullOrEmpty(tqs.ProductContentOfGift))
                    {
                        var desc = tqs.ProductContentOfGift;
                        if (Device.RuntimePlatform == "Android")
                        {
                            desc = desc.Replace("<p", "<br/><p");
                            var i = desc.IndexOf("<br/>");
                            desc = (i < 0) ? desc : desc.Remove(i, "<br/>".Length);
                            content_set_lbl.Text = desc.Replace("'''", "\"");
                        }
                        else
                        {
                            var reg6 = @"<div style=" + "\"" + "color:#E0BCB6;font-size:16px;" + "\"" + ">" + desc.Replace("'''", "\"") + "</div>";
                            content_set_lbl.Text = reg6;
                        }
                    }
                    // Varieties get the same per-part title-casing as the country of origin,
                    // including the same handling of spaces and of a leading comma.
                    if (tqs.VarietiesOfTea == "" || tqs.VarietiesOfTea == null)
                    {
                        tea_verity_super_stack.IsVisible = false;
                    }
                    else
                    {
                        verity_lbl.Text = tqs.VarietiesOfTea;
                        var ntext = "";
                        if (verity_lbl.Text.Contains(","))
                        {
                            foreach (var item in verity_lbl.Text.Split(','))
                            {
                                if (ntext == "")
                                {
                                    ntext += CultureInfo.CurrentCulture.TextInfo.ToTitleCase(item.ToLower());
                                }
                                else
                                {
                                    ntext = ntext + "," + CultureInfo.CurrentCulture.TextInfo.ToTitleCase(item.ToLower());
                                }
                            }
                            verity_lbl.Text = "";
                            verity_lbl.Text = ntext;
                        }
                        else
                        {
                            ntext = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(verity_lbl.Text.ToLower());
                            verity_lbl.Text = "";
                            verity_lbl.Text = ntext;
                        }
                    }
                    // The preparation text is shown as received, with no HTML or case changes.
                    if (tqs.ProductTeaPreparation == "" || tqs.ProductTeaPreparation == null)
                    {
                        tea_Preparation_super_stack.IsVisible = false;
                    }
                    else
                    {
                        preparation_lbl.Text = tqs.ProductTeaPreparation;
                    }

                    // This is an exact, case-sensitive match. For any other classification,
                    // grms_lbl1 keeps its XAML text.
                    if (tqs.ItemClassification == "loose tea")
                    {
                        grms_lbl1.Text = "50 grams";
                    }


                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        // Closes the loading popup, together with any other open popup, once the
                        // page is filled.
                        await Navigation.PopAllPopupAsync();
                    }
                }
                else
                {
                    // Without a connection, the loading popup is closed and a message popup is
                    // shown, but the page stays open, unlike the exception path.
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }

                    var j1 = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(j1);
                }
            }
            catch (Exception e)
            {
                // The report runs on a background task and is not awaited, so reporting never
                // delays the user-facing steps below.
                Task.Run(() => AnalyticsService.Report(e, "Find_a_Tea_info_AppearingAsync"));

                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }

                var j1 = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(j1);
                // Removing the page after showing the popup returns the user to the previous page
                // once the popup is dismissed.
                this.Navigation.RemovePage(this);

            }
        }
    }
}
