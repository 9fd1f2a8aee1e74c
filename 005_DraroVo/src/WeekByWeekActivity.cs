// A week of pregnancy, week by week: the sections of its WeekByWeekInfo row (ZenvariaDataInitial.db) in an accordion
// (WeekSectionAdapter: a tap opens a section and closes the one open before). Started by PregnancyMainFragment with
// WeekNum (the week, as text) and BackActivity (the name of the screen the back button returns to).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using DraroVo.classes;
using DraroVo.Models;

namespace DraroVo
{
    [Activity(Label = "WeekByWeekActivity", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class WeekByWeekActivity : AppCompatActivity
    {
        GeneralMethods GM = new GeneralMethods();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_week_by_week);
            // WeekNum arrives as text. If it is missing or not an integer, the week is
            // MainActivity.MyWeek raised to at least 1, so a MyWeek of 0 shows week 1.
            int week = int.TryParse(Intent.GetStringExtra("WeekNum"), out var w) ? w : Math.Max(1, MainActivity.MyWeek);
            // A missing BackActivity extra leaves the back title empty instead of null.
            FindViewById<TextView>(Resource.Id.tvBackTitle).Text = Intent.GetStringExtra("BackActivity") ?? "";
            FindViewById<TextView>(Resource.Id.tvWeekTitle).Text = "هفته " + GM.NumberToLetter(week) + " بارداری";
            FindViewById<ImageButton>(Resource.Id.btBackActivityWeek).Click += (s, e) =>
            {
                // The back button acts like the system back, and the slide animation is then set
                // for that transition.
                OnBackPressed();
                OverridePendingTransition(Resource.Animation.slidefromrtol, Resource.Animation.slideoutrtol);
            };

            var sections = new List<WeekSection>();
            // When GetWeekBYNum returns null, no sections are built and the toast below is shown.
            var info = new Database().GetWeekBYNum(week);
            if (info != null)
            {
                // A section is added only when its Visible flag is set and its body has non-blank
                // text. IsExpanded is true only for the first section actually added, so if
                // ZenvariaSays is hidden, "جنین شما" opens first.
                void Add(bool visible, string body, string title, int icon, string color, bool warning = false)
                {
                    if (visible && !string.IsNullOrWhiteSpace(body))
                        sections.Add(new WeekSection { Title = title, Body = body, IconResource = icon, AccentColor = color, IsWarning = warning, IsExpanded = sections.Count == 0 });
                }
                // The order of these calls is the order of the sections on screen. Only Warnings,
                // the last one, is flagged as a warning.
                Add(info.ZenvariaSaysVisible, info.ZenvariaSays, "اوما می گوید", Resource.Drawable.ic_info, "#7E3B7F");
                Add(info.FetusVisible, info.Fetus, "جنین شما", Resource.Drawable.ic_info, "#A1CB39");
                Add(info.YourBodyVisible, info.YourBody, "بدن شما", Resource.Drawable.ic_info, "#E91E63");
                Add(info.DoctorSaysVisible, info.DoctorSays, "پزشک می گوید", Resource.Drawable.ic_info, "#3F51B5");
                Add(info.NaturalSignsVisible, info.NaturalSigns, "نشانه های طبیعی", Resource.Drawable.ic_info, "#009688");
                Add(info.RecommendationVisible, info.Recommendation, "توصیه ها", Resource.Drawable.light_bulb, "#FF9800");
                Add(info.NutritionVisible, info.Nutrition, "تغذیه", Resource.Drawable.ic_info, "#8BC34A");
                Add(info.SportVisible, info.Sport, "ورزش", Resource.Drawable.ic_info, "#03A9F4");
                Add(info.GeneralInfoVisible, info.GeneralInfo, "اطلاعات عمومی", Resource.Drawable.ic_info, "#607D8B");
                Add(info.QuestionsVisible, info.Questions, "پرسش های رایج", Resource.Drawable.ic_info, "#795548");
                Add(info.WarningsVisible, info.Warnings, "هشدارها", Resource.Drawable.Warning, "#E53935", true);
            }
            // If there is no row, or every section is hidden or blank, the toast is shown. The
            // recycler still gets an adapter over the empty list.
            if (sections.Count == 0)
                GM.CustomToast(this, "اطلاعات این هفته در دسترس نیست");

            var recycler = FindViewById<RecyclerView>(Resource.Id.recyclerWeekSections);
            // A LinearLayoutManager built with only a context lays the sections out vertically.
            recycler.SetLayoutManager(new LinearLayoutManager(this));
            recycler.SetAdapter(new WeekSectionAdapter(sections));
        }
    }
}
