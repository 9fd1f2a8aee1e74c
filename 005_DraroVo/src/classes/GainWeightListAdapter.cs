/*
 * Adapter for the weight history list: each row shows the pregnancy day and the weight passed
 * through FormatHelper.toPersianNumber with a kilogram suffix, plus a delete button. A tap on
 * delete opens a confirmation dialog. Confirming removes the row from the in-memory list and the
 * database, raises GainWeightListActivity.DeletedDone and refreshes the list.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DraroVo.Models;
using System;
using System.Collections.Generic;
using Android.Util;
using FFImageLoading.Views;
using System.Linq;

namespace DraroVo.classes
{
    class GainWeightListAdapter : BaseAdapter<GainWeightProp>
    {
        Activity context;
        List<GainWeightProp> list;
        GeneralMethods GM = new GeneralMethods();
        Database db = new Database();
        public GainWeightListAdapter(Activity _context, List<GainWeightProp> _list) : base()
        {
            context = _context;
            list = _list;
        }
        public override int Count
        {
            get { return list.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }
        public override GainWeightProp this[int index]
        {
            get
            {
                return list[index];
            }
        }
        public override View GetView(int position,
                                    View convertView,
                                   ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
                view = context.LayoutInflater.Inflate(
                                                Resource.Layout.GainWeightItem,
                                                parent,
                                                false);

            var item = this[position];

            view.FindViewById<TextView>(Resource.Id.txtDate).Text = FormatHelper.toPersianNumber(item.PregnancyDay);
            view.FindViewById<TextView>(Resource.Id.txtStatus).Text = FormatHelper.toPersianNumber(item.Weight.ToString()) + " کیلوگرم";
            var btnDel = view.FindViewById<Button>(Resource.Id.btnDel);
            // The row's Id travels in the button Tag as a string and is parsed back in Bt_Click.
            btnDel.Tag = item.Id.ToString();
            // Removing before adding keeps a recycled button at one handler, so one tap opens one
            // dialog.
            btnDel.Click -= Bt_Click;
            btnDel.Click += Bt_Click;

            return view;
        }

        private void Bt_Click(object sender, EventArgs e)
        {
            var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(context, Resource.Style.AlertDialogTheme);
            builder.SetMessage(GM.KindlyNameStartPersian + " آیا از حذف این ردیف اطمینان دارید؟");
            builder.SetTitle("حذف وزن");
            builder.SetPositiveButton("بلی!", (IntentSender, EventArgs) =>
            {
                // sender is the delete button captured from the outer click; the dialog callback's
                // own parameters only shadow type names and are unused.
                var bt = sender as Button;
                int id = int.Parse(bt.Tag.ToString());
                // SingleOrDefault gives null when no row has this id and throws when more than one
                // does.
                GainWeightProp itm = list.Where(a => a.Id == id).SingleOrDefault();
                list.Remove(itm);
                // The list entry is removed before the database delete, and NotifyDataSetChanged
                // then redraws from the shortened list.
                db.DeleteWeightFronAnthropometry(id);
                GainWeightListActivity.DeletedDone = true;
                NotifyDataSetChanged();
            });
            builder.SetNegativeButton("خیر", (IntentSender, EventArgs) =>
            {

            });
            // Not cancelable, so the dialog closes only through one of its buttons.
            builder.SetCancelable(false);
            builder.SetIcon(Resource.Mipmap.ic_logo2);
            var alert = builder.Show();
            TextView messageText = (TextView)alert.FindViewById(Android.Resource.Id.Message);
            // Styling follows Show, since the message and button views are fetched from the shown
            // dialog: the message gets size 11 and each button size 12, and the message also gets
            // the asset font.
            messageText.TextSize = 11;
            Button bt1 = (Button)alert.FindViewById(Android.Resource.Id.Button1);
            Button bt2 = (Button)alert.FindViewById(Android.Resource.Id.Button2);
            Button bt3 = (Button)alert.FindViewById(Android.Resource.Id.Button3);
            bt1.TextSize = 12;
            bt2.TextSize = 12;
            bt3.TextSize = 12;

            Typeface tf = Typeface.CreateFromAsset(context.Assets, "fonts/IRANSansMobile_Medium.ttf");
            messageText.SetTypeface(tf, TypefaceStyle.Normal);
        }
    }
}
