/*
 * Shows a list of week sections as an accordion in a RecyclerView. Each holder raises
 * ToggleRequested with its adapter position on a click. The adapter then flips that section,
 * collapses any other open section and rebinds the rows it changed. Binding reads a section's
 * expanded flag to show or hide its body and divider and to turn the chevron.
 */
using System;
using System.Collections.Generic;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace DraroVo.classes
{
    public sealed class WeekSection
    {
        public string Title { get; set; }
        public string Body { get; set; }
        public int IconResource { get; set; }
        /// <summary>
        /// Must be a string that Color.ParseColor accepts, such as "#RRGGBB", because every bind
        /// parses it.
        /// </summary>
        public string AccentColor { get; set; }
        public bool IsExpanded { get; set; }
        public bool IsWarning { get; set; }
    }

    public sealed class WeekSectionAdapter : RecyclerView.Adapter
    {
        private readonly IList<WeekSection> sections;
        private readonly GeneralMethods generalMethods = new GeneralMethods();

        public WeekSectionAdapter(IList<WeekSection> sections)
        {
            // A null list becomes an empty one, so ItemCount is zero instead of throwing.
            this.sections = sections ?? new List<WeekSection>();
        }

        public override int ItemCount => sections.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.week_detail_section_item, parent, false);
            var holder = new WeekSectionViewHolder(view);
            // Subscribed once per created holder. Recycled holders keep this subscription and are
            // not subscribed again.
            holder.ToggleRequested += ToggleSection;
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = (WeekSectionViewHolder)holder;
            var section = sections[position];
            var accentColor = Color.ParseColor(section.AccentColor);

            viewHolder.Title.Text = section.Title;
            // Only warning sections use the accent color for the title. Others use a fixed dark
            // grey.
            viewHolder.Title.SetTextColor(section.IsWarning ? accentColor : Color.ParseColor("#302C32"));
            // The body is stored as HTML and converted to plain text on every bind. A null body
            // becomes an empty string.
            viewHolder.Body.Text = generalMethods.ConvertHtmlToText(section.Body ?? string.Empty);
            viewHolder.Icon.SetImageResource(section.IconResource);
            viewHolder.Icon.BackgroundTintList = ColorStateList.ValueOf(accentColor);
            viewHolder.Body.Visibility = section.IsExpanded ? ViewStates.Visible : ViewStates.Gone;
            viewHolder.Divider.Visibility = section.IsExpanded ? ViewStates.Visible : ViewStates.Gone;
            // The chevron points the other way when the section is open. The accessibility label
            // switches along with it.
            viewHolder.Chevron.Rotation = section.IsExpanded ? 180 : 0;
            viewHolder.Chevron.ContentDescription = section.IsExpanded ? "بستن بخش" : "باز کردن بخش";
        }

        private void ToggleSection(int position)
        {
            // Ignores stale or out-of-range positions.
            if (position < 0 || position >= sections.Count)
                return;

            // Computed before the loop, so a second tap on an open section closes it. For example,
            // with section 1 open, tapping 3 closes 1, opens 3 and notifies both rows. Tapping 3
            // again closes it, and no other row is notified.
            var shouldExpand = !sections[position].IsExpanded;
            var previousExpandedPosition = -1;

            for (var i = 0; i < sections.Count; i++)
            {
                if (i != position && sections[i].IsExpanded)
                {
                    sections[i].IsExpanded = false;
                    previousExpandedPosition = i;
                }
            }

            sections[position].IsExpanded = shouldExpand;

            // Only the last open section found is notified. The loop keeps at most one open in
            // normal use.
            if (previousExpandedPosition >= 0)
                NotifyItemChanged(previousExpandedPosition);

            NotifyItemChanged(position);
        }
    }

    internal sealed class WeekSectionViewHolder : RecyclerView.ViewHolder
    {
        public event Action<int> ToggleRequested;

        public WeekSectionViewHolder(View itemView) : base(itemView)
        {
            Title = itemView.FindViewById<TextView>(Resource.Id.section_title);
            Body = itemView.FindViewById<TextView>(Resource.Id.section_body);
            Icon = itemView.FindViewById<ImageView>(Resource.Id.section_icon);
            Chevron = itemView.FindViewById<ImageView>(Resource.Id.section_chevron);
            Divider = itemView.FindViewById(Resource.Id.separator);

            itemView.Click += (sender, args) =>
            {
                // AdapterPosition is NoPosition while the item is being removed or laid out, and
                // such clicks are dropped.
                var position = AdapterPosition;
                if (position != RecyclerView.NoPosition)
                    ToggleRequested?.Invoke(position);
            };
        }

        public TextView Title { get; }
        public TextView Body { get; }
        public ImageView Icon { get; }
        public ImageView Chevron { get; }
        public View Divider { get; }
    }
}
