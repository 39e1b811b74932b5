/*
 * Drives an AppSession by taps and typing and checks the text of its latest screen, read from
 * app.Last. The tests cover the store finder by country, switching the store list to a map and
 * back, search, the near-me distance filters, store detail actions, the More information pages and
 * the contact form. Helpers wrap navigation that repeats: At sets the device position through the
 * SELLEREL_POSITION environment variable, Stores opens a country's store list, ContactForm opens
 * the form and Pick chooses from a picker. Contact tests read the shared
 * ShopServer.Store.Enquiries list and compare counts taken before and after, not absolute sizes.
 */
using System;
using System.Linq;
using System.Net.Http;
using Server;
using Xunit;

namespace SELLEREL.Tests
{
    /// <summary>Store finder, store list and map, store detail, More's information pages and the contact form.</summary>
    public class StoresMoreTests
    {
        /// <summary>Runs the action with the device at the given position ("lat,lng"; null: no fix).</summary>
        static void At(string position, Action action)
        {
            // The previous value may be null; writing it back in the finally block then removes
            // the variable again. Environment variables are process-wide, so without this restore
            // a later test would inherit the position.
            var before = Environment.GetEnvironmentVariable("SELLEREL_POSITION");
            // A null position removes the variable, which is how the no-fix case is produced.
            Environment.SetEnvironmentVariable("SELLEREL_POSITION", position);
            try { action(); }
            finally { Environment.SetEnvironmentVariable("SELLEREL_POSITION", before); }
        }

        /// <summary>LOCATION tile, the country list, the country, DONE, GO.</summary>
        static AppSession Stores(string country)
        {
            var app = AppSession.Start();
            app.Tap("location.jpg");
            app.Tap("TEA IN");
            app.Tap(country);
            app.Tap("DONE");
            app.Tap("GO");
            return app;
        }

        /// <summary>
        /// When signedIn is true, the member signs in first so the form opens with their details
        /// already filled.
        /// </summary>
        static AppSession ContactForm(bool signedIn)
        {
            var app = AppSession.Start();
            if (signedIn)
            {
                app.SignIn();
                // Goes back after signing in so the More tile can be tapped.
                app.Tap("arrow_back.png");
            }
            app.Tap("more.jpg");
            app.Tap("CONTACT US");
            return app;
        }

        /// <summary>
        /// Opens a picker field, chooses the item and confirms it with DONE; the choice is applied
        /// only through that final tap.
        /// </summary>
        static void Pick(AppSession app, string list, string item)
        {
            app.Tap(list);
            app.Tap(item);
            app.Tap("DONE");
        }

        [Fact]
        public void Store_finder_lists_countries_with_stores_and_opens_the_chosen_one()
        {
            var app = AppSession.Start();
            app.Tap("location.jpg");
            app.Tap("TEA IN");
            Assert.Contains("Singapore", app.Last);
            Assert.Contains("Malaysia", app.Last);
            // The list offers only countries that have stores, so Japan is absent.
            Assert.DoesNotContain("Japan", app.Last);
            app.Tap("Malaysia");
            app.Tap("DONE");
            app.Tap("GO");
            Assert.StartsWith("== Location_sub_category", app.Last);
            Assert.Contains("Pavilion Kuala Lumpur", app.Last);
            Assert.Contains("Mid Valley Tea Salon", app.Last);
            // Orchard Boutique is a Singapore store and must not appear in the Malaysia list.
            Assert.DoesNotContain("Orchard Boutique", app.Last);
        }

        [Fact]
        public void Store_list_turns_into_a_map_and_is_searched_by_name_or_address()
        {
            var app = Stores("Singapore");
            app.Tap("image: map.png");
            // The map is centred on 1.304, 103.8318, the same coordinates the Orchard Boutique
            // directions link uses later.
            Assert.Contains("map: 1.304, 103.8318", app.Last);
            Assert.Contains("pin: Jewel Changi Boutique", app.Last);
            app.Tap("image: list.png");
            Assert.Contains("list: 3 rows", app.Last);
            // "bayfront" is not part of any store name, so this match has to come from the
            // address.
            app.Type("Search for a store", "bayfront");
            Assert.Contains("list: 1 rows", app.Last);
            Assert.Contains("Marina Tea Salon", app.Last);
            app.Tap("image: map.png");
            // Map pins follow the filtered list, so only the matching store is pinned.
            Assert.Contains("pin: Marina Tea Salon", app.Last);
            Assert.DoesNotContain("pin: Orchard Boutique", app.Last);
        }

