/*
 * Drives the shopping bag, the checkout gate and the favourites page through the text-based
 * AppSession, and checks both the screen text and the store behind it. Member clones the seeded
 * member through a JSON round trip inside the store lock. It gives the clone its own email,
 * customer number and wishlist, fills its bag, signs in and returns home. Bag builds on Member and
 * opens the bag through the CHECK OUT entry on the find-a-tea page. Tests change the store between
 * taps and reopen screens so the app picks up those changes. The local Tap helper turns a visible
 * label into the "[n]" number that "tap n" needs.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Server;
using Xunit;

namespace SELLEREL.Tests
{
    /// <summary>The bag: order_summary and its changes, personal message, gift, reward, the gate to
    /// checkout, and the favourites page. Each test signs in a fresh member of its own (a copy of the seeded
    /// member, made in the store as setup) whose bag and favourites it sets in the store.</summary>
    public class BagTests
    {
        /// <summary>
        /// Read afresh on each use; the helpers below take S.Lock before they read or change the
        /// store.
        /// </summary>
        static Store S => ShopServer.Store;

        /// <summary>A fresh member with the given bag lines (product, variant, quantity) and favourites, signed in, back home.</summary>
        static (AppSession app, Member m) Member(string[] favourites, params (string product, string variant, int qty)[] lines)
        {
            // The session starts before the member exists; the member only has to be in the store
            // by the time SignIn runs.
            var app = AppSession.Start();
            Member m;
            lock (S.Lock)
            {
                // Serialising and deserialising builds a new object graph, so changing the email,
                // number and wishlist leaves the seeded member unchanged.
                m = JsonConvert.DeserializeObject<Member>(JsonConvert.SerializeObject(S.MemberByEmail(AppSession.Member)));
                // The first 10 characters of a GUID in "N" format give each test its own address,
                // so no two tests share a bag or favourites.
                m.Email = "bag" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.com";
                // A new customer number keeps the clone from being taken for the seeded member.
                m.CustomerNumber = S.NewCustomerNumber();
                // Each favourite is "product" or "product/variant": "1002/VO22" becomes ProductId
                // 1002 with VariantId VO22, while "4001" gets an empty variant. Null favourites
                // give an empty wishlist.
                m.Wishlist = (favourites ?? new string[0]).Select(f => new WishItem { ProductId = f.Split('/')[0], VariantId = f.Contains('/') ? f.Split('/')[1] : "" }).ToList();
                S.Members.Add(m);
            }
            // With no lines nothing is filled, which is how the empty-bag test gets an empty bag.
            if (lines.Length > 0)
                AppSession.FillBag(m, lines);
            app.SignIn(m.Email, AppSession.Password);
            // Going back after sign-in lands on the home screen, where the tests tap
            // find-a-tea.jpg or favourites.jpg.
            app.Run("back");
            return (app, m);
        }

        /// <summary>
        /// Opens the bag screen for a member with no favourites and the given lines.
        /// </summary>
        static (AppSession app, Member m) Bag(params (string, string, int)[] lines)
        {
            var r = Member(null, lines);
            r.app.Tap("find-a-tea.jpg");
            r.app.Tap("CHECK OUT");
            return r;
        }

        /// <summary>
        /// CartOf runs inside the lock; the result can be null when the member has no bag. Callers
        /// that already hold S.Lock can still use it because C# locks are re-entrant for the same
        /// thread.
        /// </summary>
        static Order Cart(Member m) { lock (S.Lock) return S.CartOf(m, false); }

        /// <summary>Taps the element whose line shows text (exactly, when exact), looking only below the line that
        /// shows after; a line without a number belongs to the numbered line above it.</summary>
        static string Tap(AppSession app, string text, string after = null, bool exact = false)
        {
            var lines = app.Last.Split('\n');
            // Without after, the search starts at the top. A missing after gives -1 from
            // FindIndex, which the next assert reports with the whole screen.
            int i = after == null ? 0 : Array.FindIndex(lines, l => l.Contains(after));
            Assert.True(i >= 0, "no \"" + after + "\" on the screen:\n" + app.Last);
            // The search starts at i itself. In exact mode, leading spaces and an optional "[n]"
            // prefix are stripped before the whole line is compared, so "2" does not match "20" or
            // "QTY   2". Otherwise any substring matches.
            i = Array.FindIndex(lines, i, l => exact ? Regex.Replace(l, @"^\s*(\[\d+\]\s*)?", "") == text : l.Contains(text));
            Assert.True(i >= 0, "no \"" + text + "\" on the screen:\n" + app.Last);
            // Walks upward to the nearest line that starts with "[n]" and taps that number, then
            // returns the screen that follows.
            for (; i >= 0; i--)
            {
                var n = Regex.Match(lines[i], @"^\s*\[(\d+)\]");
                if (n.Success) return app.Run("tap " + n.Groups[1].Value);
            }
            // Reached only when no line at or above the match carries a number.
            throw new Exception("nothing to tap at \"" + text + "\"");
        }

        [Fact]
        public void Bag_shows_its_lines_totals_and_rewards()
        {
            var (app, m) = Member(null, ("1002", "VO23", 1), ("4001", "", 1));
            // Shipping country and method are set in the store before the bag opens, so the next
            // checks can show that opening the bag clears the method to "".
            lock (S.Lock) { Cart(m).Address["DeliveryCountry"] = "Singapore"; Cart(m).ShippingMethodId = "SHIP_SG_LOCAL"; }
            app.Tap("find-a-tea.jpg");
            Assert.Contains("== order_summary", app.Tap("CHECK OUT"));
            Assert.Equal("", Cart(m).ShippingMethodId);
            Assert.Contains("Jasmine Pearl", app.Last);
            Assert.Contains("100g", app.Last);
            Assert.Contains("S$58.00", app.Last);
            Assert.Contains("QTY   1", app.Last);
            Assert.Contains("S$98.00", app.Last);
            // The reward picker lists the rewards this member can use.
            app.Tap("Select Your Reward");
            Assert.Contains("S$10 Birthday Reward", app.Last);
            Assert.Contains("5% Gold Member Discount", app.Last);
        }

        [Fact]
        public void Empty_bag_offers_to_continue_shopping()
        {
            // No lines are passed, so the member never gets a bag filled.
            var (app, _) = Bag();
            Assert.Contains("Your shopping bag is empty.", app.Last);
            app.Tap("CONTINUE SHOPPING");
            Assert.Contains("find-a-tea.jpg", app.Last);
        }

        [Fact]
        public void Quantity_changes_by_the_difference_and_stock_limits_it()
        {
            var (app, m) = Bag(("4001", "", 2));
            app.Tap("QTY   2");
            // Passing "DONE" as after and exact: true picks the "3" row of the quantity picker
            // below DONE, not some other "3" higher on the screen.
            Tap(app, "3", "DONE", exact: true);
            Assert.Contains("Added To Bag", app.Tap("DONE"));
            // The wait lets the toast go and the bag redraw with the new quantity.
            Assert.Contains("QTY   3", app.Run("wait 3"));
            Assert.Equal(3, Cart(m).Lines.Single().Quantity);
            app.Tap("QTY   3");
            Tap(app, "20", "DONE", exact: true);
            // Asking for 20 is refused, and the store's quantity stays at 3.
            Assert.Contains("Item is currently unavailable", app.Tap("DONE"));
            Assert.Equal(3, Cart(m).Lines.Single().Quantity);

            // Waits out the previous toast before the picker opens again.
            app.Run("wait 3");
            app.Tap("QTY   3");
            Tap(app, "2", "DONE", exact: true);
            // Environment variables belong to the whole process, so the previous value is saved
            // here and restored in finally even if the assert fails.
            var before = Environment.GetEnvironmentVariable("SELLEREL_CONNECTIVITY");
            Environment.SetEnvironmentVariable("SELLEREL_CONNECTIVITY", "none");
            try
            {
                Assert.Contains("Please check your internet connection", app.Tap("DONE"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("SELLEREL_CONNECTIVITY", before);
            }
        }

        [Fact]
        public void Gram_size_changes_and_a_line_is_removed()
        {
            var (app, m) = Bag(("1002", "VO23", 1), ("4001", "", 1));
            // Tapping the gram label on the tea line opens its weight picker; 250g is then stored
            // as variant VO26.
            app.Tap("100g");
            Tap(app, "250g", "DONE", exact: true);
            Assert.Contains("Added To Bag", app.Tap("DONE"));
            Assert.Contains("S$90.00", app.Run("wait 3"));
            Assert.Equal("VO26", Cart(m).Lines.Single(l => l.ProductId == "1002").VariantId);
            // Searching below the "Glass Teapot" line makes the trash icon that of the teapot
            // line, not the first line.
            Assert.Contains("Removed From Bag", Tap(app, "trash.png", "Glass Teapot"));
            Assert.DoesNotContain("Glass Teapot", app.Run("wait 3"));
            Assert.Equal(new[] { "1002" }, Cart(m).Lines.Select(l => l.ProductId));
        }

        [Fact]
        public void Gift_reward_and_personal_message_are_saved_on_the_bag()
        {
            var (app, m) = Bag(("1002", "VO26", 1), ("4001", "", 1));
            // The unticked box under MAKE THIS A GIFT marks every line as a gift; the ticked box
            // under one line then clears only that line.
            Tap(app, "checkbox2.png", "MAKE THIS A GIFT");
            Assert.All(Cart(m).Lines, l => Assert.True(l.Gift));
            Tap(app, "checkbox1.png", "Glass Teapot");
            Assert.False(Cart(m).Lines.Single(l => l.ProductId == "4001").Gift);

            app.Tap("Select Your Reward");
            // The reward row sits below DONE in the picker; choosing it saves RW10 as the voucher,
            // and the summary shows the S$10.00 deduction.
            Tap(app, "S$10 Birthday Reward", "DONE", exact: true);
            app.Tap("DONE");
            Assert.Equal("RW10", Cart(m).VoucherCode);
            Assert.Contains("(S$10.00)", app.Last);
            Assert.Contains("S$138.00", app.Last);
            // Tapping the chosen reward after the arrow reopens the picker, and choosing "Select
            // Your Reward" clears the voucher to "".
            Tap(app, "S$10 Birthday Reward", "down_arrow_black.png");
            Tap(app, "Select Your Reward", "DONE", exact: true);
            app.Tap("DONE");
            Assert.Equal("", Cart(m).VoucherCode);
            Assert.DoesNotContain("(S$10.00)", app.Last);

            Tap(app, "checkbox2.png", "ADD PERSONAL MESSAGE");
            // The three message entries reach the bag only when CHECKOUT goes through, which is
            // why the store is checked after it.
            app.Type("Personal Message To", "Mum");
            app.Type("Enter Your Personal Message", "Happy birthday");
            app.Type("Personal Message From", "Jane");
            Assert.Contains("SHIPPING DETAILS", app.Tap("CHECKOUT"));
            var cart = Cart(m);
            Assert.True(cart.AddPersonalMessage);
            Assert.Equal(("Mum", "Happy birthday", "Jane"), (cart.MessageTo, cart.MessageBody, cart.MessageFrom));
            // Going back from shipping details shows the saved text still filled in.
            app.Tap("arrow_back.png");
            Assert.Contains("entry \"Personal Message To\": Mum", app.Last);
            Tap(app, "checkbox1.png", "ADD PERSONAL MESSAGE");
            Assert.False(Cart(m).AddPersonalMessage);
        }

        [Fact]
        public void Checkout_opens_shipping_details()
        {
            var (app, _) = Bag(("1002", "VO26", 1));
            Assert.Contains("== Shipping_details", app.Tap("CHECKOUT"));
        }

        [Fact]
        public void Checkout_needs_fifty_dollars_of_full_price_products()
        {
            // A single VO22 line stays under the S$50 minimum, so checkout shows the popup.
            var (app, m) = Bag(("1002", "VO22", 1));
            Assert.Contains("Minimum purchase of S$50 is required for every transaction.", app.Tap("CHECKOUT"));
            app.Tap("close5.png");
            // Adds a line and the MBR5 voucher straight in the store; tapping CHECK OUT again
            // reloads the bag with them.
            lock (S.Lock) { Cart(m).Lines.Add(new Line { Id = S.NewLineId(), ProductId = "4003", Quantity = 1 }); Cart(m).VoucherCode = "MBR5"; }
            app.Tap("CHECK OUT");
            Assert.Contains("S$47.50", app.Last);
            // With MBR5 the total shows S$47.50 and checkout is still blocked. With RW10 in its
            // place checkout goes through, so the two vouchers count differently toward the
            // minimum.
            Assert.Contains("Minimum purchase of S$50", app.Tap("CHECKOUT"));
            app.Tap("close5.png");
            lock (S.Lock) Cart(m).VoucherCode = "RW10";
            app.Tap("CHECK OUT");
            Assert.Contains("== Shipping_details", app.Tap("CHECKOUT"));
        }

        [Fact]
        public void Checkout_lists_unavailable_items()
        {
            var (app, _) = Bag(("1002", "VO26", 1), ("3002", "", 1), ("1009", "VO22", 1));
            // Only the unavailable lines are named, in one comma-separated list; the available tea
            // line is not among them.
            Assert.Contains(" Kindly remove the following unavailable item(s) before check out: Classic Gold Tin 100g, Midnight Chai", app.Tap("CHECKOUT"));
        }

        [Fact]
        public void Checkout_needs_every_part_of_a_ticked_personal_message()
        {
            var (app, m) = Bag(("1002", "VO26", 1));
            Tap(app, "checkbox2.png", "ADD PERSONAL MESSAGE");
            // A ticked message with every part empty blocks checkout.
            Assert.Contains("Please Complete Personalised Message", app.Tap("CHECKOUT"));
            app.Tap("close5.png");
            app.Type("Personal Message To", "Mum");
            app.Type("Enter Your Personal Message", "Happy birthday");
            // Two parts out of three still block it, and the tick is not saved to the bag because
            // checkout never passed.
            Assert.Contains("Please Complete Personalised Message", app.Tap("CHECKOUT"));
            Assert.False(Cart(m).AddPersonalMessage);
        }

        [Fact]
        public void Favourites_list_opens_details_and_removes()
        {
            var (app, m) = Member(new[] { "1002/VO22", "4001", "1009/VO22" });
            app.Tap("favourites.jpg");
            Assert.Contains("== favourit", app.Last);
            Assert.Contains("Glass Teapot 600ml", app.Last);
            // The VO22 favourite of 1009 is unavailable, so its image gives a toast rather than a
            // detail page.
            Assert.Contains("Item is currently unavailable", app.Tap("products/1009.jpg"));
            app.Run("wait 3");
            Assert.Contains("== Find_a_Tea_info", app.Tap("products/1002.jpg"));
            app.Run("back");
            // The filled heart (favourite2.png) below "Midnight Chai" is that row's, and tapping
            // it removes the favourite.
            Assert.Contains("Removed from Favourites", Tap(app, "favourite2.png", "Midnight Chai"));
            Assert.DoesNotContain("Midnight Chai", app.Run("wait 3"));
            // m is the same object added to S.Members, so the removal can be read from it
            // directly.
            Assert.Equal(new[] { "1002", "4001" }, m.Wishlist.Select(w => w.ProductId));
            // Back from favourites has to return to a screen rather than close the app.
            Assert.DoesNotContain("the app closes", app.Run("back"));
        }

        [Fact]
        public void Favourites_add_to_the_bag_and_zero_takes_it_out()
        {
            var (app, m) = Member(new[] { "4001" });
            app.Tap("favourites.jpg");
            // The bag icon on a favourite opens the quantity picker; choosing 2 puts two of 4001
            // in the bag.
            app.Tap("shoppinglist.png");
            Tap(app, "2", "DONE", exact: true);
            Assert.Contains("Added To Bag", app.Tap("DONE"));
            Assert.Equal(2, Cart(m).Lines.Single(l => l.ProductId == "4001").Quantity);
            app.Run("wait 3");
            app.Tap("QTY   2");
            // Choosing 0 in the bag's quantity picker removes the line.
            Tap(app, "0", "DONE", exact: true);
            Assert.Contains("Removed From Bag", app.Tap("DONE"));
            // The bag may be gone entirely once its last line is removed, so an empty list stands
            // in for a null cart.
            Assert.Empty(Cart(m)?.Lines ?? new System.Collections.Generic.List<Line>());
        }

        [Fact]
        public void Favourites_tell_a_guest_to_sign_in_and_a_member_that_none_are_kept()
        {
            var app = AppSession.Start();
            // A guest gets a sign-in popup instead of the list, and closing it returns home.
            Assert.Contains("Please sign in to add favourites.", app.Tap("favourites.jpg"));
            Assert.Contains("== Mainpage3", app.Tap("close5.png"));
            // A member with an empty favourites array sees the empty-list message.
            var (member, _) = Member(new string[0]);
            Assert.Contains("You do not have any favourites.", member.Tap("favourites.jpg"));
        }
    }
}
