/*
 * Drives the account sign-up page. Country names are fetched from an API service into a picker
 * list, and the form inputs are checked and copied into fields. When the form passes, a success
 * panel appears, and a later tap passes the stored values to the billing page. Country loading
 * starts from the constructor. The title and country pickers are overlays that open on a tap and
 * close when a choice is confirmed. The billing step reads the fields that join_now_tap fills, so
 * it depends on that method having run first.
 */
using FFImageLoading.Forms;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using SELLEREL.model;
using SELLEREL.model.api_cls;
using SELLEREL.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class create_account : ContentPage
	{
        /// <summary>
        /// Set from the checkbox images in join_now_tap, then passed on to the billing page.
        /// </summary>
        bool is_agree;
        bool is_news_receive;

        /// <summary>
        /// Created once in the constructor and used for the country request.
        /// </summary>
        IAPIService service { get; }
        /// <summary>
        /// Replaced with the service's collection on each load, so the list's ItemsSource is
        /// reassigned after loading.
        /// </summary>
        public ObservableCollection<get_country_cls> dt_country { get; set; }
        /// <summary>
        /// Fixed title choices shown in the title picker overlay.
        /// </summary>
        public ObservableCollection<type_list_cls> Dt2 { get; set; }

        /// <summary>
        /// These hold trimmed form values from the last run of join_now_tap and are read when the
        /// billing page is opened.
        /// </summary>
        string email = "";
        string type = "";
        string last_name = "";
        string first_name = "";
        string pwd = "";
        string country = "";


        public create_account ()
		{
			InitializeComponent ();

            service = new APIService();
            dt_country = new ObservableCollection<get_country_cls>();

            Dt2 = new ObservableCollection<type_list_cls>();
            Dt2.Add(new type_list_cls { txt = "Mr" });
            Dt2.Add(new type_list_cls { txt = "Mrs" });
            Dt2.Add(new type_list_cls { txt = "Ms" });
            ListView1.ItemsSource = Dt2;

            // The method is async void and is not awaited, so the constructor returns at its first
            // await while loading continues.
            Create_account_Appearing();
        }

        async void Create_account_Appearing()
        {
            dt_country.Clear();
            // Detaching the list first keeps it from showing the old collection while the new one
            // loads.
            ListView.ItemsSource = null;

            // The loading popup stays up until one of the branches below pops all popups.
            PopupPage popup = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(popup);

            try
            {
                string status = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
                if (status == "Connected")
                {
                    // The service returns a new collection, which replaces the one just cleared.
                    dt_country = await service.getAllCountry();


                    foreach (var item in dt_country)
                    {
                        item.AreaID = item.AreaID;
                        item.CountryCode = item.CountryCode;
                        item.CountryCode2 = item.CountryCode2;
                        item.CountryID = item.CountryID;
                        // Uppercased names are what Countrylbl later shows, and they are what the
                        // billing lookup compares against.
                        item.CountryName = item.CountryName.ToUpper();
                        item.CountryPrefix = item.CountryPrefix;
                    }

                    ListView.ItemsSource = dt_country;

                    // Only pops when a popup is on the stack, so an empty stack is left alone.
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }


                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync(true);
                    }

                    // Offline: the loading popup is removed before the message is shown, so only
                    // one popup remains.
                    no_internet p2 = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(p2);

                }


            }
            catch (Exception ex)
            {
                // Not awaited, so the error popup below appears without waiting for the report.
                Task.Run(() => AnalyticsService.Report(ex));


                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync(true);
                }


                no_internet p2 = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(p2);
            }
        }

        private void checkbox_tap(object sender, EventArgs e)
        {
            // The image source doubles as the checkbox state. Tapping swaps between the two
            // images, and any other source becomes "checkbox2.png".
            if ((string)(check_box_img.Source as FileImageSource) == "checkbox2.png")
            {
                check_box_img.Source = "checkbox1.png";
                return;
            }
            check_box_img.Source = "checkbox2.png";
        }

        private void checkbox_news_tap(object sender, EventArgs e)
        {
            if ((string)(check_box_news_img.Source as FileImageSource) == "checkbox2.png")
            {
                check_box_news_img.Source = "checkbox1.png";
                return;
            }
            check_box_news_img.Source = "checkbox2.png";
        }

        private void backbutton_click(object sender, EventArgs e)
        {
            Navigation.RemovePage(this);
        }

        private void type_tap(object sender, EventArgs e)
        {
            type_list.IsVisible = true;
        }

        private async void join_now_tap(object sender, EventArgs e)
        {
            string email_error = null;
            string last_name_error = null;
            string first_name_error = null;
            string pwd_error = null;
            string pwd_cnf_error = null;
            string pwd_matching_error = null;
            string country_error = null;
            string agreement_error = null;

            // Every field is checked before anything is shown, so all problems are reported
            // together in one popup rather than stopping at the first.
            if (email_txt.Text == "" || email_txt.Text == null)
            {
                email_error = "Please fill in Email Address";

            }
            else
            {
                // Validation uses the raw text, and only a value that passes is stored, trimmed.
                if (App.validate("email", email_txt.Text) != "success")
                {
                    email_error = "Please enter a valid Email Address";

                }
                else
                {
                    email = email_txt.Text.Trim();
                }
            }

            if (last_name_txt.Text == "" || last_name_txt.Text == null)
            {
                last_name_error = "Please fill in Last Name";

            }
            else
            {
                last_name = last_name_txt.Text.Trim();
            }

            if (first_name_txt.Text == "" || first_name_txt.Text == null)
            {
                first_name_error = "Please fill in First Name";

            }
            else
            {
                first_name = first_name_txt.Text.Trim();
            }


            if (pwd_txt.Text == "" || pwd_txt.Text == null)
            {
                pwd_error = "Please fill in Password";

            }
            else
            {
                pwd = pwd_txt.Text.Trim();
            }

            if (pwd_cnf_txt.Text == "" || pwd_cnf_txt.Text == null)
            {
                pwd_cnf_error = "Please fill in Confirm Password";

            }

            // Compares the untrimmed texts, so "abc " and "abc" count as different even though pwd
            // stores "abc".
            if (pwd_txt.Text != pwd_cnf_txt.Text)
            {
                pwd_matching_error = "Confirm password and password is not matching";

            }

            // Countrylbl keeps this placeholder text until country_done_tap writes a chosen name
            // into it.
            if (Countrylbl.Text == "SELECT COUNTY OF RESIDENCE")
            {
                country_error = "Please Select Country of Residence";

            }
            else
            {
                country = Countrylbl.Text;
            }

            // "checkbox2.png" counts as not ticked, which matches the swap in checkbox_tap.
            if ((string)(check_box_img.Source as FileImageSource) == "checkbox2.png")
            {
                agreement_error = "You must agree to Terms and Condition";

            }
            else
            {
                is_agree = true;
            }



            if ((string)(check_box_news_img.Source as FileImageSource) == "checkbox2.png")
            {
                is_news_receive = false;

            }
            else
            {
                is_news_receive = true;
            }


            // A single error is enough to show the popup. Only a fully valid form reveals the
            // success panel, which leads on to the billing step.
            if (email_error != null || last_name_error != null || first_name_error != null || pwd_error != null || pwd_cnf_error != null || pwd_matching_error != null || country_error != null || agreement_error != null)
            {
               
                create_user_error_popup p2 = new create_user_error_popup(email_error, last_name_error, first_name_error, pwd_error, pwd_cnf_error, pwd_matching_error, country_error, agreement_error);
                await Navigation.PushPopupAsync(p2);

            }
            else
            {
                success_msg_stack.IsVisible = true;
                   
            }
        }

        private void country_show_tap(object sender, EventArgs e)
        {
            country_list.IsVisible = true;
        }

        private void country_done_tap(object sender, EventArgs e)
        {

            try
            {
                // With no item selected this is null, and the next line throws. The exception is
                // reported, and the overlay stays open.
                get_country_cls currentTime = ListView.SelectedItem as get_country_cls;

                Countrylbl.Text = currentTime.CountryName;
                country_list.IsVisible = false;

                // Clears the highlight so the list opens with nothing selected next time.
                ListView.SelectedItem = null;
            }
            catch (Exception ex)
            {
                Task.Run(() => AnalyticsService.Report(ex));


            }
        }

        private void type_done_tap(object sender, EventArgs e)
        {
            try
            {
                // Same pattern as country_done_tap: an empty selection is reported and the title
                // overlay stays open.
                type_list_cls currentTime = ListView1.SelectedItem as type_list_cls;

                type_lbl.Text = currentTime.txt;
                type_list.IsVisible = false;

                ListView1.SelectedItem = null;
            }
            catch (Exception ex)
            {
                Task.Run(() => AnalyticsService.Report(ex));

            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The title is read from the label now, not when the form is checked.
            type = type_lbl.Text;

            // country holds the uppercased name copied from Countrylbl, so it matches an entry
            // loaded in Create_account_Appearing. That entry supplies both the code and the
            // prefix.
            string countryCode = dt_country.Where(x => x.CountryName == country).ToList().FirstOrDefault().CountryCode2;
            string areaCode = dt_country.Where(x => x.CountryName == country).ToList().FirstOrDefault().CountryPrefix;

            // All values gathered from the form and the country lookup are handed to the billing
            // page in its constructor.
            await Navigation.PushAsync(new Create_account_billing(email, type, last_name, first_name, pwd, country, is_agree, is_news_receive, countryCode, areaCode));
        }
    }
}
