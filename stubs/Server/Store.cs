// Stand-in for the shop's back office: the catalogue, members, carts, orders and settings that the shop's web
// API reads and changes. Seeded from the data files in data/ and kept in memory while the server runs; tests
// reach it in-process through ShopServer.Store (e.g. to read the enquiries and mails, or to change a stock).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public class Variant { public string Id { get; set; } public double Price { get; set; } }

    public class Product
    {
        public string Id { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        public List<string> Classifications { get; set; } = new List<string>();
        public string Collection { get; set; } = "";
        public string Category { get; set; } = "";
        public string Variety { get; set; } = "";
        public string Origin { get; set; } = "";
        public string Flavour { get; set; } = "";
        public string Material { get; set; } = "";
        public string Colour { get; set; } = "";
        public string ColourGroup { get; set; } = "";
        public string SizeGroup { get; set; } = "";
        public string Date { get; set; }
        public int Popularity { get; set; }
        public int Stock { get; set; }
        public bool Active { get; set; } = true;
        public bool AllowGift { get; set; }
        public bool Gourmet { get; set; }
        public bool SelfCollectionOnly { get; set; }
        public double Price { get; set; }
        public List<Variant> Variants { get; set; } = new List<Variant>();
        public List<string> AlsoAvailableIn { get; set; } = new List<string>();
        public string Image { get; set; } = "";
        public string Description { get; set; } = "";
        public string Preparation { get; set; } = "";
        public string ContentOfGift { get; set; } = "";

        /// <summary>The product's value for a facet or filter field, by its name ("Variety", "Origin", ...).</summary>
        public string Field(string name) => (GetType().GetProperty(name)?.GetValue(this) as string) ?? "";
        /// <summary>Unit price of a variant, or of the product itself when it is sold by quantity (variant "").</summary>
        public double? PriceOf(string variantId) => Variants.Count == 0
            ? (string.IsNullOrEmpty(variantId) ? Price : (double?)null)
            : Variants.FirstOrDefault(v => v.Id == variantId)?.Price;
        public Variant DefaultVariant => Variants.FirstOrDefault();
        public double ListPrice => Variants.Count > 0 ? Variants[0].Price : Price;
    }

    public class Address
    {
        public int Id { get; set; }
        public string Name { get; set; } = "";
        public string Title { get; set; } = "";
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string Address1 { get; set; } = "";
        public string Address2 { get; set; } = "";
        public string State { get; set; } = "";
        public string City { get; set; } = "";
        public string Country { get; set; } = "";
        public string Zip { get; set; } = "";
        public string PhoneCode { get; set; } = "";
        public string Mobile { get; set; } = "";
    }

    public class Voucher
    {
        public string Code { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }      // Reward, Discount or Promotion
        public string Kind { get; set; }      // Amount or Percentage
        public double Value { get; set; }
        public string ExpiresOn { get; set; }
        public DateTime Expiry => DateTime.ParseExact(ExpiresOn, "yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    public class WishItem { public string ProductId { get; set; } public string VariantId { get; set; } = ""; }

    public class SeedOrder
    {
        public string Id { get; set; }
        public DateTime Completed { get; set; }
        public string State { get; set; }
        public string TrackNumber { get; set; }
        public List<Line> Lines { get; set; } = new List<Line>();
        public string DeliveryCountry { get; set; }
        public string DeliveryDate { get; set; }
        public string DeliveryTime { get; set; }
    }

    public class Member
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string Title { get; set; } = "";
        public string FirstName { get; set; } = "";
        public string MiddleName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string Address1 { get; set; } = "";
        public string Address2 { get; set; } = "";
        public string State { get; set; } = "";
        public string City { get; set; } = "";
        public string Country { get; set; } = "";
        public string ZipCode { get; set; } = "";
        public string CRMCountryCode { get; set; } = "";
        public string MobilePhone { get; set; } = "";
        public string Phone { get; set; } = "";
        public string Fax { get; set; } = "";
        public string CustomerNumber { get; set; }
        public string MemberType { get; set; } = "Classic";
        public bool MyBELVEVO { get; set; }
        public string DOB { get; set; } = "";
        public double Spend { get; set; }
        public Dictionary<string, string> ContactPreferences { get; set; } = new Dictionary<string, string>();
        public List<Address> Addresses { get; set; } = new List<Address>();
        public List<Voucher> Vouchers { get; set; } = new List<Voucher>();
        public List<WishItem> Wishlist { get; set; } = new List<WishItem>();
        public List<SeedOrder> Orders { get; set; } = new List<SeedOrder>();
        public string Name => FirstName + " " + LastName;
    }

    public class Line
    {
        public string Id { get; set; }
        public string ProductId { get; set; }
        public string VariantId { get; set; } = "";
        public int Quantity { get; set; }
        public bool Gift { get; set; }
        public double? UnitPrice { get; set; }   // set when the order is completed; a cart's prices come from the catalogue
        public DateTime Added { get; set; } = DateTime.Now;
    }

    public class Order
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public bool Complete { get; set; }
        public DateTime Created { get; set; } = DateTime.Now;
        public DateTime Modified { get; set; } = DateTime.Now;
        public DateTime? Completed { get; set; }
        public List<Line> Lines { get; set; } = new List<Line>();
        public string VoucherCode { get; set; } = "";
        public Dictionary<string, string> Address { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string ShippingMethodId { get; set; } = "";
        public string DeliveryDate { get; set; } = "";
        public string DeliveryTime { get; set; } = "";
        public string SelfCollectionDate { get; set; } = "";
        public string SelfCollectionLocation { get; set; } = "";
        public string DeliveryInstructions { get; set; } = "";
        public bool AddPersonalMessage { get; set; }
        public string MessageTo { get; set; } = "";
        public string MessageBody { get; set; } = "";
        public string MessageFrom { get; set; } = "";
        public string State { get; set; } = "";
        public string TrackNumber { get; set; } = "";
        public string TransactionStatus { get; set; } = "";
        public Voucher FrozenVoucher { get; set; }
        public ShippingMethod FrozenMethod { get; set; }
        public string A(string key) => Address.TryGetValue(key, out var v) ? v ?? "" : "";
    }

    public class ShippingMethod
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<string> Countries { get; set; } = new List<string>();
        public double Fee { get; set; }
        public double FreeFeeAmount { get; set; }
        public bool Auto { get; set; }
        public string Description { get; set; } = "";
    }

    public class Country
    {
        public string CountryID { get; set; }
        public string CountryName { get; set; }
        public string CountryCode { get; set; }
        public string CountryCode2 { get; set; }
        public string CountryPrefix { get; set; }
        public string AreaID { get; set; }
    }

    public class SlotRule
    {
        public string Country { get; set; }
        public int LeadDays { get; set; }
        public int Days { get; set; }
        public List<string> ClosedDays { get; set; } = new List<string>();
        public List<string> Times { get; set; } = new List<string>();
        public List<string> SaturdayTimes { get; set; } = new List<string>();
        public List<JObject> Shops { get; set; } = new List<JObject>();
        /// <summary>The open days from today + LeadDays, over the next Days days.</summary>
        public IEnumerable<DateTime> Dates() => Enumerable.Range(LeadDays, Days).Select(d => DateTime.Today.AddDays(d))
            .Where(d => !ClosedDays.Contains(d.DayOfWeek.ToString()));
        public List<string> TimesOn(DateTime d) => d.DayOfWeek == DayOfWeek.Saturday && SaturdayTimes.Count > 0 ? SaturdayTimes : Times;
    }

    /// <summary>The app's version and maintenance setting (api/version), with the reply's property names.</summary>
    public class VersionSetting
    {
        public bool MaintenanceFlag { get; set; }
        public string MaintenaceMessage { get; set; } = "";
        public string VersionNo { get; set; } = "1.0";
        public string Android_VersionNo { get; set; } = "";
        public string IOS_Version_Number { get; set; } = "";
        public bool updateNoticFlag { get; set; }
        public string NoticeMessage { get; set; } = "";
        public bool Show_Custom_Message { get; set; }
        public string Custom_Message { get; set; } = "";
        public string Playstore_url { get; set; } = "";
        public string Appstore_url { get; set; } = "";
    }

    public class Token { public string Access, Refresh, Email; public DateTime Issued; public int Lifetime; }
    public class Mail { public string To, Subject, Body; public DateTime Sent; }

    public class Store
    {
        public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        public readonly object Lock = new object();
        public string DataDir { get; }
        public List<Product> Products { get; }
        public Dictionary<string, string> VariantSizes { get; }
        public int PageSize { get; set; }
        public JObject Content { get; }
        public JArray StoreGroups { get; }
        public List<Country> Countries { get; }
        public List<Member> Members { get; }
        public List<Order> Orders { get; } = new List<Order>();
        public List<Token> Tokens { get; } = new List<Token>();
        public List<ShippingMethod> ShippingMethods { get; }
        public SlotRule Delivery { get; }
        public SlotRule SelfCollection { get; }
        public List<Voucher> Promotions { get; }
        public string CurrencySymbol { get; }
        public string CurrencyCode { get; }
        public string CurrencyName { get; }
        public double VatPercent { get; }
        /// <summary>The least an order's products may come to, less percentage discounts (as the app counts it).</summary>
        public double MinimumOrder { get; set; }
        public VersionSetting Version { get; set; }
        public int TokenLifetimeSeconds { get; set; }
        public JObject Settings { get; }
        /// <summary>Contact-us enquiries received (api/Content/ContactUs), oldest first.</summary>
        public List<JObject> Enquiries { get; } = new List<JObject>();
        /// <summary>Mails the shop would have sent (password resets), oldest first.</summary>
        public List<Mail> SentMails { get; } = new List<Mail>();
        int nextId = 20001;

        public Store(string dataDir)
        {
            DataDir = dataDir;
            JToken Read(string f) => JToken.Parse(File.ReadAllText(Path.Combine(dataDir, f)));
            var catalog = Read("catalog.json");
            Products = catalog["Products"].ToObject<List<Product>>();
            VariantSizes = catalog["VariantSizes"].ToObject<Dictionary<string, string>>();
            PageSize = (int)catalog["PageSize"];
            Content = (JObject)Read("content.json");
            StoreGroups = (JArray)Read("stores.json")["Groups"];
            Countries = Read("countries.json").ToObject<List<Country>>();
            var checkout = Read("checkout.json");
            ShippingMethods = checkout["ShippingMethods"].ToObject<List<ShippingMethod>>();
            Delivery = checkout["Delivery"].ToObject<SlotRule>();
            SelfCollection = checkout["SelfCollection"].ToObject<SlotRule>();
            Promotions = checkout["Promotions"].ToObject<List<Voucher>>();
            CurrencySymbol = (string)checkout["Currency"]["Symbol"];
            CurrencyCode = (string)checkout["Currency"]["Code"];
            CurrencyName = (string)checkout["Currency"]["Name"];
            VatPercent = (double)checkout["VatPercent"];
            MinimumOrder = (double)checkout["MinimumOrder"];
            Settings = (JObject)Read("settings.json");
            Version = Settings["Version"].ToObject<VersionSetting>();
            TokenLifetimeSeconds = (int)Settings["TokenLifetimeSeconds"];
            Members = Read("members.json").ToObject<List<Member>>();
            foreach (var m in Members)
            {
                foreach (var s in m.Orders)
                {
                    var o = new Order { Id = s.Id, Email = m.Email, Complete = true, Created = s.Completed, Modified = s.Completed, Completed = s.Completed,
                        State = s.State, TrackNumber = s.TrackNumber ?? "", TransactionStatus = "Paid", DeliveryDate = s.DeliveryDate ?? "", DeliveryTime = s.DeliveryTime ?? "" };
                    FillAddress(o, m);
                    o.Address["DeliveryCountry"] = s.DeliveryCountry ?? m.Country;
                    foreach (var l in s.Lines)
                        o.Lines.Add(new Line { Id = NewLineId(), ProductId = l.ProductId, VariantId = l.VariantId ?? "", Quantity = l.Quantity, Added = s.Completed });
                    o.FrozenMethod = AutoMethod(o);
                    foreach (var l in o.Lines) l.UnitPrice = UnitPrice(l);
                    Orders.Add(o);
                }
                m.Orders.Clear();
            }
        }

        // ---- lookups ----
        public Product Product(string id) => Products.FirstOrDefault(p => p.Id == id);
        public Member MemberByEmail(string email) => Members.FirstOrDefault(m => string.Equals(m.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
        public Country CountryByName(string name) => Countries.FirstOrDefault(c => string.Equals(c.CountryName, name?.Trim(), StringComparison.OrdinalIgnoreCase));
        public Country CountryByCode2(string code) => Countries.FirstOrDefault(c => string.Equals(c.CountryCode2, code?.Trim(), StringComparison.OrdinalIgnoreCase));
        public string SizeText(string variantId) => variantId != null && VariantSizes.TryGetValue(variantId, out var t) ? t : "";
        public string Money(double v) => (v < 0 ? "-" : "") + CurrencySymbol + Math.Abs(v).ToString("0.00", Inv);
        public static string Num(double v) => v.ToString("0.00", Inv);
        public string NewLineId() => "OL" + (nextId++);

        // ---- tokens ----
        public Token Issue(Member m)
        {
            Tokens.RemoveAll(t => t.Issued.AddDays(30) < DateTime.Now);   // refresh tokens last 30 days
            var t = new Token { Access = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N"), Refresh = Guid.NewGuid().ToString("N"),
                Email = m.Email, Issued = DateTime.Now, Lifetime = TokenLifetimeSeconds };
            Tokens.Add(t);
            return t;
        }

        /// <summary>The member whose access token the Authorization header carries ("bearer TOKEN"); null for a guest
        /// ("hello", "error", none) or a token that is unknown or has expired (a minute of grace for the app's clock).</summary>
        public Member Authenticate(string header)
        {
            if (string.IsNullOrWhiteSpace(header)) return null;
            var value = header.Trim();
            if (value.StartsWith("bearer ", StringComparison.OrdinalIgnoreCase)) value = value.Substring(7).Trim();
            var t = Tokens.FirstOrDefault(x => x.Access == value);
            if (t == null || t.Issued.AddSeconds(t.Lifetime + 60) < DateTime.Now) return null;
            return MemberByEmail(t.Email);
        }

        // ---- carts and orders ----
        public Order CartOf(Member m, bool create)
        {
            var cart = Orders.FirstOrDefault(o => o.Email == m.Email && !o.Complete);
            if (cart == null && create)
            {
                cart = new Order { Id = "ORDER" + (nextId++), Email = m.Email };
                FillAddress(cart, m);
                Orders.Add(cart);
            }
            return cart;
        }

        /// <summary>The order's billing (Customer*) fields, from the member.</summary>
        public void FillAddress(Order o, Member m)
        {
            var d = o.Address;
            d["CustomerNumber"] = m.CustomerNumber; d["CustomerInitials"] = m.Title; d["CustomerName"] = m.Name;
            d["CustomerFirstName"] = m.FirstName; d["CustomerSurname"] = m.LastName; d["CustomerAddress"] = m.Address1;
            d["CustomerAddress2"] = m.Address2; d["CustomerZip"] = m.ZipCode; d["CustomerCity"] = m.City; d["CustomerCountry"] = m.Country;
            d["CustomerRegion"] = m.State; d["CustomerPhone"] = m.Phone; d["CustomerFax"] = m.Fax; d["CustomerCell"] = m.MobilePhone;
            d["CustomerEmail"] = m.Email;
        }

        public bool HavingSelfCollection(Order o) => o.Lines.Any(l => Product(l.ProductId)?.SelfCollectionOnly == true);
        public bool OnlyGourmet(Order o) => o.Lines.Count > 0 && o.Lines.All(l => Product(l.ProductId)?.Gourmet == true);
        public Country DeliveryCountry(Order o) => CountryByName(o.A("DeliveryCountry"));

        /// <summary>A method set automatically for the delivery country (local delivery), or null.</summary>
        public ShippingMethod AutoMethod(Order o)
        {
            var c = DeliveryCountry(o);
            if (c == null || HavingSelfCollection(o)) return null;
            return ShippingMethods.FirstOrDefault(s => s.Auto && s.Countries.Contains(c.CountryCode2));
        }

        public double UnitPrice(Line l) => l.UnitPrice ?? Product(l.ProductId)?.PriceOf(l.VariantId) ?? 0;
        public double Subtotal(Order o) => Math.Round(o.Lines.Sum(l => UnitPrice(l) * l.Quantity), 2);

        /// <summary>The vouchers a member may use: their own rewards and discounts, and the shop's promotions, unexpired.</summary>
        public List<Voucher> VouchersFor(Member m) => m.Vouchers.Concat(Promotions).Where(v => v.Expiry >= DateTime.Today).ToList();

        public Voucher AppliedVoucher(Order o)
        {
            if (o.Complete) return o.FrozenVoucher;
            if (string.IsNullOrEmpty(o.VoucherCode)) return null;
            var m = MemberByEmail(o.Email);
            return m == null ? null : VouchersFor(m).FirstOrDefault(v => v.Code == o.VoucherCode);
        }

        public double Discount(Order o)
        {
            var v = AppliedVoucher(o);
            if (v == null) return 0;
            var sub = Subtotal(o);
            return Math.Round(v.Kind == "Percentage" ? sub * v.Value / 100 : Math.Min(v.Value, sub), 2);
        }

        /// <summary>The bag's shipping method: none while it holds a product that must be collected.</summary>
        public ShippingMethod Method(Order o) => o.Complete ? o.FrozenMethod
            : HavingSelfCollection(o) ? null : ShippingMethods.FirstOrDefault(s => s.Id == o.ShippingMethodId);

        public double ShippingFee(Order o)
        {
            var s = Method(o);
            if (s == null || o.Lines.Count == 0) return 0;
            return s.FreeFeeAmount > 0 && Subtotal(o) - Discount(o) >= s.FreeFeeAmount ? 0 : s.Fee;
        }

        public bool BelowMinimum(Order o) => Subtotal(o) - (AppliedVoucher(o)?.Kind == "Percentage" ? Discount(o) : 0) < MinimumOrder;

        public double Total(Order o) => Math.Round(Subtotal(o) - Discount(o) + ShippingFee(o), 2);

        /// <summary>Lines that can't be bought now: the product is inactive or has less stock than the line asks.</summary>
        public List<Line> Unavailable(Order o) => o.Lines.Where(l => { var p = Product(l.ProductId); return p == null || !p.Active || p.Stock < l.Quantity; }).ToList();

        /// <summary>Turns a paid cart into an order: prices and voucher fixed, stock taken, reward used, spend counted.</summary>
        public void CompleteOrder(Order o, double paid)
        {
            var m = MemberByEmail(o.Email);
            o.FrozenVoucher = AppliedVoucher(o);
            o.FrozenMethod = Method(o);
            foreach (var l in o.Lines) l.UnitPrice = UnitPrice(l);
            foreach (var l in o.Lines) { var p = Product(l.ProductId); p.Stock -= l.Quantity; p.Popularity += l.Quantity; }
            if (o.FrozenVoucher != null && o.FrozenVoucher.Type == "Reward") m?.Vouchers.Remove(o.FrozenVoucher);
            o.Complete = true; o.Completed = DateTime.Now; o.Modified = DateTime.Now;
            o.State = "New"; o.TransactionStatus = "Paid";
            if (m != null) m.Spend += paid;
        }

        public int NewAddressId(Member m) => m.Addresses.Count == 0 ? 1 : m.Addresses.Max(a => a.Id) + 1;
        public string NewCustomerNumber() => "C" + (100001 + Members.Count);
    }
}
