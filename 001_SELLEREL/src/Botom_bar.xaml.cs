/*
 * Shows a cart-count badge in a bottom bar and handles its home, account and checkout taps. The
 * constructor draws the badge from the shared App.cart_total_number, starts a one-second redraw
 * timer, and calls con_method, which asks the API for the cart, sums the top-level line quantities
 * through get_cart_number, and writes that total back to App.cart_total_number and the badge. The
 * timer only reads the shared total, so a count written by con_method or anywhere else appears
 * here within about a second. The timer stops once the view leaves the application tree and
 * restarts through OnParentSet or the host page's Appearing event.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SELLEREL.model.api_cls;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using SELLEREL.Service;
using System.Collections.ObjectModel;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Botom_bar : ContentView
    {
        public ObservableCollection<SELLEREL.model.api_cls.get_pure_cart.OrderLines> Dt_cart_obj { get; set; }
        private IAPIService service { get; }

        public Botom_bar()
        {
            InitializeComponent();
            service = new APIService();
            Dt_cart_obj = new ObservableCollection<SELLEREL.model.api_cls.get_pure_cart.OrderLines>();

			try
			{
                // Runs every second while the bar is shown, redrawing the badge from
                // App.cart_total_number so other screens that change that count show up here
                // without a server call.
                start_badge_timer();
                // Draws the badge from the last known total at once, so it is not blank until the
                // first timer tick or until the server call below finishes.
                if (App.cart_total_number != 0)
                {
                    no_qty.Text = App.cart_total_number.ToString();
                    box_qty.IsVisible = true;
                }
                else
                {
                    box_qty.IsVisible = false;
                }
                
                
                // con_method is async void and not awaited, so the constructor returns before the
                // server count arrives.
                con_method();
            }
			catch(Exception e)
			{
                Task.Run(() => AnalyticsService.Report(e));
            }
       
        }

        /// <summary>
        /// Guards start_badge_timer so that Appearing and OnParentSet calls never stack a second
        /// timer on a running one.
        /// </summary>
        private bool badge_timer_running;
        /// <summary>
        /// The first Page above this view. It is found once, and its Appearing handler is hooked
        /// once, because the lookup only runs while this is null.
        /// </summary>
        private Page host_page;

        private void start_badge_timer()
        {
            if (badge_timer_running)
            {
                return;
            }
            badge_timer_running = true;
            bool was_attached = false;
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                // Before the view is first attached the timer keeps ticking rather than stopping.
                // Only a detach after an attach ends it.
                if (is_attached())
                {
                    was_attached = true;
                    if (host_page == null)
                    {
                        // Walks up the Parent chain to the nearest Page, whose Appearing event can
                        // restart the timer after navigation detaches and reattaches this view.
                        Element element = Parent;
                        while (element != null && !(element is Page))
                        {
                            element = element.Parent;
                        }
                        host_page = element as Page;
                        if (host_page != null)
                        {
                            host_page.Appearing += host_page_Appearing;
                        }
                    }
                }
                else if (was_attached)
                {
                    // Clears the flag before stopping, so a later start_badge_timer call can
                    // create a fresh timer.
                    badge_timer_running = false;
                    return false;
                }

                con_method_local();
                return true; // True = Repeat again, False = Stop the timer
            });
        }

        /// <summary>
        /// Climbs to the root of the element tree. The result is true only when that root is the
        /// Application, that is, when the view hangs under the app's current page tree.
        /// </summary>
        private bool is_attached()
        {
            Element element = this;
            while (element.Parent != null)
            {
                element = element.Parent;
            }
            return element is Application;
        }

        private void host_page_Appearing(object sender, EventArgs e)
        {
            start_badge_timer();
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent != null)
            {
                start_badge_timer();
            }
        }

        /// <summary>
        /// Returns the cart quantity as text, or "error" on any exception, including a null
        /// OrderDTO or OrderLines. Only lines with a ProductId and an empty ParentProductId are
        /// summed. For example, a line with quantity 2 plus a child line of quantity 1 gives "2".
        /// </summary>
        public async Task<string> get_cart_number()
        {
            double count = 0;
            try
            {
               

               SELLEREL.model.api_cls.cart_and_order_get_final.RootObject find_order = await service.get_cart_item();
                if(find_order == null)
                {
                    count = 0;
                }
                else
                {
                    if (find_order.OrderDTO.OrderLines.Count > 0)
                    {
                        foreach (SELLEREL.model.api_cls.cart_and_order_get_final.OrderLine obj in find_order.OrderDTO.OrderLines)
                        {

                            if (obj.ProductId != "" && obj.ParentProductId == "" )
                            {
                                count += obj.Quantity;
                            }
                        }
                    }
                    else
                    {
                        count = 0;
                    }
                }
                

                // A whole double total such as 3 prints as "3", which Convert.ToInt32 in
                // con_method can parse.
                return count.ToString();

            }
            catch(Exception e)
            {
                Task.Run(() => AnalyticsService.Report(e));
                return "error";
            }
         
        }

        public async void con_method()
        {
            
            try
            {
              

                // The server is only asked when the stored login row's token differs from the
                // literal compared here. Otherwise the badge is hidden and the shared total is
                // reset to 0.
                if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token != "hello")
                {
                    string count = await get_cart_number();

                    // get cart order count 
                    if (count != null)
                    {
                        // If get_cart_number returned "error", Convert.ToInt32 throws a
                        // FormatException. The catch below then hides the badge and leaves
                        // App.cart_total_number as it was.
                        if (Convert.ToInt32(count) != 0)
                        {
                           
                            no_qty.Text = Convert.ToInt32(count).ToString();

                            if (Convert.ToInt32(count) == 0)
                            {

                                box_qty.IsVisible = false;
                               
                            }
                            else
                            {
                                box_qty.IsVisible = true;
                            }

                            // Stores the total in the shared static that the timer's
                            // con_method_local redraws from.
                            App.cart_total_number = Convert.ToDouble(count);
                           
                        }
                        else
                        {
                            box_qty.IsVisible = false;
                            App.cart_total_number = 0;
                        }
                        
                    }
                    else
                    {
                        box_qty.IsVisible = false;
                        App.cart_total_number = 0;
                        no_qty.Text = App.cart_total_number.ToString();
                    }
                }
                else
                {
                    box_qty.IsVisible = false;
                    App.cart_total_number = 0;
                }
                

            }
            catch (Exception e)
            {
                Task.Run(() => AnalyticsService.Report(e));
                box_qty.IsVisible = false;
            }

        }

        /// <summary>
        /// Redraws the badge from App.cart_total_number alone, without a server call. A total of 0
        /// hides the badge rather than showing "0".
        /// </summary>
        public async void con_method_local()
        {
            

            if (App.cart_total_number == 0)
            {

                box_qty.IsVisible = false;

            }
            else
            {
                no_qty.Text = App.cart_total_number.ToString();
                box_qty.IsVisible = true;
            }
        }


        private async void Account_tap(object sender, EventArgs e)
        {



            if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token != "hello")
            {
                await Navigation.PushAsync(new My_account_sign_in());
            }
            else
            {

                await Navigation.PushAsync(new My_account());
            }



        }

        private void home_Tapped(object sender, EventArgs e)
        {
            // Rebuilds the navigation root with a fresh Mainpage3, which discards the whole back
            // stack. This is skipped when the top page already has the title checked here.
            if (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault().Title != "super_mainPage")
            {
                Application.Current.MainPage = new NavigationPage(new Mainpage3(false));
            }
        }
        async void checkoutTapped(object sender, EventArgs e)
		{

            // The loading popup goes up before the login check, so there is feedback while the
            // SQLite read and the navigation run.
            LoadingPopupPage page = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(page);
            try
            {
                // login_sql
                if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token == "hello")
                {
                    // if popup is not none will close it
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                    {
                        // Clears every popup, the loading one included, so that no_account is the
                        // only popup shown.
                        await Navigation.PopAllPopupAsync();
                    }
                    no_account page1 = new no_account();
                    await Navigation.PushPopupAsync(page1);
                }
                else
                {
                    await Navigation.PushAsync(new order_summary());
                }
            }
            catch (Exception error)
            {
                // Reports the exception without awaiting it, so the tap handler does not wait on
                // the analytics call.
                Task.Run(() => AnalyticsService.Report(error));
            }
            }
    }
}
