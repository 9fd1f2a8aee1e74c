// Stand-in of android.text's SpannableString, ISpanned, ISpannable and SpanTypes, as ShowMoreTextView's
// Java side uses them: text with spans (colour, clickable label) set on a TextView.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.Text
{
	public enum SpanTypes { InclusiveExclusive = 17, InclusiveInclusive = 18, ExclusiveExclusive = 33, ExclusiveInclusive = 34 }

	public interface ISpanned : Java.Lang.ICharSequence
	{
		Java.Lang.Object[] GetSpans (int start, int end, Java.Lang.Class type);
		int GetSpanStart (Java.Lang.Object tag);
		int GetSpanEnd (Java.Lang.Object tag);
	}

	public interface ISpannable : ISpanned
	{
		void SetSpan (Java.Lang.Object what, int start, int end, SpanTypes flags);
		void RemoveSpan (Java.Lang.Object what);
	}

	[Register ("android/text/SpannableString", DoNotGenerateAcw = true)]
	public class SpannableString : Java.Lang.Object, ISpannable
	{
		readonly string text;
		readonly List<(Java.Lang.Object what, int start, int end)> spans = new List<(Java.Lang.Object, int, int)> ();
		public SpannableString (string source) { text = source ?? ""; }
		public SpannableString (Java.Lang.ICharSequence source) : this (source?.ToString ()) { }

		public int Length () => text.Length;
		public char CharAt (int index) => text [index];
		/// <summary>
		/// The copy has no spans, unlike Android, which copies the spans that fall in the range.
		/// </summary>
		public Java.Lang.ICharSequence SubSequenceFormatted (int start, int end) => new SpannableString (text.Substring (start, end - start));
		public IEnumerator<char> GetEnumerator () => text.GetEnumerator ();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () => text.GetEnumerator ();
		public override string ToString () => text;

		/// <summary>
		/// Flags are dropped and the range is not checked, unlike Android, which keeps the flags
		/// and throws IndexOutOfBoundsException for a range outside the text.
		/// </summary>
		public void SetSpan (Java.Lang.Object what, int start, int end, SpanTypes flags) { RemoveSpan (what); spans.Add ((what, start, end)); }
		public void RemoveSpan (Java.Lang.Object what) => spans.RemoveAll (s => s.what == what);
		public int GetSpanStart (Java.Lang.Object tag) => spans.FirstOrDefault (s => s.what == tag, (null, -1, -1)).start;
		public int GetSpanEnd (Java.Lang.Object tag) => spans.FirstOrDefault (s => s.what == tag, (null, -1, -1)).end;
		/// <summary>The spans overlapping [start, end], of the Java class <paramref name="type"/> (all when null).</summary>
		public Java.Lang.Object[] GetSpans (int start, int end, Java.Lang.Class type)
			=> spans.Where (s => s.start <= end && s.end >= start && (type == null || JavaBridge.IsInstanceOf (s.what, type.Ref))).Select (s => s.what).ToArray ();
	}
}
