// Stand-in for the billing service (the card gateway and its hosted payment form): StartCheckout issues a client
// token for the bag's total; the form at /braintreepayment takes that token and sends the browser on to a URL
// carrying payment_method_nonce; StartPayment settles the nonce. It answers every payment unpaid, unless a test
// in the same process has called Billing.SetPaid(true): no HTTP route can turn that switch.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public static class Billing
    {
        public class Checkout { public string OrderId, ClientToken; public double Amount; public DateTime Issued; }
        public class Payment { public string OrderId, Nonce; public double Amount; public bool Paid; public string Reason; public DateTime At; }

        static readonly object gate = new object();
        static volatile bool paid;
        static readonly List<Checkout> checkouts = new List<Checkout>();
        static readonly Dictionary<string, Checkout> nonces = new Dictionary<string, Checkout>();
        static readonly HashSet<string> usedNonces = new HashSet<string>();

        /// <summary>Whether the billing service settles payments (false: every payment is answered unpaid).</summary>
        public static bool Paid => paid;
        /// <summary>For tests only, in-process: makes the billing service settle (true) or refuse (false) payments.</summary>
        public static void SetPaid(bool value) => paid = value;
        /// <summary>The payments asked for, oldest first.</summary>
        public static List<Payment> Payments { get; } = new List<Payment>();

        public static void Map(WebApplication app, Store s)
        {
            // A client token for the bag's total (payment_order_cls).
            app.MapPost("/api/Payment/StartCheckout", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return Http.AsMember(c, s, m =>
                {
                    var cart = s.CartOf(m, false);
                    if (cart == null || cart.Id != b.S("OrderId")) return Http.Fail("order " + b.S("OrderId") + " not found", "404");
                    if (cart.Lines.Count == 0) return Http.Fail("the bag is empty");
                    if (s.Unavailable(cart).Count > 0) return Http.Fail("some items are unavailable");
                    if (s.BelowMinimum(cart)) return Http.Fail("Minimum purchase of " + s.Money(s.MinimumOrder) + " is required for every transaction.");
                    var total = s.Total(cart);
                    var checkout = new Checkout { OrderId = cart.Id, ClientToken = "client_token_" + Guid.NewGuid().ToString("N"), Amount = total, Issued = DateTime.Now };
                    lock (gate) checkouts.Add(checkout);
                    return Http.Json(new
                    {
                        OrderId = cart.Id, checkout.ClientToken, CallbackUrl = "/braintreepayment", TotalPrice = Store.Num(total), PayAmount = Store.Num(total),
                        CurrencyCode = s.CurrencyCode, CurrencySymbol = s.CurrencySymbol, ThreeDSecureChoice = false, CartPage = "", CancelUrl = "",
                        ResponseStatus = new { Message = "SUCCESS", Code = "200" }
                    });
                });
            });

            // The hosted form. Any field (query or form) carrying an issued client token gets a nonce for it and a
            // redirect to /braintreepayment/complete?payment_method_nonce=NONCE; with no fields it shows a card form.
            app.MapMethods("/braintreepayment", new[] { "GET", "POST" }, async (HttpContext c) =>
            {
                var values = c.Request.Query.SelectMany(q => q.Value.ToArray()).ToList();
                if (c.Request.HasFormContentType) values.AddRange((await c.Request.ReadFormAsync()).SelectMany(f => f.Value.ToArray()));
                Checkout checkout;
                lock (gate) checkout = checkouts.LastOrDefault(x => values.Contains(x.ClientToken));
                if (checkout != null)
                {
                    var nonce = "nonce" + Guid.NewGuid().ToString("N");
                    lock (gate) nonces[nonce] = checkout;
                    return Results.Redirect("/braintreepayment/complete?payment_method_nonce=" + nonce);
                }
                if (values.Count > 0) return Page("Payment refused", "<p>The payment form carries no valid client token.</p>", 400);
                return Page("Card payment",
                    "<form method=\"post\" action=\"/braintreepayment\">" +
                    "<label>Client token <input name=\"client_token\"></label><br><label>Card number <input name=\"card_number\"></label><br>" +
                    "<label>Amount <input name=\"amount\"></label><br><button type=\"submit\">Pay</button></form>");
            });
            app.MapGet("/braintreepayment/complete", (string payment_method_nonce) =>
                Page("Card details received", "<p>Return to the app to finish the payment (" + WebUtility.HtmlEncode(payment_method_nonce) + ").</p>"));

            // Settles a nonce for the bag: unpaid unless SetPaid(true); paid turns the bag into an order.
            app.MapPost("/api/Payment/StartPayment", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return Http.AsMember(c, s, m =>
                {
                    var cart = s.CartOf(m, false);
                    var nonce = b.S("BraintreeNonce") ?? "";
                    Checkout checkout;
                    lock (gate) nonces.TryGetValue(nonce, out checkout);
                    var payment = new Payment { OrderId = b.S("OrderId"), Nonce = nonce, At = DateTime.Now, Amount = checkout?.Amount ?? 0 };
                    string reason = null;
                    if (cart == null || cart.Id != b.S("OrderId")) reason = "Order " + b.S("OrderId") + " not found";
                    else if (checkout == null || checkout.OrderId != cart.Id) reason = "Unknown payment method nonce";
                    else if (usedNonces.Contains(nonce)) reason = "The payment method nonce was already used";
                    else if (Math.Abs(checkout.Amount - s.Total(cart)) > 0.001) reason = "The bag changed after checkout started";
                    else if (s.Unavailable(cart).Count > 0) reason = "Some items are unavailable";
                    else if (!paid) reason = "Payment declined: the billing service reports the order unpaid";
                    lock (gate)
                    {
                        if (checkout != null) usedNonces.Add(nonce);
                        payment.Paid = reason == null; payment.Reason = reason ?? "Paid";
                        Payments.Add(payment);
                    }
                    if (reason != null)
                        return Http.Json(new { OrderId = b.S("OrderId"), CustomerEmail = m.Email, ResponseStatus = new { Message = reason, Code = "402" } });
                    s.CompleteOrder(cart, checkout.Amount);
                    return Http.Json(new { OrderId = cart.Id, CustomerEmail = m.Email, ResponseStatus = new { Message = "SUCCESS", Code = "200" } });
                });
            });
        }

        static IResult Page(string title, string body, int status = 200) => Results.Content(
            $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{title}</title></head><body><h1>{title}</h1>{body}</body></html>",
            "text/html", Encoding.UTF8, status);
    }
}
