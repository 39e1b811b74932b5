using Xamarin.Forms;

namespace SELLEREL
{ 
    public partial class order_summary : ContentPage
    {
    }
}
