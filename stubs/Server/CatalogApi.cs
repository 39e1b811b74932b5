// Stand-in for the shop's content and catalogue API: home tiles, tea groups and collections, tea-table and gift
// pages, product lists (filter, search, sort, pages), refine facets, product details, news, store locations,
// countries, the version setting and the contact form. Every reply is built from the store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Server
{
    public static class CatalogApi
    {
        public static void Map(WebApplication app, Store s)
        {
            IResult Locked(Func<IResult> f) { lock (s.Lock) return f(); }
            string Link(Product p) => "api/jsonproductdetails?ProductID=" + p.Id;
            IEnumerable<Product> Active() => s.Products.Where(p => p.Active);

            app.MapGet("/api/landing-page-api", () => Locked(() => Http.Json(new
            {
                LandingPage = s.Content["Landing"].Where(t => (string)t["Active"] == "True").Select(t => new
                {
                    Title = (string)t["Title"], Subtitle = (string)t["Subtitle"], Summary = (string)t["Summary"], Image = (string)t["Image"],
                    Image_src = (string)t["Image"], LinkText = (string)t["LinkText"], Link = (string)t["Link"], Dynamic = (string)t["Dynamic"],
                    Active = (string)t["Active"], Image_Height = 0.0
                })
            })));

            object Group(JToken g) => new
            {
                TeaName = (string)g["TeaName"], TeaPhoto = (string)g["AppImage"], AppImage = (string)g["AppImage"], TeaLink = (string)g["TeaLink"],
                AppLink = (string)g["AppLink"], ChildPageLink = (string)g["ChildPageLink"] ?? "", alt = (string)g["alt"], CategoryText = (string)g["CategoryText"],
                SubGroup = new List<object>()
            };

            app.MapGet("/api/jsonfindatea", () => Locked(() =>
            {
                var groups = s.Content["FindATea"].Select(Group).ToList();
                return Http.Json(new { pageid = "findatea", NumberOfGroup = groups.Count.ToString(), Group = groups });
            }));

            // The varieties that active products have, with the picture the content gives each.
            app.MapGet("/api/jsonvaratiesoftea", () => Locked(() => Http.Json(new
            {
                data = s.Content["Varieties"].Where(v => Active().Any(p => p.Variety == (string)v["Name"]))
                    .Select(v => new { Name = (string)v["Name"], Url = "/api/jsonproducts?variety=" + (string)v["Name"], Image = (string)v["Image"] })
            })));

            app.MapGet("/api/jsonteacollections", () => Locked(() =>
            {
                var groups = s.Content["Collections"].Where(c => Active().Any(p => p.Collection == (string)c["Collection"])).Select(c => new
                {
                    TeaName = (string)c["TeaName"], TeaPhoto = (string)c["AppImage"], AppImage = (string)c["AppImage"], TeaLink = (string)c["TeaLink"],
                    AppLink = "/api/jsonproducts?collection=" + (string)c["Collection"], ChildPageLink = "", subtext = (string)c["subtext"]
                }).ToList();
                return Http.Json(new { pageid = "collections", NumberOfGroup = groups.Count.ToString(), Group = groups });
            }));

            app.MapGet("/api/jsonteatable", (string page) => Locked(() =>
            {
                var groups = s.Content["TeaTables"][page ?? "for-the-tea-table"];
                if (groups == null) return Results.NotFound();
                var list = groups.Select(Group).ToList();
                return Http.Json(new { pageid = page, NumberOfGroup = list.Count.ToString(), Group = list });
            }));

            app.MapGet("/api/jsonfindagiftlist", () => Locked(() => Http.Json(new
            {
                data = s.Content["GiftCategories"].Select(g => new
                {
                    Name = (string)g["Name"], Url = (string)g["Url"], Image = (string)g["Image"], CategoryText = (string)g["CategoryText"]
                })
            })));

            // Product lists: classification, collection, category and the refine facets (each a comma list, any
            // value matches, letter case ignored), q (every word must match), SortBy/SortOrder, pageNum.
            app.MapGet("/api/jsonproducts", (HttpRequest r) => Locked(() =>
            {
                var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["collection"] = "Collection", ["category"] = "Category" };
                foreach (var f in s.Content["Facets"].Values().SelectMany(x => x)) fields[(string)f["FacetQuery"]] = (string)f["Field"];
                IEnumerable<Product> list = Active();
                foreach (var key in r.Query.Keys)
                {
                    var wanted = string.Join(",", r.Query[key].ToArray()).Split(',').Select(v => v.Trim()).Where(v => v != "").ToList();
                    if (wanted.Count == 0) continue;
                    bool Match(string v) => wanted.Contains(v, StringComparer.OrdinalIgnoreCase);
                    if (key.Equals("classification", StringComparison.OrdinalIgnoreCase)) list = list.Where(p => p.Classifications.Any(Match));
                    else if (fields.TryGetValue(key, out var field)) list = list.Where(p => Match(p.Field(field)));
                }
                var words = (r.Query["q"].ToString() ?? "").Split(new[] { ' ', '+' }, StringSplitOptions.RemoveEmptyEntries);
                list = list.Where(p =>
                {
                    var text = string.Join(" ", new[] { p.Name, p.Number, p.Variety, p.Origin, p.Flavour, p.Material, p.Colour, p.Category }.Concat(p.Classifications));
                    return words.All(w => text.Contains(w, StringComparison.OrdinalIgnoreCase));
                });
                var desc = r.Query["SortOrder"].ToString().Equals("Desc", StringComparison.OrdinalIgnoreCase);
                Func<Product, object> key1 = r.Query["SortBy"].ToString().ToLowerInvariant() switch
                {
                    "newarrival" => p => p.Date,
                    "bestseller" => p => p.Popularity,
                    "price" => p => p.ListPrice,
                    _ => p => p.Name
                };
                var sorted = (desc ? list.OrderByDescending(key1) : list.OrderBy(key1)).ThenBy(p => p.Name).ToList();
                int.TryParse(r.Query["pageNum"], out var page);
                page = Math.Max(page, 1);
                var pages = (sorted.Count + s.PageSize - 1) / s.PageSize;
                return Http.Json(new
                {
                    pageid = "products", numberofproducts = sorted.Count.ToString(), pagenum = page.ToString(), numberofpages = pages.ToString(),
                    products = sorted.Skip((page - 1) * s.PageSize).Take(s.PageSize).Select(p => new
                    {
                        id = p.Id, name = p.Name, price = s.Money(p.ListPrice), link = Link(p), description = Http.Plain(p.Description), image = p.Image,
                        VariantId = p.DefaultVariant?.Id ?? "", VariantText = s.SizeText(p.DefaultVariant?.Id),
                        Variants = p.Variants.Select(v => new { VariantId = v.Id, VariantText = s.SizeText(v.Id), VariantPrice = s.Money(v.Price) })
                    })
                });
            }));

            // Refine facets with the labels and counts of the active products.
            IResult Facets(string set) => Locked(() => Http.Json(new
            {
                pageid = set,
                Facets = s.Content["Facets"][set].Select(f => new
                {
                    FacetName = (string)f["FacetName"], FacetQuery = (string)f["FacetQuery"],
                    FacetOptions = Active().Select(p => p.Field((string)f["Field"])).Where(v => v != "").GroupBy(v => v).OrderBy(g => g.Key)
                        .Select(g => new { Label = g.Key, Value = g.Key, Count = g.Count().ToString() })
                })
            }));
            app.MapGet("/api/jsonRefineList", () => Facets("tea"));
            app.MapGet("/api/jsonrefinelistteaaccessories", () => Facets("accessories"));

            // Product details (GET from the detail pages, POST from the bag's and favourites' checks). An inactive
            // product answers with a bare message, which the app fails to read as details.
            app.MapMethods("/api/jsonproductdetails", new[] { "GET", "POST" }, (HttpRequest r) => Locked(() =>
            {
                var p = s.Product(r.Query["ProductID"]);
                if (p == null) return Http.Json(new { Message = "No product with ProductID " + r.Query["ProductID"] }, 404);
                if (!p.Active) return Http.Json("ERROR: Inactive product.");
                object Card(Product x) => new { ID = x.Id, Title = x.Name, CurrencySymbol = s.CurrencySymbol, Price = Store.Num(x.ListPrice), Image = x.Image, Link = Link(x) };
                object Tile(Product x) => new
                {
                    ID = x.Id, Title = x.Name, Size = s.SizeText(x.DefaultVariant?.Id), Color = x.Colour, Price = Store.Num(x.ListPrice),
                    PriceFormatted = s.Money(x.ListPrice), StockNotAvailable = (x.Stock <= 0).ToString(), ItemClassification = x.Classifications.FirstOrDefault() ?? "",
                    Link = Link(x), Image = x.Image
                };
                IEnumerable<Product> Others(Func<Product, bool> f) => Active().Where(x => x.Id != p.Id && f(x));
                var size = s.SizeText(p.DefaultVariant?.Id);
                return Http.Json(new
                {
                    ID = p.Id, Title = p.Name, Number = p.Number, ProductMicroCode = p.Number, ProductBELVEVOCode = p.Number,
                    CurrencyCode = s.CurrencyCode, CurrencyName = s.CurrencyName, Price = Store.Num(p.ListPrice), PriceFormatted = s.Money(p.ListPrice),
                    VATPercentFormatted = s.VatPercent + "%", PointPrice = "0", Stock = p.Stock.ToString(), StockNotAvailable = (p.Stock <= 0).ToString(),
                    ProductCapacity = "", ProductColour = p.Colour, ProductSize = size, ProductIsSet = (p.ContentOfGift != "").ToString(),
                    SelleRelCollections = p.Collection, PredominantFlavours = p.Flavour, SeasonalHarvestTeas = "", TeasForEveryOccasion = "",
                    TeasForEveryTimeOfTheDay = "", VarietiesOfTea = p.Variety, Materials = p.Material, TypeOfAccessory = "",
                    ItemClassification = string.Join(",", p.Classifications), ExcludeFromImporting = "False", ChooseATin = "False",
                    IsATin = p.Classifications.Contains("tea tins").ToString(), ProductState = "Active", LastPickupDate = "",
                    MaxNumberForQTYDropdown = Math.Min(20, Math.Max(p.Stock, 0)).ToString(), ProductNumberOfPurchased = p.Popularity.ToString(),
                    ProductPopularity = p.Popularity.ToString(), ProductRating = "", Searchable = "True", SetLimit = "", ProductDate = p.Date,
                    VariantId = p.DefaultVariant?.Id ?? "", VariantText = size, Varient = size,
                    Variants = p.Variants.Select(v => new { ID = v.Id, Name = s.SizeText(v.Id), Price = Store.Num(v.Price), PriceFormatted = s.Money(v.Price) }),
                    AlsoAvailableIn = Others(x => p.AlsoAvailableIn.Contains(x.Id)).Select(Card),
                    ImageLarge = p.Image, ImageMedium = p.Image, ImageSmall = p.Image, AddtoBag = (p.Stock > 0).ToString(), AddtoFavourite = "True",
                    Description = p.Description, ProductTeaPreparation = p.Preparation, ProductIngredient = "", ProductContentOfGift = p.ContentOfGift,
                    CountryOfOrigin = p.Origin, Video = "",
                    YouMayAlsoLike = Others(x => p.Variety != "" ? x.Variety == p.Variety : x.Classifications.Intersect(p.Classifications).Any())
                        .OrderByDescending(x => x.Popularity).Take(4).Select(Card),
                    ExploreOtherSizes = Others(x => p.SizeGroup != "" && x.SizeGroup == p.SizeGroup).Select(Tile),
                    ExploreOtherColors = Others(x => p.ColourGroup != "" && x.ColourGroup == p.ColourGroup).Select(Tile),
                    InTheSameCollection = Others(x => p.Collection != "" && x.Collection == p.Collection).Take(6).Select(Tile),
                    ProductUrl = "/products/" + p.Id
                });
            }));

            // News running today, with their related products.
            app.MapGet("/api/News", () => Locked(() =>
            {
                var today = DateTime.Today.ToString("yyyy-MM-dd");
                var news = s.Content["News"].Where(n => string.CompareOrdinal((string)n["StartDate"], today) <= 0 && string.CompareOrdinal((string)n["EndDate"], today) >= 0)
                    .OrderByDescending(n => (string)n["StartDate"]).Select(n => new
                    {
                        Catagory = (string)n["Catagory"], StartDate = (string)n["StartDate"], EndDate = (string)n["EndDate"], Heading = (string)n["Heading"],
                        Image = (string)n["Image"], AppImage = (string)n["AppImage"], VideoLink = (string)n["VideoLink"], Text = (string)n["Text"],
                        relatedproducts = n["RelatedProductIds"].Select(id => s.Product((string)id)).Where(p => p != null).Select(p => new
                        {
                            Id = p.Id, Number = p.Number, Name = p.Name, IsActive = p.Active.ToString(), Image = p.Image, Link = Link(p)
                        })
                    }).ToList();
                return Http.Json(new { pageid = "news", NumberOfNews = news.Count.ToString(), News = news });
            }));

            app.MapGet("/api/location/world", () => Locked(() => Http.Json(new
            {
                GeoLocation = s.StoreGroups.Select(g => new
                {
                    totallocation = g["Stores"].Count().ToString(), locationGroupID = (string)g["Id"], locationGroupName = (string)g["Name"],
                    locations = g["Stores"].Select(l => new
                    {
                        name = (string)l["name"], image = (string)l["image"], GeoLocationLat = ((double)l["lat"]).ToString(CultureInfo.InvariantCulture),
                        GeoLocationLng = ((double)l["lng"]).ToString(CultureInfo.InvariantCulture), address = (string)l["address"], phone = (string)l["phone"],
                        openinghour = (string)l["openinghour"], pdfs = new List<object>(), pdfnames = new List<object>()
                    })
                })
            })));

            app.MapGet("/api/country/all", () => Locked(() => Http.Json(s.Countries)));
            app.MapGet("/api/country/ByAreaId", (string areaId) => Locked(() => Http.Json(s.Countries.Where(c => c.AreaID == areaId))));

            app.MapGet("/api/version", () => Locked(() => Http.Json(s.Version)));
            app.MapGet("/api/setting", () => Locked(() => Http.Json(s.Version)));

            app.MapGet("/api/content/contact-us-enquiry-types", () => Locked(() => Http.Json(new { EnquiryType = s.Settings["EnquiryTypes"], Title = s.Settings["Titles"] })));

            // The contact form: the enquiry is kept (Store.Enquiries) when its fields are complete.
            app.MapPost("/api/Content/ContactUs", async (HttpContext c) =>
            {
                var b = await Http.Body(c.Request);
                lock (s.Lock)
                {
                    foreach (var f in new[] { "TitleName", "FirstName", "LastName", "Email", "CountryCode", "MobileNumber", "EnquiryTypeValue", "MessageBody" })
                        if (b.S(f).Empty()) return Http.Fail("Missing " + f);
                    if (!Http.IsEmail(b.S("Email"))) return Http.Fail("Invalid Email");
                    if (!s.Settings["EnquiryTypes"].Any(t => (string)t["value"] == b.S("EnquiryTypeValue"))) return Http.Fail("Unknown enquiry type");
                    var enquiry = (JObject)b.DeepClone();
                    enquiry["Received"] = DateTime.Now;
                    enquiry["Member"] = s.Authenticate(c.Request.Headers.Authorization.ToString())?.Email;
                    s.Enquiries.Add(enquiry);
                    return Http.Ok();
                }
            });
        }
    }
}
