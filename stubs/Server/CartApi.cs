// Stand-in for the shop's cart and order API: the member's bag (lines, prices and totals from the catalogue),
// stock and availability checks, vouchers and promotion codes, gift and message options, the shipping address,
// delivery and self-collection slots, shipping methods, and the order details of the bag or of a past order.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Server
{
    public static class CartApi
    {
        static readonly string[] DateFormats = { "yyyy-MM-dd", "yyyy-M-d", "dd/MM/yyyy", "d/M/yyyy", "yyyy-MM-ddTHH:mm:ss" };

        /// <summary>An amount in every form the app's price classes have (VAT included at vat percent).</summary>
        static Dictionary<string, object> Money(Store s, double v, double vat)
        {
            var without = Math.Round(v / (1 + vat / 100), 2);
            return new Dictionary<string, object>
            {
                ["Price"] = v, ["PriceFormatted"] = s.Money(v), ["PriceFormattedNoSymbol"] = Store.Num(v), ["PricePIP"] = v,
                ["PriceWithoutVAT"] = without, ["PriceWithoutVATFormatted"] = s.Money(without), ["PriceWithoutVATFormattedNoSymbol"] = Store.Num(without),
                ["PriceWithVAT"] = v, ["PriceWithVATFormatted"] = s.Money(v), ["PriceWithVATFormattedNoSymbol"] = Store.Num(v),
                ["VAT"] = Math.Round(v - without, 2), ["VATFormatted"] = s.Money(v - without), ["VATFormattedNoSymbol"] = Store.Num(v - without),
                ["VATPercent"] = vat, ["VATPercentFormatted"] = vat.ToString(CultureInfo.InvariantCulture) + "%"
            };
        }

        static object CustomFields(Order o) => new
        {
            o.DeliveryDate, o.DeliveryTime, o.SelfCollectionDate, o.SelfCollectionLocation, o.DeliveryInstructions,
            ShippingMethodInstruction = "", PersonalisedMessage = o.MessageBody, ToPersonalisedMessage = o.MessageTo,
            FromPersonalisedMessage = o.MessageFrom, GiftPackaging = o.Lines.Any(l => l.Gift), o.AddPersonalMessage,
            ShippingToCountry = o.A("DeliveryCountry"), InvoiceNumber = o.Complete ? "INV" + o.Id.Substring(5) : "", ParcelSize = "", ParcelVolume = "",
            ParcelWeight = "", SelfCollectionTime = "", chkNewAddress = false, SessionValue = "",
            InvoiceDate = o.Completed?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ?? "", VoucherNumber = o.Complete ? o.FrozenVoucher?.Number ?? "" : ""
        };

        /// <summary>The flat order shape of api/carts and of the order history (get_pure_cart, my_order_history_cls).</summary>
        public static Dictionary<string, object> PureOrder(Store s, Order o)
        {
            double sub = s.Subtotal(o), disc = s.Discount(o), fee = s.ShippingFee(o), total = s.Total(o), vat = s.VatPercent;
            double Ex(double v) => Math.Round(v / (1 + vat / 100), 2);
            var d = new Dictionary<string, object>
            {
                ["CartId"] = o.Id, ["OrderId"] = o.Id, ["AllowOrderDetail"] = o.Complete, ["CreatedDate"] = o.Created, ["ModifiedDate"] = o.Modified,
                ["ShopId"] = "SHOP1", ["PaymentMethodId"] = o.Complete ? "BRAINTREE" : "", ["PaymentMethodFee"] = 0.0,
                ["ShippingMethodId"] = s.Method(o)?.Id, ["ShippingMethodFee"] = fee, ["IsCompleted"] = o.Complete, ["IsDeleted"] = false,
                ["StateId"] = o.State, ["OrderState"] = o.State, ["OrderVAT"] = Math.Round(total - Ex(total), 2), ["OrderTransactionStatus"] = o.TransactionStatus,
                ["OrderTransactionAmount"] = o.Complete ? total : 0.0, ["OrderTransactionPayGatewayCode"] = o.Complete ? "BRAINTREE" : "",
                ["OrderTrackNumber"] = o.TrackNumber, ["OrderSalesDiscount"] = disc, ["OrderCurrencyName"] = s.CurrencyName, ["OrderCurrencyRate"] = 1.0,
                ["OrderCurrencyCode"] = s.CurrencyCode, ["OrderIsCart"] = !o.Complete, ["OrdreComment"] = "", ["OrderCustomerComment"] = "",
                ["OrderCustomerUserId"] = o.Email, ["OrderTotalPrice"] = total, ["OrderPriceWithVAT"] = total, ["OrderPriceWithoutVAT"] = Ex(total),
                ["OrderPriceVAT"] = Math.Round(total - Ex(total), 2), ["OrderPriceVATPercent"] = vat, ["OrderShippingFeeWithVAT"] = fee,
                ["OrderShippingFeeWithoutVAT"] = fee, ["OrderShippingFeeVAT"] = 0.0, ["OrderShippingFeeVATPercent"] = 0.0, ["OrderPaymentFeeWithVAT"] = 0.0,
                ["OrderPaymentFeeWithoutVAT"] = 0.0, ["OrderPaymentFeeVAT"] = 0.0, ["OrderPaymentFeeVATPercent"] = 0.0, ["OrderPriceB4FeeWithVAT"] = sub - disc,
                ["OrderPriceB4FeeWithoutVAT"] = Ex(sub - disc), ["OrderPriceB4FeeVAT"] = Math.Round(sub - disc - Ex(sub - disc), 2), ["OrderPriceB4FeeVATPercent"] = vat,
                ["OrderTotalDiscountWithVAT"] = disc, ["OrderTotalDiscountWithoutVAT"] = Ex(disc), ["OrderTotalDiscountVAT"] = Math.Round(disc - Ex(disc), 2),
                ["OrderTotalDiscountVATPercent"] = vat, ["OrderTransactionNumber"] = o.Complete ? "TX" + o.Id.Substring(5) : "", ["OrderLanguageId"] = "LANG2",
                ["OrderCustomerAccepted"] = o.Complete, ["OrderHasSetUserDetails"] = o.A("DeliveryCountry") != "",
                ["OrderCompletedDate"] = o.Completed ?? DateTime.MinValue, ["OrderDeliveryDate"] = o.DeliveryDate, ["OrderDeliveryTime"] = o.DeliveryTime,
                ["OrderCustomFieldValues"] = CustomFields(o),
                ["OrderLines"] = o.Lines.Select(l =>
                {
                    var p = s.Product(l.ProductId);
                    double unit = s.UnitPrice(l), line = Math.Round(unit * l.Quantity, 2);
                    return new Dictionary<string, object>
                    {
                        ["LineId"] = l.Id, ["LineCartId"] = o.Id, ["LineParentLineId"] = "", ["LineDate"] = l.Added, ["LineModifiedDate"] = o.Modified,
                        ["LineProductNumber"] = p?.Number ?? "", ["LineProductId"] = l.ProductId, ["LineProductImage"] = p?.Image ?? "",
                        ["LineVariantId"] = l.VariantId, ["LineProductName"] = p?.Name ?? "", ["LineVariantText"] = s.SizeText(l.VariantId),
                        ["LineUnitPrice"] = unit, ["LineVatPercent"] = vat, ["LineVATPrice"] = Math.Round(line - Ex(line), 2), ["LineQuantity"] = (double)l.Quantity,
                        ["LineType"] = "0", ["LineWeight"] = 0.0, ["LineVolume"] = 0.0, ["LinePriceWithVAT"] = line, ["LinePriceWithoutVAT"] = Ex(line),
                        ["LinePriceVAT"] = Math.Round(line - Ex(line), 2), ["LinePriceVATPercent"] = vat, ["LineUnitPriceWithVAT"] = unit,
                        ["LineUnitPriceWithoutVAT"] = Ex(unit), ["LineUnitPriceVAT"] = Math.Round(unit - Ex(unit), 2), ["LineUnitPriceVATPercent"] = vat,
                        ["LineTotalDiscountWithVAT"] = 0.0, ["LineTotalDiscountWithoutVAT"] = 0.0, ["LineTotalDiscountVAT"] = 0.0, ["LineTotalDiscountVATPercent"] = 0.0,
                        ["LineDiscountId"] = "", ["LineDiscountDescription"] = "", ["LineGiftCardCode"] = "", ["LineModified"] = o.Modified,
                        ["LineReference"] = "", ["LineUnitId"] = "", ["LineUnitPoints"] = 0.0, ["LineUnitRewardValue"] = 0.0, ["LineGift"] = l.Gift,
                        ["LineAllowGift"] = p?.AllowGift ?? false
                    };
                }).ToList()
            };
            foreach (var part in new[] { "Customer", "Delivery" })
                foreach (var f in new[] { "Number", "HouseNumber", "Company", "Name", "FirstName", "Address", "Address2", "Zip", "City", "Country", "Region", "Phone", "Fax", "Email" })
                    d["Order" + part + f] = o.A(part + f);
            foreach (var part in new[] { "Customer", "Delivery" })
            {
                d["Order" + part + "Initial"] = o.A(part + "Initials"); d["Order" + part + "LastName"] = o.A(part + "Surname");
                d["Order" + part + "Mobile"] = o.A(part + "Cell"); d["Order" + part + "CountryCode"] = s.CountryByName(o.A(part + "Country"))?.CountryCode2 ?? "";
            }
            d.Remove("OrderDeliveryNumber");
            return d;
        }

        /// <summary>The order in the shape of api/members/order/Detail (cart_and_order_get_final.OrderDTO).</summary>
        public static Dictionary<string, object> OrderDto(Store s, Order o)
        {
            double sub = s.Subtotal(o), disc = s.Discount(o), fee = s.ShippingFee(o), total = s.Total(o), vat = s.VatPercent, off = disc > 0 ? -disc : 0.0;
            var voucher = s.AppliedVoucher(o);
            var method = s.Method(o);
            var lines = o.Lines.Select(l =>
            {
                var p = s.Product(l.ProductId);
                var unit = s.UnitPrice(l);
                return new Dictionary<string, object>
                {
                    ["Attachment"] = "", ["Bom"] = false, ["BomItemId"] = "", ["Date"] = l.Added, ["DiscountId"] = "", ["GiftCardCode"] = "",
                    ["ProductImage"] = p?.Image ?? "", ["Id"] = l.Id, ["ListId"] = 0.0, ["Modified"] = o.Modified, ["OrderId"] = o.Id, ["ParentLineId"] = "",
                    ["Points"] = 0.0, ["Price"] = Money(s, Math.Round(unit * l.Quantity, 2), vat), ["ProductId"] = l.ProductId, ["ProductName"] = p?.Name ?? "",
                    ["ProductNumber"] = p?.Number ?? "", ["ProductVariantId"] = l.VariantId, ["ProductVariantText"] = s.SizeText(l.VariantId),
                    ["Quantity"] = (double)l.Quantity, ["Reference"] = null, ["TotalDiscount"] = Money(s, 0, vat), ["Type"] = "0", ["UnitId"] = "",
                    ["UnitPoints"] = 0.0, ["UnitPrice"] = Money(s, unit, vat), ["Volume"] = 0.0, ["Weight"] = 0.0, ["BoxNumber"] = "",
                    ["ParentProductId"] = "", ["LooseTeaParentNo"] = "", ["Gift"] = l.Gift, ["AllowGift"] = p?.AllowGift ?? false, ["DiscountType"] = "None"
                };
            }).ToList();
            if (voucher != null && disc > 0)
                lines.Add(new Dictionary<string, object>
                {
                    ["Attachment"] = "", ["Bom"] = false, ["BomItemId"] = "", ["Date"] = o.Modified, ["DiscountId"] = voucher.Code, ["GiftCardCode"] = "",
                    ["ProductImage"] = "", ["Id"] = "DL" + o.Id, ["ListId"] = 0.0, ["Modified"] = o.Modified, ["OrderId"] = o.Id, ["ParentLineId"] = "",
                    ["Points"] = 0.0, ["Price"] = Money(s, off, vat), ["ProductId"] = "", ["ProductName"] = voucher.Name, ["ProductNumber"] = "",
                    ["ProductVariantId"] = "", ["ProductVariantText"] = "", ["Quantity"] = 1.0, ["Reference"] = null, ["TotalDiscount"] = Money(s, off, vat),
                    ["Type"] = "1", ["UnitId"] = "", ["UnitPoints"] = 0.0, ["UnitPrice"] = Money(s, off, vat), ["Volume"] = 0.0, ["Weight"] = 0.0,
                    ["BoxNumber"] = "", ["ParentProductId"] = "", ["LooseTeaParentNo"] = "", ["Gift"] = false, ["AllowGift"] = false, ["DiscountType"] = voucher.Kind
                });
            var price = Money(s, total, vat);
            price["Price_double"] = total;
            var member = s.MemberByEmail(o.Email);
            var dto = new Dictionary<string, object>
            {
                ["Id"] = o.Id, ["OrderId"] = o.Id, ["CurrencyCode"] = s.CurrencyCode, ["CurrencyName"] = s.CurrencyName, ["CurrencyRate"] = 1.0, ["Vat"] = vat,
                ["ShippingFee"] = Money(s, fee, 0),
                ["Currency"] = new { Symbol = s.CurrencySymbol, Code = s.CurrencyCode, CultureInfo = "en-SG", IsDefault = true, LanguageId = "LANG2", Name = s.CurrencyName },
                ["Price"] = price, ["TotalDiscount"] = Money(s, off, vat), ["TotalPriceWithoutDiscounts"] = Money(s, sub, vat),
                ["TotalPriceWithoutDiscountsOrTaxes"] = Money(s, Math.Round(sub / (1 + vat / 100), 2), 0), ["TotalPriceWithoutTaxes"] = Money(s, Math.Round(total / (1 + vat / 100), 2), 0),
                ["LanguageId"] = "LANG2", ["ShopId"] = "SHOP1", ["ShopName"] = "Online Shop", ["Complete"] = o.Complete,
                ["CompletedDate"] = o.Completed?.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) ?? "", ["Date"] = o.Created, ["Deleted"] = false,
                ["IsCart"] = !o.Complete, ["IsCartEditable"] = !o.Complete, ["IsQuote"] = false, ["Modified"] = o.Modified,
                ["PaymentMethodId"] = o.Complete ? "BRAINTREE" : "", ["CaptureAmount"] = o.Complete ? total : 0.0, ["Comment"] = "", ["TotalPoints"] = 0.0,
                ["TotalPriceFormatted"] = s.Money(total), ["TotalPrice"] = total, ["TotalPriceWithoutVatFormatted"] = s.Money(Math.Round(total / (1 + vat / 100), 2)),
                ["CustomerAccessUserId"] = (double)(s.Members.IndexOf(member) + 1), ["CustomerAccessUserUserName"] = o.Email,
                ["OrderCustomFieldValues"] = CustomFields(o),
                ["VoucherCode"] = o.Complete ? o.FrozenVoucher?.Code ?? "" : o.VoucherCode,
                ["VoucherStillValid"] = (o.Complete ? o.FrozenVoucher?.Code ?? "" : o.VoucherCode) == "" ? "" : (voucher != null).ToString(),
                ["HasVoucherDiscount"] = voucher != null && disc > 0, ["HasShippingDiscount"] = method != null && fee == 0 && method.Fee > 0,
                ["HasProductDiscount"] = false, ["ShippingMethod"] = method?.Name ?? "", ["ShippingMethodCountryCode"] = s.DeliveryCountry(o)?.CountryCode2 ?? "",
                ["ShippingMethodDescription"] = method?.Description ?? "", ["ShippingMethodId"] = method?.Id ?? "",
                ["HavingSelfCollection"] = s.HavingSelfCollection(o), ["OnlyGourmet"] = s.OnlyGourmet(o), ["OrderLines"] = lines
            };
            foreach (var part in new[] { "Customer", "Delivery" })
                foreach (var f in new[] { "Number", "HouseNumber", "Company", "Initials", "Name", "FirstName", "Surname", "Address", "Address2", "Zip", "City", "Country", "Region", "Phone", "Fax", "Cell", "Email" })
                    dto[part + f] = o.A(part + f);
            dto.Remove("DeliveryNumber");
            dto["CustomerCountryCode"] = s.CountryByName(o.A("CustomerCountry"))?.CountryCode2 ?? "";
            dto["DeliveryCountryCode"] = s.CountryByName(o.A("DeliveryCountry"))?.CountryCode2 ?? "";
            return dto;
        }

        public static void Map(WebApplication app, Store s)
        {
            // The member's bag; null (no bag) when it has no lines.
            app.MapGet("/api/carts", (HttpContext c) => Http.AsMember(c, s, m =>
            {
                var cart = s.CartOf(m, false);
                return Http.Json(cart == null || cart.Lines.Count == 0 ? null : PureOrder(s, cart));
            }));

            // Adds qty of a product (a gram variant, or VariantId "" for products sold by quantity), or refuses with the
            // reason the app matches ("ERROR: Out of stock.", "ERROR: Inactive product.").
            IResult Change(Member m, string productId, string variantId, int delta, Line line = null)
            {
                var p = s.Product(productId);
                if (p == null) return Http.Fail("ERROR: No such product.");
                if (!p.Active) return Http.Fail("ERROR: Inactive product.");
                variantId ??= "";
                if (p.PriceOf(variantId) == null) return Http.Fail("ERROR: No such variant.");
                var cart = s.CartOf(m, true);
                line ??= cart.Lines.FirstOrDefault(l => l.ProductId == p.Id && l.VariantId == variantId);
                if (line == null && delta < 0) return Http.Fail("ERROR: Not in the bag.");
                var qty = (line?.Quantity ?? 0) + delta;
                if (delta > 0 && cart.Lines.Where(l => l.ProductId == p.Id && l != line).Sum(l => l.Quantity) + qty > p.Stock)
                    return Http.Fail("ERROR: Out of stock.", "409");
                if (qty <= 0) { if (line != null) cart.Lines.Remove(line); }
                else if (line == null) cart.Lines.Add(line = new Line { Id = s.NewLineId(), ProductId = p.Id, VariantId = variantId, Quantity = qty });
                else line.Quantity = qty;
                cart.Modified = DateTime.Now;
                return Http.Json(new { ResponseStatus = new { Message = "SUCCESS", Code = "200" }, CartId = cart.Id, LineId = line?.Id ?? "" });
            }
            int Qty(string v) => int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;

            app.MapPost("/api/carts/AddToCart", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return Http.AsMember(c, s, m => Qty(b.S("Quantity")) <= 0 ? Http.Fail("ERROR: Invalid quantity.") : Change(m, b.S("ProductId"), b.S("VariantId"), Qty(b.S("Quantity"))));
            });
            app.MapPost("/api/carts/IncreaseCartItem", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return Http.AsMember(c, s, m => Qty(b.S("Quantity")) <= 0 ? Http.Fail("ERROR: Invalid quantity.") : Change(m, b.S("ProductId"), b.S("VariantId"), Qty(b.S("Quantity"))));
            });
            app.MapPost("/api/carts/DecreaseCartItem", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return Http.AsMember(c, s, m =>
                {
                    var cart = s.CartOf(m, false);
                    if (cart == null || !cart.Lines.Any(l => l.ProductId == b.S("ProductId") && l.VariantId == (b.S("VariantId") ?? ""))) return Http.Fail("ERROR: Not in the bag.");
                    return Qty(b.S("Quantity")) <= 0 ? Http.Fail("ERROR: Invalid quantity.") : Change(m, b.S("ProductId"), b.S("VariantId"), -Qty(b.S("Quantity")));
                });
            });
            // A quantity delta (add_to_cart.increase_decrease_QTY_cart_method) on the product's quantity line.
            app.MapPost("/api/carts/ChangeQuantity", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return Http.AsMember(c, s, m => Qty(b.S("Quantity")) == 0 ? Http.Fail("ERROR: Invalid quantity.") : Change(m, b.S("ProductId"), b.S("VariantId"), Qty(b.S("Quantity"))));
            });
            // Another gram size on the same line (InCartItem.OrderlineID, NewItem.VariantId).
            app.MapPost("/api/carts/ChangeVariant", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return Http.AsMember(c, s, m =>
                {
                    var cart = s.CartOf(m, false);
                    var from = b.O("InCartItem"); var to = b.O("NewItem");
                    var line = cart?.Lines.FirstOrDefault(l => l.Id == from.S("OrderlineID"))
                               ?? cart?.Lines.FirstOrDefault(l => l.ProductId == from.S("ProductId") && l.VariantId == from.S("VariantId"));
                    if (line == null) return Http.Fail("ERROR: Not in the bag.");
                    var p = s.Product(line.ProductId);
                    if (!p.Active) return Http.Fail("ERROR: Inactive product.");
                    var variant = to.S("VariantId") ?? "";
                    if (p.Variants.All(v => v.Id != variant)) return Http.Fail("ERROR: No such variant.");
                    if (p.Stock < cart.Lines.Where(l => l.ProductId == p.Id).Sum(l => l.Quantity)) return Http.Fail("ERROR: Out of stock.", "409");
                    var same = cart.Lines.FirstOrDefault(l => l != line && l.ProductId == p.Id && l.VariantId == variant);
                    if (same != null) { same.Quantity += line.Quantity; cart.Lines.Remove(line); } else line.VariantId = variant;
                    cart.Modified = DateTime.Now;
                    return Http.Ok();
                });
            });
            // Takes Qty off the product's line (the whole line when Qty covers it).
            app.MapPost("/api/carts/DeleteCartItem", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return Http.AsMember(c, s, m =>
                {
                    var cart = s.CartOf(m, false);
                    var variant = b.S("VariantId") ?? "";
                    var line = cart?.Lines.FirstOrDefault(l => l.ProductId == b.S("ProductId") && l.VariantId == variant)
                               ?? (variant == "" ? cart?.Lines.FirstOrDefault(l => l.ProductId == b.S("ProductId")) : null);
                    if (line == null) return Http.Fail("ERROR: Not in the bag.");
                    var qty = Qty(b.S("Qty"));
                    line.Quantity -= qty > 0 ? qty : line.Quantity;
                    if (line.Quantity <= 0) cart.Lines.Remove(line);
                    cart.Modified = DateTime.Now;
                    return Http.Ok();
                });
            });
            app.MapPost("/api/carts/DeleteOrderLine", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return Http.AsMember(c, s, m =>
                {
                    var cart = s.CartOf(m, false);
                    if (cart == null || cart.Lines.RemoveAll(l => l.Id == b.S("OrderlineID")) == 0) return Http.Fail("ERROR: Not in the bag.");
                    cart.Modified = DateTime.Now;
                    return Http.Ok();
                });
            });
            // The bag's lines that can't be bought now (inactive, or more than the stock).
            app.MapPost("/api/carts/CheckOOS", (HttpContext c) => Http.AsMember(c, s, m =>
            {
                var cart = s.CartOf(m, false);
                var bad = cart == null ? new List<Line>() : s.Unavailable(cart);
                return Http.Json(new
                {
                    hasOOSinCart = bad.Count > 0,
                    OOSList = bad.Select(l => new { Id = l.ProductId, Name = s.Product(l.ProductId)?.Name ?? l.ProductId, VariantId = l.VariantId, LanguageId = "LANG2" })
                });
            }));

            // The bag (no Id; an empty bag is refused, which the app reads as "no bag") or one of the member's orders.
            app.MapPost("/api/members/order/Detail", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return Http.AsMember(c, s, m =>
                {
                    var id = b.S("Id");
                    var o = id.Empty() ? s.CartOf(m, false) : s.Orders.FirstOrDefault(x => x.Email == m.Email && x.Id == id);
                    if (id.Empty() && (o == null || o.Lines.Count == 0)) return Http.Fail("No Item in cart", "404");
                    if (o == null) return Http.Fail("Order " + id + " not found", "404");
                    return Http.Json(new { OrderDTO = OrderDto(s, o), ResponseStatus = new { Message = "SUCCESS", Code = "200" } });
                });
            });

            app.MapGet("/api/Voucher/Promotions", (HttpContext c) => Http.AsMember(c, s, m => Http.Json(new
            {
                OrderId = s.CartOf(m, false)?.Id ?? "", CustomerId = s.Members.IndexOf(m) + 1, m.CustomerNumber,
                PromotionCollection = s.VouchersFor(m).Select(v => new { v.Type, v.Name, v.Code, v.Number, ExipreOn = v.Expiry }),
                ResponseStatus = new { Message = "SUCCESS", Code = "200" }
            })));

            // A reward, discount or promotion code on the bag; an empty code takes it off.
            app.MapPost("/api/Voucher/ApplyVoucher", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return Http.AsMember(c, s, m =>
                {
                    var cart = s.CartOf(m, false);
                    if (cart == null || (!b.S("OrderId").Empty() && b.S("OrderId") != cart.Id)) return Http.Fail("Order " + b.S("OrderId") + " not found", "404");
                    var code = (b.S("VoucherCode") ?? "").Trim();
                    if (code == "")
                    {
                        cart.VoucherCode = "";
                        return Http.Json(new { Message = "Voucher removed", IsPromotionApplied = false, ResponseStatus = new { Message = "SUCCESS", Code = "200" } });
                    }
                    var v = s.VouchersFor(m).FirstOrDefault(x => string.Equals(x.Code, code, StringComparison.OrdinalIgnoreCase));
                    if (v == null)
                        return Http.Json(new { Message = "Promotion code " + code + " not found", IsPromotionApplied = false, ResponseStatus = new { Message = "NOT FOUND", Code = "404" } });
                    if (cart.Lines.Count == 0)
                        return Http.Json(new { Message = "Your bag is empty", IsPromotionApplied = false, ResponseStatus = new { Message = "EMPTY BAG", Code = "400" } });
                    cart.VoucherCode = v.Code;
                    return Http.Json(new { Message = v.Name + " applied", IsPromotionApplied = true, ResponseStatus = new { Message = "SUCCESS", Code = "200" } });
                });
            });

            IResult OnCart(HttpContext c, JObject b, Func<Order, IResult> f) => Http.AsMember(c, s, m =>
            {
                var cart = s.CartOf(m, false);
                var id = b.S("OrderId") ?? b.S("Id");
                if (cart == null || (!id.Empty() && id != cart.Id)) return Http.Fail("Order " + id + " not found", "404");
                var r = f(cart);
                cart.Modified = DateTime.Now;
                return r;
            });

            app.MapPost("/api/Order/SetPersonalMessage", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return OnCart(c, b, o =>
                {
                    var add = string.Equals(b.S("AddPersonalMessage"), "true", StringComparison.OrdinalIgnoreCase);
                    if (add && (b.S("MessageTo").Empty() || b.S("MessageBody").Empty() || b.S("MessageFrom").Empty()))
                        return Http.Fail("The personal message needs To, From and a message");
                    o.AddPersonalMessage = add;
                    o.MessageTo = add ? b.S("MessageTo") : ""; o.MessageBody = add ? b.S("MessageBody") : ""; o.MessageFrom = add ? b.S("MessageFrom") : "";
                    return Http.Ok();
                });
            });
            IResult Gift(HttpContext c, JObject b, bool gift) => OnCart(c, b, o =>
            {
                var ids = b.A("OrderLines")?.Select(t => (string)t).ToList() ?? new List<string>();
                var lines = o.Lines.Where(l => ids.Contains(l.Id) && s.Product(l.ProductId)?.AllowGift == true).ToList();
                if (lines.Count == 0) return Http.Fail("No line of the bag can be a gift");
                foreach (var l in lines) l.Gift = gift;
                return Http.Ok();
            });
            app.MapPost("/api/Order/SetGiftOrderLine", async (HttpContext c) => { var b = await Http.Body(c.Request); return Gift(c, b, true); });
            app.MapPost("/api/Order/RemoveGiftOrderLine", async (HttpContext c) => { var b = await Http.Body(c.Request); return Gift(c, b, false); });
            app.MapPost("/api/Order/SetDeliveryInstruction", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return OnCart(c, b, o => { o.DeliveryInstructions = (b.S("DeliveryInstruction") ?? "").Trim(); return Http.Ok(); });
            });

            // Billing and shipping address of the bag (Customer* and Delivery* form fields); only countries of area 1
            // are shipped to. Local delivery is set as the shipping method where the country has it.
            app.MapPost("/api/Order/SetBillingShippingAddress", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return OnCart(c, b, o =>
                {
                    var country = s.CountryByName(b.S("DeliveryCountry"));
                    // A bag that must be collected may leave the delivery address empty (the app sends it so).
                    var collected = s.HavingSelfCollection(o) && b.S("DeliveryCountry").Empty();
                    if (!collected && (country == null || country.AreaID != "1")) return Http.Fail("The selected country is not available to be shipped.");
                    foreach (var p in b.Properties().Where(p => p.Name.StartsWith("Customer") || p.Name.StartsWith("Delivery")))
                        o.Address[p.Name] = (string)p.Value ?? "";
                    o.Address["DeliveryCountry"] = country?.CountryName ?? "";
                    var current = s.Method(o);
                    o.ShippingMethodId = s.AutoMethod(o)?.Id ?? (current != null && current.Countries.Contains(country?.CountryCode2) ? current.Id : "");
                    return Http.Ok();
                });
            });

            // Delivery dates and times (to the delivery country that has them), or self-collection dates and shops when
            // the bag holds a product that must be collected.
            // isdefault is the same on every date (the app reads it from the first date for all): the shop has one time only.
            app.MapGet("/api/Shipping/DeliveryDateTimeSlot", (HttpContext c) => OnCart(c, new JObject(), o =>
            {
                var self = s.HavingSelfCollection(o);
                string Day(DateTime d) => d.ToString("yyyy-MM-dd'T'00:00:00+08:00", CultureInfo.InvariantCulture);
                var delivers = !self && s.DeliveryCountry(o)?.CountryCode2 == s.Delivery.Country;
                return Http.Json(new
                {
                    OrderId = o.Id, IsSelfCollection = self,
                    DeliveryDateTimeCollection = (delivers ? s.Delivery.Dates() : Enumerable.Empty<DateTime>()).Select(d => new
                    {
                        DeliveryDate = Day(d), DeliveryTime = new { Time = s.Delivery.TimesOn(d), isdefault = s.Delivery.Times.Count == 1 }
                    }),
                    DeliveryDateTimeDTO_SelfCollections = (self ? s.SelfCollection.Dates() : Enumerable.Empty<DateTime>()).Select(d => new
                    {
                        DeliveryDate = Day(d), PickupShopCollection = s.SelfCollection.Shops
                    })
                });
            }));
            app.MapPost("/api/Shipping/SetDeliveryDateTimeSlot", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return OnCart(c, b, o =>
                {
                    if (!DateTime.TryParseExact((b.S("DeliveryDate") ?? "").Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                        return Http.Fail("Unreadable date " + b.S("DeliveryDate"));
                    var day = date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    if (s.HavingSelfCollection(o))
                    {
                        var shop = s.SelfCollection.Shops.FirstOrDefault(x => string.Equals((string)x["ShopName"], b.S("SelfCollectionLocation")?.Trim(), StringComparison.OrdinalIgnoreCase));
                        if (!s.SelfCollection.Dates().Contains(date.Date)) return Http.Fail("No self-collection on " + day);
                        if (shop == null) return Http.Fail("No shop " + b.S("SelfCollectionLocation"));
                        o.SelfCollectionDate = day; o.SelfCollectionLocation = (string)shop["ShopName"]; o.DeliveryDate = ""; o.DeliveryTime = "";
                        return Http.Ok();
                    }
                    if (s.DeliveryCountry(o)?.CountryCode2 != s.Delivery.Country || !s.Delivery.Dates().Contains(date.Date)) return Http.Fail("No delivery on " + day);
                    var time = (b.S("DeliveryTime") ?? "").Trim();
                    if (!s.Delivery.TimesOn(date).Contains(time)) return Http.Fail("No delivery at " + time + " on " + day);
                    o.DeliveryDate = day; o.DeliveryTime = time; o.SelfCollectionDate = ""; o.SelfCollectionLocation = "";
                    return Http.Ok();
                });
            });

            app.MapGet("/api/Shipping/ByDeliveryCountry", (HttpContext c) => OnCart(c, new JObject(), o =>
            {
                var country = s.DeliveryCountry(o);
                var methods = country == null ? new List<ShippingMethod>() : s.ShippingMethods.Where(x => x.Countries.Contains(country.CountryCode2)).ToList();
                return Http.Json(new
                {
                    OrderId = o.Id, Country = country?.CountryName ?? "", CountryCode = country?.CountryCode2 ?? "",
                    ShippingCollection = methods.Select((x, i) => new
                    {
                        x.Id, LanguageId = "LANG2", x.Name, x.Description, PriceOverMaxWeight = 0.0, DescriptionFromWebsiteSetting = x.Description,
                        x.FreeFeeAmount, CountryId = country.CountryID, IsDefault = i == 0, ServiceSystemName = "", ServiceParameters = "", Sorting = i + 1,
                        FeeSelection = x.Fee.ToString("0.00", CultureInfo.InvariantCulture), Icon = ""
                    })
                });
            }));
            // Sets the bag's shipping method; empty values take it off.
            app.MapPost("/api/Shipping/SetShippingMethod", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return OnCart(c, b, o =>
                {
                    var id = (b.S("ShippingMethodId") ?? "").Trim();
                    if (id == "") { o.ShippingMethodId = ""; return Http.Ok(); }
                    var method = s.ShippingMethods.FirstOrDefault(x => x.Id == id);
                    var country = s.DeliveryCountry(o);
                    if (method == null || country == null || !method.Countries.Contains(country.CountryCode2))
                        return Http.Fail("Shipping method " + id + " is not available to " + (country?.CountryName ?? "this address"));
                    o.ShippingMethodId = method.Id;
                    return Http.Ok();
                });
            });
        }
    }
}
