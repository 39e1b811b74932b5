/*
 * Lets the shopper pick a self-collection date and then a pickup shop on the shipping details
 * page. Either date control filters self_coll_date_dt down to entries for the chosen day and
 * flattens their shops into self_coll_shop_dt, which feeds ListView_self_coll_shop. Tapping a shop
 * row highlights it and stores its bound shop as the list's SelectedItem. The done handler then
 * copies that shop into the detail labels. A shop must be tapped before done is pressed.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamForms.Controls;

namespace SELLEREL
{
    public partial class Shipping_details : ContentPage
    {

        //self collection event

        private void Calself_picker_DateClicked(object sender, DateTimeEventArgs e)
        {
            // Pads to two digits: month 3 gives "03", while month 11 stays "11".
            string month_fa = "";
            if (e.DateTime.Date.Month.ToString().Count() == 1)
            {
                month_fa = "0" + e.DateTime.Date.Month.ToString();
            }
            else
            {
                month_fa = e.DateTime.Date.Month.ToString();
            }

            string day_s = "";
            if (e.DateTime.Date.Day.ToString().Count() == 1)
            {
                day_s = "0" + e.DateTime.Date.Day.ToString();
            }
            else
            {
                day_s = e.DateTime.Date.Day.ToString();
            }

            // Picking a new date discards any shop list built for an earlier date.
            self_coll_shop_dt.Clear();
            ListView_self_coll_shop.ItemsSource = null;
            // Matches on year, month and day only, so the time part of DeliveryDate1 is ignored.
            // If several entries fall on the same day, their shops are all appended with no
            // de-duplication.
            foreach (var item in self_coll_date_dt.Where(x => x.DeliveryDate1.Year == e.DateTime.Date.Year && x.DeliveryDate1.Month == e.DateTime.Date.Month && x.DeliveryDate1.Day == e.DateTime.Date.Day).ToList())
            {
                foreach (var item2 in item.PickupShopCollection)
                {
                    self_coll_shop_dt.Add(item2);
                }
            }
            // Resets the shop choice and hides the shop details, since a shop chosen for the old
            // date may not be offered on this one.
            self_coll_shop_lbl.Text = "SELECT LOCATION";
            self_collection_more_detail.IsVisible = false;
            ListView_self_coll_shop.ItemsSource = self_coll_shop_dt;
            // Shows the date as year-month-day, built from the padded parts above.
            sel_coll_date_lbl.Text = e.DateTime.Date.Year + "-" + month_fa + "-" + day_s;

            // Closes the calendar overlay. The DatePicker handler below has no overlay to close.
            calender_selfcoll_grid.IsVisible = false;
        }

        /// <summary>
        /// Works the same way as the calendar handler, but reads the date from
        /// self_coll_date_picker instead of the event arguments.
        /// </summary>
        private void Self_coll_date_picker_DateSelected(object sender, DateChangedEventArgs e)
        {
            string month_fa = "";
            if (self_coll_date_picker.Date.Month.ToString().Count() == 1)
            {
                month_fa = "0" + self_coll_date_picker.Date.Month.ToString();
            }
            else
            {
                month_fa = self_coll_date_picker.Date.Month.ToString();
            }

            string day_s = "";
            if (self_coll_date_picker.Date.Day.ToString().Count() == 1)
            {
                day_s = "0" + self_coll_date_picker.Date.Day.ToString();
            }
            else
            {
                day_s = self_coll_date_picker.Date.Day.ToString();
            }

            self_coll_shop_dt.Clear();
            ListView_self_coll_shop.ItemsSource = null;
            foreach (var item in self_coll_date_dt.Where(x => x.DeliveryDate1.Year == self_coll_date_picker.Date.Year && x.DeliveryDate1.Month == self_coll_date_picker.Date.Month && x.DeliveryDate1.Day == self_coll_date_picker.Date.Day).ToList())
            {
                foreach (var item2 in item.PickupShopCollection)
                {
                    self_coll_shop_dt.Add(item2);
                }
            }
            self_coll_shop_lbl.Text = "SELECT LOCATION";
            self_collection_more_detail.IsVisible = false;
            ListView_self_coll_shop.ItemsSource = self_coll_shop_dt;
            sel_coll_date_lbl.Text = self_coll_date_picker.Date.Year + "-" + month_fa + "-" + day_s;
        }

        private void self_coll_shop_picker_Tapped(object sender, EventArgs e)
        {
            self_collection_shop_list.IsVisible = true;
        }

        private void self_coll_shop_done_Tapped(object sender, EventArgs e)
        {
            try
            {
                // If no row was tapped first, SelectedItem is null and reading ShopName throws.
                // The catch then leaves every label unchanged.
                model.api_cls.delivery_date_time_cls.PickupShopCollection sco = (model.api_cls.delivery_date_time_cls.PickupShopCollection)ListView_self_coll_shop.SelectedItem;
                self_coll_shop_lbl.Text = sco.ShopName;
                self_coll_shop_lbl2.Text = sco.ShopName;
                self_coll_address_lbl.Text = sco.ShopAddress;
                self_coll_phone_lbl.Text = "Tel : " + sco.ShopPhone;
                self_coll_pick_up_time_and_day_lbl.Text = "Time of collection: " + sco.ShopOpeningHour;

                self_collection_shop_list.IsVisible = false;
                // Clears the selection, so pressing done again needs a fresh row tap.
                ListView_self_coll_shop.SelectedItem = null;
                // Removes the highlight from the last tapped row before the list is reopened.
                old_self_coll_shop_stack.BackgroundColor = Color.Transparent;
                self_collection_more_detail.IsVisible = true;
            }
            catch (Exception ex1)
            {
                // Reports the exception on a background task so the UI thread is not held up.
                Task.Run(() => AnalyticsService.Report(ex1));
            }
        }

        private void self_coll_listview_item_Tapped(object sender, EventArgs e)
        {
            // Only one row stays highlighted: the previously tapped grid is cleared before the new
            // one is coloured.
            old_self_coll_shop_stack.BackgroundColor = Color.Transparent;
            Grid ss = (Grid)sender;
            ss.BackgroundColor = Color.FromHex("#E3D6D0");
            old_self_coll_shop_stack = ss;
            // The grid's BindingContext is the shop object the done handler casts and reads.
            ListView_self_coll_shop.SelectedItem = ss.BindingContext;
        }
    }
}
