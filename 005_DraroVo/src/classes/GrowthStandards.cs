// The WHO growth references behind the growth charts (ChildGrowthActivity): stored in ZenvariaData.db
// (WHOChildGrowth, WHOChildWeightToHeight) and fetched once from the server (GetWHoChildGrowth) when none are stored.
using System;
using System.Collections.Generic;
using System.Linq;
using DraroVo.classes;
using DraroVo.Models;
using Newtonsoft.Json;

namespace DraroVo.Controleres
{
    static class GrowthStandards
    {
        /// <summary>Fetches and stores the reference rows when none are stored; true when rows came in now.</summary>
        public static bool EnsureLoaded(Database db)
        {
            var stored = db.GetWHOChildGrowth();
            if (stored != null && stored.Count > 0)
                return false;
            try
            {
                // Keys are the types ("Weight", "Height", "Head"; "WeightToHeight" for the weight-for-height table), values the rows.
                var data = APIMethodes.shared.GetWHoChildGrowth();
                if (data == null)
                    return false;
                foreach (var pair in data)
                {
                    string json = pair.Value?.ToString();
                    if (string.IsNullOrEmpty(json))
                        continue;
                    if (pair.Key == "WeightToHeight")
                        foreach (var row in JsonConvert.DeserializeObject<List<WHOChildWeightToHeight>>(json))
                            db.InserToTable(row, Database.dbName);
                    else
                        foreach (var row in JsonConvert.DeserializeObject<List<WHOChildGrowth>>(json))
                        {
                            row.Type = row.Type ?? pair.Key;
                            db.InserToTable(row, Database.dbName);
                        }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>The normal range (median ± 2 SD) of "Weight", "Height" or "Head" by age in months: lower points (Day -1) and upper (Day -2).</summary>
        public static void Limits(Database db, string type, bool boy, ICollection<thisChildGrowth> lower, ICollection<thisChildGrowth> upper)
        {
            foreach (var r in (db.GetWHOChildGrowth() ?? new List<WHOChildGrowth>()).Where(r => r.Type == type && r.Gender == boy).OrderBy(r => r.Month))
            {
                lower.Add(new thisChildGrowth { Day = -1, X = r.Month, Value = Math.Round(r.MidValue - 2 * r.SDValue, 2) });
                upper.Add(new thisChildGrowth { Day = -2, X = r.Month, Value = Math.Round(r.MidValue + 2 * r.SDValue, 2) });
            }
        }

        /// <summary>The normal weight range by height (cm) for the child's gender and age group (under or over two years).</summary>
        public static void WeightForHeightLimits(Database db, bool boy, bool upperThanTwo, ICollection<thisChildGrowth> lower, ICollection<thisChildGrowth> upper)
        {
            foreach (var r in (db.GetWHOChildWeightToHeight() ?? new List<WHOChildWeightToHeight>()).Where(r => r.Gender == boy && r.UpperThanTwo == upperThanTwo).OrderBy(r => r.Height))
            {
                lower.Add(new thisChildGrowth { Day = -1, X = r.Height, Value = Math.Round(r.MidWeight - 2 * r.SDValue, 2) });
                upper.Add(new thisChildGrowth { Day = -2, X = r.Height, Value = Math.Round(r.MidWeight + 2 * r.SDValue, 2) });
            }
        }

        /// <summary>The value of a limit line at x, by straight lines between its points; null outside it.</summary>
        public static double? At(IList<thisChildGrowth> line, double x)
        {
            for (int i = 0; i < line.Count; i++)
            {
                if (line[i].X == x)
                    return line[i].Value;
                if (i > 0 && line[i - 1].X < x && x < line[i].X)
                    return line[i - 1].Value + (line[i].Value - line[i - 1].Value) * (x - line[i - 1].X) / (line[i].X - line[i - 1].X);
            }
            return null;
        }
    }
}
