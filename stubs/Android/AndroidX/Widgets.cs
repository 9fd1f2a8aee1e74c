// Stand-in of AndroidX's RecyclerView (adapter, view holder, layout managers, scroll listener),
// SwipeRefreshLayout, ViewPager with PagerAdapter, ViewPager2, DrawerLayout, CoordinatorLayout and
// NestedScrollView (the last two only hold their children). A RecyclerView lays out its items (at most AdapterView.MaxRows) as children on
// the UI queue when its adapter is set or notifies a change; a pager holds its current page only.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
	[Register ("androidx/recyclerview/widget/RecyclerView", DoNotGenerateAcw = true)]
	public class RecyclerView : ViewGroup
	{
		public const int NoPosition = -1, ScrollStateIdle = 0, ScrollStateDragging = 1, ScrollStateSettling = 2, Horizontal = 0, Vertical = 1;
		public const long NoId = -1;
		Adapter adapter;
		LayoutManager layout;
		bool pending;
		readonly List<ViewHolder> holders = new List<ViewHolder> ();
		readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener> ();

		public RecyclerView (Context context) : base (context) { }
		public RecyclerView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public RecyclerView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs) { }
		protected RecyclerView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public Adapter GetAdapter () => adapter;
		public void SetAdapter (Adapter a)
		{
			// Unlike RecyclerView, the replaced adapter gets no OnDetachedFromRecyclerView call.
			adapter?.Views.Remove (this);
			adapter = a;
			a?.Views.Add (this);
			a?.OnAttachedToRecyclerView (this);
			RequestRows ();
		}
		public void SwapAdapter (Adapter a, bool removeAndRecycleExistingViews) => SetAdapter (a);
		public LayoutManager GetLayoutManager () => layout;
		public void SetLayoutManager (LayoutManager l) { layout = l; if (l != null) l.Recycler = this; RequestRows (); }
		public bool HasFixedSize { get; private set; }
		public void SetHasFixedSize (bool hasFixedSize) => HasFixedSize = hasFixedSize;
		public bool NestedScrollingEnabled { get; set; } = true;
		/// <summary>
		/// Animators and decorations are dropped here, unlike RecyclerView, which applies them when
		/// it lays out and draws.
		/// </summary>
		public void SetItemAnimator (ItemAnimator animator) { }
		public void AddItemDecoration (ItemDecoration decor) { }
		public void AddOnScrollListener (OnScrollListener listener) => scrollListeners.Add (listener);
		public void RemoveOnScrollListener (OnScrollListener listener) => scrollListeners.Remove (listener);
		public void ClearOnScrollListeners () => scrollListeners.Clear ();
		public void SetOnScrollListener (OnScrollListener listener) { scrollListeners.Clear (); if (listener != null) scrollListeners.Add (listener); }
		/// <summary>
		/// Nothing here sets ScrollState, so it stays idle, whereas RecyclerView moves it through
		/// dragging and settling as it scrolls.
		/// </summary>
		public int ScrollState { get; private set; }
		public void ScrollToPosition (int position) { layout?.ScrollToPosition (position); Scrolled (0, 0); }
		public void SmoothScrollToPosition (int position) => ScrollToPosition (position);
		/// <summary>
		/// This only tells the scroll listeners: unlike RecyclerView, no rows move.
		/// </summary>
		public new void ScrollBy (int x, int y) => Scrolled (x, y);
		public void SmoothScrollBy (int dx, int dy) => Scrolled (dx, dy);
		void Scrolled (int dx, int dy) { foreach (var l in scrollListeners.ToArray ()) l.OnScrolled (this, dx, dy); }
		/// <summary>The user flings the list to its end: the scroll listeners hear of it (this is how more items load).</summary>
		public void ScrollToEnd ()
		{
			foreach (var l in scrollListeners.ToArray ()) l.OnScrollStateChanged (this, ScrollStateDragging);
			layout?.ScrollToPosition (Math.Max (0, holders.Count - 1));
			Scrolled (0, 1000);
			foreach (var l in scrollListeners.ToArray ()) l.OnScrollStateChanged (this, ScrollStateIdle);
		}

		public ViewHolder FindViewHolderForAdapterPosition (int position) => holders.FirstOrDefault (h => h.AdapterPosition == position);
		public ViewHolder FindViewHolderForLayoutPosition (int position) => FindViewHolderForAdapterPosition (position);
		public ViewHolder GetChildViewHolder (View child) => holders.FirstOrDefault (h => h.ItemView == child);
		public int GetChildAdapterPosition (View child) => GetChildViewHolder (child)?.AdapterPosition ?? NoPosition;
		public int GetChildLayoutPosition (View child) => GetChildAdapterPosition (child);

		internal void RequestRows ()
		{
			if (pending) return;
			pending = true;
			ActivityThread.Post (() => { pending = false; LayoutRows (); });
		}

		/// <summary>Makes the item views now: a view holder per item, bound to its position.</summary>
		public void LayoutRows ()
		{
			foreach (var h in holders)
				adapter?.OnViewRecycled (h);
			holders.Clear ();
			RemoveAllViews ();
			if (adapter == null || layout == null)
				return;
			// RecyclerView binds only the rows on screen and reuses holders; here every item up to
			// AdapterView.MaxRows gets a fresh holder, always with an empty payload list.
			for (int i = 0; i < Math.Min (adapter.ItemCount, Android.Widget.AdapterView.MaxRows); i++) {
				int type = adapter.GetItemViewType (i);
				var h = adapter.OnCreateViewHolder (this, type);
				h.AdapterPosition = i;
				h.ItemViewType = type;
				h.ItemId = adapter.GetItemId (i);
				adapter.OnBindViewHolder (h, i, new List<Java.Lang.Object> ());
				holders.Add (h);
				AddView (h.ItemView);
			}
		}

		[Register ("androidx/recyclerview/widget/RecyclerView$Adapter", DoNotGenerateAcw = true)]
		public abstract class Adapter : Java.Lang.Object
		{
			internal readonly List<RecyclerView> Views = new List<RecyclerView> ();
			protected Adapter () { }
			protected Adapter (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
			public abstract int ItemCount { get; }
			public abstract ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType);
			public abstract void OnBindViewHolder (ViewHolder holder, int position);
			public virtual void OnBindViewHolder (ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder (holder, position);
			public virtual int GetItemViewType (int position) => 0;
			public virtual long GetItemId (int position) => NoId;
			public bool HasStableIds { get; set; }
			public virtual void OnViewRecycled (Java.Lang.Object holder) { }
			public virtual void OnAttachedToRecyclerView (RecyclerView recyclerView) { }
			public virtual void OnDetachedFromRecyclerView (RecyclerView recyclerView) { }
			/// <summary>
			/// Any notification queues a full rebuild of the rows; RecyclerView updates only the
			/// named items and passes a NotifyItemChanged payload on to OnBindViewHolder, which
			/// never happens here.
			/// </summary>
			void Changed () { foreach (var v in Views) v.RequestRows (); }
			public void NotifyDataSetChanged () => Changed ();
			public void NotifyItemChanged (int position) => Changed ();
			public void NotifyItemChanged (int position, Java.Lang.Object payload) => Changed ();
			public void NotifyItemInserted (int position) => Changed ();
			public void NotifyItemRemoved (int position) => Changed ();
			public void NotifyItemMoved (int fromPosition, int toPosition) => Changed ();
			public void NotifyItemRangeChanged (int positionStart, int itemCount) => Changed ();
			public void NotifyItemRangeInserted (int positionStart, int itemCount) => Changed ();
			public void NotifyItemRangeRemoved (int positionStart, int itemCount) => Changed ();
		}

		[Register ("androidx/recyclerview/widget/RecyclerView$ViewHolder", DoNotGenerateAcw = true)]
		public abstract class ViewHolder : Java.Lang.Object
		{
			protected ViewHolder (View itemView) { ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException ("itemView may not be null"); }
			protected ViewHolder (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
			public View ItemView { get; }
			public int AdapterPosition { get; internal set; } = NoPosition;
			public int LayoutPosition => AdapterPosition;
			public int BindingAdapterPosition => AdapterPosition;
			public int AbsoluteAdapterPosition => AdapterPosition;
			public int Position => AdapterPosition;
			public int ItemViewType { get; internal set; }
			public long ItemId { get; internal set; } = NoId;
			public bool IsRecyclable { get; private set; } = true;
			public void SetIsRecyclable (bool recyclable) => IsRecyclable = recyclable;
		}

		[Register ("androidx/recyclerview/widget/RecyclerView$LayoutManager", DoNotGenerateAcw = true)]
		public abstract class LayoutManager : Java.Lang.Object
		{
			internal RecyclerView Recycler;
			internal int First;
			public int ChildCount => Recycler?.ChildCount ?? 0;
			public int ItemCount => Recycler?.GetAdapter ()?.ItemCount ?? 0;
			public View GetChildAt (int index) => Recycler?.GetChildAt (index);
			public View FindViewByPosition (int position) => Recycler?.FindViewHolderForAdapterPosition (position)?.ItemView;
			/// <summary>
			/// AndroidX's base LayoutManager ignores ScrollToPosition and cannot scroll either way;
			/// this stub records the position and scrolls vertically.
			/// </summary>
			public virtual void ScrollToPosition (int position) => First = Math.Max (0, position);
			public virtual bool CanScrollVertically () => true;
			public virtual bool CanScrollHorizontally () => false;
		}

		public class LayoutParams : MarginLayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
			public LayoutParams (ViewGroup.LayoutParams source) : base (source) { }
		}

		[Register ("androidx/recyclerview/widget/RecyclerView$OnScrollListener", DoNotGenerateAcw = true)]
		public abstract class OnScrollListener : Java.Lang.Object
		{
			public virtual void OnScrolled (RecyclerView recyclerView, int dx, int dy) { }
			public virtual void OnScrollStateChanged (RecyclerView recyclerView, int newState) { }
		}

		public abstract class ItemDecoration : Java.Lang.Object { }
		public abstract class ItemAnimator : Java.Lang.Object { }
	}

	/// <summary>Lays items in a column: the visible ones are those from the scrolled-to position on (a screen's worth, 10).</summary>
	[Register ("androidx/recyclerview/widget/LinearLayoutManager", DoNotGenerateAcw = true)]
	public class LinearLayoutManager : RecyclerView.LayoutManager
	{
		public const int Horizontal = 0, Vertical = 1;
		const int Screen = 10;
		public LinearLayoutManager (Context context) : this (context, Vertical, false) { }
		public LinearLayoutManager (Context context, int orientation, bool reverseLayout) { Orientation = orientation; ReverseLayout = reverseLayout; }
		public LinearLayoutManager (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this (context) { }
		public int Orientation { get; set; }
		public bool ReverseLayout { get; set; }
		public bool StackFromEnd { get; set; }
		/// <summary>
		/// This uses a fixed screen of 10 rows, not measured views: with 25 rows and First at 20,
		/// the last visible position is Math.Min (25, 30) - 1 = 24.
		/// </summary>
		int Last => Math.Min (ChildCount, First + Screen) - 1;
		public int FindFirstVisibleItemPosition () => ChildCount == 0 ? RecyclerView.NoPosition : Math.Min (First, ChildCount - 1);
		public int FindLastVisibleItemPosition () => ChildCount == 0 ? RecyclerView.NoPosition : Last;
		public int FindFirstCompletelyVisibleItemPosition () => FindFirstVisibleItemPosition ();
		public int FindLastCompletelyVisibleItemPosition () => FindLastVisibleItemPosition ();
		public void ScrollToPositionWithOffset (int position, int offset) => ScrollToPosition (position);
		public override bool CanScrollVertically () => Orientation == Vertical;
		public override bool CanScrollHorizontally () => Orientation == Horizontal;
	}

}