        [Fact]
        public void Search_with_no_match_says_so()
        {
            var app = Stores("Singapore");
            app.Type("Search for a store", "Tokyo");
            // The wording "locations(s)" is checked exactly as the screen prints it.
            Assert.Contains("0 locations(s) matching 'Tokyo'", app.Last);
            Assert.DoesNotContain("Orchard Boutique", app.Last);
            // Clearing the search brings back all three Singapore rows.
            app.Type("Search for a store", "");
            Assert.Contains("list: 3 rows", app.Last);
        }

        [Fact]
        public void Near_me_keeps_stores_within_20_km_and_the_location_icon_within_3_km()
        {
            // West of the city: Orchard ~3.8 km, Marina ~7 km, Jewel ~22 km; Malaysia far away.
            At("1.2900,103.8000", () =>
            {
                var app = AppSession.Start();
                app.Tap("location.jpg");
                app.Tap("NEAR YOU");
                Assert.Contains("NEAR ME", app.Last);
                // With the 20 km radius, Orchard at about 3.8 km and Marina at about 7 km are
                // kept, while Jewel at about 22 km is dropped.
                Assert.Contains("list: 2 rows", app.Last);
                Assert.Contains("Orchard Boutique", app.Last);
                Assert.Contains("Marina Tea Salon", app.Last);
                Assert.DoesNotContain("Jewel Changi Boutique", app.Last);
                Assert.DoesNotContain("Pavilion", app.Last);
                // Next to Orchard (~0.2 km), Marina ~4.2 km away.
                Environment.SetEnvironmentVariable("SELLEREL_POSITION", "1.3050,103.8300");
                // The location icon narrows the list to 3 km: Orchard at about 0.2 km stays and
                // Marina at about 4.2 km drops out.
                app.Tap("image: location.png");
                Assert.Contains("list: 1 rows", app.Last);
                Assert.Contains("Orchard Boutique", app.Last);
                Assert.DoesNotContain("Marina Tea Salon", app.Last);
                app.Tap("image: map.png");
                // The map is centred on the new device position, with 1.3050 printed as 1.305.
                Assert.Contains("map: 1.305, 103.83", app.Last);
            });
            At(null, () =>
            {
                var app = AppSession.Start();
                app.Tap("location.jpg");
                app.Tap("NEAR YOU");
                // With no position variable, the near-me screen asks for GPS instead of listing
                // stores.
                Assert.Contains("Please Turn On Your GPS", app.Last);
            });
        }

        [Fact]
        public void Store_detail_shows_the_store_and_gives_directions_call_and_share()
        {
            At("1.3000,103.8400", () =>
            {
                var app = Stores("Singapore");
                app.Tap("Orchard Boutique");
                Assert.StartsWith("== Location_info", app.Last);
                Assert.Contains("ORCHARD BOUTIQUE", app.Last);
                Assert.Contains("2 Orchard Turn, #02-10, Singapore 238801", app.Last);
                Assert.Contains("+65 6735 1001", app.Last);
                Assert.Contains("Daily 10am - 10pm", app.Last);
                Assert.Contains("pin: Orchard Boutique", app.Last);
                app.Tap("IMAGES");
                // Store image URLs are built under AppSession.Api.
                Assert.Contains("image: " + AppSession.Api + "images/stores/orchard.jpg", app.Last);
                app.Tap("DIRECTIONS");
                Assert.Contains("open: https://maps.google.com/maps?f=d&daddr=1.304,103.8318&q=Orchard Boutique", app.Last);
                // The dialer stand-in writes to the console.
                var console = Console.Out;
                var dialed = new System.IO.StringWriter();
                Console.SetOut(dialed);
                try { app.Tap("CALL"); }
                finally { Console.SetOut(console); }
                Assert.Contains("call: +65 6735 1001", dialed.ToString());
                app.Tap("share.png");
                Assert.Contains("share: Hello,", app.Last);
                // The shared text carries a maps link with the store's coordinates, followed by
                // its image URL in brackets.
                Assert.Contains("maps?q=1.304,103.8318 [" + AppSession.Api + "images/stores/orchard.jpg]", app.Last);
            });
        }

