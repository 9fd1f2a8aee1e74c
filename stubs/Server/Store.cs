// Stand-in of the backend's database and media storage: one SQLite file (zenvaria.db) and a files/ folder
// (the CDN root) in the server's data folder. Every SQL value goes through a parameter: SQL text uses `?`,
// which Store turns into @p0, @p1, … and binds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.Data.Sqlite;

namespace Server
{
    /// <summary>A result row; column names are case-insensitive.</summary>
    public sealed class Row : Dictionary<string, object>
    {
        public Row() : base(StringComparer.OrdinalIgnoreCase) { }
        public object V(string k) => TryGetValue(k, out var v) ? v : null;
        public string S(string k) => V(k)?.ToString();
        public int I(string k) => V(k) == null ? 0 : Convert.ToInt32(V(k), CultureInfo.InvariantCulture);
        public double D(string k) => V(k) == null ? 0 : Convert.ToDouble(V(k), CultureInfo.InvariantCulture);
        public bool B(string k) => I(k) != 0;
        public int? NI(string k) => V(k) == null ? null : I(k);
        public DateTime T(string k) => Store.ParseDate(S(k)) ?? new DateTime(2000, 1, 1);
    }

    public sealed class Store : IDisposable
    {
        public const int DeleteMarker = 198508, LikeMarker = 227159;
        public readonly string Dir, Files;
        public readonly object Lock = new object();
        readonly SqliteConnection cn;

        public Store(string dir)
        {
            Dir = Path.GetFullPath(dir);
            Files = Path.Combine(Dir, "files");
            Directory.CreateDirectory(Files);
            cn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Path.Combine(Dir, "zenvaria.db"), Pooling = false, DefaultTimeout = 30 }.ToString());
            cn.Open();
            X("PRAGMA journal_mode=WAL");
            foreach (var sql in Schema.Split(';'))
                if (sql.Trim().Length > 0) X("CREATE TABLE IF NOT EXISTS " + sql.Trim());
            if (One("SELECT v FROM meta WHERE k=?", "seeded") == null)
            {
                Seed.Run(this);
                X("INSERT INTO meta(k,v) VALUES(?,?)", "seeded", Fmt(Now()));
            }
        }

        const string Schema = @"
meta(k TEXT PRIMARY KEY, v TEXT);
users(id INTEGER PRIMARY KEY, UserName TEXT NOT NULL, Password TEXT, FirstName TEXT, LastName TEXT, Mobile TEXT, Email TEXT,
  Introducer TEXT, SerialNumber TEXT, AndroidId TEXT, Activated INTEGER DEFAULT 0, About_me TEXT, AvatarLink TEXT,
  Acces TEXT DEFAULT '', UserCredit REAL DEFAULT 0, EarnMoney REAL DEFAULT 0, InviteCount INTEGER DEFAULT 0,
  Type INTEGER DEFAULT 0, Prefix TEXT DEFAULT '', Profile TEXT, Calendar TEXT, ModifiedDate TEXT, RegisterDate TEXT, LastSeen TEXT);
codes(user_id INTEGER, purpose TEXT, code TEXT, created TEXT, PRIMARY KEY(user_id, purpose));
tokens(user_id INTEGER, device TEXT, token TEXT, bundle TEXT, updated TEXT, PRIMARY KEY(user_id, device));
children(id INTEGER PRIMARY KEY, user_id INTEGER, Name TEXT, Birthdate TEXT, Gender INTEGER, Active INTEGER, Image TEXT);
child_months(id INTEGER PRIMARY KEY, Description TEXT);
who_growth(id INTEGER PRIMARY KEY, Month INTEGER, MidValue REAL, SDValue REAL, Type TEXT, Gender INTEGER);
questions(id INTEGER PRIMARY KEY, user_id INTEGER, Title TEXT, Body TEXT, Type TEXT, Category TEXT, Tags TEXT, Status TEXT,
  Permlink TEXT, Device TEXT, CreatedDate TEXT, ModifiedDate TEXT, Visit_Count INTEGER DEFAULT 0, BlockUsers INTEGER DEFAULT 0,
  RemoveMine INTEGER DEFAULT 0, AllowUnlimited INTEGER DEFAULT 0);
follows(user_id INTEGER, question_id INTEGER, sound INTEGER DEFAULT 1, PRIMARY KEY(user_id, question_id));
answers(id INTEGER PRIMARY KEY AUTOINCREMENT, question_id INTEGER, user_id INTEGER, Body TEXT, CreatedDate TEXT, ParentId INTEGER,
  Status TEXT, LikeCount INTEGER DEFAULT 0, Device TEXT);
answer_likes(answer_id INTEGER, user_id INTEGER, PRIMARY KEY(answer_id, user_id));
sticker_cats(id INTEGER PRIMARY KEY, Name TEXT, CategoryText TEXT, VersionCode INTEGER, Priority INTEGER, IsFree INTEGER);
stickers(id INTEGER PRIMARY KEY, CategoryId INTEGER, Name TEXT, IsFree INTEGER);
wallpapers(id INTEGER PRIMARY KEY, name TEXT);
categories(id INTEGER PRIMARY KEY, Parent_id INTEGER, SortIndex INTEGER, Title TEXT);
posts(Id INTEGER PRIMARY KEY, Kind TEXT, User_id INTEGER, Category_id INTEGER, Title TEXT, Body TEXT, ModifyDate TEXT, Picture TEXT,
  Type TEXT, Status TEXT, CommentStatus TEXT, Permlink TEXT, VisitCount INTEGER DEFAULT 0, Pinned INTEGER DEFAULT 0);
