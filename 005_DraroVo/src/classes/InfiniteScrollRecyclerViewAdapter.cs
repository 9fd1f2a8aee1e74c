/*
 * Base of the paged lists (PostListAdapater, PublicMessageListAdapater): a RecyclerView
 * adapter over a list of T. When the user scrolls down to the last item it asks the subclass for more
 * (LoadMoreItems, off the UI thread) and appends them on the UI thread; a null or empty answer means
 * there are no more, until SetItems starts a new list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace DraroVo.classes
{
    public abstract class InfiniteScrollRecyclerViewAdapter<T> : RecyclerView.Adapter
    {
        readonly List<T> items = new List<T>();
        readonly RecyclerView recyclerView;
        bool loading, noMore;
        int generation;

        protected InfiniteScrollRecyclerViewAdapter(RecyclerView recyclerView)
        {
            this.recyclerView = recyclerView;
            recyclerView.AddOnScrollListener(new EndListener(this));
        }

        public abstract void DoBindViewHolder(RecyclerView.ViewHolder holder, int position);
        public abstract RecyclerView.ViewHolder GetViewHolder(ViewGroup parent, int viewType);
        protected abstract int ItemViewType(int position);
        /// <summary>The next page after the <paramref name="number"/> items shown; null or empty when there are no more.</summary>
        protected abstract IEnumerable<T> LoadMoreItems(int number);

        public override int ItemCount => items.Count;
        public override int GetItemViewType(int position) => ItemViewType(position);
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) => GetViewHolder(parent, viewType);
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) => DoBindViewHolder(holder, position);

        public T GetItem(int position) => position >= 0 && position < items.Count ? items[position] : default(T);

        /// <summary>Shows these items (none for null) in place of the list, and lets the end load more again.</summary>
        public void SetItems(IEnumerable<T> newItems)
        {
            generation++;
            items.Clear();
            if (newItems != null)
                items.AddRange(newItems);
            loading = noMore = false;
            NotifyDataSetChanged();
        }

        void LoadMore()
        {
            if (loading || noMore)
                return;
            loading = true;
            int gen = generation, count = items.Count;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                List<T> more = null;
                try { more = LoadMoreItems(count)?.ToList(); } catch { }
                recyclerView.Post(() =>
                {
                    if (gen != generation)
                        return; // the list was replaced meanwhile
                    loading = false;
                    if (more == null || more.Count == 0)
                    {
                        noMore = true;
                        return;
                    }
                    items.AddRange(more);
                    NotifyItemRangeInserted(count, more.Count);
                });
            });
        }

        class EndListener : RecyclerView.OnScrollListener
        {
            readonly InfiniteScrollRecyclerViewAdapter<T> adapter;
            public EndListener(InfiniteScrollRecyclerViewAdapter<T> adapter) { this.adapter = adapter; }

            public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
                if (dy <= 0 || recyclerView.GetAdapter() != adapter)
                    return;
                if (recyclerView.GetLayoutManager() is LinearLayoutManager lm && lm.FindLastVisibleItemPosition() >= adapter.ItemCount - 1)
                    adapter.LoadMore();
            }
        }
    }
}
