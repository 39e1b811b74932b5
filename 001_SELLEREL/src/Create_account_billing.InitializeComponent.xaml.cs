/*
 * Builds the billing-account page's view tree from its XAML markup and binds each named element to
 * a field of the same name. Those elements form four near-identical address blocks, one unprefixed
 * and three prefixed b1 to b3, plus two pop-up lists, an add-another control and a message area.
 * The lookups need the name scope that exists only after the markup is loaded, so loading must
 * come first. The template factories give both lists the same item look and differ only in the
 * item property each label is bound to.
 */
using FFImageLoading.Forms;
using Plugin.Geolocator;
using Plugin.Messaging;
using Plugin.Permissions;
using Rg.Plugins.Popup.Extensions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using SELLEREL.CustomRender;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELLEREL
{
    public partial class Create_account_billing : ContentPage
    {
		private void __InitComponentRuntime()
		{
			// Loading the markup creates the elements and registers every x:Name in the page's
			// name scope. Each FindByName call below searches that scope, so running any lookup
			// before this line would find nothing.
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::SELLEREL.Create_account_billing));
			// Each string must match an x:Name in the markup exactly. A name the markup doesn't
			// declare yields null, and the type argument must fit the element that carries the
			// name.
			Header = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>((global::Xamarin.Forms.Element)this, "Header");
			Title_lbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>((global::Xamarin.Forms.Element)this, "Title_lbl");
			search_stack_img = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>((global::Xamarin.Forms.Element)this, "search_stack_img");
			// The unprefixed entries and labels from here to the contact number make up the first
			// address block. The b1, b2 and b3 groups repeat the same eleven fields in the same
			// order.
			b_email = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b_email");
			b_type_lbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>((global::Xamarin.Forms.Element)this, "b_type_lbl");
			b_lname = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b_lname");
			b_fname = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b_fname");
			b_Countrylbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>((global::Xamarin.Forms.Element)this, "b_Countrylbl");
			b_postal_code = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b_postal_code");
			b_addr_line1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b_addr_line1");
			b_addr_line2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b_addr_line2");
			b_city = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b_city");
			b_state = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b_state");
			b_cty_code = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b_cty_code");
			b_area_code = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b_area_code");
			b_contact_no = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b_contact_no");
			// The bill_1 container is looked up together with check_box_img and btn_close, ahead
			// of the b1 fields. Each later block pairs its container with one numbered checkbox
			// image: bill_2 with check_box_img2, bill_3 with check_box_img3.
			bill_1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>((global::Xamarin.Forms.Element)this, "bill_1");
			check_box_img = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::FFImageLoading.Forms.CachedImage>((global::Xamarin.Forms.Element)this, "check_box_img");
			btn_close = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::FFImageLoading.Forms.CachedImage>((global::Xamarin.Forms.Element)this, "btn_close");
			b1_email = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b1_email");
			b1_type_lbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>((global::Xamarin.Forms.Element)this, "b1_type_lbl");
			b1_lname = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b1_lname");
			b1_fname = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b1_fname");
			b1_Countrylbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>((global::Xamarin.Forms.Element)this, "b1_Countrylbl");
			b1_postal_code = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b1_postal_code");
			b1_addr_line1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b1_addr_line1");
			b1_addr_line2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b1_addr_line2");
			b1_city = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b1_city");
			b1_state = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b1_state");
			b1_cty_code = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b1_cty_code");
			b1_area_code = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b1_area_code");
			b1_contact_no = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b1_contact_no");
			// Second repeated block, fetched with the same field pattern as the b1 group.
			bill_2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>((global::Xamarin.Forms.Element)this, "bill_2");
			check_box_img2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::FFImageLoading.Forms.CachedImage>((global::Xamarin.Forms.Element)this, "check_box_img2");
			b2_email = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b2_email");
			b2_type_lbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>((global::Xamarin.Forms.Element)this, "b2_type_lbl");
			b2_lname = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b2_lname");
			b2_fname = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b2_fname");
			b2_Countrylbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>((global::Xamarin.Forms.Element)this, "b2_Countrylbl");
			b2_postal_code = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b2_postal_code");
			b2_addr_line1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b2_addr_line1");
			b2_addr_line2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b2_addr_line2");
			b2_city = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b2_city");
			b2_state = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b2_state");
			b2_cty_code = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b2_cty_code");
			b2_area_code = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b2_area_code");
			b2_contact_no = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b2_contact_no");
			// Third repeated block, fetched with the same field pattern as the b1 and b2 groups.
			bill_3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>((global::Xamarin.Forms.Element)this, "bill_3");
			check_box_img3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::FFImageLoading.Forms.CachedImage>((global::Xamarin.Forms.Element)this, "check_box_img3");
			b3_email = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b3_email");
			b3_type_lbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>((global::Xamarin.Forms.Element)this, "b3_type_lbl");
			b3_lname = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b3_lname");
			b3_fname = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b3_fname");
			b3_Countrylbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>((global::Xamarin.Forms.Element)this, "b3_Countrylbl");
			b3_postal_code = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b3_postal_code");
			b3_addr_line1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b3_addr_line1");
			b3_addr_line2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b3_addr_line2");
			b3_city = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b3_city");
			b3_state = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b3_state");
			b3_cty_code = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b3_cty_code");
			b3_area_code = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b3_area_code");
			b3_contact_no = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>((global::Xamarin.Forms.Element)this, "b3_contact_no");
			// The add-another control is a Grid, not a Button, so it is fetched as a Grid. Any tap
			// handling has to be attached to it as a gesture.
			add_another_btn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>((global::Xamarin.Forms.Element)this, "add_another_btn");
			// Each list sits inside its own StackLayout. The country list's container is
			// country_list, and the type list's container is type_list, looked up just below.
			country_list = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>((global::Xamarin.Forms.Element)this, "country_list");
			ListView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView>((global::Xamarin.Forms.Element)this, "ListView");
			type_list = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>((global::Xamarin.Forms.Element)this, "type_list");
			ListView1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView>((global::Xamarin.Forms.Element)this, "ListView1");
			// The message area is a Grid holding the msg_txt label, so its visibility and its text
			// are separate fields.
			success_msg_stack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>((global::Xamarin.Forms.Element)this, "success_msg_stack");
			msg_txt = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>((global::Xamarin.Forms.Element)this, "msg_txt");
		}

		// Item template of the country list (ListView).
		private global::Xamarin.Forms.DataTemplate CountryItemTemplate()
		{
			// Each country row's label is bound to the item's CountryName property. An item
			// without that property leaves the label text unset rather than throwing.
			return CreateListItemTemplate("CountryName");
		}

		// Item template of the address type list (ListView1).
		private global::Xamarin.Forms.DataTemplate TypeItemTemplate()
		{
			// Type rows use the same cell layout as country rows but bind to the item's txt
			// property.
			return CreateListItemTemplate("txt");
		}

		/// <summary>
		/// Static because the template depends only on the binding path passed in. The path is
		/// resolved against each cell's BindingContext, which a ListView sets to the item that row
		/// shows.
		/// </summary>
		private static global::Xamarin.Forms.DataTemplate CreateListItemTemplate(string bindingPath)
		{
			// The lambda runs once for every cell the list creates, so each row gets its own
			// label, layout and cell. A view can only have one parent, so sharing one label across
			// rows would not work.
			return new global::Xamarin.Forms.DataTemplate(() =>
			{
				var label = new global::Xamarin.Forms.Label
				{
					// CenterAndExpand on both axes, together with the centred text alignment,
					// keeps the text in the middle of the row.
					HorizontalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand,
					VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center,
					VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand,
					FontSize = 15,
					TextColor = global::Xamarin.Forms.Color.FromHex("#8A8786")
				};
				// The binding goes through a string path, so a misspelled path shows up only as
				// empty rows at run time, not as a build error.
				label.SetBinding(global::Xamarin.Forms.Label.TextProperty, bindingPath);

				// The 10-unit top and bottom padding, with 0 at the sides, sets the space above
				// and below each label inside the row.
				var layout = new global::Xamarin.Forms.StackLayout
				{
					Padding = new global::Xamarin.Forms.Thickness(0, 10, 0, 10)
				};
				layout.Children.Add(label);

				// CustomViewCell is used in place of a plain ViewCell so the bindable property set
				// below can be given per cell.
				var cell = new global::SELLEREL.CustomRender.CustomViewCell();
				// The value is set inside the lambda, so every cell created from the template
				// carries the same colour.
				cell.SetValue(global::SELLEREL.CustomRender.CustomViewCell.SelectedItemBackgroundColorProperty, global::Xamarin.Forms.Color.FromHex("#E3D6D0"));
				// The layout becomes the cell's content only after it is fully built, so the cell
				// is returned with its label already attached and bound.
				cell.View = layout;
				return cell;
			});
		}
    }
}
