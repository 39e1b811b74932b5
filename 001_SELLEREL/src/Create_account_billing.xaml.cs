/*
 * Code-behind for a page that collects up to four billing addresses after account sign-up. The
 * constructor keeps the sign-up values in fields, fills a fixed list of titles and starts loading
 * countries from the API service into a picker list. A shared title picker and a shared country
 * picker serve every address block: a tap handler shows the picker and records which block asked,
 * and the matching done handler writes the chosen value into that block's label. Extra address
 * blocks are shown and hidden one at a time, and a checkbox on each extra block copies every field
 * from the block before it.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using SELLEREL.model.api_cls;
using SELLEREL.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Create_account_billing : ContentPage
    {
        /// <summary>
        /// Values passed in from the previous sign-up step; the constructor stores them here and
        /// nothing else in this page reads them.
        /// </summary>
        string p_email, p_type, p_lname, p_fname, p_pwd, p_country, p_country_code, p_country_prefix_number;
        bool p_is_agree, p_is_receive;
        /// <summary>
        /// Country list bound to the country picker; the loader replaces this reference with the
        /// collection the service returns.
        /// </summary>
        public ObservableCollection<model.api_cls.get_country_cls> dt_country { get; set; }
        /// <summary>
        /// Fixed title choices (Mr, Mrs, Ms) bound to the title picker at construction.
        /// </summary>
        public ObservableCollection<model.type_list_cls> Dt2 { get; set; }
        IAPIService service { get; }
        public ObservableCollection<model.api_cls.register_user_cls.Address> address_dt { get; set; }

        public Create_account_billing(string email, string type, string last_name, string first_name, string password, string country, bool is_agree, bool is_receive_news,string country_code,string country_prefix_no)
        {

            InitializeComponent();
            service = new APIService();
            p_email = email;
            p_type = type;
            p_lname = last_name;
            p_fname = first_name;
            p_pwd = password;
            p_country = country;
            p_is_agree = is_agree;
            p_is_receive = is_receive_news;
            p_country_code = country_code;
            p_country_prefix_number = country_prefix_no;
            // Collections are created before the loader runs, because the loader calls Clear on
            // dt_country first and would fail on null.
            address_dt = new ObservableCollection<register_user_cls.Address>();
            dt_country = new ObservableCollection<get_country_cls>();
            Dt2 = new ObservableCollection<model.type_list_cls>();
            Dt2.Add(new model.type_list_cls() { txt = "Mr" });
            Dt2.Add(new model.type_list_cls() { txt = "Mrs" });
            Dt2.Add(new model.type_list_cls() { txt = "Ms" });
            ListView1.ItemsSource = Dt2;
            // Called without await: the constructor returns at the loader's first await, and the
            // loader finishes later on the UI context.
            Create_account_billing_Appearing();
        }
        /// <summary>
        /// Shows a loading popup, checks connectivity, then fetches and binds countries or shows a
        /// message popup. Every path pops the loading popup only when the popup stack is non-empty,
        /// so an empty stack is never popped.
        /// </summary>
        async void Create_account_billing_Appearing()
        {
            dt_country.Clear();
            // Unbinding first leaves the picker empty while loading, so no stale list can be
            // chosen mid-fetch.
            ListView.ItemsSource = null;
            LoadingPopupPage popup = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(popup);
            try
            {
                var current = Plugin.Connectivity.CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";

                // Only the connected case calls the service; otherwise the loading popup is
                // removed and a no-connection message is shown instead.
                if (current == "Connected")
                {
                    dt_country = await service.getAllCountry();
                    // Each country name is upper-cased in place before the list is bound, so the
                    // picker and the copied address labels show names in capitals.
                    foreach (var v in dt_country)
                    {
                        v.AreaID = v.AreaID;
                        v.CountryCode = v.CountryCode;
                        v.CountryCode2 = v.CountryCode2;
                        v.CountryID = v.CountryID;
                        v.CountryName = v.CountryName.ToUpper();
                        v.CountryPrefix = v.CountryPrefix;
                    }
                    // The collection is rebound here because the assignment above replaced the
                    // instance the picker would otherwise keep.
                    ListView.ItemsSource = dt_country;

                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                }
                else
                {
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    no_internet popup1 = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(popup1);
                }

            }
            catch (Exception ex)
            {
                // The report runs on a background task and is not awaited, so a slow or failing
                // report does not hold up the error popup.
                Task.Run(() => AnalyticsService.Report(ex));
                var m = ex.ToString();
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }
                no_internet popup1 = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(popup1);
            }
        }
        /// <summary>
        /// Removes this page from the navigation stack without an animated pop.
        /// </summary>
        private void backbutton_click(object sender, EventArgs e)
        {
            Navigation.RemovePage(this);
        }
        /// <summary>
        /// Records which block ("b", "b1", "b2" or "b3") opened the title picker; type_done_tap
        /// reads it to choose the target label.
        /// </summary>
        string typ = "";
        void type_tap(System.Object sender, System.EventArgs e)
        {
            type_list.IsVisible = true;
            typ = "b";
        }
        void type_tap1(System.Object sender, System.EventArgs e)
        {
            type_list.IsVisible = true;
            typ = "b1";
        }
        void type_tap2(System.Object sender, System.EventArgs e)
        {
            type_list.IsVisible = true;
            typ = "b2";
        }
        void type_tap3(System.Object sender, System.EventArgs e)
        {
            type_list.IsVisible = true;
            typ = "b3";
        }
        /// <summary>
        /// Records which block ("c" to "c3") opened the country picker; country_done_tap reads it
        /// the same way.
        /// </summary>
        string show_country = "";
        void country_show_tap(System.Object sender, System.EventArgs e)
        {
            country_list.IsVisible = true;
            show_country = "c";
        }
        void country_show_tap1(System.Object sender, System.EventArgs e)
        {
            country_list.IsVisible = true;
            show_country = "c1";
        }
        void country_show_tap2(System.Object sender, System.EventArgs e)
        {
            country_list.IsVisible = true;
            show_country = "c2";
        }
        void country_show_tap3(System.Object sender, System.EventArgs e)
        {
            country_list.IsVisible = true;
            show_country = "c3";
        }
        /// <summary>
        /// Writes the selected country name into the requesting block's label, then hides the
        /// picker and clears the selection so the next open starts with nothing chosen. If nothing
        /// is selected, reading CountryName throws; the catch reports it and the picker stays open
        /// because the hide line is skipped.
        /// </summary>
        private void country_done_tap(System.Object sender, System.EventArgs e)
        {
            try
            {
                var selected_ = (model.api_cls.get_country_cls)ListView.SelectedItem;
                // If show_country holds none of the four keys, no label changes but the picker
                // still closes.
                if (show_country == "c")
                {
                    b_Countrylbl.Text = selected_.CountryName;
                }
                else if (show_country == "c1")
                {
                    b1_Countrylbl.Text = selected_.CountryName;
                }
                else if (show_country == "c2")
                {
                    b2_Countrylbl.Text = selected_.CountryName;
                }
                else if (show_country == "c3")
                {
                    b3_Countrylbl.Text = selected_.CountryName;
                }
                country_list.IsVisible = false;
                ListView.SelectedItem = null;
            }
            catch (Exception ex)
            {
                Task.Run(() => AnalyticsService.Report(ex));
            }
        }
        /// <summary>
        /// Same pattern as country_done_tap for titles: with no selection the exception is reported
        /// and the title list stays visible.
        /// </summary>
        private void type_done_tap(System.Object sender, System.EventArgs e)
        {
            try
            {
                var selected_ = (model.type_list_cls)ListView1.SelectedItem;
                if (typ == "b")
                {
                    b_type_lbl.Text = selected_.txt;
                }
                else if (typ == "b1")
                {
                    b1_type_lbl.Text = selected_.txt;
                }
                else if (typ == "b2")
                {
                    b2_type_lbl.Text = selected_.txt;
                }
                else if (typ == "b3")
                {
                    b3_type_lbl.Text = selected_.txt;
                }
                type_list.IsVisible = false;
                ListView1.SelectedItem = null;
            }
            catch (Exception ex)
            {
                Task.Run(() => AnalyticsService.Report(ex));
            }
        }
        /// <summary>
        /// Reveals the first hidden block in order bill_1, bill_2, bill_3. Showing bill_3 hides the
        /// add button, since no block is left to reveal; with all three visible, a further tap does
        /// nothing.
        /// </summary>
        private void add_another_tap(System.Object sender, System.EventArgs e)
        {
            if (!bill_1.IsVisible)
            {
                bill_1.IsVisible = true;
            }
            else if (!bill_2.IsVisible)
            {
                bill_2.IsVisible = true;
            }
            else if (!bill_3.IsVisible)
            {
                bill_3.IsVisible = true;
                add_another_btn.IsVisible = false;
            }
        }
        /// <summary>
        /// When the source comparison with "checkbox2.png" holds, the image switches to
        /// "checkbox1.png" and every field of the first block is copied into block b1. Otherwise
        /// the image goes back to "checkbox2.png" and the copied values stay in place.
        /// </summary>
        private void checkbox_tap(System.Object sender, System.EventArgs e)
        {
            if (check_box_img.Source as FileImageSource == "checkbox2.png")
            {
                check_box_img.Source = "checkbox1.png";

                b1_email.Text = b_email.Text;
                b1_type_lbl.Text = b_type_lbl.Text;
                b1_lname.Text = b_lname.Text;
                b1_fname.Text = b_fname.Text;
                b1_Countrylbl.Text = b_Countrylbl.Text;
                b1_postal_code.Text = b_postal_code.Text;
                b1_addr_line1.Text = b_addr_line1.Text;
                b1_addr_line2.Text = b_addr_line2.Text;
                b1_city.Text = b_city.Text;
                b1_state.Text = b_state.Text;
                b1_cty_code.Text = b_cty_code.Text;
                b1_area_code.Text = b_area_code.Text;
                b1_contact_no.Text = b_contact_no.Text;
            }
            else
            {
                check_box_img.Source = "checkbox2.png";              
            }
        }
        /// <summary>
        /// Same toggle for block b2, copying from block b1 rather than from the first block, so
        /// chaining the checkboxes carries values forward one block at a time.
        /// </summary>
        private void checkbox_tap2(System.Object sender, System.EventArgs e)
        {
            if (check_box_img2.Source as FileImageSource == "checkbox2.png")
            {
                check_box_img2.Source = "checkbox1.png";

                b2_email.Text = b1_email.Text;
                b2_type_lbl.Text = b1_type_lbl.Text;
                b2_lname.Text = b1_lname.Text;
                b2_fname.Text = b1_fname.Text;
                b2_Countrylbl.Text = b1_Countrylbl.Text;
                b2_postal_code.Text = b1_postal_code.Text;
                b2_addr_line1.Text = b1_addr_line1.Text;
                b2_addr_line2.Text = b1_addr_line2.Text;
                b2_city.Text = b1_city.Text;
                b2_state.Text = b1_state.Text;
                b2_cty_code.Text = b1_cty_code.Text;
                b2_area_code.Text = b1_area_code.Text;
                b2_contact_no.Text = b1_contact_no.Text;
            }
            else
            {
                check_box_img2.Source = "checkbox2.png";
            }
        }
        /// <summary>
        /// Same toggle for block b3, copying from block b2.
        /// </summary>
        private void checkbox_tap3(System.Object sender, System.EventArgs e)
        {
            if (check_box_img3.Source as FileImageSource == "checkbox2.png")
            {
                check_box_img3.Source = "checkbox1.png";

                b3_email.Text = b2_email.Text;
                b3_type_lbl.Text = b2_type_lbl.Text;
                b3_lname.Text = b2_lname.Text;
                b3_fname.Text = b2_fname.Text;
                b3_Countrylbl.Text = b2_Countrylbl.Text;
                b3_postal_code.Text = b2_postal_code.Text;
                b3_addr_line1.Text = b2_addr_line1.Text;
                b3_addr_line2.Text = b2_addr_line2.Text;
                b3_city.Text = b2_city.Text;
                b3_state.Text = b2_state.Text;
                b3_cty_code.Text = b2_cty_code.Text;
                b3_area_code.Text = b2_area_code.Text;
                b3_contact_no.Text = b2_contact_no.Text;
            }
            else
            {
                check_box_img3.Source = "checkbox2.png";
            }
        }
        /// <summary>
        /// Hiding a block only changes visibility; the values typed into it remain and reappear
        /// when add_another_tap shows it again.
        /// </summary>
        private void close_1_tap(System.Object sender, System.EventArgs e)
        {
            bill_1.IsVisible = false;
        }
        async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // The whole navigation stack is replaced by a new main page and the sign-in page is
            // then pushed onto it, so this page is discarded and sign-in shows above the main page.
            var nav_page = new NavigationPage(new Mainpage3(false));
            Application.Current.MainPage = nav_page;
            await nav_page.PushAsync(new My_account_sign_in());
        }
        private void close_2_tap(System.Object sender, System.EventArgs e)
        {
            bill_2.IsVisible = false;
        }
        /// <summary>
        /// Brings the add button back, because only showing bill_3 hides it and closing bill_3
        /// frees a slot again.
        /// </summary>
        private void close_3_tap(System.Object sender, System.EventArgs e)
        {
            bill_3.IsVisible = false;
            add_another_btn.IsVisible = true;
        }
    }
}
