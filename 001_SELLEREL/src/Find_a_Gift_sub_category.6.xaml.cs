/*
 * Builds the gift sub-category page's view at run time. It loads the page's XAML markup into this
 * ContentPage instance, then looks up each named element in the resulting name scope. Each element
 * is stored in a field so the rest of the partial class can reach the headers, lists, search
 * controls, error area, loader and footer. The lookups only work once the XAML load has registered
 * the names, so the load must come first, and every string must match an x:Name in the markup.
 */
using FFImageLoading.Forms;

using Newtonsoft.Json;

using Plugin.Connectivity;

using Rg.Plugins.Popup.Services;

using System.Net.Http;

using SELLEREL.CustomRender;
using SELLEREL.Helpers;
using SELLEREL.model;
using SELLEREL.model.api_cls.loose_tea_api;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
	public partial class Find_a_Gift_sub_category : ContentPage
	{
		#region view_constuctor
		/// <summary>
		/// Must run before any code that touches the control fields, because until it finishes
		/// every one of them still holds its default of null.
		/// </summary>
		private void __InitComponentRuntime()
		{
			// Parses the XAML tied to this page type and creates the element tree with this page
			// as its root; every lookup below depends on the names this call registers.
			Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(Find_a_Gift_sub_category));
			// Each FindByName call casts the element it finds to the requested type, so the
			// generic argument has to match the element type declared in the markup.
			this.Header = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>((global::Xamarin.Forms.Element)(object)this, "Header");
			this.default_header = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>((global::Xamarin.Forms.Element)(object)this, "default_header");
			this.Title_lbl = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>((global::Xamarin.Forms.Element)(object)this, "Title_lbl");
			// Cached images come from FFImageLoading rather than Xamarin.Forms, so the type is
			// fully qualified with that library's namespace.
			this.search_stack_img = Xamarin.Forms.NameScopeExtensions.FindByName<FFImageLoading.Forms.CachedImage>((global::Xamarin.Forms.Element)(object)this, "search_stack_img");
			this.search_header = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>((global::Xamarin.Forms.Element)(object)this, "search_header");
			this.enter_search = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)(object)this, "enter_search");
			this.main_layout = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>((global::Xamarin.Forms.Element)(object)this, "main_layout");
			this.sort_lbl = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>((global::Xamarin.Forms.Element)(object)this, "sort_lbl");
			this.up_down_price_arrow = Xamarin.Forms.NameScopeExtensions.FindByName<FFImageLoading.Forms.CachedImage>((global::Xamarin.Forms.Element)(object)this, "up_down_price_arrow");
			// The name suggests a list view, but the element is fetched as a ScrollView; the field
			// type follows the actual element, not the name.
			this.refine_result_string_listview = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ScrollView>((global::Xamarin.Forms.Element)(object)this, "refine_result_string_listview");
			this.st_lv = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>((global::Xamarin.Forms.Element)(object)this, "st_lv");
			// Fetched with the app's own ListView subclass from the CustomRender namespace, so
			// that type must match the element declared in the markup.
			this.loose_listview = Xamarin.Forms.NameScopeExtensions.FindByName<SELLEREL.CustomRender.Listview_scroll_to_top>((global::Xamarin.Forms.Element)(object)this, "loose_listview");
			// back_to_top and Botom_bar are resolved from the SELLEREL namespace, so they need no
			// qualification, unlike the other controls here.
			this.bck_2_top = Xamarin.Forms.NameScopeExtensions.FindByName<back_to_top>((global::Xamarin.Forms.Element)(object)this, "bck_2_top");
			this.list_grams = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>((global::Xamarin.Forms.Element)(object)this, "list_grams");
			this.ListView1 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ListView>((global::Xamarin.Forms.Element)(object)this, "ListView1");
			this.short_list = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>((global::Xamarin.Forms.Element)(object)this, "short_list");
			this.ListView2 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ListView>((global::Xamarin.Forms.Element)(object)this, "ListView2");
			this.main_search_layout = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>((global::Xamarin.Forms.Element)(object)this, "main_search_layout");
			this.Refine_listview = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ListView>((global::Xamarin.Forms.Element)(object)this, "Refine_listview");
			this.error_stack = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>((global::Xamarin.Forms.Element)(object)this, "error_stack");
			this.error_lbl = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>((global::Xamarin.Forms.Element)(object)this, "error_lbl");
			this.search_loader_stack = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>((global::Xamarin.Forms.Element)(object)this, "search_loader_stack");
			this.im = Xamarin.Forms.NameScopeExtensions.FindByName<FFImageLoading.Forms.CachedImage>((global::Xamarin.Forms.Element)(object)this, "im");
			this.footer = Xamarin.Forms.NameScopeExtensions.FindByName<Botom_bar>((global::Xamarin.Forms.Element)(object)this, "footer");
			// Any control added to the markup that code needs must get its own lookup here, or its
			// field stays null.
			this.search_footer = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>((global::Xamarin.Forms.Element)(object)this, "search_footer");
		}
		#endregion
	}
}
