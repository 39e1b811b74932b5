/*
 * Walks the gift finder, the tea-table lists, the gift detail page and the news pages through the
 * text-based AppSession, and checks the screen text along with the shared store's bags and
 * wishlists. Tests that act as a member use one seeded member, Sam. Before each such test, Forget
 * removes the product under test from every open order and from the wishlist of the member with
 * that email. SignedInHome runs that reset, signs in and returns to Mainpage3. Row, Icon and
 * TapIcon turn a label or a product's icon into the "[n]" number that "tap n" needs. Bag then
 * reads the resulting bag lines from the store for the asserts.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using Xunit;

namespace SELLEREL.Tests
{
    /// <summary>Find a Gift, For the Tea Table, gift detail and News, through the text screen.</summary>
    public class GiftTeaTableNewsTests
    {
        /// <summary>
        /// The seeded member shared by the signed-in tests in this class; because its state
        /// persists between tests, each test clears the product it uses first.
        /// </summary>
        const string Sam = "sam.lee@example.com";

        /// <summary>The number of the touchable line that shows exactly the text (e.g. a quantity row "2").</summary>
        static int Row(AppSession app, string text)
        {
            // Multiline lets ^ and $ match at each line. The text is escaped, and the whole
            // remainder after "[n] " must equal it, so "1" does not match "10" and "100g" does not
            // match "100g x".
            var m = Regex.Match(app.Last, @"^\s*\[(\d+)\] " + Regex.Escape(text) + "$", RegexOptions.Multiline);
            Assert.True(m.Success, "no row \"" + text + "\" on the screen:\n" + app.Last);
            // Only reached after the assert has found a match, so the group always holds digits.
            return int.Parse(m.Groups[1].Value);
        }

        static Line[] Bag(string email)
        {
            // Takes lines from every incomplete order with the email, ignoring case, so a bag
            // split across several open orders is read as one.
            lock (ShopServer.Store.Lock)
                return ShopServer.Store.Orders.Where(o => !o.Complete && string.Equals(o.Email, email, StringComparison.OrdinalIgnoreCase))
                    .SelectMany(o => o.Lines).ToArray();
        }

        /// <summary>Takes the product out of the member's bag and favourites, so each test starts from the same state.</summary>
        static void Forget(string email, string productId)
        {
            lock (ShopServer.Store.Lock)
            {
                // Each open order with that email loses every line of the product, whatever its
                // variant or quantity.
                foreach (var o in ShopServer.Store.Orders.Where(o => !o.Complete && string.Equals(o.Email, email, StringComparison.OrdinalIgnoreCase)))
                    o.Lines.RemoveAll(l => l.ProductId == productId);
                // The wishlist loses every entry of the product, so a test that favourites it
                // again starts from a clear heart.
                ShopServer.Store.MemberByEmail(email).Wishlist.RemoveAll(w => w.ProductId == productId);
            }
        }

        static AppSession SignedInHome(string productId)
        {
            var app = AppSession.Start();
            // The reset happens before sign-in, so the session loads a bag and favourites without
            // the product.
            Forget(Sam, productId);
            app.SignIn(Sam);
            app.Run("back");
            // Confirms that back from the sign-in flow landed on the home screen before the test
            // goes on.
            Assert.Contains("== Mainpage3", app.Last);
            return app;
        }

        [Fact]
        public void Find_a_gift_lists_categories_and_opens_a_gift_list()
        {
            var app = AppSession.Start();
            app.Tap("find-a-gift.jpg");
            Assert.Contains("== Find_a_Gift ==", app.Last);
            // The row count includes the two rows that show no image.
            Assert.Contains("list: 5 rows", app.Last);
            Assert.Contains("gifts/sets.jpg", app.Last);
            Assert.Contains("gifts/holiday.jpg", app.Last);
            // "View All" and "CUSTOMISABLE GIFTS" stay as empty rows.
            Assert.DoesNotContain("gifts/all.jpg", app.Last);
            Assert.DoesNotContain("gifts/custom.jpg", app.Last);

            app.Tap("gifts/sets.jpg");
            Assert.Contains("== Find_a_Gift_sub_category ==", app.Last);
            Assert.Contains("GIFT SETS", app.Last);
            Assert.Contains("Ready-made sets to give.", app.Last);
            Assert.Contains("Afternoon Tea Gift Set", app.Last);
            Assert.Contains("Discovery Tea Box", app.Last);
            // The macaron box is a gourmet gift, so it must not appear in the gift sets list.
            Assert.DoesNotContain("Tea Macarons Box", app.Last);
        }

        [Fact]
        public void Gift_list_searches_pages_and_goes_back_to_top()
        {
            var app = AppSession.Start();
            app.Tap("find-a-gift.jpg");
            app.Tap("gifts/sets.jpg");
            app.Tap("search.png");
            app.Type("Quick Search", "tea");
            // Pages of six load as the last row of a page appears: teas, tins and teaware of later pages show.
            Assert.Contains("Afternoon Tea Gift Set", app.Last);
            // A tea from a later page proves the search reached past the first page of six.
            Assert.Contains("Rooibos Vanilla", app.Last);
            Assert.Contains("Back to top", app.Last);

            // Back to top scrolls up to where CHECK OUT shows, and the button hides again.
            app.Tap("Back to top");
            Assert.DoesNotContain("Back to top", app.Last);
            Assert.Contains("CHECK OUT", app.Last);

            app.Type("Quick Search", "nosuchtea");
            // The message is matched exactly, en dash and curly quotes included.
            Assert.Contains("There were no results for –“nosuchtea”", app.Last);

            // Cancel drops the search and shows the category list as it was, without the search
            // results.
            app.Tap("Cancel");
            Assert.Contains("GIFT SETS", app.Last);
            Assert.DoesNotContain("Rooibos Vanilla", app.Last);

            // Tapping a product name in the list opens its gift detail page.
            app.Tap("Discovery Tea Box");
            Assert.Contains("== find_a_gift_info", app.Last);
            Assert.Contains("DISCOVERY TEA BOX", app.Last);
        }

        [Fact]
        public void Tea_table_list_sorts_and_opens_the_gift_detail()
        {
            var app = AppSession.Start();
            app.Tap("tea-table.jpg");
            app.Tap("groups/teaware.jpg");
            Assert.Contains("== Tea_table_sub_category ==", app.Last);
            Assert.Contains("TEAWARE", app.Last);

            app.Tap("SORT BY");
            app.Tap("Price low to high");
            app.Tap("DONE");
            // IndexOf positions compare the order of the two products on the screen; the whole
            // screen is passed as the failure message.
            Assert.True(app.Last.IndexOf("Porcelain Tea Cup") < app.Last.IndexOf("Glass Teapot 600ml"), app.Last);
            app.Tap("SORT BY");
            app.Tap("Price high to low");
            app.Tap("DONE");
            Assert.True(app.Last.IndexOf("Glass Teapot 600ml") < app.Last.IndexOf("Porcelain Tea Cup"), app.Last);

            app.Tap("Glass Teapot 600ml");
            Assert.Contains("== find_a_gift_info", app.Last);
            Assert.Contains("GLASS TEAPOT 600ML", app.Last);
            // The detail shows the product code next to the name.
            Assert.Contains("W4001", app.Last);
        }

        [Fact]
        public void Tea_table_search_pages_on_past_its_first_page()
        {
            var app = AppSession.Start();
            app.Tap("tea-table.jpg");
            app.Tap("groups/teaware.jpg");
            app.Tap("search.png");
            app.Type("Quick Search", "tea");
            // The search's later pages load as the last row of a page appears, as the gift list's do.
            Assert.Contains("list: 23 rows", app.Last);
        }

        /// <summary>The line of the named product's row that shows the icon (favourite, shoppinglist).</summary>
        static string Icon(AppSession app, string product, string icon) =>
            app.Last.Split('\n').SkipWhile(l => !l.Contains(product)).First(l => l.Contains(icon));

        /// <summary>
        /// Takes the "[n]" from the line Icon finds and taps that number.
        /// </summary>
        static string TapIcon(AppSession app, string product, string icon) =>
            app.Run("tap " + Regex.Match(Icon(app, product, icon), @"\[(\d+)\]").Groups[1].Value);

        [Fact]
        public void Tea_table_list_row_toggles_favourite_and_adds_to_bag()
        {
            var app = AppSession.Start();
            // Both cups are cleared from Sam's bag and favourites; 4003 is then added as a
            // favourite so a filled heart can be checked after sign-in.
            Forget(Sam, "4003");
            Forget(Sam, "4004");
            lock (ShopServer.Store.Lock)
                ShopServer.Store.MemberByEmail(Sam).Wishlist.Add(new WishItem { ProductId = "4003" });
            app.Tap("tea-table.jpg");
            app.Tap("groups/teaware.jpg");

            // A guest is asked to sign in; signing in there reloads the list with the member's favourites.
            TapIcon(app, "Porcelain Tea Cup Celadon", "shoppinglist.png");
            Assert.Contains("Please sign in to purchase products.", app.Last);
            app.Type("Email Address", Sam);
            app.Type("Password", AppSession.Password);
            app.Tap("SIGN IN");
            // Passing "favourite" matches both the empty and the filled icon, and the assert
            // decides which one is shown.
            Assert.Contains("favourite2.png", Icon(app, "Porcelain Tea Cup White", "favourite"));

            // Tapping the Celadon heart adds 4004 to the wishlist in the store, and after the
            // toast the heart shows filled.
            TapIcon(app, "Porcelain Tea Cup Celadon", "favourite");
            Assert.Contains("Added to Favourites", app.Last);
            lock (ShopServer.Store.Lock)
                Assert.Contains(ShopServer.Store.MemberByEmail(Sam).Wishlist, w => w.ProductId == "4004");
            app.Run("wait 3");
            Assert.Contains("favourite2.png", Icon(app, "Porcelain Tea Cup Celadon", "favourite"));

            TapIcon(app, "Porcelain Tea Cup Celadon", "shoppinglist.png");
            // Row finds the exact "2" quantity row, and DONE adds two of 4004.
            app.Run("tap " + Row(app, "2"));
            app.Tap("DONE");
            Assert.Contains("Added To Bag", app.Last);
            Assert.Contains(Bag(Sam), l => l.ProductId == "4004" && l.Quantity == 2);
        }

        [Fact]
        public void Gift_list_row_asks_a_guest_to_sign_in_then_shows_the_members_favourites_and_adds_to_bag()
        {
            var app = AppSession.Start();
            Forget(Sam, "5003");
            var store = ShopServer.Store;
            // The JSON round trip copies product 5003 into a separate object, so renaming the copy
            // leaves 5003 unchanged.
            var shorter = Newtonsoft.Json.JsonConvert.DeserializeObject<Product>(Newtonsoft.Json.JsonConvert.SerializeObject(store.Product("5003")));
            shorter.Id = "500";   // its id is part of the favourite's
            shorter.Name = "Mini Macarons Box";
            // The favourite of 5003 and the extra product "500" go in together under the lock.
            // Because "500" is a prefix of "5003", the empty heart on the Mini box shows that a
            // favourite needs the whole id to match.
            lock (store.Lock)
            {
                store.MemberByEmail(Sam).Wishlist.Add(new WishItem { ProductId = "5003" });
                store.Products.Add(shorter);
            }
            try
            {
                app.Tap("find-a-gift.jpg");
                app.Tap("gifts/gourmet.jpg");
                // As a guest, no heart is filled, even though Sam has 5003 as a favourite.
                Assert.Contains("favourite.png", Icon(app, "Tea Macarons Box", "favourite"));

                TapIcon(app, "Tea Macarons Box", "shoppinglist.png");
                Assert.Contains("Please sign in to purchase products.", app.Last);
                app.Type("Email Address", Sam);
                app.Type("Password", AppSession.Password);
                app.Tap("SIGN IN");
                // The stored password must not contain the typed password in plain text.
                Assert.DoesNotContain(AppSession.Password, AppSession.StoredPassword);
                Assert.Contains("favourite2.png", Icon(app, "Tea Macarons Box", "favourite"));
                Assert.Contains("favourite.png", Icon(app, "Mini Macarons Box", "favourite"));
            }
            finally
            {
                // Removing the extra product in finally keeps it out of other tests even if an
                // assert above fails.
                lock (store.Lock) store.Products.Remove(shorter);
            }

            TapIcon(app, "Tea Macarons Box", "shoppinglist.png");
            // Row "1" picks quantity one, and the store then holds one 5003 line for Sam.
            app.Run("tap " + Row(app, "1"));
            app.Tap("DONE");
            Assert.Contains("Added To Bag", app.Last);
            Assert.Contains(Bag(Sam), l => l.ProductId == "5003" && l.Quantity == 1);
        }

        [Fact]
        public void For_the_tea_table_opens_groups_and_the_dynamic_tile_its_page()
        {
            var app = AppSession.Start();
            app.Tap("tea-table.jpg");
            Assert.Contains("== Tea_table ==", app.Last);
            Assert.Contains("FOR THE TEA TABLE", app.Last);
            // The group tiles of the tea table are images, and tins is one of them.
            Assert.Contains("groups/tins.jpg", app.Last);

            app.Tap("groups/tins.jpg");
            Assert.Contains("== Tea_table_sub_category ==", app.Last);
            Assert.Contains("Classic Black Tin 50g", app.Last);
            app.Run("back");

            // "Tea accessories" opens the tea list page instead.
            app.Tap("groups/accessories.jpg");
            Assert.Contains("== Find_a_Tea_sub_category ==", app.Last);
            Assert.Contains("Bamboo Tea Scoop", app.Last);
            // Two backs lead from the tea list page through the tea table to home.
            app.Run("back");
            app.Run("back");

            // The seasonal tile on the landing page opens a group page that lists its own groups.
            app.Tap("landing/season.jpg");
            Assert.Contains("GIFTS OF THE SEASON", app.Last);
            app.Tap("groups/holiday.jpg");
            Assert.Contains("HOLIDAY COLLECTION", app.Last);
            Assert.Contains("Holiday Tea Tin Trio", app.Last);
        }

        [Fact]
        public void Gift_detail_shows_contents_shares_and_adds_to_bag()
        {
            // Clears 5002 from Sam first, so the bag check below finds only the line this test
            // adds.
            var app = SignedInHome("5002");
            app.Tap("find-a-gift.jpg");
            app.Tap("gifts/sets.jpg");
            app.Tap("Discovery Tea Box");
            Assert.Contains("== find_a_gift_info", app.Last);
            Assert.Contains("S$65.00", app.Last);
            Assert.Contains("G5002", app.Last);
            Assert.Contains("CONTENT OF THE SET", app.Last);
            Assert.Contains("Six tins of 25g", app.Last);
            Assert.Contains("YOU MAY ALSO LIKE", app.Last);

            app.Tap("share.png");
            // The share text holds the product's name in capitals and a path ending in its id.
            Assert.Contains("share: ", app.Last);
            Assert.Contains("DISCOVERY TEA BOX", app.Last);
            Assert.Contains("/products/5002", app.Last);

            // MORE expands the description to its full text.
            app.Tap("MORE");
            Assert.Contains("Six teas from six countries", app.Last);

            app.Tap("shoppinglist.png");
            // Row "3" picks quantity three; after the wait the bag shows QTY 3.
            app.Run("tap " + Row(app, "3"));
            app.Tap("DONE");
            Assert.Contains("Added To Bag", app.Last);
            Assert.Contains(Bag(Sam), l => l.ProductId == "5002" && l.Quantity == 3);
            app.Run("wait 3");
            Assert.Contains("QTY   3", app.Last);

            // A strip tile opens that product's detail.
            app.Tap("Afternoon Tea Gift Set");
            Assert.Contains("AFTERNOON TEA GIFT SET", app.Last);
        }

        [Fact]
        public void Gift_detail_asks_a_guest_to_sign_in_and_chooses_grams_for_a_tea()
        {
            var app = AppSession.Start();
            app.Tap("find-a-gift.jpg");
            app.Tap("gifts/sets.jpg");
            app.Tap("Afternoon Tea Gift Set");
            app.Tap("shoppinglist.png");
            // DONE as a guest opens the no_account popup instead of adding, and back closes it.
            app.Tap("DONE");
            Assert.Contains("== popup no_account", app.Last);
            Assert.Contains("Please sign in to purchase products.", app.Last);
            app.Run("back");
            // The guest's heart gives its own sign-in message.
            app.Tap("favourite.png");
            Assert.Contains("Please sign in to add favourites.", app.Last);

            // A tea found from the gift search opens the same page, with its weights.
            app = SignedInHome("1005");
            app.Tap("find-a-gift.jpg");
            app.Tap("gifts/sets.jpg");
            app.Tap("search.png");
            app.Type("Quick Search", "silver needle");
            app.Tap("Silver Needle");
            Assert.Contains("SILVER NEEDLE", app.Last);
            app.Tap("shoppinglist.png");
            // The picker for a tea lists its weights; choosing 100g stores variant VO23 on the
            // line.
            Assert.Contains("250g", app.Last);
            app.Run("tap " + Row(app, "100g"));
            app.Tap("DONE");
            Assert.Contains("Added To Bag", app.Last);
            Assert.Contains(Bag(Sam), l => l.ProductId == "1005" && l.VariantId == "VO23");
        }

        [Fact]
        public void Gift_detail_shows_the_members_favourite_after_a_sign_in_from_its_popup()
        {
            var app = AppSession.Start();
            // A fresh member whose only favourite is 1002 with variant VO22 is added under the
            // lock before the app signs in.
            var member = AppSession.NewMember();
            lock (ShopServer.Store.Lock) member.Wishlist.Add(new WishItem { ProductId = "1002", VariantId = "VO22" });
            app.Tap("find-a-gift.jpg");
            app.Tap("gifts/sets.jpg");
            app.Tap("search.png");
            app.Type("Quick Search", "jasmine");
            app.Tap("Jasmine Pearl");
            // The heart tapped as a guest opens the sign-in popup. Signing in there keeps the
            // detail page and reloads it, and the page then shows the member's favourite.
            app.Tap("favourite.png");
            app.Type("Email Address", member.Email);
            app.Type("Password", AppSession.Password);
            app.Tap("SIGN IN");
            Assert.DoesNotContain(AppSession.Password, AppSession.StoredPassword);
            Assert.Contains("== find_a_gift_info", app.Last);
            Assert.Contains("favourite2.png", app.Last);
            Assert.Single(Regex.Matches(app.Last, "Darjeeling First Flush"));  // the reload doesn't double the strips
        }

        [Fact]
        public void News_lists_articles_and_opens_one_with_related_products()
        {
            var app = AppSession.Start();
            app.Tap("landing/news.jpg");
            Assert.Contains("== Trends_News ==", app.Last);
            Assert.Contains("SPRING HARVEST HAS ARRIVED", app.Last);
            Assert.Contains("THREE WAYS TO ICE YOUR TEA", app.Last);
            // Upper-casing the screen makes sure the test article is absent however its title is
            // cased.
            Assert.DoesNotContain("TEST EMBEDDED VIDEO", app.Last.ToUpperInvariant());
            // An older article must not be listed.
            Assert.DoesNotContain("YEAR OF THE RAT", app.Last);

            app.Tap("harvest-app.jpg");
            Assert.Contains("== Trends_News_sub_category ==", app.Last);
            Assert.Contains("The first flush teas of the year are here", app.Last);
            Assert.Contains("RELATED PRODUCTS", app.Last);
            // A related product opens the tea detail page; two backs return to the news list.
            app.Tap("Sencha Morning");
            Assert.Contains("== Find_a_Tea_info", app.Last);
            Assert.Contains("SENCHA MORNING", app.Last);
            app.Run("back");
            app.Run("back");

            // One related product only: the section is hidden.
            app.Tap("iced-app.jpg");
            Assert.Contains("THREE WAYS TO ICE YOUR TEA", app.Last);
            Assert.DoesNotContain("RELATED PRODUCTS", app.Last);
        }

        [Fact]
        public void News_article_with_a_video_shows_the_play_button_after_a_while_and_plays()
        {
            var app = AppSession.Start();
            app.Tap("landing/news.jpg");
            app.Tap("ceremony-app.jpg");
            // When the article opens, the video is loaded but not playing, and no play button
            // shows yet.
            Assert.Contains("video: " + AppSession.Api + "videos/tea-ceremony.mp4 not playing", app.Last);
            Assert.DoesNotContain("playbutton.png", app.Last);

            // The play button appears after five seconds; tapping it starts the video and hides
            // the button.
            app.Run("wait 5");
            app.Tap("playbutton.png");
            Assert.Contains("video: " + AppSession.Api + "videos/tea-ceremony.mp4 playing", app.Last);
            Assert.DoesNotContain("playbutton.png", app.Last);
        }
    }
}
