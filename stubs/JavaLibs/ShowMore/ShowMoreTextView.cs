// Stand-in of the Java side of showmoretextview (com/lanvovik/showmoretextview/ShowMoreTextView): a
// text view that keeps its full text and shows it cut to a number of lines (split on '\n') or of
// characters, followed by "..." and a clickable "show more" label; clicking the label shows the whole
// text with a "show less" label, whose click cuts it again. Text within the limit stays whole, unlabelled.
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Util;
using Android.Widget;

namespace JavaLibs.ShowMore
{
	[JavaClass ("com/lanvovik/showmoretextview/ShowMoreTextView")]
	public class ShowMoreTextView
	{
		int lines, chars; // the limit set last counts; 0 = none
		string moreLabel = "Show more", lessLabel = "Show less", full;
		int moreColor = unchecked ((int) 0xff2196f3), lessColor = unchecked ((int) 0xff2196f3);
		bool expanded, applying;
		TextView view;

		public ShowMoreTextView (Context context) { }
		public ShowMoreTextView (Context context, IAttributeSet attrs) { }

		public void setShowingLine (int lineNumber) { lines = lineNumber; chars = 0; Refresh (); }
		public void setShowingChar (int character) { chars = character; lines = 0; Refresh (); }
		public void addShowMoreText (string text) { moreLabel = text ?? ""; Refresh (); }
		public void addShowLessText (string text) { lessLabel = text ?? ""; Refresh (); }
		public void setShowMoreColor (int color) { moreColor = color; Refresh (); }
		public void setShowLessTextColor (int color) { lessColor = color; Refresh (); }

		// Nothing lays the view out here, so instead of waiting for a layout pass the Java side reacts
		// to the text: at its first call it takes the peer's current text as the full text and listens
		// to the peer's TextChanged, so a text the app sets later becomes the new full text and is cut
		// at once. Its own SetText calls (applying) are not taken as new text.
		void Refresh ()
		{
			if (view == null) {
				if ((view = JavaBridge.PeerOf (this) as TextView) == null)
					return;
				full = view.Text;
				view.TextChanged += (s, e) => {
					if (!applying) { full = view.Text; expanded = false; Refresh (); }
				};
			}
			string cut = Cut (full);
			if (cut == null) {
				if (view.TextFormatted != null || view.Text != full)
					Show (full, null, 0);
			} else if (expanded)
				Show (full + " ", lessLabel, lessColor);
			else
				Show (cut + "... ", moreLabel, moreColor);
		}

		/// <summary>The part of the text within the limit, or null when the whole text fits.</summary>
		string Cut (string text)
		{
			if (chars > 0)
				return text.Length > chars ? text.Substring (0, chars) : null;
			var all = text.Split ('\n');
			return lines > 0 && all.Length > lines ? string.Join ("\n", all, 0, lines) : null;
		}

		void Show (string body, string label, int color)
		{
			applying = true;
			try {
				if (label == null) {
					view.SetText (body, TextView.BufferType.Normal);
					return;
				}
				var s = new SpannableString (body + label);
				s.SetSpan (new ForegroundColorSpan (color), body.Length, s.Length (), SpanTypes.ExclusiveExclusive);
				s.SetSpan (new Toggle (this), body.Length, s.Length (), SpanTypes.ExclusiveExclusive);
				view.SetText (s, TextView.BufferType.Spannable);
				view.MovementMethod = LinkMovementMethod.Instance;
			} finally {
				applying = false;
			}
		}

		/// <summary>The label's click: expands or collapses the text.</summary>
		sealed class Toggle : ClickableSpan
		{
			readonly ShowMoreTextView owner;
			public Toggle (ShowMoreTextView owner) { this.owner = owner; }
			public override void OnClick (Android.Views.View widget) { owner.expanded = !owner.expanded; owner.Refresh (); }
		}
	}
}
