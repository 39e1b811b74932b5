/*
 * Shows a popup with whichever messages the caller passes in. The constructor copies each non-null
 * argument into its matching label and makes that label visible, so one popup can show any mix of
 * messages. Labels whose argument is null keep the state the XAML gives them. Tapping closes the
 * popup.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{   
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class account_edit_error_popup : Rg.Plugins.Popup.Pages.PopupPage
    {  
        public account_edit_error_popup(string type, string first_name, string last_name, string citycode,string contactno, string day, string month, string year, string country, string postal,
          string addr1, string city, string state)
        {
            // This must run before the label fields are used, because it creates the named
            // controls that the checks below write to.
            InitializeComponent();
            // Only null skips a label, so an empty string still makes its label visible, with no
            // text.
            if (type != null) { title_lbl.Text = type; title_lbl.IsVisible = true; }
            if (first_name != null) { f_name.Text = first_name; f_name.IsVisible = true; }
            if (last_name != null) { l_name.Text = last_name; l_name.IsVisible = true; }
            if (citycode != null) { citycode_lbl.Text = citycode; citycode_lbl.IsVisible = true; }
            if (contactno != null) { contact_no_lbl.Text = contactno; contact_no_lbl.IsVisible = true; }
            if (day != null) { day_lbl.Text = day; day_lbl.IsVisible = true; }
            if (month != null) { month_lbl.Text = month; month_lbl.IsVisible = true; }
            if (year != null) { year_lbl.Text = year; year_lbl.IsVisible = true; }
            if (country != null) { sel_county.Text = country; sel_county.IsVisible = true; }
            if (postal != null) { postal_lbl.Text = postal; postal_lbl.IsVisible = true; }
            if (addr1 != null) { addr1_lbl.Text = addr1; addr1_lbl.IsVisible = true; }
            if (city != null) { city_lbl.Text = city; city_lbl.IsVisible = true; }
            if (state != null) { state_lbl.Text = state; state_lbl.IsVisible = true; }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Removes this same instance from the popup stack through the Rg.Plugins navigation
            // extension.
            await Navigation.RemovePopupPageAsync(this);
        }
    }
}