post_votes(post_id INTEGER, user_id INTEGER, vote INTEGER, PRIMARY KEY(post_id, user_id));
saved_posts(user_id INTEGER, post_id INTEGER, PRIMARY KEY(user_id, post_id));
comments(id INTEGER PRIMARY KEY, post_id INTEGER, Parent_id INTEGER, user_id INTEGER, Comment TEXT, DateTime TEXT, Status TEXT);
media(id INTEGER PRIMARY KEY, path TEXT);
versions(VersionCode INTEGER PRIMARY KEY, VersionName TEXT, VersionUpdateNecessary INTEGER, ZenvariaPath TEXT, GooglePlayPath TEXT);
prices(idx INTEGER PRIMARY KEY, name TEXT, toman INTEGER);
clothes(ClothID INTEGER PRIMARY KEY, ClothName TEXT, Price REAL);
partner_users(id INTEGER PRIMARY KEY, site TEXT, UserName TEXT, Firstname TEXT, Lastname TEXT, Email TEXT, Pass TEXT, Mobile TEXT, created TEXT);
partner_codes(code TEXT PRIMARY KEY, partner_id INTEGER, created TEXT);
settings(k TEXT PRIMARY KEY, v TEXT)";

        SqliteCommand Cmd(string sql, object[] args)
        {
            var sb = new StringBuilder();
            int n = 0;
            foreach (char ch in sql)
                if (ch == '?') sb.Append("@p").Append(n++); else sb.Append(ch);
            var c = cn.CreateCommand();
            c.CommandText = sb.ToString();
            for (int i = 0; i < args.Length; i++)
            {
                object v = args[i];
                if (v is DateTime dt) v = Fmt(dt);
                else if (v is bool b) v = b ? 1 : 0;
                c.Parameters.AddWithValue("@p" + i, v ?? DBNull.Value);
            }
            return c;
        }

        public List<Row> Q(string sql, params object[] args)
        {
            var list = new List<Row>();
            using var c = Cmd(sql, args);
            using var r = c.ExecuteReader();
            while (r.Read())
            {
                var row = new Row();
                for (int i = 0; i < r.FieldCount; i++) row[r.GetName(i)] = r.IsDBNull(i) ? null : r.GetValue(i);
                list.Add(row);
            }
            return list;
        }
        public Row One(string sql, params object[] args) { var l = Q(sql, args); return l.Count > 0 ? l[0] : null; }
        public int X(string sql, params object[] args) { using var c = Cmd(sql, args); return c.ExecuteNonQuery(); }
        public long N(string sql, params object[] args) { using var c = Cmd(sql, args); var v = c.ExecuteScalar(); return v == null || v is DBNull ? 0 : Convert.ToInt64(v); }
        /// <summary>Runs an INSERT and returns the new row id.</summary>
        public int Ins(string sql, params object[] args) { X(sql, args); return (int)N("SELECT last_insert_rowid()"); }

        public void Dispose() { cn.Dispose(); }

        // ---- dates: stored as local "yyyy-MM-ddTHH:mm:ss", handed out with DateTimeKind.Unspecified (Newtonsoft writes no offset)
        public static DateTime Now() { var n = DateTime.Now; return new DateTime(n.Year, n.Month, n.Day, n.Hour, n.Minute, n.Second, DateTimeKind.Unspecified); }
        public static string Fmt(DateTime d) => (d.Kind == DateTimeKind.Utc ? d.ToLocalTime() : d).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        public static DateTime? ParseDate(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return null;
            s = s.Trim().Trim('"');
            if (!DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return null;
            if (d.Kind != DateTimeKind.Unspecified) d = d.ToLocalTime();
            return DateTime.SpecifyKind(d, DateTimeKind.Unspecified);
        }

        // ---- files under the CDN root
        /// <summary>Full path of a CDN-relative path, or null if it leaves the files folder.</summary>
        public string FilePath(string rel)
        {
            if (string.IsNullOrEmpty(rel)) return null;
            var full = Path.GetFullPath(Path.Combine(Files, rel.Replace('\\', '/').TrimStart('/')));
            return full.StartsWith(Files + Path.DirectorySeparatorChar, StringComparison.Ordinal) ? full : null;
        }
        public bool Save(string rel, byte[] data)
        {
            var p = FilePath(rel);
            if (p == null || data == null || data.Length == 0) return false;
            Directory.CreateDirectory(Path.GetDirectoryName(p));
            File.WriteAllBytes(p, data);
            return true;
        }
        /// <summary>Decodes a Base64 upload and saves it; false when the text is empty or not Base64.</summary>
        public bool SaveBase64(string rel, string b64)
        {
            try { return !string.IsNullOrWhiteSpace(b64) && Save(rel, Convert.FromBase64String(b64.Trim())); }
            catch (FormatException) { return false; }
        }
    }
}
