// Stand-in of the backend's question-and-answer chat: questions (lists, search, ask with the weekly limit, edit),
// following, answers in one rising id sequence with delete and like marker rows, text/sticker/voice/image messages,
// likes; also sticker packs and wallpapers.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public static partial class Api
    {
        const string NotMarker = " NOT IN (198508,227159)";
        /// <summary>Category filter flags of the question lists and the categories each one hides (Persian name, English key).</summary>
        static readonly Dictionary<string, string> Blocks = new Dictionary<string, string>
        {
            ["PrePregnancy"] = "پیش از بارداری", ["Pregnancy"] = "بارداری", ["Lactation"] = "شیردهی", ["Contraception"] = "پیشگیری از بارداری",
            ["OtherMedical"] = "سایر موارد پزشکی", ["CommonMedical"] = "پزشکی عمومی", ["SelectName"] = "انتخاب نام", ["MedicalCenters"] = "مراکز درمانی",
            ["FoodOrder"] = "تغذیه", ["Religious"] = "احکام شرعی", ["OtherCommon"] = "سایر موارد عمومی",
        };

        // ---------------------------------------------------------------- questions
        const string QSel = @"SELECT q.*, (SELECT COUNT(*) FROM answers a WHERE a.question_id=q.id AND a.user_id" + NotMarker + @") AnswerCount,
            COALESCE((SELECT 1-f.sound FROM follows f WHERE f.question_id=q.id AND f.user_id=?), 0) Silent,
            MAX(q.ModifiedDate, COALESCE((SELECT MAX(a.CreatedDate) FROM answers a WHERE a.question_id=q.id AND a.user_id" + NotMarker + @"), '')) Activity
            FROM questions q WHERE (q.Type<>'private' OR q.user_id=? OR ?=1)";

        static JObject QJson(Row q) => new JObject
        {
            ["id"] = q.I("id"), ["User_id"] = q.I("user_id"), ["Title"] = q.S("Title"), ["CreatedDate"] = q.T("CreatedDate"), ["Body"] = q.S("Body"),
            ["Status"] = q.S("Status"), ["Permlink"] = q.S("Permlink"), ["AnswerCount"] = q.I("AnswerCount"), ["Device"] = q.S("Device"),
            ["Visit_Count"] = q.I("Visit_Count"), ["ModifiedDate"] = q.T("ModifiedDate"), ["Type"] = q.S("Type"), ["RemoveMine"] = q.B("RemoveMine"),
            ["BlockUsers"] = q.B("BlockUsers"), ["Category"] = q.S("Category"), ["SilentNotification"] = q.I("Silent"),
        };

        static string QList(Ctx c, string where, string order, bool blocks, params object[] args)
        {
            var all = new List<object> { c.MeId, c.MeId, c.Staff };
            all.AddRange(args);
            if (blocks)
                foreach (var b in Blocks.Where(b => c["B" + b.Key] == "Yes"))
                { where += " AND COALESCE(q.Category,'') NOT IN (?,?)"; all.Add(b.Value); all.Add(b.Key); }
            all.Add(Take(c)); all.Add(Skip(c));
            return J(c.Db.Q(QSel + where + " ORDER BY " + order + " LIMIT ? OFFSET ?", all.ToArray()).Select(QJson));
        }
        public static string Get_Last_Questions_Real(Ctx c) => QList(c, "", "q.id DESC", true);
        public static string Get_Last_Questions(Ctx c) => QList(c, "", "Activity DESC, q.id DESC", true);
        public static string Get_Hot_Questions(Ctx c) => QList(c, "", "AnswerCount DESC, q.Visit_Count DESC, q.id DESC", false);
        public static string Get_Questions_ByUser(Ctx c) => QList(c, " AND q.user_id=? AND q.RemoveMine=0", "q.id DESC", false, c.Int("UserId"));
        public static string Get_QuestionByKeyword(Ctx c)
        {
            string k = c["keyword"].Trim();
            if (k == "") return "[]";
            k = "%" + k.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_") + "%";
            return QList(c, @" AND (q.Title LIKE ? ESCAPE '\' OR q.Body LIKE ? ESCAPE '\' OR q.Tags LIKE ? ESCAPE '\')", "q.id DESC", false, k, k, k);
        }

        static Row Question(Ctx c, int id) => c.Db.One(QSel.Replace("(q.Type<>'private' OR q.user_id=? OR ?=1)", "q.id=?"), c.MeId, id);
        static bool Visible(Ctx c, Row q) => q != null && (q.S("Type") != "private" || q.I("user_id") == c.MeId || c.Staff);
        static bool Owns(Ctx c, Row q) => c.Me != null && q != null && (q.I("user_id") == c.MeId || c.Staff);

        public static string GetQuestionById(Ctx c)
        {
            var q = Question(c, c.Int("QuestionId"));
            if (!Visible(c, q)) return "access denied";
            return new JObject { ["Question"] = QJson(q), ["Tags"] = q.S("Tags") ?? "" }.ToString(Formatting.None);
        }

        public static string AddQuestion(Ctx c)
        {
            string title = c["Title"].Trim(), body = c["Body"].Trim(), type = c["Type"].Trim().ToLowerInvariant();
            if (c.Me == null || title == "" || body == "" || !new[] { "medical", "common", "private" }.Contains(type)) return "0";
            var now = Store.Now();
            if (type == "medical" && c.Db.N("SELECT COUNT(*) FROM questions WHERE user_id=? AND Type='medical' AND CreatedDate>=?", c.MeId, now.AddDays(-7)) >= 3)
                return "-1";
            if (type == "private")
            {   // a private visit is paid from the account's credit (0 for every account this server creates)
                double price = c.Db.N("SELECT toman FROM prices WHERE idx=3");
                if (c.Me.D("UserCredit") < price || price <= 0) return "-2";
                c.Db.X("UPDATE users SET UserCredit=UserCredit-? WHERE id=?", price, c.MeId);
            }
            return c.Db.Ins(@"INSERT INTO questions(user_id, Title, Body, Type, Category, Tags, Status, Permlink, Device, CreatedDate, ModifiedDate, BlockUsers)
                VALUES(?,?,?,?,?,?,'منتشر شد',?,?,?,?,?)", c.MeId, title, Br(body), type, c["Category"].Trim(), c["Tags"].Trim(), Slug(title),
                c["Device"], now, now, c["BlockUsers"] == "yes").ToString();
        }

        public static string EditQuestion(Ctx c)
        {
            int id = c.Int("QuestionId", c.Int("Id"));
            string title = c["Title"].Trim(), body = c["Body"].Trim();
            var q = c.Db.One("SELECT * FROM questions WHERE id=?", id);
            if (!Owns(c, q) || title == "" || body == "") return "0";
            c.Db.X("UPDATE questions SET Title=?, Body=?, Tags=?, Category=?, BlockUsers=?, Device=?, Permlink=?, ModifiedDate=? WHERE id=?",
                title, Br(body), c["Tags"].Trim(), c["Category"].Trim(), c["BlockUsers"] == "yes", c["Device"], Slug(title), Store.Now(), id);
            return id.ToString();
        }

        public static string RemoveFromMyQuestions(Ctx c)
        {
            var q = c.Db.One("SELECT * FROM questions WHERE id=?", c.Int("QuestiontId", c.Int("QuestionId")));
            if (c.Me == null || q == null || q.I("user_id") != c.MeId) return "0";
            c.Db.X("UPDATE questions SET RemoveMine=1 WHERE id=?", q.I("id"));
            c.Db.X("DELETE FROM follows WHERE user_id=? AND question_id=?", c.MeId, q.I("id"));
            return "1";
        }

        public static string SetAllowAnswerUnlimited(Ctx c)
        {
            var q = c.Db.One("SELECT * FROM questions WHERE id=?", c.Int("Id"));
            if (!Owns(c, q)) return "0";
            c.Db.X("UPDATE questions SET AllowUnlimited=? WHERE id=?", c["Allow"].Equals("True", StringComparison.OrdinalIgnoreCase), q.I("id"));
            return "1";
        }
        public static string GetAllowAnswerUnlimited(Ctx c) => (c.Db.One("SELECT AllowUnlimited FROM questions WHERE id=?", c.Int("Id"))?.I("AllowUnlimited") ?? -1).ToString();

        public static string Get_QuestionViewAndAnswerCount(Ctx c)
        {
            var q = Question(c, c.Int("QuestionId"));
            return Visible(c, q) ? q.I("Visit_Count") + "|" + q.I("AnswerCount") : "0|0";
        }

        // ---------------------------------------------------------------- following
        public static string AddQuestionNotification(Ctx c)
        {
            var q = c.Db.One("SELECT * FROM questions WHERE id=?", c.Int("QuestionId"));
            if (c.Me == null || !Visible(c, q)) return "-1";
            c.Db.X("INSERT OR IGNORE INTO follows(user_id, question_id) VALUES(?,?)", c.MeId, q.I("id"));
            return "1";
        }
        public static string RemoveQuestionNotification(Ctx c)
        {
            if (c.Me == null) return "-1";
            c.Db.X("DELETE FROM follows WHERE user_id=? AND question_id=?", c.MeId, c.Int("QuestionId"));
            return "1";
        }
        public static string SetQuestionNotificationSound(Ctx c) =>
            c.Me != null && c.Db.X("UPDATE follows SET sound=? WHERE user_id=? AND question_id=?", c["Sound"] == "true", c.MeId, c.Int("QuestionId")) > 0 ? "1" : "0";

        // ---------------------------------------------------------------- answers and sync
        const string ASel = @"SELECT a.*, u.FirstName, u.LastName, u.AvatarLink, u.Profile, u.Type UType,
            EXISTS(SELECT 1 FROM answer_likes l WHERE l.answer_id=a.id AND l.user_id=?) Liked
            FROM answers a LEFT JOIN users u ON u.id=a.user_id AND a.user_id" + NotMarker + " WHERE ";
        const string Followed = " a.question_id IN (SELECT question_id FROM follows WHERE user_id=?)";

        static JObject AJson(Row a) => new JObject
        {
            ["id"] = a.I("id"), ["Question_id"] = a.I("question_id"), ["User_id"] = a.I("user_id"), ["Body"] = a.S("Body"),
            ["CreatedDate"] = a.T("CreatedDate"), ["LikeCount"] = a.I("LikeCount"), ["Liked"] = a.B("Liked"), ["ParentId"] = a.NI("ParentId"),
            ["Type"] = a.I("UType"), ["Status"] = a.S("Status"), ["Firstname"] = a.S("FirstName") ?? "", ["Lastname"] = a.S("LastName") ?? "",
            ["Avatar"] = a.S("AvatarLink") ?? "", ["StatusWeek"] = StatusWeek(a.S("Profile")),
        };
        static JArray Answers(Ctx c, string where, params object[] args) =>
            new JArray(c.Db.Q(ASel + where + " ORDER BY a.id LIMIT 1000", new object[] { c.MeId }.Concat(args).ToArray()).Select(AJson));

        /// <summary>Opening a chat: the question's answers (all of them unless Synced=1) plus the new rows of followed questions, and the asker.</summary>
        public static string Get_CahtRoom_Start_ReplyTest(Ctx c)
        {
            var q = c.Db.One("SELECT * FROM questions WHERE id=?", c.Int("QuestionId"));
            if (q == null) return "0";
            if (!Visible(c, q)) return "access denied";
            int qid = q.I("id"), from = c.Int("FromAnswerId");
            c.Db.X("UPDATE questions SET Visit_Count=Visit_Count+1 WHERE id=?", qid);
            var rows = c["Synced"] == "1"
                ? Answers(c, "a.id>? AND (a.question_id=? OR" + Followed + ")", from, qid, c.MeId)
                : Answers(c, "(a.question_id=? AND a.user_id" + NotMarker + ") OR (a.id>? AND" + Followed + ")", qid, from, c.MeId);
            var asker = c.Db.One("SELECT * FROM users WHERE id=?", q.I("user_id"));
            var user = asker != null ? UserJson(asker) : new JObject { ["id"] = q.I("user_id"), ["Firstname"] = "", ["Lastname"] = "", ["Username"] = "", ["Avatar"] = "", ["StatusWeek"] = "" };
            return new JObject { ["answers"] = rows, ["userQuestioner"] = user }.ToString(Formatting.None);
        }

        /// <summary>The open chat's poll: rows after FromAnswerId of this question and of followed questions.</summary>
        public static string Get_CahtRoom_Notification_Reply_Delete(Ctx c)
        {
            if (c.Me != null && c["UpdatePresence"] == "1") c.Db.X("UPDATE users SET LastSeen=? WHERE id=?", Store.Now(), c.MeId);
            var q = c.Db.One("SELECT * FROM questions WHERE id=?", c.Int("QuestionId"));
            int qid = Visible(c, q) ? q.I("id") : -1;
            return Answers(c, "a.id>? AND (a.question_id=? OR" + Followed + ")", c.Int("FromAnswerId"), qid, c.MeId).ToString(Formatting.None);
        }

        /// <summary>The background poll: rows after FromAnswerId of followed questions.</summary>
        public static string Get_Answers_Notification_Reply_Delete(Ctx c) =>
            c.Me == null ? "[]" : Answers(c, "a.id>? AND" + Followed, c.Int("FromAnswerId"), c.MeId).ToString(Formatting.None);

        /// <summary>Appends a message to a question the caller may answer; returns the new id, or "0".</summary>
        static string AddAnswer(Ctx c, int qid, string body)
        {
            var q = c.Db.One("SELECT * FROM questions WHERE id=?", qid);
            if (c.Me == null || !Visible(c, q) || string.IsNullOrWhiteSpace(body)) return "0";
            if (q.B("BlockUsers") && q.I("user_id") != c.MeId && !c.Staff) return "0"; // only specialists (and the asker) answer
            int parent = c.Int("ParentId");
            return c.Db.Ins("INSERT INTO answers(question_id, user_id, Body, CreatedDate, ParentId, Status, Device) VALUES(?,?,?,?,?,'published',?)",
                qid, c.MeId, body, Store.Now(), parent > 0 ? parent : null, c.Has("Device") ? c["Device"] : "Android").ToString();
        }
        public static string AddAnswerWithReply(Ctx c) => AddAnswer(c, c.Int("Question_id"), Br(c["Body"].Trim()));

        public static string SendSticker(Ctx c)
        {
            var s = c.Db.One("SELECT * FROM stickers WHERE CategoryId=? AND Name=?", c.Int("CategoryId"), c["StickerName"]);
            return s == null ? "0" : AddAnswer(c, c.Int("QuestionId"), $"stk: |~|{s.I("CategoryId")}|~|{s.S("Name")}");
        }

        public static string SendImage(Ctx c)
        {
            var q = c.Db.One("SELECT * FROM questions WHERE id=?", c.Int("QuestionId"));
            if (c.Me == null || !Visible(c, q)) return "0";
            string ext = new string(c["ImageFormat"].Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant();
            string file = $"{DateTime.Now.Ticks}-{c.MeId}.{(ext == "" ? "jpg" : ext)}", text = Br(c["Text"].Trim());
            if (!c.Db.SaveBase64("uploads/userimages/" + file, c["ImageBase64String"])) return "0";
            return AddAnswer(c, q.I("id"), "imgSource: |~|" + file + (text == "" ? "" : "|~|" + text));
        }

        public static string SendVoice(Ctx c)
        {
            string name = new string(c["FileName"].Where(ch => char.IsLetterOrDigit(ch) || ch == '-' || ch == '_').ToArray());
            var q = c.Db.One("SELECT * FROM questions WHERE id=?", c.Int("QuestionId"));
            if (c.Me == null || name == "" || !Visible(c, q)) return "0";
            var now = Store.Now();
            if (!c.Db.SaveBase64($"voices/{now.Year}/{now.Month}/{name}.m4a", c["VoiceBase64String"])) return "0";
            return AddAnswer(c, q.I("id"), $"voice:|~|{name}|~|{now.Year}-{now.Month}|~|{c["Time"].Trim()}");
        }

        public static string DeleteAnswer(Ctx c)
        {
            var a = c.Db.One("SELECT * FROM answers WHERE id=? AND user_id" + NotMarker, c.Int("AnswerId"));
            if (c.Me == null || a == null || (a.I("user_id") != c.MeId && !c.Staff)) return "0";
            c.Db.X("DELETE FROM answers WHERE id=?", a.I("id"));
            c.Db.X("DELETE FROM answer_likes WHERE answer_id=?", a.I("id"));
            c.Db.X("INSERT INTO answers(question_id, user_id, Body, CreatedDate, Status) VALUES(?,?,?,?,'deleted')",
                a.I("question_id"), Store.DeleteMarker, a.I("id").ToString(), a.S("CreatedDate"));
            return "1";
        }

        static string Like(Ctx c, bool on)
        {
            var a = c.Db.One("SELECT * FROM answers WHERE id=? AND user_id" + NotMarker, c.Int("AnswerId"));
            if (c.Me == null || a == null) return "-1";
            int id = a.I("id");
            bool has = c.Db.One("SELECT 1 FROM answer_likes WHERE answer_id=? AND user_id=?", id, c.MeId) != null;
            if (on == has) return a.I("LikeCount").ToString();
            if (on) c.Db.X("INSERT INTO answer_likes VALUES(?,?)", id, c.MeId);
            else c.Db.X("DELETE FROM answer_likes WHERE answer_id=? AND user_id=?", id, c.MeId);
            long count = c.Db.N("SELECT COUNT(*) FROM answer_likes WHERE answer_id=?", id);
            c.Db.X("UPDATE answers SET LikeCount=? WHERE id=?", count, id);
            c.Db.X("INSERT INTO answers(question_id, user_id, Body, CreatedDate, Status) VALUES(?,?,?,?,'like')", a.I("question_id"), Store.LikeMarker, id + "|" + count, Store.Now());
            return count.ToString();
        }
        public static string IncreaseLikeAnswer(Ctx c) => Like(c, true);
        public static string DecreaseLikeAnswer(Ctx c) => Like(c, false);

        public static string FindWhoLiked(Ctx c) =>
            J(c.Db.Q("SELECT u.* FROM answer_likes l JOIN users u ON u.id=l.user_id WHERE l.answer_id=? ORDER BY u.id", c.Int("AnswerId")).Select(UserJson));

        // ---------------------------------------------------------------- stickers and wallpapers
        public static string GetNewStickersCategory(Ctx c) =>
            J(c.Db.Q("SELECT * FROM sticker_cats WHERE VersionCode>? ORDER BY Priority, id", c.Int("VersionCode")).Select(r => new
            {
                id = r.I("id"), CategoryPath = c.Cdn + "/stickers/" + r.S("Name"), CategoryText = r.S("CategoryText"), VersionCode = r.I("VersionCode"),
                Priority = r.I("Priority"), ImageUrl = c.Cdn + "/stickers/main/" + r.I("id") + ".png", IsFree = r.B("IsFree"),
            }));
        public static string SelectStickersByCategory(Ctx c) =>
            J(c.Db.Q("SELECT * FROM stickers WHERE CategoryId=? ORDER BY id", c.Int("CategoryId"))
                .Select(r => new { id = r.I("id"), CategoryId = r.I("CategoryId").ToString(), Name = r.S("Name"), IsFree = r.B("IsFree") }));
        public static string GetWallpapers(Ctx c) => J(c.Db.Q("SELECT * FROM wallpapers ORDER BY id").Select(r => new { id = r.I("id"), name = r.S("name") }));
    }
}
