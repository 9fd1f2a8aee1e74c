/*
 * Lists post categories as indented rows with a checkbox, allows at most one to be checked, and
 * reports each change to the hosting PostActivity as a filter being set or cleared. The checked
 * state lives in CheckedId and LasetChecked rather than in the items. GetView therefore re-derives
 * each recycled row's check from the id, and the click handler moves the single check from the
 * previous box to the new one.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Annotation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using DraroVo;
using DraroVo.Models;

namespace DraroVo.classes
{

    public class CategoryListAdapter : BaseAdapter<Category>
    {
        Activity context;
        List<Category> list;
        /// <summary>
        /// Id of the checked category; -1 means none. It starts at 0, so an item whose id is 0
        /// shows as checked before any click.
        /// </summary>
        int CheckedId = 0;
        /// <summary>
        /// Checkbox currently shown as checked; it is unchecked when another box is picked.
        /// </summary>
        CheckBox LasetChecked;
        Category listitem;
        Database db = new Database();
        public CategoryListAdapter(Activity _context, List<Category> _list) : base()
        {
            context = _context;
            list = _list;

        }

        

        public override int Count => list.Count;

        public override long GetItemId(int position)
        {
            return list[position].id;
        }

        public override Category this[int index]
        {
            get { return list[index]; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.category_item, parent, false);
            }
            Category lst = this[position];
            view.FindViewById<TextView>(Resource.Id.family_relation_title).Text = lst.Title;

            CheckBox chb = view.FindViewById<CheckBox>(Resource.Id.checkBox1);
            if (CheckedId == lst.id)
            {
                view.FindViewById<CheckBox>(Resource.Id.checkBox1).Checked = true;
                LasetChecked = chb;
            }
            else
            {
                view.FindViewById<CheckBox>(Resource.Id.checkBox1).Checked = false;
            }
            LinearLayout ll = view.FindViewById<LinearLayout>(Resource.Id.ll_main);
            LinearLayout.LayoutParams Params = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            // The right margin grows by 15 per level: Level 2 gives 10 + 30 = 40.
            Params.SetMargins(10, 0, 10 + (lst.Level * 15), 0);
            ll.LayoutParameters = Params;
            // The position is kept in the tag so the shared click handler can find the row's item.
            chb.Tag = position;
            // Checkboxes are locked while PostActivity.JustStoredPost is set.
            if (PostActivity.JustStoredPost)
            {
                chb.Enabled = false;
            }
            else
            {
                chb.Enabled = true;
            }
            // Removing before adding leaves one subscription on a recycled checkbox instead of one
            // per bind.
            chb.Click -= chb_Click;
            chb.Click += chb_Click;
            return view;
        }
        void chb_Click(object sender, EventArgs e)
        {
            if ((sender as CheckBox).Checked == true)
            {
                // The context must be a PostActivity, because the cast result is used directly to
                // apply the filter.
                var position = int.Parse(((sender as CheckBox).Tag).ToString());
                listitem = this[position];
                if (LasetChecked != null && LasetChecked != sender)
                {
                    LasetChecked.Checked = false;
                }
                CheckedId = listitem.id;
                LasetChecked = (CheckBox)sender;
                (context as PostActivity).FilterCategory(listitem.id, listitem.Title);
            }
            else
            {
                // Unchecking the current box clears both the selection and the filter.
                LasetChecked = null;
                CheckedId = -1;
                (context as PostActivity).ClearFilterCategory();
            }

        }
        void SelectedCategory()
        {
           (context as PostActivity).FilterCategory(listitem.id,listitem.Title);
        }
        /// <summary>
        /// Waits the given number of milliseconds without blocking, then invokes the action.
        /// </summary>
        public async Task Execute(Action action, int timeoutInMilliseconds)
        {
            await Task.Delay(timeoutInMilliseconds);
            action();
        }
    }
}
