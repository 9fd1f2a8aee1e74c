// Stand-in of the app's backend web service, its media CDN and the partner WordPress sites: one ASP.NET Core
// server on Kestrel, bound to 127.0.0.1, storing in SQLite (see Store.cs).
//
// Paths (host http://127.0.0.1:PORT):
//   POST /api                     every form action of the app: field Action (SaveDeviceToken sends "action"; keys are
//                                 case-insensitive) plus api_key=YOUR_API_KEY. Replies: plain text/JSON, HTTP 200.
//   GET  /api                     "ok" (reachability probe)
//   GET  /uploads/…, /stickers/…, /voices/…, /images/…   CDN files from DATA/files (seeded + uploaded)
//   GET  /img/?w=&h=&path=P       the picture /uploads/P at its original size (no resizing; the app scales it itself)
//   GET  /postplain/{id}/nomargin/, /post/{id}/{permlink}, /page/{permlink}/   article pages
//   GET  /mediaelement/…, /landingpage/{name}   player script and plain pages
//   GET  /License/index/?Username=&Acces=       purchase page: billing is not rebuilt, nothing is granted
//   POST [/{site}]/wp-json/restapi/v1/{register|autologin|productlist}   partner sites (site = any path prefix, may be empty)
//   GET  [/{site}]/?autologin_code=…, [/{site}]/shop/…   partner site page
// App settings: ZENVARIA_API = http://127.0.0.1:PORT/api, ZENVARIA_CDN = http://127.0.0.1:PORT,
//   partner site addresses = http://127.0.0.1:PORT/{site} (e.g. /nutrition, /fitness, /shop).
// Activation codes (the SMS gateway) are printed as "SMS to MOBILE: code CODE (…)".
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public static class ZenvariaServer
    {
        /// <summary>Raised with every line the server logs (activation codes among them), besides the console.</summary>
        public static event Action<string> Log;
        internal static void Write(string line) { Console.WriteLine(line); Log?.Invoke(line); }
        /// <summary>The api_key the app sends.</summary>
        public const string ApiKey = "YOUR_API_KEY";

        /// <summary>Starts the server on url (e.g. http://127.0.0.1:0 for a free port) with its data in dataDir;
        /// returns the started app (StopAsync ends it and closes the database).</summary>
        public static WebApplication Start(string url, string dataDir)
        {
            var b = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            b.Logging.ClearProviders();
            b.WebHost.UseUrls(url);
            b.WebHost.ConfigureKestrel(k => k.Limits.MaxRequestBodySize = 256L << 20);
            b.Services.Configure<FormOptions>(o => { o.ValueLengthLimit = int.MaxValue; o.MultipartBodyLengthLimit = long.MaxValue; o.ValueCountLimit = 10000; });
            var app = b.Build();
            var store = new Store(dataDir);
            app.Lifetime.ApplicationStopped.Register(() => { lock (store.Lock) store.Dispose(); });
            Map(app, store);
            app.StartAsync().GetAwaiter().GetResult();
            Write($"Server listening on {Address(app)}, data in {store.Dir}");
            return app;
        }

        /// <summary>The address the started app listens on (the real port when started on port 0).</summary>
        public static string Address(WebApplication app) =>
            app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()?.Addresses.FirstOrDefault()?.Replace("[::1]", "127.0.0.1");

        public static void Main(string[] args)
        {
            string url = "http://127.0.0.1:5080", data = Environment.GetEnvironmentVariable("ZENVARIA_SERVER_DATA");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].StartsWith("--urls=")) url = args[i].Substring(7);
                else if (args[i] == "--urls" && i + 1 < args.Length) url = args[++i];
                else if (args[i].StartsWith("--data=")) data = args[i].Substring(7);
                else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            }
            var app = Start(url.Split(';')[0], string.IsNullOrEmpty(data) ? "server-data" : data);
            app.WaitForShutdown();
        }

        static IResult Text(string s, string type = "text/plain") => Results.Text(s, type + "; charset=utf-8", new UTF8Encoding(false));
        static string Origin(HttpRequest r) => r.Scheme + "://" + r.Host.Value;
        static string Html(string title, string body) =>
            $"<!DOCTYPE html><html dir=\"rtl\"><head><meta charset=\"utf-8\"><meta name=\"viewport\" content=\"width=device-width\"><title>{WebUtility.HtmlEncode(title)}</title></head><body><h1>{WebUtility.HtmlEncode(title)}</h1>{body}</body></html>";

        static void Map(WebApplication app, Store db)
        {
            // ---- the form endpoint
            RequestDelegate api = async h =>
            {
                if (!HttpMethods.IsPost(h.Request.Method)) { await h.Response.WriteAsync("ok"); return; }
                var form = h.Request.HasFormContentType ? await h.Request.ReadFormAsync() : FormCollection.Empty;
                if (form["api_key"].ToString() != ApiKey) { h.Response.StatusCode = 403; await h.Response.WriteAsync("invalid api key"); return; }
                string action = form["Action"].ToString(), reply;
                try
                {
                    var c = new Ctx { Db = db, F = form, Cdn = Origin(h.Request) };
                    lock (db.Lock) reply = Api.Run(action, c);
                }
                catch (Exception ex) { Write($"Action {action} failed: {ex.Message}"); h.Response.StatusCode = 500; await h.Response.WriteAsync("error"); return; }
                if (reply == null) { h.Response.StatusCode = 404; await h.Response.WriteAsync("unknown action"); return; }
                h.Response.ContentType = (reply.StartsWith("{") || reply.StartsWith("[") ? "application/json" : "text/plain") + "; charset=utf-8";
                await h.Response.WriteAsync(reply);
            };
            app.Map("/api", api);
            app.Map("/api/{**rest}", api);

            // ---- partner WordPress sites: the site is the path before /wp-json (empty for the plain path)
            app.MapPost("/{**path}", async h =>
            {
                string path = h.Request.Path.Value ?? "", key = "/wp-json/restapi/v1/";
                int at = path.IndexOf(key, StringComparison.OrdinalIgnoreCase);
                if (at < 0) { h.Response.StatusCode = 404; return; }
                string site = path.Substring(0, at).Trim('/').ToLowerInvariant(), op = path.Substring(at + key.Length).Trim('/').ToLowerInvariant();
                JObject body;
                try { body = JObject.Parse(await new StreamReader(h.Request.Body, Encoding.UTF8).ReadToEndAsync()); }
                catch (JsonException) { h.Response.StatusCode = 400; return; }
                string auth = h.Request.Headers.Authorization.ToString(), reply;
                lock (db.Lock) reply = Partner.Handle(db, site, op, body, auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase));
                if (reply == null) { h.Response.StatusCode = 404; return; }
                h.Response.ContentType = "application/json; charset=utf-8";
                await h.Response.WriteAsync(reply);
            });

            // ---- CDN: pictures, pages
            app.MapGet("/img/{**rest}", (HttpRequest r) => Serve(db, "uploads/" + r.Query["path"].ToString().TrimStart('/')) ?? Results.NotFound());
            app.MapGet("/postplain/{id:int}/{**rest}", (int id) => PostPage(db, id, null));
            app.MapGet("/post/{id:int}/{**rest}", (int id) => PostPage(db, id, null));
            app.MapGet("/page/{permlink}/{**rest}", (string permlink) => PostPage(db, 0, permlink));
            app.MapGet("/mediaelement/{**rest}", () => Text("/* media player: the page uses the browser's own <video> element */", "application/javascript"));
            app.MapGet("/landingpage/{name}", (string name) => Text(Html("سطح دسترسی", "<p>معرفی سطح های دسترسی برنامه. خرید از راه این سرور ممکن نیست.</p>"), "text/html"));
            app.MapGet("/License/index/{**rest}", (HttpRequest r) =>
            {
                string user = r.Query["Username"], level = r.Query["Acces"];
                Row price; lock (db.Lock) price = db.One("SELECT toman FROM prices WHERE name=?", level ?? "");
                return Text(Html("پرداخت", $"<p>Purchase of level <b>{WebUtility.HtmlEncode(level)}</b>" +
                    (price != null ? $" ({price.I("toman")} toman)" : "") + $" for <b>{WebUtility.HtmlEncode(user)}</b>.</p>" +
                    "<p>Online payment is not available on this server: nothing is bought and the account is unchanged.</p>"), "text/html");
            });

            // ---- everything else: a stored file, else a partner site page
            app.MapGet("/{**path}", (HttpRequest r) =>
            {
                string path = r.Path.Value ?? "/";
                var file = Serve(db, path);
                if (file != null) return file;
                string code = r.Query["autologin_code"];
                if (code == null && !path.EndsWith("/") && !r.Query.ContainsKey("p")) return Results.NotFound();
                Row who = null;
                if (!string.IsNullOrEmpty(code))
                    lock (db.Lock) who = db.One("SELECT u.* FROM partner_codes c JOIN partner_users u ON u.id=c.partner_id WHERE c.code=?", code);
                string site = path.Trim('/');
                if (who != null && who.S("site") != "" && !(site + "/").StartsWith(who.S("site") + "/")) who = null; // a code of another site
                return Text(Html("Partner site " + site, who != null
                    ? $"<p>Signed in as {WebUtility.HtmlEncode(who.S("Firstname") + " " + who.S("Lastname"))} ({WebUtility.HtmlEncode(who.S("UserName"))}).</p>"
                    : code != null ? "<p>The sign-in code is not valid.</p>" : "<p>Welcome, guest.</p>"), "text/html");
            });
        }

        static IResult Serve(Store db, string rel)
        {
            var p = db.FilePath(WebUtility.UrlDecode(rel ?? ""));
            if (p == null || !File.Exists(p)) return null;
            string type = Path.GetExtension(p).ToLowerInvariant() switch
            {
                ".png" => "image/png", ".jpg" or ".jpeg" => "image/jpeg", ".svg" => "image/svg+xml", ".m4a" => "audio/mp4",
                ".mp3" => "audio/mpeg", ".mp4" => "video/mp4", ".js" => "application/javascript", ".html" => "text/html", _ => "application/octet-stream"
            };
            return Results.File(p, type);
        }

        static IResult PostPage(Store db, int id, string permlink)
        {
            Row p;
            lock (db.Lock) p = permlink == null ? db.One("SELECT * FROM posts WHERE Id=?", id) : db.One("SELECT * FROM posts WHERE Permlink=?", permlink);
            if (p == null) return Results.NotFound();
            string body = System.Text.RegularExpressions.Regex.Replace(p.S("Body") ?? "", @"\[video id=([0-9]+)\]", m =>
            {
                lock (db.Lock) return Api.Player(db, int.Parse(m.Groups[1].Value));
            });
            string pic = string.IsNullOrEmpty(p.S("Picture")) ? "" : $"<img src=\"{WebUtility.HtmlEncode(p.S("Picture"))}\" style=\"max-width:100%\"/>";
            return Text(Html(p.S("Title"), pic + body), "text/html");
        }
    }
}
