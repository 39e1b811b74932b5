/*
 * Lays out and fills the shipping-details step of checkout. The constructor sizes the labels,
 * stacks, pickers and entries as percentages of screen height through Set_Screen_specs, and copies
 * Check_Out.provide_total_price into every price label. Each OnAppearing makes a new db_controller
 * and runs the set_default_* methods in a fixed order; they read stored choices (billing and
 * shipping address, calendar delivery date and time, self-pickup location) and write them into the
 * controls. Calendar and list handlers save the picked value through _db or Check_Out and then
 * call the matching set_default_* method again, so the screen shows what was stored rather than
 * what was tapped. Selection handlers set a positive or active flag on the tapped item's id and
 * clear it on the others, then reveal the list grid through test_custom_method.
 */
using FFImageLoading;
using HtmlLabel.Forms.Plugin.Abstractions;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using SharpRaven;
using SharpRaven.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SELLEREL.model;
using SELLEREL.model.api_cls;
using SELLEREL.model.api_cls.delivery_date_time_cls;
using SELLEREL.model.api_cls.delivery_slot_cls;
using SELLEREL.model.ui;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamForms.Controls;
using XamForms.Controls.Enums;

namespace SELLEREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Shipping_details : ContentPage
    {
        /// <summary>
        /// Shared by every method here for reads and writes of saved checkout state; OnAppearing
        /// swaps in a new instance, so later handlers use the controller made at the last
        /// appearance.
        /// </summary>
        db_controller _db = new db_controller();
        List<DeliveryDateTimeDTOSelfCollection> self_delivery_date_lsit;
        public Shipping_details()
        {
            // Must run before anything below, because every named control used later is created by
            // the XAML load.
            InitializeComponent();

            //Footer image assign
            int wishlist_int = Int32.Parse(_db.get_total_wishlist_item_size().ToString());
            // Both badge values are fixed here, so the notification badge always reads "2" and the
            // my-account badge is never assigned by this constructor.
            int notification_pop = 2;
            int my_account_pop = 0;

            // SET COLOUR HOME TAB
            footer.change_tab_button(4, "#004BA0");

            //Home tab

            footer.image_source_home = "Home_dark.png";

            //catalog

            footer.image_source_catalog = "Product.png";

            //wishlist
            if (wishlist_int > 0)
            {
                // The count and the filled icon are set only when the wishlist holds at least one
                // item; with zero the footer keeps whatever wishlist icon it already had.
                footer.wishlist_pop_count = wishlist_int.ToString();
                footer.image_source_wishlist = "wishlist_tab_icon_fill.png";
            }

            //notification_pop
            if (notification_pop > 0)
            {
                // Runs on every construction because notification_pop is the constant 2 above.
                footer.notification_pop_count = notification_pop.ToString();
            }

            //MyAccount
            if (my_account_pop > 0)
            {
                // Skipped as long as my_account_pop stays 0.
                footer.my_account_pop_count = my_account_pop.ToString();
            }


            //code copy for price details amount multiple currency
            amt_total.Text = Check_Out.provide_total_price();
            // The inclusive total, shipping charges, after-discount subtotal and shipping discount
            // labels all start as the same string as amt_total, so they only differ if other code
            // changes them later.
            amt_total_inclusive.Text = amt_total.Text;
            shipping_charges_total_price_lbl.Text= amt_total.Text;
            sub_total_after_discount_price_lbl.Text = amt_total.Text;
            shipping_charges_discount_total_price_lbl.Text = amt_total.Text;

            //Header

            Header.HeightRequest = Set_Screen_specs.GetHeightinPercent(4.11);

            //Title_lbl
            Title_lbl.HeightRequest = Set_Screen_specs.GetHeightinPercent(85);
            // The argument works out to 85 * 0.25 = 21.25, a quarter of the 85 passed for the
            // label's height.
            Title_lbl.FontSize = Set_Screen_specs.GetHeightinPercent(85 * (0.25)); // 25% of label height
            // Width is 0.7 times the value computed for the title height, so the search image
            // scales with the header rather than with screen width.
            search_stack_img.WidthRequest = Set_Screen_specs.GetHeightinPercent(85) * 0.7;

            // The six dropdown grids take their width from the footer total label as it stands
            // during construction, so they all share one width value.
            address_list.WidthRequest = total_inclusive_footer_lbl.Width;

            type_list.WidthRequest = total_inclusive_footer_lbl.Width;

            country_list.WidthRequest = total_inclusive_footer_lbl.Width;

            time_list.WidthRequest = total_inclusive_footer_lbl.Width;

            shipping_method_list.WidthRequest = total_inclusive_footer_lbl.Width;

            self_collection_shop_list.WidthRequest = total_inclusive_footer_lbl.Width;



            //Address
            All_three_method_stack.HeightRequest = Set_Screen_specs.GetHeightinPercent(40); // both address(b/s) and type stack
            // The checkbox image gets the same 6 percent for height and width, so it stays square
            // and as tall as its row.
            same_as_billing_main_stack.HeightRequest = Set_Screen_specs.GetHeightinPercent(6);
            check_box_img_same_as_billing.HeightRequest = Set_Screen_specs.GetHeightinPercent(6);
            check_box_img_same_as_billing.WidthRequest = Set_Screen_specs.GetHeightinPercent(6);
            // The three billing summary lines share one font size, 7 percent through
            // GetHeightinPercent.
            b_full_name1.FontSize = Set_Screen_specs.GetHeightinPercent(7);
            b_address1.FontSize = Set_Screen_specs.GetHeightinPercent(7);
            b_phone1.FontSize = Set_Screen_specs.GetHeightinPercent(7);

            saved_address_stack.HeightRequest = Set_Screen_specs.GetHeightinPercent(6);
            check_box_img_saved_addrs.HeightRequest = Set_Screen_specs.GetHeightinPercent(6);
            check_box_img_saved_addrs.WidthRequest = Set_Screen_specs.GetHeightinPercent(6);
            address_lbl.FontSize = Set_Screen_specs.GetHeightinPercent(7);
            // The saved shipping address block is given 24 percent, larger than the 6 percent rows
            // around it, to leave room for name, address and phone lines.
            shipping_details_stack.HeightRequest = Set_Screen_specs.GetHeightinPercent(24);
            s_full_name1.FontSize = Set_Screen_specs.GetHeightinPercent(7);
            s_address1.FontSize = Set_Screen_specs.GetHeightinPercent(7);
            s_phone1.FontSize = Set_Screen_specs.GetHeightinPercent(7);

            // The row is 5.15 percent while its checkbox is 5 percent, leaving a small margin
            // around the image.
            new_address_stack.HeightRequest = Set_Screen_specs.GetHeightinPercent(5.15);
            check_box_img_new_addrs.HeightRequest = Set_Screen_specs.GetHeightinPercent(5);
            check_box_img_new_addrs.WidthRequest = Set_Screen_specs.GetHeightinPercent(5);



            //For billing and shipping


            new_shipping_addrs_1.HeightRequest = Set_Screen_specs.GetHeightinPercent(85);

            b1_type_lbl.FontSize = Set_Screen_specs.GetHeightinPercent(6);
            b1_fname.FontSize = Set_Screen_specs.GetHeightinPercent(6);

            // Field height is twice the font size; for example a computed font of 12 gives fields
            // 24 tall. All billing entry fields below copy b1_fname's font and height, so changing
            // these two lines resizes the whole form.
            b1_fname.HeightRequest = b1_fname.FontSize * 2;
            b1_lname.FontSize = b1_fname.FontSize;
            b1_lname.HeightRequest = b1_fname.HeightRequest;

            b1_addr_line1.FontSize = b1_fname.FontSize;
            b1_addr_line1.HeightRequest = b1_fname.HeightRequest;
            b1_addr_line2.FontSize = b1_fname.FontSize;
            b1_addr_line2.HeightRequest = b1_fname.HeightRequest;

            b1_state.FontSize = b1_fname.FontSize;
            b1_state.HeightRequest = b1_fname.HeightRequest;
            b1_city.FontSize = b1_fname.FontSize;
            b1_city.HeightRequest = b1_fname.HeightRequest;

            b1_Countrylbl.FontSize = b1_fname.FontSize;
            b1_Countrylbl.HeightRequest = b1_fname.HeightRequest;
            b1_postal_code.FontSize = b1_fname.FontSize;
            b1_postal_code.HeightRequest = b1_fname.HeightRequest;

            cty_code.FontSize = b1_fname.FontSize;
            cty_code.HeightRequest = b1_fname.HeightRequest;
            b1_contact_no.FontSize = b1_fname.FontSize;
            b1_contact_no.HeightRequest = b1_fname.HeightRequest;

            //Delivery Date and time
            delevry_date_time_stack.HeightRequest = Set_Screen_specs.GetHeightinPercent(21);

            // The date label and the delivery date picker get the same 6 percent font.
            date_lbl.FontSize = Set_Screen_specs.GetHeightinPercent(6);
            date_picker_delivery.FontSize = Set_Screen_specs.GetHeightinPercent(6);

            // Same two-times rule as the billing fields: picker height is double its font size.
            date_picker_delivery.HeightRequest = date_picker_delivery.FontSize * 2;

            //Remove for now
            TimeGrid.HeightRequest = 0;


            //Shipping method
            shipping_method_stack.HeightRequest = Set_Screen_specs.GetHeightinPercent(12);

            shipping_method_lbl.FontSize = date_lbl.FontSize;
            // Copies time_picker_delivery's HeightRequest, which this constructor never assigns,
            // so the value comes from the XAML or the control's default.
            shipping_method_lbl.HeightRequest = time_picker_delivery.HeightRequest;


            // The condition text under the shipping method uses a smaller 5 percent font than the
            // 6 percent method label.
            shipping_method_condition_lbl.FontSize= Set_Screen_specs.GetHeightinPercent(5);


            //  Self pick-up collection
            self_collection_stack.HeightRequest = Set_Screen_specs.GetHeightinPercent(75);

            sel_coll_date_lbl.FontSize = Set_Screen_specs.GetHeightinPercent(6);

            self_coll_date_picker.FontSize = date_lbl.FontSize;
            // Takes its height from time_picker_delivery as well, so the pickup date picker
            // matches the shipping method label's height.
            self_coll_date_picker.HeightRequest = time_picker_delivery.HeightRequest;

            self_coll_shop_lbl.FontSize = Set_Screen_specs.GetHeightinPercent(5);
            self_coll_shop_lbl2.FontSize = Set_Screen_specs.GetHeightinPercent(5);


            self_coll_address_lbl.FontSize = Set_Screen_specs.GetHeightinPercent(6);
            self_coll_phone_lbl.FontSize = Set_Screen_specs.GetHeightinPercent(6);

            self_coll_pick_up_time_and_day_lbl.FontSize = Set_Screen_specs.GetHeightinPercent(6);


            //Delivery instruction
            delivery_instruction_main_stack.HeightRequest = Set_Screen_specs.GetHeightinPercent(18);

            // The entry takes 67 percent of the value computed for its 18 percent container,
            // leaving the rest for the heading.
            delivery_instruction_entry.HeightRequest = Set_Screen_specs.GetHeightinPercent(18) * (0.67);
            delivery_instruction_entry.FontSize = Set_Screen_specs.GetHeightinPercent(6);

            //Billing-details

            //amt_total
            amt_total.FontSize = Set_Screen_specs.GetHeightinPercent(9);

            // The rewards row, the after-discount row and the two charge rows each get 5 or 6
            // percent height with a 7 percent price font.
            if_rewards_applied_stack.HeightRequest = Set_Screen_specs.GetHeightinPercent(6);

            after_discount_stack.HeightRequest = Set_Screen_specs.GetHeightinPercent(5);


            sub_total_after_discount_price_lbl.FontSize = Set_Screen_specs.GetHeightinPercent(7);

            //All charges

            Shipping_charges_main_stack_price.HeightRequest = Set_Screen_specs.GetHeightinPercent(5);

            shipping_charges_total_price_lbl.FontSize = Set_Screen_specs.GetHeightinPercent(7);



            Shipping_charges_discount_main_stack_price.HeightRequest = Set_Screen_specs.GetHeightinPercent(5);
            shipping_charges_discount_total_price_lbl.FontSize = Set_Screen_specs.GetHeightinPercent(7);

            //Total inclusive of all charges and Tax
            total_inclusive_footer_lbl.FontAttributes = FontAttributes.Bold;
            // The footer total caption and the amount beside it both use the 9 percent font,
            // matching amt_total at the top.
            total_inclusive_footer_lbl.FontSize = Set_Screen_specs.GetHeightinPercent(9);

            amt_total_inclusive.FontSize = Set_Screen_specs.GetHeightinPercent(9);

        }

        /// <summary>
        /// Runs each time the page is shown, so everything filled from storage is reloaded after a
        /// popup or another page returns here.
        /// </summary>
        protected override void OnAppearing()
        {
            // A fresh controller replaces the one from the constructor before any set_default_*
            // method reads from it.
            _db = new db_controller();
            base.OnAppearing();
            // check_connection is async void with no await inside, so it finishes before the next
            // line runs.
            check_connection();
            // Records this page's name in current_status.
            current_status = "Shipping_details";
            // The greeting is built from the positive billing address; with none stored, all three
            // labels read just "HI ".
            customer_billing_address postive_billing =  _db.get_customer_billing_address_positive();

            if (postive_billing != null)
            {
                greeting_address_1.Text = "HI " + postive_billing.first_name + " " + postive_billing.last_name;
                greeting_address_2.Text = "HI " + postive_billing.first_name + " " + postive_billing.last_name;
                greeting_address_3.Text = "HI " + postive_billing.first_name + " " + postive_billing.last_name;
            }
            else 
            {
                greeting_address_1.Text = "HI ";
                greeting_address_2.Text = "HI ";
                greeting_address_3.Text = "HI ";
            }

            // Order of the defaults: delivery date and time, shipping address display, pickup
            // location, shipping method, then billing before shipping. Both address methods hide
            // address_list, so billing sets up ListView1 first and shipping then sets up ListView
            // and the country list.
            set_default_delivery_date();
            set_default_delivery_show_address();

            set_default_pick_up_date_address();

            set_default_delivery_shipping_method();

            set_default_billing_address();
            set_default_shipping();
        }

        //will set the shwoing of address for default that is positive active address
        public void set_default_delivery_show_address()
        {
            // Shows the saved positive shipping address when one exists and otherwise switches to
            // the new-address stack; only one of the two stacks is visible afterwards.
            customer_shipping_address positive_shipping = _db.get_customer_shipping_address_positive();
            if (positive_shipping != null)
            {
                saved_address_stack.IsVisible = true;
                new_address_stack.IsVisible = false;
                s_full_name1.Text = "" + positive_shipping.first_name + " " + positive_shipping.last_name;

                // When address_line2 is null or empty it is left out, giving "line1, city, state,
                // postal code, country"; otherwise it is placed right after line1.
                if (string.IsNullOrEmpty(positive_shipping.address_line2))
                {
                    s_address1.Text = "" + positive_shipping.address_line1 + ", " + positive_shipping.city + ", "+ positive_shipping.state + ", "+ positive_shipping.postal_code + ", "+positive_shipping.country;
                }
                else 
                {
                    s_address1.Text = "" + positive_shipping.address_line1 + ", " + positive_shipping.address_line2 +", "+ positive_shipping.city + ", " + positive_shipping.state + ", " + positive_shipping.postal_code + ", " + positive_shipping.country;
                }

                
                // Phone shows the country code, one space, then the contact number.
                s_phone1.Text = "" + positive_shipping.country_code + " " + positive_shipping.contact_no;
            }
            else
            {
                saved_address_stack.IsVisible = false;
                new_address_stack.IsVisible = true;
          
            }
            

        }
        public void set_default_pick_up_date_address()
        {
            //Bydefault website address fills up..
            self_delivery_object default_value = _db.get_website_self_pickup_loc_positive();
            // With no positive pickup location the labels ask the user to choose a shop and the
            // phone and address are blanked; otherwise the stored name, phone and location are
            // shown.
            if (default_value == null)
            {
                self_coll_shop_lbl.Text = "Please select from available shops";
                // The second label is set to a single space rather than an empty string.
                self_coll_shop_lbl2.Text = " ";
                //in case if no previuos selction for addr provide blank 
                    self_coll_phone_lbl.Text ="";
                    self_coll_address_lbl.Text  = "";
            }
            else
            {
                self_coll_shop_lbl.Text = "Click here to select a different collection point";
                self_coll_shop_lbl2.Text = default_value.name;
                self_coll_phone_lbl.Text = default_value.phone_number;
                self_coll_address_lbl.Text = default_value.location;
            }
        }

        public void set_default_delivery_shipping_method() 
        {
            // The flag from check_if_only_self_collection_Category picks one of three layouts: 1
            // and 0 both lock the shipping method stack and show self collection, and any other
            // value unlocks shipping method selection and hides the collection stacks.
            List<Product> cart_list = Check_Out.products_for_order;
            int only_selfcoll_flage = Check_Out.check_if_only_self_collection_Category(cart_list);

            if (only_selfcoll_flage == 1)
            {
                // Only the flag value 1 shows the condition text and the extra collection details;
                // value 0 clears the condition text and hides those details.
                shipping_method_condition_lbl.Text = ""+Shipping_Constants.only_self_collection_please_collect+"";

                shipping_method_lbl.Text = "" + Shipping_Constants.only_self_collection+ ""; // so in case some category has noly shipping and some category has only self-pickup

                shipping_method_stack.IsEnabled = false;
                self_collection_stack.IsVisible = true;
                delivery_instruction_main_stack.IsVisible = true;

                self_collection_more_detail.IsVisible= true;
            }
            else if (only_selfcoll_flage == 0) 
            {
                shipping_method_condition_lbl.Text = "";

                shipping_method_lbl.Text = "" + Shipping_Constants.only_self_collection + ""; // so in case some category has noly shipping and some category has only self-pickup


                shipping_method_stack.IsEnabled = false;
                self_collection_stack.IsVisible = true;
                delivery_instruction_main_stack.IsVisible = true;

                self_collection_more_detail.IsVisible = false;
            }
            else
            {
                // This branch leaves shipping_method_lbl and the condition text as they were.
                shipping_method_stack.IsEnabled = true;
                self_collection_stack.IsVisible = false;
                delivery_instruction_main_stack.IsVisible = false; // by default self_collection_stack is not visible as simple delivery option is pickedup first bydefault
            }
        }


        //set default billing address
        public void  set_default_billing_address() 
        {
            // Only null is tested: a non-null list, even an empty one, sets the dropdown icon and
            // runs invisble_and_defautl_billing, which then binds nothing when the list is empty.
            List<model.api_cls.address_details_cls.Datum> previous_shipping_billing_addres_list=  Check_Out.provide_added_shipping_billing_list();

            if (previous_shipping_billing_addres_list != null)
            {
                check_box_img_same_as_billing.Source = "dropdown_arrow_1.png";
                invisble_and_defautl_billing();
                

            }
            else
            {
                check_box_img_same_as_billing.Source = "Dashboard.png";
            }          
        }


        //set default Shipping address
        public void set_default_shipping()
        {
            // Same null-only test as the billing version, so an empty list still takes the first
            // branch and reaches invisble_and_defautl_shipping.
            List<model.api_cls.address_details_cls.Datum> previous_shipping_billing_addres_list = Check_Out.provide_added_shipping_billing_list();

            if (previous_shipping_billing_addres_list != null)
            {
                check_box_img_saved_addrs.Source = "dropdown_arrow_1.png";
                invisble_and_defautl_shipping();
                Console.WriteLine("if_case");
               
            }
            else
            {
                check_box_img_saved_addrs.Source = "Dashboard.png";
            }
        }


        //This will invisible Datatemplate
        public void invisble_and_defautl_shipping() 
        {
            // Collapses nw_shipping_address2 and hides both address_list and type_list, then binds
            // the saved addresses to ListView and always finishes with the country list. Count is
            // read directly, so the list from provide_added_shipping_billing_list must not be null
            // here.
            List<model.api_cls.address_details_cls.Datum> added_value_s = Check_Out.provide_added_shipping_billing_list();

            nw_shipping_address2.HeightRequest = 0;

            Action<Grid, ListView, Grid> popup_redering_completed_ss = test_custom_method;

            address_list.HeightRequest=0;
            address_list.IsVisible=false;

            type_list.HeightRequest = 0;
            type_list.IsVisible = false;

            if (added_value_s.Count > 0)
            {
                // second and second_grid are just other names for ListView and address_list; the
                // settings below go to the same controls.
                ListView second = ListView;       
                Grid second_grid = address_list;
                Console.WriteLine("if_case inside count>0 of s" +added_value_s.Count);
                second.IsEnabled = true;

                ListView.ItemsSource = added_value_s;
                ///this if all element is in a single showing space
                second.HeightRequest = added_value_s.Count * 100;
            }

            invisble_and_defautl_shipping_country();
        }

        //This will invisible Datatemplate
        public void invisble_and_defautl_shipping_country()
        {
            // Hides country_list and, when countries exist, binds them to ListView2 at a fixed 300
            // height, whatever the count.
            List<model.api_cls.country_details_cls.Datum> added_value_s = Check_Out.provide_added_cpuntry_list();


            Action<Grid, ListView, Grid> popup_redering_completed_ss = test_custom_method;

            country_list.HeightRequest = 0;
            country_list.IsVisible = false;

            if (added_value_s.Count > 0)
            {
                
                ListView second = ListView2;
                Grid second_grid = country_list;
                Console.WriteLine("if_case inside count>0 of country" + added_value_s.Count);

                second.IsEnabled = true;

                ListView2.ItemsSource = added_value_s;
                //this if only 3 is showing space and vertical swipe otherwise;
                second.HeightRequest = 300;
            }
        }

        //This will invisible Datatemplate
        public void invisble_and_defautl_billing()
        {
            // Hides nw_shipping_address1 and address_list, but not type_list, then binds the saved
            // addresses to ListView1 at a fixed 300 height. A null list would throw at Count, so
            // callers must pass through with a non-null list stored.
            List<model.api_cls.address_details_cls.Datum> added_value = Check_Out.provide_added_shipping_billing_list();

            nw_shipping_address1.IsVisible = false;
            Action<Grid, ListView, Grid> popup_redering_completed_s = test_custom_method;
            address_list.HeightRequest = 0;
            address_list.IsVisible = false;

      
            if (added_value.Count > 0)
            {
                ListView f = ListView1;
                Grid f_g = type_list;
                Console.WriteLine("if_case inside count>0 o b" + added_value.Count);
                f.IsEnabled = true;
                ListView1.ItemsSource = added_value;
                //this if only 3 is showing space and vertical swipe otherwise;
                f.HeightRequest = 300;
                

            }

        }

        //shipping method true or false
        public void   shipping_method_true_false(int check) 
        {
            // Only the value 1 changes anything; any other value leaves the page untouched. With 1
            // the label switches to the single shipping method text, self collection is hidden and
            // the shipping details block is shown.
            if (check == 1)
            {
                shipping_method_lbl.Text = "" + Shipping_Constants.single_shipping_method + "";
                shipping_method_condition_lbl.IsVisible= false;
                self_collection_stack.IsVisible = false;
                shipping_details_stack.IsVisible = true;
                // The extra collection details are hidden unless the cart check returns 0, so with
                // flag 0 they keep their current visibility.
                if (Check_Out.check_if_only_self_collection_Category(Check_Out.products_for_order) != 0)
                {
                    self_collection_more_detail.IsVisible = false;
                }

                 
            }
        }

        //shipping date true or false
        public void self_coll_date_and_time_true_false(int check, string date)
        {
            // Only the value 1 updates the label; the date string is shown exactly as passed.
            if (check == 1)
            {
                //pickup time
                self_coll_pick_up_time_and_day_lbl.Text = "" + date;
            }
        }

        public async void check_connection()
        {
            // The indicator is disabled and hidden both before and after NetworkAccess is read, so
            // it ends hidden whatever the network state is.
            check_connect_signal_r.IsEnabled = false;
            check_connect_signal_r.IsVisible = false;
            // The network state is read into current, and the disable and hide steps below repeat
            // the ones above whatever that state is.
            var current = Connectivity.NetworkAccess;

                Console.WriteLine("PLEASE_CHECK_CONNECTION");
                check_connect_signal_r.IsEnabled = false;
                check_connect_signal_r.IsVisible = false;
        }

        public void address_tapped(object sender, EventArgs e)
        {
        }



        public void billing_type_tapped(object sender, EventArgs e)
        {
            // Re-running the billing setup rebinds ListView1 from the current saved list and hides
            // address_list again.
            invisble_and_defautl_billing();
        }


        /// <summary>
        /// Switches to the new-address view and shows both new address forms, then reloads billing
        /// before shipping; shipping runs last, so its list and country settings are the ones left
        /// in place.
        /// </summary>
        public void another_shipping_address_tapped(object sender, EventArgs e)
        {
            saved_address_stack.IsVisible = false;
            new_address_stack.IsVisible = true;
            nw_shipping_address1.IsVisible = true;
            nw_shipping_address2.IsVisible = true;

            invisble_and_defautl_billing();
            invisble_and_defautl_shipping();
        }

        /// <summary>
        /// Reverses the toggle above, hiding the new-address stack and showing the saved one; the
        /// address forms keep their current visibility.
        /// </summary>
        public void new_shipping_address_checked(object sender, EventArgs e)
        {
            new_address_stack.IsVisible = false;
            saved_address_stack.IsVisible = true;
        }


        /// <summary>
        /// Opens the address popup with the "ADDRESS" argument and no animation; being async void,
        /// callers cannot await or catch its result.
        /// </summary>
        public async void change_of_address()
        {
            await Navigation.PushPopupAsync(new country_province_type_popup("ADDRESS"), false);
        }


        //This method is called when the Date is stet for Scrollin-picker
        public async void change_of_delivery_date()
        {
        }

        //This method is called when the Date is stet for Calander
        public void change_of_delivery_date_Calander_picker(object sender, XamForms.Controls.DateTimeEventArgs e)
        {
            // Handles a date chosen on the delivery calendar; the chosen day is checked against
            // the available delivery dates before anything is saved.
            Console.WriteLine("CALANDER_PICKER_WORKING");
            Console.WriteLine(e.DateTime);
                       
            // Entries are matched on year, month and day only, so the time of day is ignored.
            // Every matching entry is saved in list order, so with duplicate days the last one
            // saved is the one kept; with no match nothing is saved.
            List<DeliveryDateTimeDTOSelfCollection> holder_list = Check_Out.findavailable_dates_for_delivery_s(Check_Out.provide_delivery_data_options());

            for(int i=0;i<holder_list.Count;i++)
            {
                if(holder_list[i].DeliveryDate1.Year== e.DateTime.Date.Year && holder_list[i].DeliveryDate1.Month== e.DateTime.Date.Month && holder_list[i].DeliveryDate1.Day== e.DateTime.Date.Day)
                {
                    _db.set_calander_delivery_date_(holder_list[i]);
                }

            }
           
            // The picker is refreshed from storage, so an unavailable day is replaced by the
            // previously stored date.
            set_default_delivery_date();
      
        }

        //This method is called when the Date is stet for Calander
        public void change_of_delivery_time_Calander_picker(object sender, XamForms.Controls.DateTimeEventArgs e)
        {
            // Handles a time chosen on the delivery calendar, matched against the open times
            // returned by available_delivery_date_time.
            Console.WriteLine("CALANDER_PICKER_WORKING");
            Console.WriteLine(e.DateTime);

            List<available_delivery_date_time> holder_list = Check_Out.available_delivery_date_time();
          
                for (int j = 0; j < holder_list.Count; j++)
                {

                    // Formatted in 24-hour form, for example 2:30 PM becomes "14:30"; the text is
                    // rebuilt on each pass though it does not change between passes.
                    String string_DateTime_Formatted = "" + e.DateTime.ToString("HH:mm");
                    //check with the time portion of open time portion as period and close period is not returned from the service
                    Console.WriteLine("MATCHING_TS_12" + string_DateTime_Formatted);
                    Console.WriteLine("MATCHING_TS_13" + holder_list[j].open_time);

                    // The match is an exact string compare, so an open_time of "9:00" would not
                    // match "09:00". Every matching slot is saved, in list order.
                    if (holder_list[j].open_time == string_DateTime_Formatted)
                    {
                        _db.set_calander_delivery_time(holder_list[j]);
                    }

                }
          

            // set_default_delivery_date reloads both the stored date and the stored time, so the
            // time picker also shows the saved value.
            set_default_delivery_date();

        }

        //This method is called when the Date is stet for Scrollin-picker
        public async void change_of_pick_up_date()
        {
        }

        //This method is called when the Date is stet for Calander
        public void change_of_pickup_Calander_picker(object sender, XamForms.Controls.DateTimeEventArgs e)
        {
            // Same day-matching as the delivery calendar, but against the self-pickup date
            // options, saved through SET_CALENDER_PICKUP_DATE.
            Console.WriteLine("CALANDER_PICKER_WORKING");
            Console.WriteLine(e.DateTime);

            List<DeliveryDateTimeDTOSelfCollection> holder_list = Check_Out.findavailable_dates_for_delivery_s(Check_Out.provide_self_pickup_date_options());

            for (int i = 0; i < holder_list.Count; i++)
            {
                if (holder_list[i].DeliveryDate1.Year == e.DateTime.Date.Year && holder_list[i].DeliveryDate1.Month == e.DateTime.Date.Month && holder_list[i].DeliveryDate1.Day == e.DateTime.Date.Day)
                {
                    _db.SET_CALENDER_PICKUP_DATE(holder_list[i]);
                }

            }
            // The refresh rewrites the shop name, phone and location labels; it does not touch the
            // pickup date shown elsewhere.
            set_default_pick_up_date_address();
        }

        public async void change_of_shipping_method()
        {
            // Opens the shipping method popup without animation and without waiting for the user's
            // choice.
            await Navigation.PushPopupAsync(new shipping_method_type_popup(), false);
        }


        //New condition where button pressed is card
        public async void shipping_method_card()
        {
            // Opens the card payment options popup from the shipping step, also without animation.
            await Navigation.PushPopupAsync(new Payment_Options_appear_on_card_select_from_shipping_class(), false);
        }



        public async void redirect_self_coll_shop()
        {
            // Collapses and hides both shop lists first, so they only reappear if locations are
            // found below.
            nw_shipping_address2.HeightRequest = 0;
            shipping_method_list.HeightRequest = 0;
            shipping_method_list.IsVisible = false;


            self_collection_shop_list.HeightRequest = 0;
            self_collection_shop_list.IsVisible = false;

            ListView_self_coll_shop.HeightRequest = 0;
            ListView_self_coll_shop.IsVisible = false;

            //Create a async action delegate

            Action<Grid, ListView, Grid> popup_redering_completed = test_custom_method;

            // A null result takes the else branch, which builds one location from the stored
            // website value; a non-null but empty result leaves the lists hidden.
            var values = _db.get_website_self_pickup_loc();

            if (values != null)
            {
                if (values.Count > 0)
                {

                    Console.WriteLine("===9==========" + values.Count);
                    ListView_self_coll_shop.ItemsSource = values;
                    // Each row is given 81 units and the outer grid 60 more for its heading; for
                    // example 2 shops give a 162 list inside a 222 grid, before the grid height is
                    // replaced below.
                    ListView_self_coll_shop.HeightRequest = values.Count * 81;
                    self_collection_shop_list.HeightRequest = (values.Count * 81) + 60;

                    //If variable is self_collection_shop then make the condition less <=  by 3 -- make it open automatically =<3
                    if (values.Count <= 3 && flag_delivery_address == "self_pickup")
                    {
                        self_collection_shop_list.HeightRequest = 300;
                        uper_space_self_collection_shop_heading.IsVisible = false;
                        self_collection_shop_list.IsVisible = true;
                    }
                    else
                    {
                        self_collection_shop_list.HeightRequest = 300;
                        uper_space_self_collection_shop_heading.IsVisible = false;
                        self_collection_shop_list.IsVisible = true;
                    }

                    // test_custom_method makes the grid visible; it is passed twice as both the
                    // outer and inner grid.
                    popup_redering_completed(self_collection_shop_list, ListView_self_coll_shop, self_collection_shop_list);
                }
            }

            else
            {
                // Seeds the pickup table from the first stored website location: other saved
                // points except id 0 are deleted and this one is saved, then the list is read
                // back. The value list must have at least one entry, or indexing [0] throws.
                var values_after = _db.get_website_self_pickup_loc_value();
                //Create delivery object for selfpick 
                self_delivery_object deliver_self = new self_delivery_object();
                deliver_self.id_of_self = values_after[0].delivery_location;
                deliver_self.phone_number = values_after[0].phone;
                deliver_self.time = "";
                deliver_self.date = "";
                deliver_self.location = "";
                deliver_self.name = values_after[0].store_name;
                _db.delete_all_selfdelivery_point_excluding_id_0();
                _db.save_website_self_pickup_loc_object_table(deliver_self);

                var values_after_1 = _db.get_website_self_pickup_loc();
                 
                Console.WriteLine("===9==========" + values_after_1.Count);
                ListView_self_coll_shop.ItemsSource = values_after_1;
                ListView_self_coll_shop.HeightRequest = values_after_1.Count * 81;
                self_collection_shop_list.HeightRequest = (values_after_1.Count * 81) + 60;

                //If variable is self_collection_shop then make the condition less <=  by 3 -- make it open automatically =<3
                if (values_after_1.Count <= 3 && flag_delivery_address == "self_pickup")
                {
                    self_collection_shop_list.HeightRequest = 300;
                    uper_space_self_collection_shop_heading.IsVisible = false;
                    self_collection_shop_list.IsVisible = true;
                }
                else
                {
                    self_collection_shop_list.HeightRequest = 300;
                    uper_space_self_collection_shop_heading.IsVisible = false;
                    self_collection_shop_list.IsVisible = true;
                }

                popup_redering_completed(self_collection_shop_list, ListView_self_coll_shop, self_collection_shop_list);

            }
           

           
        }


        /// <summary>
        /// Marks the tapped shop as the chosen pickup point and saves it, then refreshes the shop
        /// labels. The tapped item must be a self_delivery_object with a numeric id_of_self, since
        /// the id is parsed with Int32.Parse.
        /// </summary>
        public async void self_coll_pop_up_change(object sender, ItemTappedEventArgs e)
        {
            //Create a async action delegate

            Action<Grid, ListView, Grid> popup_redering_completed = test_custom_method;

            // populating_g_type is reset here so that a later change_of_billing call resizes
            // neither address list until another step sets it again.
            populating_g_type = "SINGLE_POPUP_RESET";//RESET

            var i = e.Item as self_delivery_object;

            var value_al_self_coll = _db.get_website_self_pickup_loc();

            if (value_al_self_coll != null) 
            {
                if (value_al_self_coll.Count > 0)
                {
                    int i_int = Int32.Parse(i.id_of_self);
                    

                    // Ids are compared as integers, so "07" and "7" count as the same shop; that
                    // item gets "positive" and every other one "negative".
                    foreach (self_delivery_object u in value_al_self_coll)
                    {

                        if (Int32.Parse(u.id_of_self) == i_int)
                        {
                            u.flag_position = "positive";
                        }
                        else
                        {
                            u.flag_position = "negative";
                        }
                    }

                    // Both the grid and its list get 81 per row; for example 4 shops give 324.
                    self_collection_shop_list.HeightRequest = value_al_self_coll.Count * 81;
                    ListView_self_coll_shop.HeightRequest = value_al_self_coll.Count * 81;

                    popup_redering_completed(self_collection_shop_list, ListView_self_coll_shop, self_collection_shop_list);
                }

                // The tapped item is saved only after a 200 ms pause, after the flags are set and
                // the list is shown.
                await Task.Delay(200);
                _db.save_website_self_pickup_loc_object_table(i);
            }

            else 
            {
                // Used when the pickup table returns null: the table is seeded from the first
                // stored website location, as in redirect_self_coll_shop, before the flags are
                // applied.
                var value_al_self_coll_value = _db.get_website_self_pickup_loc_value();

                if (value_al_self_coll_value != null) {

                    self_delivery_object deliver_self = new self_delivery_object();
                    deliver_self.id_of_self = value_al_self_coll_value[0].delivery_location;
                    deliver_self.phone_number = value_al_self_coll_value[0].phone;
                    deliver_self.time = "";
                    deliver_self.date = "";
                    deliver_self.location = "";
                    deliver_self.name = value_al_self_coll_value[0].store_name;
                    _db.delete_all_selfdelivery_point_excluding_id_0();
                    _db.save_website_self_pickup_loc_object_table(deliver_self);
                    int i_int_con = Int32.Parse(i.id_of_self);


                    var value_al_self_coll_after = _db.get_website_self_pickup_loc();

                    foreach (self_delivery_object u in value_al_self_coll_after)
                    {

                        if (Int32.Parse(u.id_of_self) == i_int_con)
                        {
                            u.flag_position = "positive";
                        }
                        else
                        {
                            u.flag_position = "negative";
                        }


                    }
                    self_collection_shop_list.HeightRequest = value_al_self_coll_after.Count * 81;
                    ListView_self_coll_shop.HeightRequest = value_al_self_coll_after.Count * 81;

                    popup_redering_completed(self_collection_shop_list, ListView_self_coll_shop, self_collection_shop_list);

                    await Task.Delay(200);
                    _db.save_website_self_pickup_loc_object_table(i);
                   
                }
            }

            // Runs on both paths, so the shop labels show whatever pickup point is now stored as
            // positive.
            set_default_pick_up_date_address();
        }









        //Change of billing
        public async void change_of_billing(object sender, ItemTappedEventArgs e)
        {

            
            //Create a async action delegate
            Action<Grid,ListView,Grid> popup_redering_completed_h = test_custom_method;
            // b_type_info_test is invoked with the tapped address id after the list is redrawn.
            Action<int> call_back_if_need = b_type_info_test;

            var i = e.Item as model.api_cls.address_details_cls.Datum;
            
            List<model.api_cls.address_details_cls.Datum> holder;
            List<model.api_cls.address_details_cls.Datum> value_check = Check_Out.provide_added_shipping_billing_list();

            // A null list would throw at Count; an empty one skips everything, including the
            // callback.
            if (value_check.Count > 0)
            {

                holder = value_check;
                // The tapped deliveryId is parsed once and compared as an integer with each
                // address; the match gets active true and the others false.
                int s = Int32.Parse(i.deliveryId);
                
                foreach (model.api_cls.address_details_cls.Datum r in holder)
                {

                    if (Int32.Parse(r.deliveryId) == s)
                    {
                        r.deliveryAddress.active = true;
                    }
                    else
                    {
                        r.deliveryAddress.active = false;
                    }
                }

                // address_list always gets 120 per address. populating_g_type then picks the inner
                // list: "BILLING" sizes ListView at 100 per row, "SHIPPING" sizes ListView1 at 60
                // per row, and any other value sizes neither. For 3 addresses that is 360, with
                // 300 or 180 for the list.
                address_list.HeightRequest = value_check.Count * 120;

                if (populating_g_type == "BILLING")
                {
                    ListView.HeightRequest = value_check.Count * 100;
                    popup_redering_completed_h(address_list,ListView, address_list);
                }
                else if (populating_g_type == "SHIPPING") 
                {
                    ListView1.HeightRequest = value_check.Count * 60;
                    popup_redering_completed_h(type_list,ListView1, type_list);
                }

                await Task.Delay(200);
                // Runs for every non-empty list, whatever populating_g_type held.
                call_back_if_need.Invoke(s);
            }
        }


        // CHnage of country 

        public async void change_of_country(object sender, ItemTappedEventArgs e)
        {
            Action<Grid, ListView, Grid> popup_redering_completed_h = test_custom_method;
            Action<int> call_back_if_need_c = b_country_info_test;
            Console.WriteLine("home_page--COUNTRY_chANGE_IS_CALLED");
            // Resets populating_g_type just as the pickup handler does, before the tapped country
            // is read.
            populating_g_type = "SINGLE_POPUP_RESET";//RESET


            var i = e.Item as model.api_cls.country_details_cls.Datum;
           

            List<model.api_cls.country_details_cls.Datum> holder;
            List<model.api_cls.country_details_cls.Datum> value_check = Check_Out.provide_added_cpuntry_list();

            if (value_check.Count > 0)
            {
                holder = value_check;
                // The country id must be numeric; after a 200 ms pause it is passed to
                // b_country_info_test. Nothing on this page is resized for a country tap.
                int s = Int32.Parse(i.countryId);
                await Task.Delay(200);
                call_back_if_need_c.Invoke(s);
            }
        }


        ///CODE FOR MODIFIED COLOR HAdlNG
        public void test_custom_method(Grid g,ListView gridView,Grid r) 
        {
            // Makes the two grids visible and logs the list's selected item; the list itself is
            // only read, never changed.
            Console.WriteLine("NEW_SHIPPING_COUNTRY");

            g.IsVisible = true;
            r.IsVisible= true;
            var index = gridView.SelectedItem;
            Console.WriteLine(index);


        }

        protected override bool OnBackButtonPressed()
        {
            // Puts Addto_Bag at the bottom of the stack before popping this page. Returning true
            // marks the back press as handled.
            Navigation.InsertPageBefore(new Addto_Bag(), Navigation.NavigationStack[0]);
           
            // The pop task is discarded, so true is returned before the pop has finished.
            _ = Navigation.PopAsync();
            return true;

        }




        //button_click method
        public async void popup_closing()
        {


            // Pops twice: first through App.Current.MainPage's navigation, then through this
            // page's, with Check_out inserted before NavigationStack[0] in between so it becomes
            // the bottom page.
            await App.Current.MainPage.Navigation.PopAsync();

            Navigation.InsertPageBefore(new Check_out(), Navigation.NavigationStack[0]);

            await Navigation.PopAsync();

        }


        public async void home()
        {

            // Returns to the root of this page's navigation stack.
            await Navigation.PopToRootAsync();
         
        }


        //FExted all saved address
        public void edit_saved_address(object sender, EventArgs e)
        {
            // Shows the new-address stack and reloads both address lists, but unlike
            // another_shipping_address_tapped it neither hides the saved address nor shows the
            // address forms.
            new_address_stack.IsVisible = true;

            invisble_and_defautl_billing();
            invisble_and_defautl_shipping();
        }



        public void set_default_delivery_date()
        {

            //Try cathc for error when -1 for default option selected but no option is given and the cointinue buttion is pressed---
            try
            {
                // Shows the stored calendar delivery date when present; otherwise falls back to
                // the first available delivery date.
                DeliveryDateTimeDTOSelfCollection def_option = _db.get_calander_delivery_date_();

                if (def_option != null)
                {
                    String date = def_option.deliveryDate;
                    // The stored string is read as day/month/year split on '/'. Anything without
                    // three numeric parts throws, the catch below logs it, and the picker keeps
                    // its earlier date.
                    string[] date_splitted = date.Split('/');


                    int dd = Int32.Parse(date_splitted[0]);
                    int mo = Int32.Parse(date_splitted[1]);
                    int yy = Int32.Parse(date_splitted[2]);

                    DateTime def_date_deli = new DateTime(yy, mo, dd);

                    date_picker_delivery.Date = def_date_deli;

                    Console.WriteLine(" available_date_for_delivery_objec != null" + def_option);

                    // The stored time is fetched once for the check and again for the value; with
                    // none stored the time picker is left as it is.
                    if (_db.get_calander_delivery_time() != null)
                    {
                        Console.WriteLine("YESSS");
                        time_picker_delivery.Time = _db.get_calander_delivery_time().FormatTimeSpan_2();
                    }
                    else
                    {
                        Console.WriteLine("NOOOO");
                    }

                }
                else
                {
                    Console.WriteLine("LIST_EMPETY");
                    //first retain in the method and show the default and after taht add to delivery request
                    List<DeliveryDateTimeDTOSelfCollection> values_new_again = Check_Out.findavailable_dates_for_delivery_s(Check_Out.provide_delivery_data_options());

                    // The first available date is used for both arguments, so at least one
                    // delivery option must exist; an empty list throws into the catch.
                    available_date_for_delivery_object defaut_for_live_again = new available_date_for_delivery_object(values_new_again[0].deliveryDate, values_new_again[0].deliveryDate);
                    date_picker_delivery.Date = defaut_for_live_again.Date_to_veiw;
                    Console.WriteLine("" + defaut_for_live_again.Display_date_for_live);

                    available_delivery_date_time default_selected = _db.get_selected_delivery_date(defaut_for_live_again.Display_date_for_live);
                    // Even in this fallback the time comes from the stored calendar time, not from
                    // the date just chosen.
                    time_picker_delivery.Time = _db.get_calander_delivery_time().FormatTimeSpan_2();
                }
            }
            catch (Exception ee)
            {
                // Errors are only logged; the pickers keep whatever values were set before the
                // failure.
                Console.WriteLine("Inside_set_default_delivery_date" + ee);
            }
        }




        public void set_default_pick_up_data()
        {
            // Delegates to from_old_method_to_new_fix with the fixed arguments 0 and 3.
            from_old_method_to_new_fix(0, 3);
        }




        //New code here. set_default_pick_up_data
        public void from_old_method_to_new_fix(int new_call_or_shopping_change, int called_from)
        {
            //List for VALUES SELF Coll time & DAY
            List<DeliveryDateTimeDTOSelfCollection> values = _db.get_calander_self_pickup_date_();

                // Only the first stored pickup entry is used; a null or empty result changes
                // nothing.
                if (values != null)
            {
                if (values.Count > 0)
                {
                    Console.WriteLine("SELFCOLL_time&&Date" + values.Count);

                    // Time and date are joined with a space. Concatenation yields a string even
                    // when both parts are null, so the check below always passes and the list gets
                    // exactly one item, read back as [0].
                    String self_deliver_Set = values[0].deliveryTime + " " + values[0].deliveryDate;
                    
                    List<available_Delivery_object> available_per_field_requesting = new List<available_Delivery_object>();

                    if (self_deliver_Set != null)
                    {
                        available_Delivery_object available_test_data_self_delivery = new available_Delivery_object(self_deliver_Set);
                        // split_and_fill_avaliable_delivery_object fills the open_time, close_time
                        // and timing_id used in the call below.
                        available_test_data_self_delivery.split_and_fill_avaliable_delivery_object();

                        available_per_field_requesting.Add(available_test_data_self_delivery);
                    }

                    available_date_for_pickup_object available_date_for_pick_up_checking_time = new available_date_for_pickup_object(""+values[0].deliveryDate);

                    // Passes the display date, an "open close" time range, the timing id, a single
                    // space and 1 to delivery_req_object_pickup_changes.
                    delivery_req_object_pickup_changes(available_date_for_pick_up_checking_time.Display_date_for_live, available_per_field_requesting[0].open_time + " " + available_per_field_requesting[0].close_time, available_per_field_requesting[0].timing_id, " ", 1);

                }
            }
        }

        public void set_default_billing_address_with_changing_state() 
        {
            // set_default_billing_address already does the same null check and icon change, so
            // invisble_and_defautl_billing runs twice before the status checks.
            set_default_billing_address();

            List<model.api_cls.address_details_cls.Datum> previous_shipping_billing_addres_list = Check_Out.provide_added_shipping_billing_list();

            if (previous_shipping_billing_addres_list != null)
            {
                check_box_img_same_as_billing.Source = "dropdown_arrow_1.png";
                invisble_and_defautl_billing();


            }
            else
            {
                check_box_img_same_as_billing.Source = "Dashboard.png";
            }

            // The status checks run last, after the billing list has been rebound.
            check_address_status(1);
            check_shipping_status();
        }


        //List item showing the Name of an address entry
        public DataTemplate address_name_item_template()
        {
            // The factory runs once per cell, so each row gets its own Grid, label and tap
            // recognizer. The label is centred, grey, size 15, and bound to the item's Name; a tap
            // anywhere in the padded grid fires address_ListView_ItemSelected.
            return new DataTemplate(() =>
            {
                TapGestureRecognizer item_tap = new TapGestureRecognizer();
                item_tap.Tapped += address_ListView_ItemSelected;

                Label name_lbl = new Label();
                name_lbl.HorizontalTextAlignment = TextAlignment.Center;
                name_lbl.FontSize = 15;
                name_lbl.TextColor = Color.FromHex("#8A8786");
                name_lbl.SetBinding(Label.TextProperty, "Name");

                Grid item_grid = new Grid();
                item_grid.Padding = new Thickness(0, 10, 0, 10);
                item_grid.GestureRecognizers.Add(item_tap);
                item_grid.Children.Add(name_lbl);

                return new ViewCell { View = item_grid };
            });
        }

        //List item showing the txt of a title entry
        public DataTemplate title_item_template()
        {
            // Same cell layout as address_name_item_template, but the label is bound to "txt" and
            // taps go to title_item_tapped.
            return new DataTemplate(() =>
            {
                TapGestureRecognizer item_tap = new TapGestureRecognizer();
                item_tap.Tapped += title_item_tapped;

                Label txt_lbl = new Label();
                txt_lbl.HorizontalTextAlignment = TextAlignment.Center;
                txt_lbl.FontSize = 15;
                txt_lbl.TextColor = Color.FromHex("#8A8786");
                txt_lbl.SetBinding(Label.TextProperty, "txt");

                Grid item_grid = new Grid();
                item_grid.Padding = new Thickness(0, 10, 0, 10);
                item_grid.GestureRecognizers.Add(item_tap);
                item_grid.Children.Add(txt_lbl);

                return new ViewCell { View = item_grid };
            });
        }
    }
}
