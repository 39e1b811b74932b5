/*
 * Starts the app through AppSession and checks the home tiles, the bottom bar, and the popups
 * shown at start for connection, server errors, maintenance and updates. Several tests change
 * state the whole process shares (the SELLEREL_CONNECTIVITY environment variable, the store's
 * content, a member's cart, the store's version setting) and restore it in finally blocks so other
 * tests see it unchanged. Store makes sure the server is running before the store is touched.
 * StartWith swaps the version setting only while Start runs, because the check happens while the
 * home page loads.
 */
using System;
using System.Linq;
using Server;
using Xunit;

namespace SELLEREL.Tests
{
    /// <summary>The start: home page, bottom bar, connection and version popups.</summary>
    public class StartTests
    {
        [Fact]
        public void Each_tile_opens_its_page()
        {
            var app = AppSession.Start();
            // Each pair is a home tile and text that must appear on the page it opens.
            foreach (var (tile, page) in new[] { ("find-a-tea.jpg", "== Find_a_Tea"), ("tea-table.jpg", "FOR THE TEA TABLE"),
                ("find-a-gift.jpg", "== Find_a_Gift"), ("season.jpg", "GIFTS OF THE SEASON") /* Dynamic: Tea_table(Link, Title) */, ("news.jpg", "== Trends_News"),
                ("location.jpg", "== Location1"), ("more.jpg", "== more") })
            {
                Assert.Contains(page, app.Tap(tile));
                // Each page must return to home, because the next tile is tapped there.
                var home = app.Run("back");
                Assert.Contains("== Mainpage3", home);
                Assert.DoesNotContain("the app closes", home);   // the page takes the press once
            }
            // A guest tapping favourites gets the sign-in popup instead of a page.
            Assert.Contains("== popup Favourite_no_account_popup", app.Tap("favourites.jpg"));   // a guest's favourites
        }

