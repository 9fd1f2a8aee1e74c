/*
 * Shows a week's checklist items, each with a title, explanation and checkbox, and saves every
 * tick straight back to the database. Checkboxes are enabled only for weeks up to
 * MainActivity.MyWeek. The position stored in each box's tag links a click back to its item, whose
 * Checked value is updated and written with InsertOrUpdateTable.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using DraroVo.Models;
using System;
using System.Collections.Generic;

namespace DraroVo.classes
{
    public class CheckListAdapter : BaseAdapter<CheckLists>
    {
        Activity context;
        List<CheckLists> list;
        int weekNumber;
        Database db = new Database();
        public CheckListAdapter(Activity _context, List<CheckLists> _list, int weeknumber) : base()
        {
            context = _context;
            list = _list;
            weekNumber = weeknumber;
        }
        public override int Count => list.Count;

        public override long GetItemId(int position)
        {
            return list[position].Id;
        }

        public override CheckLists this[int index]
        {
            get { return list[index]; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.checklist_item, parent, false);
            }
            CheckLists lst = this[position];
            view.FindViewById<TextView>(Resource.Id.checkListTitle).Text = lst.Checklist;
            view.FindViewById<TextView>(Resource.Id.checkListexp).Text = lst.CheckListExp;

            CheckBox chb = view.FindViewById<CheckBox>(Resource.Id.cb_checklist);
            chb.Tag = position;
            chb.Checked = lst.Checked;
            // Later weeks are read-only: with MyWeek at 10, week 11 shows disabled boxes, while
            // week 10 and earlier can be edited.
            if (weekNumber > MainActivity.MyWeek)
            {
                chb.Enabled = false;
            }
            else
            {
                chb.Enabled = true;
            }
            chb.Clickable = true;

            // Removing first keeps a single handler on a recycled checkbox.
            chb.Click -= chb_Click;
            chb.Click += chb_Click;

            return view;
        }
        void chb_Click(object sender, EventArgs e)
        {
            var position = int.Parse(((sender as CheckBox).Tag).ToString());
            var daynote = this[position];
            // The list item is changed in place before being saved, so a later rebind shows the
            // new state.
            daynote.Checked = (sender as CheckBox).Checked;
            db.InsertOrUpdateTable<CheckLists>(daynote, "ZenvariaDataInitial.db");


        }
    }
}
