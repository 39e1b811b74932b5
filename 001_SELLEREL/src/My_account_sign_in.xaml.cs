/*
 * Shows a signed-in member's account page with profile text, saved shipping addresses and order
 * history, all fetched through IAPIService and drawn into containers declared in the XAML. The
 * constructor sets App.refreshMyAccountSignInPage and starts showUI, which runs only while that
 * flag is true. showUI clears the three backing collections, checks connectivity, and fills
 * personal_dt, address_dt and my_order_dt. It then calls createAddressList and create_orderlist,
 * which rebuild their views in code from those collections. Address cards call EditPage or
 * del_tap, and order cards carry their record as BindingContext so my_order_item_tapped can open
 * the detail page.
 */
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SELLEREL.model.api_cls;
using SELLEREL.Service;
using Plugin.Connectivity;
using static SELLEREL.model.api_cls.my_order_history_cls;
using static SELLEREL.model.api_cls.get_addres;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class My_account_sign_in : ContentPage
    {
        /// <summary>
        /// MemberType copied from the member record in showUI and handed to the mytwg page by
        /// mytwg_tap; it stays null until a load succeeds.
        /// </summary>
        private string mem_type;
        private int shipping_add_id;
        /// <summary>
        /// Guards the single automatic retry in showUI's catch block; nothing on this page resets
        /// it, so each page instance retries at most once.
        /// </summary>
        private bool reloaded;
        /// <summary>
        /// Backing lists for the page; card i in address_stack is built from address_dt[i], and the
        /// edit taps rely on that alignment.
        /// </summary>
        public ObservableCollection<model.api_cls.get_addres.RootObject> address_dt { get; set; }
        public ObservableCollection<model.api_cls.member_info.RootObject> personal_dt { get; set; }
        public ObservableCollection<model.api_cls.my_order_history_cls.RootObject> my_order_dt { get; set; }
        public ObservableCollection<model.api_cls.my_order_history_cls.OrderCustomFieldValues> order_dt { get; set; }
        /// <summary>
        /// Created in the constructor before showUI runs, because every network call on this page
        /// goes through it.
        /// </summary>
        IAPIService service { get; }
        public My_account_sign_in()
        {
            InitializeComponent();
            service = new APIService();
            Title = "myaccount";
            address_dt = new ObservableCollection<model.api_cls.get_addres.RootObject>();
            my_order_dt = new ObservableCollection<model.api_cls.my_order_history_cls.RootObject>();
            personal_dt = new ObservableCollection<model.api_cls.member_info.RootObject>();
            order_dt = new ObservableCollection<OrderCustomFieldValues>();
            // The flag must be true before the next call, or showUI skips all loading; showUI
            // itself never clears it.
            App.refreshMyAccountSignInPage = true;
            // Not awaited, so the constructor returns while loading continues; showUI catches its
            // own exceptions.
            My_account_sign_in_Appearing();
        }
        /// <summary>
        /// Has no await of its own, so it runs showUI synchronously up to showUI's first await.
        /// </summary>
        async void My_account_sign_in_Appearing()
        {
            showUI();
        }

        /// <summary>
        /// Loads and renders everything: it shows the spinner, fetches the member, then the
        /// addresses, then the order history, reveals MainGrid, and removes the spinner. Failures
        /// either show a message popup or trigger the one retry described in the catch block.
        /// </summary>
        async void showUI()
        {
            if(App.refreshMyAccountSignInPage == true)
            {
                // The spinner goes up and MainGrid is hidden before any fetch, so half-filled
                // content is never visible; MainGrid is shown again only after both lists are
                // drawn.
                LoadingPopupPage page = new LoadingPopupPage(3);
                MainGrid.IsVisible = false;
                await Navigation.PushPopupAsync(page);
                try
                {

                    // Clearing first keeps a retry or repeat run from appending duplicates to
                    // collections that are still bound.
                    address_dt.Clear();
                    my_order_dt.Clear();
                    personal_dt.Clear();
                    // Connectivity is turned into text and compared; any state other than
                    // connected takes the offline branch at the bottom.
                    var connection = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                    if (connection == "Connected")
                    { 
                        var logged = App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1);
                        // A null result shows an error popup, but control still falls through to
                        // the order-history fetch below.
                        var json = await service.get_members();
                    
                        if (json == null)
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }
                            no_internet logg = new no_internet("Invalid Email Address or Password");
                            await Navigation.PushPopupAsync(logg);
                        }
                        else
                        {
                            // The displayed fields come from this second get_members call; the
                            // first result is used only for the null check.
                            var single = await service.get_members();
                            personal_dt.Add(single);
                            name.Text = "WELCOME, " + single.Title + ". " + single.FirstName + " " + single.LastName;
                            email.Text = single.Email;
                            // A middle name is inserted with its trailing space only when it is
                            // neither null nor empty. For example, Title "Mr", FirstName "A",
                            // MiddleName null and LastName "B" give "Mr. A B".
                            full_name.Text = single.Title + ". " + single.FirstName + " " + (single.MiddleName == "" || single.MiddleName == null ? "" : single.MiddleName + " ") + single.LastName;
                            // Country.ToUpper throws on a null Country, which sends control to the
                            // catch block.
                            address.Text = single.Address1 + " " + single.Address2 + " " + single.State + " " + single.City + " " + single.Country.ToUpper() + " " + single.ZipCode;
                            phone.Text = "TEL : +" + single.CRMCountryCode + " " + single.MobilePhone;
                        
                            // The membership button shows only when the member record says
                            // MyBELVEVO is true, and stays hidden otherwise.
                            if (single.MyBELVEVO == false)
                            {
                                mytwg_button.IsVisible = false;
                            }
                            else
                            {
                                mytwg_button.IsVisible = true;
                            }

                            // Stored for mytwg_tap, which can run after this method has finished.
                            mem_type = single.MemberType;
                            // The address list is replaced wholesale and then redrawn, so the
                            // cards always match address_dt one to one.
                            var add = await service.get_addesses();
                            address_dt.Clear();
                            foreach (var x in add)
                            {
                                address_dt.Add(x);
                            }
                            createAddressList();
                        }

                        // A null history hides the order heading and shows the same error popup;
                        // the later check at the spinner still runs.
                        if(await service.get_order_history() == null)
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }
                            no_internet logg = new no_internet("Invalid Email Address or Password");
                            await Navigation.PushPopupAsync(logg);
                            my_order_lbl.IsVisible = false;
                        }
                        else
                        {
                            // The history is fetched again here. Each entry is copied into a new
                            // record that adds the display strings new_date and new_amt.
                            foreach (var x in await service.get_order_history())
                            {
                                model.api_cls.my_order_history_cls.RootObject obj = new model.api_cls.my_order_history_cls.RootObject();
                                obj.OrderId = x.OrderId;
                                // For a completion date with Month 7 and Day 9, this gives
                                // App.getMonthName("7") followed by " 9, " and the year.
                                obj.new_date = App.getMonthName(x.OrderCompletedDate.Month.ToString()) + " " + x.OrderCompletedDate.Day.ToString() + ", " + x.OrderCompletedDate.Year.ToString();
                                // The amount uses its default ToString after the "S$ " prefix,
                                // with no fixed number of decimals applied here.
                                obj.new_amt = "S$ " + x.OrderTransactionAmount.ToString();
                                obj.OrderTransactionStatus = x.OrderTransactionStatus;
                                obj.OrderTrackNumber = x.OrderTrackNumber;
                                obj.AllowOrderDetail = x.AllowOrderDetail;
                                obj.OrderState = x.OrderState;
                                obj.OrderTrackNumber = x.OrderTrackNumber;
                                obj.ShippingMethodFee = x.ShippingMethodFee;
                                my_order_dt.Add(obj);
                                // The custom field values travel with the copy because
                                // my_order_item_tapped reads their self-collection fields.
                                obj.OrderCustomFieldValues = x.OrderCustomFieldValues;
                            }
                            create_orderlist();
                            // An empty but non-null history also hides the order heading.
                            if (my_order_dt.Count() == 0)
                            {
                                my_order_lbl.IsVisible = false;
                            }
                        }
                        MainGrid.IsVisible = true;

                        // The check uses the spinner instance itself. If a failure branch above
                        // already popped it and pushed a message, this keeps the message on
                        // screen.
                        if (PopupNavigation.Instance.PopupStack.Contains(page))
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                    }
                    else
                    {
                        // Offline: the spinner is removed and MainGrid stays hidden.
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet page2 = new no_internet("Please check your internet connection");
                        await Navigation.PushPopupAsync(page2);
                    }
                }
                catch (Exception ex)
                {
                    // Reporting runs on a background task and is not awaited, so the UI path
                    // continues at once.
                    Task.Run(() => AnalyticsService.Report(ex));
                    // The full text, including inner exceptions and stack, is what the retry test
                    // below searches.
                    string error = ex.ToString();

                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    // Cancellation and promise-unwrap failures are matched by the exception text
                    // and trigger one full reload. The refresh flag is still true, so showUI runs
                    // again with a new spinner; a second such failure shows the error instead.
                    if ((error.Contains("TaskCanceledException") || error.Contains("UnwrapPromise")) && !reloaded)
                    {
                        reloaded = true;
                        showUI();
                    }
                    else
                    {
                        no_internet page2 = new no_internet("Something went wrong");
                        await Navigation.PushPopupAsync(page2);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds address_stack from address_dt. Each card has a title, name, street and contact
        /// labels, a hidden ID label, and an edit button and a delete button side by side.
        /// </summary>
        void createAddressList()
        {
            address_stack.Children.Clear();

            for (int x = 0; x < address_dt.Count(); x++)
            {
                StackLayout mainstack = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                };
                StackLayout add_info = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Margin = new Thickness(0, 10, 0, 0),
                };

                // The counter is one-based; with three addresses, x = 1 gives "Shipping Address (2
                // of 3)".
                Label address_titls = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontSize = 15,
                    Opacity = 0.6,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.FromHex("#F8CF6B"),
                    Text = "Shipping Address (" + (x + 1).ToString() + " of " + address_dt.Count().ToString() + ")",
                };

                Label address_name = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontSize = 14,
                    Opacity = 0.6,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.FromHex("#FFFFFF"),
                    Text = address_dt[x].Name,
                };

                // The name line reads custom-field positions 4, 1, 2 and 3 in that order. EditPage
                // reads the same positions, with 4 as title, 2 as first name and 1 as last name.
                Label address_adress = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontSize = 14,
                    Opacity = 0.6,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.FromHex("#FFFFFF"),
                    Text = address_dt[x].CustomFieldValues.ElementAtOrDefault(4).Value + ". " + address_dt[x].CustomFieldValues.ElementAtOrDefault(1).Value + " " + address_dt[x].CustomFieldValues.ElementAtOrDefault(2).Value + " " + address_dt[x].CustomFieldValues.ElementAtOrDefault(3).Value,
                };

                Label address_address = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontSize = 14,
                    Opacity = 0.6,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.FromHex("#FFFFFF"),
                    Text = address_dt[x].Address + " " + address_dt[x].Address2 + " " + address_dt[x].State + " "+ address_dt[x].City + " " + address_dt[x].Country + " " + address_dt[x].Zip,
                };

                // Custom-field position 5 supplies the code after "+", which EditPage also passes
                // on as the phone value.
                Label address_contact = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontSize = 14,
                    Opacity = 0.6,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.FromHex("#FFFFFF"),
                    Text = "TEL : +" + address_dt[x].CustomFieldValues.ElementAtOrDefault(5).Value + " " + address_dt[x].Cell,
                };


                // Hidden label that holds the address ID inside the card.
                Label address_id = new Label
                {
                    IsVisible = false,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontSize = 14,
                    Opacity = 0.6,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.FromHex("#FFFFFF"),
                    Text = address_dt[x].ID.ToString(),
                };

                add_info.Children.Add(address_titls);
                add_info.Children.Add(address_name);
                add_info.Children.Add(address_adress);
                add_info.Children.Add(address_address);
                add_info.Children.Add(address_contact);
                add_info.Children.Add(address_id);


                mainstack.Children.Add(add_info);


                StackLayout horizontal_btns = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                };
                Grid edit_button = new Grid()
                {
                };
                Image edit_icon = new Image()
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    Source = "button2.png",
                    Aspect = Aspect.AspectFit
                };
                Label edit_lbl = new Label
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Opacity = 0.9,
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.FromHex("#000000"),
                    Text = "EDIT",
                    FontFamily = (OnPlatform<string>)Xamarin.Forms.Application.Current.Resources["AGaramondProBold"],
                };

                edit_button.Children.Add(edit_icon);
                edit_button.Children.Add(edit_lbl);

                var tap_edit = new TapGestureRecognizer();
                // A for-loop variable is shared by all iterations, so a lambda over x would see
                // its final value; copying it to index gives each card its own position.
                int index = x;
                // address_dt[index] is read at tap time, not build time; delete rebuilds the
                // cards, so the index still points at the matching address.
                tap_edit.Tapped += (_s, _e) => EditPage(address_dt[index], index);
                edit_button.GestureRecognizers.Add(tap_edit);

                horizontal_btns.Children.Add(edit_button);

                var delete_button = new Grid()
                {
                };
                Image delete_icon = new Image()
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    Source = "button2.png",
                    Aspect = Aspect.AspectFit
                };
                StackLayout delete_stack = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                };
                Image delete_real_icon = new Image()
                {
                    HorizontalOptions =  LayoutOptions.CenterAndExpand, 
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 20, 
                    WidthRequest = 20, 
                    Source = "trash.png", 
                    Aspect = Aspect.AspectFit
                };

                var tap_del = new TapGestureRecognizer();
                // Delete passes the address ID rather than the index, and del_tap looks the entry
                // up by that ID.
                tap_del.Tapped += (_s, _e) => del_tap(address_dt[index].ID);
                // Only the small trash icon receives the tap, not the whole delete button grid.
                delete_real_icon.GestureRecognizers.Add(tap_del);


                delete_stack.Children.Add(delete_real_icon);
                delete_button.Children.Add(delete_icon);
                delete_button.Children.Add(delete_stack);

                horizontal_btns.Children.Add(delete_button);
                mainstack.Children.Add(horizontal_btns);
                address_stack.Children.Add(mainstack);
            }
        }

        /// <summary>
        /// Gathers the address fields for the edit page. Middle name is always sent as empty, and
        /// the one-based position and the total count go last; for index 0 of 2 addresses these are
        /// "1" and 2.
        /// </summary>
        void EditPage(model.api_cls.get_addres.RootObject obj, int index)
        {
            string name = obj.Name;
            string title = obj.CustomFieldValues.ElementAtOrDefault(4).Value;
            string firstname = obj.CustomFieldValues.ElementAtOrDefault(2).Value;
            string lastname = obj.CustomFieldValues.ElementAtOrDefault(1).Value;
            string country = obj.Country;
            string zip = obj.Zip;
            string address = obj.Address;
            string address2 = obj.Address2;
            string city = obj.City;
            string states = obj.State;
            string phone = obj.CustomFieldValues.ElementAtOrDefault(5).Value;
            string middle_name = "";
            string id = obj.ID.ToString();
            string cell = obj.Cell;
            // Not awaited; the push proceeds while this method returns.
            Navigation.PushAsync(new add_another_shipping_address("EDIT SHIPPING ADDRESS", id, name, title, firstname, lastname, country, zip, address, address2, city, states, phone, middle_name, cell, (index + 1).ToString(), address_dt.Count()));
        }

        /// <summary>
        /// Rebuilds my_order_list_stack from my_order_dt, with one bordered card per order. The
        /// layout of each card depends on the platform.
        /// </summary>
        public void create_orderlist()
        {
            // A failure while clearing is reported and the rebuild still goes ahead.
            if (my_order_list_stack.Children.Count() > 0)
            {
                try
                {
                    my_order_list_stack.Children.Clear();
                }
                catch (Exception ex)
                {
                    Task.Run(() => AnalyticsService.Report(ex));
                }
            }

            // A single recognizer is shared by every card; the handler tells cards apart through
            // the sender's BindingContext.
            TapGestureRecognizer order_tap = new TapGestureRecognizer();
            order_tap.Tapped += my_order_item_tapped;

            foreach (var x in my_order_dt)
            {
                Frame yellow_border = new Frame()
                {
                    CornerRadius = 5, 
                    BackgroundColor = Color.FromHex("#F8CF6B"),
                };

                // black_back sits over yellow_border in the same Grid cell with a 1.7 margin, so a
                // 1.7-unit rim of the outer frame shows around it.
                Frame black_back = new Frame()
                {
                    Margin = 1.7,
                    CornerRadius = 5,
                    Padding = 5,
                    BackgroundColor = Color.FromHex("#201B19"),
                };

                StackLayout horizontal_main_stack = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = 1.7, 
                    Padding = 5,
                    BackgroundColor = Color.FromHex("#201B19"),
                };

                StackLayout mainer_stack = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                };

                StackLayout order_trial_ids = new StackLayout()
                {
                };

                // Android builds plain labels for ID and date. Other platforms put both into one
                // HTML label, which is handled in the else branch.
                if (Device.RuntimePlatform == "Android")
                {
                    Label order_id_lbl = new Label()
                    {
                        FontSize = 14,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Opacity = 0.9,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        TextColor = Color.White,
                        Text = "ORDER ID : ",

                    };

                    order_trial_ids.Children.Add(order_id_lbl);
                }
                else
                {
                    // Fixed row height for the single two-line HTML label on non-Android
                    // platforms.
                    mainer_stack.HeightRequest = 35;
                    // Orders that allow detail get their ID wrapped in <u> for underlining; the
                    // rest use a plain label tag with the same styling.
                    if (x.AllowOrderDetail)
                    {
                        Label order_id = new Label()
                        {
                            TextType = TextType.Html,
                            FontSize = 14,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            Opacity = 0.9,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            TextColor = Color.White,
                            Text = "<div style=\"font-size:14px;color:#FFFFFF;text-align:top;marign:0px;padding:0px;\">ORDER ID :&nbsp;&nbsp;&nbsp;<u style=\"font-size:14px;color:#F8CF6B;text-align:top;\">" + x.OrderId.ToString() + "</u><br><p><label style=\"font-size:14px;color:#FFFFFF;text-align:top;\">ORDER DATE :&nbsp;&nbsp;&nbsp;</label><label style=\"font-size:14px;color:#F8CF6B;text-align:top;\">" + x.new_date.ToString() + "</label></p></div>"
                        };

                        order_trial_ids.Children.Add(order_id);
                    }
                    else
                    {
                        Label order_id = new Label()
                        {
                            TextType = TextType.Html,
                            FontSize = 14,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            Opacity = 0.9,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            TextColor = Color.White,
                            Text = "<div style=\"font-size:14px;color:#FFFFFF;text-align:top;marign:0px;padding:0px;\">ORDER ID :&nbsp;&nbsp;&nbsp;<label style=\"font-size:14px;color:#F8CF6B;text-align:top;\">" + x.OrderId.ToString() + "</label><br><p><label style=\"font-size:14px;color:#FFFFFF;text-align:top;\">ORDER DATE :&nbsp;&nbsp;&nbsp;</label><label style=\"font-size:14px;color:#F8CF6B;text-align:top;\">" + x.new_date.ToString() + "</label></p></div>"
                        };

                        order_trial_ids.Children.Add(order_id);
                    }
                }


                mainer_stack.Children.Add(order_trial_ids);

                if (Device.RuntimePlatform == "Android")
                {
                    StackLayout order_id_stack = new StackLayout()
                    {

                    };
                    Label order_id = new Label()
                    {
                        FontSize = 14,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Opacity = 0.9,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        TextColor = Color.FromHex("#F8CF6B"),
                        Text = x.OrderId,

                    };
                    // On Android, underlining marks the orders that my_order_item_tapped will
                    // open.
                    if (x.AllowOrderDetail)
                    {
                        order_id.TextDecorations = TextDecorations.Underline;
                    }
                    order_id_stack.Children.Add(order_id);

                    mainer_stack.Children.Add(order_id_stack);
                }

                horizontal_main_stack.Children.Add(mainer_stack);

                // The date row is added only on Android, since the HTML label already contains the
                // date on other platforms.
                if (Device.RuntimePlatform == "Android")
                {
                    StackLayout secondRow = new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                    };

                    StackLayout gray_lines3 = new StackLayout()
                    {
                    };

                    Label gray_lbl3 = new Label()
                    {
                        FontSize = 14,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Opacity = 0.9,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        TextColor = Color.White,
                        Text = "ORDER DATE :  ",

                    };

                    gray_lines3.Children.Add(gray_lbl3);

                    StackLayout gray_lines4 = new StackLayout()
                    {
                    };

                    Label gray_lbl4 = new Label()
                    {
                        FontSize = 14,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Opacity = 0.9,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        TextColor = Color.FromHex("#F8CF6B"),
                        Text = x.new_date,

                    };

                    gray_lines4.Children.Add(gray_lbl4);


                    secondRow.Children.Add(gray_lines3);
                    secondRow.Children.Add(gray_lines4);
                    horizontal_main_stack.Children.Add(secondRow);
                }

                black_back.Content = horizontal_main_stack;

                // The grid layers both frames and becomes the tap target; its BindingContext is
                // the order record that my_order_item_tapped casts back.
                Grid trillll = new Grid()
                {
                    Margin = new Thickness(0, 0, 0, 5)
                };

                trillll.Children.Add(yellow_border);
                trillll.Children.Add(black_back);
                trillll.GestureRecognizers.Add(order_tap);
                trillll.BindingContext = x;

                my_order_list_stack.Children.Add(trillll);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Replaces the whole navigation stack with a new root, discarding this page and
            // everything beneath it.
            Application.Current.MainPage = new NavigationPage(new Mainpage3(false));
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Toolbar back does the same root replacement as the hardware back button, but without
        /// calling the base handler.
        /// </summary>
        void backbutton_click(System.Object sender, System.EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new Mainpage3(false));
        }

        void changedpwd(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new change_pwd());
        }

        /// <summary>
        /// Overwrites login row 1's user_name and access_token with fixed strings instead of
        /// deleting the row. It then resets the cart count and replaces the root page.
        /// </summary>
        void logout(System.Object sender, System.EventArgs e)
        {

            SQLite_AppSample.Login_sql log = new SQLite_AppSample.Login_sql()
            {
                ID = 1,
                user_name = "hello",
                access_token = "hello"
            };

            App._sqLiteConnection.Update(log);
            App.cart_total_number = 0;
            Application.Current.MainPage = new NavigationPage(new Mainpage3(false));
        }

        /// <summary>
        /// Opens the same address page as EditPage with every field null. "ADD" goes into the slot
        /// where EditPage passes the position, and the current count goes last.
        /// </summary>
        void add_another(System.Object sender, System.EventArgs e)
        {
            string method = "ADD";

            Navigation.PushAsync(new add_another_shipping_address("ADD SHIPPING ADDRESS", null, null, null, null, null, null, null, null,null,null,null,null,null,null,method,address_dt.Count()));
        }

        /// <summary>
        /// Deletes one address behind a spinner. Only the exact reply "success" counts as success;
        /// then the entry with the same ID is removed and the cards are redrawn.
        /// </summary>
        async void del_tap(int address_id)
        {

            LoadingPopupPage page = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(page);
            try
            {
                var connection = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                if (connection == "Connected")
                {
                    if(await delete_address(address_id.ToString()) == "success")
                    {
                        // FirstOrDefault yields null when no entry has that ID, and the list is
                        // then left as it was.
                        var removable = address_dt.Where(a => a.ID == address_id).FirstOrDefault();
                        address_dt.Remove(removable);
                        createAddressList();
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        // The add-address button is shown after any successful delete.
                        add_another_add_btn.IsVisible = true;
                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet page2 = new no_internet("Something went wrong");
                        await Navigation.PushPopupAsync(page2);
                    }
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    no_internet page2 = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(page2);
                }

            }
            catch (Exception ex)
            {
                {
                
                    Task.Run(() => AnalyticsService.Report(ex));
                    string error = ex.ToString();
                }

                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }
                no_internet page2 = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(page2);
            }
        }

        /// <summary>
        /// Wraps the ID in a delete_add_cls request and returns the service's reply string
        /// unchanged; null or any other text counts as failure in del_tap.
        /// </summary>
        public async Task<String> delete_address(string address_id)
        {
            delete_add_cls enq = new delete_add_cls();
            enq.AddressId = address_id.ToString();

            return await service.delete_address(enq);
        }

        void mytwg_tap(System.Object sender, System.EventArgs e)
        {
            // Passes mem_type as it stands, which is null if showUI has not finished successfully.
            Navigation.PushAsync(new mytwg(mem_type));
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {

        }

        async void edit_personal_info_tap(System.Object sender, System.EventArgs e)
        {
            // Hands over the personal_dt collection itself, so the edit page sees the same list
            // instance this page filled.
            await Navigation.PushAsync(new account_edit(personal_dt));
        }
        /// <summary>
        /// Expects sender to be a StackLayout whose first child is the +/- label. The target is the
        /// third child of the first child of sender's parent.
        /// </summary>
        void more_to_show_my_order_list_tap(System.Object sender, System.EventArgs e)
        {
            try
            {
                StackLayout click_layout = (StackLayout)sender;
                Label sign_lbl = (Label)click_layout.Children.ElementAt(0);

                if (sign_lbl.Text == "+")
                {
                    sign_lbl.Text = "-";
                }
                else
                {
                    sign_lbl.Text = "+";
                }

                // Any layout that does not match these casts or positions throws here; the catch
                // below reports it and the toggle does nothing.
                var target = (StackLayout)((StackLayout)((StackLayout)click_layout.Parent).Children.ElementAt(0)).Children.ElementAt(2);

                if (target.IsVisible == true)
                {
                    target.IsVisible = false;
                }
                else
                {
                    target.IsVisible = true;
                }
            }
            catch(Exception ex)
            {
                Task.Run(() => AnalyticsService.Report(ex));
            }
        }

        void my_order_item_tapped(System.Object sender, System.EventArgs e)
        {
            // sender is a card grid built in create_orderlist, whose BindingContext is the copied
            // order record.
            var final = ((Grid)sender).BindingContext;

            var re99 = (model.api_cls.my_order_history_cls.RootObject)final;

            // Orders without detail permission ignore the tap. For the rest,
            // OrderCustomFieldValues must be non-null, because its self-collection fields are read
            // for the detail page.
            if (re99.AllowOrderDetail == true)
            {
                Navigation.PushAsync(new my_orders_history(re99.OrderId, re99.new_date, re99.OrderState, re99.OrderTrackNumber, re99.OrderCustomFieldValues.SelfCollectionLocation, re99.OrderCustomFieldValues.SelfCollectionDate, re99.ShippingMethodFee));
            }
        }
    }
}
