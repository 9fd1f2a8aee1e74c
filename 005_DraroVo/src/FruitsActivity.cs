// The baby's size week by week, compared with a fruit (Assets/pregnancy_weeks.tsv): week, weight, fruit, length and
// picture, the shown week bordered. Started by PregnancyMainFragment with Progress (the week less one).
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraroVo.classes;
using DraroVo.Models;

namespace DraroVo
{
    [Activity(Label = "FruitsActivity", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class FruitsActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_fruits);
            // The Progress extra carries the week less one, so adding one gives the week to
            // highlight and scroll to; without the extra it reads 0 and the shown week is 1.
            int week = Intent.GetIntExtra("Progress", 0) + 1;
            FindViewById<ImageButton>(Resource.Id.btBackActivityWeek).Click += (s, e) =>
            {
                OnBackPressed();
                OverridePendingTransition(Resource.Animation.slidefromrtol, Resource.Animation.slideoutrtol);
            };
            // Rows whose Fruit is the empty string are skipped, so a row's place in the list is
            // not its week; id keeps the week number for the adapter's border and for the lookup
            // below. A weight of 0 g or less shows the fixed "less than 1 gram" text instead of a
            // number.
            var fruits = PregnancyWeek.All.Where(w => w.Fruit != "").Select(w => new Fruit
            {
                id = w.Week,
                Week = ("هفته " + w.Week).toPersianNumber(),
                Name = w.Fruit,
                Weight = w.WeightG > 0 ? (w.WeightG + " گرم").toPersianNumber() : "کمتر از ۱ گرم",
                Length = (w.LengthCm + " سانتیمتر").toPersianNumber(),
                ImageResourceId = w.FruitImage,
            }).ToList();
            var list = FindViewById<ListView>(Resource.Id.lvFruits);
            list.Adapter = new FriutListAdapter(this, fruits, week);
            // FindIndex gives -1 when the week has no fruit row, for example a week that was
            // skipped above or one past the table, and the list then stays at its top.
            int index = fruits.FindIndex(f => f.id == week);
            if (index >= 0)
                list.SetSelection(index);
        }
    }
}
