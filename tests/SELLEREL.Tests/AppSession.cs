using System;
using System.IO;
using System.Linq;
using Platform;
using Rg.Plugins.Popup.Services;
using SELLEREL.Host;
using Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SELLEREL.Tests
{
    /// <summary>
    /// The app as a user meets it: the shop-server stand-in in-process on a free loopback port, host's setup
    /// with a fresh data folder, and the text screen to tap and type on.
    /// </summary>
    public sealed class AppSession
    {
        static readonly object gate = new object();
        static string api;

        public TextScreen Screen { get; private set; }
        public string Last { get; private set; }

        public static string Api
        {
            get
            {
                lock (gate)
                {
                    if (api == null)
                    {
                        var port = FreePort();
                        ShopServer.Start("http://127.0.0.1:" + port);
                        api = "http://127.0.0.1:" + port + "/";
                    }
                    return api;
                }
            }
        }

        /// <summary>Starts the app afresh and returns its first screen.</summary>
        public static AppSession Start()
        {
            var session = new AppSession();
            var folder = Path.Combine(Path.GetTempPath(), "selle-test-" + Guid.NewGuid().ToString("N"));
            var server = Api;
            if (Phone.Loop != null)
                Phone.Loop.Invoke(() => PopupNavigation.Instance.PopAllAsync(false).Wait());
            Program.Setup(server, folder);
            session.Screen = new TextScreen();
            session.Last = session.Screen.Start();
            return session;
        }

        public string Run(string command) => Last = Screen.Run(command);

        /// <summary>Taps the touchable element that shows the text.</summary>
        public string Tap(string text) => Run("tap " + NumberOf(text));

        /// <summary>Types into the entry whose placeholder or text shows the label.</summary>
        public string Type(string label, string value) => Run("type " + NumberOf(label) + " " + value);

        /// <summary>A seeded member of the shop server (stubs/Server/data), password Tea12345.</summary>
        public const string Member = "jane.tan@example.com", Password = "Tea12345";

        /// <summary>Setup, not a job: a member of the test's own in the server's store, so that no other test's bag,
        /// favourites or addresses meet it; the test signs in with it through the screen.</summary>
        public static Member NewMember(string country = "Singapore")
        {
            _ = Api;
            var store = ShopServer.Store;
            lock (store.Lock)
            {
                var member = new Member
                {
                    Email = "m" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.com", Password = Password,
                    Title = "Mr", FirstName = "Alex", LastName = "Lim", Address1 = "8 Marina View", City = "Singapore", Country = country,
                    ZipCode = "018960", CRMCountryCode = "65", MobilePhone = "98765432", CustomerNumber = store.NewCustomerNumber(), MemberType = "Classic"
                };
                store.Members.Add(member);
                return member;
            }
        }

        /// <summary>Setup: puts lines (product, variant, quantity) in the member's bag.</summary>
        public static void FillBag(Member member, params (string product, string variant, int qty)[] lines)
        {
            var store = ShopServer.Store;
            lock (store.Lock)
            {
                var cart = store.CartOf(member, true);
                foreach (var (product, variant, qty) in lines)
                    cart.Lines.Add(new Line { Id = store.NewLineId(), ProductId = product, VariantId = variant, Quantity = qty });
            }
        }

        /// <summary>Signs in from the home page as a user does: FIND A TEA, ACCOUNT, email, password, SIGN IN.</summary>
        public string SignIn(string email = Member, string password = Password)
        {
            Tap("find-a-tea.jpg");
            Tap("ACCOUNT");
            Type("Email Address", email);
            Type("Password", password);
            return Tap("SIGN IN");
        }

        /// <summary>What the app's login row keeps as the password.</summary>
        public static string StoredPassword => App._sqLiteConnection.Get<SQLite_AppSample.Login_sql>(1).password;

        public int NumberOf(string text)
        {
            var n = Screen.NumberOf(text);
            Assert.True(n > 0, "no touchable \"" + text + "\" on the screen:\n" + Last);
            return n;
        }

        static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
