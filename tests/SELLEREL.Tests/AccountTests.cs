/*
 * These tests drive the shop app's account screens end to end through an AppSession. Each test
 * starts a fresh app, taps and types by the labels shown on the text screen, and asserts on the
 * last screen text (app.Last), sometimes also on the server store behind it. Headings such as "==
 * My_account_sign_in" tell which page or popup is showing. Tests that change member data create
 * their own member with AppSession.NewMember, so the seeded member's profile, password and
 * addresses stay as other tests expect them.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using Xunit;

namespace SELLEREL.Tests
{
    /// <summary>The account: sign in and out, register, forgot and change password, my account, profile,
    /// shipping addresses and the loyalty page.</summary>
    public class AccountTests
    {
        /// <summary>
        /// Starts a new session, signs in through the screen and fails at once unless the signed-in
        /// account page shows, so callers always begin on that page; the defaults sign in as the
        /// seeded member.
        /// </summary>
        static AppSession SignedIn(string email = AppSession.Member, string password = AppSession.Password)
        {
            var app = AppSession.Start();
            app.SignIn(email, password);
            // Passing app.Last as the message puts the whole screen into the failure output.
            Assert.True(app.Last.Contains("== My_account_sign_in"), app.Last);
            return app;
        }

        /// <summary>Opens the list behind the label, taps the row and its DONE.</summary>
        static void Pick(AppSession app, string label, string row)
        {
            app.Tap(label);
            // Finds the picker line that holds exactly this row, e.g. "  [12] MALAYSIA" gives
            // group 1 = "12"; Multiline makes ^ and $ work per line, and the anchors keep "Mr"
            // from matching the "Mrs" line.
            var m = Regex.Match(app.Last, @"^\s*\[(\d+)\] " + Regex.Escape(row) + @"\s*$",
                RegexOptions.Multiline);
            Assert.True(m.Success, "no row " + row + ":\n" + app.Last);
            // Taps the captured number with the raw command, since the row text alone is used only
            // to find that number.
            app.Run("tap " + m.Groups[1].Value);
            // DONE closes the list and keeps the choice; the next Type or Tap needs the form back
            // on screen.
            app.Tap("DONE");
        }

        /// <summary>The number of the first touchable image after the anchor text (e.g. an address card's EDIT).</summary>
        static string ButtonAfter(AppSession app, string anchor, string image)
        {
            // Searching only the text after the anchor picks the image that belongs to this card,
            // not one of the same name on an earlier card.
            var at = app.Last.IndexOf(anchor, StringComparison.Ordinal);
            Assert.True(at >= 0, app.Last);
            var m = Regex.Match(app.Last.Substring(at), @"\[(\d+)\] image: " + image);
            return m.Groups[1].Value;
        }

        [Fact]
        public void Sign_in_shows_my_account()
        {
            var app = SignedIn();
            Assert.Contains("WELCOME, Ms. Jane Tan", app.Last);
            // StoredPassword reads login row 1 of the app's SQLite store; the typed password must
            // not appear in it as plain text.
            Assert.DoesNotContain(AppSession.Password, AppSession.StoredPassword);
            // Leaving and reopening ACCOUNT shows that the signed-in state outlives navigation.
            app.Tap("arrow_back.png");
            app.Tap("find-a-tea.jpg");
            app.Tap("ACCOUNT");
            Assert.Contains("== My_account_sign_in", app.Last);
        }

        [Fact]
        public void An_old_token_is_refreshed_before_the_next_request()
        {
            var email = AppSession.NewMember().Email;
            // The store is static and shared by every test, so the lifetime is saved here and put
            // back in finally even if an assertion fails.
            var lifetime = ShopServer.Store.TokenLifetimeSeconds;
            // With a 1-second lifetime, the "wait 2" below makes sure the token has expired before
            // EDIT and SAVE send the next request.
            ShopServer.Store.TokenLifetimeSeconds = 1;
            try
            {
                var app = SignedIn(email);
                // A fresh member's email means the last token for it can only come from this
                // test's sign-in.
                var first = ShopServer.Store.Tokens.Last(t => t.Email == email).Access;
                app.Run("wait 2");
                app.Tap("EDIT");
                app.Tap("SAVE");
                Assert.Contains("== My_account_sign_in", app.Last);
                // A different access token for the same email shows that a new one was issued
                // before the SAVE request went through.
                Assert.NotEqual(first, ShopServer.Store.Tokens.Last(t => t.Email == email).Access);
            }
            finally
            {
                ShopServer.Store.TokenLifetimeSeconds = lifetime;
            }
        }

        [Fact]
        public void Sign_in_is_refused_with_empty_fields_or_a_wrong_password()
        {
            var app = AppSession.Start();
            app.Tap("find-a-tea.jpg");
            app.Tap("ACCOUNT");
            app.Tap("SIGN IN");
            // Tapping SIGN IN with both fields empty must give the fill-in message; close5.png
            // closes that popup before typing.
            Assert.Contains("Please enter Email Address and Password", app.Last);
            app.Tap("close5.png");
            app.Type("Email Address", AppSession.Member);
            app.Type("Password", "Wrong123");
            app.Tap("SIGN IN");
            Assert.Contains("Invalid Email Address or Password", app.Last);
        }

        [Fact]
        public void Guest_signs_in_from_the_checkout_popup()
        {
            var app = AppSession.Start();
            app.Tap("find-a-tea.jpg");
            app.Tap("CHECK OUT");
            Assert.Contains("== popup no_account", app.Last);
            app.Type("Email Address", AppSession.Member);
            app.Type("Password", AppSession.Password);
            app.Tap("SIGN IN");
            // No popup heading at all means the checkout popup closed after signing in.
            Assert.DoesNotContain("== popup", app.Last);
            app.Tap("ACCOUNT");
            Assert.Contains("WELCOME, Ms. Jane Tan", app.Last);
        }

        [Fact]
        public void Guest_signs_in_from_the_favourites_popup()
        {
            var app = AppSession.Start();
            app.Tap("favourites.jpg");
            Assert.Contains("== popup Favourite_no_account_popup", app.Last);
            app.Type("Email Address", AppSession.Member);
            app.Type("Password", AppSession.Password);
            app.Tap("SIGN IN");
            // The favourites popup shows no invalid-credentials message; the account page below
            // confirms the sign-in.
            Assert.DoesNotContain("Invalid Email Address", app.Last);
            app.Tap("find-a-tea.jpg");
            app.Tap("ACCOUNT");
            Assert.Contains("WELCOME, Ms. Jane Tan", app.Last);
        }

        [Fact]
        public void Sign_out_returns_home_as_a_guest()
        {
            var app = SignedIn();
            app.Tap("LOGOUT");
            Assert.Contains("== Mainpage3", app.Last);
            app.Tap("find-a-tea.jpg");
            app.Tap("ACCOUNT");
            // The guest heading ends in " ==", whereas the signed-in page is My_account_sign_in.
            Assert.Contains("== My_account ==", app.Last);
        }

        [Fact]
        public void My_account_shows_profile_addresses_and_orders()
        {
            var app = SignedIn();
            // These values belong to the seeded member: profile, billing address, the first of two
            // shipping addresses and an order.
            foreach (var text in new[] { "jane.tan@example.com", "10 Orchard Road #05-01", "SINGAPORE 238826", "TEL : +65 91234567",
                "Shipping Address (1 of 2)", "Office", "1 Raffles Place", "Mrs. Mei Tan", "TEL : +60 123456789", "ORDER10001", "Mar 15, 2024" })
                Assert.Contains(text, app.Last);
        }

        [Fact]
        public void Register_refuses_a_known_email_then_registers_and_signs_in()
        {
            // Eight hex digits of a new GUID give an unused email, so the second submit always
            // takes the success path.
            var email = "new" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            var app = AppSession.Start();
            app.Tap("find-a-tea.jpg");
            app.Tap("ACCOUNT");
            app.Tap("REGISTER NOW");
            Assert.Contains("== registration_one_step", app.Last);
            Pick(app, "TITLE*", "Mrs");
            app.Type("First Name*", "Lina");
            app.Type("Last Name*", "Koh");
            // The first submit uses the seeded member's email to trigger the duplicate-email
            // error; later only this field is retyped, and the other fields keep their values.
            app.Type("Email Address*", AppSession.Member);
            app.Type("Password*", "Green123");
            app.Type("Confirm Password*", "Green123");
            Pick(app, "COUNTRY OF RESIDENCE*", "MALAYSIA");
            app.Type("Postal Code*", "50450");
            app.Type("Address Line 1*", "8 Jalan Bukit");
            app.Type("City*", "Kuala Lumpur");
            app.Type("CTY Code*", "60");
            app.Type("Mobile Number*", "122223333");
            app.Tap("checkbox2.png");
            app.Tap("SUBMIT");
            Assert.Contains("This email already exist", app.Last);
            app.Tap("close5.png");
            app.Type("Email Address*", email);
            app.Tap("SUBMIT");
            Assert.True(app.Last.Contains("Thank you for your registration."), app.Last);
            var m = ShopServer.Store.MemberByEmail(email);
            // The pick "MALAYSIA" is stored as "Malaysia".
            Assert.Equal("Malaysia", m.Country);
            Assert.Equal("Mrs", m.Title);

            // The next steps type into the sign-in fields that appear after CLOSE.
            app.Tap("CLOSE");
            app.Type("Email Address", email);
            app.Type("Password", "Green123");
            app.Tap("SIGN IN");
            Assert.Contains("WELCOME, Mrs. Lina Koh", app.Last);
        }

        [Fact]
        public void Register_checks_the_password_first_then_lists_every_other_error()
        {
            var app = AppSession.Start();
            app.Tap("find-a-tea.jpg");
            app.Tap("ACCOUNT");
            app.Tap("REGISTER NOW");
            // Each pair breaks one password rule in order: empty, 5 characters, letters only; the
            // popup is closed after each try.
            foreach (var (password, message) in new[] { ("", "Please fill in Password"), ("abc12", "Password should be more than 6 characters"),
                ("abcdefgh", "Password should contain Alphabets and Numbers") })
            {
                app.Type("Password*", password);
                app.Tap("SUBMIT");
                Assert.Contains(message, app.Last);
                app.Tap("close5.png");
            }
            app.Type("Password*", "Green123");
            // Picking only the month leaves day and year empty, so both messages are expected;
            // with a valid password now, the remaining errors come back together in one popup.
            Pick(app, "MONTH", "March");
            app.Tap("SUBMIT");
            Assert.Contains("== popup registration_one_step_error_popup", app.Last);
            foreach (var text in new[] { "Please fill in Day of Birth", "Please fill in Year of Birth", "Please fill in Title", "Please fill in First Name", "Please fill in Email Address",
                "Confirm password and password is not matching", "Please Select Country of Residence", "You must agree to Terms and Condition" })
                Assert.Contains(text, app.Last);
        }

        [Fact]
        public void Forgot_password_mails_a_known_member_only()
        {
            var app = AppSession.Start();
            app.Tap("find-a-tea.jpg");
            app.Tap("ACCOUNT");
            app.Tap("FORGET PASSWORD?");
            app.Type("Email Address*", "nobody@example.com");
            app.Tap("CONFIRM");
            Assert.Contains("Invalid Email Address", app.Last);
            app.Tap("close5.png");
            app.Type("Email Address*", AppSession.Member);
            app.Tap("CONFIRM");
            Assert.Contains("An email has been sent to reset your password.", app.Last);
            // The store's outbox must hold a mail to the seeded member.
            Assert.Contains(ShopServer.Store.SentMails, m => m.To == AppSession.Member);
        }

        [Fact]
        public void Change_password_then_sign_in_with_the_new_one()
        {
            // A fresh member is used because the new password stays in the store.
            var email = AppSession.NewMember().Email;
            var app = SignedIn(email);
            app.Tap("EDIT");
            app.Type("Old Password", AppSession.Password);
            app.Type("New Password", "Oolong77");
            app.Type("Confirm Password", "Oolong77");
            app.Tap("SAVE PASSWORD");
            // The server store keeps the member's password as plain text, so it can be compared
            // directly.
            Assert.Equal("Oolong77", ShopServer.Store.MemberByEmail(email).Password);
            Assert.Contains("== My_account_sign_in", app.Last);

            // A new session proves the new password works on its own; "Mr. Alex Lim" comes from
            // NewMember's defaults.
            app = AppSession.Start();
            app.SignIn(email, "Oolong77");
            Assert.Contains("WELCOME, Mr. Alex Lim", app.Last);
        }

        /// <summary>Types each (field, value) in turn (the other fields keep what was typed), taps SAVE PASSWORD and
        /// expects the message of the next rule.</summary>
        static void PasswordSteps(AppSession app, params (string field, string value, string message)[] steps)
        {
            // Steps build on each other: typed values stay in the form, and a field of "" taps
            // SAVE PASSWORD without typing anything.
            foreach (var (field, value, message) in steps)
            {
                if (field != "")
                    app.Type(field, value);
                app.Tap("SAVE PASSWORD");
                Assert.Contains(message, app.Last);
                app.Tap("close5.png");
            }
        }

        [Fact]
        public void Change_password_checks_old_and_new_password()
        {
            var app = SignedIn(AppSession.NewMember().Email);
            app.Tap("EDIT");
            // Old password empty gives the first message; with old set, an empty new password
            // gives the second; "abc1" (4 characters) breaks the length rule; "abcdefgh" breaks
            // the letters-and-numbers rule.
            PasswordSteps(app,
                ("", "", "Please enter old password"),
                ("Old Password", AppSession.Password, "Please enter a new password"),
                ("New Password", "abc1", "Password should be more than 6 characters"),
                ("New Password", "abcdefgh", "Password should contain Alphabets and Numbers"));
        }

        [Fact]
        public void Change_password_checks_confirm_same_and_stored_password()
        {
            var app = SignedIn(AppSession.NewMember().Email);
            app.Tap("EDIT");
            app.Type("Old Password", AppSession.Password);
            // New equal to old with no confirm gives the confirm message; "Oolong78" mismatches;
            // confirm equal to new, which equals the stored password, gives "same"; then a wrong
            // old password with everything else valid gives the last message.
            PasswordSteps(app,
                ("New Password", AppSession.Password, "Please enter confirm password"),
                ("Confirm Password", "Oolong78", "New password does not match"),
                ("Confirm Password", AppSession.Password, "New password can not be same."),
                ("Old Password", "Black123", "Old password is wrong"));
        }

        [Fact]
        public void Edit_profile_and_billing_address_shows_the_new_values()
        {
            var email = AppSession.NewMember().Email;
            var app = SignedIn(email);
            app.Tap("EDIT");
            Assert.Contains("== account_edit", app.Last);
            // The pickers are found by their current values, "Mr" and "Singapore", which come from
            // NewMember.
            Pick(app, "Mr", "Mrs");
            app.Type("First Name*", "Kim");
            app.Type("Mobile Number*", "87776666");
            Pick(app, "Singapore", "HONG KONG");
            app.Type("Address Line 1*", "9 Queen's Road");
            app.Type("City*", "Hong Kong");
            app.Tap("SAVE");
            Assert.Contains("== My_account_sign_in", app.Last);
            // The "+65" prefix stays because only the mobile number was retyped, not its country
            // code.
            foreach (var text in new[] { "WELCOME, Mrs. Kim Lim", "9 Queen's Road", "HONG KONG", "TEL : +65 87776666" })
                Assert.Contains(text, app.Last);
        }

        [Fact]
        public void Edit_profile_lists_the_empty_fields()
        {
            var app = SignedIn(AppSession.NewMember().Email);
            app.Tap("EDIT");
            // Typing an empty value clears the field.
            app.Type("First Name*", "");
            app.Type("Postal Code*", "");
            app.Tap("SAVE");
            Assert.Contains("Please fill in First Name", app.Last);
            Assert.Contains("Please fill in Postal Code", app.Last);
        }

        [Fact]
        public void Shipping_addresses_add_edit_and_delete()
        {
            var email = AppSession.NewMember().Email;
            var app = SignedIn(email);
            app.Tap("ADD ANOTHER SHIPPING ADDRESS");
            app.Type("Address Title", "Home");
            Pick(app, "TITLE*", "Ms");
            app.Type("First Name*", "Ann");
            app.Type("Last Name*", "Ong");
            Pick(app, "COUNTRY*", "JAPAN");
            app.Type("Postal Code*", "1000001");
            app.Type("Address Line 1*", "1 Chiyoda");
            app.Type("City*", "Tokyo");
            app.Type("Mobile Number*", "9012345678");
            app.Tap("SAVE");
            // A fresh member has no shipping addresses, so the new one is "1 of 1".
            Assert.Contains("Shipping Address (1 of 1)", app.Last);
            Assert.Contains("MS. Ann Ong", app.Last);
            // No country code was typed, so "+81" comes with the JAPAN pick.
            Assert.Contains("TEL : +81 9012345678", app.Last);

            // The card's EDIT is the first button2.png image after its heading.
            app.Run("tap " + ButtonAfter(app, "Shipping Address (1 of 1)", "button2.png"));
            Assert.Contains("EDIT SHIPPING ADDRESS", app.Last);
            // Type also finds an entry by the text it shows, so "1 Chiyoda" locates the address
            // line.
            app.Type("1 Chiyoda", "2 Chiyoda");
            app.Tap("SAVE");
            Assert.Contains("2 Chiyoda", app.Last);

            app.Tap("trash.png");
            Assert.DoesNotContain("Shipping Address (1 of 1)", app.Last);
            // Deletion is checked on the server as well as on the screen.
            Assert.Empty(ShopServer.Store.MemberByEmail(email).Addresses);
        }

        [Fact]
        public void Shipping_address_lists_the_empty_fields()
        {
            var app = SignedIn(AppSession.NewMember().Email);
            app.Tap("ADD ANOTHER SHIPPING ADDRESS");
            app.Tap("SAVE");
            // Only some of the empty-field messages are asserted.
            foreach (var text in new[] { "Please fill in Title", "Please fill in First Name", "Please Select Country", "Please fill in Mobile Number" })
                Assert.Contains(text, app.Last);
        }

        [Fact]
        public void Loyalty_page_shows_the_gold_card_and_rewards()
        {
            var app = SignedIn();
            app.Tap("MyBELVEVO");
            // The seeded member's loyalty page shows the gold card image, tier, card number and
            // rewards.
            foreach (var text in new[] { "a_gold.png", "S$10 Birthday Reward", "C100001", "GOLD", "Free gift wrapping" })
                Assert.Contains(text, app.Last);
        }
    }
}
