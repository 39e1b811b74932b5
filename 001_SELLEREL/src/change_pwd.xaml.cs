/*
 * Xamarin.Forms page built from its compiled XAML, whose back handler takes the page off the
 * navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class change_pwd : ContentPage
    {
        public change_pwd()
        {
            InitializeComponent();
        }

        void backbutton_click(object sender, EventArgs e)
        {
            // Removes this page from the stack directly instead of popping it.
            Navigation.RemovePage(this);
        }
        void save(object sender, EventArgs e)
        {
        }
    }
}
