/*
 * Builds the contact page in code as a three-row grid holding a header, a scrolling enquiry form
 * and a footer, with hidden overlays added last so they draw over the form.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace SELLEREL
{
    public partial class more_contacts : ContentPage
    {
        Label Title_lbl, type_lbl, enquiry_lbl;
        /// <summary>
        /// type_list, enquiry_list and success_popup start hidden in row 1, the same row as
        /// main_layout, so showing one covers the form.
        /// </summary>
        Grid default_header, main_layout, type_list, enquiry_list, success_popup;
        StackLayout Header, search_footer;
        Entry First_name_txt, Last_name_txt, email_txt, country_code_txt, contact_no;
        Editor msg_txt;
        ListView ListView1, ListView2;
        Botom_bar footer;

        private void InitializeComponent()
        {
            var darkBrown = Color.FromHex("#201B19");
            var gold = Color.FromHex("#F3C949");
            var noteColor = Color.FromHex("#7D716A");
            var placeholderColor = Color.FromHex("#1B1513");
            var accent = Color.FromHex("#F8CF6B");
            var lightGrey = Color.FromHex("#E1E0E0");
            var footerGrey = Color.FromHex("#8A8786");

            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = darkBrown;
            NavigationPage.SetHasNavigationBar(this, false);

            var rootGrid = new Grid
            {
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = 50 },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = 70 }
                }
            };

            // Header
            var backTap = new TapGestureRecognizer();
            backTap.Tapped += backbutton_click;

            Title_lbl = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 18,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = gold,
                Text = "CONTACT US"
            };

            default_header = new Grid
            {
                IsVisible = true,
                Children =
                {
                    new CachedImage { Source = "bg_menu.jpg", Aspect = Aspect.Fill, WidthRequest = 390 },
                    new Grid
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                HorizontalOptions = LayoutOptions.Start,
                                WidthRequest = 50,
                                Children =
                                {
                                    new CachedImage
                                    {
                                        HeightRequest = 25,
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                        WidthRequest = 25,
                                        Source = "arrow_back.png",
                                        Aspect = Aspect.AspectFit,
                                        GestureRecognizers = { backTap }
                                    }
                                }
                            },
                            new StackLayout
                            {
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                Children = { Title_lbl }
                            }
                        }
                    }
                }
            };

            Header = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Grid
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children = { default_header }
                    }
                }
            };
            Grid.SetRow(Header, 0);

            // Form
            var typeTap = new TapGestureRecognizer();
            typeTap.Tapped += type_tap;

            type_lbl = new Label
            {
                Margin = new Thickness(20, 0, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Opacity = 0.6,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Gray,
                Text = "Title*"
            };

            First_name_txt = new Entry
            {
                Margin = new Thickness(10, 0, 0, 0),
                Placeholder = "First Name*",
                PlaceholderColor = placeholderColor,
                TextColor = Color.Black,
                FontSize = 14
            };

            Last_name_txt = new Entry
            {
                Margin = new Thickness(10, 0, 0, 0),
                Placeholder = "Last Name*",
                PlaceholderColor = placeholderColor,
                TextColor = Color.Black,
                FontSize = 14
            };

            email_txt = new Entry
            {
                Margin = new Thickness(10, 0, 0, 0),
                Placeholder = "Email*",
                PlaceholderColor = placeholderColor,
                TextColor = Color.Black,
                FontSize = 14
            };

            country_code_txt = new Entry
            {
                Margin = new Thickness(10, 0, 0, 0),
                Placeholder = "CTY code*",
                Keyboard = Keyboard.Numeric,
                PlaceholderColor = placeholderColor,
                TextColor = Color.Black,
                FontSize = 14
            };

            contact_no = new Entry
            {
                Margin = new Thickness(10, 0, 0, 0),
                Placeholder = "Mobile Number*",
                Keyboard = Keyboard.Numeric,
                PlaceholderColor = placeholderColor,
                TextColor = Color.Black,
                FontSize = 14
            };

            var enquiryTap = new TapGestureRecognizer();
            enquiryTap.Tapped += show_enquiry_list_tap;

            enquiry_lbl = new Label
            {
                Margin = new Thickness(20, 0, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Opacity = 0.6,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Gray,
                Text = "Select Type of Enquiry*"
            };

            msg_txt = new Editor
            {
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Placeholder = "Message*",
                PlaceholderColor = placeholderColor,
                HeightRequest = 100,
                TextColor = Color.Black,
                FontSize = 14
            };

            var submitTap = new TapGestureRecognizer();
            submitTap.Tapped += submit;

            var submitLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                Opacity = 0.9,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Black,
                Text = "SUBMIT"
            };
            submitLabel.SetDynamicResource(Label.FontFamilyProperty, "AGaramondProBold");

            var formLayout = new StackLayout
            {
                Margin = new Thickness(10),
                Spacing = 15,
                Children =
                {
                    new StackLayout
                    {
                        Children =
                        {
                            new Label
                            {
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                FontSize = 12,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                TextColor = noteColor,
                                Text = "*All fields marked with an asterisk are mandatory"
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            new Grid
                            {
                                GestureRecognizers = { typeTap },
                                Children =
                                {
                                    new StackLayout
                                    {
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        Children =
                                        {
                                            new Image
                                            {
                                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                                WidthRequest = 80,
                                                HeightRequest = 40,
                                                Source = "bg_row9.jpg",
                                                Aspect = Aspect.Fill
                                            }
                                        }
                                    },
                                    new StackLayout
                                    {
                                        Orientation = StackOrientation.Horizontal,
                                        Children =
                                        {
                                            type_lbl,
                                            new Image
                                            {
                                                Margin = new Thickness(0, 0, 10, 0),
                                                HeightRequest = 20,
                                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                                WidthRequest = 20,
                                                Source = "arrow_down.png",
                                                Aspect = Aspect.AspectFit
                                            }
                                        }
                                    }
                                }
                            },
                            new Grid
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Children =
                                {
                                    new Image
                                    {
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        WidthRequest = 100,
                                        HeightRequest = 40,
                                        Source = "textbox3.png",
                                        Aspect = Aspect.Fill
                                    },
                                    First_name_txt
                                }
                            }
                        }
                    },
                    new Grid
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new Image
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                WidthRequest = 100,
                                HeightRequest = 40,
                                Source = "textbox3.png",
                                Aspect = Aspect.Fill
                            },
                            Last_name_txt
                        }
                    },
                    new Grid
                    {
                        Children =
                        {
                            new Image
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                HeightRequest = 40,
                                Source = "textbox3.png",
                                Aspect = Aspect.Fill
                            },
                            email_txt
                        }
                    },
                    new Grid
                    {
                        Children =
                        {
                            new Image
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                WidthRequest = 100,
                                HeightRequest = 40,
                                Source = "textbox3.png",
                                Aspect = Aspect.Fill
                            },
                            country_code_txt
                        }
                    },
                    new Grid
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new Image
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                WidthRequest = 100,
                                HeightRequest = 40,
                                Source = "textbox3.png",
                                Aspect = Aspect.Fill
                            },
                            contact_no
                        }
                    },
                    new Grid
                    {
                        HeightRequest = 40,
                        GestureRecognizers = { enquiryTap },
                        Children =
                        {
                            new StackLayout
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Children =
                                {
                                    new Image
                                    {
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        WidthRequest = 80,
                                        HeightRequest = 40,
                                        Source = "bg_row9.jpg",
                                        Aspect = Aspect.Fill
                                    }
                                }
                            },
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Children =
                                {
                                    enquiry_lbl,
                                    new Image
                                    {
                                        Margin = new Thickness(0, 0, 10, 0),
                                        HeightRequest = 20,
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                        HorizontalOptions = LayoutOptions.EndAndExpand,
                                        WidthRequest = 20,
                                        Source = "arrow_down.png",
                                        Aspect = Aspect.AspectFit
                                    }
                                }
                            }
                        }
                    },
                    new Grid
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new Image
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                HeightRequest = 40,
                                Source = "textbox3.png",
                                Aspect = Aspect.Fill
                            },
                            msg_txt
                        }
                    },
                    new Grid
                    {
                        GestureRecognizers = { submitTap },
                        Children =
                        {
                            new Image
                            {
                                HeightRequest = 50,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Source = "button_yellow.png",
                                Aspect = Aspect.Fill
                            },
                            submitLabel
                        }
                    },
                    new Image
                    {
                        Margin = new Thickness(10, 0, 0, 0),
                        HeightRequest = 15,
                        WidthRequest = 15,
                        Source = "l10.png",
                        Aspect = Aspect.AspectFit
                    },
                    new StackLayout
                    {
                        Spacing = 0,
                        Children =
                        {
                            new StackLayout
                            {
                                Spacing = 0,
                                Children =
                                {
                                    new Label
                                    {
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        FontSize = 15,
                                        Opacity = 0.6,
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                        TextColor = accent,
                                        Text = "BY PHONE"
                                    },
                                    new StackLayout
                                    {
                                        Padding = new Thickness(0, 10, 0, 0),
                                        Children =
                                        {
                                            new Label
                                            {
                                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                                FontSize = 14,
                                                Text = "Call us at +65 5550 0123",
                                                Opacity = 0.9,
                                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                                TextColor = Color.White
                                            }
                                        }
                                    },
                                    new StackLayout
                                    {
                                        Spacing = 0,
                                        Padding = new Thickness(0, 10, 0, 10),
                                        Children =
                                        {
                                            new Label
                                            {
                                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                                FontSize = 14,
                                                Opacity = 0.9,
                                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                                TextColor = Color.White,
                                                Text = "Monday - Friday. 9am - 6pm SGT"
                                            },
                                            new Label
                                            {
                                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                                FontSize = 14,
                                                Opacity = 0.9,
                                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                                TextColor = Color.White,
                                                Text = "Closed on Saturdays, Sundays and Public Holidays"
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    },
                    new StackLayout
                    {
                        Spacing = 0,
                        Children =
                        {
                            new StackLayout
                            {
                                Spacing = 0,
                                Children =
                                {
                                    new Label
                                    {
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        FontSize = 15,
                                        Opacity = 0.6,
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                        TextColor = accent,
                                        Text = "BY MAIL"
                                    },
                                    new StackLayout
                                    {
                                        Padding = new Thickness(0, 10, 0, 0),
                                        Children =
                                        {
                                            new Label
                                            {
                                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                                FontSize = 14,
                                                Text = "Example Company",
                                                Opacity = 0.9,
                                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                                TextColor = Color.White
                                            }
                                        }
                                    },
                                    new StackLayout
                                    {
                                        Padding = new Thickness(0, 10, 0, 10),
                                        Children =
                                        {
                                            new Label
                                            {
                                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                                FontSize = 14,
                                                Opacity = 0.9,
                                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                                TextColor = Color.White,
                                                Text = "1 Example Road #01-01 Sample Centre 000000"
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            };

            main_layout = new Grid
            {
                IsVisible = true,
                Children =
                {
                    new ScrollView
                    {
                        HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                        VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                        Content = formLayout
                    }
                }
            };
            Grid.SetRow(main_layout, 1);

            // Title list
            var typeBackgroundTap = new TapGestureRecognizer();
            typeBackgroundTap.Tapped += background_Tapped;

            var typeDoneTap = new TapGestureRecognizer();
            typeDoneTap.Tapped += type_done_tap;

            ListView1 = new ListView
            {
                HeightRequest = 150,
                BackgroundColor = darkBrown,
                SelectionMode = ListViewSelectionMode.Single,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };

            var typeListPanel = new StackLayout
            {
                BackgroundColor = darkBrown,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Children =
                {
                    new StackLayout
                    {
                        HeightRequest = 50,
                        BackgroundColor = Color.Black,
                        Children =
                        {
                            new Label
                            {
                                Margin = new Thickness(0, 0, 20, 0),
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                TextColor = gold,
                                Text = "DONE",
                                GestureRecognizers = { typeDoneTap }
                            }
                        }
                    },
                    ListView1
                }
            };

            type_list = new Grid
            {
                IsVisible = false,
                Children =
                {
                    new BoxView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent,
                        GestureRecognizers = { typeBackgroundTap }
                    },
                    typeListPanel
                }
            };
            Grid.SetRow(type_list, 1);

            var typeTemplateLoader = new TypeTemplateLoader { root = this };
            var typeTemplate = new DataTemplate(typeTemplateLoader.LoadDataTemplate);
            typeTemplateLoader.parentValues = new object[] { typeTemplate, ListView1, typeListPanel, type_list, rootGrid, this };
            ListView1.ItemTemplate = typeTemplate;

            // Enquiry list
            var enquiryBackgroundTap = new TapGestureRecognizer();
            enquiryBackgroundTap.Tapped += background_Tapped1;

            var enquiryDoneTap = new TapGestureRecognizer();
            enquiryDoneTap.Tapped += enquiry_done_tap;

            ListView2 = new ListView
            {
                HeightRequest = 150,
                BackgroundColor = darkBrown,
                SelectionMode = ListViewSelectionMode.Single,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };

            var enquiryListPanel = new StackLayout
            {
                BackgroundColor = darkBrown,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Children =
                {
                    new StackLayout
                    {
                        HeightRequest = 50,
                        BackgroundColor = Color.Black,
                        Children =
                        {
                            new Label
                            {
                                Margin = new Thickness(0, 0, 20, 0),
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                TextColor = gold,
                                Text = "DONE",
                                GestureRecognizers = { enquiryDoneTap }
                            }
                        }
                    },
                    ListView2
                }
            };

            enquiry_list = new Grid
            {
                IsVisible = false,
                Children =
                {
                    new BoxView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent,
                        GestureRecognizers = { enquiryBackgroundTap }
                    },
                    enquiryListPanel
                }
            };
            Grid.SetRow(enquiry_list, 1);

            var enquiryTemplateLoader = new EnquiryTemplateLoader { root = this };
            var enquiryTemplate = new DataTemplate(enquiryTemplateLoader.LoadDataTemplate);
            enquiryTemplateLoader.parentValues = new object[] { enquiryTemplate, ListView2, enquiryListPanel, enquiry_list, rootGrid, this };
            ListView2.ItemTemplate = enquiryTemplate;

            // Success popup
            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += close_btn_Tapped;

            success_popup = new Grid
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false,
                Children =
                {
                    new BoxView { BackgroundColor = Color.Black, Opacity = 0.3 },
                    new Grid
                    {
                        Margin = new Thickness(20, 0, 20, 0),
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Children =
                        {
                            new Frame
                            {
                                Padding = new Thickness(10),
                                BackgroundColor = darkBrown,
                                Content = new StackLayout
                                {
                                    Spacing = 10,
                                    Children =
                                    {
                                        new CachedImage
                                        {
                                            HorizontalOptions = LayoutOptions.EndAndExpand,
                                            HeightRequest = 40,
                                            WidthRequest = 40,
                                            Source = "close5.png",
                                            Aspect = Aspect.AspectFit,
                                            GestureRecognizers = { closeTap }
                                        },
                                        new StackLayout
                                        {
                                            VerticalOptions = LayoutOptions.FillAndExpand,
                                            Padding = new Thickness(20, -20, 20, 0),
                                            Children =
                                            {
                                                new Label
                                                {
                                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                    FontSize = 19,
                                                    TextColor = gold,
                                                    Text = "MESSAGE"
                                                },
                                                new StackLayout
                                                {
                                                    Children =
                                                    {
                                                        new Image
                                                        {
                                                            HeightRequest = 1,
                                                            WidthRequest = 290,
                                                            Source = "l8.png",
                                                            Aspect = Aspect.Fill
                                                        }
                                                    }
                                                },
                                                new Label
                                                {
                                                    Margin = new Thickness(0, 0, 0, 30),
                                                    HorizontalTextAlignment = TextAlignment.Center,
                                                    VerticalTextAlignment = TextAlignment.Center,
                                                    FontSize = 19,
                                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                                    TextColor = lightGrey,
                                                    Text = "Your enquiry has been submitted."
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            };
            Grid.SetRow(success_popup, 1);

            // Footers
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
                            new CachedImage { Source = "bg_row11.jpg", Aspect = Aspect.Fill, WidthRequest = 390 },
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
                                        TextColor = footerGrey,
                                        Text = "CLEAR ALL"
                                    },
                                    new Label
                                    {
                                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                        FontSize = 15,
                                        TextColor = footerGrey,
                                        Text = "DONE"
                                    }
                                }
                            }
                        }
                    }
                }
            };
            Grid.SetRow(search_footer, 2);

            rootGrid.Children.Add(Header);
            rootGrid.Children.Add(main_layout);
            rootGrid.Children.Add(type_list);
            rootGrid.Children.Add(enquiry_list);
            rootGrid.Children.Add(success_popup);
            rootGrid.Children.Add(footer);
            rootGrid.Children.Add(search_footer);

            Content = rootGrid;
        }
    }
}