namespace AndroidX.SwipeRefreshLayout.Widget
{
	/// <summary>Pull to refresh: a tap on it (PerformClick) or Pull() is the user's pull.</summary>
	[Register ("androidx/swiperefreshlayout/widget/SwipeRefreshLayout", DoNotGenerateAcw = true)]
	public class SwipeRefreshLayout : ViewGroup
	{
		public SwipeRefreshLayout (Context context) : base (context) { }
		public SwipeRefreshLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected SwipeRefreshLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public bool Refreshing { get; set; }
		public event EventHandler Refresh;
		/// <summary>
		/// Each call adds a listener, and null removes none; SwipeRefreshLayout keeps one listener
		/// that each call replaces.
		/// </summary>
		public void SetOnRefreshListener (IOnRefreshListener l) { if (l != null) Refresh += (s, e) => l.OnRefresh (); }
		public void SetColorSchemeResources (params int[] colorResIds) { }
		public void SetColorSchemeColors (params int[] colors) { }
		public void SetProgressBackgroundColorSchemeResource (int colorRes) { }
		public void SetProgressViewOffset (bool scale, int start, int end) { }
		public void Pull () { if (!Enabled) return; Refreshing = true; Refresh?.Invoke (this, EventArgs.Empty); }
		public override bool PerformClick () { if (Refresh == null) return base.PerformClick (); Pull (); return true; }

