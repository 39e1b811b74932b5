/*
 * Builds a Xamarin.Forms page whose qty and grams controls take their entries from item and are
 * set visible when an entry is selected.
 */
using System;
using SELLEREL.Data;
using SELLEREL.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class favourit : ContentPage
    {
        
        public favourit()
        {
            InitializeComponent();            
            // InitializeComponent must run first because it creates the named qty and grams
            // controls from the XAML.
            qty.ItemsSource = item.qty;           
            grams.ItemsSource = item.grams;
        }

        /// <summary>
        /// Only sets qty visible and never hides it.
        /// </summary>
        void sel_qty_itemselected(object sender, EventArgs e)
        {
            
            qty.IsVisible = true;
           

        }

        void grams_ItemSelected(object sender, EventArgs e)
        {
            grams.IsVisible = true;
           

        }
           
        
    }
}
