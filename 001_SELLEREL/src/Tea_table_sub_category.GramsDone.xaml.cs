/*
 * Handles the tap that confirms a new weight or bag count for one product on this page, turning
 * the choice into a cart call and then updating the matching entry in product_dt. The choice comes
 * from ListView1, with an iOS fallback to Dt1. A value of "0g" or "0" removes the item; any other
 * value adds it, switches its weight variant, or changes its bag count by the difference, using a
 * freshly fetched cart to decide which. Each network path shows a loading popup first and clears
 * all popups before showing its result.
 */
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using SELLEREL.model.api_cls;
using static SELLEREL.model.api_cls.get_pure_cart;
using static SELLEREL.model.api_cls.loose_tea_api;
using SELLEREL.Service;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SELLEREL
{
    public partial class Tea_table_sub_category : ContentPage
    {
        /// <summary>
        /// The body is wrapped in one try block, so any exception, including format or null errors
        /// from the steps below, ends in the catch at the bottom, which shows "Something went
        /// wrong".
        /// </summary>
        private async void Done_grms_tap(System.Object sender, System.EventArgs e)
        {
            try
            {
					Product productdtitem = f;

				
					
				Variant grmsdta = (Variant)ListView1.SelectedItem;


					// On iOS an unset selection is replaced by the first Dt1 entry whose bg_color
					// equals this color string. If nothing is selected on another platform, or no
					// entry matches, grmsdta stays null and the check below throws into the outer
					// catch.
					if (Device.RuntimePlatform == "iOS" && grmsdta == null)
					{
						grmsdta = Dt1.Where(a => a.bg_color == "#E3D6D0")
                                               .FirstOrDefault();
                                               
					}





					// Work is done only if the choice differs from the current label, compared
					// both as is and with "QTY" removed and leading spaces trimmed. Example: a
					// label of "QTY   3" becomes "3", so choosing "3" again does nothing but close
					// the list.
					if (productdtitem.grms_lbl_text != grmsdta.VariantText && productdtitem.grms_lbl_text.Replace("QTY", "").TrimStart() != grmsdta.VariantText)
					{
						// "0g" and "0" are removal values: the first for a weight item, the second
						// for a bag-count item.
						if (grmsdta.VariantText == "0g" || grmsdta.VariantText == "0")
						{
							LoadingPopupPagemytwg loading = new LoadingPopupPagemytwg();
							await Navigation.PushPopupAsync(loading);

							// This check reads the login row with id 1. When its access token
							// equals "hello", the removal path only closes the loading popup,
							// while the add path below also shows no_account.
							if (App._sqLiteConnection.Get<SELLEREL.SQLite_AppSample.Login_sql>(1).access_token == "hello")
							{
								if (PopupNavigation.Instance.PopupStack.Any())
								{
									await Navigation.PopAllPopupAsync();
								}
							}
							else
							{
								string networkStatus = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
								if (networkStatus == "Connected")
								{
									model.common_method.add_to_cart obj = new model.common_method.add_to_cart();
									string responseString = "";

									if (grmsdta.VariantText == "0g")
									{
										// A weight item is removed using its stored VariantId,
										// with "1" as the amount.
										responseString = await obj.Del(productdtitem.id, productdtitem.VariantId, "1");
									}
									else
									{
										// selected_grms is not passed on; only existing_grms
										// reaches the call. Example: a label of "QTY   4" gives 4,
										// sent as "4". Text that is not a whole number makes
										// Convert.ToInt32 throw.
										double selected_grms = Convert.ToInt32(grmsdta.VariantText);
										double existing_grms = Convert.ToInt32(productdtitem.grms_lbl_text.Replace("QTY", "").TrimStart());

										responseString = await obj.Del(productdtitem.id, "", Convert.ToString(existing_grms));
									}

									if (responseString == "success")
									{
										// Each of these lookups takes the first product_dt entry
										// with the same id. If none exists, FirstOrDefault returns
										// null and the assignment throws. The label and VariantId
										// take the removal value, and the shopping image shows
										// again in place of the grams grid.
										product_dt.Where(x => x.id == f.id).FirstOrDefault().shoping_img_isvisible = true;
										product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_grid_isvisible = false;
										product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_lbl_text = grmsdta.VariantText;
										product_dt.Where(x => x.id == f.id).FirstOrDefault().VariantId = grmsdta.VariantId;

										if (PopupNavigation.Instance.PopupStack.Any())
										{
											await Navigation.PopAllPopupAsync();
										}

										// The confirmation popup stays up for 2 seconds. Its
										// errors are reported on a background task without being
										// awaited, so they never reach the outer catch.
										try
										{
											added_to_fav_popup added_fav = new added_to_fav_popup("Removed From Bag");
											await Navigation.PushPopupAsync(added_fav);
											await Task.Delay(2000);
											await Navigation.RemovePopupPageAsync(added_fav);
										}
										catch (Exception ex)
										{
                                                Task.Run(() => AnalyticsService.Report(ex));
										}
									}
									else
									{
										// Any reply other than "success" only closes the popups
										// and shows no message.
										if (PopupNavigation.Instance.PopupStack.Any())
										{
											await Navigation.PopAllPopupAsync();
										}
									}
								}
								else
								{
									if (PopupNavigation.Instance.PopupStack.Any())
									{
										await Navigation.PopAllPopupAsync();
									}
									no_internet no_Internet = new no_internet("Please check your internet connection");
									await Navigation.PushPopupAsync(no_Internet);
								}
							}
						}
						else
						{
							LoadingPopupPagemytwg loading = new LoadingPopupPagemytwg();
							await Navigation.PushPopupAsync(loading);

							if (App._sqLiteConnection.Get<SELLEREL.SQLite_AppSample.Login_sql>(1).access_token == "hello")
							{
								if (PopupNavigation.Instance.PopupStack.Any())
								{
									await Navigation.PopAllPopupAsync();
								}
								App.originPageName = "Tea_table_sub_category";
								no_account no_account = new no_account();
								await Navigation.PushPopupAsync(no_account);
							}
							else
							{
								string networkStatus = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
								if (networkStatus == "Connected")
								{
                                    model.common_method.add_to_cart _obj = new model.common_method.add_to_cart();
                                    // The cart is fetched fresh so the add-or-change decision uses
                                    // the server state. A null reply means the bag is empty, and so
                                    // is Dt_cart_obj.
                                    get_pure_cart.RootObject dta = await service.get_pure_cart_item();
									// Dt_cart_obj holds at most the one fetched cart, so Count ==
									// 0 below means the bag is empty.
									Dt_cart_obj.Clear();
									if (dta != null ) {
										Dt_cart_obj.Add(dta);
									}
									
									string responseString = "";
									model.common_method.add_to_cart add_To_Cart = new model.common_method.add_to_cart();

									// if weight
									if (grmsdta.VariantText.Contains("g"))
									{
										if (Dt_cart_obj.Count == 0)
										{
											responseString = await add_To_Cart.add_to_cart_method(productdtitem.id, grmsdta.VariantId, "LANG2", "1");

										}
										else if (Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == productdtitem.id).Any()) {


											OrderLines orderLine = Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == productdtitem.id).FirstOrDefault();

                                            responseString = await add_To_Cart.increase_decrease_gram_cart_method(productdtitem.id, orderLine.LineVariantId, orderLine.LineId, grmsdta.VariantId);
                                        }
										else
										{
											responseString = await add_To_Cart.add_to_cart_method(productdtitem.id, grmsdta.VariantId, "LANG2", "1");
										}
                                        
                                    }

									// if tea_bags
									else
									{
										// For bag counts, the chosen number is sent as the
										// quantity on a new line.
										if (Dt_cart_obj.Count == 0)
										{
											responseString = await add_To_Cart.add_to_cart_method(productdtitem.id, "", "LANG2", grmsdta.VariantText);
										}
										else if (Dt_cart_obj.FirstOrDefault().OrderLines.Where(x => x.LineProductId == productdtitem.id).Any())
										{
											// For an existing line, only the difference from the
											// count on the label is sent. Example: label "QTY   2"
											// and choice 5 sends an increase of 3; choice 1 sends
											// a decrease of 1. If neither branch runs,
											// responseString stays empty and the final else only
											// closes popups.
											if (Convert.ToInt32(grmsdta.VariantText) > Convert.ToInt32(productdtitem.grms_lbl_text.Replace("QTY", "").TrimStart()))
											{
												double selected_grms = Convert.ToInt32(grmsdta.VariantText);
												double existing_grms = Convert.ToInt32(productdtitem.grms_lbl_text.Replace("QTY", "").TrimStart());

												double increase_grms = selected_grms - existing_grms;

												responseString = await add_To_Cart.increase_cart_method(productdtitem.id, "", "LANG2", Convert.ToInt32(increase_grms));
											}
											else if (Convert.ToInt32(grmsdta.VariantText) < Convert.ToInt32(productdtitem.grms_lbl_text.Replace("QTY", "").TrimStart()))
											{
												double selected_grms = Convert.ToInt32(grmsdta.VariantText);
                                                double existing_grms = Convert.ToInt32(productdtitem.grms_lbl_text.Replace("QTY", "").TrimStart());

                                                double decrease_gms = existing_grms - selected_grms;

												responseString = await add_To_Cart.Decrease_cart_method(productdtitem.id, "", "LANG2", Convert.ToInt32(decrease_gms));
                                            }
										}
										else
										{
											responseString = await add_To_Cart.add_to_cart_method(productdtitem.id, "", "LANG2", grmsdta.VariantText);
										}

									}

									if (responseString == "success")
									{
										// Weight labels store the plain variant text.
										if (grmsdta.VariantText.Contains("g") == true)
										{
											product_dt.Where(x => x.id == f.id).FirstOrDefault().shoping_img_isvisible = false;
											product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_grid_isvisible = true;
											product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_lbl_text = grmsdta.VariantText;
                                            product_dt.Where(x => x.id == f.id).FirstOrDefault().VariantId = grmsdta.VariantId;

                                        }
										else {
                                            product_dt.Where(x => x.id == f.id).FirstOrDefault().shoping_img_isvisible = false;
                                            product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_grid_isvisible = true;
                                            // Bag labels get the prefix "QTY" and three spaces.
                                            // The removal of "QTY" and TrimStart at the comparison
                                            // above and at the Convert.ToInt32 calls turn this
                                            // label back into the bare number.
                                            product_dt.Where(x => x.id == f.id).FirstOrDefault().grms_lbl_text = "QTY" + "   " + grmsdta.VariantText;
                                            product_dt.Where(x => x.id == f.id).FirstOrDefault().VariantId = grmsdta.VariantId;

                                        }
                                        

										if (PopupNavigation.Instance.PopupStack.Any())
										{
											await Navigation.PopAllPopupAsync();
										}

										try
										{
											added_to_fav_popup added_fav = new added_to_fav_popup("Added To Bag");
											await Navigation.PushPopupAsync(added_fav);
											await Task.Delay(2000);
											await Navigation.RemovePopupPageAsync(added_fav);
										}
										catch (Exception ex)
										{
                                                Task.Run(() => AnalyticsService.Report(ex));
										}
									}

									else if (responseString == "outofstock")
									{
										if (PopupNavigation.Instance.PopupStack.Any())
										{
											await Navigation.PopAllPopupAsync();
										}
										try
										{
											added_to_fav_popup added_fav = new added_to_fav_popup("Item is currently unavailable");
											await Navigation.PushPopupAsync(added_fav);
											await Task.Delay(2000);
											await Navigation.RemovePopupPageAsync(added_fav);
										}
										catch (Exception ex)
										{
                                                Task.Run(() => AnalyticsService.Report(ex));
										}
									}
									else if (responseString == "inactive")
									{
										if (PopupNavigation.Instance.PopupStack.Any())
										{
											await Navigation.PopAllPopupAsync();
										}
										try
										{
											added_to_fav_popup added_fav = new added_to_fav_popup("Item is currently unavailable");
											await Navigation.PushPopupAsync(added_fav);
											await Task.Delay(2000);
											await Navigation.RemovePopupPageAsync(added_fav);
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
											await Navigation.PopAllPopupAsync();
										}
									}

								}
								else
								{
									// Without a connection, the loading popup is cleared before
									// no_internet is shown, so only the message stays on screen.
									if (PopupNavigation.Instance.PopupStack.Any())
									{
										await Navigation.PopAllPopupAsync();
									}
									no_internet no_Internet = new no_internet("Please check your internet connection");
									await Navigation.PushPopupAsync(no_Internet);
								}
							}
						}
					}

				

                // This runs after every path that reaches the end of the try, including the case
                // where no change was needed. On an exception it is skipped, and the list stays
                // open with its selection.
                list_grams.IsVisible = false;
                ListView1.SelectedItem = null;
            }
            catch (Exception ex)
            {
                    // The report runs on a background task and is not awaited, so it cannot delay
                    // or stop the popup cleanup and message that follow.
                    Task.Run(() => AnalyticsService.Report(ex));
                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopAllPopupAsync();
                }
                no_internet no_Internet = new no_internet("Something went wrong");
                await Navigation.PushPopupAsync(no_Internet);
            }
        }
    }
}
