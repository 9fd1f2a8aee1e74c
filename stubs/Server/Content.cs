// Stand-in of the backend's article side (posts, categories, search, likes and dislikes, visits, comments and
// replies, saved posts, public messages, players, products) and of the partner WordPress sites' REST API
// (register, autologin, productlist).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public static partial class Api
    {
        const string PSel = @"SELECT p.*, (SELECT COUNT(*) FROM post_votes v WHERE v.post_id=p.Id AND v.vote=1) LikeCount,
            (SELECT COUNT(*) FROM comments m WHERE m.post_id=p.Id) CommentCount, u.FirstName, u.LastName, u.UserName, u.AvatarLink, u.Prefix
            FROM posts p LEFT JOIN users u ON u.id=p.User_id WHERE ";

        static JObject PostJson(Row p)
        {
            var o = new JObject
            {
                ["Id"] = p.I("Id"), ["User_id"] = p.I("User_id"), ["Title"] = p.S("Title"), ["Body"] = p.S("Body"), ["ModifyDate"] = p.T("ModifyDate"),
                ["Picture"] = p.S("Picture") ?? "", ["Type"] = p.S("Type"), ["Status"] = p.S("Status"), ["CommentStatus"] = p.S("CommentStatus"),
                ["Permlink"] = p.S("Permlink"), ["CommentCount"] = p.I("CommentCount"), ["LikeCount"] = p.I("LikeCount"), ["VisitCount"] = p.I("VisitCount"),
                ["Pinned"] = p.B("Pinned"),
            };
            if (p.S("Kind") == "message")
            {
                o["Firstname"] = p.S("FirstName") ?? ""; o["Lastname"] = p.S("LastName") ?? ""; o["Username"] = p.S("UserName") ?? "";
                o["Avatar"] = p.S("AvatarLink") ?? ""; o["Prefix"] = p.S("Prefix") ?? "";
            }
            return o;
        }
        static string Posts(Ctx c, string where, params object[] args) =>
            J(c.Db.Q(PSel + where + " ORDER BY p.Id DESC LIMIT ? OFFSET ?", args.Concat(new object[] { Take(c), Skip(c) }).ToArray()).Select(PostJson));

        public static string Get_LastPost(Ctx c) => Posts(c, "p.Kind='post'");
        public static string Get_PostsByCategory(Ctx c) => Posts(c, @"p.Kind='post' AND p.Category_id IN (WITH RECURSIVE t(id) AS (SELECT ?
            UNION SELECT k.id FROM categories k JOIN t ON k.Parent_id=t.id) SELECT id FROM t)", c.Int("category_id"));
        public static string Get_PostByKeyword(Ctx c)
        {
            string k = c["keyword"].Trim();
            if (k == "") return "[]";
            k = "%" + k.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_") + "%";
            return Posts(c, @"p.Kind='post' AND (p.Title LIKE ? ESCAPE '\' OR p.Body LIKE ? ESCAPE '\')", k, k);
        }
        public static string Get_PostsSavedUser(Ctx c) => c.Me == null ? "[]" : Posts(c, "p.Id IN (SELECT post_id FROM saved_posts WHERE user_id=?)", c.MeId);

        static string OnePost(Ctx c, Row p) => p == null ? "null" : PostJson(p).ToString(Formatting.None);
        public static string GetPostById(Ctx c) => OnePost(c, c.Db.One(PSel + "p.Id=?", c.Int("PostId")));
        public static string GetPostByPermlink(Ctx c) => OnePost(c, c.Db.One(PSel + "p.Permlink=?", c["Permlink"].Trim()));
        public static string GetPlayerById(Ctx c) => Player(c.Db, c.Int("id"));

        public static string Get_Categories(Ctx c) =>
            J(c.Db.Q("SELECT * FROM categories ORDER BY id").Select(r => new { id = r.I("id"), Parent_id = r.I("Parent_id"), SortIndex = r.I("SortIndex"), Title = r.S("Title") }));

        public static string Get_Single_Post_LikeAndVisit(Ctx c)
        {
            var p = c.Db.One(PSel + "p.Id=?", c.Int("PostId"));
            return p == null ? "[]" : J(new[] { new { LikeCount = p.I("LikeCount"), VisitCount = p.I("VisitCount") } });
        }

        /// <summary>One vote per user and post: 1 like, -1 dislike. Replies the new count of that kind.</summary>
        static string Vote(Ctx c, int vote, bool on)
        {
            int id = c.Int("PostId");
            if (c.Me == null || c.Db.One("SELECT 1 FROM posts WHERE Id=?", id) == null) return "-1";
            if (on) c.Db.X("INSERT OR REPLACE INTO post_votes VALUES(?,?,?)", id, c.MeId, vote);
            else c.Db.X("DELETE FROM post_votes WHERE post_id=? AND user_id=? AND vote=?", id, c.MeId, vote);
            return c.Db.N("SELECT COUNT(*) FROM post_votes WHERE post_id=? AND vote=?", id, vote).ToString();
        }
        public static string Increase_Post_ike(Ctx c) => Vote(c, 1, true);
        public static string Decrease_Post_Like(Ctx c) => Vote(c, 1, false);
        public static string Increase_Post_DisLike(Ctx c) => Vote(c, -1, true);
        public static string Decrease_Post_DisLike(Ctx c) => Vote(c, -1, false);

        public static string Visit_Post(Ctx c)
        {
            int id = c.Int("PostId");
            return c.Db.X("UPDATE posts SET VisitCount=VisitCount+1 WHERE Id=?", id) == 0 ? "-1" : c.Db.N("SELECT VisitCount FROM posts WHERE Id=?", id).ToString();
        }

        public static string AddPostSaved(Ctx c)
        {
            int id = c.Int("PostId");
            if (c.Me == null || c.Db.One("SELECT 1 FROM posts WHERE Id=?", id) == null) return "-1";
            c.Db.X("INSERT OR IGNORE INTO saved_posts VALUES(?,?)", c.MeId, id);
            return "1";
        }
        public static string RemovePostSaved(Ctx c)
        {
            if (c.Me == null) return "-1";
            c.Db.X("DELETE FROM saved_posts WHERE user_id=? AND post_id=?", c.MeId, c.Int("QuestionId", c.Int("PostId")));
            return "1";
        }

        // ---------------------------------------------------------------- comments (on posts and public messages)
        public static string Select_Comments_By_PostID(Ctx c) =>
            J(c.Db.Q(@"SELECT m.*, u.FirstName, u.LastName, u.AvatarLink FROM comments m LEFT JOIN users u ON u.id=m.user_id
                WHERE m.post_id=? ORDER BY m.id", c.Int("PostId")).Select(r => new
            {
                id = r.I("id"), Parent_id = r.I("Parent_id"), User_id = r.I("user_id"), Comment = r.S("Comment"), DateTime = r.T("DateTime"),
                Firstname = r.S("FirstName") ?? "", Lastname = r.S("LastName") ?? "", Avatar = r.S("AvatarLink") ?? "",
            }));

        public static string Post_Comment(Ctx c)
        {
            int post = c.Int("Post_id"), parent = c.Int("Parent_id");
            string text = c["Comment"].Trim();
            if (c.Me == null || text == "" || c.Db.One("SELECT 1 FROM posts WHERE Id=?", post) == null) return "0";
            if (parent != 0 && c.Db.One("SELECT 1 FROM comments WHERE id=? AND post_id=?", parent, post) == null) return "0";
            return c.Db.Ins("INSERT INTO comments(post_id, Parent_id, user_id, Comment, DateTime, Status) VALUES(?,?,?,?,?,?)",
                post, parent, c.MeId, text, Store.Now(), c["Status"]).ToString();
        }

        // ---------------------------------------------------------------- public messages
        public static string Get_LastPublicMessages(Ctx c) => Posts(c, "p.Kind='message'");
        public static string Get_New_PublicMessages(Ctx c)
        {
            var m = c.Db.One(PSel + "p.Kind='message' AND p.Id>? ORDER BY p.Id DESC LIMIT 1", c.Int("PostId"));
            return m == null ? "empty" : PostJson(m).ToString(Formatting.None);
        }

        public static string ShowClothes(Ctx c) => Clothes(c.Db, 100);
        internal static string Clothes(Store db, int limit) =>
            J(db.Q("SELECT * FROM clothes ORDER BY ClothID LIMIT ?", limit).Select(r => new { ClothID = r.I("ClothID"), ClothName = r.S("ClothName"), Price = r.D("Price") }));
    }

    /// <summary>The partner sites' REST API; one user table per site (the site is the path prefix).</summary>
    static class Partner
    {
        static string Reply(string code, string message, string autologin, int id) =>
            JsonConvert.SerializeObject(new { code, message, autologin, userID = id });

        public static string Handle(Store db, string site, string op, JObject b, bool auth)
        {
            string S(string k) => Api.Latin(b.Value<string>(k) ?? "");
            if (op == "productlist") return Api.Clothes(db, Math.Clamp(int.TryParse(S("limit"), out var n) ? n : 5, 1, 100));
            if (op != "register" && op != "autologin") return null;
            if (!auth) return Reply("rest_forbidden", "error auth", "", 0);
            if (op == "register")
            {
                string user = S("UserName"), mobile = S("MobileNO");
                if (user == "" || mobile == "") return Reply("invalid", "username and mobile are required", "", 0);
                var old = db.One("SELECT id FROM partner_users WHERE site=? AND (lower(UserName)=lower(?) OR Mobile=?)", site, user, mobile);
                if (old != null) return Reply("exists", "user exists", "", old.I("id"));
                int id = db.Ins("INSERT INTO partner_users(site, UserName, Firstname, Lastname, Email, Pass, Mobile, created) VALUES(?,?,?,?,?,?,?,?)",
                    site, user, S("Firstname"), S("Lastname"), S("EmailAddress"), S("Pass"), mobile, Store.Now());
                return Reply("200", "success: user registered", "", id);
            }
            string name = S("UserName");
            var u = name == "" ? null : db.One("SELECT id FROM partner_users WHERE site=? AND (Mobile=? OR lower(UserName)=lower(?))", site, name, name);
            if (u == null) return Reply("404", "non", "", 0);
            string code = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            db.X("INSERT INTO partner_codes VALUES(?,?,?)", code, u.I("id"), Store.Now());
            return Reply("200", "autologin", code, u.I("id"));
        }
    }
}
