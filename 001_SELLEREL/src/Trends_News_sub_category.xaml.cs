/*
 * Shows one news item as a detail page. The constructor sizes the media area from the item's
 * height and width requests, then either sets up a video source or shows the passed-in image. It
 * strips anchor tags from the item's HTML and adapts the result per platform before putting it in
 * the description label. Related products become tappable tiles, and a tap reads values back out
 * of the tile's children by position to open a product info page. Video playback waits for
 * play_click's delay and then a tap on the play button.
 */
using System;
using System.Collections.Generic;
using FormsVideoLibrary;
using Xamarin.Forms;

namespace SELLEREL
{
    public partial class Trends_News_sub_category : ContentPage
    {
        /// <summary>
        /// Holds the item's raw video link exactly as received, before any platform escaping or
        /// https rewrite.
        /// </summary>
        private string vid = "";
        model.api_cls.news_api_cls.News ns=new model.api_cls.news_api_cls.News();
        public Trends_News_sub_category(model.api_cls.news_api_cls.News n, FFImageLoading.Forms.CachedImage sc)
        {
            InitializeComponent();
            video_backimg.Source = n.AppImage;
         
            videoPlayer_grid.HeightRequest = n.height_req;
            videoPlayer.HeightRequest = n.height_req;
            videoPlayer_grid.WidthRequest = n.width_req;
            vid_place.HeightRequest = n.width_req;
            videoPlayer.WidthRequest = n.width_req;
            if (!String.IsNullOrEmpty(n.VideoLink))
            {
                img_grid.IsVisible = false;
                videoPlayer_grid.IsVisible = true;
                videoPlayer.IsVisible = true;
                // Not awaited, so the constructor carries on and the player swap happens about
                // four seconds later.
                play_click();
                var video_link = String.Empty;
                if(Device.RuntimePlatform== "iOS")
                {
                    // On iOS spaces are escaped, so "a b.mp4" becomes "a%20b.mp4".
                    video_link = n.VideoLink.Replace(" ", "%20");
                }
                else
                {
                    video_link = n.VideoLink;
                }
                if (video_link.Contains("http"))
                {
                    video_link = video_link.Replace("http:", "https:");
                    videoPlayer.Source = new UriVideoSource()
                    {
                        Uri = video_link
                    };
                }
                else
                {
                    videoPlayer.Source = new UriVideoSource()
                    {
                        Uri = App.Api + video_link
                    };
                }
                
            }
            else
            {
                img_grid.IsVisible = true;
            }
            img_head.HeightRequest = n.height_req;
            img_head.WidthRequest = n.width_req;
            img_head.Source = sc.Source;
            title.Text = n.Heading;
            vid = n.VideoLink;
            if (!String.IsNullOrEmpty(n.HtmlText))
            {
                var descr = n.HtmlText;

                // Removes closing and opening anchor tags but keeps the link text, so "<a
                // href='x'>Buy</a>" becomes "Buy".
                if (descr.Contains("<a") || descr.Contains("< a"))
                {
                    descr = descr.Replace("</a>", "");
                    System.Text.RegularExpressions.Regex a = new System.Text.RegularExpressions.Regex("<a[^>]+>");
                    descr = a.Replace(descr, "");
                }

                if (Device.RuntimePlatform=="Android")
                {
                    // Puts a break before every paragraph and then removes the first break, so
                    // "<p>A</p><p>B</p>" ends as "<p>A</p><br/><p>B</p>" with no leading blank
                    // line.
                    descr = descr.Replace("<p", "<br/><p");
                    var firstCharacter = descr.IndexOf("<br/>");
                    descr = firstCharacter < 0 ? descr : descr.Remove(firstCharacter, "<br/>".Length);
                    desc.Text = descr.Replace("'''", "\"");
                    
                }
                else
                {
                    // Other platforms wrap the text in a div that sets its colour and font size.
                    desc.Text = "<div style=\"color:#c1ae7e;font-size:15px;\">"+descr.Replace("'''", "\"") + "</div>";
                }
                // If "<a" is still present, this replaces the text set above with descr minus
                // anchor tags. In that case the div wrapper and the ''' replacement are not
                // applied.
                if (descr.Contains("<a")) { desc.Text = System.Text.RegularExpressions.Regex.Replace(descr, @"\<a.*?\>", ""); }

            }
            // The tile strip is built only for more than one related product. With zero or one,
            // the whole vertical list is hidden.
            if (n.relatedproducts.Count >1)
            {
                // All tiles share this one recognizer, and the sender tells which tile was tapped.
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += Tgr_Tapped;

                foreach (var hp in n.relatedproducts)
                {
                    var vh_st = new StackLayout { Spacing = 10 };
                    vh_st.GestureRecognizers.Add(tapGestureRecognizer);
                    var img = new FFImageLoading.Forms.CachedImage { HeightRequest = 70, WidthRequest = 75, Aspect = Aspect.Fill,Source=App.Portal + hp.Image, LoadingPlaceholder = "belvevo_default_image1.jpg" };
                    var heading = new Label { WidthRequest = 90, HorizontalTextAlignment = TextAlignment.Center, FontSize = 12, TextColor = Color.FromHex("#E0BCB6"), Text = hp.Name, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.StartAndExpand };
                    var html_hidden_lbl = new Label { WidthRequest = 90, HorizontalTextAlignment = TextAlignment.Center, FontSize = 12, TextColor = Color.FromHex("#E0BCB6"), Text = hp.Link, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, IsVisible=false };
                    var hidden_lb = new Label { WidthRequest = 90, HorizontalTextAlignment = TextAlignment.Center, FontSize = 12, TextColor = Color.FromHex("#c1bebe"), Text = hp.Id, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, IsVisible = false };
                    vh_st.Children.Add(img);
                    vh_st.Children.Add(heading);
                    vh_st.Children.Add(html_hidden_lbl);
                    // Child order is relied on by Tgr_Tapped: 0 is the image, 2 holds hp.Link, and
                    // 3 holds hp.Id.
                    vh_st.Children.Add(hidden_lb);
                    horizontal_liststack_RELATED_product.Children.Add(vh_st);
                }

            }
            else
            {
                vertical_liststack.IsVisible = false;
            }

        }
        public async void play_click()
        {
            // Keeps the placeholder on screen for 4000 ms before showing the player.
            await System.Threading.Tasks.Task.Delay(4000);
            videoPlayer.IsVisible = true;
            vid_place.IsVisible = false;
            if (Device.RuntimePlatform == "Android")
            {
                play_btn.IsVisible = true;
            }else if (Device.RuntimePlatform == "iOS")
            {
                play_btn.IsVisible = true;
            }
        }
        private void Tgr_Tapped(object sender, EventArgs e)
        {
            var data = sender as StackLayout;
            // The variable named heading gets hp.Link from child 2, and product_link gets hp.Id
            // from child 3.
            var heading = data.Children[2] as Label;
            var img = data.Children[0] as FFImageLoading.Forms.CachedImage;
            var product_link = data.Children[3] as Label;
            // Drops the first four characters of the image source's string form and passes the
            // rest on as the image argument.
            Navigation.PushAsync(new SELLEREL.Find_a_Tea_info(heading.Text,img.Source.ToString().Remove(0,4), product_link.Text,""));
        }
        private void horizontal_list_tap(object sender, EventArgs e)
        {

        }
        async void backbutton_click(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        async void share_Tapped(object sender, EventArgs e)
        {
            
            // Sharing happens only when storage permission is granted. Otherwise the tap does
            // nothing.
            if (await Utils.CheckPermissions(Plugin.Permissions.Abstractions.Permission.Storage))
            {
                var a = (model.api_cls.news_api_cls.News)img_head.BindingContext;
                string bannerImage = a?.Image;
                // Shares the upper-cased title, the description text as set (it may still contain
                // HTML markup), and the header image source.
                DependencyService.Get<interface_dependancy.IShare>().Share_local(title.Text.ToUpper(), desc.Text,img_head.Source);
            }
        }
       
        private void play_btn_Tapped(object sender, EventArgs e)
        {
            // Hides the button first so it cannot be tapped again while the video starts.
            play_btn.IsVisible = false;
            videoPlayer.Play();
        }
    }
}
