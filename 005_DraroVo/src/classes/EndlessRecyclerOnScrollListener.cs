/*
 * Scroll listener that calls a supplied callback when a downward scroll brings the last visible
 * row within three rows of the end of a LinearLayoutManager-backed list, so the caller can append
 * more items.
 */
using System;
using AndroidX.RecyclerView.Widget;


namespace DraroVo.classes
{
    public class EndlessRecyclerOnScrollListener : RecyclerView.OnScrollListener
    {
        private bool isLoading;

        private int visibleThreshold = 3;

        private readonly Action onLoadMore;

        public EndlessRecyclerOnScrollListener(Action onLoadMore)
        {
            this.onLoadMore = onLoadMore;
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);

            if (dy <= 0) // فقط هنگام اسکرول به پایین
                return;

            // Any other layout manager returns early here, so the callback never fires for it.
            var layoutManager = recyclerView.GetLayoutManager() as LinearLayoutManager;
            if (layoutManager == null)
                return;

            int totalItemCount = layoutManager.ItemCount;
            int lastVisibleItem = layoutManager.FindLastVisibleItemPosition();

            // اگر هنوز در حال لود نیستیم و به آستانه رسیدیم
            if (!isLoading && totalItemCount <= (lastVisibleItem + visibleThreshold))
            {
                // Example: with 20 items and row 17 last visible, 20 <= 17 + 3 triggers the load.
                // isLoading is cleared as soon as the callback returns.
                isLoading = true;
                onLoadMore?.Invoke(); // صدا زدن لود بعدی
                isLoading = false;
            }
        }
    }
}
