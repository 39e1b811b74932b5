/*
 * Describes, as plain data holders, a cart or order record and its envelope: RootObject pairs an
 * OrderDTO with a ResponseStatus that carries a message and a code. OrderDTO holds order-level
 * money as several price groups, customer and delivery contact fields, custom field values and a
 * list of OrderLine, and each OrderLine holds its own Price2, TotalDiscount2 and UnitPrice groups.
 * No type here computes, validates or converts anything, so every total, VAT figure and formatted
 * string holds exactly what was assigned to it. Members that are never set keep their type
 * defaults: null for strings, objects, nested groups and lists, zero for doubles, false for bools
 * and DateTime.MinValue for dates. Code that reads these types has to handle those defaults.
 */
using System;
using System.Collections.Generic;
namespace SELLEREL.model.api_cls
{
    /// <summary>
    /// Acts only as a container with no instance members of its own, so the nested types are
    /// reached through names such as cart_and_order_get_final.RootObject, and an instance of the
    /// outer class carries no data.
    /// </summary>
    public class cart_and_order_get_final
    {
        public cart_and_order_get_final() { }
        /// <summary>
        /// Currency details of the order. Symbol, Code, CultureInfo and Name are all text, so
        /// turning CultureInfo into a System.Globalization.CultureInfo for formatting is left to
        /// whoever reads this object. IsDefault is false unless set.
        /// </summary>
        public class Currency
        {
            public string Symbol { get; set; }
            public string Code { get; set; }
            public string CultureInfo { get; set; }
            public bool IsDefault { get; set; }
            public string LanguageId { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Order-level price group. Its amount member is Price_double rather than Price because C#
        /// does not allow a member to share the name of its enclosing type, while the sibling
        /// groups, whose type names differ, can use Price. Anything that maps values onto these
        /// types by member name therefore meets a different name here.
        /// </summary>
        public class Price
        {
            public double Price_double { get; set; }
            /// <summary>
            /// Each number in the group has string companions (Formatted and FormattedNoSymbol).
            /// These are independent properties, so changing a number leaves its text unchanged
            /// until the text is set too.
            /// </summary>
            public string PriceFormatted { get; set; }
            public string PriceFormattedNoSymbol { get; set; }
            public double PricePIP { get; set; }
            /// <summary>
            /// PriceWithoutVAT, PriceWithVAT and VAT are stored separately, and nothing checks that
            /// the parts add up. For example, 100 without VAT and 20 VAT give 120 with VAT only if
            /// PriceWithVAT was also set to 120.
            /// </summary>
            public double PriceWithoutVAT { get; set; }
            public string PriceWithoutVATFormatted { get; set; }
            public string PriceWithoutVATFormattedNoSymbol { get; set; }
            public double PriceWithVAT { get; set; }
            public string PriceWithVATFormatted { get; set; }
            public string PriceWithVATFormattedNoSymbol { get; set; }
            public double VAT { get; set; }
            public string VATFormatted { get; set; }
            public string VATFormattedNoSymbol { get; set; }
            /// <summary>
            /// VATPercent is a plain double, and this type does not fix whether a twenty percent
            /// rate is held as 20 or 0.2. VATPercentFormatted carries its own text.
            /// </summary>
            public double VATPercent { get; set; }
            public string VATPercentFormatted { get; set; }
        }

        /// <summary>
        /// Order-level discount with the same fifteen members as the other string-formatted price
        /// groups. It is still a distinct type, so a TotalDiscount cannot be assigned to a Price2
        /// or TotalDiscount2 variable, and values must be copied member by member.
        /// </summary>
        public class TotalDiscount
        {
            public double Price { get; set; }
            public string PriceFormatted { get; set; }
            public string PriceFormattedNoSymbol { get; set; }
            public double PricePIP { get; set; }
            public double PriceWithoutVAT { get; set; }
            public string PriceWithoutVATFormatted { get; set; }
            public string PriceWithoutVATFormattedNoSymbol { get; set; }
            public double PriceWithVAT { get; set; }
            public string PriceWithVATFormatted { get; set; }
            public string PriceWithVATFormattedNoSymbol { get; set; }
            public double VAT { get; set; }
            public string VATFormatted { get; set; }
            public string VATFormattedNoSymbol { get; set; }
            public double VATPercent { get; set; }
            public string VATPercentFormatted { get; set; }
        }

        /// <summary>
        /// Order total before discounts, in the same shape as TotalDiscount. Nothing here derives
        /// it from Price and TotalDiscount, so each group keeps only what was assigned to it.
        /// </summary>
        public class TotalPriceWithoutDiscounts
        {
            public double Price { get; set; }
            public string PriceFormatted { get; set; }
            public string PriceFormattedNoSymbol { get; set; }
            public double PricePIP { get; set; }
            public double PriceWithoutVAT { get; set; }
            public string PriceWithoutVATFormatted { get; set; }
            public string PriceWithoutVATFormattedNoSymbol { get; set; }
            public double PriceWithVAT { get; set; }
            public string PriceWithVATFormatted { get; set; }
            public string PriceWithVATFormattedNoSymbol { get; set; }
            public double VAT { get; set; }
            public string VATFormatted { get; set; }
            public string VATFormattedNoSymbol { get; set; }
            public double VATPercent { get; set; }
            public string VATPercentFormatted { get; set; }
        }

        /// <summary>
        /// Unlike the groups above, the formatted members here are typed Object instead of string,
        /// so any value can sit in them. Readers need ToString or a cast before showing one, and a
        /// null stays null.
        /// </summary>
        public class TotalPriceWithoutDiscountsOrTaxes
        {
            public double Price { get; set; }
            public Object PriceFormatted { get; set; }
            public Object PriceFormattedNoSymbol { get; set; }
            public double PricePIP { get; set; }
            public double PriceWithoutVAT { get; set; }
            public Object PriceWithoutVATFormatted { get; set; }
            public Object PriceWithoutVATFormattedNoSymbol { get; set; }
            public double PriceWithVAT { get; set; }
            public Object PriceWithVATFormatted { get; set; }
            public Object PriceWithVATFormattedNoSymbol { get; set; }
            public double VAT { get; set; }
            public Object VATFormatted { get; set; }
            public Object VATFormattedNoSymbol { get; set; }
            public double VATPercent { get; set; }
            public Object VATPercentFormatted { get; set; }
        }

        /// <summary>
        /// Same Object-typed formatted members as TotalPriceWithoutDiscountsOrTaxes. The two are
        /// still separate types and cannot be swapped for each other.
        /// </summary>
        public class TotalPriceWithoutTaxes
        {
            public double Price { get; set; }
            public Object PriceFormatted { get; set; }
            public Object PriceFormattedNoSymbol { get; set; }
            public double PricePIP { get; set; }
            public double PriceWithoutVAT { get; set; }
            public Object PriceWithoutVATFormatted { get; set; }
            public Object PriceWithoutVATFormattedNoSymbol { get; set; }
            public double PriceWithVAT { get; set; }
            public Object PriceWithVATFormatted { get; set; }
            public Object PriceWithVATFormattedNoSymbol { get; set; }
            public double VAT { get; set; }
            public Object VATFormatted { get; set; }
            public Object VATFormattedNoSymbol { get; set; }
            public double VATPercent { get; set; }
            public Object VATPercentFormatted { get; set; }
        }

        /// <summary>
        /// Extra order fields, mostly free text. Dates, times and parcel size, volume and weight
        /// are strings rather than DateTime or numbers, so parsing and format checks happen
        /// wherever they are used. GiftPackaging, AddPersonalMessage and chkNewAddress are the only
        /// bools, and each defaults to false.
        /// </summary>
        public class OrderCustomFieldValues
        {
            public string DeliveryDate { get; set; }
            public string DeliveryTime { get; set; }
            public string SelfCollectionDate { get; set; }
            public string SelfCollectionLocation { get; set; }
            public string DeliveryInstructions { get; set; }
            public string ShippingMethodInstruction { get; set; }
            /// <summary>
            /// PersonalisedMessage, ToPersonalisedMessage and FromPersonalisedMessage are separate
            /// strings. Nothing here ties them to AddPersonalMessage, so a message can be present
            /// while that flag is false.
            /// </summary>
            public string PersonalisedMessage { get; set; }
            public string ToPersonalisedMessage { get; set; }
            public string FromPersonalisedMessage { get; set; }
            public bool GiftPackaging { get; set; }
            public bool AddPersonalMessage { get; set; }
            public string ShippingToCountry { get; set; }
            public string InvoiceNumber { get; set; }
            public string ParcelSize { get; set; }
            public string ParcelVolume { get; set; }
            public string ParcelWeight { get; set; }
            public string SelfCollectionTime { get; set; }
            public bool chkNewAddress { get; set; }
            public string SessionValue { get; set; }
            public string InvoiceDate { get; set; }
            public string VoucherNumber { get; set; }
        }

        /// <summary>
        /// Line-level price group used by OrderLine.Price. It has the same members as
        /// TotalDiscount, with an amount named Price, unlike the order-level Price type's
        /// Price_double.
        /// </summary>
        public class Price2
        {
            public double Price { get; set; }
            public string PriceFormatted { get; set; }
            public string PriceFormattedNoSymbol { get; set; }
            public double PricePIP { get; set; }
            public double PriceWithoutVAT { get; set; }
            public string PriceWithoutVATFormatted { get; set; }
            public string PriceWithoutVATFormattedNoSymbol { get; set; }
            public double PriceWithVAT { get; set; }
            public string PriceWithVATFormatted { get; set; }
            public string PriceWithVATFormattedNoSymbol { get; set; }
            public double VAT { get; set; }
            public string VATFormatted { get; set; }
            public string VATFormattedNoSymbol { get; set; }
            public double VATPercent { get; set; }
            public string VATPercentFormatted { get; set; }
        }

        /// <summary>
        /// Line-level discount used by OrderLine.TotalDiscount. It is kept apart from the
        /// order-level TotalDiscount, which has identical members.
        /// </summary>
        public class TotalDiscount2
        {
            public double Price { get; set; }
            public string PriceFormatted { get; set; }
            public string PriceFormattedNoSymbol { get; set; }
            public double PricePIP { get; set; }
            public double PriceWithoutVAT { get; set; }
            public string PriceWithoutVATFormatted { get; set; }
            public string PriceWithoutVATFormattedNoSymbol { get; set; }
            public double PriceWithVAT { get; set; }
            public string PriceWithVATFormatted { get; set; }
            public string PriceWithVATFormattedNoSymbol { get; set; }
            public double VAT { get; set; }
            public string VATFormatted { get; set; }
            public string VATFormattedNoSymbol { get; set; }
            public double VATPercent { get; set; }
            public string VATPercentFormatted { get; set; }
        }

        /// <summary>
        /// Price of one unit of a line, held beside Price2 for the whole line. Nothing here
        /// multiplies UnitPrice by Quantity: a line with UnitPrice.Price 5 and Quantity 3 shows 15
        /// in Price2 only if 15 was set there.
        /// </summary>
        public class UnitPrice
        {
            public double Price { get; set; }
            public string PriceFormatted { get; set; }
            public string PriceFormattedNoSymbol { get; set; }
            public double PricePIP { get; set; }
            public double PriceWithoutVAT { get; set; }
            public string PriceWithoutVATFormatted { get; set; }
            public string PriceWithoutVATFormattedNoSymbol { get; set; }
            public double PriceWithVAT { get; set; }
            public string PriceWithVATFormatted { get; set; }
            public string PriceWithVATFormattedNoSymbol { get; set; }
            public double VAT { get; set; }
            public string VATFormatted { get; set; }
            public string VATFormattedNoSymbol { get; set; }
            public double VATPercent { get; set; }
            public string VATPercentFormatted { get; set; }
        }

        /// <summary>
        /// One product line of an order. Its money sits in three nested groups (Price,
        /// TotalDiscount, UnitPrice) that start as null, so reading Price.PriceFormatted on a line
        /// with no Price assigned throws NullReferenceException.
        /// </summary>
        public class OrderLine
        {
            public string Attachment { get; set; }
            public bool Bom { get; set; }
            public string BomItemId { get; set; }
            /// <summary>
            /// Date and Modified are DateTime values and read as DateTime.MinValue when never set.
            /// </summary>
            public DateTime Date { get; set; }
            public string DiscountId { get; set; }
            public string GiftCardCode { get; set; }
            public string ProductImage { get; set; }
            public string Id { get; set; }
            public double ListId { get; set; }
            public DateTime Modified { get; set; }
            public string OrderId { get; set; }
            /// <summary>
            /// ParentLineId is a plain string. No member here links a line to its parent or checks
            /// that the id exists among the order's lines.
            /// </summary>
            public string ParentLineId { get; set; }
            /// <summary>
            /// Points and UnitPoints are only filled from JSON keys with exactly these
            /// spellings; renaming them breaks deserialization.
            /// </summary>
            public double Points { get; set; }
            public Price2 Price { get; set; }
            public string ProductId { get; set; }
            public string ProductName { get; set; }
            public string ProductNumber { get; set; }
            public string ProductVariantId { get; set; }
            public string ProductVariantText { get; set; }
            /// <summary>
            /// Quantity is a double, so it can hold fractional amounts such as 0.5 as well as whole
            /// counts.
            /// </summary>
            public double Quantity { get; set; }
            /// <summary>
            /// Reference is typed object and needs a cast or ToString before it is used as text.
            /// </summary>
            public Object Reference { get; set; }
            public TotalDiscount2 TotalDiscount { get; set; }
            public string Type { get; set; }
            public string UnitId { get; set; }
            public double UnitPoints { get; set; }
            public UnitPrice UnitPrice { get; set; }
            public double Volume { get; set; }
            public double Weight { get; set; }
            public string BoxNumber { get; set; }
            public string ParentProductId { get; set; }
            public string LooseTeaParentNo { get; set; }
            /// <summary>
            /// Gift and AllowGift are independent flags. Nothing stops Gift being true while
            /// AllowGift is false.
            /// </summary>
            public bool Gift { get; set; }
            public bool AllowGift { get; set; }
            public string DiscountType { get; set; }
           }

        /// <summary>
        /// Shipping cost in the same fifteen-member string-formatted shape. It is separate from the
        /// order's Price group, and nothing here states whether Price already includes it.
        /// </summary>
        public class ShippingFee
        {
            public double Price { get; set; }
            public string PriceFormatted { get; set; }
            public string PriceFormattedNoSymbol { get; set; }
            public double PricePIP { get; set; }
            public double PriceWithoutVAT { get; set; }
            public string PriceWithoutVATFormatted { get; set; }
            public string PriceWithoutVATFormattedNoSymbol { get; set; }
            public double PriceWithVAT { get; set; }
            public string PriceWithVATFormatted { get; set; }
            public string PriceWithVATFormattedNoSymbol { get; set; }
            public double VAT { get; set; }
            public string VATFormatted { get; set; }
            public string VATFormattedNoSymbol { get; set; }
            public double VATPercent { get; set; }
            public string VATPercentFormatted { get; set; }
        }

        /// <summary>
        /// Central order record. It carries totals twice: as nested groups (Price, TotalDiscount,
        /// ShippingFee and the three TotalPrice groups) and as the flat TotalPrice,
        /// TotalPriceFormatted and TotalPriceWithoutVatFormatted members. These are separate
        /// properties, and this type does not keep them equal.
        /// </summary>
        public class OrderDTO
        {
            public string Id { get; set; }
            public string OrderId { get; set; }
            /// <summary>
            /// Currency data also comes twice: CurrencyCode, CurrencyName and CurrencyRate are flat
            /// members beside the nested Currency object, and the two are not synchronised.
            /// </summary>
            public string CurrencyCode { get; set; }
            public string CurrencyName { get; set; }
            public double CurrencyRate { get; set; }
            public double Vat { get; set; }
            public ShippingFee ShippingFee { get; set; }
            public Currency Currency { get; set; }
            public Price Price { get; set; }
            public TotalDiscount TotalDiscount { get; set; }
            public TotalPriceWithoutDiscounts TotalPriceWithoutDiscounts { get; set; }
            public TotalPriceWithoutDiscountsOrTaxes TotalPriceWithoutDiscountsOrTaxes { get; set; }
            public TotalPriceWithoutTaxes TotalPriceWithoutTaxes { get; set; }
            public string LanguageId { get; set; }
            public string ShopId { get; set; }
            public string ShopName { get; set; }
            /// <summary>
            /// Complete, Deleted, IsCart, IsCartEditable and IsQuote are independent bools, so any
            /// combination can be stored, such as IsCart and Complete both true. Code that branches
            /// on order state has to decide which flag wins.
            /// </summary>
            public bool Complete { get; set; }
            /// <summary>
            /// CompletedDate is text, while Date and Modified are DateTime, so the two need
            /// different handling when shown or compared.
            /// </summary>
            public string CompletedDate { get; set; }
            public DateTime Date { get; set; }
            public bool Deleted { get; set; }
            public bool IsCart { get; set; }
            public bool IsCartEditable { get; set; }
            public bool IsQuote { get; set; }
            public DateTime Modified { get; set; }
            public string PaymentMethodId { get; set; }
            public double CaptureAmount { get; set; }
            public string Comment { get; set; }
            public double TotalPoints { get; set; }
            public string TotalPriceFormatted { get; set; }
            public double TotalPrice { get; set; }
            public string TotalPriceWithoutVatFormatted { get; set; }
            public double CustomerAccessUserId { get; set; }
            public string CustomerAccessUserUserName { get; set; }
            public string CustomerNumber { get; set; }
            /// <summary>
            /// Customer and Delivery contact fields come as matching sets of strings. Nothing
            /// copies customer details into the delivery ones, so an unset delivery field stays
            /// null rather than falling back to the customer's value.
            /// </summary>
            public string CustomerHouseNumber { get; set; }
            public string CustomerCompany { get; set; }
            public string CustomerInitials { get; set; }
            public string CustomerName { get; set; }
            public string CustomerFirstName { get; set; }
            public string CustomerSurname { get; set; }
            public string CustomerAddress { get; set; }
            public string CustomerAddress2 { get; set; }
            public string CustomerZip { get; set; }
            public string CustomerCity { get; set; }
            public string CustomerCountry { get; set; }
            public string CustomerCountryCode { get; set; }
            public string CustomerRegion { get; set; }
            public string CustomerPhone { get; set; }
            public string CustomerFax { get; set; }
            public string CustomerCell { get; set; }
            public string CustomerEmail { get; set; }
            public string DeliveryHouseNumber { get; set; }
            public string DeliveryCompany { get; set; }
            public string DeliveryInitials { get; set; }
            public string DeliveryName { get; set; }
            public string DeliveryFirstName { get; set; }
            public string DeliverySurname { get; set; }
            public string DeliveryAddress { get; set; }
            public string DeliveryAddress2 { get; set; }
            public string DeliveryZip { get; set; }
            public string DeliveryCity { get; set; }
            public string DeliveryCountry { get; set; }
            public string DeliveryCountryCode { get; set; }
            public string DeliveryRegion { get; set; }
            public string DeliveryPhone { get; set; }
            public string DeliveryFax { get; set; }
            public string DeliveryCell { get; set; }
            public string DeliveryEmail { get; set; }
            public OrderCustomFieldValues OrderCustomFieldValues { get; set; }
            /// <summary>
            /// VoucherStillValid is a string, not a bool, while the Has...Discount members beside
            /// it are bools that default to false.
            /// </summary>
            public string VoucherCode { get; set; }
            public string VoucherStillValid { get; set; }
            public bool HasVoucherDiscount { get; set; }
            public bool HasShippingDiscount { get; set; }
            public bool HasProductDiscount { get; set; }
            public string ShippingMethod { get; set; }
            public string ShippingMethodCountryCode { get; set; }
            public string ShippingMethodDescription { get; set; }
            public string ShippingMethodId { get; set; }
            public bool HavingSelfCollection { get; set; }
            public bool OnlyGourmet { get; set; }
            /// <summary>
            /// Null until assigned, so loops over it need a null check as well as handling an empty
            /// list.
            /// </summary>
            public List<OrderLine> OrderLines { get; set; }
        }

        /// <summary>
        /// Status text and code for the envelope. Code is a string, so checks against it are text
        /// comparisons, and nothing here says which values mean success.
        /// </summary>
        public class ResponseStatus
        {
            public string Message { get; set; }
            public string Code { get; set; }
        }

        /// <summary>
        /// Top of the shape. OrderDTO and ResponseStatus are reference types that stay null unless
        /// set, so a reader should check OrderDTO before walking into its groups.
        /// </summary>
        public class RootObject
        {
            public OrderDTO OrderDTO { get; set; }
            public ResponseStatus ResponseStatus { get; set; }
        }

    }
}
