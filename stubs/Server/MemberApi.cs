// Stand-in for the shop's member API: tokens (password and refresh_token grants), sign-up, profile and billing
// address, saved shipping addresses, password change and reset mail, favourites (wishlist), the loyalty page and
// the order history. Members live in the store; a request names its member by "Authorization: bearer TOKEN".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Server
{
    public static class MemberApi
    {
        public static void Map(WebApplication app, Store s)
        {
            string Canon(string country) => s.CountryByName(country)?.CountryName ?? country?.Trim() ?? "";

            app.MapPost("/api/token", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                lock (s.Lock)
                {
                    Member m;
                    var grant = b.S("grant_type");
                    if (grant == "password")
                    {
                        m = s.MemberByEmail(b.S("username"));
                        if (m == null || m.Password != b.S("password"))
                            return Http.Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, 400);
                    }
                    else if (grant == "refresh_token")
                    {
                        var old = s.Tokens.FirstOrDefault(t => t.Refresh == b.S("refresh_token"));
                        m = old == null ? null : s.MemberByEmail(old.Email);
                        if (m == null) return Http.Json(new { error = "invalid_grant", error_description = "The refresh token is invalid." }, 400);
                        s.Tokens.Remove(old);
                    }
                    else return Http.Json(new { error = "unsupported_grant_type" }, 400);
                    var t = s.Issue(m);
                    return Http.Json(new { access_token = t.Access, token_type = "bearer", expires_in = t.Lifetime, refresh_token = t.Refresh });
                }
            });

            app.MapGet("/api/members", (HttpContext c) => Http.AsMember(c, s, m => Http.Json(new
            {
                m.Title, m.FirstName, m.MiddleName, m.LastName, m.Name, m.Email, m.Address1, m.Address2, m.State, m.City, m.Country, m.ZipCode,
                m.CRMCountryCode, m.MobilePhone, m.Phone, m.Fax, m.CustomerNumber, m.MemberType, m.MyBELVEVO
            })));

            // Sign-up (register_user_cls): the profile, its first address and the password.
            app.MapPost("/api/members/CreateUser", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                lock (s.Lock)
                {
                    var dto = b.O("ProfileCreateDTO"); var profile = dto.O("Profile"); var dw = b.O("DWProfile");
                    var email = profile.S("Email")?.Trim();
                    var password = dto.S("Password");
                    if (!Http.IsEmail(email)) return Http.Fail("A valid Email is required");
                    if (password.Empty()) return Http.Fail("Password is required");
                    if (profile.S("FirstName").Empty() || profile.S("LastName").Empty()) return Http.Fail("First name and last name are required");
                    if (s.MemberByEmail(email) != null) return Http.Fail("Email is already exist", "409");
                    var address = profile.A("Addresses")?.OfType<JObject>().FirstOrDefault();
                    var country = s.CountryByCode2(address.S("CountryCode"))?.CountryName ?? Canon(dw.S("DWCountry"));
                    var m = new Member
                    {
                        Email = email, Password = password, Title = profile.S("Title") ?? "", FirstName = profile.S("FirstName").Trim(),
                        LastName = profile.S("LastName").Trim(), Address1 = address.S("Address1") ?? "", Address2 = address.S("Address2") ?? "",
                        State = address.S("State") ?? "", City = address.S("City") ?? "", Country = country, ZipCode = address.S("PostalCode") ?? "",
                        CRMCountryCode = profile.S("MobileCountryCode") ?? "", MobilePhone = profile.S("Mobile") ?? "",
                        CustomerNumber = s.NewCustomerNumber(), MemberType = "Classic", MyBELVEVO = true,
                        DOB = (profile.S("DOB") ?? "").Split(' ', 'T')[0]
                    };
                    foreach (var p in profile.A("ContactPreferences")?.OfType<JObject>() ?? Enumerable.Empty<JObject>())
                        m.ContactPreferences[p.S("Code") ?? ""] = p.S("Value");
                    s.Members.Add(m);
                    return Http.Json(new { ResponseStatus = new { Message = "SUCCESS", Code = "200" }, m.CustomerNumber });
                }
            });

            // Password reset: the mail is kept in Store.SentMails instead of being sent.
            app.MapPost("/api/members/ForgetPassword", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                lock (s.Lock)
                {
                    var m = s.MemberByEmail(b.S("Email"));
                    if (m == null) return Http.Fail("Invalid Email Address", "404");
                    var key = Guid.NewGuid().ToString("N");
                    s.SentMails.Add(new Mail
                    {
                        To = m.Email, Sent = DateTime.Now, Subject = "Reset your password",
                        Body = $"Dear {m.Title}. {m.FirstName} {m.LastName},\nto choose a new password, open /reset-password?key={key} within 24 hours.\nIf you did not ask for this, ignore this mail."
                    });
                    return Http.Ok();
                }
            });

            app.MapPost("/api/members/ChangePassword", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return Http.AsMember(c, s, m =>
                {
                    if (b.S("OldPassword") != m.Password) return Http.Fail("The old password is incorrect");
                    if (b.S("Password").Empty()) return Http.Fail("The new password is empty");
                    m.Password = b.S("Password");
                    return Http.Ok();
                });
            });

            // Profile (edit_personal_info): title, names, birth date, country, mobile phone, contact preferences.
            app.MapPost("/api/members/UpdateProfile", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return Http.AsMember(c, s, m =>
                {
                    if (b.S("FirstName").Empty() || b.S("LastName").Empty()) return Http.Fail("First name and last name are required");
                    m.Title = b.S("Title") ?? m.Title; m.FirstName = b.S("FirstName").Trim(); m.LastName = b.S("LastName").Trim();
                    if (!b.S("DOB").Empty()) m.DOB = b.S("DOB").Split(' ', 'T')[0];
                    if (!b.S("Country").Empty()) m.Country = Canon(b.S("Country"));
                    var mobile = b.A("Phones")?.OfType<JObject>().FirstOrDefault(p => string.Equals(p.S("Type"), "MOBILE", StringComparison.OrdinalIgnoreCase));
                    if (mobile != null) { m.CRMCountryCode = mobile.S("CountryCode") ?? ""; m.MobilePhone = mobile.S("Number") ?? ""; }
                    foreach (var p in b.A("ContactPreferences")?.OfType<JObject>() ?? Enumerable.Empty<JObject>())
                        m.ContactPreferences[p.S("Code") ?? ""] = p.S("Value");
                    return Http.Ok();
                });
            });

            // Billing address (edit_billing_cls); the country comes as its two-letter code.
            app.MapPost("/api/members/UpdateBillingAddress", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return Http.AsMember(c, s, m =>
                {
                    var country = s.CountryByCode2(b.S("CountryCode"));
                    if (b.S("Address1").Empty()) return Http.Fail("Address1 is required");
                    if (country == null) return Http.Fail("Unknown country code " + b.S("CountryCode"));
                    m.Address1 = b.S("Address1").Trim(); m.Address2 = b.S("Address2") ?? ""; m.State = b.S("State") ?? "";
                    m.City = b.S("City") ?? ""; m.ZipCode = b.S("PostalCode") ?? ""; m.Country = country.CountryName;
                    return Http.Ok();
                });
            });

            // Saved shipping addresses (get_addres.RootObject). CustomFieldValues by position: 0 nickname, 1 first name,
            // 2 last name, 3 middle name, 4 title, 5 phone country code.
            app.MapGet("/api/members/address", (HttpContext c) => Http.AsMember(c, s, m => Http.Json(m.Addresses.Select(a =>
            {
                var fields = new[] { ("NickName", a.Name), ("FirstName", a.FirstName), ("LastName", a.LastName), ("MiddleName", ""), ("Title", a.Title), ("PhoneCountryCode", a.PhoneCode) };
                return new
                {
                    ID = a.Id, UserID = s.Members.IndexOf(m) + 1, AddressType = false, CallName = a.Name, Company = "", a.Name, Address = a.Address1,
                    a.Address2, a.Zip, a.City, a.Country, a.State, Phone = "", Cell = a.Mobile, PhoneBusiness = "", Fax = "", m.Email, m.CustomerNumber,
                    UID = "", UniqueIdentifier = "", IsDefault = a == m.Addresses.First(), CountryCode = s.CountryByName(a.Country)?.CountryCode2 ?? "",
                    Region = (object)null,
                    CustomFieldValues = fields.Select((f, i) => new
                    {
                        CustomField = new
                        {
                            SystemName = "AccessUserAddress" + f.Item1, TableName = "AccessUserAddress", Type = 1, FieldType = 1, Name = f.Item1,
                            Options = (object)null, Sort = i, DatabaseName = "AccessUserAddress" + f.Item1
                        },
                        Value = f.Item2
                    }),
                    Connection = (object)null, Transaction = (object)null, IsNew = false
                };
            }))));

            IResult SaveAddress(Member m, Address a, JObject b)
            {
                var country = s.CountryByCode2(b.S("CountryCode2")) ?? s.CountryByName(b.S("Country"));
                if (b.S("UserFirstName").Empty() || b.S("UserLastName").Empty()) return Http.Fail("First name and last name are required");
                if (b.S("Address1").Empty()) return Http.Fail("Address1 is required");
                if (country == null) return Http.Fail("Unknown country " + b.S("Country"));
                a.Name = b.S("AddressName") ?? b.S("UserNickName") ?? ""; a.Title = b.S("UserTitle") ?? ""; a.FirstName = b.S("UserFirstName").Trim();
                a.LastName = b.S("UserLastName").Trim(); a.Country = country.CountryName; a.Zip = b.S("Zip") ?? ""; a.Address1 = b.S("Address1").Trim();
                a.Address2 = b.S("Address2") ?? ""; a.State = b.S("State") ?? ""; a.City = b.S("City") ?? ""; a.PhoneCode = b.S("CountryCode") ?? "";
                a.Mobile = b.S("Mobile") ?? "";
                if (!m.Addresses.Contains(a)) m.Addresses.Add(a);
                return Http.Json(new { ResponseStatus = new { Message = "SUCCESS", Code = "200" }, AddressId = a.Id.ToString() });
            }
            app.MapPost("/api/members/address/add", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return Http.AsMember(c, s, m => SaveAddress(m, new Address { Id = s.NewAddressId(m) }, b));
            });
            app.MapPost("/api/members/address/edit", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return Http.AsMember(c, s, m =>
                {
                    var a = m.Addresses.FirstOrDefault(x => x.Id.ToString() == b.S("AddressId"));
                    return a == null ? Http.Fail("No address " + b.S("AddressId"), "404") : SaveAddress(m, a, b);
                });
            });
            app.MapPost("/api/members/address/delete", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return Http.AsMember(c, s, m => m.Addresses.RemoveAll(x => x.Id.ToString() == b.S("AddressId")) > 0 ? Http.Ok() : Http.Fail("No address " + b.S("AddressId"), "404"));
            });

            // Favourites: one list per member. An empty list has an empty Products array (the app looks for "[]").
            app.MapGet("/api/members/wishlist", (HttpContext c) => Http.AsMember(c, s, m =>
            {
                var products = m.Wishlist.Select(w => (w, p: s.Product(w.ProductId))).Where(x => x.p != null).Select((x, i) => new
                {
                    ListId = 1, ProductId = x.p.Id, ProductNumber = x.p.Number, ProductName = x.p.Name, ProductImage = x.p.Image,
                    ProductVariantId = x.w.VariantId, ProductLanguageId = "LANG2", Note = "", ProductReferenceUrl = "api/jsonproductdetails?ProductID=" + x.p.Id,
                    Quantity = 1, SortOrder = i + 1, ProductPrice = Store.Num(x.p.PriceOf(x.w.VariantId) ?? x.p.ListPrice), ProductCurrency = s.CurrencyCode,
                    ProductCurrencySymbol = s.CurrencySymbol, ProductVariantName = s.SizeText(x.w.VariantId), Connection = (object)null,
                    Transaction = (object)null, ID = i + 1, IsNew = false
                }).ToList();
                return Http.Json(new[] { new
                {
                    ListId = 1, AccessUserId = s.Members.IndexOf(m) + 1, Name = "Favourites", IsPublished = false, PublishedToDate = DateTime.Today.AddYears(1),
                    Type = "Favorites", IsDefault = true, Description = "", PublishedId = "", Products = products, ProductsCount = products.Count,
                    ProductsQuantity = products.Count, Connection = (object)null, Transaction = (object)null, ID = 1, IsNew = false
                } });
            }));
            app.MapPost("/api/members/wishlist/AddToWishList", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return Http.AsMember(c, s, m =>
                {
                    var p = s.Product(b.S("ProductId"));
                    if (p == null) return Http.Fail("No product " + b.S("ProductId"), "404");
                    if (!p.Active) return Http.Fail("ERROR: Inactive product.");
                    var variant = b.S("ProductVariantId") ?? "";
                    if (p.PriceOf(variant) == null) variant = p.DefaultVariant?.Id ?? "";   // e.g. a 40g code for a tea sold from 50g
                    var item = m.Wishlist.FirstOrDefault(w => w.ProductId == p.Id);
                    if (item == null) m.Wishlist.Add(new WishItem { ProductId = p.Id, VariantId = variant });
                    else item.VariantId = variant;
                    return Http.Ok();
                });
            });
            app.MapPost("/api/members/wishlist/RemoveFromWishList", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                return Http.AsMember(c, s, m => m.Wishlist.RemoveAll(w => w.ProductId == b.S("ProductId")) > 0 ? Http.Ok() : Http.Fail("Not in the favourites", "404"));
            });

            // The loyalty page: tier, spend towards the next tier, rewards.
            app.MapGet("/api/members/MyBELVEVO", (HttpContext c) => Http.AsMember(c, s, m =>
            {
                if (!m.MyBELVEVO) return Http.Json(new { ResponseStatus = new { Message = "Not a MyBELVEVO member", Code = "404" }, MyBELVEVO = (object)null });
                var loyalty = s.Settings["Loyalty"];
                var tier = loyalty["Tiers"].FirstOrDefault(t => (string)t["Name"] == m.MemberType) ?? loyalty["Tiers"].First();
                var threshold = (double)tier["Threshold"];
                var used = threshold > 0 ? Math.Min(100, m.Spend * 100 / threshold) : 100;
                return Http.Json(new
                {
                    ResponseStatus = new { Message = "SUCCESS", Code = "200" },
                    MyBELVEVO = new
                    {
                        Image = "/images/loyalty/" + m.MemberType.ToLowerInvariant() + ".png", m.FirstName, m.LastName, Currency = s.CurrencySymbol,
                        Balance = Store.Num(m.Spend), UsedPercent = used.ToString("0.0", CultureInfo.InvariantCulture),
                        RemainPercent = (100 - used).ToString("0.0", CultureInfo.InvariantCulture),
                        YourRewards = m.Vouchers.Where(v => v.Type == "Reward" && v.Expiry >= DateTime.Today)
                            .Select(v => new { Reward = v.Name, ExpiryDate = v.Expiry.ToString("dd MMM yyyy", CultureInfo.InvariantCulture), all_txt = "" }),
                        MyBELVEVOLogo = "/images/loyalty/logo.png", Descritpions = (string)loyalty["Description"],
                        Text1 = threshold > 0 ? $"Spend {s.Money(Math.Max(0, threshold - m.Spend))} more to reach {tier["Next"]}" : "You are at our highest tier",
                        Text2 = $"Total spend in the last 12 months: {s.Money(m.Spend)}",
                        m.Name, MembershipNumber = m.CustomerNumber, MembershipType = m.MemberType, MembershipTier = m.MemberType,
                        memberColor1 = (string)tier["Color1"], memberColor2 = (string)tier["Color2"],
                        AdditionalPrivileges = (string)tier["AdditionalPrivileges"], Benefits = (string)tier["Benefits"]
                    }
                });
            }));

            app.MapGet("/api/members/order/history", (HttpContext c) => Http.AsMember(c, s, m => Http.Json(
                s.Orders.Where(o => o.Email == m.Email && o.Complete).OrderByDescending(o => o.Completed).Select(o => CartApi.PureOrder(s, o)))));
        }
    }
}
