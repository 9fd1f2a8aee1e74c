// ShowMoreTextView binding: a text cut to a number of lines or characters, with a "more" label
// that expands it and a "less" label that cuts it again.
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Lanvovik.ShowMoreTextViewLib;
using Xunit;

namespace DraroVo.Tests.Libraries
{
	[Collection ("host")]
	public class ShowMoreTextViewTests
	{
		[Fact]
		public void TenLinesShowTwoAndMoreThenExpandAndCollapse ()
		{
			const string ten = "1\n2\n3\n4\n5\n6\n7\n8\n9\n10";
			var view = new ShowMoreTextView (Application.Context) { Text = ten };
			// The view is limited to 2 lines, so the text becomes the kept lines, then "... " and
			// then the more label.
			view.SetShowingLine (2);
			view.AddShowMoreText ("more");
			view.AddShowLessText ("less");
			view.SetShowMoreColor (Color.ParseColor ("#ff0000").ToArgb ());
			view.SetShowLessTextColor (Color.ParseColor ("#0000ff").ToArgb ());
			Assert.Equal ("1\n2... more", view.Text);
			// The more label carries the only ForegroundColorSpan, in the chosen red.
			var label = ((ISpanned) view.TextFormatted).GetSpans (0, view.Text.Length, null).OfType<ForegroundColorSpan> ().Single ();
			Assert.Equal (Color.ParseColor ("#ff0000").ToArgb (), label.ForegroundColor);
			// A click expands the view to the full text plus " less" and reports true; a second
			// click cuts it back.
			Assert.True (view.PerformClick ());
			Assert.Equal (ten + " less", view.Text);
			view.PerformClick ();
			Assert.Equal ("1\n2... more", view.Text);
		}

		[Fact]
		public void TextWithinTheCharLimitKeepsNoLabelAndLaterLongerTextIsCut ()
		{
			var view = new ShowMoreTextView (Application.Context);
			// With a 10 character limit, a short text keeps no label and a click returns false; a
			// longer text is cut after 10 characters, "a text lon".
			view.SetShowingChar (10);
			view.AddShowMoreText ("more");
			view.Text = "short";
			Assert.Equal ("short", view.Text);
			Assert.False (view.PerformClick ());
			view.Text = "a text longer than ten";
			Assert.Equal ("a text lon... more", view.Text);
		}
	}
}