		[Register ("androidx/swiperefreshlayout/widget/SwipeRefreshLayout$OnRefreshListener", "", "")]
		public interface IOnRefreshListener : IJavaObject { void OnRefresh (); }
	}
}

namespace AndroidX.ViewPager.Widget
{
	[Register ("androidx/viewpager/widget/PagerAdapter", DoNotGenerateAcw = true)]
	public abstract class PagerAdapter : Java.Lang.Object
	{
		public const int PositionUnchanged = -1, PositionNone = -2;
		internal readonly List<ViewPager> Pagers = new List<ViewPager> ();
		protected PagerAdapter () { }
		protected PagerAdapter (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public abstract int Count { get; }
		public abstract bool IsViewFromObject (View view, Java.Lang.Object @object);
		public virtual Java.Lang.Object InstantiateItem (ViewGroup container, int position) => throw new Java.Lang.Exception ("Required method instantiateItem was not overridden");
		public virtual void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object) => DestroyItem ((View) container, position, @object);
		/// <summary>
		/// AndroidX throws here, saying destroyItem was not overridden; this stub removes the page
		/// from the container when the page is a view.
		/// </summary>
		public virtual void DestroyItem (View container, int position, Java.Lang.Object @object) { if (@object is View v) (container as ViewGroup)?.RemoveView (v); }
		public virtual int GetItemPosition (Java.Lang.Object @object) => PositionUnchanged;
		public virtual Java.Lang.ICharSequence GetPageTitleFormatted (int position) => null;
		public virtual void StartUpdate (ViewGroup container) { }
		public virtual void FinishUpdate (ViewGroup container) { }
		public virtual void SetPrimaryItem (ViewGroup container, int position, Java.Lang.Object @object) { }
		public void NotifyDataSetChanged () { foreach (var p in Pagers) p.Populate (true); }
	}

