/*
 * Checkout is driven end to end through the text screen, as a user would. Each test registers its
 * own member with a bag and any saved addresses, signs in, and reaches the shipping page through
 * AtShipping. It then taps, types and picks, and checks both the screen's last text and the open
 * order that Bag reads from the server's store. TapRow, Tick and NextSays find numbered elements
 * or popups by matching the screen text. ToPayment and SubmitPaymentForm carry the flow on to the
 * billing route. Billing's paid answer is global state, so it is set and reset inside a single
 * test, which relies on test parallelization being disabled.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using Xunit;

namespace SELLEREL.Tests
{
    /// <summary>Checkout: shipping details, delivery or self-collection, promotion code, payment, receipt,
    /// order history. Each test registers its own member with a bag on the stand-in, then signs in on the screen.</summary>
    public class CheckoutTests
    {
        /// <summary>Setup: a fresh member living in the country, with the bag (product, variant, quantity) and the
        /// saved addresses given; returns the email.</summary>
        static string NewMember(string country, (string id, string variant, int qty)[] bag, params Address[] saved)
        {
            // AppSession.NewMember gives each test a unique email, so no other test's bag,
            // favourites or addresses reach this one.
            var member = AppSession.NewMember(country);
            // Saved addresses are added under the store's lock, as AppSession does for every
            // change to the store.
            lock (ShopServer.Store.Lock)
                member.Addresses.AddRange(saved);
            // FillBag creates the member's cart when there is none, so the bag exists before the
            // app ever opens.
            AppSession.FillBag(member, bag);
            return member.Email;
        }

        static Order Bag(string email)
        {
            // Single throws unless exactly one incomplete order exists for the email. After a paid
            // checkout, look the order up by its Id instead.
            lock (ShopServer.Store.Lock)
                return ShopServer.Store.Orders.Single(o => o.Email == email && !o.Complete);
        }

        /// <summary>Signs in as the member, opens the bag from the bottom bar and taps CHECKOUT.</summary>
        static AppSession AtShipping(string email)
        {
            var app = AppSession.Start();
            app.SignIn(email, AppSession.Password);
            // Backs out of the page that sign-in lands on. If the resulting screen has no CHECK
            // OUT control, the find-a-tea image is tapped to reach one.
            app.Run("back");
            if (!app.Last.Contains("CHECK OUT"))
                app.Tap("find-a-tea.jpg");
            app.Tap("CHECK OUT");
            // CHECK OUT opens the bag and CHECKOUT opens the shipping page, so every caller starts
            // on the shipping details.
            app.Tap("CHECKOUT");
            return app;
        }

        /// <summary>
        /// Product 1001, variant VO23, two units at S$32 each, which makes S$64. The tests below
        /// add S$10 local delivery or S$45 express to this figure.
        /// </summary>
        static readonly (string, string, int)[] Teas = { ("1001", "VO23", 2) };   // S$64

        /// <summary>Taps the list row or label that shows exactly this text.</summary>
        static string TapRow(AppSession app, string text)
        {
            // Multiline mode lets $ match each line's end, and the optional \r allows CRLF output.
            // A row counts only when "[n] text" is the whole rest of its line, and Regex.Escape
            // keeps text such as "10:00 - 13:00" literal.
            var m = Regex.Match(app.Last, @"\[(\d+)\] " + Regex.Escape(text) + @"\r?$", RegexOptions.Multiline);
            Assert.True(m.Success, "no row \"" + text + "\" on the screen:\n" + app.Last);
            return app.Run("tap " + m.Groups[1].Value);
        }

        /// <summary>Ticks the address option (its check box).</summary>
        static string Tick(AppSession app, string option)
        {
            // The number taken is the checkbox image's, on the line directly above the option's
            // label, because the image is the touchable part.
            var m = Regex.Match(app.Last, @"\[(\d+)\] image: checkbox\d\.png\r?\n" + option);
            Assert.True(m.Success, "no option \"" + option + "\" on the screen:\n" + app.Last);
            return app.Run("tap " + m.Groups[1].Value);
        }

        /// <summary>NEXT, expecting a message popup with the text; closes it.</summary>
        static void NextSays(AppSession app, string message)
        {
            app.Tap("button: NEXT");
            // Validation messages appear in the popup named no_internet. Closing it with
            // close5.png returns the page for the next step.
            Assert.Contains("== popup no_internet", app.Last);
            Assert.Contains(message, app.Last);
            app.Tap("close5.png");
        }

        /// <summary>Delivery on the first date offered, first time slot.</summary>
        static void PickDeliverySlot(AppSession app)
        {
            app.Tap("PREFERRED DELIVERY DATE*");
            // Takes the first date the calendar lists and picks it on that calendar element. The
            // following assert checks that the date now shows as a label.
            var day = Regex.Match(app.Last, @"calendar: (\d{4}-\d\d-\d\d)").Groups[1].Value;
            app.Run("pick " + app.NumberOf("calendar:") + " " + day);
            Assert.Contains("] " + day, app.Last);
            app.Tap("PREFERRED DELIVERY TIME*");
            TapRow(app, "10:00 - 13:00");
            app.Tap("DONE");
        }

        /// <summary>NEXT up to the payment page (its notice popup closed, its form shown after the app's 2 s).</summary>
        static void ToPayment(AppSession app)
        {
            app.Tap("button: NEXT");
            // The minimum-purchase notice shows as a popup before the payment page can be reached.
            Assert.True(app.Last.Contains("Minimum purchase of S$50 is required for every transaction. Shipments"), app.Last);
            app.Tap("close5.png");
            // Waiting three seconds covers the app's two-second delay before it shows the form.
            app.Run("wait 3");
            Assert.Contains("== order_placed", app.Last);
        }

        /// <summary>Submits the payment page's form as the browser does: to its action, with its fields.</summary>
        static string SubmitPaymentForm(AppSession app)
        {
            var file = new Uri(Regex.Match(app.Last, @"web: (file://\S+)").Groups[1].Value).LocalPath;
            var html = File.ReadAllText(file);
            var action = Regex.Match(html, "action=\"([^\"]+)\"").Groups[1].Value;
            // Collects every name/value pair in document order and URL-escapes each value for the
            // query string.
            var fields = Regex.Matches(html, "name=\"([^\"]+)\" value=\"([^\"]*)\"").Select(f => f.Groups[1].Value + "=" + Uri.EscapeDataString(f.Groups[2].Value));
            Assert.StartsWith(AppSession.Api.TrimEnd('/') + "/braintreepayment", action);
            // The go command loads the action with the fields as a query string, so the screen
            // shows whatever the billing route answers.
            return app.Run("go " + app.NumberOf("web:") + " " + action + "?" + string.Join("&", fields));
        }

        [Fact]
        public void Same_as_billing_in_Singapore_delivers_on_a_chosen_date_and_time()
        {
            var email = NewMember("Singapore", Teas);
            var app = AtShipping(email);
            Assert.Matches(@"checkbox1\.png\s+SAME AS BILLING ADDRESS\s+Mr\. Alex Lim", app.Last);
            // S$10.00 is the local delivery fee for a Singapore address.
            Assert.Contains("S$10.00", app.Last);   // local delivery
            Assert.Equal("Singapore", Bag(email).A("DeliveryCountry"));
            PickDeliverySlot(app);
            app.Type("editor", "Ring twice");
            ToPayment(app);
            var bag = Bag(email);
            Assert.Equal("10:00 - 13:00", bag.DeliveryTime);
            Assert.NotEqual("", bag.DeliveryDate);
            Assert.Equal("Ring twice", bag.DeliveryInstructions);
        }

        [Fact]
        public void A_saved_address_abroad_takes_a_shipping_method_and_its_fee()
        {
            var email = NewMember("Singapore", Teas, new Address { Id = 1, Name = "Cousin", Title = "Ms", FirstName = "Li", LastName = "Wong",
                Address1 = "3 Jalan Bukit", City = "Kuala Lumpur", Country = "Malaysia", Zip = "50450", PhoneCode = "60", Mobile = "123456789" });
            var app = AtShipping(email);
            Tick(app, "SHIP TO A SAVED ADDRESS");
            // Ticking the saved-address option without choosing an address is refused first.
            NextSays(app, "Please select a Shipping Address");
            app.Tap("SELECT AN ADDRESS");
            TapRow(app, "Cousin");
            app.Tap("DONE");
            Assert.Contains("3 Jalan Bukit", app.Last);
            Assert.Equal("Malaysia", Bag(email).A("DeliveryCountry"));
            // An address abroad also needs a shipping method before NEXT is accepted.
            NextSays(app, "Please select shipping method.");
            app.Tap("SELECT SHIPPING METHOD");
            TapRow(app, "EXPRESS INTERNATIONAL");
            app.Tap("DONE");
            Assert.Contains("Delivered in 2 to 3 working days.", app.Last);
            Assert.Contains("S$45.00", app.Last);
            // S$64 of tea plus the S$45 express fee gives S$109.
            Assert.Contains("S$109.00", app.Last);
            Assert.Equal("SHIP_EXP", Bag(email).ShippingMethodId);
            ToPayment(app);
        }

        [Fact]
        public void A_new_address_is_checked_field_by_field_then_sent()
        {
            var email = NewMember("Singapore", Teas);
            var app = AtShipping(email);
            Tick(app, "SHIP TO A NEW ADDRESS");
            // Validation runs in a fixed order: country, then title, then first name. The loop
            // fills every remaining field except the mobile number, so that message comes next.
            NextSays(app, "Please Select Country of Residence");
            app.Tap("COUNTRY*");
            TapRow(app, "HONG KONG");
            app.Tap("DONE");
            Assert.Equal("Hong Kong", Bag(email).A("DeliveryCountry"));
            app.Tap("SELECT SHIPPING METHOD");
            TapRow(app, "STANDARD INTERNATIONAL");
            app.Tap("DONE");
            NextSays(app, "Please select Title");
            app.Tap("TITLE*");
            TapRow(app, "Ms");
            app.Tap("DONE");
            NextSays(app, "Please fill in First Name");
            foreach (var (field, value) in new[] { ("First Name*", "Wing"), ("Last Name*", "Chan"), ("Postal Code*", "999077"),
                ("Address Line 1*", "1 Queen's Road"), ("City*", "Hong Kong") })
                app.Type(field, value);
            NextSays(app, "Please fill in Mobile Number");
            app.Type("Mobile Number*", "91234567");
            ToPayment(app);
            var bag = Bag(email);
            Assert.Equal("1 Queen's Road", bag.A("DeliveryAddress"));
            Assert.Equal("SHIP_STD", bag.ShippingMethodId);
        }

        [Fact]
        public void Self_collection_takes_a_date_then_a_shop()
        {
            // Product 5003 with an empty variant leads this page to ask for a self-collection date
            // and location instead of delivery.
            var email = NewMember("Singapore", new[] { ("5003", "", 2) });
            var app = AtShipping(email);
            NextSays(app, "Please select Self-Collection Date");
            app.Tap("PLEASE SELECT A DATE");
            var day = Regex.Match(app.Last, @"calendar: (\d{4}-\d\d-\d\d)").Groups[1].Value;
            app.Run("pick " + app.NumberOf("calendar:") + " " + day);
            NextSays(app, "Please select Self-Collection Location");
            app.Tap("SELECT LOCATION");
            TapRow(app, "Marina Tea Salon");
            app.Tap("DONE");
            Assert.Contains("10 Bayfront Avenue", app.Last);
            ToPayment(app);
            var bag = Bag(email);
            Assert.Equal("Marina Tea Salon", bag.SelfCollectionLocation);
            Assert.Equal(day, bag.SelfCollectionDate);
        }

        [Fact]
        public void A_promotion_code_applies_and_counts_for_the_minimum()
        {
            // Two units at S$29 give S$58 before the promotion.
            var email = NewMember("Singapore", new[] { ("1003", "VO23", 2) });   // S$58
            var app = AtShipping(email);
            app.Type("PROMOTION CODE", "NOSUCHCODE");
            app.Tap("APPLY");
            Assert.Contains("Promotion Code Not Found", app.Last);
            app.Type("PROMOTION CODE", "TEA15");
            app.Tap("APPLY");
            Assert.Contains("Promotion Code Applied", app.Last);
            // TEA15 takes 15% off S$58, which is S$8.70, shown in parentheses as a deduction.
            Assert.Contains("(S$8.70)", app.Last);
            Assert.Equal("TEA15", Bag(email).VoucherCode);
            PickDeliverySlot(app);
            // After the discount the bag is S$49.30, under the S$50 minimum, so the discounted
            // total is what gets checked.
            NextSays(app, "Minimum purchase of S$50 is required for every transaction.");   // 58 less 15% is 49.30
        }

        [Fact]
        public void Delivery_needs_a_date_and_a_time()
        {
            var app = AtShipping(NewMember("Singapore", Teas));
            NextSays(app, "Please select Delivery Date");
            // Tomorrow falls inside the delivery lead time, so picking it raises the no-time popup
            // instead of setting the date.
            app.Run("pick " + app.NumberOf("date:") + " " + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"));   // before the lead time
            Assert.Contains("No pick up time is available for this date please choose another date", app.Last);
            app.Tap("close5.png");
            // The first date the server's delivery schedule offers is accepted, which shows the
            // check is per date.
            var day = ShopServer.Store.Delivery.Dates().First().ToString("yyyy-MM-dd");
            app.Run("pick " + app.NumberOf("date:") + " " + day);
            Assert.Contains("] " + day, app.Last);
            NextSays(app, "Please select Delivery Time");
        }

        [Fact]
        public void A_billing_country_outside_area_1_is_not_offered_and_the_new_address_form_opens()
        {
            var app = AtShipping(NewMember("Australia", Teas));
            // The popup appears as soon as the page opens, because the billing country cannot be
            // shipped to.
            Assert.Contains("The selected country is not available to be shipped.", app.Last);
            app.Tap("close5.png");
            Assert.DoesNotContain("SAME AS BILLING ADDRESS", app.Last);
            // With same-as-billing removed, the new-address option is ticked by default.
            Assert.Matches(@"checkbox1\.png\s+SHIP TO A NEW ADDRESS", app.Last);
        }

        [Fact]
        public void The_billing_service_answering_unpaid_shows_the_failure_and_keeps_the_bag()
        {
            var email = NewMember("Singapore", Teas);
            var app = AtShipping(email);
            PickDeliverySlot(app);
            ToPayment(app);
            SubmitPaymentForm(app);
            Assert.Contains("Something went wrong", app.Last);
            // Payments keeps each attempt, and the latest one is the unpaid answer to this
            // submission.
            Assert.False(Billing.Payments.Last().Paid);
            // Bag still finds exactly one incomplete order with its two units, so the failure left
            // the bag untouched.
            Assert.Equal(2, Bag(email).Lines.Single().Quantity);
        }

        [Fact]
        public void A_paid_order_shows_the_receipt_empties_the_bag_and_joins_the_history()
        {
            var email = NewMember("Singapore", Teas);
            var app = AtShipping(email);
            // The id is taken before paying, because Bag cannot find the order once it is
            // complete.
            var id = Bag(email).Id;
            PickDeliverySlot(app);
            ToPayment(app);
            Billing.SetPaid(true);
            try { SubmitPaymentForm(app); }
            finally { Billing.SetPaid(false); }
            Assert.Contains("== Order_receipt", app.Last);
            Assert.Contains("Thank you, Mr. Alex Lim", app.Last);
            Assert.Contains("Your order " + id + " has been confirmed.", app.Last);
            lock (ShopServer.Store.Lock)
                Assert.True(ShopServer.Store.Orders.Single(o => o.Id == id).Complete);

            app.Tap("ACCOUNT");
            // Completed orders are listed under ACCOUNT by their id, and tapping one opens its
            // history page.
            app.Tap(id);
            Assert.Contains("== my_orders_history", app.Last);
            Assert.Contains("Imperial Earl Grey", app.Last);
            Assert.Contains("New", app.Last);
            Assert.Contains("S$64.00", app.Last);
        }

        [Fact]
        public void Order_history_shows_a_past_order_with_its_lines_fee_and_state()
        {
            var app = AppSession.Start();
            app.SignIn();
            // ORDER10001 belongs to the seeded member. Its page lists two tracking numbers, both
            // lines, and the S$10.00 shipping charge counted in the S$74.00 total.
            app.Tap("ORDER10001");
            Assert.Contains("== my_orders_history", app.Last);
            foreach (var text in new[] { "Delivered", "SG123456789 SG123456790", "Imperial Earl Grey", "Earl Grey Tea Bags", "Shipping Charges", "S$10.00", "S$74.00" })
                Assert.Contains(text, app.Last);
        }
    }
}
