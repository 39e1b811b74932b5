using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Linq;
using Xamarin.Forms;
using MultiLookup = System.Collections.Generic.List<SELLEREL.MultiLook>;

namespace SELLEREL
{
    /// <summary>
    /// Leads to a list of the available Variants for a selected Product.
    /// </summary>
    /// <remarks>
    /// This page takes the form of a forwarding destination,
    /// acting as an abstraction between the 'product' select and the eventual
    /// 'variant' select.
    /// </remarks>
    public partial class Find_a_Tea_sub_category : ContentPage
    {
        /// <summary>
        /// Product containing the Variants.
        /// </summary>
        TeaProduct tp;
        /// <summary>
        /// Collection of Variants.
        /// </summary>
        public MultiLookup gallery_new;
        /// <summary>
        /// List of Variants deemed to be 'limited edition'.
        /// </summary>
        public static MultiLookup ledition;
        /// <summary>
        /// List of Variants which are in stock.
        /// </summary>
        public static MultiLookup stockin;
        /// <summary>
        /// List of Variants which are not in stock.
        /// </summary>
        public static MultiLookup stockout;
        /// <summary>
        /// List of Variants associated with the current Product ordered by cost.
        /// </summary>
        public static MultiLookup cost;
        /// <summary>
        /// Contains the 'filtered' collection of Variants for the current Product.
        /// </summary>
        public static MultiLookup sortresult = new MultiLookup();
        /// <summary>
        /// Contains the result of a 'fuzzy' search through a 'Variant'.
        /// </summary>
        public static MultiLook product_sortresult;
        /// <summary>
        /// Current Variant.
        /// </summary>
        MultiLook mu_look;

        public Find_a_Tea_sub_category()
        {
            // The alert is shown without waiting for it, so the page is still built from the
            // already loaded product data.
            if (!CrossConnectivity.Current.IsConnected) DisplayAlert("Sorry", "No internet connection found.", "OK");

            // gallery.lastproductselected must already point at a valid index in new_productarray
            // before this page is created.
            tp = SELLEREL.gallery.new_productarray[SELLEREL.gallery.lastproductselected];
            // This copies the variants into a new list, so ordering or filtering here never
            // reorders tp.varients.
            gallery_new = (from px in tp.varients select px).ToList();
            // The filter lists are static, so a newer instance of this page replaces them for
            // every reader.
            ledition = (from px in gallery_new
                        where px.LimitedEdition == true
                        select px).ToList();

            // Count > 0 here and Count <= 0 below split the variants so each one lands in exactly
            // one list. A zero or negative Count counts as out of stock.
            stockin = (from px in gallery_new
                       where px.Count > 0
                       select px).ToList();
            stockout = (from px in gallery_new
                        where px.Count <= 0
                        select px).ToList();

            InitializeComponent();
            this.BindingContext = this;
            ShortList.ItemsSource = gallery_new;
            Title = "Choose Format";
        }

        /// <summary>
        /// Builds the cell shown for each Variant in the list.
        /// </summary>
        DataTemplate CreateVariantTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(0, 10, 0, 10) };
                // The background comes from each variant's bg_color, so the colour is set per row.
                grid.SetBinding(VisualElement.BackgroundColorProperty, "bg_color");

                var tap = new TapGestureRecognizer();
                tap.Tapped += grams_ItemSelected;
                grid.GestureRecognizers.Add(tap);

                var label = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 15,
                    TextColor = Color.FromRgb(138, 135, 134)
                };
                label.SetBinding(Label.TextProperty, "VariantText");
                grid.Children.Add(label);

                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// Builds the cell shown for each sort option in the list.
        /// </summary>
        DataTemplate CreateSortTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(0, 10, 0, 10) };

                var tap = new TapGestureRecognizer();
                tap.Tapped += short_ItemSelected;
                grid.GestureRecognizers.Add(tap);

                var label = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 15,
                    TextColor = Color.FromRgb(138, 135, 134)
                };
                // The label binds to sort_by, so items in the sort list must expose that member.
                label.SetBinding(Label.TextProperty, "sort_by");
                grid.Children.Add(label);

                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// Responds to the user clicking on an item within the list.
        /// </summary>
        async void grams_ItemSelected(object sender, EventArgs e)
        {
            // BindingContext of the tapped grid is the MultiLook shown in that cell.
            mu_look = (MultiLook)((View)sender).BindingContext;
            // This is set before the popup opens, so grams_gallery already holds the chosen
            // variant when the popup reads it.
            grams_gallery.mu_look = mu_look;

            await Navigation.PushPopupAsync(new GramDetailPopup(mu_look));
        }

        /// <summary>
        /// Responds to the user clicking on an item within the list to view a 'sort' page.
        /// </summary>
        async void short_ItemSelected(object sender, EventArgs e)
        {
            var s = (View)sender;

            // ClassId on the tapped view picks the option, "0" to "4". Any other value does
            // nothing.
            switch (s.ClassId)
            {
                case "0":
                    // Default sorting leaves sortresult as the previous option set it, or empty if
                    // no option has run yet.
                    await Navigation.PushPopupAsync(new SortingPopup("Default sorting", "Order", gallery_new));
                    break;

                case "1":
                    // sortresult shares the same list object as the filter list, not a copy.
                    sortresult = ledition;
                    await Navigation.PushPopupAsync(new SortingPopup("Limited edition", "Availability", ledition));
                    break;

                case "2":
                    sortresult = stockin;
                    await Navigation.PushPopupAsync(new SortingPopup("In stock", "Availability", stockin));
                    break;

                case "3":
                    sortresult = stockout;
                    await Navigation.PushPopupAsync(new SortingPopup("Out of stock", "Availability", stockout));
                    break;

                case "4":
                    // The cost order is rebuilt on every tap, so it follows the current
                    // gallery_new. OrderBy is stable, so equal costs keep their gallery order. For
                    // example, costs 5, 3, 5 come out as 3, then the first 5, then the second 5.
                    cost = (from px in gallery_new
                            orderby px.purchase_cost ascending
                            select px).ToList();
                    sortresult = cost;
                    await Navigation.PushPopupAsync(new SortingPopup("Cost per gram", "Cost per gram", cost));
                    break;

                default:
                    break;
            }
        }

    }
}
