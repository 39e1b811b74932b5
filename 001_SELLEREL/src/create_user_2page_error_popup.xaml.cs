/*
 * Shows a popup that displays the strings passed to its constructor, each on its own label, and
 * closes when tapped. The constructor takes two parallel groups of twelve strings, b_ and s_, and
 * copies each non-null one into the matching label, making that label visible. A label whose
 * argument is null is left untouched, keeping whatever the XAML sets. A tap handler removes the
 * page from the popup navigation stack.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class create_user_2page_error_popup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// The arguments are positional and match label by label, so reordering them at a call site
        /// puts text under the wrong labels. Only null counts as absent: an empty string still
        /// makes its label visible, just with no text.
        /// </summary>
        public create_user_2page_error_popup(
                    string b_email,
                    string b_last_name,
                    string b_first_name,
                    string b_country,
                    string b_postal,
                    string b_addr1,
                    string b_addr2,
                    string b_city,
                    string b_state,
                    string b_citycode,
                    string b_areacode,
                    string b_contactno,
                    string s_email,
                    string s_last_name,
                    string s_first_name,
                    string s_country,
                    string s_postal,
                    string s_addr1,
                    string s_addr2,
                    string s_city,
                    string s_state,
                    string s_citycode,
                    string s_areacode,
                    string s_contactno

            )

        {
            // This must run before any label is touched, because the label fields are created
            // here; before this call they are null and setting Text would throw.
            InitializeComponent();
            // For example, b_email = "x" sets b_email_lbl.Text to "x" and shows the label, while
            // b_email = null leaves b_email_lbl as the XAML defines it.
            if (b_email != null) { b_email_lbl.Text = b_email; b_email_lbl.IsVisible = true; }
            if (b_last_name != null) { b_l_name.Text = b_last_name; b_l_name.IsVisible = true; }
            if (b_first_name != null) { b_f_name.Text = b_first_name; b_f_name.IsVisible = true; }
            if (b_country != null) { b_sel_county.Text = b_country; b_sel_county.IsVisible = true; }
            if (b_postal != null) { b_postal_lbl.Text = b_postal; b_postal_lbl.IsVisible = true; }
            if (b_addr1 != null) { b_addr1_lbl.Text = b_addr1; b_addr1_lbl.IsVisible = true; }
            if (b_addr2 != null) { b_addr2_lbl.Text = b_addr2; b_addr2_lbl.IsVisible = true; }
            if (b_city != null) { b_city_lbl.Text = b_city; b_city_lbl.IsVisible = true; }
            if (b_state != null) { b_state_lbl.Text = b_state; b_state_lbl.IsVisible = true; }
            if (b_citycode != null) { b_citycode_lbl.Text = b_citycode; b_citycode_lbl.IsVisible = true; }
            if (b_areacode != null) { b_areacode_lbl.Text = b_areacode; b_areacode_lbl.IsVisible = true; }
            if (b_contactno != null) { b_contact_no_lbl.Text = b_contactno; b_contact_no_lbl.IsVisible = true; }

            // The s_ group repeats the b_ logic in the same order, with each s_ argument going to
            // the label of the same name under the s_ prefix.
            if (s_email != null) { s_email_lbl.Text = s_email; s_email_lbl.IsVisible = true; }
            if (s_last_name != null) { s_l_name.Text = s_last_name; s_l_name.IsVisible = true; }
            if (s_first_name != null) { s_f_name.Text = s_first_name; s_f_name.IsVisible = true; }
            if (s_country != null) { s_sel_county.Text = s_country; s_sel_county.IsVisible = true; }
            if (s_postal != null) { s_postal_lbl.Text = s_postal; s_postal_lbl.IsVisible = true; }
            if (s_addr1 != null) { s_addr1_lbl.Text = s_addr1; s_addr1_lbl.IsVisible = true; }
            if (s_addr2 != null) { s_addr2_lbl.Text = s_addr2; s_addr2_lbl.IsVisible = true; }
            if (s_city != null) { s_city_lbl.Text = s_city; s_city_lbl.IsVisible = true; }
            if (s_state != null) { s_state_lbl.Text = s_state; s_state_lbl.IsVisible = true; }
            if (s_citycode != null) { s_citycode_lbl.Text = s_citycode; s_citycode_lbl.IsVisible = true; }
            if (s_areacode != null) { s_areacode_lbl.Text = s_areacode; s_areacode_lbl.IsVisible = true; }
            if (s_contactno != null) { s_contact_no_lbl.Text = s_contactno; s_contact_no_lbl.IsVisible = true; }
        }

        /// <summary>
        /// This awaits removal of this instance from the popup stack, so the page closes on a tap.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.RemovePopupPageAsync(this);
        }
    }
}
