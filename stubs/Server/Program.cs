// Stand-in for the shop's server (web API and portal): the start, the request plumbing every endpoint shares, and
// the portal pages. Tests start it in-process with ShopServer.Start(url); `dotnet run -- --urls URL` runs it alone.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public static class ShopServer
    {
        /// <summary>The store of the server started last (tests read enquiries, mails and orders here).</summary>
        public static Store Store { get; private set; }

        public static string DefaultDataDir => Path.Combine(Path.GetDirectoryName(typeof(ShopServer).Assembly.Location), "data");

        /// <summary>Starts the server on url (e.g. "http://127.0.0.1:5080") with a fresh store; dispose to stop it.</summary>
        public static WebApplication Start(string url, string dataDir = null)
        {
            var app = Build(new[] { "--urls", url }, dataDir);
            app.Start();
            return app;
        }

        public static async Task<WebApplication> StartAsync(string url, string dataDir = null)
        {
            var app = Build(new[] { "--urls", url }, dataDir);
            await app.StartAsync();
            return app;
        }

        public static void Main(string[] args) => Build(args, null).Run();

        public static WebApplication Build(string[] args, string dataDir)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var store = new Store(dataDir ?? DefaultDataDir);
            builder.Services.AddSingleton(store);
            var app = builder.Build();
            Store = store;
            app.Use(Normalize);
            app.UseRouting();
            CatalogApi.Map(app, store);
            MemberApi.Map(app, store);
            CartApi.Map(app, store);
            Billing.Map(app, store);
            MapPortal(app, store);
            return app;
        }

        /// <summary>Folds doubled slashes ("//api/...", which the app sends). A product-list query whose collection was
        /// cut from its link ("/signature-collection&amp;SortBy=...", from the view-all collection page) is read as
        /// api/jsonproducts?collection=...</summary>
        static Task Normalize(HttpContext c, Func<Task> next)
        {
            var path = Regex.Replace(c.Request.Path.Value ?? "/", "/{2,}", "/");
            var amp = path.IndexOf('&');
            if (amp > 1 && !c.Request.QueryString.HasValue && path.IndexOf('/', 1) < 0)
            {
                c.Request.QueryString = new QueryString("?collection=" + Uri.EscapeDataString(path.Substring(1, amp - 1)) + path.Substring(amp).Replace(" ", "%20"));
                path = "/api/jsonproducts";
            }
            c.Request.Path = path;
            return next();
        }

        /// <summary>The portal's pages: the short information pages in data/portal and a page per product.</summary>
        static void MapPortal(WebApplication app, Store s)
        {
            app.MapGet("/products/{id}", (string id) =>
            {
                lock (s.Lock)
                {
                    var p = s.Product(id);
                    if (p == null || !p.Active) return Results.NotFound();
                    var html = $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{p.Name}</title></head><body><h1>{p.Name}</h1>" +
                               $"<p>{s.Money(p.ListPrice)}</p>{p.Description}</body></html>";
                    return Results.Content(html, "text/html", Encoding.UTF8);
                }
            });
            var root = Path.GetFullPath(Path.Combine(s.DataDir, "portal"));
            app.MapFallback((HttpContext c) =>
            {
                var rel = c.Request.Path.Value.Trim('/');
                var file = Path.GetFullPath(Path.Combine(root, rel + ".html"));
                if (HttpMethods.IsGet(c.Request.Method) && rel != "" && file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file))
                    return Results.Content(File.ReadAllText(file), "text/html", Encoding.UTF8);
                return Results.NotFound();
            });
        }
    }

    /// <summary>What the endpoints share: reading a form or JSON body, writing replies with Newtonsoft (property
    /// names as the app's models spell them), the member behind the Authorization header.</summary>
    public static class Http
    {
        public static IResult Json(object o, int status = 200) =>
            Results.Content(JsonConvert.SerializeObject(o), "application/json", Encoding.UTF8, status);

        /// <summary>{ResponseStatus:{Message:"SUCCESS", Code}} (HTTP 200).</summary>
        public static IResult Ok() => Json(new { ResponseStatus = new { Message = "SUCCESS", Code = "200" } });
        /// <summary>A refusal the app reads from the body (HTTP 200): the reason in ResponseStatus.Message, and an "error"
        /// member, as the app takes a reply that contains "error" for a failure.</summary>
        public static IResult Fail(string message, string code = "400") => Json(new { error = message, ResponseStatus = new { Message = message, Code = code } });
        public static IResult Denied() => Json(new { Message = "Authorization has been denied for this request." }, 401);

        /// <summary>The request's form fields or JSON object (empty when there is neither).</summary>
        public static async Task<JObject> Body(HttpRequest r)
        {
            if (r.HasFormContentType)
            {
                var form = await r.ReadFormAsync();
                var o = new JObject();
                foreach (var kv in form) o[kv.Key] = kv.Value.ToString();
                return o;
            }
            using var reader = new StreamReader(r.Body);
            var text = await reader.ReadToEndAsync();
            try { return JToken.Parse(text) as JObject ?? new JObject(); } catch (JsonException) { return new JObject(); }
        }

        /// <summary>A field of the body by name, any letter case; null when missing or null.</summary>
        public static string S(this JObject o, string key)
        {
            var t = o?.GetValue(key, StringComparison.OrdinalIgnoreCase);
            return t == null || t.Type == JTokenType.Null ? null : t.Type == JTokenType.Object || t.Type == JTokenType.Array ? t.ToString() : (string)t;
        }
        public static JObject O(this JObject o, string key) => o?.GetValue(key, StringComparison.OrdinalIgnoreCase) as JObject;
        public static JArray A(this JObject o, string key) => o?.GetValue(key, StringComparison.OrdinalIgnoreCase) as JArray;
        public static bool Empty(this string s) => string.IsNullOrWhiteSpace(s);

        /// <summary>Runs f for the signed-in member under the store's lock; a guest ("hello", "error", an unknown or
        /// expired token) gets 401.</summary>
        public static IResult AsMember(HttpContext c, Store s, Func<Member, IResult> f)
        {
            lock (s.Lock)
            {
                var m = s.Authenticate(c.Request.Headers.Authorization.ToString());
                return m == null ? Denied() : f(m);
            }
        }

        public static bool IsEmail(string s) => s != null && Regex.IsMatch(s.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public static string Plain(string html) => Regex.Replace(html ?? "", "<[^>]+>", " ").Replace("  ", " ").Trim();
    }
}
