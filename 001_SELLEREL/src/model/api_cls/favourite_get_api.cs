/*
 * Models a saved product list: RootObject holds the list's metadata, an AccessUserId, its
 * publishing state and the Products it contains. Each Product names the product and variant and
 * carries a note, a quantity and a sort position. product_info_details is a separate detail record
 * close in shape to detail_info.RootObject. No type here calls another or holds logic, so any link
 * between a Product and its details runs through matching id strings in calling code.
 */
using System;
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class favourite_get_api
    {
        public class Product
        {
            /// <summary>
            /// ListId is an int like RootObject.ListId, while ProductId and ProductVariantId are
            /// strings, so comparing them with ids from other records needs string comparison
            /// rather than numeric comparison.
            /// </summary>
            public int ListId { get; set; }
            public string ProductId { get; set; }
            public string ProductNumber { get; set; }
            public string ProductName { get; set; }
            public string ProductImage { get; set; }
            public string ProductVariantId { get; set; }
            public string ProductLanguageId { get; set; }
            public string Note { get; set; }
            public string ProductReferenceUrl { get; set; }
            /// <summary>
            /// Quantity and SortOrder are ints and default to 0, so a Product built without them
            /// reads as quantity 0 and sort order 0.
            /// </summary>
            public int Quantity { get; set; }
            public int SortOrder { get; set; }

            /// <summary>
            /// Price, currency and variant name are strings, so any total over Products requires
            /// parsing ProductPrice for each item.
            /// </summary>
            public string ProductPrice { get; set; }
            public string ProductCurrency { get; set; }
            public string ProductCurrencySymbol { get; set; }
            public string ProductVariantName { get; set; }

            /// <summary>
            /// Connection and Transaction are typed as object, so any use needs a cast to a
            /// concrete type and a null check.
            /// </summary>
            public object Connection { get; set; }
            public object Transaction { get; set; }
            public int ID { get; set; }
            public bool IsNew { get; set; }
        }

        public class RootObject
        {
            public int ListId { get; set; }
            public int AccessUserId { get; set; }
            public string Name { get; set; }
            public bool IsPublished { get; set; }
            /// <summary>
            /// PublishedToDate is a non-nullable DateTime; when left unset it holds
            /// DateTime.MinValue rather than null.
            /// </summary>
            public DateTime PublishedToDate { get; set; }
            public string Type { get; set; }
            public bool IsDefault { get; set; }
            public string Description { get; set; }
            public string PublishedId { get; set; }
            public List<Product> Products { get; set; }


            /// <summary>
            /// ProductsCount and ProductsQuantity are stored values and are not computed from
            /// Products; after entries are added or removed they keep their old values, so a list
            /// with Products.Count of 3 can still report ProductsCount 2 until it is set again.
            /// </summary>
            public int ProductsCount { get; set; }
            public int ProductsQuantity { get; set; }


            public object Connection { get; set; }
            public object Transaction { get; set; }
            public int ID { get; set; }
            public bool IsNew { get; set; }

            
        }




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

        /// <summary>
        /// Lacks the Variants, Explore and InTheSameCollection lists of detail_info.RootObject and
        /// holds a single string Varient instead. Its AlsoAvailableIn and YouMayAlsoLike use this
        /// class's own nested types, so values from detail_info must be copied member by member.
        /// </summary>
        public class product_info_details
        {
            public string ID { get; set; }
            public string Title { get; set; }
            public string Number { get; set; }
            public string ProductMicroCode { get; set; }
            public string ProductBELVEVOCode { get; set; }
            public string CurrencyCode { get; set; }
            public string CurrencyName { get; set; }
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
            public string ProductDate { get; set; }
            public string Varient { get; set; }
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
            public List<AlsoAvailableIn> AlsoAvailableIn { get; set; }
            public List<YouMayAlsoLike> YouMayAlsoLike { get; set; }
        }
    }
}
