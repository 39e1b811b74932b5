/*
 * Builds a membership summary page. The constructor picks a tier image from the given type and
 * starts an asynchronous load. That load shows a loading popup, checks connectivity and fetches
 * the member record through IAPIService.get_my_belvevo. It then fills labels, a rewards list,
 * benefit and privilege bullet lists, and an animated progress bar. Rewards are copied into
 * myrewards_dt and rendered as rows built in code rather than through bindings, while benefits and
 * privileges arrive as '~'-separated strings that are cleaned of line breaks and paragraph tags
 * before each piece becomes a row. Every exit path closes open popups, and a missing connection or
 * any exception shows a no_internet popup with a message.
 */
using FFImageLoading.Forms;
using Plugin.Messaging;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using static SELLEREL.model.api_cls.my_belvevo_cls;
using SELLEREL.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class mytwg : ContentPage
    {
        /// <summary>
        /// Filled from the API response in Mytwg_Appearing; each item's all_txt, the reward and
        /// expiry joined by a space, is the text shown for its row.
        /// </summary>
        public ObservableCollection<model.api_cls.my_belvevo_cls.YourReward> myrewards_dt { get; set; }
        /// <summary>
        /// Created in the constructor and used only for the single get_my_belvevo request.
        /// </summary>
        private IAPIService service { get; }
        /// <summary>
        /// type is compared exactly and case-sensitively with "Gold"; any other value, including
        /// null, gets the green image. The collection must exist before Mytwg_Appearing runs, since
        /// the load adds to it.
        /// </summary>
        public mytwg(string type)
        {
            InitializeComponent();
            service = new APIService();
            if (type== "Gold")
            {
                membership_img.Source = "a_gold.png";
            }
            else
            {
                membership_img.Source = "a_green.png";
            }
            myrewards_dt = new ObservableCollection<model.api_cls.my_belvevo_cls.YourReward>();
            
            // Mytwg_Appearing is async void and not awaited, so the constructor returns at the
            // first await inside it while loading continues.
            Mytwg_Appearing();
        }
     
        /// <summary>
        /// Rows are appended to the layout stacks and to myrewards_dt and never cleared here, so a
        /// second call on the same instance would duplicate them.
        /// </summary>
        async void Mytwg_Appearing()
        {
            // Pushed before the try so the loading popup covers both the connectivity check and
            // the request; each branch and the catch remove it again.
            LoadingPopupPage ldpage = new LoadingPopupPage(3);
            await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(this.Navigation, ldpage);
            try
            {
                var connected =
                       Plugin.Connectivity.CrossConnectivity.Current.IsConnected
                       ? "Connected" : "No Connection";

                // The connectivity flag is checked only once, before the request. A connection
                // that drops during get_my_belvevo surfaces as an exception and lands in the catch
                // block instead.
                if (connected == "Connected")
                {
                    // A null field read below, such as Name before ToUpper or UsedPercent before
                    // Contains, throws and ends in the catch block.
                    model.api_cls.my_belvevo_cls.RootObject mytwg_dt = await service.get_my_belvevo();

                    user_name_lbl.Text = mytwg_dt.MyBELVEVO.Name;


                    currency_lbl.Text = mytwg_dt.MyBELVEVO.Currency + " " + mytwg_dt.MyBELVEVO.Balance;
                    int perc_int = 0;
                    // Turns UsedPercent text into a whole percent by dropping everything from the
                    // last dot: "42.75" becomes "42" and then 42, so values are truncated, not
                    // rounded, while "100" stays 100. Text that is not a whole number makes
                    // Convert.ToInt32 throw, which goes to the catch.
                    if (mytwg_dt.MyBELVEVO.UsedPercent.Contains("."))
                    {

                        perc_int = Convert.ToInt32(mytwg_dt.MyBELVEVO.UsedPercent.Substring(0, mytwg_dt.MyBELVEVO.UsedPercent.LastIndexOf(".")));

                    }
                    else
                    {
                        perc_int = Convert.ToInt32(mytwg_dt.MyBELVEVO.UsedPercent);

                    }


                    // Only Reward and ExpiryDate are copied into new objects, plus all_txt; for
                    // example Reward "Free coffee" with ExpiryDate "soon" gives all_txt "Free
                    // coffee soon".
                    foreach (var rewards in mytwg_dt.MyBELVEVO.YourRewards)
                    {
                        model.api_cls.my_belvevo_cls.YourReward yourrewards = new model.api_cls.my_belvevo_cls.YourReward();
                        yourrewards.all_txt = rewards.Reward + " " + rewards.ExpiryDate;
                        yourrewards.Reward = rewards.Reward;
                        yourrewards.ExpiryDate = rewards.ExpiryDate;
                        myrewards_dt.Add(yourrewards);
                    }
                    // Each reward becomes a horizontal row, a gold "+" label in its own stack
                    // followed by white all_txt text, added to rewards_main_stack in list order.
                    foreach (var g in myrewards_dt)
                    {
                        StackLayout your_rewards_stack = new StackLayout()
                        {
                            Spacing = 5,
                            Orientation = StackOrientation.Horizontal,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                        };
                        StackLayout sp_lbl = new StackLayout();
                        Label litral = new Label()
                        {
                            FontSize = 14,
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            Opacity = 0.9,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            TextColor = Color.FromHex("#FFD26E"),
                            Text = "+"
                        };
                        sp_lbl.Children.Add(litral);
                        StackLayout sp_en = new StackLayout()
                        {
                            HorizontalOptions = LayoutOptions.StartAndExpand
                        };
                        Label shop_disc = new Label()
                        {
                            FontSize = 14,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalTextAlignment = TextAlignment.Center,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            TextColor = Color.White,
                            Opacity = 0.9,
                            Text = g.all_txt
                        };
                        sp_en.Children.Add(shop_disc);

                        your_rewards_stack.Children.Add(sp_lbl);
                        your_rewards_stack.Children.Add(sp_en);

                        rewards_main_stack.Children.Add(your_rewards_stack);
                    }
                    // Applies the same iOS margin as Membership_img_Finish, so line_img_place has
                    // it once data has loaded regardless of which runs first.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        line_img_place.Margin = new Thickness(-20, 60, -20, 10);
                    }
                    rewards_footer.Text = mytwg_dt.MyBELVEVO.Descritpions;
                    t1_lbl.Text = mytwg_dt.MyBELVEVO.Text1;
                    t2_lbl.Text = mytwg_dt.MyBELVEVO.Text2;
                    user_name_member.Text = mytwg_dt.MyBELVEVO.Name.ToUpper();
                    user_number_member.Text = mytwg_dt.MyBELVEVO.MembershipNumber;
                    Membership_Tire_member.Text = mytwg_dt.MyBELVEVO.MembershipType.ToUpper();
                    // Both colours come straight from the response through Color.FromHex.
                    progress_of_rewards.ProgressColor = Color.FromHex(mytwg_dt.MyBELVEVO.memberColor1);
                    progress_of_rewards.BackgroundColor = Color.FromHex(mytwg_dt.MyBELVEVO.memberColor2);
                    // Null or empty Benefits hides the whole benefits section; non-empty text
                    // without any '~' builds no rows but leaves the section visible.
                    if (mytwg_dt.MyBELVEVO.Benefits == null || mytwg_dt.MyBELVEVO.Benefits == "")
                    {
                        your_benefits_stack.IsVisible = false;
                    }
                    else
                    {
                        if (mytwg_dt.MyBELVEVO.Benefits.Contains('~'))
                        {
                        // Example: "Free delivery~<p>Priority support</p>~*Terms apply~" splits
                        // into four pieces. "Free delivery" gets a "+" and its text, and the
                        // second piece loses its tags to become "Priority support" with a "+".
                        // "*Terms apply" starts with '*' and gets no "+", and the trailing empty
                        // piece adds no row.
                        foreach (string t in mytwg_dt.MyBELVEVO.Benefits.Split('~'))
                        {
                            StackLayout d_stack = new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Spacing = 10
                            };
                            string actual_strr = t.Replace('~', ' ');
                            // Newlines become spaces so each piece shows as running text; the Trim
                            // below then removes any at the ends.
                            if (actual_strr.Contains("\n"))
                            {
                                actual_strr = actual_strr.Replace('\n', ' ');
                            }
                            if (actual_strr.Contains("<p>"))
                            {
                                // Removes every <p> and </p>, but only runs when an opening <p> is
                                // present in the piece.
                                System.Text.RegularExpressions.Regex reg =
                                    new System.Text.RegularExpressions.Regex("<p>|</p>");
                                actual_strr = reg.Replace(actual_strr, "");

                            }
                            // Empty pieces, such as those produced by adjacent or trailing '~'
                            // characters, add no row.
                            if (actual_strr != "")
                            {
                                // A piece whose first character is '*' is shown without the gold
                                // "+" marker, and the '*' itself stays in the displayed text.
                                if (actual_strr.Take(1).FirstOrDefault() != '*')
                                {
                                    Label tilda_lbl = new Label()
                                    {
                                        FontSize=14,
                                        HorizontalOptions = LayoutOptions.Start,
                                        VerticalOptions = LayoutOptions.Start,
                                        Opacity = 0.9,
                                        VerticalTextAlignment = TextAlignment.Start,
                                        HorizontalTextAlignment = TextAlignment.Start,
                                        TextColor = Color.FromHex("#FFD26E"),
                                        Text = "+"
                                    };
                                    d_stack.Children.Add(tilda_lbl);

                                }
                                Label actual_str_lbl = new Label()
                                {
                                    FontSize = 14,
                                    HorizontalOptions = LayoutOptions.Start,
                                    VerticalOptions = LayoutOptions.Start,
                                    Opacity = 0.9,
                                    HorizontalTextAlignment = TextAlignment.Start,
                                    VerticalTextAlignment = TextAlignment.Start,
                                    TextColor = Color.White,
                                    Text = actual_strr.Trim()

                                };
                                d_stack.Children.Add(actual_str_lbl);
                                my_benefits_stack_bullet.Children.Add(d_stack);
                            }
                        }
                        }
                    }
                    // Privileges follow the same rules as benefits, with rows going into
                    // my_privillege_stack_bullet and null or empty text hiding
                    // your_privileges_stack.
                    if (mytwg_dt.MyBELVEVO.AdditionalPrivileges == null || mytwg_dt.MyBELVEVO.AdditionalPrivileges == "")
                    {
                        your_privileges_stack.IsVisible = false;
                    }
                    else
                    {
                        if (mytwg_dt.MyBELVEVO.AdditionalPrivileges.Contains('~'))
                        {
                            foreach (string t in mytwg_dt.MyBELVEVO.AdditionalPrivileges.Split('~'))
                            {
                                StackLayout d_stack = new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    Spacing = 10
                                };
                                string actual_strr = t.Replace('~', ' ');
                                if (actual_strr.Contains("\n"))
                                {
                                    actual_strr = actual_strr.Replace('\n', ' ');
                                }
                                if (actual_strr.Contains("<p>"))
                                {
                                    System.Text.RegularExpressions.Regex reg =
                                        new System.Text.RegularExpressions.Regex("<p>|</p>");
                                    actual_strr = reg.Replace(actual_strr, "");

                                }
                                if (actual_strr != "")
                                {
                                    if (actual_strr.Take(1).FirstOrDefault() != '*')
                                    {
                                        Label tilda_lbl = new Label()
                                        {
                                            FontSize=14,
                                            HorizontalOptions = LayoutOptions.Start,
                                            VerticalOptions = LayoutOptions.Start,
                                            Opacity = 0.9,
                                            VerticalTextAlignment = TextAlignment.Start,
                                            HorizontalTextAlignment = TextAlignment.Start,
                                            TextColor = Color.FromHex("#FFD26E"),
                                            Text = "+"
                                        };
                                        d_stack.Children.Add(tilda_lbl);

                                    }
                                    Label actual_str_lbl = new Label()
                                    {
                                        FontSize=14,
                                        HorizontalOptions = LayoutOptions.Start,
                                        VerticalOptions =  LayoutOptions.Start,
                                        Opacity = 0.9,
                                        HorizontalTextAlignment = TextAlignment.Start,
                                        VerticalTextAlignment = TextAlignment.Start,
                                        TextColor = Color.White,
                                        Text = actual_strr.Trim()

                                    };
                                    d_stack.Children.Add(actual_str_lbl);
                                    my_privillege_stack_bullet.Children.Add(d_stack);
                                }

                            }

                        }
                    }
                    // Reached only after every section is filled; an exception earlier skips this,
                    // leaving these views as the markup set them.
                    all_data_stack.IsVisible = true;
                    user_name_lbl.IsVisible = true;

                    // PopAllPopupAsync closes every open popup, not only the loading one; the Any
                    // check means it is called only when at least one is open.
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await this.Navigation.PopAllPopupAsync();
                    }
                    // The bar animates 400 ms after popups close, moving to perc_int / 100.0 over
                    // 2000 ms at constant speed, so 42 gives 0.42. Dividing by 100.0 keeps the
                    // fraction, where integer division would give 0.
                    await Task.Delay(400);
                    await progress_of_rewards.ProgressTo(perc_int / 100.0, 2000, Easing.Linear);
                }
                else
                {
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await this.Navigation.PopAllPopupAsync();
                    }
                    // With no connection nothing is requested; the same popup type as the error
                    // path is shown, only with a different message.
                    no_internet nonet = new no_internet("Please check your internet connection");
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(this.Navigation, nonet);
                }
            }
            catch(Exception ex)
            {

                // Report runs on a thread-pool task that is not awaited, so the popup handling
                // below does not wait for it.
                Task.Run(() => AnalyticsService.Report(ex));
                System.Diagnostics.Debug.WriteLine(ex.ToString());
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    await this.Navigation.PopAllPopupAsync();
                }
                no_internet nonet = new no_internet("Something went wrong");
                await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(this.Navigation, nonet);
            }
        }
        /// <summary>
        /// RemovePage takes this page out of the navigation stack directly instead of popping it.
        /// </summary>
        void backbutton_click(Object sender, EventArgs e)
        {
            this.Navigation.RemovePage(this);
        }
        /// <summary>
        /// Its signature matches the FFImageLoading CachedImage finish event. On iOS it sets
        /// line_img_place's margin to -20 left and right, 60 top and 10 bottom, and other platforms
        /// keep their margin.
        /// </summary>
        void Membership_img_Finish(System.Object sender, FFImageLoading.Forms.CachedImageEvents.FinishEventArgs e)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                line_img_place.Margin = new Thickness(-20, 60, -20, 10);
            }
        }       
    }
}
