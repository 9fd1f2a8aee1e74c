/*
 * Feeds a RecyclerView with questions loaded page by page, plus one trailing footer row once no
 * more pages exist. LoadMoreItemsAsync calls the supplied loader and appends the results through
 * AddItems. An empty page clears _hasMore, which makes ItemCount, GetItemViewType and GetItemId
 * expose one extra end position. SetItems, RemoveItem and UpdateUnreadAnswer change the list in
 * place and send the matching change notification. OnCreateViewHolder builds either the footer
 * text view or a QuestionViewHolder whose click raises ItemClick, and OnBindViewHolder fills it,
 * using NormalizeQuestionType to choose the type icons.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DraroVo.Models;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace DraroVo.classes
{
    /// <summary>
    /// Only questions are stored; the footer row is never kept in items and is derived from
    /// _hasMore.
    /// </summary>
    public class QuestionListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// VIEW_TYPE_END marks the single position equal to items.Count, which exists only while
        /// _hasMore is false.
        /// </summary>
        private const int VIEW_TYPE_ITEM = 0;
        private const int VIEW_TYPE_END = 1;

        private readonly List<Question> items = new List<Question>();
        private readonly Context context;
        private readonly GeneralMethods GM = new GeneralMethods();
        /// <summary>
        /// Loader for the next page. When it is null, LoadMoreItemsAsync does nothing, and the
        /// footer appears only through SetItems.
        /// </summary>
        private readonly Func<Task<List<Question>>> loadMoreItemsFunc;
        /// <summary>
        /// Starts true, so no footer is shown before the first load.
        /// </summary>
        private bool _hasMore = true;
        /// <summary>
        /// Set for the duration of a load so that overlapping calls return without requesting
        /// another page.
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// Raised only for question rows, never for the footer.
        /// </summary>
        public event EventHandler<Question> ItemClick;

        public QuestionListAdapter(Context context, Func<Task<List<Question>>> loadMoreItemsFunc)
        {
            this.context = context;
            this.loadMoreItemsFunc = loadMoreItemsFunc;
            // Stable ids come from GetItemId, so the ids of questions in the list must not repeat.
            HasStableIds = true;
        }

        public override long GetItemId(int position)
        {
            // The footer gets a fixed id of its own, long.MaxValue.
            if (GetItemViewType(position) == VIEW_TYPE_END)
                return long.MaxValue;
            if (position < 0 || position >= items.Count)
                return RecyclerView.NoId;
            return items[position].id;
        }

        public async Task LoadMoreItemsAsync()
        {
            // Returns at once while a load is running, after the end was reached, or when there is
            // no loader, so repeated calls produce only one request at a time.
            if (_isLoading || !_hasMore || loadMoreItemsFunc == null)
                return;

            _isLoading = true;
            try
            {
                // A null page is handled the same way as an empty one.
                var newItems = await loadMoreItemsFunc() ?? new List<Question>();
                if (newItems.Count == 0)
                {
                    // Clearing _hasMore raises ItemCount by one, and the new footer sits at the
                    // old items.Count. For example, with 20 questions an empty page makes
                    // ItemCount 21 and reports position 20 as inserted.
                    _hasMore = false;
                    NotifyItemInserted(items.Count);
                    return;
                }
                AddItems(newItems);
            }
            finally
            {
                // Runs even when the loader throws, so a later call can retry; the exception still
                // reaches the caller.
                _isLoading = false;
            }
        }

        public void AddItems(IEnumerable<Question> newItems)
        {
            if (newItems == null) return;
            var start = items.Count;
            items.AddRange(newItems);
            // The count is measured after AddRange, so the input is enumerated only once, and an
            // empty sequence sends no notification.
            var count = items.Count - start;
            if (count > 0)
                NotifyItemRangeInserted(start, count);
        }

        public void RemoveItem(int questionId)
        {
            // Only the first question with this id is removed; an unknown id changes nothing.
            var index = items.FindIndex(q => q.id == questionId);
            if (index >= 0)
            {
                items.RemoveAt(index);
                NotifyItemRemoved(index);
            }
        }

        public void SetItems(List<Question> newItems)
        {
            // Replaces the whole list. A non-empty list re-enables paging, while null or empty
            // shows the footer immediately and stops further loads.
            items.Clear();
            if (newItems != null && newItems.Count > 0)
            {
                items.AddRange(newItems);
                _hasMore = true;
                NotifyDataSetChanged();
            }
            else
            {
                _hasMore = false;
                NotifyDataSetChanged();
            }
        }

        public void UpdateUnreadAnswer(int questionId, int untilSeenId)
        {
            // Records how far the answers have been seen and zeroes the counter, which hides the
            // unread badge on the rebind.
            var index = items.FindIndex(q => q.id == questionId);
            if (index >= 0)
            {
                items[index].SeenUntilId = untilSeenId;
                items[index].UnreadCount = 0;
                NotifyItemChanged(index);
            }
        }

        /// <summary>
        /// Example: 10 questions give 11 rows when _hasMore is false and 10 rows when it is true.
        /// </summary>
        public override int ItemCount => items.Count + (_hasMore ? 0 : 1);

        public override int GetItemViewType(int position)
        {
            if (!_hasMore && position == items.Count)
                return VIEW_TYPE_END;
            return VIEW_TYPE_ITEM;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The text-only empty view is built only when QuestionsActivity.status is not Mine.
            if (viewType == VIEW_TYPE_END && QuestionsActivity.status != QuestionsActivity.StatusQuestionsEnum.Mine)
            {
                var emptyView = new TextView(parent.Context)
                {
                    Text = "پرسشی برای نمایش وجود ندارد",
                    Gravity = GravityFlags.Center
                };
                // Applies a 16-unit base scaled by screen density. For example, density 2.5 gives
                // 40 px at the sides and 80 px at the top and bottom.
                int padding = (int)(parent.Context.Resources.DisplayMetrics.Density * 16);
                emptyView.SetPadding(padding, padding * 2, padding, padding * 2);
                emptyView.LayoutParameters = new RecyclerView.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                return new EndViewHolder(emptyView);
            }

            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.reclader_question, parent, false);
            var holder = new QuestionViewHolder(view);
            view.Click += (sender, args) =>
            {
                // The position is read at click time rather than at creation, so it stays right
                // after inserts and removals. The bounds check drops positions not backed by a
                // question.
                var itemPosition = holder.AdapterPosition;
                if (itemPosition != RecyclerView.NoPosition && itemPosition < items.Count)
                {
                    var item = items[itemPosition];
                    ItemClick?.Invoke(this, item);
                }
            };
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            // Footer rows have nothing to bind.
            if (GetItemViewType(position) == VIEW_TYPE_END)
                return;

            var holder = (QuestionViewHolder)viewHolder;
            var question = items[position];

            holder.Title.Text = question.Title ?? string.Empty;
            holder.Definition.Text = GM.ConvertHtmlToText(question.Body ?? string.Empty, 150);
            holder.VisitCount.Text = question.Visit_Count.ToString();
            holder.CommentsCount.Text = question.AnswerCount.ToString();
            holder.TimerQuestion.Text = GM.ConvertDateToPastTime(question.CreatedDate);

            holder.UnreadCount.Text = question.UnreadCount.ToString();
            // The badge is visible only when there are unread answers; a count of zero hides it.
            holder.LinearUnread.Visibility = question.UnreadCount > 0 ? ViewStates.Visible : ViewStates.Gone;

            // Every branch sets the visibility of both icons, so a recycled holder never keeps the
            // icons of an earlier question.
            var normalizedType = NormalizeQuestionType(question.Type);
            switch (normalizedType)
            {
                case "medical":
                    holder.imgAskType.Visibility = ViewStates.Visible;
                    holder.imgAskType.SetImageResource(Resource.Drawable.ic_type_specialized);
                    holder.imgPrivate.Visibility = ViewStates.Gone;
                    break;
                case "common":
                    holder.imgAskType.Visibility = ViewStates.Visible;
                    holder.imgAskType.SetImageResource(Resource.Drawable.ic_type_commen);
                    holder.imgPrivate.Visibility = ViewStates.Gone;
                    break;
                // Private questions reuse the specialized icon and also show the private badge.
                case "private":
                    holder.imgAskType.Visibility = ViewStates.Visible;
                    holder.imgAskType.SetImageResource(Resource.Drawable.ic_type_specialized);
                    holder.imgPrivate.Visibility = ViewStates.Visible;
                    break;
                default:
                    holder.imgAskType.Visibility = ViewStates.Gone;
                    holder.imgPrivate.Visibility = ViewStates.Gone;
                    break;
            }
        }

        /// <summary>
        /// Trims and lower-cases the type, then folds English and Persian synonyms into three keys.
        /// Null or blank input yields an empty string, and any other value comes back lower-cased;
        /// both reach the default branch in OnBindViewHolder, which hides the icons.
        /// </summary>
        private static string NormalizeQuestionType(string type)
        {
            if (string.IsNullOrWhiteSpace(type))
                return string.Empty;

            var normalized = type.Trim().ToLowerInvariant();
            switch (normalized)
            {
                case "medical":
                case "specialized":
                case "doctor":
                case "پزشکی":
                case "تخصصی":
                    return "medical";
                case "general":
                case "common":
                case "public":
                case "عمومی":
                    return "common";
                case "private":
                case "ویزیت خصوصی":
                case "خصوصی":
                    return "private";
                default:
                    return normalized;
            }
        }
    }

    /// <summary>View holder for question list items to avoid FindViewById on every bind.</summary>
    public class QuestionViewHolder : RecyclerView.ViewHolder
    {
        public TextView Title { get; }
        public TextView Definition { get; }
        public TextView VisitCount { get; }
        public TextView CommentsCount { get; }
        public TextView TimerQuestion { get; }
        public TextView UnreadCount { get; }
        public LinearLayout LinearUnread { get; }
        public ImageView imgAskType { get; }
        public ImageView imgPrivate { get; }

        /// <summary>
        /// Each child view is looked up once per holder instead of on every bind. An id missing
        /// from reclader_question leaves its property null.
        /// </summary>
        public QuestionViewHolder(View itemView) : base(itemView)
        {
            Title = itemView.FindViewById<TextView>(Resource.Id.txtTitleQuestion);
            Definition = itemView.FindViewById<TextView>(Resource.Id.txtDefinition);
            VisitCount = itemView.FindViewById<TextView>(Resource.Id.txtVisitCount);
            CommentsCount = itemView.FindViewById<TextView>(Resource.Id.txtCommentsCount);
            TimerQuestion = itemView.FindViewById<TextView>(Resource.Id.txtTimerQuestion);
            UnreadCount = itemView.FindViewById<TextView>(Resource.Id.txtUnreadCount);
            LinearUnread = itemView.FindViewById<LinearLayout>(Resource.Id.LinearUnread);
            imgAskType = itemView.FindViewById<ImageView>(Resource.Id.imgAskType);
            imgPrivate = itemView.FindViewById<ImageView>(Resource.Id.imgPrivate);
        }
    }

    /// <summary>View holder for footer/empty state.</summary>
    public class EndViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Has no fields of its own; it wraps the footer text view.
        /// </summary>
        public EndViewHolder(View itemView) : base(itemView)
        {
        }
    }
}
