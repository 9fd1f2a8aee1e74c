// The rows of KickListActivity: one saved kick count each (its day, start time, length and number of kicks).
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using DraroVo.Models;

namespace DraroVo.classes
{
    /// <summary>
    /// Keeps the list it is given (an empty one for null) rather than a copy, so the rows always
    /// reflect that list as it stands.
    /// </summary>
    public class KickListAdapter : BaseAdapter<Kick>
    {
        readonly Activity context;
        readonly List<Kick> list;

        public KickListAdapter(Activity context, List<Kick> list)
        {
            this.context = context;
            this.list = list ?? new List<Kick>();
        }

        public override int Count => list.Count;
        /// <summary>
        /// The row id is the kick's own Id, not its position.
        /// </summary>
        public override long GetItemId(int position) => list[position].Id;
        public override Kick this[int index] => list[index];

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled row is reused as is; every text below is set again each time, so no value
            // of an earlier kick stays on it.
            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.kicklist_row, parent, false);
            var kick = list[position];
            var length = kick.EndDate - kick.StartDate;
            view.FindViewById<TextView>(Resource.Id.txtDate).Text = kick.StartDate.toPersianDateLast();
            view.FindViewById<TextView>(Resource.Id.txtTime).Text = kick.StartDate.ToString("HH:mm").toPersianNumber();
            // Hours come from TotalHours, so a count longer than a day does not wrap; e.g. 1 h 5
            // min 9 s gives "01:05:09", then in Persian digits.
            view.FindViewById<TextView>(Resource.Id.txtDuration).Text = ((int)length.TotalHours).ToString("D2").toPersianNumber() + ":" + length.Minutes.ToString("D2").toPersianNumber() + ":" + length.Seconds.ToString("D2").toPersianNumber();
            view.FindViewById<TextView>(Resource.Id.txtCount).Text = kick.Count.ToString().toPersianNumber() + " لگد";
            return view;
        }
    }
}
