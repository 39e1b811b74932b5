/*
 * Popup page whose code only loads its XAML content, with no behaviour of its own.
 */
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class loading_gif_popup : PopupPage
    {
        public loading_gif_popup()
        {
            InitializeComponent();
        }
    }
}
