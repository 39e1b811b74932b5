/*
 * A Xamarin.Forms page that downloads a JSON list of groups from App.Api plus the link passed in,
 * shows them in main_listview and, when an item's image is tapped, opens a sub-category page for
 * that group. The constructor starts the load, which shows a loading popup, binds the list, then
 * pops all popups, or swaps them for a message popup when offline or on any exception. The back
 * button and the back control both take the page off the navigation stack directly.
 */
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using SELLEREL.model.api_cls;
using static SELLEREL.model.api_cls.for_the_tea_table_cls;
using SELLEREL.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Tea_table : ContentPage
	{
		private string LINK;
		public ObservableCollection<Group> product_dt { get; set; }
		private IAPIService service { get; }
		public Tea_table(string link,string lbl_title)
		{
			InitializeComponent();
			service = new APIService();
			LINK = link;
			Title_lbl.Text = lbl_title;
			product_dt = new ObservableCollection<Group>();
			// Constructors cannot await, so the load starts unawaited and handles its own
			// exceptions inside.
			Tea_table_AppearingAsync();
		}
		private async void Tea_table_AppearingAsync()
		{
			LoadingPopupPage loadingPopupPage = new LoadingPopupPage(3);
			await Navigation.PushPopupAsync(loadingPopupPage);
			try
			{
				// Clearing the items and detaching ItemsSource makes a reload start from an empty
				// list.
				product_dt.Clear();
				main_listview.ItemsSource = null;
				string isnetconnected = CrossConnectivity.Current.IsConnected ? "Connected" : "No Connection";
				if (isnetconnected == "Connected")
				{
					var url = App.Api + LINK;
					var resp = await service.GetAsync(url);
					var Res = resp.ReturnData;
					RootObject RootData = JsonConvert.DeserializeObject<RootObject>(Res);
					foreach (Group Allp in RootData.Group)
					{
						Group I = new Group();
						I.TeaPhoto = App.Portal + Allp.AppImage;
						I.SubGroup = Allp.SubGroup;
						I.TeaLink = Allp.TeaLink;
						I.AppLink = Allp.AppLink;
						I.TeaName = Allp.TeaName;
						I.CategoryText = Allp.CategoryText;
						// Each item copies the current size of the placeholder image demoimg,
						// which is read here before it is hidden below.
						I.width_req = demoimg.Width;
						I.height_req = demoimg.Height;
						product_dt.Add(I);
					}
					demoimg.IsVisible = false;
					main_listview.ItemsSource = product_dt;
					// Popups are popped only when the stack holds one, so a pop is not attempted
					// on an empty stack.
					if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
					{
						await Navigation.PopAllPopupAsync();
					}
				}
				else
				{
					if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
					{
						await Navigation.PopAllPopupAsync();
					}
					no_internet progress_url_not_loaded_popup = new no_internet("Please check your internet connection");
					await Navigation.PushPopupAsync(progress_url_not_loaded_popup);
				}
			}
			catch (Exception ex)
			{
				ex.Report();
				if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
				{
					await Navigation.PopAllPopupAsync();
				}
				no_internet progress_url_not_loaded_popup = new no_internet("Something went wrong");
				await Navigation.PushPopupAsync(progress_url_not_loaded_popup);
			}
		}
		protected override bool OnBackButtonPressed()
		{
			// Returning true marks the back press as handled, so only this removal takes place.
			Navigation.RemovePage(this);
			return true;
		}

		private async void categoer_img_tap(object sender, EventArgs e)
		{
			Group I = null;
			try
			{
				var tapped = (CachedImage)sender;
				I = (Group)tapped.BindingContext;

				// ToLower makes the match case-insensitive, so "Tea Accessories" opens
				// Find_a_Tea_sub_category and every other name opens Tea_table_sub_category.
				if (I.TeaName.ToLower() == "tea accessories")
				{
					Navigation.PushAsync(new Find_a_Tea_sub_category(I.TeaName, true, null, I.AppLink, I.TeaPhoto,I.CategoryText,I.height_req,I.width_req));
				}
				else
				{
					await Navigation.PushAsync(new Tea_table_sub_category(I.TeaName, true, null, I.AppLink, I.TeaPhoto, I.CategoryText, I.height_req, I.width_req));
				}
			}
			catch (Exception ex)
			{
				ex.Report();
				if (Title_lbl.Text != "FOR THE TEA TABLE" && I?.TeaName != null)
				{
					if (I.TeaName.ToLower() == "tea accessories")
					{
						Navigation.PushAsync(new Find_a_Tea_sub_category(I.TeaName, true, null, I.AppLink, I.TeaPhoto, I.CategoryText, I.height_req, I.width_req));
					}
					else
					{
						await Navigation.PushAsync(new Tea_table_sub_category(I.TeaName, true, null, I.AppLink, I.TeaPhoto, I.CategoryText, I.height_req, I.width_req));
					}
				}
			}
		}

		private void backbutton_click(object sender, EventArgs e)
		{
			// Does the same as the hardware back button.
			Navigation.RemovePage(this);
		}
	}
}
