/*
 * Handles the Done tap on the favourites page's gram picker for the product held in f, adding that
 * product to the bag, changing its size or removing it. The chosen row comes from ListView2, and
 * on iOS from the row in Dt2 with the marked background colour. Its grms label is compared with
 * the label the product already shows. "0g" calls Del. Any other size fetches the current cart,
 * maps the label to a variant code, then adds a new line or changes the existing one. On success
 * the matching product_dt entry's visibility flags and label are updated. Every result popup is
 * shown only after all open popups are cleared.
 */
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SELLEREL.model;
using static SELLEREL.model.api_cls.loose_tea_api;
using SELLEREL.model.common_method;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#nullable disable

namespace SELLEREL
{
	public partial class favourit : ContentPage
    {
		private async void Done_grms_tap(object sender, EventArgs e)
		{
			try
			{
				Find_a_tea_sub_category_list con = (Find_a_tea_sub_category_list)ListView2.SelectedItem;
				// On iOS the selection can be null, so the first Dt2 row with bg_color "#E3D6D0"
				// is used; if none has it, con stays null and the comparison below throws into the
				// outer catch.
				if (Device.RuntimePlatform == "iOS" && con == null)
				{
					con = Dt2.Where(a => a.bg_color == "#E3D6D0").FirstOrDefault();
				}
				Product p = f;
				// Picking the size already shown makes no server call; the method only hides the
				// list and clears the selection.
				if (p.grms_lbl_text != con.grms)
				{

					if (con.grms == "0g")
					{
						// The loading popup is pushed before any check, and each branch below
						// closes all popups before showing its own.
						var pop = new LoadingPopupPagemytwg();
						await Navigation.PushPopupAsync(pop, true);
						// Login row 1 is read from SQLite; when its access_token equals the fixed
						// value "hello", the no-account popup is shown and nothing is sent.
						if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token == "hello")
						{
							if (PopupNavigation.Instance.PopupStack.Any())
							{
								await Navigation.PopAllPopupAsync(true);
							}
							var pop1 = new Favourite_no_account_popup();
							await Navigation.PushPopupAsync(pop1, true);
						}


						else if ((CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection") == "Connected")
						{
							var add_fav_fun1 = new add_to_cart();
							var add_fav_fun = "";
							if (con.grms == "0g")
							{
								// Removal passes the product id, the product's current VariantId
								// and "1".
								add_fav_fun = await add_fav_fun1.Del(p.id, p.VariantId,"1");
							}
							else
							{
								add_fav_fun = await add_fav_fun1.Del(p.id, "", con.grms);
							}
							if (add_fav_fun == "success")
							{
								// Each line looks up the product_dt entry with f's id again; if
								// there is none, the null result throws into the outer catch.
								product_dt.Where(x => x.id == f.id).FirstOrDefault().shoping_img_isvisible = true;
								product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_grid_isvisible = false;
								product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_lbl_text = con.grms;
								// VariantId takes the label ("0g") here, while the add path below
								// stores the variant code.
								product_dt.Where(x => x.id == f.id).FirstOrDefault().VariantId = con.grms;
								if (PopupNavigation.Instance.PopupStack.Any())
								{
									await Navigation.PopAllPopupAsync(true);
								}
								try
								{
									// The confirmation stays up for 2000 ms and is then removed; a
									// failure here is only reported, not shown.
									var pop2 = new added_to_fav_popup("Removed From Bag");
									await Navigation.PushPopupAsync(pop2, true);

									await Task.Delay(2000);
									await Navigation.RemovePopupPageAsync(pop2, true);
								}
								catch (Exception ex)
								{
									// The report is started with Task.Run and not awaited, so the
									// handler goes on at once.
									Task.Run(() => AnalyticsService.Report(ex));
								}
							}
							else
							{
								// Any other reply only closes the loading popup, with no message.
								if (PopupNavigation.Instance.PopupStack.Any())
								{
									await Navigation.PopAllPopupAsync(true);

								}
							}
						}
						else
						{
							if (PopupNavigation.Instance.PopupStack.Any())
							{
								await Navigation.PopAllPopupAsync(true);
							}
							// Without a connection, the internet message replaces the loading
							// popup.
							var pop2 = new no_internet("Please check your internet connection");
							await Navigation.PushPopupAsync(pop2, true);
						}
					}

					else
					{
						var pop = new LoadingPopupPagemytwg();
						await Navigation.PushPopupAsync(pop, true);
						if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token == "hello")
						{
							if (PopupNavigation.Instance.PopupStack.Any())
							{
								await Navigation.PopAllPopupAsync(true);
							}
							var pop1 = new Favourite_no_account_popup();
							await Navigation.PushPopupAsync(pop1, true);
						}


						else if ((CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection") == "Connected")
						{
							var add_fav_fun1 = new add_to_cart();
							// The current cart is fetched first so the code can tell a new bag
							// line from a size change. A null reply means the bag is empty, and
							// so is Dt_cart_obj.
							var cart_obj = await service.get_pure_cart_item();
							// The list is cleared each time so that a cart from an earlier tap
							// cannot decide whether a line is new.
							Dt_cart_obj.Clear();
							if (cart_obj != null)
							{
								Dt_cart_obj.Add(cart_obj);
							}
							var add_fav_fun = "";

						var add_fav_fun_obj = new add_to_cart();
						var vat = "";

						// Maps the size label to a variant code, so "250g" gives "VO26"; a label
						// not listed leaves vat empty.
						if (con.grms == "40g")
						{
							vat = "VO21";
						}
						if (con.grms == "50g")
						{
							vat = "VO22";
						}
						else if (con.grms == "100g")
						{
							vat = "VO23";
						}
						else if (con.grms == "250g")
						{
							vat = "VO26";
						}
						else if (con.grms == "500g")
						{
							vat = "VO28";
						}
						else if (con.grms == "1kg")
						{
							vat = "VO29";
						}

						// This matches any label that contains "g", "1kg" included; otherwise no
						// call is made and the empty add_fav_fun falls to the final else.
						if (Regex.IsMatch(con.grms, @"g"))
						{
							// An empty cart, or a cart with no line for this product, adds one
							// unit; an existing line is changed to the new variant using its
							// LineVariantId and LineId.
							if (Dt_cart_obj.Count == 0)
							{
								add_fav_fun = await add_fav_fun_obj.add_to_cart_method(p.id, vat, "LANG2", "1");
							}
							else if (Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == p.id).Any())
							{
								var a = Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == p.id).FirstOrDefault();
								add_fav_fun = await add_fav_fun_obj.increase_decrease_gram_cart_method(p.id, a.LineVariantId, a.LineId, vat);
							}
							else
							{
								add_fav_fun = await add_fav_fun_obj.add_to_cart_method(p.id, vat, "LANG2", "1");
							}
						}

                            if (add_fav_fun == "success")
							{
								product_dt.Where(x => x.id == f.id).FirstOrDefault().shoping_img_isvisible = false;
								product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_grid_isvisible = true;
								product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_lbl_text = con.grms;
								product_dt.Where(x => x.id == f.id).FirstOrDefault().VariantId = vat;
								if (PopupNavigation.Instance.PopupStack.Any())
								{
									await Navigation.PopAllPopupAsync(true);
								}
								try
								{
									var pop2 = new added_to_fav_popup("Added To Bag");
									await Navigation.PushPopupAsync(pop2, true);

									await Task.Delay(2000);
									await Navigation.RemovePopupPageAsync(pop2, true);
								}
								catch (Exception ex)
								{
									Task.Run(() => AnalyticsService.Report(ex));
								}
							}
							else if (add_fav_fun == "outofstock")
							{
								if (PopupNavigation.Instance.PopupStack.Any())
								{
									await Navigation.PopAllPopupAsync(true);
								}
								try
								{
									var pop2 = new added_to_fav_popup("Item is currently unavailable");
									await Navigation.PushPopupAsync(pop2, true);

									await Task.Delay(2000);
									await Navigation.RemovePopupPageAsync(pop2, true);
								}
								catch (Exception ex)
								{
									Task.Run(() => AnalyticsService.Report(ex));
								}

							}
							else if (add_fav_fun == "inactive")
							{
								if (PopupNavigation.Instance.PopupStack.Any())
								{
									await Navigation.PopAllPopupAsync(true);
								}
								try
								{
									var pop2 = new added_to_fav_popup("Item is currently unavailable");
									await Navigation.PushPopupAsync(pop2, true);

									await Task.Delay(2000);
									await Navigation.RemovePopupPageAsync(pop2, true);
								}
								catch (Exception ex)
								{
									Task.Run(() => AnalyticsService.Report(ex));
								}
							}
							else
							{
								if (PopupNavigation.Instance.PopupStack.Any())
								{
									await Navigation.PopAllPopupAsync(true);

								}
							}

						}
						else
						{
							if (PopupNavigation.Instance.PopupStack.Any())
							{
								await Navigation.PopAllPopupAsync(true);
							}
							var pop2 = new no_internet("Please check your internet connection");

							await Navigation.PushPopupAsync(pop2, true);
						}
					}
				}
				// Runs after every path that did not throw, the unchanged-size case included.
				list_grams.IsVisible = false;
				ListView2.SelectedItem = null;

			}
			catch (Exception ex)
			{
				// Any exception is reported, the open popups are cleared and a generic message is
				// shown.
				Task.Run(() => AnalyticsService.Report(ex));
				if (PopupNavigation.Instance.PopupStack.Any())
				{
					await Navigation.PopAllPopupAsync(true);
				}
				var pop2 = new no_internet("Something went wrong");
				await Navigation.PushPopupAsync(pop2, true);
			}
}
	}
}
