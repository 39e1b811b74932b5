/*
 * Models a cart or order as one RootObject: ids and dates, payment and shipping methods and fees,
 * transaction and currency data, customer and delivery contact fields, price breakdowns and the
 * OrderLines list. Each OrderLines instance is one line, with product and variant references, unit
 * price, quantity, weight, volume, and its own VAT and discount breakdowns. Amounts are doubles
 * and most dates are DateTime, but OrderDeliveryDate and OrderDeliveryTime are strings.
 */
using System;
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class get_pure_cart
    {
        /// <summary>
        /// Despite the plural name, one OrderLines object is a single line; RootObject.OrderLines
        /// is the list of them.
        /// </summary>
        public class OrderLines
        {
            public string LineId { get; set; }
            public string LineCartId { get; set; }
            /// <summary>
            /// LineParentLineId and LineCartId are string ids, not object references, so relating
            /// lines to each other or to a cart means matching these strings against LineId and
            /// CartId.
            /// </summary>
            public string LineParentLineId { get; set; }
            /// <summary>
            /// LineDate, LineModifiedDate and LineModified are non-nullable DateTime values that
            /// hold DateTime.MinValue when never set.
            /// </summary>
            public DateTime LineDate { get; set; }
            public DateTime LineModifiedDate { get; set; }
            public string LineProductNumber { get; set; }
            public string LineProductId { get; set; }
            public string LineProductImage { get; set; }
            public string LineVariantId { get; set; }
            public string LineProductName { get; set; }
            public string LineVariantText { get; set; }
            public double LineUnitPrice { get; set; }
            public double LineVatPercent { get; set; }
            public double LineVATPrice { get; set; }
            /// <summary>
            /// LineQuantity is a double, so fractional quantities can be stored; code that needs a
            /// whole count must round or truncate it explicitly.
            /// </summary>
            public double LineQuantity { get; set; }
            public string LineType { get; set; }
            public double LineWeight { get; set; }
            public double LineVolume { get; set; }
            /// <summary>
            /// The WithVAT, WithoutVAT, VAT and VATPercent members of each group are stored
            /// independently and nothing recomputes one from the others, so changing
            /// LinePriceWithoutVAT leaves LinePriceWithVAT as it was.
            /// </summary>
            public double LinePriceWithVAT { get; set; }
            public double LinePriceWithoutVAT { get; set; }
            public double LinePriceVAT { get; set; }
            public double LinePriceVATPercent { get; set; }
            public double LineUnitPriceWithVAT { get; set; }
            public double LineUnitPriceWithoutVAT { get; set; }
            public double LineUnitPriceVAT { get; set; }
            public double LineUnitPriceVATPercent { get; set; }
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
            public string CartId { get; set; }
            public DateTime CreatedDate { get; set; }
            public DateTime ModifiedDate { get; set; }
            public string ShopId { get; set; }
            public string PaymentMethodId { get; set; }
            public double PaymentMethodFee { get; set; }
            /// <summary>
            /// ShippingMethodId is typed object while PaymentMethodId is a string, so reading it
            /// needs a cast or ToString and a null check.
            /// </summary>
            public object ShippingMethodId { get; set; }
            public double ShippingMethodFee { get; set; }
            public bool IsCompleted { get; set; }
            public bool IsDeleted { get; set; }
            public string StateId { get; set; }
            /// <summary>
            /// Amounts are binary doubles, so a sum of line prices can differ from
            /// OrderPriceWithVAT in the last digits; for example, 0.1 + 0.2 yields
            /// 0.30000000000000004. Compare within a tolerance or after rounding to the currency's
            /// decimals.
            /// </summary>
            public double OrderVAT { get; set; }
            public string OrderTransactionStatus { get; set; }
            public double OrderTransactionAmount { get; set; }
            public string OrderTransactionPayGatewayCode { get; set; }
            public string OrderTrackNumber { get; set; }
            public double OrderSalesDiscount { get; set; }
            public string OrderCurrencyName { get; set; }
            /// <summary>
            /// OrderCurrencyRate is only stored; no member here applies it to any price.
            /// </summary>
            public double OrderCurrencyRate { get; set; }
            public string OrderCurrencyCode { get; set; }
            public bool OrderIsCart { get; set; }
            public string OrdreComment { get; set; }
            public string OrderCustomerComment { get; set; }
            public string OrderCustomerUserId { get; set; }
            public string OrderCustomerNumber { get; set; }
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
            /// OrderTotalPrice sits beside the Price, ShippingFee, PaymentFee, PriceB4Fee and
            /// TotalDiscount groups. None of them is derived from the others or from OrderLines, so
            /// after lines are edited every affected total must be set again by the caller.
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
            /// OrderCompletedDate is a non-nullable DateTime that reads DateTime.MinValue when
            /// unset; IsCompleted is held separately and nothing ties the two together.
            /// </summary>
            public DateTime OrderCompletedDate { get; set; }
            public string OrderDeliveryDate { get; set; }
            public string OrderDeliveryTime { get; set; }
            /// <summary>
            /// OrderLines is null until assigned, so code iterating it must check for null as well
            /// as for an empty list.
            /// </summary>
            public List<OrderLines> OrderLines { get; set; }
        }
    }
}
