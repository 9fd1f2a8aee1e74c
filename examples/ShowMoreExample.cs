// ShowMoreTextView: a five-line text shown cut to two lines with a "more" label; a tap on the label
// shows it all with a "less" label, a second tap cuts it again.
using System;
using Android.App;
using Lanvovik.ShowMoreTextViewLib;

namespace Examples
{
	static class ShowMoreExample
	{
		public static void Run ()
		{
			var view = new ShowMoreTextView (Application.Context) { Text = "Week 20\nYour baby is as long as a banana\nSleep on your side.\nDrink water.\nWalk a little every day." };
			view.SetShowingLine (2);
			view.AddShowMoreText ("more");
			view.AddShowLessText ("less");
			Console.WriteLine ("collapsed:\n" + view.Text);
			view.PerformClick ();
			Console.WriteLine ("\nafter a tap on \"more\":\n" + view.Text);
			view.PerformClick ();
			Console.WriteLine ("\nafter a tap on \"less\":\n" + view.Text);
		}
	}
}
