/*
 * Event handlers for a gift sub-category page: a refine panel of facet options, product image
 * taps, two pick lists and a free-text search box. Refine rows in FacetOption_dt keep their state
 * in image file names: check_yellow.png marks a chosen option, and arrow_up.png or arrow_down.png
 * marks a group's open or closed state. Selecting, clearing and expanding swap those names and the
 * matching text colours. Done_sub_list_tap turns the chosen rows into refine_search_str and a row
 * of label chips, restores the main layout and calls Page_Appearing; Enter_search_Completed does
 * the same after setting search_str. The handlers that edit FacetOption_dt rebind Refine_listview
 * afterwards so the list redraws.
 */
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static SELLEREL.model.api_cls.loose_tea_api;
using System.Net.Http;
using Newtonsoft.Json;
using Xamarin.Essentials;
using System.Runtime.ConstrainedExecution;
using System.Threading.Tasks;
using SELLEREL.CustomRender;

namespace SELLEREL
{
    public partial class Find_a_Gift_sub_category : ContentPage
    {
        /// <summary>
        /// Flips every row whose arrow matches the tapped row's arrow. The first match in
        /// collection order only has its arrow swapped; every later match also has is_vis_sub_title
        /// set to true when opening and false when closing.
        /// </summary>
        private void popular_searches_up_down_arrow(object sender, EventArgs e)
        {
            var main_stack = (StackLayout)sender;
            final_refine obj = (final_refine)main_stack.BindingContext;

            FileImageSource abc = obj.arrow_img as FileImageSource;

            bool break_val = true;


            if ((string)abc == "arrow_down.png")
            {
                foreach (var item in FacetOption_dt.Where(x => (string)(x.arrow_img as FileImageSource) == "arrow_down.png"))
                {
                    if (break_val)
                    {
                        break_val = false;
                        item.arrow_img = "arrow_up.png";
                    }
                    else
                    {
                        item.is_vis_sub_title = true;
                        item.arrow_img = "arrow_up.png";
                    }
                }
            }
            else
            {
                foreach (var item in FacetOption_dt.Where(x => (string)(x.arrow_img as FileImageSource) == "arrow_up.png"))
                {
                    if (break_val)
                    {
                        break_val = false;
                        item.arrow_img = "arrow_down.png";
                    }
                    else
                    {
                        item.is_vis_sub_title = false;
                        item.arrow_img = "arrow_down.png";
                    }
                }
            }
            // Setting ItemsSource to null and back makes the list re-read the changed rows.
            Refine_listview.ItemsSource = null;
            Refine_listview.ItemsSource = FacetOption_dt;
        }

        private void img_tap_for_more_info(object sender, EventArgs e)
        {
            Product obj = (Product)((CachedImage)sender).BindingContext;
            // PushAsync is not awaited, so product_dt is cleared and the list unbound as soon as
            // navigation starts.
            Navigation.PushAsync(new find_a_gift_info(obj.link, obj.image, obj.id, obj.grms_lbl_text));
            product_dt.Clear();
            loose_listview.ItemsSource = null;
        }
        private void img_tap_for_more_info1(object sender, EventArgs e)
        {
            Product obj = (Product)((StackLayout)sender).BindingContext;
            Navigation.PushAsync(new find_a_gift_info(obj.link, obj.image, obj.id, obj.grms_lbl_text));
            product_dt.Clear();
            loose_listview.ItemsSource = null;
        }

