/*
 * Builds and runs the refine panel of a tea listing page. load_refine fetches facets from the API
 * and turns each one into a collapsible block of checkable option rows inside Refine_listview.
 * done_auto walks those rows back to build refine_search_str and the list of chosen labels, then
 * calls Page_Appearing. Selection state lives in the views themselves: a row counts as chosen when
 * its label colour is anything other than #efdaa4, and its facet query and option value travel in
 * two hidden labels. FacetOption_dt is shared state that stops a facet title or option from being
 * built twice. The remaining handlers switch headers, footers and overlays, open a product's
 * detail page and track the highlighted row in the grams and sort pickers.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using static SELLEREL.model.api_cls.loose_tea_api;
using SELLEREL.Service;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using FFImageLoading.Forms;

namespace SELLEREL
{
    public partial class Find_a_Tea_sub_category : ContentPage
    {
        /// <summary>
        /// Each facet becomes one StackLayout whose child 0 is the title grid and whose later
        /// children are option rows. The tap handlers, clear_all_tap and done_auto all rely on that
        /// child order, and on each row's inner StackLayout holding the check image, label, facet
        /// query and value at indexes 0 to 3.
        /// </summary>
        public async Task load_refine()
        {
            string api_url = null;

            // Only this exact accessories classification string selects the accessories refine
            // list; every other value, including null, uses the general list.
            if (CLASSIFICATION == "/api/jsonproducts?classification=tea accessories")
            {

                api_url = App.Api + "api/jsonrefinelistteaaccessories";

            }
            else
            {

                api_url = App.Api + "api/jsonRefineList";

            }

            var nc = await service.GetAsync(api_url);

            // The response body is deserialized without checking the status, and post.Facets
            // drives everything below.
            var post = JsonConvert.DeserializeObject<RootObject1>(nc.ReturnData);


            foreach (Facet fs in post.Facets)
            {

                var main_hide_show_stack = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(0, 0, 0, 0)
                };

                final_refine fr = new final_refine();
                fr.FacetName = fs.FacetName.ToUpper();
                fr.FacetQuery = fs.FacetQuery;
                fr.is_vis_title = true; fr.is_vis_sub_title = false;

                fr.arrow_img = "arrow_up.png";

                var final_refine_stack = new Grid
                {
                    RowSpacing = 0,
                    Margin = new Thickness(0, 0, 0, 0)
                };

                // FacetOption_dt outlives this call, so when load_refine runs again, a facet
                // already recorded gets no new title grid and its block starts directly with
                // option rows.
                var title_already_existst = FacetOption_dt.Where(c => c.FacetQuery == fs.FacetQuery).Any();
                if (!title_already_existst)
                {

                    var bg_img = new Image { Source = "bg_brown5.png", HeightRequest = 50, Aspect = Aspect.Fill };


                    final_refine_stack.Children.Add(bg_img);


                    var title_stcak = new StackLayout { Orientation = StackOrientation.Horizontal };

                    var ic_grid_gestureRecognizer = new TapGestureRecognizer();
                    // The sender is the title StackLayout, its Parent is the title grid, and
                    // Parent.Parent is the facet block. Collapsing hides every child of the block
                    // except index 0, expanding shows them all, and the arrow image at child 1
                    // records which state the block is in.
                    ic_grid_gestureRecognizer.Tapped += (s, e) =>
                    {
                        try
                        {
                            var base_grid_title_acc = (Image)((StackLayout)s).Children[1];
                            // The cast uses FileImageSource's conversion to string, so this
                            // compares file names. The arrow starts as arrow_up.png, so the first
                            // tap collapses the facet.
                            if ((string)(base_grid_title_acc.Source as FileImageSource) == "arrow_down.png")
                            {
                                base_grid_title_acc.Source = "arrow_up.png";
                                var parent_ele = ((StackLayout)s).Parent.Parent;

                                for (int j = 0; j < ((StackLayout)parent_ele).Children.Count(); j++)
                                {
                                    ((StackLayout)parent_ele).Children[j].IsVisible = true;
                                }
                            }
                            else
                            {
                                base_grid_title_acc.Source = "arrow_down.png";

                                var parent_ele = ((StackLayout)s).Parent.Parent;

                                for (int j = 0; j < ((StackLayout)parent_ele).Children.Count(); j++)
                                {
                                    if (j != 0)
                                    {
                                        ((StackLayout)parent_ele).Children[j].IsVisible = false;
                                    }

                                }
                               
                            }
                        }
                        catch (Exception ex)
                        {
                            _ = Task.Run(() => AnalyticsService.Report(ex, "load_refine", 1401, "C:\\00_Projects\\BELVEVO Mobile Project\\SELLEREL\\SELLEREL\\Find_a_Tea_sub_category.xaml.cs"));

                        }
                    };

                    title_stcak.GestureRecognizers.Add(ic_grid_gestureRecognizer);
                    var title_lbl = new Label { Margin = new Thickness(20, 0, 0, 0), FontSize = 15, TextColor = Color.FromHex("#c1bebe"), Text = fs.FacetName.ToUpper(), FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center };
                    title_stcak.Children.Add(title_lbl);


                    var arrow_img = new Image { Source = "arrow_up.png", Margin = new Thickness(0, 0, 10, 0), HeightRequest = 30, WidthRequest = 30, Aspect = Aspect.AspectFit, HorizontalOptions = LayoutOptions.EndAndExpand };
                    title_stcak.Children.Add(arrow_img);




                    final_refine_stack.Children.Add(title_stcak);

                    main_hide_show_stack.Children.Add(final_refine_stack);


                    FacetOption_dt.Add(fr);
                }


                foreach (FacetOption i in fs.FacetOptions)
                {
                    {

                       

                        // Each option gets its own final_refine record carrying the parent facet's
                        // upper-cased name and its query, so the option can be matched back to its
                        // facet in FacetOption_dt.
                        final_refine f = new final_refine();
                        f.Count = i.Count;
                        f.Label = FirstCharToUpper(i.Label);
                        f.Value = i.Value;
                        f.FacetName = fr.FacetName.ToUpper();
                        f.FacetQuery = fr.FacetQuery;

                        // The option whose label equals category_title, ignoring case, starts out
                        // selected in yellow. For example, with category_title "green" an option
                        // labelled "Green" is pre-checked.
                        if (category_title.ToLower() == (f.Label).ToLower())
                        {
                            f.imgsrc = "check_yellow.png";
                            f.txt_clr = Color.FromHex("#F3C949");
                        }
                        else 
                        
                        {
                            f.imgsrc = "check.png";
                            f.txt_clr = Color.FromHex("#efdaa4");
                        }

                        f.is_vis_title = false; f.is_vis_sub_title = true;
                        // Options are deduplicated by label within their own facet, so two facets
                        // with an option of the same label both show it.
                        var data_already_existst = FacetOption_dt.Where(c => c.Label == i.Label && c.FacetQuery == f.FacetQuery).Any();
                        if (!data_already_existst)
                        {

                            var final_grid = new Grid
                            {
                                RowSpacing = 0,
                                Margin = new Thickness(20, 0, 0, 0)
                            };


                            var title_stcak = new StackLayout { Orientation = StackOrientation.Horizontal};


                            var ck_img = new Image { Source = f.imgsrc, HeightRequest = 20, WidthRequest = 20, Aspect = Aspect.AspectFit, HorizontalOptions = LayoutOptions.Start};

                            var check2_gestureRecognizer = new TapGestureRecognizer();
                            // Tapping turns a plain row yellow and a yellow row plain. Because the
                            // category_title test is ORed in, the row matching category_title
                            // stays yellow on every tap.
                            check2_gestureRecognizer.Tapped += (s, e) =>
                            {
                                var c_img = (((StackLayout)s).Children[0]) as Image;

                                if ((string)(c_img.Source as FileImageSource) == "check.png" || category_title.ToLower() ==(f.Label).ToLower())
                                {
                                    c_img.Source = "check_yellow.png";
                                    
                                    ((Label)((StackLayout)c_img.Parent).Children[1]).TextColor = Color.FromHex("#F3C949");
                                }
                                else
                                {
                                    c_img.Source = "check.png";
                                    ((Label)((StackLayout)c_img.Parent).Children[1]).TextColor = Color.FromHex("#efdaa4");
                                }
                            };


                            title_stcak.Children.Add(ck_img);

                            var cat_title_lbl = new Label { Margin = new Thickness(10), FontSize = 13, TextColor = f.txt_clr, Text = FirstCharToUpper(i.Label), VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand };
                            title_stcak.Children.Add(cat_title_lbl);

                            // These hidden labels carry the facet query and option value inside
                            // the row, so done_auto can read them from child indexes 2 and 3
                            // without going through the model.
                            var face_qery = new Label { IsVisible = false, Text = fs.FacetQuery };
                            title_stcak.Children.Add(face_qery);

                            var face_opt = new Label { IsVisible = false, Text = i.Value };
                            title_stcak.Children.Add(face_opt);

                            final_grid.Children.Add(title_stcak);
                            main_hide_show_stack.Children.Add(final_grid);

                            title_stcak.GestureRecognizers.Add(check2_gestureRecognizer);

                            FacetOption_dt.Add(f);
                        }
                    }
                }

                Refine_listview.Children.Add(main_hide_show_stack);

            }
        }


        #region refine Search

        /// <summary>
        /// Switches the page into refine mode. The refine panel and its footer are shown before the
        /// animation runs; the regular footer, search image, search header and error panel are
        /// hidden only after the animation completes.
        /// </summary>
        async void Refine_stack_tap(System.Object sender, System.EventArgs e)
        {
            Title_lbl.Text = "REFINE RESULTS";

            search_footer.IsVisible = true;
            main_search_layout.IsVisible = true;

            await animate_refinelist();

            footer.IsVisible = false;

            search_stack_img.IsVisible = false;
            default_header.IsVisible = true;
            search_header.IsVisible = false;
            error_stack.IsVisible = false;
        }



        /// <summary>
        /// Opens the detail page for the tapped product image, whose BindingContext must be a
        /// Product. PushAsync is not awaited, so product_dt is cleared and the list detached while
        /// navigation is still starting.
        /// </summary>
        void img_tap_for_more_info(System.Object sender, System.EventArgs e)
        {
            var base_grid1_stack = (Product)((CachedImage)sender).BindingContext;
            Navigation.PushAsync(new Find_a_Tea_info(base_grid1_stack.link, base_grid1_stack.image, base_grid1_stack.id, base_grid1_stack.grms_lbl_text));
            product_dt.Clear();

            loose_listview.ItemsSource = null;
        }

        /// <summary>
        /// Works the same as img_tap_for_more_info, but for taps on the product's StackLayout
        /// instead of its image.
        /// </summary>
        void img_tap_for_more_info1(System.Object sender, System.EventArgs e)
        {
            var base_grid1_stack = (Product)((StackLayout)sender).BindingContext;
            Navigation.PushAsync(new Find_a_Tea_info(base_grid1_stack.link, base_grid1_stack.image, base_grid1_stack.id, base_grid1_stack.grms_lbl_text));
            product_dt.Clear();
            loose_listview.ItemsSource = null;
        }

       



        /// <summary>
        /// Handles the check image in a bound refine row. The bound final_refine's imgsrc decides
        /// which way to toggle. The view (the image, and the label at child 1 of the image's
        /// grandparent Grid) and the model's imgsrc and txt_clr are both updated so they stay in
        /// step.
        /// </summary>
        void check_sub_list(System.Object sender, System.EventArgs e)
        {
            final_refine fr = null;
            try
            {
                var cimage = (CachedImage)sender;
                fr = (final_refine)(cimage).BindingContext;


                if ((string)(fr.imgsrc as FileImageSource) == "check.png")
                {
                    cimage.Source = "check_yellow.png";

                    ((Label)((Grid)(cimage.Parent.Parent)).Children[1]).TextColor = Color.FromHex("#F3C949");


                    fr.imgsrc = "check_yellow.png";
                    fr.txt_clr = Color.FromHex("#F3C949");
                }
                else
                {

                    cimage.Source = "check.png";

                    ((Label)((Grid)(cimage.Parent.Parent)).Children[1]).TextColor = Color.FromHex("#efdaa4");
                    fr.imgsrc = "check.png";
                    fr.txt_clr = Color.FromHex("#efdaa4");
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a BindingContext that is not a final_refine, is
                // reported on a background task and otherwise swallowed.
                _ = Task.Run(() => AnalyticsService.Report(ex, "check_sub_list", 1604, "C:\\00_Projects\\BELVEVO Mobile Project\\SELLEREL\\SELLEREL\\Find_a_Tea_sub_category.xaml.cs"));
            }
        }
        /// <summary>
        /// Resets every option row, skipping each block's child 0 (the title grid), so that only
        /// the row whose label matches category_title, ignoring case, stays yellow. It only empties
        /// refine_search_str; the results are not reloaded until done_auto runs.
        /// </summary>
        void clear_all_tap(System.Object sender, System.EventArgs e)
        {
            for (int i = 0; i < Refine_listview.Children.Count; i++)
            {
                var sub_stack = ((StackLayout)Refine_listview.Children[i]);
                for (int j = 0; j < sub_stack.Children.Count; j++)
                {
                    if (j != 0)
                    {

                        var base_grid1 = (Grid)sub_stack.Children[j];

                        if (((Label)(((StackLayout)((Grid)base_grid1).Children[0]).Children[1])).Text.ToLower() == category_title.ToLower())
                        {
                            ((Image)(((StackLayout)((Grid)base_grid1).Children[0]).Children[0])).Source = "check_yellow.png";
                            ((Label)(((StackLayout)((Grid)base_grid1).Children[0]).Children[1])).TextColor = Color.FromHex("#F3C949");
                        }

                        else
                        {
                            ((Image)(((StackLayout)((Grid)base_grid1).Children[0]).Children[0])).Source = "check.png";
                            ((Label)(((StackLayout)((Grid)base_grid1).Children[0]).Children[1])).TextColor = Color.FromHex("#efdaa4");
                        }
                    }
                }
            }
            refine_search_str = "";
        }
        void Done_sub_list_tap(System.Object sender, System.EventArgs e)
        {

            done_auto();
        }

        public void done_auto()
        {
            try
            {
                a = new ObservableCollection<string>();

                if (a.Count > 0)
                {
                    a.Clear();
                }

                refine_search_str = "";
                // Collects the selected options in view order. A row counts as selected when its
                // label colour is not #efdaa4, which is the colour the tap handlers,
                // check_sub_list and clear_all_tap give unselected rows.
                for (int i = 0; i < Refine_listview.Children.Count; i++)
                {
                    var sub_stack = ((StackLayout)Refine_listview.Children[i]);
                    for (int j = 0; j < sub_stack.Children.Count; j++)
                    {
                        if (j != 0)
                        {

                            var base_grid1 = (Grid)sub_stack.Children[j];

                            if (((Label)(((StackLayout)((Grid)base_grid1).Children[0]).Children[1])).TextColor != Color.FromHex("#efdaa4"))
                            {
                                var Mytext = ((Label)(((StackLayout)((Grid)base_grid1).Children[0]).Children[1])).Text;
                                var f_name = ((Label)(((StackLayout)((Grid)base_grid1).Children[0]).Children[2])).Text;
                                var f_opt = ((Label)(((StackLayout)((Grid)base_grid1).Children[0]).Children[3])).Text;

                                // The options of one facet sit next to each other, so each facet
                                // query gets one "&query=" segment and its values follow, joined
                                // by commas. For example, chosen values "Green Tea" and "Black"
                                // under query "type" give "&type=Green+Tea,Black", because
                                // UrlEncode turns spaces into '+'.
                                if (!refine_search_str.Contains(f_name))
                                {
                                    refine_search_str = refine_search_str + "&" + f_name + "=";
                                }


                                // A trailing '=' means the segment was just opened and holds no
                                // value yet, so the first value goes in without a leading comma.
                                if (refine_search_str.Substring(refine_search_str.Length - 1) == "=")
                                {
                                    refine_search_str = refine_search_str + System.Net.WebUtility.UrlEncode(f_opt);
                                    a.Add(Mytext);
                                }
                                else
                                {
                                    refine_search_str = refine_search_str + "," + System.Net.WebUtility.UrlEncode(f_opt);
                                    a.Add(Mytext);
                                }
                            }
                        }
                    }
                }

                footer.IsVisible = true;
                // default_header_visible decides which header is restored. The title label is
                // changed only when main_title is not the local-search marker.
                if (default_header_visible)
                {
                    if (main_title != "Find_A_TEA_LOCAL_SEARCH")
                    {
                        Title_lbl.Text = main_title.ToUpper();
                    }
                    main_layout.IsVisible = true;
                    search_stack_img.IsVisible = true;
                    default_header.IsVisible = true;
                }
                else
                {
                    search_header.IsVisible = true;
                }


                // Replaces spaces that remain in facet query names; the option values are already
                // encoded.
                refine_search_str = refine_search_str.Replace(' ', '+');


                search_footer.IsVisible = false;

                main_search_layout.IsVisible = false;


                if (refine_search_str != "")
                {


                    // Old chips are removed from the last index down, so each RemoveAt stays in
                    // range; count is read once, before the loop.
                    if (st_lv.Children.Count > 0)
                    {
                        var count = st_lv.Children.Count();

                        var last = count - 1;
                        for (int i = 0; i < count; i++)
                        {
                            st_lv.Children.RemoveAt(last);
                            last--;
                        }

                    }



                    // Each selected label is shown as a chip in st_lv, in the order it was
                    // collected.
                    foreach (var item_name in a)
                    {

                        st_lv.Children.Add(new Label { Text = item_name, Margin = new Thickness(10, 0, 0, 0), HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, TextColor = Color.FromHex("#676362") });

                    }
                    refine_result_string_listview.IsVisible = true;
                    refined_is_true_stack.IsVisible = true;
                }
                else
                {
                    refine_result_string_listview.IsVisible = false;
                    refined_is_true_stack.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // A cast failure caused by an unexpected row layout ends up here and is reported
                // in the background. The title fix and Page_Appearing below still run.
                _ = Task.Run(() => AnalyticsService.Report(ex, "done_auto", 1778, "C:\\00_Projects\\BELVEVO Mobile Project\\SELLEREL\\SELLEREL\\Find_a_Tea_sub_category.xaml.cs"));
            }


            if (CLASSIFICATION == "Find_A_TEA_LOCAL_SEARCH")
            {
                Title_lbl.Text = "FIND A TEA";
            }

            // Page_Appearing runs after every done_auto call, whether or not anything was selected
            // or an exception was caught.
            Page_Appearing();
        }


        #endregion



        /// <summary>
        /// Scrolls the product list back to the top, then brings the footer back and hides the
        /// back-to-top button.
        /// </summary>
        void back_2_top_Tapped(System.Object sender, System.EventArgs e)
        {

            loose_listview.ScrollToTop(true);

            footer.IsVisible = true;
            bck_2_top.IsVisible = false;
        }

        /// <summary>
        /// Every variant in Dt1 loses its highlight colour. Then the previously highlighted grid is
        /// cleared, and the tapped grid is highlighted and stored as old_gram_stack, which must
        /// already hold a Grid on the first tap.
        /// </summary>
        void grams_ItemSelected(System.Object sender, System.EventArgs e)
        {

            foreach (Variant item in Dt1)
            {
                item.bg_color = "#201B19";
            }

            old_gram_stack.BackgroundColor = Color.Transparent;

            var c = (Grid)sender;
            c.BackgroundColor = Color.FromHex("#E3D6D0");
            old_gram_stack = c;

            // Setting null first makes a re-tap of the same variant still count as a change of
            // ListView1.SelectedItem.
            ListView1.SelectedItem = null;
            ListView1.SelectedItem = ((Grid)c).BindingContext;
        }

        /// <summary>
        /// Uses the same highlighting as grams_ItemSelected for the sort list, but SelectedItem is
        /// not cleared first, so re-tapping the selected row assigns the same value again.
        /// old_short_stack must already hold a Grid on the first tap.
        /// </summary>
        void short_ItemSelected(System.Object sender, System.EventArgs e)
        {

            old_short_stack.BackgroundColor = Color.Transparent;

            var c = (Grid)sender;
            c.BackgroundColor = Color.FromHex("#E3D6D0");
            old_short_stack = c;



            ListView2.SelectedItem = ((Grid)c).BindingContext;
        }


        /// <summary>
        /// A tap outside the grams overlay closes it; background_Tapped1 does the same for the sort
        /// list.
        /// </summary>
        void background_Tapped(System.Object sender, System.EventArgs e)
        {
            list_grams.IsVisible = false;
        }

        void background_Tapped1(System.Object sender, System.EventArgs e)
        {
            short_list.IsVisible = false;
        }

        /// <summary>
        /// Only a null Text is rejected. An empty string still hides the error panel and triggers a
        /// reload with an empty search_str. Spaces become '+' to match the query-string form also
        /// used for refine_search_str.
        /// </summary>
        void Enter_search_Completed(System.Object sender, System.EventArgs e)
        {
            if(enter_search.Text!=null)
            {
                error_stack.IsVisible = false;
                main_layout.IsVisible = true;
                search_str = enter_search.Text.Replace(' ', '+');
                Page_Appearing();
            }
        }
    }
}
