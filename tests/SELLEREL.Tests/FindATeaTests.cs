/*
 * Exercises the Find a Tea pages end to end by driving an AppSession (tap, type, run commands) and
 * asserting on the text of its latest screen, `app.Last`, and sometimes on the server's store
 * directly. FindATea and LooseLeaf navigate from the home page and fail at once if the expected
 * page does not appear; LooseLeaf goes through FindATea, so both can continue an existing session.
 * SignedIn supplies a fresh member whose favourites and bag start empty, so wishlist and cart
 * checks see only what the test itself did. CartLine reads the member's cart under the store lock,
 * and Pick and Rows turn screen text into tap targets and product names with regular expressions.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using Xunit;

namespace SELLEREL.Tests
{
    /// <summary>Find a Tea: groups and varieties, view-all collections, product lists (sort, refine, search,
    /// paging), favourite and add-to-bag from a row, product detail.</summary>
    public class FindATeaTests
    {
        /// <summary>The app on the Find a Tea page.</summary>
        static AppSession FindATea(AppSession app = null)
        {
            // A session passed in keeps its state (for example the sign-in from SignedIn). With
            // null, a new guest session starts on the home page.
            app ??= AppSession.Start();
            app.Tap("find-a-tea.jpg");
            // Checking the page header here makes a failed navigation fail inside the helper
            // rather than at a later tap that cannot find its element.
            Assert.Contains("== Find_a_Tea ==", app.Last);
            return app;
        }

        /// <summary>The app on the loose leaf teas list.</summary>
        static AppSession LooseLeaf(AppSession app = null)
        {
            // The loose-leaf tile is on the Find a Tea page, so the session must reach that page
            // first.
            app = FindATea(app);
            app.Tap("loose-leaf.jpg");
            Assert.Contains("LOOSE LEAF TEAS", app.Last);
            return app;
        }

        /// <summary>A member of their own (empty favourites and bag), signed in, back on the home page.</summary>
        static (AppSession app, Member member) SignedIn()
        {
            var app = AppSession.Start();
            // A new member for each test keeps favourites and bag checks from seeing other tests'
            // changes.
            var member = AppSession.NewMember();
            app.SignIn(member.Email);
            // SignIn leaves the app on an account page, and "back" returns it to the home page
            // that later navigation starts from.
            app.Run("back");
            Assert.Contains("== Mainpage3", app.Last);
            return (app, member);
        }

        /// <summary>
        /// Returns the first line in the member's cart for the product, or null. The `?.` makes a
        /// missing cart give null just as a missing line does, which is what the removal tests
        /// assert.
        /// </summary>
        static Line CartLine(Member m, string productId)
        {
            lock (ShopServer.Store.Lock) return ShopServer.Store.CartOf(m, false)?.Lines.FirstOrDefault(l => l.ProductId == productId);
        }

        /// <summary>Taps the last element on the screen whose own line shows exactly the text (a pick list's row).</summary>
        static string Pick(AppSession app, string text) =>
            app.Run("tap " + Regex.Matches(app.Last, @"\[(\d+)\] " + Regex.Escape(text) + "$", RegexOptions.Multiline).Last().Groups[1].Value);

        /// <summary>The product names of the rows, in order.</summary>
        static string[] Rows(string screen) => Regex.Matches(screen, @"^    \[\d+\] (.+)$\n +\[\d+\] image: .*/products/", RegexOptions.Multiline)
            .Select(m => m.Groups[1].Value).ToArray();

        [Fact]
        public void Find_a_tea_shows_groups_and_varieties_and_opens_them()
        {
            var app = FindATea();
            Assert.Contains("FIND BY VARIETIES OF TEA", app.Last);
            foreach (var s in new[] { "Black Tea", "Oolong Tea", "loose-leaf.jpg", "collections.jpg", "tea-bags.jpg" })
                Assert.Contains(s, app.Last);
            Assert.DoesNotContain("Yellow Tea", app.Last);

            app.Tap("Green Tea");
            Assert.Contains("GREEN TEA", app.Last);
            // Rows gives names in screen order, so the expected array also fixes the order: here
            // name order, mixing loose teas and tea bags.
            Assert.Equal(new[] { "Gyokuro Supreme", "Jasmine Pearl", "Jasmine Tea Bags", "Sencha Morning" }, Rows(app.Last));
            // Returns to Find a Tea so the tea-bags tile can be tapped next.
            app.Tap("arrow_back.png");

            app.Tap("tea-bags.jpg");
            Assert.Contains("== Tea_table_sub_category", app.Last);
            app.Run("back");

            app.Tap("Quick Search...");
            // Opening the search with no text yet shows no product rows.
            Assert.Empty(Rows(app.Last));
            // Typing into the Quick Search field fills the list with matches straight away, with
            // no separate submit step.
            app.Type("Quick Search...", "oolong");
            Assert.Equal(new[] { "Iron Goddess Oolong" }, Rows(app.Last));
        }

        [Fact]
        public void View_all_collection_lists_the_collections_and_opens_one()
        {
            var app = FindATea();
            app.Tap("collections.jpg");
            Assert.Contains("== Find_a_Tea_view_all_collection", app.Last);
            Assert.Contains("signature.jpg", app.Last);
            // "back" leaves the collection list, so the collections tile must be tapped again
            // before opening Heritage.
            Assert.Contains("== Find_a_Tea ==", app.Run("back"));
            app.Tap("collections.jpg");
            app.Tap("heritage.jpg");
            Assert.Contains("HERITAGE COLLECTION", app.Last);
            Assert.Equal(new[] { "Darjeeling First Flush", "Jasmine Pearl", "Jasmine Tea Bags", "Silver Needle" }, Rows(app.Last));
        }

        [Fact]
        public void Product_list_sorts_refines_and_searches()
        {
            var app = LooseLeaf();
            Assert.Contains("S$18.00", app.Last);
            // The weight is shown with two spaces between the number and "grams", and the
            // assertion matches that exactly.
            Assert.Contains("50  grams", app.Last);

            app.Tap("SORT BY");
            app.Tap("Price high to low");
            app.Tap("DONE");
            var rows = Rows(app.Last);
            // After sorting by price from high to low, Gyokuro Supreme comes first and Ceylon
            // Breakfast last.
            Assert.Equal("Gyokuro Supreme", rows[0]);
            Assert.Equal("Ceylon Breakfast", rows.Last());

            app.Tap("REFINE");
            Assert.Contains("REFINE RESULTS", app.Last);
            app.Tap("Black Tea");
            app.Tap("India");
            app.Tap("APPLY");
            // Choosing a variety and an origin marks the list "REFINED" and keeps only teas that
            // match both.
            Assert.Contains("REFINED", app.Last);
            Assert.Equal(new[] { "Darjeeling First Flush", "Imperial Earl Grey" }, Rows(app.Last));

            // A new session, so the refine filter above does not carry over into the search.
            app = LooseLeaf();
            app.Tap("search.png");
            app.Type("Quick Search...", "green japan");
            Assert.Equal(new[] { "Gyokuro Supreme", "Sencha Morning" }, Rows(app.Last));   // every word matches
        }

        [Fact]
        public void Product_list_loads_the_next_page_when_its_last_row_appears()
        {
            var app = LooseLeaf();
            var rows = Rows(app.Last);
            // 9 active loose teas, 6 a page: the 6th row appearing brought page 2, and page 2 came once.
            Assert.Contains("list: 9 rows", app.Last);
            // Nine distinct names prove that page 2 was added once and no row was repeated.
            Assert.Equal(9, rows.Distinct().Count());
            // The rows stay in ordinal name order across the page boundary.
            Assert.Equal(rows.OrderBy(r => r, StringComparer.Ordinal), rows);
            Assert.DoesNotContain("Midnight Chai", app.Last);
            // Below the first six rows the back-to-top button takes the bottom bar's place.
            Assert.DoesNotContain("CHECK OUT", app.Last);
            // Scrolling back to the top does not reload the list, which still has 9 rows.
            app.Tap("Back to top");
            Assert.Contains("list: 9 rows", app.Last);

            // A search pages the same way: 23 matches, four pages of 6, the 20 rows shown bring all four.
            app.Tap("search.png");
            app.Type("Quick Search...", "tea");
            // Of 23 matches, rows 1 to 20 are shown, so Tea Macarons Box, further down, is not yet
            // on screen.
            Assert.Contains("list: 23 rows, 1-20 shown", app.Last);
            Assert.DoesNotContain("Tea Macarons Box", app.Last);
            // NumberOf finds the element number of the list header, and "more" shows the rest of
            // that list's rows.
            app.Run("more " + app.NumberOf("list: 23 rows"));
            Assert.Contains("Tea Macarons Box", app.Last);
        }

        [Fact]
        public void Refine_reset_and_no_match_and_search_without_results()
        {
            var app = LooseLeaf();
            app.Tap("REFINE");
            app.Tap("White Tea");
            app.Tap("Japan");
            app.Tap("APPLY");
            // White Tea from Japan matches nothing, so the empty-result message replaces the rows.
            Assert.Contains("There were no products matching your request.", app.Last);

            app.Tap("REFINE");
            // RESET clears every choice, and APPLY then drops the "REFINED" label and brings back
            // all nine teas.
            app.Tap("RESET");
            app.Tap("APPLY");
            Assert.DoesNotContain("REFINED", app.Last);
            Assert.Equal(9, Rows(app.Last).Length);

            app.Tap("search.png");
            app.Type("Quick Search...", "matcha");
            // The message contains an en dash and curly quotes, and the literal must match them
            // character for character.
            Assert.Contains("There were no results for –“matcha”", app.Last);
            // Typing again replaces the query. Both words must match, which gives the loose tea
            // and the tea bags.
            app.Type("Quick Search...", "earl grey");
            Assert.Equal(new[] { "Earl Grey Tea Bags", "Imperial Earl Grey" }, Rows(app.Last));
        }

        [Fact]
        public void Guest_gets_the_sign_in_popups_from_a_row()
        {
            var app = LooseLeaf();
            app.Tap("favourite.png");
            Assert.Contains("== popup Favourite_no_account_popup", app.Last);
            // "back" closes the popup and leaves the list so the bag icon can be tapped.
            app.Run("back");
            app.Tap("shoppinglist.png");
            Assert.Contains("== popup no_account", app.Last);

            app.Run("back");
            app.Tap("Imperial Earl Grey");
            app.Tap("favourite.png");
            Assert.Contains("== popup Favourite_no_account_popup", app.Last);
            app.Run("back");
            app.Tap("shoppinglist.png");
            // On the detail page the bag first asks for a size, and the sign-in popup appears only
            // after DONE.
            Pick(app, "50g");
            app.Tap("DONE");
            Assert.Contains("== popup no_account", app.Last);
        }

        [Fact]
        public void Row_heart_adds_and_removes_a_favourite()
        {
            var (app, member) = SignedIn();
            LooseLeaf(app);
            // favourite.png resolves to the first matching element, the first row.
            app.Tap("favourite.png");                       // the first row: Ceylon Breakfast
            Assert.Contains("Added to Favourites", app.Last);
            // The member object is read directly, so this checks what the server stored, not only
            // the screen.
            Assert.Contains(member.Wishlist, w => w.ProductId == "1007");
            // After the wait the row shows favourite2.png, and tapping that icon removes the
            // favourite.
            app.Run("wait 3");
            Assert.Contains("favourite2.png", app.Last);
            app.Tap("favourite2.png");
            Assert.Contains("Removed from Favourites", app.Last);
            Assert.Empty(member.Wishlist);
        }

        [Fact]
        public void Row_bag_adds_changes_and_removes_a_gram_size()
        {
            var (app, member) = SignedIn();
            LooseLeaf(app);
            app.Tap("shoppinglist.png");                    // the first row: Ceylon Breakfast
            // The size list includes "0g", the choice that removes the product from the bag.
            Assert.Contains("0g", app.Last);
            Pick(app, "100g");
            app.Tap("DONE");
            Assert.Contains("Added To Bag", app.Last);
            // Picking 100g is expected to store variant VO23 for product 1007.
            Assert.Equal("VO23", CartLine(member, "1007").VariantId);
            app.Run("wait 3");
            // Once the product is in the bag, btn_yellow.png appears on the row with its size, in
            // place of the bag icon.
            Assert.Contains("btn_yellow.png", app.Last);

            app.Tap("btn_yellow.png");                      // the row's gram label: change the size
            Pick(app, "500g");
            app.Tap("DONE");
            // Changing to 500g leaves the product's line holding variant VO28.
            Assert.Equal("VO28", CartLine(member, "1007").VariantId);
            app.Run("wait 3");
            app.Tap("btn_yellow.png");
            Pick(app, "0g");
            app.Tap("DONE");
            Assert.Contains("Removed From Bag", app.Last);
            // Picking 0g removes the line, so CartLine returns null.
            Assert.Null(CartLine(member, "1007"));
        }

        [Fact]
        public void Row_bag_adds_again_once_the_bag_is_empty()
        {
            var (app, member) = SignedIn();
            // The bag is filled before the list opens, so the first row already shows
            // btn_yellow.png.
            AppSession.FillBag(member, ("1007", "VO23", 1));
            LooseLeaf(app);
            app.Tap("btn_yellow.png");                      // Ceylon Breakfast, 100g in the bag
            Pick(app, "0g");
            app.Tap("DONE");
            Assert.Null(CartLine(member, "1007"));
            app.Run("wait 3");
            // The server answers an empty bag with null: the page's copy of the bag is emptied too.
            app.Tap("shoppinglist.png");
            Pick(app, "50g");
            app.Tap("DONE");
            Assert.Contains("Added To Bag", app.Last);
            // The new 50g pick is stored as variant VO22, which shows the page added a fresh item
            // instead of reusing a cleared one.
            Assert.Equal("VO22", CartLine(member, "1007").VariantId);
        }

        [Fact]
        public void Row_bag_takes_a_quantity_for_a_tin_and_tells_when_out_of_stock()
        {
            var (app, member) = SignedIn();
            FindATea(app).Tap("Quick Search...");
            // Both words must match, which leaves only the two 100g tins.
            app.Type("Quick Search...", "tin 100g");
            Assert.Equal(new[] { "Classic Black Tin 100g", "Classic Gold Tin 100g" }, Rows(app.Last));

            app.Tap("shoppinglist.png");                    // Classic Black Tin 100g, sold by quantity 0 to 20
            // A tin's picker lists quantities rather than sizes: 21 rows, 0 to 20.
            Assert.Contains("list: 21 rows", app.Last);
            Pick(app, "3");
            app.Tap("DONE");
            Assert.Contains("Added To Bag", app.Last);
            Assert.Equal(3, CartLine(member, "3001").Quantity);
            app.Run("wait 3");
            // After the wait, the row shows its quantity from the bag.
            Assert.Contains("QTY   3", app.Last);

            app.Tap("shoppinglist.png");                    // Classic Gold Tin 100g has no stock
            Pick(app, "2");
            app.Tap("DONE");
            // The out-of-stock tin gets the unavailable message, and no cart line is created.
            Assert.Contains("Item is currently unavailable", app.Last);
            Assert.Null(CartLine(member, "3002"));
        }

        [Fact]
        public void Product_detail_shows_the_tea_and_opens_related_products()
        {
            var app = LooseLeaf();
            app.Tap("Imperial Earl Grey");
            Assert.Contains("== Find_a_Tea_info", app.Last);
            foreach (var s in new[] { "IMPERIAL EARL GREY", "S$18.00", "T1001", "India", "Black Tea", "2.5g for 250ml of water at 95C" })
                Assert.Contains(s, app.Last);
            // This tea has no "EXPLORE OTHER COLOURS" section.
            Assert.DoesNotContain("EXPLORE OTHER COLOURS", app.Last);

            app.Tap("MORE");
            // MORE expands the full description, which keeps its line break.
            Assert.Contains("A black tea from the Indian highlands, scented with bergamot.\nBright, fragrant and smooth.", app.Last);

            app.Tap("share.png");
            // Sharing shows a "share: " line that contains the product name.
            Assert.Contains("share: ", app.Last);
            Assert.Contains("IMPERIAL EARL GREY", app.Last);

            // A related product opens its own detail page with its own code.
            app.Tap("Earl Grey Tea Bags");
            Assert.Contains("EARL GREY TEA BAGS", app.Last);
            Assert.Contains("B2001", app.Last);
        }

        [Fact]
        public void Product_detail_adds_to_favourites_and_to_the_bag_by_gram()
        {
            var (app, member) = SignedIn();
            LooseLeaf(app).Tap("Imperial Earl Grey");
            app.Tap("favourite.png");
            Assert.Contains("Added to Favourites", app.Last);
            // Favouriting from the detail page also stores a variant, VO22, with the product.
            Assert.Contains(member.Wishlist, w => w.ProductId == "1001" && w.VariantId == "VO22");
            app.Run("wait 3");

            app.Tap("shoppinglist.png");
            // Picking 1kg on the detail page is expected to store variant VO29.
            Pick(app, "1kg");
            app.Tap("DONE");
            Assert.Contains("Added To Bag", app.Last);
            Assert.Equal("VO29", CartLine(member, "1001").VariantId);
        }

        [Fact]
        public void Product_detail_opens_from_favourites()
        {
            var (app, member) = SignedIn();
            // The wishlist is filled on the server under the store lock, bypassing the app, so the
            // favourites page must load it from the server.
            lock (ShopServer.Store.Lock) member.Wishlist.Add(new WishItem { ProductId = "1002", VariantId = "VO22" });
            app.Tap("favourites.jpg");
            app.Tap("Jasmine Pearl");
            Assert.Contains("== Find_a_Tea_info", app.Last);
            Assert.Contains("JASMINE PEARL", app.Last);
            // A product already in favourites opens with favourite2.png on its detail page.
            Assert.Contains("favourite2.png", app.Last);
        }
    }
}
