/*
 * Tabbed page that titles its first child tab from the localized resources and blanks the titles
 * of all later tabs.
 */
using Xamarin.Forms;

namespace SELLEREL.Droid
{
    public partial class Tabbar : TabbedPage
    {
        public Tabbar()
        {
            InitializeComponent();

            int i = 1;
            foreach (var child in Children)
            {
                if ((i) == 1) child.Title = Globals.GetResource("MenuView_Let’sfindyournextfavouritetea");
                else child.Title = "";
                i = i + 1;
            }
        }
    }
}
