// Stand-in of the backend's editorial content and CDN files: written once, at the first start with an empty data
// folder. Plain short entries (sticker packs as tiny generated SVG/PNG files, post categories and posts, public
// messages, a version row, prices, child-month texts, wallpapers, growth rows, products, a placeholder video for each
// week of pregnancy). Replies are computed from these rows like from any other stored data.
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace Server
{
    static class Seed
    {
        public const int SupportId = 2013;
        public static readonly string[] StickerCats = { "animal", "emoji", "toy", "monster", "face", "food", "mask", "xmas", "zenvaria", "first", "heart", "floral" };
        static readonly string[] StickerTexts = { "حیوانات", "شکلک", "اسباب بازی", "هیولا", "چهره", "خوراکی", "ماسک", "زمستان", "ویژه", "اولین ها", "قلب", "گل" };

        public static void Run(Store db)
        {
            var now = Store.Now();
            db.X(@"INSERT INTO users(id, UserName, Password, FirstName, LastName, Mobile, Email, SerialNumber, AndroidId, Activated, About_me,
                   AvatarLink, Type, Prefix, Profile, Calendar, ModifiedDate, RegisterDate) VALUES(?,?,?,?,?,?,?,?,?,1,?,?,2,?,'{}','{}',?,?)",
                SupportId, "support", Api.Hash(Api.RandomDigits(16)), "پشتیبانی", "اپ", "09000000000", "support@example.org",
                Api.RandomDigits(12), "", "پاسخگوی پرسش ها", "/uploads/avatars/support.png", "کارشناس", now, now);
            File(db, "uploads/avatars/support.png", Png(96, 96, 0x4A90D9));
            File(db, "images/profileicon3.jpg", Png(96, 96, 0x9E9E9E));
            File(db, "images/ChildIcon.jpg", Png(96, 96, 0x64B5F6));
            File(db, "images/ChildGirlIcon.jpg", Png(96, 96, 0xF48FB1));
            File(db, "uploads/media/2018/04/18/7080-profileicon3.png", Png(96, 96, 0x9E9E9E));

            // sticker packs: ids 1-12 are the names the app maps category ids to
            for (int i = 0; i < StickerCats.Length; i++)
            {
                int id = i + 1; string name = StickerCats[i]; uint color = (uint)(0x303F9F + id * 0x0A1B2C) & 0xFFFFFF;
                db.X("INSERT INTO sticker_cats VALUES(?,?,?,?,?,?)", id, name, StickerTexts[i], 1, id, id <= 4);
                File(db, $"stickers/main/{id}.png", Png(64, 64, color));
                File(db, $"stickers/main/update/{id}.png", Png(64, 64, 0xFFA000));
                File(db, $"stickers/main/locked/{id}.png", Png(64, 64, 0x757575));
                for (int n = 1; n <= 4; n++)
                {
                    string s = name + n;
                    db.X("INSERT INTO stickers(CategoryId, Name, IsFree) VALUES(?,?,?)", id, s, id <= 4);
                    File(db, $"stickers/{name}/{s}.svg", Encoding.UTF8.GetBytes(Svg(s, color, n)));
                    File(db, $"stickers/{name}-png/{s}.png", Png(128, 128, color));
                }
            }
            for (int i = 1; i <= 3; i++)
            {
                db.X("INSERT INTO wallpapers VALUES(?,?)", i, $"wallpapers/{i}.png");
                File(db, $"uploads/wallpapers/{i}.png", Png(120, 200, 0xE1BEE7 - (uint)i * 0x101010));
            }

            // article categories: the app lists the tree under id 4
            object[][] cats = { new object[] { 1, 0, 2, "اخبار" }, new object[] { 4, 0, 1, "مقالات" }, new object[] { 5, 4, 1, "بارداری" },
                new object[] { 6, 4, 2, "کودک" }, new object[] { 7, 4, 3, "تغذیه" }, new object[] { 8, 5, 1, "سه ماهه اول" } };
            foreach (var c in cats) db.X("INSERT INTO categories VALUES(?,?,?,?)", c);
            db.X("INSERT INTO media VALUES(1, ?)", "media/video/WP1.mp4");
            for (int w = 1; w <= 40; w++) File(db, $"uploads/media/video/WP{w}.mp4", Encoding.ASCII.GetBytes("\0\0\0\u0014ftypisom\0\0\u0002\0isom")); // a blank MP4 (its file type box) for each week of pregnancy
            object[][] posts = {
                new object[] { 5, "ورزش سبک در بارداری", "<p>پیاده روی روزانه برای بیشتر مادران باردار مفید است.</p><p>Light walking helps most pregnant women.</p>" },
                new object[] { 8, "ویتامین ها در سه ماهه اول", "<p>اسید فولیک در هفته های نخست بارداری اهمیت دارد.</p>[video id=1]" },
                new object[] { 6, "خواب نوزاد", "<p>نوزادان در روز ۱۴ تا ۱۷ ساعت می خوابند.</p>" },
                new object[] { 7, "آب کافی بنوشید", "<p>نوشیدن آب کافی در طول روز را فراموش نکنید.</p>" },
                new object[] { 6, "نخستین دندان", "<p>بیشتر کودکان نخستین دندان را بین ۶ تا ۱۰ ماهگی در می آورند.</p>" },
                new object[] { 7, "میوه و سبزی تازه", "<p>در هر وعده کمی میوه یا سبزی تازه بخورید.</p>" } };
            for (int i = 0; i < posts.Length; i++)
            {
                int id = db.Ins(@"INSERT INTO posts(Kind, User_id, Category_id, Title, Body, ModifyDate, Type, Status, CommentStatus, VisitCount)
                    VALUES('post',?,?,?,?,?,'post','publish','open',?)", SupportId, posts[i][0], posts[i][1], posts[i][2], now.AddDays(i - posts.Length), i * 3);
                db.X("UPDATE posts SET Picture=?, Permlink=? WHERE Id=?", $"/uploads/posts/{id}.png", "post-" + id, id);
                File(db, $"uploads/posts/{id}.png", Png(160, 90, 0x80CBC4 + (uint)i * 0x0F0F00));
            }
            string[] messages = { "به برنامه خوش آمدید|<p>پرسش های خود را در بخش پرسش و پاسخ مطرح کنید.</p>",
                                  "مقاله های تازه|<p>مقاله های تازه درباره تغذیه منتشر شد.</p>" };
            for (int i = 0; i < messages.Length; i++)
            {
                var m = messages[i].Split('|');
                int id = db.Ins(@"INSERT INTO posts(Kind, User_id, Title, Body, ModifyDate, Picture, Type, Status, CommentStatus)
                    VALUES('message',?,?,?,?,'','message','publish','open')", SupportId, m[0], m[1], now.AddHours(i - 2));
                db.X("UPDATE posts SET Permlink=? WHERE Id=?", "message-" + id, id);
            }

            // a sample question with an answer from support
            int q = db.Ins(@"INSERT INTO questions(user_id, Title, Body, Type, Category, Tags, Status, Permlink, Device, CreatedDate, ModifiedDate)
                VALUES(?,?,?,'common',?,?,'منتشر شد',?,'Android',?,?)", SupportId, "پرسش های خود را اینجا بپرسید",
                "در این بخش می توانید پرسش های عمومی و تخصصی خود را مطرح کنید.", "سایر موارد عمومی", "راهنما", "help", now.AddDays(-1), now.AddDays(-1));
            db.X("INSERT INTO answers(question_id, user_id, Body, CreatedDate, Status) VALUES(?,?,?,?,'published')", q, SupportId, "خوش آمدید!", now.AddDays(-1));

            db.X("INSERT INTO versions VALUES(1,'1.0',0,?,?)", "/landingpage/oomaappforapp", "market://details?id=org.example.mobileapp");
            string[] prices = { "Banoo|150000", "ZenvariaChat|50000", "FullA|220000", "PrivateVisit|60000", "Banoo2|250000", "Invite|20000" };
            for (int i = 0; i < prices.Length; i++) db.X("INSERT INTO prices VALUES(?,?,?)", i, prices[i].Split('|')[0], int.Parse(prices[i].Split('|')[1]));
            for (int m = 0; m <= 30; m++)
                db.X("INSERT INTO child_months VALUES(?,?)", m, $"<p>ماه {m}: رشد کودک را دنبال کنید و به موقع به پزشک مراجعه کنید.</p><p>Month {m}.</p>");
            // WHO-style growth rows: median and SD for months 0-24, from simple curves
            for (int g = 0; g < 2; g++)
                for (int m = 0; m <= 24; m += 3)
                {
                    double f = Math.Log(1 + m), boy = g == 1 ? 1 : 0.96;
                    db.X("INSERT INTO who_growth(Month, MidValue, SDValue, Type, Gender) VALUES(?,?,?,?,?)", m, Math.Round((3.3 + 2.4 * f) * boy, 2), 0.5, "Weight", g == 1);
                    db.X("INSERT INTO who_growth(Month, MidValue, SDValue, Type, Gender) VALUES(?,?,?,?,?)", m, Math.Round((49.9 + 11.5 * f) * boy, 1), 2.0, "Height", g == 1);
                    db.X("INSERT INTO who_growth(Month, MidValue, SDValue, Type, Gender) VALUES(?,?,?,?,?)", m, Math.Round((34.5 + 4.5 * f) * boy, 1), 1.2, "Head", g == 1);
                }
            string[] clothes = { "لباس نوزادی پنبه ای|185000", "کلاه بافتنی|95000", "جوراب نوزاد|45000" };
            for (int i = 0; i < clothes.Length; i++) db.X("INSERT INTO clothes VALUES(?,?,?)", i + 1, clothes[i].Split('|')[0], double.Parse(clothes[i].Split('|')[1]));
        }

        static void File(Store db, string rel, byte[] data) => db.Save(rel, data);

        static string Svg(string title, uint rgb, int n) =>
            $"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"128\" height=\"128\" viewBox=\"0 0 128 128\"><title>{title}</title>" +
            $"<circle cx=\"64\" cy=\"64\" r=\"56\" fill=\"#{rgb:X6}\"/><text x=\"64\" y=\"78\" font-size=\"40\" text-anchor=\"middle\" fill=\"#ffffff\">{n}</text></svg>";

        /// <summary>A w×h RGB PNG: a disc of the colour on white.</summary>
        public static byte[] Png(int w, int h, uint rgb)
        {
            var raw = new MemoryStream();
            double r2 = Math.Pow(Math.Min(w, h) / 2.0 - 1, 2);
            for (int y = 0; y < h; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    bool inside = Math.Pow(x - w / 2.0, 2) + Math.Pow(y - h / 2.0, 2) <= r2;
                    uint c = inside ? rgb : 0xFFFFFF;
                    raw.WriteByte((byte)(c >> 16)); raw.WriteByte((byte)(c >> 8)); raw.WriteByte((byte)c);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            Be(ihdr, 0, (uint)w); Be(ihdr, 4, (uint)h); ihdr[8] = 8; ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }
        static void Be(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8]; Be(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head); s.Write(data);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            var tail = new byte[4]; Be(tail, 0, ~crc); s.Write(tail);
        }
    }
}