        [Fact]
        public void More_opens_each_information_page_from_the_portal()
        {
            var app = AppSession.Start();
            app.Tap("more.jpg");
            var rows = new[] { "ABOUT", "CAREERS", "FOR PROFESSIONALS", "ONLINE SHOPPING TERMS", "MEMBERSHIP TERMS", "PRIVACY POLICY",
                               "COOKIES POLICY", "SUSTAINABILITY", "COVID19 MEASURES" };
            using var http = new HttpClient();
            foreach (var row in rows)
            {
                app.Tap(row);
                // Every information row opens the same screen; only its web URL differs.
                Assert.StartsWith("== more_online_shopping_terms", app.Last);
                // Single throws unless exactly one line contains "web: "; the URL is the text
                // after that marker.
                var url = app.Last.Split('\n').Single(l => l.Contains("web: ")).Split("web: ")[1];
                Assert.StartsWith(AppSession.Api, url);
                // Each page is fetched over HTTP and must succeed and contain a heading; .Result
                // blocks until the response arrives.
                var page = http.GetAsync(url).Result;
                Assert.True(page.IsSuccessStatusCode, row + ": " + url);
                Assert.Contains("<h1>", page.Content.ReadAsStringAsync().Result);
                app.Tap("arrow_back.png");
                // Going back must land on More again before the next row is tapped.
                Assert.StartsWith("== more", app.Last);
            }
        }

        [Fact]
        public void Contact_form_is_filled_for_a_member_and_sends_the_enquiry()
        {
            var app = ContactForm(signedIn: true);
            Assert.Contains("\"First Name*\": Jane", app.Last);
            Assert.Contains("\"Last Name*\": Tan", app.Last);
            Assert.Contains("\"Email*\": jane.tan@example.com", app.Last);
            Assert.Contains("\"CTY code*\": 65", app.Last);
            Assert.Contains("\"Mobile Number*\": 91234567", app.Last);
            // Enquiries is shared, so the test counts before submitting and expects exactly one
            // more afterwards.
            var before = ShopServer.Store.Enquiries.Count;
            Pick(app, "Select Type of Enquiry*", "Feedback");
            app.Type("Message*", "Lovely salon");
            app.Tap("SUBMIT");
            Assert.Contains("Your enquiry has been submitted.", app.Last);
            var sent = ShopServer.Store.Enquiries.Last();
            Assert.Equal(before + 1, ShopServer.Store.Enquiries.Count);
            Assert.Equal("jane.tan@example.com", (string)sent["Email"]);
            // Title is never picked in this test, so "Ms" must come from the signed-in member's
            // prefilled details.
            Assert.Equal("Ms", (string)sent["TitleName"]);
            // The Feedback picker choice is sent in upper case as FEEDBACK.
            Assert.Equal("FEEDBACK", (string)sent["EnquiryTypeValue"]);
            Assert.Equal("Lovely salon", (string)sent["MessageBody"]);
        }

        [Fact]
        public void Contact_form_checks_its_fields_in_order()
        {
            var app = ContactForm(signedIn: false);
            var before = ShopServer.Store.Enquiries.Count;
            // Submits the form, checks the expected error and closes the dialog with close5.png so
            // the next field can be filled.
            void Submit(string message)
            {
                app.Tap("SUBMIT");
                Assert.Contains(message, app.Last);
                app.Tap("close5.png");
            }
            // Each fix reveals the next message, which proves the checks run in this order: title,
            // first name, last name, email, email format, country code, mobile, enquiry type,
            // message.
            Submit("Please select title");
            Pick(app, "Title*", "Mr");
            Submit("Please fill in First Name");
            app.Type("First Name*", "Ken");
            Submit("Please fill in Last Name");
            app.Type("Last Name*", "Ong");
            Submit("Please fill in Email");
            app.Type("Email*", "ken.ong");
            // "ken.ong" fails the format check even though the field is not empty.
            Submit("Please enter a valid Email Address");
            app.Type("Email*", "ken.ong@example.com");
            Submit("Please fill in Country Code");
            app.Type("CTY code*", "65");
            Submit("Please fill in Mobile number");
            app.Type("Mobile Number*", "98765432");
            Submit("Please select Type of Enquiry");
            Pick(app, "Select Type of Enquiry*", "Others");
            Submit("Please fill in Message");
            // No rejected submit added an enquiry.
            Assert.Equal(before, ShopServer.Store.Enquiries.Count);
            app.Type("Message*", "Do you sell gift cards?");
            app.Tap("SUBMIT");
            Assert.Contains("Your enquiry has been submitted.", app.Last);
            // Only the final, complete submit stores the enquiry, with the corrected email.
            Assert.Equal("ken.ong@example.com", (string)ShopServer.Store.Enquiries.Last()["Email"]);
        }
    }
}