	/// <summary>Holds the current page only: moving to another page destroys the old one and makes the new one.</summary>
	[Register ("androidx/viewpager/widget/ViewPager", DoNotGenerateAcw = true)]
	public class ViewPager : ViewGroup
	{
		PagerAdapter adapter;
		int current, pagePosition = -1;
		Java.Lang.Object page;
		readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener> ();
		public ViewPager (Context context) : base (context) { }
		public ViewPager (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected ViewPager (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public PagerAdapter Adapter
		{
			get => adapter;
			set {
				if (adapter != null) { if (page != null) adapter.DestroyItem (this, pagePosition, page); adapter.Pagers.Remove (this); }
				adapter = value; page = null; pagePosition = -1; current = 0;
				value?.Pagers.Add (this);
				ActivityThread.Post (() => Populate (false));
			}
		}
		/// <summary>
		/// This is ignored: ViewPager keeps this many pages alive on each side, while this stub
		/// keeps only the current one.
		/// </summary>
		public int OffscreenPageLimit { get; set; } = 1;
		public int PageMargin { get; set; }
		public int CurrentItem { get => current; set => SetCurrentItem (value, false); }
		public void SetCurrentItem (int item, bool smoothScroll)
		{
			if (adapter == null || item < 0) return;
			item = Math.Min (item, adapter.Count - 1);
			bool changed = item != current;
			current = item;
			Populate (false);
			if (!changed) return;
			foreach (var l in listeners.ToArray ()) l.OnPageSelected (item);
			PageSelected?.Invoke (this, new PageSelectedEventArgs (item));
		}
		public event EventHandler<PageSelectedEventArgs> PageSelected;
		/// <summary>
		/// These are never raised, and listeners get only OnPageSelected; ViewPager reports scroll
		/// progress too.
		/// </summary>
		public event EventHandler<PageScrolledEventArgs> PageScrolled;
		public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;
		public void AddOnPageChangeListener (IOnPageChangeListener listener) => listeners.Add (listener);
		public void RemoveOnPageChangeListener (IOnPageChangeListener listener) => listeners.Remove (listener);
		public void SetOnPageChangeListener (IOnPageChangeListener listener) { listeners.Clear (); AddOnPageChangeListener (listener); }
		public void ClearOnPageChangeListeners () => listeners.Clear ();
		public void SetPageTransformer (bool reverseDrawingOrder, IPageTransformer transformer) { }

		internal void Populate (bool dataChanged)
		{
			if (adapter == null || adapter.Count == 0) return;
			if (page != null && pagePosition == current && !(dataChanged && adapter.GetItemPosition (page) == PagerAdapter.PositionNone))
				return;
			adapter.StartUpdate (this);
			if (page != null) adapter.DestroyItem (this, pagePosition, page);
			page = adapter.InstantiateItem (this, current);
			pagePosition = current;
			adapter.SetPrimaryItem (this, current, page);
			adapter.FinishUpdate (this);
		}

		[Register ("androidx/viewpager/widget/ViewPager$OnPageChangeListener", "", "")]
		public interface IOnPageChangeListener : IJavaObject
		{
			void OnPageScrollStateChanged (int state);
			void OnPageScrolled (int position, float positionOffset, int positionOffsetPixels);
			void OnPageSelected (int position);
		}

		[Register ("androidx/viewpager/widget/ViewPager$PageTransformer", "", "")]
		public interface IPageTransformer : IJavaObject { void TransformPage (View page, float position); }

		public class PageSelectedEventArgs : EventArgs { public PageSelectedEventArgs (int position) { Position = position; } public int Position { get; } }
		public class PageScrolledEventArgs : EventArgs { public PageScrolledEventArgs (int position, float offset, int pixels) { Position = position; PositionOffset = offset; PositionOffsetPixels = pixels; } public int Position { get; } public float PositionOffset { get; } public int PositionOffsetPixels { get; } }
		public class PageScrollStateChangedEventArgs : EventArgs { public PageScrollStateChangedEventArgs (int state) { State = state; } public int State { get; } }
	}
}

namespace AndroidX.ViewPager2.Widget
{
	using AndroidX.RecyclerView.Widget;

