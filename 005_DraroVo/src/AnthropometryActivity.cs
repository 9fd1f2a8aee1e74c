// The body analyser's measurements: height, weight and the girths BodyAnalyzeActivity reads, each entered with
// DialogNumeric and kept in today's MenstrualProperty row (Id yyyyMMdd). thisBodyInfo holds the latest value of each
// measurement (from every day's row) for BodyAnalyzeActivity, which the analyse button opens.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraroVo.classes;
using DraroVo.Models;

namespace DraroVo
{
    [Activity(Label = "آنالیزور فاکتورهای بدن", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AnthropometryActivity : AppCompatActivity
    {
        /// <summary>
        /// Each OnCreate replaces this with a row dated today and then fills it.
        /// BodyAnalyzeActivity reads it after the analyse button, so it holds whatever this screen
        /// last loaded or saved.
        /// </summary>
        public static MenstrualProperty thisBodyInfo = new MenstrualProperty();

        /// <summary>Each measurement: its button, its name in Database.insertPropertyToAnthropometry, title, range and unit.</summary>
        static readonly (int button, string property, string title, int min, int max, string unit)[] Parts =
        {
            (Resource.Id.btHeight, "height", "قد", 100, 220, "سانتیمتر"),
            (Resource.Id.btWeight, "weight", "وزن", 30, 200, "کیلوگرم"),
            (Resource.Id.btNeck, "neck", "دور گردن", 20, 60, "سانتیمتر"),
            (Resource.Id.btShoulder, "shoulder", "دور شانه", 60, 180, "سانتیمتر"),
            (Resource.Id.btBreast, "breast", "دور سینه", 50, 180, "سانتیمتر"),
            (Resource.Id.btWaist, "waist", "دور کمر", 40, 180, "سانتیمتر"),
            (Resource.Id.btWrist, "wrist", "دور مچ", 10, 30, "سانتیمتر"),
            (Resource.Id.btHeap, "heap", "دور باسن", 50, 180, "سانتیمتر"),
            (Resource.Id.btThigh, "thigh", "دور ران", 30, 100, "سانتیمتر"),
        };

        Database db = new Database();
        GeneralMethods GM = new GeneralMethods();

        /// <summary>
        /// Finds the MenstrualProperty property for a Parts name, ignoring case, so "height"
        /// reaches a property spelled Height. Each Parts name has to match a public instance
        /// property of MenstrualProperty.
        /// </summary>
        static PropertyInfo Field(string property) => typeof(MenstrualProperty).GetProperty(property, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_anthropometry);
            var trans = SupportFragmentManager.BeginTransaction();
            trans.Add(Resource.Id.toolbar_anthropometry, new ToolbarMainFragment(), "ToolbarHealth");
            trans.Commit();

            // The latest value of each measurement, whichever day it was entered.
            thisBodyInfo = new MenstrualProperty { Id = int.Parse(DateTime.Today.ToString("yyyyMMdd")), DateMenstrual = DateTime.Today };
            // A nullable double that holds a value boxes as double, so only set measurements are
            // copied. An unset measurement in a row keeps the earlier value, and a later row in
            // the returned order overwrites an earlier one.
            foreach (var row in db.GetAnthropometryProperties())
                foreach (var part in Parts)
                    if (Field(part.property).GetValue(row) is double v)
                        Field(part.property).SetValue(thisBodyInfo, v);

            foreach (var part in Parts)
            {
                var p = part;
                // Each button opens the numeric dialog for its measurement. The dialog starts from
                // the value in thisBodyInfo (null when none was entered) and is limited to the
                // part's min and max, e.g. 100 to 220 for height.
                FindViewById<Button>(p.button).Click += (s, e) =>
                {
                    var dialog = DialogNumeric.NewInstance(this, null, p.title, p.min, p.max, (double?)Field(p.property).GetValue(thisBodyInfo), p.unit);
                    // ValueChanged hands back the chosen number, or null when the value is
                    // cleared. Save stores it and refreshes every button's text.
                    dialog.ValueChanged += (sender, value) => Save(p.property, value);
                    dialog.Show(SupportFragmentManager, "DialogNumeric");
                };
            }
            FindViewById<ImageButton>(Resource.Id.btHelpAnthropometry).Click += (s, e) =>
            {
                var intent = new Intent(this, typeof(HelpActivity));
                intent.PutExtra("HelpType", "Anthropometry");
                StartActivity(intent);
                OverridePendingTransition(Resource.Animation.pushDownInAnimation, Resource.Animation.push_down_out);
            };
            FindViewById<Button>(Resource.Id.btAnalyze).Click += BtAnalyze_Click;
            ShowValues();
        }

        /// <summary>Keeps a measurement in today's row (a cleared one too) and in thisBodyInfo.</summary>
        void Save(string property, double? value)
        {
            // thisBodyInfo is set first so that ShowValues shows the new value. The database call
            // differs by case: a number goes by itself, while a cleared value goes with a fresh
            // row object for today that has the measurement unset.
            Field(property).SetValue(thisBodyInfo, value);
            if (value.HasValue)
                db.insertPropertyToAnthropometry(value.Value, property);
            else
                db.insertPropertyToAnthropometry(new MenstrualProperty { Id = int.Parse(DateTime.Today.ToString("yyyyMMdd")), DateMenstrual = DateTime.Today }, property);
            ShowValues();
        }

        void ShowValues()
        {
            // An unset measurement shows four dashes. A set one drops a zero fraction, so 72.0
            // shows as 72 and 72.5 as 72.5, before its digits are turned to Persian.
            foreach (var p in Parts)
                FindViewById<Button>(p.button).Text = p.title + ": " + (Field(p.property).GetValue(thisBodyInfo) is double v ? (v.ToString("0.#") + " " + p.unit).toPersianNumber() : "----");
        }

        void BtAnalyze_Click(object sender, EventArgs e)
        {
            // The toast and return happen only when no birth day is known and waist, hip, neck and
            // height are all set. In every other case the analysis screen opens.
            var b = thisBodyInfo;
            // The body fat chart needs the age.
            if (MainActivity.PInfo?.BirthDay == null && b.waist.HasValue && b.heap.HasValue && b.neck.HasValue && b.Height.HasValue)
            {
                GM.CustomToast(this, "برای آنالیز چربی بدن، تاریخ تولد خود را در اطلاعات کاربری وارد نمایید");
                return;
            }
            StartActivity(new Intent(this, typeof(BodyAnalyzeActivity)));
            OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
        }
    }
}
