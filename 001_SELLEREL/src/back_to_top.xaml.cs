/*
 * A Xamarin.Forms content view whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class back_to_top : ContentView
    {
        public back_to_top()
        {
            // Loads the XAML-declared children; without this call the view stays empty.
            InitializeComponent();           
        }
    }
}
