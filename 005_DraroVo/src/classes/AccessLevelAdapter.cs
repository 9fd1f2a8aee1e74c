using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Widget;

namespace DraroVo.Adapters
{
    /// <summary>Rows of the access levels that open a screen, each with its price from the server (GetPrices3).</summary>
    public class AccessLevelAdapter : ArrayAdapter<string>
    {
        public AccessLevelAdapter(Context context, IEnumerable<(string name, int price)> levels)
            : base(context, Android.Resource.Layout.SimpleListItem1, levels.Select(Row).ToList()) { }

        static string Row((string name, int price) level) =>
            level.name + (level.price > 0 ? "، " + level.price.ToString().toPersianNumber() + " تومان" : "");
    }
}
