/*
 * Turns a list of child growth measurements into rows that show the age and the value with a unit
 * suffix, and deletes a row after the user confirms. GetView fills each row, whether recycled or
 * newly inflated, and stores the item's Id in the row's delete button. Bt_Click reads that Id back
 * when a delete is confirmed. It removes the matching item from the list the caller passed in,
 * which the adapter changes directly, then deletes the database record under the adapter's type,
 * sets ChildGrowthListActivity.DeletedDone and calls NotifyDataSetChanged so the list redraws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using DraroVo.Models;
using static Android.Widget.AdapterView;

namespace DraroVo.classes
{
    class ChildGrowthListAdapter : BaseAdapter<ChildGrowthtProp>
    {
        Activity context;

        List<ChildGrowthtProp> list;
        GeneralMethods GM = new GeneralMethods();
        Database db = new Database();
        /// <summary>
        /// Chooses the unit suffix ("weight" in any letter case picks the first suffix, anything
        /// else the second) and is also the type passed to DeleteChildGrowthPropertyValue.
        /// </summary>
        string TypeValue = "";
        public ChildGrowthListAdapter(Activity _context, List<ChildGrowthtProp> _list, string _type)
        {
            context = _context;
            list = _list;
            TypeValue = _type;
        }

        public override int Count
        {
            get { return list.Count; }
        }

        public override long GetItemId(int position)
        {
            // Row ids are positions, not item Ids, so deletion identifies items through the button
            // Tag instead.
            return position;
        }

        public override ChildGrowthtProp this[int index]
        {
            get { return list[index]; }
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.childgrowthlist_row, parent, false);

            ChildGrowthtProp item = this[position];
            view.FindViewById<TextView>(Resource.Id._tvDate).Text = FormatHelper.toPersianNumber(item.ChildAge);

            string suffix = "";
            // ToLower lets "Weight" or "WEIGHT" match too.
            if (TypeValue.ToLower() == "weight")
            {
                suffix = " کیلوگرم";
            }
            else
            {
                suffix = " سانتیمتر";
            }

            view.FindViewById<TextView>(Resource.Id._tvWeight).Text = FormatHelper.toPersianNumber(item.Value.ToString()) + suffix;
            Button btDelete = view.FindViewById<Button>(Resource.Id._deleteBt);

            // Keeping the Id on the button lets one shared Click handler know which item a
            // recycled row currently shows.
            btDelete.Tag = item.Id.ToString();
           
            // Removing the handler before adding it keeps a recycled row from collecting several
            // handlers, which would open one dialog per handler on a single tap.
            btDelete.Click -= Bt_Click;
            btDelete.Click += Bt_Click;
                      

            return view;
        }

      
        void Bt_Click(object sender, EventArgs e)
        {
            AndroidX.AppCompat.App.AlertDialog.Builder dialog = new AndroidX.AppCompat.App.AlertDialog.Builder(context, Resource.Style.MyThemeDialogNoBorderBottomMargin);
            dialog.SetMessage(GM.KindlyNameStartPersian + " " + "آیا از حذف این ردیف اطمینان دارید؟");
            dialog.SetTitle("حذف وزن");
            dialog.SetPositiveButton("بلی!", (IntentSender, EventArgs) => {
                Button btDelete = sender as Button;
                // The lambda captures sender, so it reads the Id from the button that opened this
                // dialog.
                int id = int.Parse(btDelete.Tag.ToString());

                // SingleOrDefault gives null when no item has this Id, and List.Remove(null) then
                // removes nothing.
                ChildGrowthtProp item = list.Where(a => a.Id == id).SingleOrDefault();
                list.Remove(item);

                db.DeleteChildGrowthPropertyValue(id, TypeValue);
                ChildGrowthListActivity.DeletedDone = true;
                NotifyDataSetChanged();
            });

            dialog.SetNegativeButton("خیر", (IntentSender, EventArgs) => {
            });

            dialog.SetCancelable(false);
            dialog.SetIcon(Resource.Mipmap.ic_logo2);

            // The message and button views exist only after Show, so they are looked up
            // afterwards.
            AndroidX.AppCompat.App.AlertDialog alert = dialog.Show();

            TextView textView = (TextView)alert.FindViewById(Android.Resource.Id.Message);
            textView.TextSize = 11;

            // Button1, Button2 and Button3 are the positive, negative and neutral dialog buttons.
            Button btn_positive = (Button)alert.FindViewById(Android.Resource.Id.Button1);
            Button btn_negative = (Button)alert.FindViewById(Android.Resource.Id.Button2);
            Button btn_neutral = (Button)alert.FindViewById(Android.Resource.Id.Button3);

            btn_positive.TextSize = 12;
            btn_negative.TextSize = 12;
            btn_neutral.TextSize = 12;

            // The font is loaded from the app assets and applied only to the message text.
            Typeface tf = Typeface.CreateFromAsset(context.Assets, "fonts/IRANSansMobile_Medium.ttf");

            textView.SetTypeface(tf, TypefaceStyle.Normal);
        }


    }
}
