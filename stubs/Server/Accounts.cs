// Stand-in of the backend's account actions: registration and activation codes, sign-in, password reset, profile,
// avatar, calendar backup, children, device tokens, access/credit (always unpaid here), prices, versions and the server addresses.
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public static partial class Api
    {
        /// <summary>Cycle and status fields of the profile, kept as JSON in users.Profile.</summary>
        static readonly string[] ProfileKeys = { "BirthDay", "ChildBirth", "PregnancyStartDay", "StartActionDate", "MenstrualLength",
            "MenstrualMax", "MenstrualMin", "PeriodLength", "RegularMenstrual", "WantBaby", "Status" };

        static Row FindUser(Store db, string name)
        {
            name = Latin(name);
            return name == "" ? null : db.One("SELECT * FROM users WHERE lower(UserName)=lower(?) OR Mobile=? ORDER BY lower(UserName)=lower(?) DESC", name, name, name);
        }
        static Row Reload(Store db, Row u) => db.One("SELECT * FROM users WHERE id=?", u.I("id"));

        /// <summary>The APIPersonalInfo shape; access and credit are returned as stored.</summary>
        static JObject Profile(Row u)
        {
            var p = Prof(u.S("Profile"));
            var o = new JObject
            {
                ["ID"] = u.I("id"), ["FirstName"] = u.S("FirstName"), ["LastName"] = u.S("LastName"), ["UserName"] = u.S("UserName"),
                ["About_me"] = u.S("About_me"), ["Email"] = u.S("Email"), ["Mobile"] = u.S("Mobile"), ["SerialNumber"] = u.S("SerialNumber"),
                ["AvatarLink"] = string.IsNullOrEmpty(u.S("AvatarLink")) ? null : u.S("AvatarLink"), ["Acces"] = u.S("Acces") ?? "",
                ["ModifiedDate"] = u.T("ModifiedDate"), ["InviteCount"] = u.I("InviteCount"), ["UserCredit"] = u.D("UserCredit"), ["EarnMoney"] = u.D("EarnMoney"),
            };
            foreach (var k in ProfileKeys) o[k] = p[k] ?? JValue.CreateNull();
            return o;
        }

        /// <summary>The login bundle: stored calendar (periods by start date) and the profile.</summary>
        static string Bundle(Row u)
        {
            var cal = Prof(u.S("Calendar"));
            JArray A(string k) => cal[k] as JArray ?? new JArray();
            var periods = new JArray(A("Periods").OrderBy(t => Date(t["StartDate"]) ?? DateTime.MinValue));
            return new JObject { ["Periods"] = periods, ["Menstruals"] = A("Menstruals"), ["ChildMeasurements"] = A("ChildMeasurements"), ["Info"] = Profile(u) }.ToString(Formatting.None);
        }

        static string Activation(Row u, char kind) =>
            $"{kind}#{u.S("Mobile")}#" + (string.IsNullOrEmpty(u.S("Email")) ? "" : u.S("Email") + "#") + u.S("UserName");

        // ---------------------------------------------------------------- sign-in
        public static string LoginByUsernameMobileRevise(Ctx c)
        {
            string android = c["AndroidId"].Trim(), pw = c["Password"];
            if (c["Username"].Trim() == "" || pw == "" || android == "") return "0";
            var u = FindUser(c.Db, c["Username"]);
            if (u == null) return "#1";
            if (u.S("Password") != Hash(pw)) return "#2";
            if (!u.B("Activated"))
            {
                bool pending = c.Db.One("SELECT 1 FROM codes WHERE user_id=? AND purpose='login'", u.I("id")) != null;
                IssueCode(c.Db, u, "login");
                return Activation(u, pending ? '2' : '1');
            }
            if (u.S("AndroidId") != android) { IssueCode(c.Db, u, "login"); return Activation(u, '3'); }
            return Bundle(u);
        }

        public static string ActivateLoginWithCalendar(Ctx c)
        {
            var u = FindUser(c.Db, c["Username"]);
            if (u == null || c["AndroidId"].Trim() == "") return "-2";
            if (!CheckCode(c.Db, u, "login", c["ValidationCode"])) return "-1";
            Activate(c.Db, u, c["AndroidId"].Trim(), "login");
            return Bundle(Reload(c.Db, u));
        }

        static void Activate(Store db, Row u, string android, string purpose)
        {
            db.X("UPDATE users SET Activated=1, AndroidId=?, SerialNumber=COALESCE(NULLIF(SerialNumber,''), ?) WHERE id=?", android, RandomDigits(12), u.I("id"));
            db.X("DELETE FROM codes WHERE user_id=? AND purpose=?", u.I("id"), purpose);
        }

        // ---------------------------------------------------------------- registration
        public static string RegisterFreeUserApp(Ctx c)
        {
            string user = c["Username"].Trim(), mobile = Latin(c["Mobile"]), pw = c["Password"], android = c["AndroidId"].Trim();
            if (user == "" || mobile == "" || pw == "" || android == "" || user.Length > 30 || user.Contains('#')) return "0";
            if (c["SerialNumber"].Trim() != "") return "-1"; // a licence serial: billing is not rebuilt
            var byName = c.Db.One("SELECT * FROM users WHERE lower(UserName)=lower(?)", user);
            var byMobile = c.Db.One("SELECT * FROM users WHERE Mobile=?", mobile);
            if (byName != null)
            {
                if (byName.S("Mobile") != mobile || byName.S("Password") != Hash(pw)) return "-3";
                IssueCode(c.Db, byName, "register");
                return byName.B("Activated") && byName.S("AndroidId") != android ? "1" : "2";
            }
            if (byMobile != null) return "-4";
            bool webUser = c.Db.One("SELECT 1 FROM partner_users WHERE Mobile=? OR lower(UserName)=lower(?)", mobile, user) != null;
            var now = Store.Now();
            int id = c.Db.Ins(@"INSERT INTO users(UserName, Password, FirstName, LastName, Mobile, Email, Introducer, SerialNumber, AndroidId, Activated,
                Profile, Calendar, ModifiedDate, RegisterDate) VALUES(?,?,?,?,?,?,?,?,?,0,'{}','{}',?,?)",
                user, Hash(pw), c["Firstname"].Trim(), c["Lastname"].Trim(), mobile, c["Email"].Trim(), c["Introducer"].Trim(), RandomDigits(12), android, now, now);
            IssueCode(c.Db, c.Db.One("SELECT * FROM users WHERE id=?", id), "register");
            return webUser ? "3" : "4";
        }

        public static string ValidateRegisterationCode(Ctx c)
        {
            var u = c.Db.One("SELECT * FROM users WHERE lower(UserName)=lower(?)", c["Username"].Trim());
            if (u == null || c["AndroidId"].Trim() == "") return "-2";
            if (!CheckCode(c.Db, u, "register", c["ValidationCode"])) return "-1";
            Activate(c.Db, u, c["AndroidId"].Trim(), "register");
            c.Db.X("UPDATE users SET ModifiedDate=? WHERE id=?", Store.Now(), u.I("id"));
            return Profile(Reload(c.Db, u)).ToString(Formatting.None);
        }

        // ---------------------------------------------------------------- password reset
        public static string ForgetPassword_Request(Ctx c)
        {
            string info = Latin(c["UserInfo"]);
            if (info == "") return "0";
            var u = FindUser(c.Db, info) ?? c.Db.One("SELECT * FROM users WHERE lower(Email)=lower(?)", info);
            if (u == null) return "0";
            IssueCode(c.Db, u, "reset");
            return u.S("UserName");
        }
        public static string ForgetPassword_Verification(Ctx c)
        {
            var u = FindUser(c.Db, c["Username"]);
            return u == null ? "-1" : CheckCode(c.Db, u, "reset", c["VerifyCode"]) ? "1" : "0";
        }
        public static string ForgetPassword_ChangePassword(Ctx c)
        {
            var u = FindUser(c.Db, c["Username"]);
            if (u == null) return "-1";
            if (!CheckCode(c.Db, u, "reset", c["VerifyCode"]) || c["Password"].Length < 5) return "0";
            c.Db.X("UPDATE users SET Password=? WHERE id=?", Hash(c["Password"]), u.I("id"));
            c.Db.X("DELETE FROM codes WHERE user_id=? AND purpose='reset'", u.I("id"));
            return "1";
        }

        // ---------------------------------------------------------------- profile
        public static string GetPersonalInfo(Ctx c)
        {
            if (c.Me == null) return "-1";
            var posted = Store.ParseDate(c["ModifiedDate"]);
            return posted != null && c.Me.T("ModifiedDate") <= posted ? "0" : Profile(c.Me).ToString(Formatting.None);
        }

        public static string SetPersonalInfo(Ctx c)
        {
            if (c.Me == null) return "-1";
            JObject p;
            try { p = JObject.Parse(c["PersonalInfoString"]); } catch (JsonException) { return "-1"; }
            if (p.Value<int?>("ID") != c.MeId) return "-2";
            var prof = Prof(c.Me.S("Profile"));
            foreach (var k in ProfileKeys) prof[k] = p[k] ?? JValue.CreateNull();
            var now = Store.Now();
            c.Db.X("UPDATE users SET FirstName=?, LastName=?, Email=?, About_me=?, Profile=?, ModifiedDate=? WHERE id=?",
                p.Value<string>("FirstName"), p.Value<string>("LastName"), p.Value<string>("Email"), p.Value<string>("About_me"),
                prof.ToString(Formatting.None), now, c.MeId);
            return J(now);
        }

        public static string UploadAvatar(Ctx c)
        {
            if (c.Me == null) return "-1";
            string rel = $"uploads/avatars/{c.MeId}-{DateTime.Now.Ticks}.jpg";
            if (!c.Db.SaveBase64(rel, c["AvatarBase64String"])) return "-1";
            c.Db.X("UPDATE users SET AvatarLink=?, ModifiedDate=? WHERE id=?", "/" + rel, Store.Now(), c.MeId);
            return "/" + rel;
        }

        public static string EditAboutMe(Ctx c)
        {
            if (c.Me == null) return "-1";
            c.Db.X("UPDATE users SET About_me=?, ModifiedDate=? WHERE id=?", c["AboutME"].Trim(), Store.Now(), c.MeId);
            return "1";
        }

        public static string GetProfileVisit(Ctx c)
        {
            var u = c.Db.One("SELECT * FROM users WHERE id=? AND Activated=1", c.Int("UserId"));
            if (c.Me == null || u == null) return "0";
            return J(new { id = u.I("id"), Avatar = u.S("AvatarLink") ?? "", Username = u.S("UserName"), About_me = u.S("About_me") ?? "",
                Firstname = u.S("FirstName") ?? "", Lastname = u.S("LastName") ?? "", Prefix = u.S("Prefix") ?? "", RegisterDate = u.T("RegisterDate") });
        }

        /// <summary>How many accounts named this user as their introducer.</summary>
        public static string GetFriendInvited(Ctx c) =>
            c.Me == null ? "-1" : c.Db.N("SELECT COUNT(*) FROM users WHERE lower(Introducer)=lower(?) AND Activated=1", c.Me.S("UserName")).ToString();

        public static string BackupUserLocalData(Ctx c)
        {
            if (c.Me == null) return "-1";
            JObject d;
            try { d = JObject.Parse(c["Data"]); } catch (JsonException) { return "-1"; }
            foreach (var k in new[] { "Menstruals", "Periods", "ChildMeasurements" })
                if (!(d[k] is JArray)) d[k] = new JArray();
            c.Db.X("UPDATE users SET Calendar=? WHERE id=?", d.ToString(Formatting.None), c.MeId);
            return "1";
        }

        public static string SaveDeviceToken(Ctx c)
        {
            if (c.Me == null || c["DeviceToken"].Trim() == "") return "-1";
            c.Db.X("INSERT OR REPLACE INTO tokens VALUES(?,?,?,?,?)", c.MeId, c["CompInfo"], c["DeviceToken"].Trim(), c["BundleId"], Store.Now());
            return "1";
        }

        // ---------------------------------------------------------------- children
        static JObject ChildJson(Row r) => new JObject
        {
            ["id"] = r.I("id"), ["Name"] = r.S("Name"), ["Birthdate"] = r.T("Birthdate"), ["Gender"] = r.B("Gender"),
            ["Active"] = r.B("Active"), ["UserId"] = r.I("user_id"), ["Image"] = r.S("Image") ?? "",
        };
        static string Children(Ctx c) => c.Me == null ? "[]" : J(c.Db.Q("SELECT * FROM children WHERE user_id=? ORDER BY id", c.MeId).Select(ChildJson));
        public static string GetChildren(Ctx c) => Children(c);
        public static string GetChildrenSelection(Ctx c) => Children(c);
        public static string GetChildrenChildBirth(Ctx c) =>
            J(c.Db.Q("SELECT * FROM children ORDER BY Birthdate DESC, id DESC LIMIT ? OFFSET ?", Take(c, 12), Skip(c)).Select(ChildJson));

        public static string InsertChildRevised(Ctx c) => SaveChild(c, 0);
        public static string EditChildRevised(Ctx c) => SaveChild(c, c.Int("id"));

        static string SaveChild(Ctx c, int id)
        {
            string name = c["name"].Trim();
            var birth = Store.ParseDate(c["birthday"]);
            if (c.Me == null || name == "" || birth == null) return "-1";
            if (id != 0 && c.Db.One("SELECT 1 FROM children WHERE id=? AND user_id=?", id, c.MeId) == null) return "-1";
            if (c.Db.One("SELECT 1 FROM children WHERE user_id=? AND Name=? AND id<>?", c.MeId, name, id) != null) return "0";
            bool active = c["active"].Equals("True", StringComparison.OrdinalIgnoreCase), boy = c["gender"].Equals("True", StringComparison.OrdinalIgnoreCase);
            if (id == 0) id = c.Db.Ins("INSERT INTO children(user_id, Name, Birthdate, Gender, Active, Image) VALUES(?,?,?,?,?,'')", c.MeId, name, birth, boy, active);
            else c.Db.X("UPDATE children SET Name=?, Birthdate=?, Gender=?, Active=? WHERE id=?", name, birth, boy, active, id);
            if (active) c.Db.X("UPDATE children SET Active=0 WHERE user_id=? AND id<>?", c.MeId, id);
            string rel = $"uploads/children/{id}-{DateTime.Now.Ticks}.jpg";
            if (c.Db.SaveBase64(rel, c["image"])) c.Db.X("UPDATE children SET Image=? WHERE id=?", "/" + rel, id);
            string image = c.Db.One("SELECT Image FROM children WHERE id=?", id).S("Image");
            return string.IsNullOrEmpty(image) ? id.ToString() : id + "|" + image.TrimStart('/');
        }

        public static string DeletChild(Ctx c)
        {
            var ch = c.Me == null ? null : c.Db.One("SELECT * FROM children WHERE id=? AND user_id=?", c.Int("id"), c.MeId);
            if (ch == null) return "0";
            c.Db.X("DELETE FROM children WHERE id=?", ch.I("id"));
            if (ch.B("Active"))
                c.Db.X("UPDATE children SET Active=1 WHERE id=(SELECT MIN(id) FROM children WHERE user_id=?)", c.MeId);
            return "1";
        }

        public static string GetChildMonths(Ctx c) => J(c.Db.Q("SELECT id, Description FROM child_months ORDER BY id").Select(r => new { id = r.I("id"), Description = r.S("Description") }));

        /// <summary>Growth reference rows (WHOChildGrowth shape) by type.</summary>
        public static string GetWHoChildGrowth(Ctx c)
        {
            var o = new JObject();
            foreach (var g in c.Db.Q("SELECT * FROM who_growth ORDER BY Type, Gender, Month").GroupBy(r => r.S("Type")))
                o[g.Key] = JArray.FromObject(g.Select(r => new { id = r.I("id"), Month = r.I("Month"), MidValue = r.D("MidValue"), SDValue = r.D("SDValue"), Type = g.Key, Gender = r.B("Gender") }));
            return o.ToString(Formatting.None);
        }

        // ---------------------------------------------------------------- access, prices, versions
        /// <summary>"credit$access" as stored (access in the format the app's DetectAccess reads: "Banoo:2030-03-01,ZenvariaChat"); nothing here raises either.</summary>
        public static string GetUserAccesAndCredit(Ctx c) =>
            c.Me == null ? "-1" : Math.Round(c.Me.D("UserCredit")).ToString(CultureInfo.InvariantCulture) + "$" + (c.Me.S("Acces") ?? "");

        /// <summary>Licence serials belong to billing, which is not rebuilt: always refused.</summary>
        public static string AddSerialAccessToUser(Ctx c) => "0";

        public static string GetPrices3(Ctx c) => string.Join("|", c.Db.Q("SELECT toman FROM prices ORDER BY idx LIMIT 6").Select(r => r.I("toman")));

        public static string UpdateExist(Ctx c)
        {
            var v = c.Db.One("SELECT * FROM versions ORDER BY VersionCode DESC LIMIT 1");
            if (v == null || c.Int("VersionCode") >= v.I("VersionCode")) return "Updated";
            string Abs(string p) => p != null && p.StartsWith("/") ? c.Cdn + p : p;
            return J(new { VersionCode = v.I("VersionCode"), VersionName = v.S("VersionName"), VersionUpdateNecessary = v.I("VersionUpdateNecessary"),
                ZenvariaPath = Abs(v.S("ZenvariaPath")), GooglePlayPath = Abs(v.S("GooglePlayPath")), Description = v.I("VersionCode").ToString() });
        }

        /// <summary>The API and media addresses the app is to use: the settings rows api and cdn, where set, else this server's own.</summary>
        public static string GetServerConfig(Ctx c)
        {
            string Set(string k) => c.Db.One("SELECT v FROM settings WHERE k=?", k)?.S("v") is { Length: > 0 } v ? v : null;
            return J(new { api = Set("api") ?? c.Cdn + "/api", cdn = Set("cdn") ?? c.Cdn });
        }
    }
}
