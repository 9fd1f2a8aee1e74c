// Records of the pregnancy screens and the per-week table Assets/pregnancy_weeks.tsv, which the
// pregnancy card (GeneralMethods.FillMainLayout), FruitsActivity and the build's ZenvariaDataInitial.db all read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Android.App;

namespace DraroVo.Models
{
    /// <summary>A weight recorded in pregnancy, as GainWeightListActivity lists it (Id is its MenstrualProperty row).</summary>
    public class GainWeightProp
    {
        public int Id { get; set; }
        public string PregnancyDay { get; set; }
        public double Weight { get; set; }
    }

    /// <summary>
    /// One week of Assets/pregnancy_weeks.tsv (tab-separated, a header line, weeks 1 to 40 in order): the fruit the baby's
    /// size is compared with (none in weeks 1-3), length in cm and weight in g (0 = under a gram), the drawables of the
    /// fruit, the sono picture and the card's background, the trimester, and short texts: summary (the card's line),
    /// fetus, body, tip and warning (also the sections of WeekByWeekInfo).
    /// </summary>
    public class PregnancyWeek
    {
        public int Week { get; set; }
        public string Fruit { get; set; }
        public double? LengthCm { get; set; }
        public double? WeightG { get; set; }
        public string FruitImageName { get; set; }
        public string SonoImageName { get; set; }
        public string BackImageName { get; set; }
        public string Trimester { get; set; }
        public string Summary { get; set; }
        public string Fetus { get; set; }
        public string Body { get; set; }
        public string Tip { get; set; }
        public string Warning { get; set; }

        /// <summary>The drawable ids of the named pictures (0 when the app has none of that name).</summary>
        public int FruitImage => Drawable(FruitImageName);
        public int SonoImage => Drawable(SonoImageName);
        public int BackImage => Drawable(BackImageName);

        static int Drawable(string name)
        {
            var context = Application.Context;
            return string.IsNullOrEmpty(name) ? 0 : context.Resources.GetIdentifier(name, "drawable", context.PackageName);
        }

        static List<PregnancyWeek> all;
        static readonly object gate = new object();

        /// <summary>The 40 weeks, read from the app's assets once.</summary>
        public static IReadOnlyList<PregnancyWeek> All
        {
            get
            {
                lock (gate)
                {
                    if (all != null)
                        return all;
                    using (var reader = new StreamReader(Application.Context.Assets.Open("pregnancy_weeks.tsv"), Encoding.UTF8))
                    {
                        var names = reader.ReadLine().Split('\t');
                        var list = new List<PregnancyWeek>();
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            if (line.Trim().Length == 0)
                                continue;
                            var f = line.Split('\t');
                            string Field(string name) { int i = Array.IndexOf(names, name); return i >= 0 && i < f.Length ? f[i].Trim() : ""; }
                            double? Number(string name) => double.TryParse(Field(name), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d) ? d : (double?)null;
                            list.Add(new PregnancyWeek
                            {
                                Week = int.Parse(Field("week")), Fruit = Field("fruit"), LengthCm = Number("length_cm"), WeightG = Number("weight_g"),
                                FruitImageName = Field("fruit_image"), SonoImageName = Field("sono_image"), BackImageName = Field("back_image"),
                                Trimester = Field("trimester"), Summary = Field("summary"), Fetus = Field("fetus"), Body = Field("body"),
                                Tip = Field("tip"), Warning = Field("warning"),
                            });
                        }
                        return all = list;
                    }
                }
            }
        }

        /// <summary>The row of a week; weeks outside 1-40 give the nearest one.</summary>
        public static PregnancyWeek Get(int week) => All[Math.Clamp(week, 1, All.Count) - 1];
    }
}

namespace DraroVo
{
    /// <summary>
    /// A point of the weight-gain chart (GainWeightPregnancyActivity, ChartTooltipBehaviorExt): Day is the day of
    /// pregnancy (1 = its first day) or -1/-2 on the lower/upper limit lines; Week places it on the chart's axis.
    /// </summary>
    public class WeekWeight
    {
        public double Day { get; set; }
        public double Weight { get; set; }
        public double Week { get; set; }
    }
}
