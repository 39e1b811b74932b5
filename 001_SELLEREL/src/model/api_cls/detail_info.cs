/*
 * Models one product's detail record as RootObject, with its attributes plus lists of Variant,
 * AlsoAvailableIn, YouMayAlsoLike, ExploreOtherSize, ExploreOtherColor and InTheSameCollection
 * entries that point to related items by link and image. Only Variant has behaviour: its bg_color
 * setter raises PropertyChanged, so a bound view can restyle one variant when that value changes.
 * The other types are plain holders. Some of them have the same shape but are still distinct
 * classes, so values cannot be passed between them without copying member by member.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Essentials;

using Xamarin.Forms;

namespace SELLEREL.model.api_cls
{
    public class detail_info
    {
        /// <summary>
        /// Every scalar here, including Price, Stock and the dates, is a string, so arithmetic,
        /// comparison or date handling needs parsing where it is used, with null or non-numeric
        /// text handled there. The list properties stay null until assigned, so code iterating
        /// Variants or the related lists must check for null as well as for an empty list.
        /// </summary>
        public class RootObject
        {


            public string ID { get; set; }
            public string Title { get; set; }
            public string Number { get; set; }
            public string ProductMicroCode { get; set; }
            public string ProductBELVEVOCode { get; set; }

            public string CurrencyCode { get; set; }

            public string CurrencyName { get; set; }
            /// <summary>
            /// Price and PriceFormatted are independent strings; setting one does not update the
            /// other, so code that changes a price must set both.
            /// </summary>
            public string Price { get; set; }

            public string PriceFormatted { get; set; }
            public string VATPercentFormatted { get; set; }
            public string PointPrice { get; set; }
            public string Stock { get; set; }
            public string StockNotAvailable { get; set; }
            public string ProductCapacity { get; set; }
            public string ProductColour { get; set; }
            public string ProductSize { get; set; }
            public string ProductIsSet { get; set; }
            public string SelleRelCollections { get; set; }
            public string PredominantFlavours { get; set; }
            public string SeasonalHarvestTeas { get; set; }
            public string TeasForEveryOccasion { get; set; }
            public string TeasForEveryTimeOfTheDay { get; set; }
            public string VarietiesOfTea { get; set; }
            public string Materials { get; set; }
            public string TypeOfAccessory { get; set; }
            public string ItemClassification { get; set; }
            public string ExcludeFromImporting { get; set; }
            public string ChooseATin { get; set; }
            public string IsATin { get; set; }
            public string ProductState { get; set; }
            public string LastPickupDate { get; set; }
            public string MaxNumberForQTYDropdown { get; set; }
            public string ProductNumberOfPurchased { get; set; }
            public string ProductPopularity { get; set; }
            public string ProductRating { get; set; }
            public string Searchable { get; set; }
            public string SetLimit { get; set; }
            public string ProductDate { get; set; }
            /// <summary>
            /// VariantId and VariantText are plain strings next to the Variants list; no member
            /// ties them to an entry in it, so any match against Variant.ID happens in calling
            /// code.
            /// </summary>
            public string VariantId { get; set; }
            public string VariantText { get; set; }

            public List<Variant> Variants { get; set; }
            public List<AlsoAvailableIn> AlsoAvailableIn { get; set; }


            public string ImageLarge { get; set; }
            public string ImageMedium { get; set; }
            public string ImageSmall { get; set; }
            public string AddtoBag { get; set; }
            public string AddtoFavourite { get; set; }
            public string Description { get; set; }
            public string ProductTeaPreparation { get; set; }
            public string ProductIngredient { get; set; }
            public string ProductContentOfGift { get; set; }
            public string CountryOfOrigin { get; set; }
            public string Video { get; set; }
            public List<YouMayAlsoLike> YouMayAlsoLike { get; set; }
            public List<ExploreOtherSize> ExploreOtherSizes { get; set; }
            public List<ExploreOtherColor> ExploreOtherColors { get; set; }
            public List<InTheSameCollection> InTheSameCollection { get; set; }
            public string ProductUrl { get; set; }
            



        }

        /// <summary>
        /// Only bg_color raises PropertyChanged; ID, Name, Price and PriceFormatted are
        /// auto-properties, so changing them after binding does not notify listeners.
        /// </summary>
        public class Variant:INotifyPropertyChanged
        {
            public string ID { get; set; }

            public string Name { get; set; }
            public string Price { get; set; }
            public string PriceFormatted { get; set; }


            /// <summary>
            /// _bg_color is a public auto-property that backs bg_color; assigning it directly skips
            /// the change notification, so views bound to bg_color keep the old value until
            /// bg_color itself is set.
            /// </summary>
            public string _bg_color { get; set; }
            public string bg_color
            {
                set
                {
                    // String inequality compares by value: setting "red" twice raises one event,
                    // and assigning null when the value is already null raises none.
                    if (_bg_color != value)
                    {
                        _bg_color = value;
                        OnPropertyChanged("bg_color");
                    }
                }
                get { return _bg_color; }
            }

            public event PropertyChangedEventHandler PropertyChanged;
            protected virtual void OnPropertyChanged(string propertyName)
            {
                // The null-conditional call reads the event field once, so raising does nothing
                // when no handler is attached and does not fail if a handler unsubscribes between
                // the check and the call.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            
        }

        /// <summary>
        /// ExploreOtherSize, ExploreOtherColor and InTheSameCollection declare the same ten string
        /// members but are separate classes, so a list of one cannot be assigned to a property
        /// typed as another.
        /// </summary>
        public class ExploreOtherSize
        {
            public string ID { get; set; }
            public string Title { get; set; }
            public string Size { get; set; }
            public string Color { get; set; }
            public string Price { get; set; }
            public string PriceFormatted { get; set; }
            public string StockNotAvailable { get; set; }
            public string ItemClassification { get; set; }
            public string Link { get; set; }
            public string Image { get; set; }
        }

        public class ExploreOtherColor
        {
            public string ID { get; set; }
            public string Title { get; set; }
            public string Size { get; set; }
            public string Color { get; set; }
            public string Price { get; set; }
            public string PriceFormatted { get; set; }
            public string StockNotAvailable { get; set; }
            public string ItemClassification { get; set; }
            public string Link { get; set; }
            public string Image { get; set; }
        }

        /// <summary>
        /// AlsoAvailableIn and YouMayAlsoLike carry CurrencySymbol and a raw Price instead of
        /// PriceFormatted, so showing a price means combining the two strings.
        /// </summary>
        public class AlsoAvailableIn
        {
            public string ID { get; set; }
            public string Title { get; set; }
            public string CurrencySymbol { get; set; }
            public string Price { get; set; }
            public string Image { get; set; }
            public string Link { get; set; }
        }

        public class YouMayAlsoLike
        {
            public string ID { get; set; }
            public string Title { get; set; }
            public string CurrencySymbol { get; set; }
            public string Price { get; set; }
            public string Image { get; set; }
            public string Link { get; set; }
        }

        public class InTheSameCollection
        {
            public string ID { get; set; }
            public string Title { get; set; }
            public string Size { get; set; }
            public string Color { get; set; }
            public string Price { get; set; }
            public string PriceFormatted { get; set; }
            public string StockNotAvailable { get; set; }
            public string ItemClassification { get; set; }
            public string Link { get; set; }
            public string Image { get; set; }
        }
    }
}
