/*
 * Describes past orders. RootObject is one order with its ids, dates, state, payment and shipping
 * choices, currency, customer and delivery contacts, VAT-split totals and fees, an
 * OrderCustomFieldValues record of delivery and gift choices, and a list of OrderLine entries.
 * Each OrderLine holds one product line with its quantity, prices, VAT and discounts. No member
 * computes anything: every total is stored as assigned, and nothing here keeps the lines' amounts
 * in step with the order's totals.
 */
using System;
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class my_order_history_cls
    {
        /// <summary>
        /// OrderCustomFieldValues mixes text and bool fields: strings stay null when never set,
        /// while GiftPackaging, AddPersonalMessage and chkNewAddress fall back to false.
        /// </summary>
        public class OrderCustomFieldValues
        {
            /// <summary>
            /// Delivery, collection and invoice dates and times are plain strings, so ordering them
            /// needs parsing rather than text comparison; for example, "10/1" sorts before "9/1" as
            /// text.
            /// </summary>
            public string DeliveryDate { get; set; }
            public string DeliveryTime { get; set; }
            public string SelfCollectionDate { get; set; }
            public string SelfCollectionLocation { get; set; }
            public string DeliveryInstructions { get; set; }
            public string ShippingMethodInstruction { get; set; }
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

        public class OrderLine
        {
            /// <summary>
            /// LineId is typed object, so it can hold a number or a string, and callers must check
            /// its runtime type before casting.
            /// </summary>
            public object LineId { get; set; }
            public string LineCartId { get; set; }
            public string LineParentLineId { get; set; }
            /// <summary>
            /// LineDate, LineModifiedDate and LineModified are non-nullable DateTime; when never
            /// set they hold DateTime.MinValue rather than null, so a missing date shows as year 1.
            /// </summary>
            public DateTime LineDate { get; set; }
            public DateTime LineModifiedDate { get; set; }
            public string LineProductNumber { get; set; }
            public string LineProductId { get; set; }
            public string LineProductImage { get; set; }
            public string LineVariantId { get; set; }
            public string LineProductName { get; set; }
            public string LineVariantText { get; set; }
            /// <summary>
            /// Money and measures are double, so sums can show binary rounding; for example, 0.1 +
            /// 0.2 gives 0.30000000000000004, so round before display or comparison.
            /// </summary>
            public double LineUnitPrice { get; set; }
            public double LineVatPercent { get; set; }
            public double LineVATPrice { get; set; }
            /// <summary>
            /// LineQuantity is a double, so it can carry a fractional amount, and casting it to int
            /// truncates, for example 2.5 to 2.
            /// </summary>
            public double LineQuantity { get; set; }
            public string LineType { get; set; }
            public double LineWeight { get; set; }
            public double LineVolume { get; set; }
            /// <summary>
            /// The WithVAT, WithoutVAT, VAT and VATPercent groups are stored independently, so
            /// setting one does not update the others.
            /// </summary>
            public double LinePriceWithVAT { get; set; }
            public double LinePriceWithoutVAT { get; set; }
            public double LinePriceVAT { get; set; }
            public double LinePriceVATPercent { get; set; }
            public double LineUnitPriceWithVAT { get; set; }
            public double LineUnitPriceWithoutVAT { get; set; }
            public double LineUnitPriceVAT { get; set; }
            public double LineUnitPriceVATPercent { get; set; }
            /// <summary>
            /// Discount totals use the same four-way VAT split as the prices.
            /// </summary>
            public double LineTotalDiscountWithVAT { get; set; }
            public double LineTotalDiscountWithoutVAT { get; set; }
            public double LineTotalDiscountVAT { get; set; }
            public double LineTotalDiscountVATPercent { get; set; }
            public string LineDiscountId { get; set; }
            public string LineDiscountDescription { get; set; }
            public string LineGiftCardCode { get; set; }
            public DateTime LineModified { get; set; }
            public string LineReference { get; set; }
            public string LineUnitId { get; set; }
            public double LineUnitPoints { get; set; }
            public double LineUnitRewardValue { get; set; }
        }

        public class RootObject
        {
            public string OrderId { get; set; }
            public bool AllowOrderDetail { get; set; }
            /// <summary>
            /// CreatedDate and ModifiedDate are DateTime values, while OrderDeliveryDate and
            /// OrderDeliveryTime further down are strings, so the two kinds need different handling
            /// for sorting and display.
            /// </summary>
            public DateTime CreatedDate { get; set; }
            public DateTime ModifiedDate { get; set; }
            public string ShopId { get; set; }
            public string PaymentMethodId { get; set; }
            public double PaymentMethodFee { get; set; }
            public string ShippingMethodId { get; set; }
            public double ShippingMethodFee { get; set; }
            public bool IsCompleted { get; set; }
            public bool IsDeleted { get; set; }
            public string StateId { get; set; }
            public string OrderState { get; set; }
            public double OrderVAT { get; set; }
            public string OrderTransactionStatus { get; set; }
            public double OrderTransactionAmount { get; set; }
            public string OrderTransactionPayGatewayCode { get; set; }
            public string OrderTrackNumber { get; set; }
            public double OrderSalesDiscount { get; set; }
            public string OrderCurrencyName { get; set; }
            public double OrderCurrencyRate { get; set; }
            public string OrderCurrencyCode { get; set; }
            public bool OrderIsCart { get; set; }
            public string OrdreComment { get; set; }
            public string OrderCustomerComment { get; set; }
            public string OrderCustomerUserId { get; set; }
            public string OrderCustomerNumber { get; set; }
            /// <summary>
            /// Customer and delivery contacts form two parallel sets of strings; each set is filled
            /// on its own, and no member copies one into the other.
            /// </summary>
            public string OrderCustomerHouseNumber { get; set; }
            public string OrderCustomerCompany { get; set; }
            public string OrderCustomerInitial { get; set; }
            public string OrderCustomerName { get; set; }
            public string OrderCustomerFirstName { get; set; }
            public string OrderCustomerLastName { get; set; }
            public string OrderCustomerAddress { get; set; }
            public string OrderCustomerAddress2 { get; set; }
            public string OrderCustomerZip { get; set; }
            public string OrderCustomerCity { get; set; }
            public string OrderCustomerCountry { get; set; }
            public string OrderCustomerCountryCode { get; set; }
            public string OrderCustomerRegion { get; set; }
            public string OrderCustomerPhone { get; set; }
            public string OrderCustomerFax { get; set; }
            public string OrderCustomerMobile { get; set; }
            public string OrderCustomerEmail { get; set; }
            public string OrderDeliveryHouseNumber { get; set; }
            public string OrderDeliveryCompany { get; set; }
            public string OrderDeliveryInitial { get; set; }
            public string OrderDeliveryName { get; set; }
            public string OrderDeliveryFirstName { get; set; }
            public string OrderDeliveryLastName { get; set; }
            public string OrderDeliveryAddress { get; set; }
            public string OrderDeliveryAddress2 { get; set; }
            public string OrderDeliveryZip { get; set; }
            public string OrderDeliveryCity { get; set; }
            public string OrderDeliveryCountry { get; set; }
            public string OrderDeliveryCountryCode { get; set; }
            public string OrderDeliveryRegion { get; set; }
            public string OrderDeliveryPhone { get; set; }
            public string OrderDeliveryFax { get; set; }
            public string OrderDeliveryMobile { get; set; }
            public string OrderDeliveryEmail { get; set; }
            /// <summary>
            /// OrderTotalPrice sits beside the VAT-split price, fee, pre-fee and discount groups;
            /// each is a separate double with no formula linking them.
            /// </summary>
            public double OrderTotalPrice { get; set; }
            public double OrderPriceWithVAT { get; set; }
            public double OrderPriceWithoutVAT { get; set; }
            public double OrderPriceVAT { get; set; }
            public double OrderPriceVATPercent { get; set; }
            public double OrderShippingFeeWithVAT { get; set; }
            public double OrderShippingFeeWithoutVAT { get; set; }
            public double OrderShippingFeeVAT { get; set; }
            public double OrderShippingFeeVATPercent { get; set; }
            public double OrderPaymentFeeWithVAT { get; set; }
            public double OrderPaymentFeeWithoutVAT { get; set; }
            public double OrderPaymentFeeVAT { get; set; }
            public double OrderPaymentFeeVATPercent { get; set; }
            public double OrderPriceB4FeeWithVAT { get; set; }
            public double OrderPriceB4FeeWithoutVAT { get; set; }
            public double OrderPriceB4FeeVAT { get; set; }
            public double OrderPriceB4FeeVATPercent { get; set; }
            public double OrderTotalDiscountWithVAT { get; set; }
            public double OrderTotalDiscountWithoutVAT { get; set; }
            public double OrderTotalDiscountVAT { get; set; }
            public double OrderTotalDiscountVATPercent { get; set; }
            public string OrderTransactionNumber { get; set; }
            public string OrderLanguageId { get; set; }
            public bool OrderCustomerAccepted { get; set; }
            public bool OrderHasSetUserDetails { get; set; }
            /// <summary>
            /// OrderCompletedDate is non-nullable, so an order that is not complete still holds a
            /// date, DateTime.MinValue if never set; test IsCompleted or compare with
            /// DateTime.MinValue before showing it.
            /// </summary>
            public DateTime OrderCompletedDate { get; set; }
            public string OrderDeliveryDate { get; set; }
            public string OrderDeliveryTime { get; set; }
            /// <summary>
            /// The nested OrderCustomFieldValues stays null when never assigned, so readers must
            /// check it before reading its fields.
            /// </summary>
            public OrderCustomFieldValues OrderCustomFieldValues { get; set; }
            /// <summary>
            /// self_collection_loc, new_date and new_amt are extra strings beside the order's own
            /// fields and hold only what is assigned to them.
            /// </summary>
            public string self_collection_loc { get; set; }
            public string new_date { get; set; }
            public string new_amt { get; set; }
            /// <summary>
            /// OrderLines is declared as IList, so any list type can be assigned; it is null until
            /// set, and an order may carry an empty list.
            /// </summary>
            public IList<OrderLine> OrderLines { get; set; }
        }
    }
}