	/// <summary>Shows the adapter's current item only, made and bound by the RecyclerView adapter.</summary>
	[Register ("androidx/viewpager2/widget/ViewPager2", DoNotGenerateAcw = true)]
	public sealed class ViewPager2 : ViewGroup
	{
		RecyclerView.Adapter adapter;
		int current;
		readonly List<OnPageChangeCallback> callbacks = new List<OnPageChangeCallback> ();
		public ViewPager2 (Context context) : base (context) { }
		public ViewPager2 (Context context, IAttributeSet attrs) : base (context, attrs) { }
		/// <summary>
		/// Adapter notifications do not reach this pager, so, unlike in ViewPager2, a data change
		/// does not redraw the page.
		/// </summary>
		public RecyclerView.Adapter Adapter { get => adapter; set { adapter = value; ActivityThread.Post (Show); } }
		public int CurrentItem { get => current; set => SetCurrentItem (value, false); }
		public int OffscreenPageLimit { get; set; }
		public int Orientation { get; set; }
		public bool UserInputEnabled { get; set; } = true;
		public void SetCurrentItem (int item, bool smoothScroll)
		{
			// ViewPager2 clamps an out-of-range item into the adapter's range; this stub ignores
			// it.
			if (adapter == null || item == current || item < 0 || item >= adapter.ItemCount) return;
			current = item;
			Show ();
			foreach (var c in callbacks.ToArray ()) c.OnPageSelected (item);
		}
		public void RegisterOnPageChangeCallback (OnPageChangeCallback callback) => callbacks.Add (callback);
		public void UnregisterOnPageChangeCallback (OnPageChangeCallback callback) => callbacks.Remove (callback);
		void Show ()
		{
			RemoveAllViews ();
			if (adapter == null || adapter.ItemCount == 0) return;
			var h = adapter.OnCreateViewHolder (this, adapter.GetItemViewType (current));
			adapter.OnBindViewHolder (h, current, new List<Java.Lang.Object> ());
			AddView (h.ItemView);
		}

