/*
 * Builds a contact form whose title and enquiry-type pickers, and, when the stored token is not
 * "hello", the member's name, email and phone fields, are filled from the API when the page is
 * constructed. The constructor creates the service and both observable lists before it starts the
 * async load, which fills both picker lists. Tap handlers show and hide the overlay lists,
 * highlight the tapped row and copy the chosen item's name into a label. Submit checks each field
 * in turn, then send_feedback builds the request body from the controls and the cached enquiry
 * types. On failure the code pops every open popup, including the loading one, and pushes a
 * message popup.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SELLEREL.SQLite_AppSample;
using Rg.Plugins.Popup.Services;
using Plugin.Connectivity;
using SELLEREL.model.api_cls;
using Rg.Plugins.Popup.Extensions;
using SELLEREL.Service;


namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class more_contacts : ContentPage
    {
        /// <summary>
        /// Title choices from the enquiry-types response; bound to ListView1 once loading succeeds.
        /// </summary>
        public ObservableCollection<Title> Dt2 { get; set; }
        /// <summary>
        /// Enquiry types from the same response; bound to ListView2, and searched by send_feedback
        /// to turn the chosen name back into its value.
        /// </summary>
        public ObservableCollection<EnquiryType> enq_list { get; set; }
        /// <summary>
        /// Get-only, so it can be assigned only in the constructor; every API call on this page
        /// goes through it.
        /// </summary>
        private IAPIService service { get; }

        public more_contacts()
        {
            InitializeComponent();
            // The service and both collections must exist before the load below runs, because it
            // uses all three.
            service = new APIService();
            Dt2 = new ObservableCollection<Title>();
            enq_list = new ObservableCollection<EnquiryType>();

            // Not awaited: the method is async void, so the constructor returns at its first await
            // (pushing the loading popup) and the rest finishes later; its exceptions are handled
            // inside it.
            More_contacts_Appearing();
        }
        /// <summary>
        /// Loads the page data once. It shows a loading popup and reads the stored login row with
        /// key 1. When the device reports a connection, it fills the member fields (unless the
        /// token is "hello") and then the picker lists. Each error branch pops all popups before it
        /// pushes a message popup, so the message replaces the loading popup.
        /// </summary>
        private async void More_contacts_Appearing()
        {
            LoadingPopupPage page = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(page);
            try
            {
                // SQLite-net's Get throws when no row has key 1; that exception reaches the catch
                // below and shows "Something went wrong".
                Login_sql login_sql = App._sqLiteConnection.Get<Login_sql>(1);
                // Maps IsConnected to a string and compares it, which is the same as testing
                // IsConnected directly.
                if ((CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection") == "Connected")
                {
                    // With the token "hello" the member lookup is skipped and the form fields keep
                    // their initial content, while the enquiry types still load.
                    if (login_sql.access_token != "hello")
                    {
                        // A null result counts as a failed member fetch; control then still goes
                        // on to the enquiry-type fetch below.
                        if (await service.get_members() == null)
                        {
                            // Popping everything removes the loading popup too, so the message
                            // popup is left as the only one.
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await Navigation.PopAllPopupAsync();
                            }
                            no_internet p = new no_internet("Invalid Email Address or Password");
                            await Navigation.PushPopupAsync(p);

                        }
                        else
                        {
                            // Requests the member data again instead of reusing the result checked
                            // above; if this call returned null, the property reads would throw
                            // into the catch.
                            member_info.RootObject member = await service.get_members();
                            type_lbl.Text = member.Title;
                            First_name_txt.Text = member.FirstName;
                            Last_name_txt.Text = member.LastName;
                            email_txt.Text = member.Email;
                            country_code_txt.Text = member.CRMCountryCode.ToString();
                            contact_no.Text = member.MobilePhone;
                        }
                    }

                    // Runs whether or not the member branch pushed an error popup. If both calls
                    // fail, the second message replaces the first, because all popups are popped
                    // before the push.
                    if (await service.get_contact_us_enquiry_types() == null)
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet p = new no_internet("Invalid Email Address or Password");
                        await Navigation.PushPopupAsync(p);
                    }
                    else
                    {
                        contact_us_get service_1 = await service.get_contact_us_enquiry_types();
                        // The lists start empty from the constructor, and items are appended in
                        // response order.
                        foreach (var item in service_1.EnquiryType)
                        {
                            enq_list.Add(item);
                        }
                        foreach (var item in service_1.Title)
                        {
                            Dt2.Add(item);
                        }
                        // ItemsSource is set after filling; because the collections are
                        // observable, any later additions would still appear.
                        ListView1.ItemsSource = Dt2;
                        ListView2.ItemsSource = enq_list;
                    }

                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    no_internet p = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(p);
                }

                // Closes the loading popup on success. When an error popup was pushed above, the
                // loading popup is already gone and the error popup stays.
                if (PopupNavigation.Instance.PopupStack.Contains(page))
                {
                    await PopupNavigation.Instance.RemovePageAsync(page);
                }
            }
            catch (Exception ex)
            {
                // The report runs on a thread-pool task that is not awaited, so the error popup
                // appears without waiting for it.
                var a = Task.Run(async () => { await AnalyticsService.Report(ex); });

                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }
                no_internet p = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(p);
            }
        }
        /// <summary>
        /// Removes this page from the navigation stack directly instead of popping it.
        /// </summary>
        private void backbutton_click(object sender, EventArgs e)
        {
            Navigation.RemovePage(this);
        }
        /// <summary>
        /// Opens the title overlay; background_Tapped closes it without choosing.
        /// </summary>
        private void type_tap(object sender, EventArgs e)
        {
            type_list.IsVisible = true;
        }

        /// <summary>
        /// Commits the highlighted title by reading the ListView1.SelectedItem that
        /// title_item_tapped set. If nothing is highlighted the cast yields null and reading Name
        /// throws; the catch reports it and the overlay stays open.
        /// </summary>
        private void type_done_tap(object sender, EventArgs e)
        {
            try
            {
                Title title = (Title)ListView1.SelectedItem;
                type_lbl.Text = title.Name;
                type_list.IsVisible = false;
                // Clearing the selection means that pressing Done again without a new tap takes
                // the null path above; the highlighted row keeps its colour.
                ListView1.SelectedItem = null;
            }
            catch (Exception ex)
            {
                var a = Task.Run(async () => { await AnalyticsService.Report(ex); });
            }
        }
        /// <summary>
        /// The row last highlighted in the title list, so the next tap can reset its background; it
        /// starts as a detached Grid so the first reset has something to act on.
        /// </summary>
        Grid old_title_stack = new Grid();
        /// <summary>
        /// The sender is the row's Grid, whose BindingContext is the Title item. Example: tap row A
        /// and A is highlighted; tap row B and A turns transparent, B is highlighted and the
        /// selection becomes B's item.
        /// </summary>
        private void title_item_tapped(object sender, EventArgs e)
        {
            old_title_stack.BackgroundColor = Color.Transparent;
            var stack = (Grid)sender;
            stack.BackgroundColor = Color.FromHex("#E3D6D0");
            old_title_stack = stack;
            ListView1.SelectedItem = stack.BindingContext;
        }
        /// <summary>
        /// Opens the enquiry overlay; background_Tapped1 closes it.
        /// </summary>
        private void show_enquiry_list_tap(object sender, EventArgs e)
        {
            enquiry_list.IsVisible = true;
        }
        /// <summary>
        /// Same role as old_title_stack, for the enquiry list.
        /// </summary>
        Grid old_enquiry_stack = new Grid();
        /// <summary>
        /// Works like title_item_tapped, but for ListView2 and its EnquiryType items.
        /// </summary>
        private void enquiry_item_tap(object sender, EventArgs e)
        {
            old_enquiry_stack.BackgroundColor = Color.Transparent;
            var stack = (Grid)sender;
            stack.BackgroundColor = Color.FromHex("#E3D6D0");
            old_enquiry_stack = stack;
            ListView2.SelectedItem = stack.BindingContext;
        }

        /// <summary>
        /// Commits the highlighted enquiry type into enquiry_lbl; send_feedback later uses that
        /// Name to find the value. A null selection throws and is reported, and the overlay stays
        /// open.
        /// </summary>
        private void enquiry_done_tap(object sender, EventArgs e)
        {
            try
            {
                EnquiryType enquiry = (EnquiryType)ListView2.SelectedItem;
                enquiry_lbl.Text = enquiry.Name;
                enquiry_list.IsVisible = false;
                ListView2.SelectedItem = null;
            }
            catch (Exception ex)
            {
                var a = Task.Run(async () => { await AnalyticsService.Report(ex); });
            }
        }

        /// <summary>
        /// Validates the fields in a fixed order and stops at the first failure with a specific
        /// message; it posts only when every check passes. The labels count as unchosen only while
        /// they hold the exact texts "Title*" and "Select Type of Enquiry*", so any other text
        /// passes as a choice.
        /// </summary>
        private async void submit(object sender, EventArgs e)
        {
            LoadingPopupPage page = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(page);
            try
            {
                if ((CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection") == "Connected")
                {
                    // type_lbl also receives member.Title during loading, so a pre-filled member
                    // title passes this check without a tap.
                    if (type_lbl.Text == "Title*")
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet no_internet = new no_internet("Please select title");
                        await Navigation.PushPopupAsync(no_internet);
                        return;
                    }
                    // Only empty or null text fails here; whitespace-only text passes.
                    if (First_name_txt.Text == "" || First_name_txt.Text == null)
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet no_internet = new no_internet("Please fill in First Name");
                        await Navigation.PushPopupAsync(no_internet);
                        return;
                    }
                    if (Last_name_txt.Text == "" || Last_name_txt.Text == null)
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet no_internet = new no_internet("Please fill in Last Name");
                        await Navigation.PushPopupAsync(no_internet);
                        return;
                    }
                    if (Last_name_txt.Text == "" || Last_name_txt.Text == null)
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet no_internet = new no_internet("Please fill in Last Name");
                        await Navigation.PushPopupAsync(no_internet);
                        return;
                    }
                    if (email_txt.Text == "" || email_txt.Text == null)
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet no_internet = new no_internet("Please fill in Email");
                        await Navigation.PushPopupAsync(no_internet);
                        return;
                    }
                    // App.validate returns a string, and anything other than "success" rejects the
                    // email.
                    if (App.validate("email", email_txt.Text) != "success")
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet p = new no_internet("Please enter a valid Email Address");
                        await Navigation.PushPopupAsync(p);
                        return;
                    }
                    if (country_code_txt.Text == "" || country_code_txt.Text == null)
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet no_internet = new no_internet("Please fill in Country Code");
                        await Navigation.PushPopupAsync(no_internet);
                        return;
                    }
                    if (contact_no.Text == "" || contact_no.Text == null)
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet no_internet = new no_internet("Please fill in Mobile number");
                        await Navigation.PushPopupAsync(no_internet);
                        return;
                    }
                    if (enquiry_lbl.Text == "Select Type of Enquiry*")
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet no_internet = new no_internet("Please select Type of Enquiry");
                        await Navigation.PushPopupAsync(no_internet);
                        return;
                    }
                    if (msg_txt.Text == "" || msg_txt.Text == null)
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet no_internet = new no_internet("Please fill in Message");
                        await Navigation.PushPopupAsync(no_internet);
                        return;
                    }
                    // send_feedback returns "error" only from its own catch; any other string from
                    // the API is treated as success here.
                    if (await send_feedback() == "error")
                    {
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                        no_internet no_internet = new no_internet("Something went wrong");
                        await Navigation.PushPopupAsync(no_internet);
                        return;
                    }
                    // The success overlay is shown before the popups are cleared, and clearing
                    // them removes the loading popup.
                    success_popup.IsVisible = true;
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopAllPopupAsync();
                    }
                    no_internet p = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(p);
                }
            }
            catch (Exception ex)
            {
                var a = Task.Run(async () => { await AnalyticsService.Report(ex); });

                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }
                no_internet p = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(p);

            }
        }
        /// <summary>
        /// Builds the request body from the current control values, sends it through the page's
        /// service and returns that service's string. The label text of the title goes into both
        /// TitleName and TitleValue. Any exception is reported and turned into "error", including
        /// the case where no enquiry item matches enquiry_lbl.
        /// </summary>
        public async Task<string> send_feedback()
        {
            try
            {
                contact_us_post_api service = new contact_us_post_api();
                service.TitleName = type_lbl.Text;
                service.TitleValue = type_lbl.Text;
                service.FirstName = First_name_txt.Text;
                service.LastName = Last_name_txt.Text;
                service.Email = email_txt.Text;
                service.CountryCode = country_code_txt.Text;
                service.MobileNumber = contact_no.Text;
                service.EnquiryTypeName = enquiry_lbl.Text;
                // Looks the item up by its display name. For example, a label reading "Sales"
                // finds the item whose Name is "Sales" and sends its value; if nothing matches,
                // FirstOrDefault yields null, reading .value throws and the method returns
                // "error".
                service.EnquiryTypeValue = enq_list.Where(x => x.Name ==
                        enquiry_lbl.Text).FirstOrDefault().value;
                service.MessageBody = msg_txt.Text;
                // this.service is the page's API service; the local variable named service is the
                // request body.
                return await this.service.contact_us(service);
            }
            catch (Exception ex)
            {
                var a = Task.Run(async () => { await AnalyticsService.Report(ex); });
                return "error";
            }

        }

        /// <summary>
        /// Same effect as backbutton_click: the page is removed from the stack.
        /// </summary>
        private void close_btn_Tapped(object sender, EventArgs e)
        {
            Navigation.RemovePage(this);
        }

        /// <summary>
        /// Tapping outside the title list hides it; the highlight and SelectedItem stay as they
        /// were.
        /// </summary>
        private void background_Tapped(object sender, EventArgs e)
        {
            type_list.IsVisible = false;
        }

        /// <summary>
        /// Tapping outside the enquiry list hides it, leaving its highlight and selection
        /// unchanged.
        /// </summary>
        private void background_Tapped1(object sender, EventArgs e)
        {
            enquiry_list.IsVisible = false;
        }
    }
}
