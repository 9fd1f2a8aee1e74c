// Stand-in of java.util.regex (Pattern, Matcher over System.Text.RegularExpressions), java.util.UUID,
// and the java.* namespaces the app only names in using lines (java.net, java.nio, java.security,
// java.util.zip, java.lang.ref, java.lang.reflect), each with the type that stands there.
using System;
using Android.Runtime;

namespace Java.Util.Regex
{
	[Flags] public enum RegexOptions { CaseInsensitive = 2, Multiline = 8, Dotall = 32, UnicodeCase = 64, Comments = 4, Literal = 16 }

	[Register ("java/util/regex/Pattern", DoNotGenerateAcw = true)]
	public sealed class Pattern : Java.Lang.Object
	{
		internal readonly System.Text.RegularExpressions.Regex Regex;
		Pattern (string pattern, RegexOptions flags)
		{
			// Only these three flags are mapped; Comments, Literal and UnicodeCase are ignored,
			// unlike Java.
			var o = System.Text.RegularExpressions.RegexOptions.None;
			if (flags.HasFlag (RegexOptions.CaseInsensitive)) o |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;
			if (flags.HasFlag (RegexOptions.Multiline)) o |= System.Text.RegularExpressions.RegexOptions.Multiline;
			if (flags.HasFlag (RegexOptions.Dotall)) o |= System.Text.RegularExpressions.RegexOptions.Singleline;
			Regex = new System.Text.RegularExpressions.Regex (pattern, o);
		}
		public static Pattern Compile (string regex) => new Pattern (regex, 0);
		public static Pattern Compile (string regex, RegexOptions flags) => new Pattern (regex, flags);
		public Matcher Matcher (string input) => new Matcher (this, input ?? "");
		public Matcher Matcher (Java.Lang.ICharSequence input) => Matcher (input?.ToString ());
		public static bool Matches (string regex, string input) => Compile ("^(?:" + regex + ")$").Matcher (input).Find ();
		public override string ToString () => Regex.ToString ();
	}

	[Register ("java/util/regex/Matcher", DoNotGenerateAcw = true)]
	public sealed class Matcher : Java.Lang.Object
	{
		readonly Pattern pattern;
		readonly string input;
		System.Text.RegularExpressions.Match match;
		internal Matcher (Pattern pattern, string input) { this.pattern = pattern; this.input = input; }
		public bool Find ()
		{
			match = match == null ? pattern.Regex.Match (input) : match.NextMatch ();
			return match.Success;
		}
		/// <summary>
		/// Unlike Java's matches, this leaves Group, Start and End as the last Find set them.
		/// </summary>
		public bool Matches () => pattern.Regex.Match (input) is var m && m.Success && m.Index == 0 && m.Length == input.Length;
		public string Group () => match?.Value;
		public string Group (int group) => match?.Groups [group].Value;
		public int Start () => match?.Index ?? -1;
		public int End () => match == null ? -1 : match.Index + match.Length;
		/// <summary>
		/// Every '$' except in "$0" becomes literal, so "$1" stays as text, where Java substitutes
		/// group 1.
		/// </summary>
		public string ReplaceAll (string replacement) => pattern.Regex.Replace (input, replacement.Replace ("$", "$$").Replace ("$$0", "$0"));
	}
}

namespace Java.Util
{
	public sealed class UUID : Java.Lang.Object
	{
		readonly Guid g;
		UUID (Guid g) { this.g = g; }
		public static UUID RandomUUID () => new UUID (Guid.NewGuid ());
		public static UUID FromString (string name) => new UUID (Guid.Parse (name));
		public override string ToString () => g.ToString ();
	}
}

namespace Java.Net { public class URL : Java.Lang.Object { } }
namespace Java.Nio { public class ByteBuffer : Java.Lang.Object { } }
namespace Java.Security { public class MessageDigest : Java.Lang.Object { } }
namespace Java.Util.Zip { public class CRC32 : Java.Lang.Object { } }
namespace Java.Lang.Ref { public class WeakReference : Java.Lang.Object { } }
