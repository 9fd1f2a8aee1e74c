/*
 * List adapter that fills one row per Fruit with its week, weight, name and length text, and a
 * rounded image decoded from the item's drawable resource. The item whose id matches the week
 * passed to the constructor is outlined in green. A recycled row view is reused when the list
 * supplies one.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Widget;
using DraroVo.Models;
using System.Collections.Generic;

namespace DraroVo.classes
{
    public class FriutListAdapter : BaseAdapter<DraroVo.Models.Fruit>
    {
        private Activity context;
        private List<DraroVo.Models.Fruit> list;
        /// <summary>
        /// Compared with each Fruit's id to pick the highlighted row.
        /// </summary>
        private int WeekId = 1;
        public FriutListAdapter(Activity _context, List<DraroVo.Models.Fruit> _list, int _WeekId) : base()
        {
            context = _context;
            list = _list;
            WeekId = _WeekId;
        }
        public override int Count
        {
            get { return list.Count; }
        }

        public override long GetItemId(int position)
        {
            // Row ids are positions, not Fruit ids.
            return position;
        }
        public override Fruit this[int index]
        {
            get
            {
                return list[index];
            }
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.FruitItem, parent, false);

            var item = this[position];

            view.FindViewById<TextView>(Resource.Id.txtWeek).Text = item.Week;
            view.FindViewById<TextView>(Resource.Id.txtWeight).Text = item.Weight;
            view.FindViewById<TextView>(Resource.Id.txtName).Text = item.Name;
            view.FindViewById<TextView>(Resource.Id.txtLength).Text = item.Length;

            // The bitmap is decoded from resources on every call. Both the image view wrapper and
            // the bitmap wrapper are disposed at the end of the block, after the bitmap is set.
            using (var image = view.FindViewById<ImageViews.Rounded.RoundedImageView>(Resource.Id.imgFruit))
            using (var bmp = BitmapFactory.DecodeResource(context.Resources, item.ImageResourceId))
            {
                image.SetImageBitmap(bmp);
                // #ccffffff is ARGB, a partly transparent white used for every other row.
                if (WeekId == item.id)
                    image.BorderColor = (int)Android.Graphics.Color.ParseColor("#a1cb39");
                else
                    image.BorderColor = (int)Android.Graphics.Color.ParseColor("#ccffffff");
            }
            return view;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
