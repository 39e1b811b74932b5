/*
 * Models a shopping cart as flat data. RootObject holds cart identity, state flags, customer and
 * delivery contacts, and a list of OrderLine. It also holds money split into with-VAT,
 * without-VAT, VAT and VAT-percent values for the order price, shipping fee, payment fee, price
 * before fees and total discount. Unlike the order types in the other model, amounts here are
 * single doubles rather than nested price groups. OrderLine offers change notification for its
 * image source only: every other line member is a plain auto-property, so later changes to those
 * members raise nothing after a listener such as a data binding has read the line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace SELLEREL.model.api_cls
{
    /// <summary>
    /// Container only. Its nested OrderLine and RootObject are reached as cart_api.OrderLine and
    /// cart_api.RootObject, and an instance of cart_api holds no data.
    /// </summary>
    public class cart_api
    {
        public cart_api() { }
        /// <summary>
        /// One cart line. It implements INotifyPropertyChanged but raises the event only from the
        /// imgsrc setter.
        /// </summary>
        public class OrderLine : INotifyPropertyChanged
        {
            /// <summary>
            /// Starts with an empty delegate, so the imgsrc setter can invoke PropertyChanged
            /// without a null check and without throwing when no handler is attached.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged = delegate { };

            public   string LineBoxNumber { get; set; }
            public string LineLooseTeaParentNo { get; set; }
            public string LineId { get; set; }
            public string LineCartId { get; set; }
            public string LineParentLineId { get; set; }
            public DateTime LineDate { get; set; }
            public DateTime LineModifiedDate { get; set; }
            public string LineProductNumber { get; set; }
            public string LineProductId { get; set; }
            public string LineProductImage { get; set; }
            public string LineVariantId { get; set; }
            public string LineProductName { get; set; }
            public string LineVariantText { get; set; }
            /// <summary>
            /// LineUnitPrice, PricePerUnit and the LineUnitPrice members below are all separate
            /// doubles. Nothing here derives one from another or from LineQuantity.
            /// </summary>
            public double LineUnitPrice { get; set; }
            public double PricePerUnit { get; set; }
            public double LineVatPercent { get; set; }
            public double LineVATPrice { get; set; }
            public double LineQuantity { get; set; }
            public string LineType { get; set; }
            public double LineWeight { get; set; }
            public double LineVolume { get; set; }
            /// <summary>
            /// LinePriceWithVAT and its text form LinePriceWithVAT_str are set independently, so
            /// the string does not follow later changes to the number.
            /// </summary>
            public double LinePriceWithVAT { get; set; }
            public string LinePriceWithVAT_str{ get; set; }
            /// <summary>
            /// The is_vis_ and is_enable_ flags start false. Being auto-properties, they do not
            /// notify listeners when changed after a line has been read.
            /// </summary>
            public bool is_vis_gift_stack { get; set; }
            public bool is_vis_qty_del { get; set; }
            public bool is_vis_qty_lbl1 { get; set; }
            public bool is_vis_qty_lbl2 { get; set; }
            public bool is_enable_increase_decrease { get; set; }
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
            /// <summary>
            /// LineDiscountDescription and LineReference are typed object, so they accept any value
            /// and need a cast or ToString before use as text.
            /// </summary>
            public object LineDiscountDescription { get; set; }
            public string LineGiftCardCode { get; set; }
            public DateTime LineModified { get; set; }
            public object LineReference { get; set; }
            public string LineUnitId { get; set; }
            public double LineUnitPoints { get; set; }
            public double LineUnitRewardValue { get; set; }
            public bool LineGift { get; set; }
            public bool LineAllowGift { get; set; }
            /// <summary>
            /// Public backing field for imgsrc. Assigning it directly stores the value without
            /// raising PropertyChanged, so a listener keeps showing the old image.
            /// </summary>
            public string imgsrc1;
            public string imgsrc
            {
                // Stores the value first and then raises PropertyChanged, so a handler that reads
                // imgsrc inside the event sees the new value. The event fires on every assignment,
                // even one that repeats the current value. The name string passed in must keep
                // matching the property name, or listeners will not pick up the change.
                set
                {

                    imgsrc1 = value;


                    PropertyChanged(this, new PropertyChangedEventArgs("imgsrc"));

                }
                get
                {
                    return imgsrc1;
                }
            }
            /// <summary>
            /// Discount and pre-discount totals are kept as doubles alongside formatted strings and
            /// a CurrencySymbol. The strings are not rebuilt from the numbers.
            /// </summary>
            public double TotalDiscountPrice { get; set; }
            public double TotalPriceWithoutDiscountsPrice { get; set; }
            public string TotalDiscountPriceFormattedNoSymbol { get; set; }
            public string CurrencySymbol { get; set; }
            public string TotalPriceWithoutDiscountsPriceWithVATFormatted { get; set; }
            public bool need_to_show_qty_for_promotion { get; set; }
        }
        
        /// <summary>
        /// Cart header and totals. Strings and lists start null and numbers zero, so a cart built
        /// in code shows no lines until OrderLines is assigned.
        /// </summary>
        public class RootObject
        {
            public string CartId { get; set; }
            public DateTime CreatedDate { get; set; }
            public DateTime ModifiedDate { get; set; }
            public string ShopId { get; set; }
            public string PaymentMethodId { get; set; }
            public double PaymentMethodFee { get; set; }
            /// <summary>
            /// ShippingMethodId is typed object while PaymentMethodId is a string, so reading the
            /// shipping id as text needs ToString or a cast, and a null stays null.
            /// </summary>
            public object ShippingMethodId { get; set; }
            public double ShippingMethodFee { get; set; }
            /// <summary>
            /// IsCompleted, IsDeleted and OrderIsCart are independent bools, and nothing here
            /// prevents contradictory combinations.
            /// </summary>
            public bool IsCompleted { get; set; }
            public bool IsDeleted { get; set; }
            public string StateId { get; set; }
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
            /// Money comes in four-part sets (WithVAT, WithoutVAT, VAT, VATPercent) for the order
            /// price, shipping fee, payment fee, price before fees and total discount, beside the
            /// single OrderTotalPrice. Each part is stored separately: 100 without VAT and 20 VAT
            /// give 120 WithVAT only if that value was also set.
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
            /// OrderCompletedDate is a DateTime and reads as DateTime.MinValue when never set.
            /// OrderDeliveryDate and OrderDeliveryTime are strings that need parsing before any
            /// date comparison.
            /// </summary>
            public DateTime OrderCompletedDate { get; set; }
            public string OrderDeliveryDate { get; set; }
            public string OrderDeliveryTime { get; set; }
            /// <summary>
            /// Null until assigned, so iterate only after a null check.
            /// </summary>
            public List<OrderLine> OrderLines { get; set; }
        }
    }
}
