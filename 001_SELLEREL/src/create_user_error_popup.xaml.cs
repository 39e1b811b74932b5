/*
 * Shows a popup of sign-up form messages: each non-null string passed to the constructor is
 * written into its matching label, and that label is made visible. Tapping the element bound to
 * the tap handler closes the popup.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class create_user_error_popup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// A null argument leaves its label exactly as the XAML declares it. An empty string still
        /// counts as non-null, so its label is shown with no text.
        /// </summary>
        public create_user_error_popup(String email, String last_name, String first_name, String password, String cnf_password, String pwd_not_match, String country, String is_agree)
        {
            // This must run before any label is touched, because it creates the named labels from
            // the XAML.
            InitializeComponent();

            if (email != null)
            {
                email_lbl.Text = email;
                email_lbl.IsVisible = true;
            }

            if (last_name != null)
            {
                l_name.Text = last_name;
                l_name.IsVisible = true;
            }

            if (first_name != null)
            {
                f_name.Text = first_name;
                f_name.IsVisible = true;
            }

            if (password != null)
            {
                pwd.Text = password;
                pwd.IsVisible = true;
            }

            if (cnf_password != null)
            {
                c_pwd.Text = cnf_password;
                c_pwd.IsVisible = true;
            }

            if (country != null)
            {
                sel_county.Text = country;
                sel_county.IsVisible = true;
            }

            if (is_agree != null)
            {
                sel_term.Text = is_agree;
                sel_term.IsVisible = true;
            }

            // This is the sixth parameter but is handled last; the order of assignments has no
            // effect on where the labels appear.
            if (pwd_not_match != null)
            {
                pwd_no_match.Text = pwd_not_match;
                pwd_no_match.IsVisible = true;
            }
        }
        /// <summary>
        /// Removes only this popup from the popup navigation stack.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            await Navigation.RemovePopupPageAsync(this);
        }
    }
}
