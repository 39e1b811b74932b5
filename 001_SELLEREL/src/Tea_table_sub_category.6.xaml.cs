/*
 * Builds the refine rows for a tea listing page. It fetches facet data through api_controller,
 * turns each facet value into a final_refine row, and keeps only the groups anchored by a selected
 * country, tea type or intensity row. It marks each kept row as checked against the per-type
 * selection lists and returns the rows sorted by Order, cut to ten on one particular call. What it
 * fetches, shows and checks comes from state held in Item_categary_click, listview and reset, not
 * from parameters, so the same id can give different rows after different clicks. It also writes
 * back to that state: it clears Item_categary_click.clicked_button and sets the reset flags, which
 * changes what the next call fetches and how many rows it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SELLEREL.model.page_style;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static SELLEREL.model.api_cls.loose_tea_api;

namespace SELLEREL
{
    public partial class Tea_table_sub_category : ContentPage
    {
        /// <summary>
        /// Nothing inside is awaited, so the whole body, including every api_controller call, runs
        /// before the returned task completes. The steps are: fetch one json result, flatten its
        /// facet values into rows, keep and flag the anchored groups, mark checked rows, remove
        /// duplicates, sort by Order, then apply the paging flags. Any exception goes to the catch,
        /// which returns the raw list built so far instead of the refined one.
        /// </summary>
        public async Task<List<final_refine>> check_sub_list(string id)
        {
            // Collects one row for every facet value in the response, labelled or not. The catch
            // returns this list, so on failure the caller gets the unfiltered rows added so far,
            // or an empty list.
            List<final_refine> test = new List<final_refine>();
            try
            {
                // Default fetch. It is kept when set matches none of the four tab names, when a
                // tab branch finds no faceted string or no clicked button, or when the switch
                // reaches its default case.
                var json = api_controller.get_refine_result(id);
                // Each tab branch below is chosen by an exact, case-sensitive match on this value.
                string set = listview.box_of_tea;
                if (set == "Tea Bag")
                {
                    // charge starts as the default sort. Search mode uses it as the first path
                    // segment of the URL; the switch replaces it with a facet filter.
                    string charge = Teas_category_search_parameters.SortByDefault;
                    // If current_page is null, Equals throws here, and the method returns the
                    // empty list from the catch.
                    if (Item_categary_click.current_page.Equals("Search"))
                    {
                        // For id "green" this requests "/" + SortByDefault +
                        // "/items?field_keywords=green&texttab=Teas". Unlike the Search tab, id is
                        // passed without trimming or lowercasing.
                        json = api_controller.get_search_default_refine_result("/" + charge + "/items?field_keywords=" + id + "" + "&texttab=Teas");
                    }
                    else
                    {
                        // Any one of the seven strings being non-null opens the switch, even if
                        // the string for the clicked type is null. For example, blackTea set and
                        // clicked_button "Green" with greentea null builds "fq_green=", because
                        // null concatenates as an empty string.
                        if (Item_categary_click.blackTea_faceted_string != null || Item_categary_click.blend_facited_string != null || Item_categary_click.greentea_facited_string != null || Item_categary_click.herbalTea_facited_string != null || Item_categary_click.oolongTea_facited_string != null || Item_categary_click.puerhTea_facited_string != null || Item_categary_click.whiteTea_facited_string != null)
                        {
                            if (Item_categary_click.clicked_button != null)
                            {
                                // Case labels match exactly. Any other button text falls to
                                // default and keeps the json from the first fetch.
                                switch (Item_categary_click.clicked_button)
                                {
                                    case "Black":
                                        // With blackTea_faceted_string "abc" this gives charge
                                        // "fq_black=abc", which is sent with id and the default
                                        // sort.
                                        charge = "fq_black=" + Item_categary_click.blackTea_faceted_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);
                                        break;

                                    case "Blend":
                                        charge = "fq_blend=" + Item_categary_click.blend_facited_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);
                                        break;

                                    case "Green":
                                        charge = "fq_green=" + Item_categary_click.greentea_facited_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);

                                        break;

                                    case "Herbal":
                                        charge = "fq_herbal=" + Item_categary_click.herbalTea_facited_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);

                                        break;

                                    case "Oolong":
                                        charge = "fq_oolong=" + Item_categary_click.oolongTea_facited_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);

                                        break;

                                    case "Puerh":
                                        charge = "fq_puerh=" + Item_categary_click.puerhTea_facited_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);

                                        break;

                                    case "White":
                                        charge = "fq_white=" + Item_categary_click.whiteTea_facited_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);

                                        break;

                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
                else if (set == "Loose Tea")
                {
                    // Same fetch logic as the Tea Bag branch, character for character. A change to
                    // either branch must be repeated here and in the Gift Set branch, or the tabs
                    // will fetch differently.
                    string charge = Teas_category_search_parameters.SortByDefault;
                    if (Item_categary_click.current_page.Equals("Search"))
                    {
                        json = api_controller.get_search_default_refine_result("/" + charge + "/items?field_keywords=" + id + "" + "&texttab=Teas");
                    }
                    else
                    {
                        // Same gate as in the Tea Bag branch: one non-null type string plus a
                        // non-null clicked button selects the price-filter fetch.
                        if (Item_categary_click.blackTea_faceted_string != null || Item_categary_click.blend_facited_string != null || Item_categary_click.greentea_facited_string != null || Item_categary_click.herbalTea_facited_string != null || Item_categary_click.oolongTea_facited_string != null || Item_categary_click.puerhTea_facited_string != null || Item_categary_click.whiteTea_facited_string != null)
                        {
                            if (Item_categary_click.clicked_button != null)
                            {
                                switch (Item_categary_click.clicked_button)
                                {
                                    case "Black":
                                        charge = "fq_black=" + Item_categary_click.blackTea_faceted_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);
                                        break;

                                    case "Blend":
                                        charge = "fq_blend=" + Item_categary_click.blend_facited_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);
                                        break;

                                    case "Green":
                                        charge = "fq_green=" + Item_categary_click.greentea_facited_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);

                                        break;

                                    case "Herbal":
                                        charge = "fq_herbal=" + Item_categary_click.herbalTea_facited_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);

                                        break;

                                    case "Oolong":
                                        charge = "fq_oolong=" + Item_categary_click.oolongTea_facited_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);

                                        break;

                                    case "Puerh":
                                        charge = "fq_puerh=" + Item_categary_click.puerhTea_facited_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);

                                        break;

                                    case "White":
                                        charge = "fq_white=" + Item_categary_click.whiteTea_facited_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);

                                        break;

                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
                else if (set == "Gift Set")
                {
                    // Third copy of the tab fetch logic, identical to the Tea Bag and Loose Tea
                    // branches.
                    string charge = Teas_category_search_parameters.SortByDefault;
                    if (Item_categary_click.current_page.Equals("Search"))
                    {
                        json = api_controller.get_search_default_refine_result("/" + charge + "/items?field_keywords=" + id + "" + "&texttab=Teas");
                    }
                    else
                    {
                        // As above, this gate only selects the switch. The faceted string for the
                        // type actually clicked may still be null.
                        if (Item_categary_click.blackTea_faceted_string != null || Item_categary_click.blend_facited_string != null || Item_categary_click.greentea_facited_string != null || Item_categary_click.herbalTea_facited_string != null || Item_categary_click.oolongTea_facited_string != null || Item_categary_click.puerhTea_facited_string != null || Item_categary_click.whiteTea_facited_string != null)
                        {
                            if (Item_categary_click.clicked_button != null)
                            {
                                switch (Item_categary_click.clicked_button)
                                {
                                    case "Black":
                                        charge = "fq_black=" + Item_categary_click.blackTea_faceted_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);
                                        break;

                                    case "Blend":
                                        charge = "fq_blend=" + Item_categary_click.blend_facited_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);
                                        break;

                                    case "Green":
                                        charge = "fq_green=" + Item_categary_click.greentea_facited_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);

                                        break;

                                    case "Herbal":
                                        charge = "fq_herbal=" + Item_categary_click.herbalTea_facited_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);

                                        break;

                                    case "Oolong":
                                        charge = "fq_oolong=" + Item_categary_click.oolongTea_facited_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);

                                        break;

                                    case "Puerh":
                                        charge = "fq_puerh=" + Item_categary_click.puerhTea_facited_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);

                                        break;

                                    case "White":
                                        charge = "fq_white=" + Item_categary_click.whiteTea_facited_string;
                                        json = api_controller.get_refine_result_with_price(id, charge, Teas_category_search_parameters.SortByDefault);

                                        break;

                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
                else if (set == "Search")
                {
                    // The sort key comes from the label text with every colon removed and outer
                    // spaces trimmed, so a label "Name: " gives "Name". A null Text throws here
                    // and ends in the catch.
                    string charge = sort_lbl.Text.Replace(":", "").Trim();



                    if (charge == null)
                    {
                        charge = Teas_category_search_parameters.SortByDefault;
                    }
                    // Here id is trimmed and lowercased, so " Green " is sent as
                    // field_keywords=green.
                    json = api_controller.get_search_default_refine_result("/" + charge + "/items?field_keywords=" + id.Trim().ToLower() + "&texttab=Teas");

                }



                // i numbers the CollectionText rows. Every row takes the current i as its Order,
                // and the sort at the end uses that Order.
                int i = 0;
                // A null response or null FacetQueries leaves test empty, so nothing is kept and
                // the method returns an empty list without touching the reset flags.
                if (json != null && json.FacetQueries != null)
                {
                    foreach (var r1 in json.FacetQueries)
                    {
                        foreach (var r2 in r1.ValueList)
                        {
                            // Order is captured before i is incremented below. A row that is not
                            // CollectionText therefore shares its Order with the next
                            // CollectionText row.
                            final_refine vr = new final_refine
                            {
                                Order = i,
                                FacetQuery = r1.FacetQuery.ToString(),
                                FacetValue = r2.FacetValue.ToString(),
                            };
                            // Only these rows advance i and receive a Label. For facets A
                            // (CollectionText), B (other), C (CollectionText), the Orders are A=0,
                            // B=1, C=1, and B keeps its default Label.
                            if (vr.FacetQuery.Contains("CollectionText"))
                            {
                                i = i + 1;
                                // The first clicked_button_* key equal to this FacetQuery wins.
                                // The row then shows that button's stored text, with the expand
                                // flag off and the hide flag on.
                                if (vr.FacetQuery.Equals(Item_categary_click.clicked_button_black))
                                {
                                    vr.Label = Item_categary_click.clicked_black_button_str;
                                    vr.show_extend_refine = false;
                                    vr.hide_extend_refine = true;

                                }
                                else
                                if (vr.FacetQuery.Equals(Item_categary_click.clicked_button_blend))
                                {
                                    vr.Label = Item_categary_click.clicked_blend_button_str;
                                    vr.show_extend_refine = false;
                                    vr.hide_extend_refine = true;

                                }
                                else
                                if (vr.FacetQuery.Equals(Item_categary_click.clicked_button_green))
                                {
                                    vr.Label = Item_categary_click.clicked_green_button_str;
                                    vr.show_extend_refine = false;
                                    vr.hide_extend_refine = true;

                                }
                                else
                                if (vr.FacetQuery.Equals(Item_categary_click.clicked_button_herbal))
                                {
                                    vr.Label = Item_categary_click.clicked_herbal_button_str;
                                    vr.show_extend_refine = false;
                                    vr.hide_extend_refine = true;

                                }
                                else
                                if (vr.FacetQuery.Equals(Item_categary_click.clicked_button_oolong))
                                {
                                    vr.Label = Item_categary_click.clicked_oolong_button_str;
                                    vr.show_extend_refine = false;
                                    vr.hide_extend_refine = true;

                                }
                                else
                                if (vr.FacetQuery.Equals(Item_categary_click.clicked_button_puerh))
                                {
                                    vr.Label = Item_categary_click.clicked_puerh_button_str;
                                    vr.show_extend_refine = false;
                                    vr.hide_extend_refine = true;

                                }
                                else
                                if (vr.FacetQuery.Equals(Item_categary_click.clicked_button_white))
                                {
                                    vr.Label = Item_categary_click.clicked_white_button_str;
                                    vr.show_extend_refine = false;
                                    vr.hide_extend_refine = true;

                                }
                                else
                                {
                                    // No clicked key matched, so the server's label is used. A
                                    // null r2.Label throws and ends in the catch.
                                    vr.Label = r2.Label.ToString();
                                }
                            }

                            // Rows are added whether or not they got a Label. Later filtering
                            // decides which of them survive.
                            test.Add(vr);

                        }

                    }
                }
                // Rows equal on FacetQuery, FacetValue and Label collapse to the first occurrence,
                // so the smallest Order among duplicates is kept.
                var result_4 = test.GroupBy(x => new { x.FacetQuery, x.FacetValue, x.Label }).Select(list => list.First()).ToList();
                // Only rows from a group whose anchor row is found below reach this list. Rows of
                // every other FacetQuery are dropped from the result.
                List<final_refine> spines_new = new List<final_refine>();
                //Find the Selected Country on refine session
                final_refine vr1 = result_4.Find(x => (x.FacetQuery == Item_categary_click.hard_country_Facet && x.Label == "Select All" && x.FacetValue == Item_categary_click.hard_Country_select_all_button_str));
                // The anchor is the country row labelled "Select All" with the stored select-all
                // value. Its group is every row sharing its FacetQuery, the anchor included, so
                // the loop below also rewrites the anchor's flags.
                if (vr1 != null)
                {
                    var spin9 = result_4.FindAll(x => x.FacetQuery == vr1.FacetQuery);
                    var spin1 = vr1.FacetQuery;

                    if (vr1.FacetQuery == spin1)
                    {
                        // test11 sets the anchor's expand flag here, and the loop repeats the same
                        // decision for the whole group.
                        if (Item_categary_click.test11 == true) vr1.show_extend_refine = true;

                        else vr1.show_extend_refine = false;

                        vr1.hide_extend_refine = true;
                    }
                    foreach (var sp6 in spin9)
                    {
                        // Contains is case-sensitive, so only FacetQuery strings holding "Country"
                        // exactly lose the country list and get the hide flag.
                        if (sp6.FacetQuery.Contains("Country"))
                        {
                            sp6.Countrylist = false;
                            sp6.hide_extend_refine = true;
                        }

                        // Rows with one of these fixed facet keys never show the expand control.
                        // All other rows in the group follow test11.
                        if (sp6.FacetQuery == "fq_beba3967-1998-581b-340c-0d4146804b9e" || sp6.FacetQuery == "fq_black" || sp6.FacetQuery == "fq_blend" || sp6.FacetQuery == "fq_herbal" || sp6.FacetQuery == "fq_green" || sp6.FacetQuery == "fq_oolong" || sp6.FacetQuery == "fq_white" || sp6.FacetQuery == "fq_white" || sp6.FacetQuery == "fq_puerh")
                        {
                            sp6.show_extend_refine = false;
                        }
                        else
                        {
                            sp6.show_extend_refine = Item_categary_click.test11;
                        }
                        // Rows go in the order they have in result_4. The final sort uses Order,
                        // so this position only breaks ties.
                        spines_new.Add(sp6);
                    }
                }




                //Find the Selected tea types
                final_refine vr2 = result_4.Find(x => x.FacetQuery == Item_categary_click.tea_Type_Facet_Str && x.FacetValue == Item_categary_click.default_tea_type_string);

                // Tea-type group. It follows the country pattern, anchored by the default tea type
                // value and driven by test23.
                if (vr2 != null)
                {
                    var spin9 = result_4.FindAll(x => x.FacetQuery == vr2.FacetQuery);
                    var spin1 = vr2.FacetQuery;

                    if (vr2 != null)
                    {
                        if (vr2.FacetQuery == spin1)
                        {
                            if (Item_categary_click.test23 == true) vr2.show_extend_refine = true;

                            else vr2.show_extend_refine = false;

                            vr2.hide_extend_refine = true;
                        }
                        // The group includes vr2 itself, so the flag set on vr2 just above is
                        // written again inside this loop.
                        foreach (var sp6 in spin9)
                        {
                            if (sp6.FacetQuery.Contains("Country"))
                            {
                                sp6.Countrylist = false;
                                sp6.hide_extend_refine = true;
                            }

                            if (sp6.FacetQuery == "fq_beba3967-1998-581b-340c-0d4146804b9e" || sp6.FacetQuery == "fq_black" || sp6.FacetQuery == "fq_blend" || sp6.FacetQuery == "fq_herbal" || sp6.FacetQuery == "fq_green" || sp6.FacetQuery == "fq_oolong" || sp6.FacetQuery == "fq_white" || sp6.FacetQuery == "fq_white" || sp6.FacetQuery == "fq_puerh")
                            {

                                sp6.show_extend_refine = false;
                            }
                            else
                            {
                                // Rows outside the fixed key list get test23 as their expand
                                // state.
                                sp6.show_extend_refine = Item_categary_click.test23;
                            }

                            spines_new.Add(sp6);
                        }

                    }
                }
                //Find the Selected Intensities
                final_refine vr3 = result_4.Find(x => x.FacetQuery == Item_categary_click.Intensity_Str && x.FacetValue == Item_categary_click.intensity_original_str);
                // Intensity group. It follows the same pattern, anchored by the original intensity
                // value and driven by test33.
                if (vr3 != null)
                {
                    var spin9 = result_4.FindAll(x => x.FacetQuery == vr3.FacetQuery);
                    var spin1 = vr3.FacetQuery;

                    if (vr3 != null)
                    {
                        if (vr3.FacetQuery == spin1)
                        {
                            if (Item_categary_click.test33 == true) vr3.show_extend_refine = true;
                            else vr3.show_extend_refine = false;
                            vr3.hide_extend_refine = true;
                        }
                        // This pass has the same flag rules as the two groups above. A row whose
                        // FacetQuery matches more than one anchor key is added again and collapses
                        // in the later GroupBy.
                        foreach (var sp6 in spin9)
                        {
                            if (sp6.FacetQuery.Contains("Country"))
                            {
                                sp6.Countrylist = false;
                                sp6.hide_extend_refine = true;
                            }

                            if (sp6.FacetQuery == "fq_beba3967-1998-581b-340c-0d4146804b9e" ||
                                sp6.FacetQuery == "fq_black" ||
                                sp6.FacetQuery == "fq_blend" ||
                                sp6.FacetQuery == "fq_herbal" ||
                                sp6.FacetQuery == "fq_green" ||
                                sp6.FacetQuery == "fq_oolong" ||
                                sp6.FacetQuery == "fq_white" ||
                                sp6.FacetQuery == "fq_white" ||
                                sp6.FacetQuery == "fq_puerh")
                            {
                                sp6.show_extend_refine = false;
                            }
                            else
                            {
                                // Rows outside the fixed key list get test33 as their expand
                                // state.
                                sp6.show_extend_refine = Item_categary_click.test33;
                            }
                            spines_new.Add(sp6);
                        }

                    }
                }
                if (vr1 == null && vr2 == null && vr3 == null)
                {
                    foreach (var sp6 in spines_new)
                    {
                        if (sp6.FacetQuery.Contains("Intensity")) sp6.show_extend_refine = false;
                    }
                }



                // Every row is paired with every row, including itself, so this loop runs n×n
                // times.
                foreach (var s1 in spines_new)
                {


                    foreach (var s2 in spines_new)
                    {

                        // This list check is the only one that sets Checked to false, and it runs
                        // first, so the later lists can still turn a row back on. A row in
                        // green_sub but not _black_sub ends true. If _black_sub is null, Checked
                        // keeps whatever value the row already had.
                        if (Item_categary_click._black_sub != null)
                        {
                            var test1 = Item_categary_click._black_sub.Find(x => x.FacetQuery == s1.FacetQuery && x.Label == s1.Label && x.FacetValue == s1.FacetValue);
                            if (test1 != null) s1.Checked = true;
                            else s1.Checked = false;
                        }
                        // From here on, each list can only set Checked to true. A row is checked
                        // if any non-null list holds an entry with the same FacetQuery, Label and
                        // FacetValue.
                        if (Item_categary_click.oolong_sub != null)
                        {
                            var test1 = Item_categary_click.oolong_sub.Find(x => x.FacetQuery == s1.FacetQuery && x.Label == s1.Label && x.FacetValue == s1.FacetValue);

                            if (test1 != null) s1.Checked = true;
                        }
                        if (Item_categary_click.blend_sub != null)
                        {
                            var test1 = Item_categary_click.blend_sub.Find(x => x.FacetQuery == s1.FacetQuery && x.Label == s1.Label && x.FacetValue == s1.FacetValue);
                            if (test1 != null) s1.Checked = true;
                        }
                        if (Item_categary_click.green_sub != null)
                        {
                            var test1 = Item_categary_click.green_sub.Find(x => x.FacetQuery == s1.FacetQuery && x.Label == s1.Label && x.FacetValue == s1.FacetValue);
                            if (test1 != null) s1.Checked = true;
                        }
                        if (Item_categary_click.herbal_sub != null)
                        {
                            var test1 = Item_categary_click.herbal_sub.Find(x => x.FacetQuery == s1.FacetQuery && x.Label == s1.Label && x.FacetValue == s1.FacetValue);
                            if (test1 != null) s1.Checked = true;
                        }
                        if (Item_categary_click.oolong_sub != null)
                        {
                            var test1 = Item_categary_click.oolong_sub.Find(x => x.FacetQuery == s1.FacetQuery && x.Label == s1.Label && x.FacetValue == s1.FacetValue);
                            if (test1 != null) s1.Checked = true;
                        }
                        if (Item_categary_click.puerh_sub != null)
                        {
                            var test1 = Item_categary_click.puerh_sub.Find(x => x.FacetQuery == s1.FacetQuery && x.Label == s1.Label && x.FacetValue == s1.FacetValue);
                            if (test1 != null) s1.Checked = true;
                        }
                        if (Item_categary_click.white_sub != null)
                        {
                            var test1 = Item_categary_click.white_sub.Find(x => x.FacetQuery == s1.FacetQuery && x.Label == s1.Label && x.FacetValue == s1.FacetValue);
                            if (test1 != null) s1.Checked = true;
                        }

                        // None of these hiding steps depend on s1 or s2. Each Find changes only
                        // the first row with the key, and each step reruns on every pass, so it
                        // can undo a flag set true earlier in the loop.
                        if (Item_categary_click.test23 != true)
                        {
                            final_refine vs1 = spines_new.Find(x => x.FacetQuery == Item_categary_click.itemo_category_col);
                            if (vs1 != null) vs1.show_extend_refine = false;
                        }
                        if (Item_categary_click.test11 != true)
                        {
                            final_refine vs = spines_new.Find(x => x.FacetQuery == Item_categary_click.country_Facet_Str);
                            if (vs != null) vs.show_extend_refine = false;
                        }
                        if (Item_categary_click.test33 != true)
                        {
                            final_refine vs2 = spines_new.Find(x => x.FacetQuery == Item_categary_click.original_intensity_Str);
                            if (vs2 != null) vs2.show_extend_refine = false;
                        }
                        // A missing anchor hides the expand control of the first row under its
                        // related keys. The Country anchor covers the country and intensity keys,
                        // tea type covers the category and tea-type keys, and intensity covers the
                        // intensity and category keys.
                        if (vr1 == null)
                        {
                            final_refine vs = spines_new.Find(x => x.FacetQuery == Item_categary_click.Country_Facet_Str);
                            if (vs != null) vs.show_extend_refine = false;
                        }
                        if (vr2 == null)
                        {
                            final_refine vs1 = spines_new.Find(x => x.FacetQuery == Item_categary_click.itemo_category_col);
                            if (vs1 != null) vs1.show_extend_refine = false;
                        }
                        if (vr3 == null)
                        {
                            final_refine vs2 = spines_new.Find(x => x.FacetQuery == Item_categary_click.original_intensity_Str);
                            if (vs2 != null) vs2.show_extend_refine = false;
                        }
                        if (vr1 == null)
                        {
                            final_refine vs = spines_new.Find(x => x.FacetQuery == Item_categary_click.Intensity_Str);
                            if (vs != null) vs.show_extend_refine = false;
                        }
                        if (vr2 == null)
                        {
                            final_refine vs1 = spines_new.Find(x => x.FacetQuery == Item_categary_click.original_tea_type_Facet_Str);
                            if (vs1 != null) vs1.show_extend_refine = false;
                        }
                        if (vr3 == null)
                        {
                            final_refine vs2 = spines_new.Find(x => x.FacetQuery == Item_categary_click.original_intensity_Str);
                            if (vs2 != null) vs2.show_extend_refine = false;
                        }
                        if (vr1 == null)
                        {
                            final_refine vs = spines_new.Find(x => x.FacetQuery == Item_categary_click.Country_Facet_Str);
                            if (vs != null) vs.show_extend_refine = false;
                        }
                        if (vr2 == null)
                        {
                            final_refine vs1 = spines_new.Find(x => x.FacetQuery == Item_categary_click.original_tea_type_Facet_Str);
                            if (vs1 != null) vs1.show_extend_refine = false;
                        }
                        if (vr3 == null)
                        {
                            final_refine vs2 = spines_new.Find(x => x.FacetQuery == Item_categary_click.itemo_category_col);
                            if (vs2 != null) vs2.show_extend_refine = false;
                        }

                        // Rows outside the tea-type group keep the flags set from test11 and
                        // test33 above.
                        if (s1.FacetQuery == Item_categary_click.tea_Type_Facet_Str && s1.FacetQuery == s2.FacetQuery && Item_categary_click.clicked_bool == false)
                        {
                            // s2 runs over s1 itself, so when clicked_bool is false every tea-type
                            // row reaches this block at least once and is set to show.
                            s1.show_extend_refine = true;
                            // The first type string equal to this row's value picks the label. A
                            // row whose value equals greentea_facited_string is relabelled with
                            // clicked_green_button_str.
                            if (s1.FacetValue == Item_categary_click.blackTea_faceted_string)
                        {
                            s1.Label = Item_categary_click.clicked_black_button_str;
                            // Clearing clicked_button means the next call skips the price-filter
                            // switch and uses the default fetch until a button is clicked again.
                            Item_categary_click.clicked_button = null;
                        }
                        else if (s1.FacetValue == Item_categary_click.blend_facited_string)
                        {
                            s1.Label = Item_categary_click.clicked_blend_button_str;
                            Item_categary_click.clicked_button = null;
                        }
                        else if (s1.FacetValue == Item_categary_click.greentea_facited_string)
                        {
                            s1.Label = Item_categary_click.clicked_green_button_str;
                            Item_categary_click.clicked_button = null;
                        }
                        else if (s1.FacetValue == Item_categary_click.herbalTea_facited_string)
                        {
                            s1.Label = Item_categary_click.clicked_herbal_button_str;
                            Item_categary_click.clicked_button = null;
                        }
                        else if (s1.FacetValue == Item_categary_click.oolongTea_facited_string)
                        {
                            s1.Label = Item_categary_click.clicked_oolong_button_str;
                            Item_categary_click.clicked_button = null;
                        }
                        else if (s1.FacetValue == Item_categary_click.puerhTea_facited_string)
                        {
                            s1.Label = Item_categary_click.clicked_puerh_button_str;
                            Item_categary_click.clicked_button = null;
                        }
                        else if (s1.FacetValue == Item_categary_click.whiteTea_facited_string)
                        {
                            s1.Label = Item_categary_click.clicked_white_button_str;
                            Item_categary_click.clicked_button = null;
                        }
                    }

                }

            }
            // Removes duplicates again, so a row added under more than one anchor group appears
            // once, keeping its first position.
            var result = spines_new.GroupBy(x => new { x.FacetQuery, x.FacetValue, x.Label }).Select(list => list.First()).ToList();

            // OrderBy is stable, so rows with equal Order keep the order they had in spines_new.
            var a = result.OrderBy(p => p.Order).ToList();
            // The paging depends on two flags. The first call with both flags false returns the
            // full list and sets foreground_clicked. The next call returns the first ten rows and
            // sets background_clicked. While both stay true, calls return the full list. An empty
            // result changes neither flag.
            if (a.Any() && reset.foreground_clicked == false)
            {
                if (set == "Tea Bag")
                {
                    // Skip(0) keeps every row. All five tab branches here do the same thing: full
                    // list, foreground_clicked set to true.
                    a = a.Skip(0).ToList();
                    reset.foreground_clicked = true;
                }
                else if (set == "Loose Tea")
                {
                    a = a.Skip(0).ToList();
                    reset.foreground_clicked = true;

                }
                else if (set == "Gift Set")
                {
                    a = a.Skip(0).ToList();
                    reset.foreground_clicked = true;

                }
                else if (set == "Search")
                {
                    a = a.Skip(0).ToList();
                    reset.foreground_clicked = true;

                }
                else
                {
                    a = a.Skip(0).ToList();
                    reset.foreground_clicked = true;

                }

                // Returns early, so background_clicked is left unchanged on this call.
                return a;

            }
            else if (a.Any() && reset.background_clicked == false)
            {
                if (set == "Tea Bag")
                {
                    // Keeps the ten lowest-Order rows, so a result of 25 rows comes back as 10.
                    // Every tab branch here does the same.
                    a = a.Take(10).ToList();
                    reset.background_clicked = true;
                }
                else if (set == "Loose Tea")
                {
                    a = a.Take(10).ToList();
                    reset.background_clicked = true;

                }
                else if (set == "Gift Set")
                {
                    a = a.Take(10).ToList();
                    reset.background_clicked = true;

                }
                else if (set == "Search")
                {
                    a = a.Take(10).ToList();
                    reset.background_clicked = true;

                }
                else
                {
                    a = a.Take(10).ToList();
                    reset.background_clicked = true;

                }
            }
            // Reached with the ten-row list, with the full list when both flags are already true,
            // or with an empty list.
            return a;
            
        }
        catch (Exception ex)
            {
                // The report runs on the thread pool and is not awaited, so the method returns at
                // once. An exception thrown inside Report stays in the discarded task.
                _ = Task.Run(() => AnalyticsService.Report(ex, "check_sub_list"));
            }
            // Falls back to the raw list, which may still hold rows without labels and rows
            // outside any anchor group.
            return test;
        }
        public Tea_table_sub_category()
        {
            // Builds the page from its XAML markup and assigns its named elements, including the
            // sort_lbl that the Search tab reads.
            InitializeComponent();
        }
    }
}
