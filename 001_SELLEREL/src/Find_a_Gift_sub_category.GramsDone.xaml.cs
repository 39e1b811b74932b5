/*
 * Handles the Done tap on the grams or quantity picker for the product held in f. If the chosen
 * variant differs from the product's current label, it either removes the product from the bag
 * (for "0g" or "0") or adds or changes its bag line. Each path shows a loading popup, checks the
 * stored login token and the network, calls the add_to_cart helper, and on "success" rewrites the
 * matching product_dt row before showing a short message popup. The label text is the state
 * carried between taps: grams are stored as they are and quantities as "QTY   n", and later taps
 * parse the label back to compare and to compute quantity changes. Any exception is reported to
 * AnalyticsService and ends with a "Something went wrong" popup.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SELLEREL.Service;
using Xamarin.Forms;

namespace SELLEREL
{
	public partial class Find_a_Gift_sub_category : ContentPage
	{
		private async void Done_grms_tap(object sender, EventArgs e)
		{
			try
			{
				// f is the product the picker was opened for; every later update finds its row in
				// product_dt by f.id.
				model.api_cls.loose_tea_api.Product product = f;
				model.api_cls.loose_tea_api.Variant variant = (model.api_cls.loose_tea_api.Variant)ListView1.SelectedItem;
				// On iOS the list selection can be null, so the variant falls back to the first
				// Dt1 entry whose bg_color equals that colour string.
				if (Device.RuntimePlatform == "iOS" && variant == null)
				{
					variant = Dt1.Where(a => a.bg_color == "#E3D6D0").FirstOrDefault();
				}
				// Nothing is sent when the label already shows this variant, either as stored or
				// with "QTY" removed. For example, "QTY   3" becomes "   3" and then "3", so
				// choosing "3" only closes the picker.
				if (!(product.grms_lbl_text == variant.VariantText) && !(product.grms_lbl_text.Replace("QTY", "").TrimStart() == variant.VariantText))
				{
					// "0g" and "0" mean removal from the bag; every other variant goes to the add
					// or change path below.
					if (variant.VariantText == "0g" || variant.VariantText == "0")
					{
						LoadingPopupPagemytwg val = new LoadingPopupPagemytwg();
						await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(base.Navigation, val, true);
						// With this token value the removal path only closes the loading popup and
						// changes nothing.
						if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token == "hello")
						{
							if (Enumerable.Any(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack))
							{
								await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(base.Navigation, true);
							}
						}
						else
						{
							// Without a connection no request is made; the loading popup is closed
							// and the no_internet popup is shown instead.
							string CheckInternet = ((!Plugin.Connectivity.CrossConnectivity.Current.IsConnected) ? "No Connection" : "Connected");
							if (CheckInternet == "Connected")
							{
								model.common_method.add_to_cart add_To_Cart = new model.common_method.add_to_cart();
								string result;
								// A gram line is deleted by its VariantId with "1", while a
								// quantity line is deleted with an empty variant and the current
								// count parsed from the label.
								if (variant.VariantText == "0g")
								{
									result = await add_To_Cart.Del(product.id, product.VariantId, "1");
								}
								else
								{
									// For a label of "QTY   3" this yields 3 and sends "3". A
									// label that is not a number makes Convert.ToInt32 throw,
									// which ends in the outer catch.
									double Ini_wgt = Convert.ToInt32(product.grms_lbl_text.Replace("QTY", "").TrimStart());
									result = await add_To_Cart.Del(product.id, "", Ini_wgt.ToString());
								}
								if (result == "success")
								{
									// On success the row switches back to the shopping icon and
									// hides the grams grid; its label becomes "0g" or "0", so a
									// later pick is never equal to it.
									product_dt.Where(x => x.id == f.id).FirstOrDefault()
										.shoping_img_isvisible = true;
									product_dt.Where(x => x.id == f.id).FirstOrDefault()
										.grms_grid_isvisible = false;
									product_dt.Where(x => x.id == f.id).FirstOrDefault()
										.grms_lbl_text = variant.VariantText;
									product_dt.Where(x => x.id == f.id).FirstOrDefault()
										.VariantId = variant.VariantId;
									if (Enumerable.Any(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack))
									{
										await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(base.Navigation, true);
									}
									try
									{
										added_to_fav_popup record = new added_to_fav_popup("Removed From Bag");
										await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(base.Navigation, record, true);
										// The confirmation popup stays for two seconds and is then
										// removed; a failure here is only reported and does not
										// reach the outer catch.
										await Task.Delay(2000);
										await Rg.Plugins.Popup.Extensions.NavigationExtension.RemovePopupPageAsync(base.Navigation, record, true);
									}
									catch (Exception ex)
									{
										Task.Run(() => AnalyticsService.Report(ex, "Done_grms_tap", 558, "C:\\00_Projects\\BELVEVO Mobile Project\\SELLEREL\\SELLEREL\\Find_a_Gift_sub_category.xaml.cs"));
									}
								}
								else if (Enumerable.Any(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack))
								{
									await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(base.Navigation, true);
								}
							}
							else
							{
								if (Enumerable.Any(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack))
								{
									await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(base.Navigation, true);
								}
								no_internet no_Internet = new no_internet("Please check your internet connection");
								await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(base.Navigation, no_Internet, true);
							}
						}
					}
					else
					{
						LoadingPopupPagemytwg val2 = new LoadingPopupPagemytwg();
						await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(base.Navigation, val2, true);
						// With this token value the add path shows the no_account popup instead of
						// calling the cart service.
						if (App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).access_token == "hello")
						{
							if (Enumerable.Any(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack))
							{
								await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(base.Navigation, true);
							}
							// originPageName is set before no_account is pushed.
							App.originPageName = "Find_a_Gift_sub_category";
							no_account no_Account = new no_account();
							await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(base.Navigation, no_Account, true);
						}
						else
						{
							string CheckInternet = ((!Plugin.Connectivity.CrossConnectivity.Current.IsConnected) ? "No Connection" : "Connected");
							if (CheckInternet == "Connected")
							{
								model.common_method.add_to_cart add_To_Cart = new model.common_method.add_to_cart();
								// The bag is fetched fresh so the code can choose between a new
								// line and a change to an existing line. A null result means the
								// bag is empty, so Dt_cart_obj is emptied too.
								model.api_cls.get_pure_cart.RootObject cart = await service.get_pure_cart_item();
								Dt_cart_obj.Clear();
								if (cart != null)
								{
									Dt_cart_obj.Add(cart);
								}
								string result = "";
								// Any variant text containing "g" is treated as a gram variant,
								// such as "250g"; plain numbers such as "2" take the quantity
								// branches.
								if (variant.VariantText.Contains("g"))
								{
									// An empty bag or no line for this product adds a new line
									// with quantity "1" for the chosen gram variant.
									if (Dt_cart_obj.Count == 0)
									{
										result = await add_To_Cart.add_to_cart_method(product.id, variant.VariantId, "LANG2", "1");
									}
									else if (Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == product.id).Any())
									{
										// An existing line for the product is switched from its
										// current LineVariantId to the new variant, identified by
										// its LineId.
										model.api_cls.get_pure_cart.OrderLines line = Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == product.id).FirstOrDefault();
										result = await add_To_Cart.increase_decrease_gram_cart_method(product.id, line.LineVariantId, line.LineId, variant.VariantId);
									}
									else
									{
										result = await add_To_Cart.add_to_cart_method(product.id, variant.VariantId, "LANG2", "1");
									}
								}
								else if (Dt_cart_obj.Count == 0)
								{
									result = await add_To_Cart.add_to_cart_method(product.id, "", "LANG2", variant.VariantText);
								}
								else if (Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == product.id).Any())
								{
									// Only the difference is sent. With a label of "QTY   2",
									// choosing "5" increases by 3 and choosing "1" decreases by 1.
									// If both are equal, result stays "" and the final else only
									// closes the popups.
									double new_qty = Convert.ToInt32(variant.VariantText);
									double current_qty = Convert.ToInt32(product.grms_lbl_text.Replace("QTY", "").TrimStart());
									if (new_qty > current_qty)
									{
										result = await add_To_Cart.increase_cart_method(product.id, "", "LANG2", Convert.ToInt32(new_qty - current_qty));
									}
									else if (new_qty < current_qty)
									{
										result = await add_To_Cart.Decrease_cart_method(product.id, "", "LANG2", Convert.ToInt32(current_qty - new_qty));
									}
								}
								else
								{
									// The bag has lines but none for this product, so the chosen
									// quantity is added as a new line.
									result = await add_To_Cart.add_to_cart_method(product.id, "", "LANG2", variant.VariantText);
								}

								if (result == "success")
								{
									// Gram labels are stored as the bare variant text, while
									// quantity labels get the "QTY   " prefix that the checks at
									// the top and the quantity parsing strip again.
									if (variant.VariantText.Contains("g"))
									{
										product_dt.Where(x => x.id == f.id).FirstOrDefault()
											.shoping_img_isvisible = false;
										product_dt.Where(x => x.id == f.id).FirstOrDefault()
											.grms_grid_isvisible = true;
										product_dt.Where(x => x.id == f.id).FirstOrDefault()
											.grms_lbl_text = variant.VariantText;
										product_dt.Where(x => x.id == f.id).FirstOrDefault()
											.VariantId = variant.VariantId;
									}
									else
									{
										product_dt.Where(x => x.id == f.id).FirstOrDefault()
											.shoping_img_isvisible = false;
										product_dt.Where(x => x.id == f.id).FirstOrDefault()
											.grms_grid_isvisible = true;
										product_dt.Where(x => x.id == f.id).FirstOrDefault()
											.grms_lbl_text = "QTY   " + variant.VariantText;
										product_dt.Where(x => x.id == f.id).FirstOrDefault()
											.VariantId = variant.VariantId;
									}
									if (Enumerable.Any(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack))
									{
										await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(base.Navigation, true);
									}
									try
									{
										added_to_fav_popup record = new added_to_fav_popup("Added To Bag");
										await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(base.Navigation, record, true);
										await Task.Delay(2000);
										await Rg.Plugins.Popup.Extensions.NavigationExtension.RemovePopupPageAsync(base.Navigation, record, true);
									}
									catch (Exception ex)
									{
										Task.Run(() => AnalyticsService.Report(ex, "Done_grms_tap", 700, "C:\\00_Projects\\BELVEVO Mobile Project\\SELLEREL\\SELLEREL\\Find_a_Gift_sub_category.xaml.cs"));
									}
								}
								else if (result == "outofstock")
								{
									if (Enumerable.Any(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack))
									{
										await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(base.Navigation, true);
									}
									try
									{
										added_to_fav_popup record = new added_to_fav_popup("Item is currently unavailable");
										await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(base.Navigation, record, true);
										await Task.Delay(2000);
										await Rg.Plugins.Popup.Extensions.NavigationExtension.RemovePopupPageAsync(base.Navigation, record, true);
									}
									catch (Exception ex)
									{
										Task.Run(() => AnalyticsService.Report(ex, "Done_grms_tap", 717, "C:\\00_Projects\\BELVEVO Mobile Project\\SELLEREL\\SELLEREL\\Find_a_Gift_sub_category.xaml.cs"));
									}
								}
								else if (result == "inactive")
								{
									if (Enumerable.Any(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack))
									{
										await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(base.Navigation, true);
									}
									try
									{
										added_to_fav_popup record = new added_to_fav_popup("Item is currently unavailable");
										await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(base.Navigation, record, true);
										await Task.Delay(2000);
										await Rg.Plugins.Popup.Extensions.NavigationExtension.RemovePopupPageAsync(base.Navigation, record, true);
									}
									catch (Exception ex)
									{
										Task.Run(() => AnalyticsService.Report(ex, "Done_grms_tap", 733, "C:\\00_Projects\\BELVEVO Mobile Project\\SELLEREL\\SELLEREL\\Find_a_Gift_sub_category.xaml.cs"));
									}
								}
								else if (Enumerable.Any(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack))
								{
									await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(base.Navigation, true);
								}
							}
							else
							{
								if (Enumerable.Any(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack))
								{
									await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(base.Navigation, true);
								}
								no_internet no_Internet = new no_internet("Please check your internet connection");
								await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(base.Navigation, no_Internet, true);
							}
						}
					}
				}
				// The picker is hidden and the selection cleared after every handled path,
				// including the no-change case; an exception skips these two steps.
				list_grams.IsVisible = false;
				ListView1.SelectedItem = null;
			}
			catch (Exception ex)
			{
				// The report runs on a separate task and is not awaited. Open popups are then
				// closed and a generic error popup replaces them.
				Task.Run(() => AnalyticsService.Report(ex, "Done_grms_tap", 759, "C:\\00_Projects\\BELVEVO Mobile Project\\SELLEREL\\SELLEREL\\Find_a_Gift_sub_category.xaml.cs"));
				if (Enumerable.Any(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack))
				{
					await Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(base.Navigation, true);
				}
				no_internet no_Internet2 = new no_internet("Something went wrong");
				await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(base.Navigation, no_Internet2, true);
			}
		}
	}
}
