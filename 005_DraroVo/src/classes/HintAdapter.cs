using System.Collections.Generic;
using Android.Content;
using Android.Widget;

namespace DraroVo.classes
{
    /// <summary>
    /// Spinner adapter whose last item is a hint ("روز", "ماه", "وضعیت خود را انتخاب نمایید"…): Count leaves it out, so
    /// SetSelection(Count) shows the hint and SelectedItemId == Count means nothing is chosen. It keeps its own copy of
    /// the items, so Clear() leaves the list it was given (e.g. GeneralMethods.Days) untouched.
    /// </summary>
    public class HintAdapter : ArrayAdapter<string>
    {
        public HintAdapter(Context context, int itemLayout, IList<string> items) : base(context, itemLayout, new List<string>(items)) { }

        public override int Count => base.Count > 0 ? base.Count - 1 : 0;
    }
}
