/*
 * Shows a popup of registration error messages. The constructor copies each non-null message into
 * its matching label and makes that label visible. A label whose argument is null keeps whatever
 * text and visibility the XAML gives it. A tap handler closes the popup by removing this page from
 * the popup stack.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class registration_one_step_error_popup : PopupPage
    {
        /// <summary>
        /// All seventeen parameters are strings passed by position, so swapping two arguments at a
        /// call site still compiles but shows a message under the wrong label.
        /// </summary>
        public registration_one_step_error_popup(string title ,string first_name ,string last_name ,string email, string pwd, string c_pwd , string mis_pwd , string country , string postal , string addr1 , string city , string citycode , string contactno , string day , string months , string year, string is_agree)
        {
            // This must run before the label assignments below, because the named labels are only
            // created when the XAML is loaded.
            InitializeComponent();
            // Only null hides a message. An empty string such as "" still passes this check and
            // shows the label with no text.
            if (title != null)
            {
                title_lbl.Text = title;
                title_lbl.IsVisible = true;
            }
            if (first_name != null)
            {
                f_name.Text = first_name;
                f_name.IsVisible = true;
            }
            if (last_name != null)
            {
                l_name.Text = last_name;
                l_name.IsVisible = true;
            }
            if (email != null)
            {
                email_lbl.Text = email;
                email_lbl.IsVisible = true;
            }
            if (pwd != null)
            {
                pwd_lbl.Text = pwd;
                pwd_lbl.IsVisible = true;
            }
            if (c_pwd != null)
            {
                c_pwd_lbl.Text = c_pwd;
                c_pwd_lbl.IsVisible = true;
            }
            if (mis_pwd != null)
            {
                mis_pwd_lbl.Text = mis_pwd;
                mis_pwd_lbl.IsVisible = true;
            }
            if (country != null)
            {
                // The country message goes to sel_county, which is not named like the other
                // labels.
                sel_county.Text = country;
                sel_county.IsVisible = true;
            }
            if (postal != null)
            {
                postal_lbl.Text = postal;
                postal_lbl.IsVisible = true;
            }
            if (addr1 != null)
            {
                addr1_lbl.Text = addr1;
                addr1_lbl.IsVisible = true;
            }
            if (city != null)
            {
                city_lbl.Text = city;
                city_lbl.IsVisible = true;
            }
            if (citycode != null)
            {
                citycode_lbl.Text = citycode;
                citycode_lbl.IsVisible = true;
            }
            if (contactno != null)
            {
                contact_no_lbl.Text = contactno;
                contact_no_lbl.IsVisible = true;
            }
            if (day != null)
            {
                day_lbl.Text = day;
                day_lbl.IsVisible = true;
            }
            if (months != null)
            {
                month_lbl.Text = months;
                month_lbl.IsVisible = true;
            }
            if (year != null)
            {
                year_lbl.Text = year;
                year_lbl.IsVisible = true;
            }
            if (is_agree != null)
            {
                is_agree_lbl.Text = is_agree;
                is_agree_lbl.IsVisible = true;
            }
        }

        /// <summary>
        /// The method is async void because it is an event handler. It awaits the removal of this
        /// instance so the popup closes itself.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.RemovePopupPageAsync(this);
        }
    }
}
