// Stand-in of Refractored.Fab (FloatingActionButton): an image button with its colours; Show/Hide change its
// visibility, and attached to a list it hides as the list scrolls down and shows as it scrolls up.
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Refractored.Fab
{
	public interface IScrollDirectionListener : IJavaObject { void OnScrollDown (); void OnScrollUp (); }

	[Register ("com/refractored/fab/FloatingActionButton", DoNotGenerateAcw = true)]
	public class FloatingActionButton : ImageButton
	{
		public FloatingActionButton (Context context) : base (context) { }
		public FloatingActionButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public FloatingActionButton (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) { }

		public int ColorNormal { get; set; }
		public int ColorPressed { get; set; }
		public int ColorRipple { get; set; }
		public int Size { get; set; }
		public bool HasShadow { get; set; } = true;
		public bool IsVisible => Visibility == ViewStates.Visible;

		public void Show () => Show (true);
		public void Show (bool animate) => Visibility = ViewStates.Visible;
		public void Hide () => Hide (true);
		/// <summary>
		/// The animate flag is ignored and the button simply turns invisible, whereas the library
		/// slides it off the screen.
		/// </summary>
		public void Hide (bool animate) => Visibility = ViewStates.Invisible;

		public void AttachToListView (AbsListView listView, IScrollDirectionListener scrollDirectionListener = null, Java.Lang.Object onScrollListener = null)
		{
			int last = 0;
			listView.Scroll += (s, e) => {
				if (e.FirstVisibleItem > last) { Hide (); scrollDirectionListener?.OnScrollDown (); }
				else if (e.FirstVisibleItem < last) { Show (); scrollDirectionListener?.OnScrollUp (); }
				last = e.FirstVisibleItem;
			};
		}
	}
}