		public abstract class OnPageChangeCallback : Java.Lang.Object
		{
			public virtual void OnPageSelected (int position) { }
			public virtual void OnPageScrolled (int position, float positionOffset, int positionOffsetPixels) { }
			public virtual void OnPageScrollStateChanged (int state) { }
		}
	}
}

namespace AndroidX.DrawerLayout.Widget
{
	/// <summary>Drawers are the children given a gravity; each is open or closed (a closed drawer is not printed as shown).</summary>
	[Register ("androidx/drawerlayout/widget/DrawerLayout", DoNotGenerateAcw = true)]
	public class DrawerLayout : ViewGroup
	{
		readonly HashSet<View> open = new HashSet<View> ();
		public DrawerLayout (Context context) : base (context) { }
		public DrawerLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected DrawerLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;
		public event EventHandler<DrawerClosedEventArgs> DrawerClosed;
		/// <summary>
		/// The gravity is ignored: the drawer is the last of two or more children, and opening or
		/// closing a gravity with no drawer does nothing here, while DrawerLayout throws an
		/// IllegalArgumentException.
		/// </summary>
		View Drawer (int gravity) => ChildCount > 1 ? GetChildAt (ChildCount - 1) : null;
		public bool IsDrawerOpen (View drawer) => open.Contains (drawer);
		public bool IsDrawerOpen (int gravity) => Drawer (gravity) is View d && IsDrawerOpen (d);
		public void OpenDrawer (View drawer) { if (drawer != null && open.Add (drawer)) DrawerOpened?.Invoke (this, new DrawerOpenedEventArgs (drawer)); }
		public void OpenDrawer (int gravity) => OpenDrawer (Drawer (gravity));
		public void CloseDrawer (View drawer) { if (drawer != null && open.Remove (drawer)) DrawerClosed?.Invoke (this, new DrawerClosedEventArgs (drawer)); }
		public void CloseDrawer (int gravity) => CloseDrawer (Drawer (gravity));
		public void CloseDrawers () { foreach (var d in open.ToArray ()) CloseDrawer (d); }
		/// <summary>
		/// Lock modes and drawer listeners are ignored here, unlike DrawerLayout.
		/// </summary>
		public void SetDrawerLockMode (int lockMode) { }
		public void AddDrawerListener (IDrawerListener listener) { }
		public class DrawerOpenedEventArgs : EventArgs { public DrawerOpenedEventArgs (View drawerView) { DrawerView = drawerView; } public View DrawerView { get; } }
		public class DrawerClosedEventArgs : EventArgs { public DrawerClosedEventArgs (View drawerView) { DrawerView = drawerView; } public View DrawerView { get; } }

		[Register ("androidx/drawerlayout/widget/DrawerLayout$DrawerListener", "", "")]
		public interface IDrawerListener : IJavaObject { }
	}
}

namespace AndroidX.CoordinatorLayout.Widget
{
	[Register ("androidx/coordinatorlayout/widget/CoordinatorLayout", DoNotGenerateAcw = true)]
	public class CoordinatorLayout : ViewGroup
	{
		public CoordinatorLayout (Context context) : base (context) { }
		public CoordinatorLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected CoordinatorLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}

namespace AndroidX.Core.Widget
{
	[Register ("androidx/core/widget/NestedScrollView", DoNotGenerateAcw = true)]
	public class NestedScrollView : Android.Widget.FrameLayout
	{
		public NestedScrollView (Context context) : base (context) { }
		public NestedScrollView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected NestedScrollView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		/// <summary>
		/// This returns true without scrolling; NestedScrollView scrolls to the edge and returns
		/// whether it moved.
		/// </summary>
		public bool FullScroll (FocusSearchDirection direction) => true;
		public void SmoothScrollTo (int x, int y) => ScrollTo (x, y);
	}
}