        [Fact]
        public void No_connection_shows_a_popup_that_only_its_close_icon_closes()
        {
            // Saves the previous value, null if it was unset. Setting null again in finally
            // removes the variable.
            var before = Environment.GetEnvironmentVariable("SELLEREL_CONNECTIVITY");
            Environment.SetEnvironmentVariable("SELLEREL_CONNECTIVITY", "none");
            try
            {
                var app = AppSession.Start();
                Assert.Contains("== popup no_internet", app.Last);
                Assert.Contains("Please check your internet connection", app.Last);
                // "back" does not dismiss this popup.
                Assert.Contains("== popup no_internet", app.Run("back"));
                // Only the close icon dismisses it, and the home list then has no rows, since
                // nothing loaded.
                Assert.Contains("list: 0 rows", app.Tap("close5.png"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("SELLEREL_CONNECTIVITY", before);
            }
        }

        [Fact]
        public void A_page_opened_once_the_connection_is_lost_says_so()
        {
            var app = AppSession.Start();
            var before = Environment.GetEnvironmentVariable("SELLEREL_CONNECTIVITY");
            try
            {
                foreach (var (tile, link) in new[] { ("more.jpg", "CONTACT US"), ("find-a-tea.jpg", "collections.jpg") })
                {
                    app.Tap(tile);
                    // The connection is cut only after the page has opened, so only the link's
                    // load fails.
                    Environment.SetEnvironmentVariable("SELLEREL_CONNECTIVITY", "none");
                    Assert.Contains("Please check your internet connection", app.Tap(link));
                    // The connection is restored before closing, so navigating back does not hit
                    // the popup again.
                    Environment.SetEnvironmentVariable("SELLEREL_CONNECTIVITY", before);
                    app.Tap("close5.png");
                    // Two "back" presses return to home so the next tile in the loop can be
                    // tapped.
                    app.Run("back");
                    app.Run("back");
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("SELLEREL_CONNECTIVITY", before);
            }
        }

        [Fact]
        public void A_server_error_shows_something_went_wrong()
        {
            var store = Store();
            // Keeps the landing content so finally can put it back for other tests.
            var landing = store.Content["Landing"];
            lock (store.Lock)
                store.Content.Remove("Landing");   // the landing endpoint then fails (500)
            try
            {
                var app = AppSession.Start();
                // A server error uses the same no_internet popup, with different text.
                Assert.Contains("== popup no_internet", app.Last);
                Assert.Contains("Something went wrong", app.Last);
            }
            finally
            {
                lock (store.Lock)
                    store.Content["Landing"] = landing;
            }
        }

        [Fact]
        public void Bottom_bar_for_a_guest()
        {
            var app = AppSession.Start();
            app.Tap("find-a-tea.jpg");
            // A guest has no bag, so no badge is drawn.
            Assert.DoesNotContain("yellow_box.png", app.Last);   // no bag badge
            Assert.Contains("== My_account ==", app.Tap("ACCOUNT"));
            app.Run("back");
            Assert.Contains("== popup no_account", app.Tap("CHECK OUT"));
            Assert.Contains("Please sign in to purchase products.", app.Last);
            // Closing the check-out popup leaves the app on the page it was opened from.
            Assert.Contains("== Find_a_Tea", app.Tap("close5.png"));
            Assert.Contains("== Mainpage3", app.Tap("HOME"));
            Assert.DoesNotContain("bg_loading.png", app.Last);   // Mainpage3(false): no splash
        }

        [Fact]
        public void Bottom_bar_once_signed_in_counts_the_bag()
        {
            var store = Store();
            const string email = "sam.lee@example.com";
            Line[] mine;
            int others;
            lock (store.Lock)
            {
                var cart = store.CartOf(store.MemberByEmail(email), true);
                // Counts the quantities already in this member's bag, leaving out lines with an
                // empty product id, to serve as the badge's starting value.
                others = cart.Lines.Where(l => l.ProductId != "").Sum(l => l.Quantity);
                // Adds lines for the first two active products with quantities 2 and 3 (i + 2), 5
                // in all. A product with no variants gets an empty variant id.
                mine = store.Products.Where(p => p.Active).Take(2).Select((p, i) => new Line
                    { Id = store.NewLineId(), ProductId = p.Id, VariantId = p.Variants.FirstOrDefault()?.Id ?? "", Quantity = i + 2 }).ToArray();
                cart.Lines.AddRange(mine);
            }
            try
            {
                var app = AppSession.Start();
                app.SignIn(email);
                Assert.Contains("== My_account_sign_in", app.Last);
                app.Run("back");
                app.Tap("find-a-tea.jpg");
                // The badge shows the bag's total: with 4 already there, it reads 9.
                Assert.Contains("yellow_box.png\n  " + (others + 5) + "\n", app.Last);   // badge: the bag's quantities
                Assert.Contains("== My_account_sign_in", app.Tap("ACCOUNT"));
                app.Run("back");
                app.Tap("find-a-tea.jpg");
                Assert.Contains("== order_summary", app.Tap("CHECK OUT"));
            }
            finally
            {
                // Removes only the lines this test added, leaving the member's other lines as they
                // were.
                lock (store.Lock)
                    store.CartOf(store.MemberByEmail(email), true).Lines.RemoveAll(l => mine.Contains(l));
            }
        }

        [Fact]
        public void Maintenance_blocks_the_app_and_wins_over_an_update()
        {
            // Maintenance and an update notice are both set, and the maintenance popup is the one
            // shown.
            var app = StartWith(new VersionSetting { MaintenanceFlag = true, MaintenaceMessage = "Back at noon.", VersionNo = "9.0.0", updateNoticFlag = true });
            Assert.Contains("== popup popup_must", app.Last);
            Assert.Contains("Back at noon.", app.Last);
            // No "[1]" on screen means no element can be tapped.
            Assert.DoesNotContain("[1]", app.Last);                       // nothing to tap
            Assert.Contains("== popup popup_must", app.Run("back"));      // nor to go back
        }

        [Fact]
        public void A_forced_update_opens_the_store_and_stays()
        {
            // The Android version wins over the shared one; without a store URL the app builds it from its package name.
            var app = StartWith(new VersionSetting { VersionNo = "1.0.0", Android_VersionNo = "2.0.0", updateNoticFlag = true });
            Assert.Contains("== popup versionupdate_must", app.Last);
            Assert.Contains("This version is no longer working.", app.Last);
            // UPDATE opens the store link, and the popup stays up afterwards.
            Assert.Contains("open: https://play.google.com/store/apps/details?id=SELLEREL&hl=en", app.Tap("UPDATE"));
            Assert.Contains("== popup versionupdate_must", app.Last);
            Assert.Contains("== popup versionupdate_must", app.Run("back"));
        }

        [Fact]
        public void An_optional_update_opens_the_given_store_url_or_closes()
        {
            // updateNoticFlag is not set, and the popup shown is versionupdate rather than
            // versionupdate_must.
            var app = StartWith(new VersionSetting { VersionNo = "1.10", NoticeMessage = "A new version is out.", Playstore_url = "https://store.example/tea" });
            Assert.Contains("== popup versionupdate ==", app.Last);
            Assert.Contains("A new version is out.", app.Last);
            Assert.Contains("open: https://store.example/tea", app.Tap("UPDATE"));
            Assert.Contains("== Mainpage3", app.Tap("close5.png"));
            // After closing the popup, home shows its 8 rows.
            Assert.Contains("list: 8 rows", app.Last);
        }

        static Store Store()
        {
            _ = AppSession.Api;   // starts the server
            return ShopServer.Store;
        }

        /// <summary>Starts the app while the server gives this version setting (the first check runs as the home page loads).</summary>
        static AppSession StartWith(VersionSetting setting)
        {
            var store = Store();
            // Restored in finally as soon as Start returns, so later sessions get the server's own
            // setting again.
            var before = store.Version;
            store.Version = setting;
            try
            {
                return AppSession.Start();
            }
            finally
            {
                store.Version = before;
            }
        }
    }
}
