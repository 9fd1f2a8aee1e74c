// Stand-in of the backend's form API: the dispatcher and shared helpers. Each action of the app is a public static
// method of the partial class Api named exactly like the action (Accounts.cs, Questions.cs, Content.cs), taking the
// request (Ctx) and returning the reply text, computed from what is stored.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>One form request: its fields, the store and the CDN origin.</summary>
    public sealed class Ctx
    {
        public Store Db;
        public IFormCollection F;
        public string Cdn;
        public string this[string k] => F.TryGetValue(k, out var v) ? v.ToString() : "";
        public bool Has(string k) => F.ContainsKey(k);
        public int Int(string k, int d = 0) => int.TryParse(this[k].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : d;
        Row me; bool looked;
        /// <summary>The caller's account, found by the SerialNumber the server gave it (activated accounts only).</summary>
        public Row Me
        {
            get
            {
                if (!looked) { looked = true; var s = this["SerialNumber"].Trim(); me = s == "" ? null : Db.One("SELECT * FROM users WHERE SerialNumber=? AND Activated=1", s); }
                return me;
            }
        }
        public int MeId => Me?.I("id") ?? 0;
        public bool Staff => Api.IsStaff(Me);
    }

    public static partial class Api
    {
        static readonly Dictionary<string, Func<Ctx, string>> actions = typeof(Api).GetMethods(BindingFlags.Public | BindingFlags.Static)
            .Where(m => m.ReturnType == typeof(string) && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(Ctx))
            .ToDictionary(m => m.Name, m => (Func<Ctx, string>)m.CreateDelegate(typeof(Func<Ctx, string>)), StringComparer.OrdinalIgnoreCase);

        /// <summary>The reply to an action, or null for an unknown action.</summary>
        public static string Run(string action, Ctx c) => actions.TryGetValue(action ?? "", out var f) ? f(c) : null;

        public static string J(object o) => JsonConvert.SerializeObject(o);
        static string Fail => "-1";
        static int Take(Ctx c, int d = 10) => Math.Clamp(c.Int("take", d), 1, 100);
        static int Skip(Ctx c) => Math.Max(0, c.Int("skip"));

        public static bool IsStaff(Row u) => u != null && (u.I("Type") is >= 2 and <= 4 || new[] { "support", "admin1", "admin3" }.Contains(u.S("UserName")?.ToLowerInvariant()));
        public static string Hash(string pw) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("zv:" + pw)));
        public static string RandomDigits(int n)
        {
            var sb = new StringBuilder();
            sb.Append(RandomNumberGenerator.GetInt32(1, 10));
            while (sb.Length < n) sb.Append(RandomNumberGenerator.GetInt32(0, 10));
            return sb.ToString();
        }
        /// <summary>Persian and Arabic digits made Latin, spaces trimmed.</summary>
        public static string Latin(string s)
        {
            var sb = new StringBuilder();
            foreach (char ch in (s ?? "").Trim())
                sb.Append(ch >= '۰' && ch <= '۹' ? (char)('0' + ch - '۰') : ch >= '٠' && ch <= '٩' ? (char)('0' + ch - '٠') : ch);
            return sb.ToString();
        }
        static string Br(string s) => (s ?? "").Replace("\r\n", "<br/>").Replace("\n", "<br/>");
        static string Slug(string t)
        {
            var sb = new StringBuilder();
            foreach (char ch in (t ?? "").Trim().ToLowerInvariant())
                if (char.IsLetterOrDigit(ch)) sb.Append(ch); else if (sb.Length > 0 && sb[^1] != '-') sb.Append('-');
            return sb.ToString().Trim('-');
        }
        static string In(IEnumerable<object> xs) => string.Join(",", xs.Select(_ => "?"));

        /// <summary>The user as the app's User shape.</summary>
        static JObject UserJson(Row u) => new JObject
        {
            ["id"] = u.I("id"), ["Firstname"] = u.S("FirstName") ?? "", ["Lastname"] = u.S("LastName") ?? "",
            ["Username"] = u.S("UserName") ?? "", ["Avatar"] = u.S("AvatarLink") ?? "", ["StatusWeek"] = StatusWeek(u.S("Profile")),
        };

        /// <summary>"N بارداری" (week N of pregnancy) for a pregnant user, "مادر" (mother) in parenting status, else "".</summary>
        static string StatusWeek(string profile)
        {
            var p = Prof(profile);
            int status = p.Value<int?>("Status") ?? -1;
            var start = Date(p["PregnancyStartDay"]);
            if (status == 1 && start != null)
            {
                int w = (int)((Store.Now() - start.Value).TotalDays / 7) + 1;
                if (w >= 1 && w <= 42) return w + " بارداری";
            }
            return status == 2 ? "مادر" : "";
        }
        static DateTime? Date(JToken t) => t == null ? null : t.Type == JTokenType.Date ? (DateTime)t : Store.ParseDate(t.ToString());
        static JObject Prof(string s)
        {
            try { return string.IsNullOrEmpty(s) ? new JObject() : JObject.Parse(s); } catch (JsonException) { return new JObject(); }
        }

        /// <summary>Player markup that replaces [video id=N] in a post body.</summary>
        public static string Player(Store db, int id)
        {
            var m = db.One("SELECT path FROM media WHERE id=?", id);
            return m == null ? "" : $"<video controls preload='none' style='width:100%' src='/uploads/{m.S("path")}'></video>";
        }

        /// <summary>Issues a 6-digit code for the user and purpose and "sends" it: the SMS gateway is the log.</summary>
        static string IssueCode(Store db, Row u, string purpose)
        {
            string code = RandomDigits(6);
            db.X("INSERT OR REPLACE INTO codes(user_id, purpose, code, created) VALUES(?,?,?,?)", u.I("id"), purpose, code, Store.Now());
            ZenvariaServer.Write($"SMS to {u.S("Mobile")}: code {code} (user {u.S("UserName")}, {purpose})");
            return code;
        }
        /// <summary>True when code is the pending code of that purpose (codes live 30 minutes).</summary>
        static bool CheckCode(Store db, Row u, string purpose, string code)
        {
            var r = db.One("SELECT code, created FROM codes WHERE user_id=? AND purpose=?", u.I("id"), purpose);
            return r != null && Latin(code) == r.S("code") && r.T("created") > Store.Now().AddMinutes(-30);
        }
    }
}
