// Stand-in of android.widget's adapters (BaseAdapter, BaseAdapter<T>, ArrayAdapter, ArrayAdapter<T>)
// and adapter views (AdapterView, ListView, GridView, Spinner). An adapter view lays out its rows as
// children (at most MaxRows) on the UI queue after its adapter is set or changes, so FindViewById
// reaches them and the device prints them; a spinner holds the selected row and reports the
// selection as Android does after layout.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	/// <summary>
	/// Imitates Android's adapters and adapter views: adapters keep items and notify registered
	/// observers, and an adapter view registers an observer, queues one row layout at a time, then
	/// builds each row by calling GetView with no view to reuse.
	/// </summary>
	[Register ("android/widget/Adapter", "", "")]
	public interface IAdapter : IJavaObject
	{
		int Count { get; }
		Java.Lang.Object GetItem (int position);
		long GetItemId (int position);
		View GetView (int position, View convertView, ViewGroup parent);
		int GetItemViewType (int position);
		int ViewTypeCount { get; }
		bool HasStableIds { get; }
		bool IsEmpty { get; }
		void RegisterDataSetObserver (DataSetObserver observer);
		void UnregisterDataSetObserver (DataSetObserver observer);
	}

	[Register ("android/widget/ListAdapter", "", "")]
	public interface IListAdapter : IAdapter
	{
		bool AreAllItemsEnabled ();
		bool IsEnabled (int position);
	}

	[Register ("android/widget/SpinnerAdapter", "", "")]
	public interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView (int position, View convertView, ViewGroup parent);
	}

	[Register ("android/widget/BaseAdapter", DoNotGenerateAcw = true)]
	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		readonly List<DataSetObserver> observers = new List<DataSetObserver> ();
		protected BaseAdapter () { }
		protected BaseAdapter (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem (int position);
		public abstract long GetItemId (int position);
		public abstract View GetView (int position, View convertView, ViewGroup parent);
		public virtual View GetDropDownView (int position, View convertView, ViewGroup parent) => GetView (position, convertView, parent);
		public virtual int GetItemViewType (int position) => 0;
		public virtual int ViewTypeCount => 1;
		public virtual bool HasStableIds => false;
		public virtual bool IsEmpty => Count == 0;
		public virtual bool AreAllItemsEnabled () => true;
		public virtual bool IsEnabled (int position) => true;
		public virtual void RegisterDataSetObserver (DataSetObserver observer) => observers.Add (observer);
		public virtual void UnregisterDataSetObserver (DataSetObserver observer) => observers.Remove (observer);
		public virtual void NotifyDataSetChanged () { foreach (var o in observers.ToArray ()) o.OnChanged (); }
		public virtual void NotifyDataSetInvalidated () { foreach (var o in observers.ToArray ()) o.OnInvalidated (); }
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		protected BaseAdapter () { }
		protected BaseAdapter (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public abstract T this [int position] { get; }
		public override Java.Lang.Object GetItem (int position) => JavaValue (this [position]);
		internal static Java.Lang.Object JavaValue (object o) => o as Java.Lang.Object ?? (o == null ? null : new Java.Lang.String (o.ToString ()));
	}

	/// <summary>Rows of items shown as text: a framework layout gives a TextView, an app layout its TextView.</summary>
	[Register ("android/widget/ArrayAdapter", DoNotGenerateAcw = true)]
	public class ArrayAdapter : BaseAdapter
	{
		readonly Context context;
		readonly int resource, textViewId;
		readonly List<object> items;
		int dropDownResource;
		public ArrayAdapter (Context context, int resource) : this (context, resource, 0, new List<object> ()) { }
		public ArrayAdapter (Context context, int resource, int textViewResourceId) : this (context, resource, textViewResourceId, new List<object> ()) { }
		/// <summary>
		/// The items are copied into a new list, unlike Android, which keeps the caller's list so
		/// that later changes to it show up, or wraps an array so that adding or removing throws.
		/// </summary>
		public ArrayAdapter (Context context, int resource, Java.Lang.Object[] objects) : this (context, resource, 0, objects.Cast<object> ().ToList ()) { }
		public ArrayAdapter (Context context, int resource, System.Collections.IList objects) : this (context, resource, 0, objects.Cast<object> ().ToList ()) { }
		public ArrayAdapter (Context context, int resource, int textViewResourceId, System.Collections.IList objects) : this (context, resource, textViewResourceId, objects.Cast<object> ().ToList ()) { }
		ArrayAdapter (Context context, int resource, int textViewId, List<object> items) { this.context = context; this.resource = resource; this.textViewId = textViewId; this.items = items; dropDownResource = resource; }
		protected ArrayAdapter (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		internal List<object> Items => items;
		public Context Context => context;
		public override int Count => items.Count;
		public override Java.Lang.Object GetItem (int position) => BaseAdapter<object>.JavaValue (items [position]);
		public override long GetItemId (int position) => position;
		public void SetDropDownViewResource (int resource) => dropDownResource = resource;
		public bool SetNotifyOnChange (bool notifyOnChange) => notify = notifyOnChange;
		bool notify = true;
		void Changed () { if (notify) NotifyDataSetChanged (); }
		internal void AddItem (object item) { items.Add (item); Changed (); }
		internal void InsertItem (object item, int index) { items.Insert (index, item); Changed (); }
		internal void RemoveItem (object item) { items.Remove (item); Changed (); }
		internal int PositionOf (object item) => items.IndexOf (item);
		public void Clear () { items.Clear (); Changed (); }
		public override void NotifyDataSetChanged () { notify = true; base.NotifyDataSetChanged (); }
		public override View GetView (int position, View convertView, ViewGroup parent) => Row (position, resource, parent);
		public override View GetDropDownView (int position, View convertView, ViewGroup parent) => Row (position, dropDownResource, parent);

		View Row (int position, int layout, ViewGroup parent)
		{
			var c = context ?? parent?.Context;
			// Any framework layout is replaced by a bare TextView with id Text1 rather than
			// inflated as Android does, and convertView is never reused.
			View row = layout == 0 || Resource.IsFramework (layout) ? new TextView (c) { Id = Resource.Id.Text1 } : LayoutInflater.From (c).Inflate (layout, parent, false);
			// Android throws when a row has no TextView; here such a row is returned with no text
			// set.
			var text = textViewId != 0 ? row.FindViewById (textViewId) as TextView : row as TextView ?? Find<TextView> (row);
			if (text != null)
				text.Text = items [position]?.ToString () ?? "";
			return row;
		}

		static T Find<T> (View v) where T : View
		{
			if (v is T t) return t;
			if (v is ViewGroup g)
				for (int i = 0; i < g.ChildCount; i++)
					if (Find<T> (g.GetChildAt (i)) is T found) return found;
			return null;
		}

		public static ArrayAdapter CreateFromResource (Context context, int textArrayResId, int textViewResId)
			=> new ArrayAdapter (context, textViewResId, context.Resources.GetStringArray (textArrayResId));
	}

	public class ArrayAdapter<T> : ArrayAdapter
	{
		public ArrayAdapter (Context context, int resource) : base (context, resource) { }
		public ArrayAdapter (Context context, int textViewResourceId, T[] objects) : base (context, textViewResourceId, (System.Collections.IList) objects.ToList ()) { }
		public ArrayAdapter (Context context, int textViewResourceId, IList<T> objects) : base (context, textViewResourceId, (System.Collections.IList) objects.ToList ()) { }
		public ArrayAdapter (Context context, int resource, int textViewResourceId, IList<T> objects) : base (context, resource, textViewResourceId, (System.Collections.IList) objects.ToList ()) { }
		public ArrayAdapter (Context context, int resource, int textViewResourceId, T[] objects) : base (context, resource, textViewResourceId, (System.Collections.IList) objects.ToList ()) { }
		protected ArrayAdapter (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public new T GetItem (int position) => (T) Items [position];
		public void Add (T item) => AddItem (item);
		/// <summary>
		/// Notifies even after SetNotifyOnChange(false), as Sort does, whereas Android's
		/// ArrayAdapter notifies here only while notify-on-change is on.
		/// </summary>
		public void AddAll (ICollection<T> collection) { foreach (var i in collection) Items.Add (i); NotifyDataSetChanged (); }
		public void Insert (T item, int index) => InsertItem (item, index);
		public void Remove (T item) => RemoveItem (item);
		public int GetPosition (T item) => PositionOf (item);
		public void Sort (IComparer<T> comparer) { var sorted = Items.Cast<T> ().OrderBy (x => x, comparer).ToList (); Items.Clear (); Items.AddRange (sorted.Cast<object> ()); NotifyDataSetChanged (); }
	}

	[Register ("android/widget/AdapterView", DoNotGenerateAcw = true)]
	public abstract class AdapterView : ViewGroup
	{
		/// <summary>Rows laid out at most (a screen shows fewer; the rest are not made).</summary>
		public const int MaxRows = 60;
		public const int InvalidPosition = -1;
		protected AdapterView (Context context) : base (context) { }
		protected AdapterView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected AdapterView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		internal abstract IAdapter RawAdapter { get; }
		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;
		public event EventHandler<NothingSelectedEventArgs> NothingSelected;
		public int Count => RawAdapter?.Count ?? 0;
		/// <summary>
		/// Fixed at 0 here, as there is no scrolling.
		/// </summary>
		public int FirstVisiblePosition => 0;
		public int LastVisiblePosition => Math.Min (Count, MaxRows) - 1;
		public Java.Lang.Object GetItemAtPosition (int position) => RawAdapter?.GetItem (position);
		public long GetItemIdAtPosition (int position) => RawAdapter?.GetItemId (position) ?? -1;
		public View EmptyView { get; set; }

		public virtual bool PerformItemClick (View view, int position, long id)
		{
			if (ItemClick == null)
				return false;
			ItemClick (this, new ItemClickEventArgs (this, view, position, id));
			return true;
		}
		public bool PerformItemLongClick (View view, int position, long id)
		{
			var e = new ItemLongClickEventArgs (true, this, view, position, id);
			ItemLongClick?.Invoke (this, e);
			return ItemLongClick != null && e.Handled;
		}
		internal void RaiseSelected (View view, int position) => ItemSelected?.Invoke (this, new ItemSelectedEventArgs (this, view, position, GetItemIdAtPosition (position)));
		internal void RaiseNothingSelected () => NothingSelected?.Invoke (this, new NothingSelectedEventArgs (this));

		// ---- rows, laid out on the UI queue when the adapter is set or changes ----
		bool pending;
		Observer observer;
		internal void Watch (IAdapter old, IAdapter adapter)
		{
			if (old != null && observer != null) old.UnregisterDataSetObserver (observer);
			adapter?.RegisterDataSetObserver (observer ??= new Observer (this));
			RequestRows ();
		}
		internal void RequestRows ()
		{
			if (pending) return;
			pending = true;
			App.ActivityThread.Post (() => { pending = false; LayoutRows (); });
		}
		/// <summary>Makes the rows now (the device calls it before printing).</summary>
		public virtual void LayoutRows ()
		{
			RemoveAllViews ();
			var a = RawAdapter;
			// Android passes recycled views as convertView; here every row is made anew with null.
			for (int i = 0; a != null && i < Math.Min (a.Count, MaxRows); i++)
				AddView (a.GetView (i, null, this));
			if (EmptyView != null)
				EmptyView.Visibility = Count == 0 ? ViewStates.Visible : ViewStates.Gone;
		}

		sealed class Observer : DataSetObserver
		{
			readonly AdapterView v;
			public Observer (AdapterView v) { this.v = v; }
			public override void OnChanged () => v.RequestRows ();
			public override void OnInvalidated () => v.RequestRows ();
		}

		[Register ("android/widget/AdapterView$OnItemClickListener", "", "")]
		public interface IOnItemClickListener : IJavaObject { void OnItemClick (AdapterView parent, View view, int position, long id); }

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs (AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}
		public class ItemLongClickEventArgs : EventArgs
		{
			public ItemLongClickEventArgs (bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; }
			public bool Handled { get; set; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}
		public class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs (AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}
		public class NothingSelectedEventArgs : EventArgs
		{
			public NothingSelectedEventArgs (AdapterView parent) { Parent = parent; }
			public AdapterView Parent { get; }
		}
	}

	public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
	{
		T adapter;
		protected AdapterView (Context context) : base (context) { }
		protected AdapterView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected AdapterView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public virtual T Adapter { get => adapter; set { var old = adapter; adapter = value; Watch (old, value); } }
		internal override IAdapter RawAdapter => adapter;
		public void SetOnItemClickListener (IOnItemClickListener l) { if (l != null) ItemClick += (s, e) => l.OnItemClick (this, e.View, e.Position, e.Id); }
	}

	[Register ("android/widget/AbsListView", DoNotGenerateAcw = true)]
	public abstract class AbsListView : AdapterView<IListAdapter>
	{
		protected AbsListView (Context context) : base (context) { }
		protected AbsListView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected AbsListView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public ChoiceMode ChoiceMode { get; set; }
		public bool FastScrollEnabled { get; set; }
		public bool SmoothScrollbarEnabled { get; set; }
		public bool StackFromBottom { get; set; }
		public TranscriptMode TranscriptMode { get; set; }
		public event EventHandler<ScrollEventArgs> Scroll;
		public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;
		/// <summary>
		/// Scrolling and selection on a list do nothing here, and Scroll and ScrollStateChanged are
		/// never raised.
		/// </summary>
		public void SmoothScrollToPosition (int position) { }
		public bool RequestFocusFromTouch () => RequestFocus ();
		public void InvalidateViews () => RequestRows ();
		public void SetSelection (int position) { }
		public void SetSelectionFromTop (int position, int y) { }
		public class ScrollEventArgs : EventArgs { public AbsListView View; public int FirstVisibleItem, VisibleItemCount, TotalItemCount; }
		public class ScrollStateChangedEventArgs : EventArgs { public AbsListView View; public ScrollState ScrollState; }
	}

	public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }
	public enum TranscriptMode { Disabled = 0, Normal = 1, AlwaysScroll = 2 }
	public enum ScrollState { Idle = 0, TouchScroll = 1, Fling = 2 }

	[Register ("android/widget/ListView", DoNotGenerateAcw = true)]
	public class ListView : AbsListView
	{
		readonly List<View> headers = new List<View> (), footers = new List<View> ();
		public ListView (Context context) : base (context) { }
		public ListView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ListView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs) { }
		protected ListView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public int DividerHeight { get; set; }
		public Graphics.Drawables.Drawable Divider { get; set; }
		public int HeaderViewsCount => headers.Count;
		public void AddHeaderView (View v) { headers.Add (v); RequestRows (); }
		public void AddFooterView (View v) { footers.Add (v); RequestRows (); }
		public bool RemoveFooterView (View v) { RequestRows (); return footers.Remove (v); }
		public bool RemoveHeaderView (View v) { RequestRows (); return headers.Remove (v); }
		public override void LayoutRows ()
		{
			// Headers go before the rows and footers after, but Count and GetItemAtPosition come
			// from the app's adapter alone, whereas Android wraps it so headers and footers count
			// as positions.
			base.LayoutRows ();
			for (int i = 0; i < headers.Count; i++) AddView (headers [i], i);
			foreach (var f in footers) AddView (f);
		}
		/// <summary>A tap on a row: ItemClick with the row's view (headers counted, as Android does).</summary>
		public bool ClickRow (int position) => PerformItemClick (GetChildAt (position), position, GetItemIdAtPosition (position - headers.Count));
	}

	[Register ("android/widget/AbsSpinner", DoNotGenerateAcw = true)]
	public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
	{
		int selected = InvalidPosition, reported = InvalidPosition;
		protected AbsSpinner (Context context) : base (context) { }
		protected AbsSpinner (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected AbsSpinner (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public override ISpinnerAdapter Adapter { get => base.Adapter; set { selected = value != null && value.Count > 0 ? 0 : InvalidPosition; base.Adapter = value; } }
		public int SelectedItemPosition => selected;
		public long SelectedItemId => selected < 0 ? long.MinValue : GetItemIdAtPosition (selected);
		public Java.Lang.Object SelectedItem => selected < 0 ? null : GetItemAtPosition (selected);
		public View SelectedView => GetChildAt (0);
		public void SetSelection (int position) => SetSelection (position, false);
		/// <summary>
		/// The animate flag is ignored.
		/// </summary>
		public void SetSelection (int position, bool animate)
		{
			if (position >= 0 && (position < Count || HasRow (position))) { selected = position; RequestRows (); }
		}
		// Android does not bound the selection by Count: an adapter may serve a row past it (the hint row of a hint spinner).
		bool HasRow (int position) { try { return Adapter?.GetItem (position) != null; } catch { return false; } }
		/// <summary>Shows the selected row; reports a changed selection (including the first) as Android does after layout.</summary>
		public override void LayoutRows ()
		{
			RemoveAllViews ();
			if (selected >= Count && !HasRow (selected)) selected = Count > 0 ? 0 : InvalidPosition;
			if (selected < 0 && Count > 0) selected = 0;
			if (selected >= 0)
				AddView (Adapter.GetView (selected, null, this));
			if (selected == reported)
				return;
			reported = selected;
			if (selected >= 0) RaiseSelected (GetChildAt (0), selected); else RaiseNothingSelected ();
		}
	}

	[Register ("android/widget/Spinner", DoNotGenerateAcw = true)]
	public class Spinner : AbsSpinner
	{
		public Spinner (Context context) : base (context) { }
		public Spinner (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public Spinner (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs) { }
		protected Spinner (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public string Prompt { get; set; }
		public int DropDownWidth { get; set; }
		public GravityFlags Gravity { get; set; }
		public void SetPopupBackgroundResource (int resId) { }
		public void SetPopupBackgroundDrawable (Graphics.Drawables.Drawable background) { }
	}
}

namespace Android.Database
{
	[Register ("android/database/DataSetObserver", DoNotGenerateAcw = true)]
	public abstract class DataSetObserver : Java.Lang.Object
	{
		public virtual void OnChanged () { }
		public virtual void OnInvalidated () { }
	}
}