        private void check_sub_list(object sender, EventArgs e)
        {
            try { 
            var main_stack = (CachedImage)sender;
            final_refine obj = (final_refine)main_stack.BindingContext;


            FileImageSource abc = obj.imgsrc as FileImageSource;

            // check.png means not chosen; tapping it turns the row yellow, and tapping a yellow
            // row turns it back.
            if ((string)abc == "check.png")
            {
                // Choosing "Select All" turns every unchosen row yellow, itself included.
                if (obj.Label == "Select All")
                {
                    foreach (var item in FacetOption_dt.Where(x => (string)(x.imgsrc as FileImageSource) == "check.png"))
                    {
                        item.imgsrc = "check_yellow.png";
                        item.txt_clr = Color.FromHex("#F3C949");
                    }
                }
                else
                {
                    obj.imgsrc = "check_yellow.png";
                    obj.txt_clr = Color.FromHex("#F3C949");
                }
            }
            else
            {
                // Clearing "Select All" unchosen every row and also empties refine_search_str and
                // hides the chip row, like clear_all_tap.
                if (obj.Label == "Select All")
                {
                    foreach (var item in FacetOption_dt.Where(x => (string)(x.imgsrc as FileImageSource) == "check_yellow.png"))
                    {
                        item.imgsrc = "check.png";
                        item.txt_clr = Color.FromHex("#efdaa4");
                    }
                    refine_search_str = "";
                    refine_result_string_listview.IsVisible = false;

                }
                else
                {
                    obj.imgsrc = "check.png";
                    obj.txt_clr = Color.FromHex("#efdaa4");
                        // Clearing any single option also clears the "Select All" row, since not
                        // everything is chosen any more.
                        final_refine selected = FacetOption_dt.Where(x => x.Label == "Select All").FirstOrDefault();
                        selected.txt_clr = Color.FromHex("#efdaa4");
                        selected.imgsrc = "check.png";
                    }

            }
            }catch(System.Exception ex)
            {
                // Errors are sent to AnalyticsService on a background task, and the list is still
                // rebound below.
                Task.Run(async () =>
                 await AnalyticsService.Report(ex));
            }
            Refine_listview.ItemsSource = null;
            Refine_listview.ItemsSource = FacetOption_dt;
        }
        private void clear_all_tap(object sender, EventArgs e)
        {

            // Resets every chosen row to check.png and its default colour, then empties the refine
            // string and hides the chip row.
            foreach (var item in FacetOption_dt.Where(x => (string)(x.imgsrc as FileImageSource) == "check_yellow.png"))
            {
                item.imgsrc = "check.png";
                item.txt_clr = Color.FromHex("#efdaa4");
            }
            refine_search_str = "";
            Refine_listview.ItemsSource = null;
            Refine_listview.ItemsSource = FacetOption_dt;
            refine_result_string_listview.IsVisible = false;
        }
        /// <summary>
        /// Builds the refine query from the chosen rows, shows their labels as chips and reloads
        /// the page through Page_Appearing.
        /// </summary>
        private void Done_sub_list_tap(object sender, EventArgs e)
        {
            try
            {
                a = new ObservableCollection<string>();

                if (a.Count > 0)
                {
                    a.Clear();
                }
                refine_search_str = "";
                // Example: chosen rows (type, Green Tea), (type, Black) and (origin, China) give
                // "&type=Green+Tea,Black&origin=China". UrlEncode turns the space into "+".
                foreach (var i in FacetOption_dt.Where(x => (string)(x.imgsrc as FileImageSource) == "check_yellow.png"))
                {
                    // This is a substring test on the whole string, so a facet key is added only
                    // if its text does not already appear anywhere in it.
                    if (!refine_search_str.Contains(i.FacetQuery))
                    {
                        refine_search_str = refine_search_str + "&" + i.FacetQuery + "=";
                    }
                    // A string ending in "=" means the current facet has no value yet, so the
                    // first label is added without a comma. "Select All" is never added as a value
                    // or a chip.
                    if (refine_search_str.Substring(refine_search_str.Length - 1) == "=")
                    {
                        if (i.Label != "Select All")
                        {
                            refine_search_str += System.Net.WebUtility.UrlEncode(i.Label);
                            a.Add(i.Label);
                        }
                    }
                    else
                    {
                        if (i.Label != "Select All")
                        {
                            refine_search_str = refine_search_str + "," + System.Net.WebUtility.UrlEncode(i.Label);
                            a.Add(i.Label);
                        }
                    }
                }
                refine_search_str = refine_search_str.Replace(' ', '+');

                search_stack_img.IsVisible = true;
                Title_lbl.Text = main_title.ToUpper();
                main_layout.IsVisible = true;
                footer.IsVisible = true;
                search_footer.IsVisible = false;
                main_search_layout.IsVisible = false;
                // An empty string means nothing was chosen, so the chip row is hidden instead of
                // filled.
                if (refine_search_str != "")
                {
                    if (st_lv.Children.Count > 0)
                    {
                        // Removes the children from the last index down to zero, which clears
                        // st_lv before the new chips are added.
                        int count = st_lv.Children.Count();
                        int n = count - 1;
                        for (int i = 0; i < count; i++)
                        {
                            st_lv.Children.RemoveAt(n);
                            n--;
                        }
                    }

                    foreach (var str in a)
                    {

                        st_lv.Children.Add(
                        new Label
                        {
                            Text = str,
                            Margin = new Thickness(10, 0, 0, 0),
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            TextColor = Color.FromHex("#676362"),

                        });
                    }

                    refine_result_string_listview.IsVisible = true;
                }
                else
                {
                    refine_result_string_listview.IsVisible = false;
                }
            }
            catch (System.Exception ex) {
                Task.Run(async () => 
                 await AnalyticsService.Report(ex,"Done_sub_list_tap")
                );
            }
            // This runs outside the try, so the page reloads even when building the query threw.
            Page_Appearing();
        }
        private void grams_ItemSelected(object sender, EventArgs e)
        {

            // Resets bg_color on every Dt1 item. old_gram_stack is used without a null check, so
            // it must already hold a Grid before the first tap.
            foreach (var item in Dt1)
            {
                item.bg_color = "#201B19";

            }
            (old_gram_stack).BackgroundColor = Color.Transparent;
            var selectedCell = (Grid)sender;
            (selectedCell).BackgroundColor = Color.FromHex("#E3D6D0");
            old_gram_stack = selectedCell;


            // Clearing SelectedItem first means tapping the same item again still counts as a new
            // selection.
            ListView1.SelectedItem = null;
            ListView1.SelectedItem = (selectedCell).BindingContext;


        }

        /// <summary>
        /// Same highlight swap as grams_ItemSelected, for ListView2 through old_short_stack, but
        /// without the Dt1 reset or the null step.
        /// </summary>
        private void short_ItemSelected(object sender, EventArgs e)
        {
            (old_short_stack).BackgroundColor = Color.Transparent;
            var selectedCell = (Grid)sender;
            (selectedCell).BackgroundColor = Color.FromHex("#E3D6D0");


            old_short_stack = selectedCell;

            ListView2.SelectedItem = (selectedCell).BindingContext;
        }



        /// <summary>
        /// Tapping the backdrop closes the grams list; background_Tapped1 does the same for the
        /// sort list.
        /// </summary>
        private void background_Tapped(object sender, EventArgs e)
        {
            list_grams.IsVisible = false;
        }
        private void background_Tapped1(object sender, EventArgs e)
        {
            short_list.IsVisible = false;
        }
        private void Enter_search_Completed(object sender, EventArgs e)
        {
            // Only a null Text is skipped; an empty string still triggers a reload.
            if (enter_search.Text != null)
            {
                error_stack.IsVisible = false;
                main_layout.IsVisible = true;
             // For example, "green tea" becomes "green+tea" before Page_Appearing uses it.
             search_str = enter_search.Text.Replace(' ', '+');
                Page_Appearing();
            }


        }
    }
}
