/*
 * Reloads page 1 of the product list for the current search or category, sort order and refine
 * filters. It shows a loading popup and builds the request address from search_str, main_api_part,
 * api_order and refine_search_str. It fetches and deserializes the reply and, unless the stored
 * access token equals the fixed text it is compared with, also fetches favourite ids and the cart.
 * Each product is copied into a new row whose favourite icon, variant label and cart label come
 * from those extra replies, and the rows are bound to loose_listview. It then resets the shared
 * paging fields, and any exception is reported and shown as a no-results message or popup.
 */
using FFImageLoading.Forms;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using SELLEREL.CustomRender;
using SELLEREL.model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    public partial class Tea_table_sub_category : ContentPage
    {
        public async Task refresh_listAsync()
        {
            LoadingPopupPage popupPage = new LoadingPopupPage(3);
            await Navigation.PushPopupAsync(popupPage);
            try
            {
                // The old rows are cleared and the list is hidden before any network call, so a
                // failed load leaves an empty, hidden list rather than stale results.
                product_dt.Clear();
                loose_listview.ItemsSource = null;
                loose_listview.IsVisible = false;
                string netconnection = (CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection");
                if (netconnection == "Connected")
                {
                    string api_url = null;
                    if (refine_search_str == "")
                    {
                        // A search text, or a hidden main_layout, selects the search endpoint;
                        // otherwise the category address is used and the category header is shown.
                        // For example, a search of "green" gives App.Api +
                        // "api/jsonproducts?q=green&SortBy=" + api_order + "&pageNum=1".
                        if (search_str != "" || main_layout.IsVisible == false)
                        {
                            api_url = App.Api + "api/jsonproducts?q=" + search_str + "&SortBy=" + api_order + "&pageNum=1";
                        }
                        else
                        {
                            loose_listview.Header = main_stack_main;
                            api_url = App.Api + main_api_part + "&SortBy=" + api_order + "&pageNum=1";
                        }

                    }
                    else
                    {
                        if (search_str != "" || main_layout.IsVisible == false)
                        {
                            // With filters, a space is added after the search text and the filter
                            // string follows the sort order, as in "q=green &SortBy=" + api_order
                            // + refine_search_str.
                            api_url = App.Api + "api/jsonproducts?q=" + search_str + " " + "&SortBy=" + api_order + refine_search_str + "&pageNum=1";
                        }
                        else
                        {

                            loose_listview.Header = main_stack_main;
                            api_url = App.Api + main_api_part + "&SortBy=" + api_order + refine_search_str + "&pageNum=1";
                        }

                    }
                    // This block runs after the branches above. With refine filters it keeps the
                    // address built there (the search text or the category part, plus the filters)
                    // and sets the category header.
                    if (refine_search_str != "")
                    {
                        loose_listview.Header = main_stack_main;
                    }
                    else
                    {
                        if (search_str != "" || main_layout.IsVisible == false)
                        {
                            api_url = App.Api + "api/jsonproducts?q=" + search_str + "&SortBy=" + api_order + "&pageNum=1";
                        }
                        else
                        {

                            loose_listview.Header = main_stack_main;
                            api_url = App.Api + main_api_part + "&SortBy=" + api_order + "&pageNum=1";
                        }
                    }
                        var response = await service.GetAsync(api_url);
						var appp = new model.common_method.add_to_cart();
						newobject = Newtonsoft.Json.JsonConvert.DeserializeObject<model.api_cls.loose_tea_api.RootObject>(response.ReturnData);
						// Reads the login row with primary key 1; its token decides whether the
						// favourite and cart requests are made.
						var cur_user = App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1);

						string fav_list_pids = "";
						if (cur_user.access_token != "hello")
						{
							// for loading favourite product ->
							fav_list_pids = await service.get_fav_pid_method();

							// startup cart
							var new_pure_cart = await service.get_pure_cart_item();
							Dt_cart_obj.Clear();
							if (new_pure_cart != null)
							{
								// Dt_cart_obj holds at most one cart; a null reply (an empty bag)
								// leaves it empty.
								Dt_cart_obj.Add(new_pure_cart);
							}

						}
						// Emptied again just before filling, so the rows come only from this
						// reply.
						product_dt.Clear();
						loose_listview.ItemsSource = null;
						foreach (var item in newobject.products)
                        {
	                        var new_pdt = new model.api_cls.loose_tea_api.Product();
							new_pdt.description = item.description;
							new_pdt.id = item.id;
							new_pdt.image = App.Portal + item.image;
							new_pdt.link = item.link;
							new_pdt.name = item.name;
							new_pdt.price = item.price;
							new_pdt.Variants = item.Variants;
							if (item.VariantText == "")
							{
								new_pdt.VariantText = "";
								new_pdt.is_vis_variant_stack = false;
							}
							else
							{
								// Every 'g' becomes a space before " grams" is appended, so "250g"
								// becomes "250  grams" with two spaces.
								new_pdt.VariantText = item.VariantText.Replace('g', ' ') + " grams";
								new_pdt.is_vis_variant_stack = true;
							}



							// The joined id string is split at its commas, so an id that is part of
							// a longer favourite id does not count as a favourite.
							if (fav_list_pids.Split(',').Contains(item.id))
							{
								new_pdt.fav_typ_img = "favourite2.png";
							}
							else
							{
								new_pdt.fav_typ_img = "favourite.png";
							}
							// Only the first cart's order lines are searched, and only the first
							// line with a matching product id is used for the label and VariantId.
							if (Dt_cart_obj.Count > 0)
							{
								var qury = Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == item.id);
								if (qury.Any())
								{
									new_pdt.grms_grid_isvisible = true;
									new_pdt.shoping_img_isvisible = false;
									string show = "";
									if (qury.FirstOrDefault().LineVariantId == "")
									{
										// A line without a variant shows its quantity, e.g. a
										// quantity of 2 gives "QTY   2".
										show = "QTY   " + qury.FirstOrDefault().LineQuantity.ToString();
									}
									else
									{
										// Shows the text of the variant in the cart, or the quantity
										// if that variant is no longer in the product's variant list.
										show = item.Variants.Where(x => x.VariantId == qury.FirstOrDefault().LineVariantId).FirstOrDefault()?.VariantText ?? "QTY   " + qury.FirstOrDefault().LineQuantity.ToString();
									}
									new_pdt.grms_lbl_text = show;
									new_pdt.VariantId = qury.FirstOrDefault().LineVariantId;
								}
								else
								{
									// When the product is not in the cart, the row keeps the
									// variant id from the reply, shows the cart icon and hides the
									// quantity grid.
									new_pdt.VariantId = item.VariantId;
									new_pdt.grms_grid_isvisible = false;
									new_pdt.shoping_img_isvisible = true;
									new_pdt.grms_lbl_text = "0g";
								}
							}
							else
							{
								new_pdt.VariantId = item.VariantId;
								new_pdt.grms_grid_isvisible = false;
								new_pdt.shoping_img_isvisible = true;
								new_pdt.grms_lbl_text = "0g";
							}
							product_dt.Add(new_pdt);
						}
                    // Kept so later page loads know when to stop asking for more pages; this
                    // reply is page 1, so paging starts over from it.
                    last_page = Convert.ToInt32(newobject.numberofpages);
                    // For example, a numberofpages of 3 gives last_page 3 and isThereMorePage
                    // true, while 1 gives false, so no further page is asked for.
                    i = 1;
                    isThereMorePage = i < last_page;
                    isLoading = false;
                    // The source is attached only after every row is built, and the list is shown
                    // again.
                    loose_listview.ItemsSource = product_dt;
                    loose_listview.IsVisible = true;
                    // The loading popup is removed only when the popup stack is not empty, so
                    // PopAllPopupAsync is not called on an empty stack.
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Navigation.PopAllPopupAsync();
                        }
                       
                }
                else
                {
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        await Navigation.PopAllPopupAsync();
                    // With no connection, no request is sent and the list stays cleared and
                    // hidden.
                    no_internet popu = new no_internet("Please check your internet connection");
                    await Navigation.PushPopupAsync(popu);
                }
            }
            catch (Exception ex)
            {
                // The report runs on another task and is not awaited, so the error display that
                // follows is not delayed by it.
                _ = Task.Run(() => AnalyticsService.Report(ex));
                // Any failure, including a failed request or deserialization, ends here. The
                // message depends only on whether a search was active, and the label quotes
                // enter_search.Text rather than search_str.
                if (search_str != "" || main_layout.IsVisible == false)
                {
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        await Navigation.PopAllPopupAsync();
                    error_stack.IsVisible = true;
                    error_lbl.Text = "There were no results for –“" + enter_search.Text + "”. Try another keyword or use the Refine Function in each category.";

                }
                else
                {
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        await Navigation.PopAllPopupAsync();
                    no_internet popu = new no_internet("No Product Found");
                    await Navigation.PushPopupAsync(popu);

                }
            }
            // This comes after the try and catch, so it runs after a success, a failure or a
            // missing connection, and each call leaves a new CancellationTokenSource in cts.
            cts = new CancellationTokenSource();
        }
    }
}
