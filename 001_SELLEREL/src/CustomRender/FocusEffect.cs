using Xamarin.Forms;

namespace SELLEREL.CustomRender
{
    public class FocusEffect : RoutingEffect
    {
        //... The Effect needs to work on all platforms, so just set a string ID one of all platforms.
        public FocusEffect() : base("MyCompany.FocusEffect")
        {
        }
    }
}
