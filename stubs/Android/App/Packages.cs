// Stand-in of the Android packages the app barely uses or names only in using lines:
// android.renderscript (a Gaussian blur done with SkiaSharp), ShapeDrawable, android.widget.Scroller, input connections, org.json's JSONObject, and one
// type each for android.transition, icu.text, text.format, telephony, speech, print, nfc,
// location, app.role and annotation; Xamarin.Android.Net's HTTP handler.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using SkiaSharp;

namespace Android.Renderscripts
{
	[Flags] public enum AllocationUsage { Script = 1, GraphicsTexture = 2 }

	public class RenderScript : Java.Lang.Object
	{
		public static RenderScript Create (Context context) => new RenderScript ();
		/// <summary>
		/// Does nothing in this stub.
		/// </summary>
		public void Destroy () { }
	}

	public class Element : Java.Lang.Object
	{
		public static Element U8_4 (RenderScript rs) => new Element ();
	}

	public class Type : Java.Lang.Object { }

	/// <summary>Memory holding a bitmap's pixels.</summary>
	public class Allocation : Java.Lang.Object
	{
		public enum MipmapControl { MipmapNone = 0, MipmapFull = 1, MipmapOnSyncToTexture = 2 }
		internal SKBitmap Pixels;
		public Type Type { get; } = new Type ();
		public static Allocation CreateFromBitmap (RenderScript rs, Bitmap b) => new Allocation { Pixels = b.Sk.Copy () };
		public static Allocation CreateFromBitmap (RenderScript rs, Bitmap b, MipmapControl mips, AllocationUsage usage) => CreateFromBitmap (rs, b);
		public static Allocation CreateTyped (RenderScript rs, Type type) => new Allocation ();
		public void CopyTo (Bitmap b)
		{
			using var canvas = new SKCanvas (b.Sk);
			canvas.Clear ();
			canvas.DrawBitmap (Pixels, 0, 0);
		}
		public void Destroy () { }
	}

	public class ScriptIntrinsicBlur : Java.Lang.Object
	{
		Allocation input;
		float radius = 5;
		public static ScriptIntrinsicBlur Create (RenderScript rs, Element e) => new ScriptIntrinsicBlur ();
		public void SetInput (Allocation ain) => input = ain;
		/// <summary>
		/// Any value is accepted, while RenderScript's SetRadius throws for a radius outside 0 to
		/// 25.
		/// </summary>
		public void SetRadius (float radius) => this.radius = radius;
		/// <summary>Blurs the input into the output (sigma about radius/2, as RenderScript's).</summary>
		public void ForEach (Allocation aout)
		{
			var src = input.Pixels;
			aout.Pixels = new SKBitmap (src.Info);
			using var canvas = new SKCanvas (aout.Pixels);
			using var paint = new SKPaint { ImageFilter = SKImageFilter.CreateBlur (radius / 2, radius / 2) };
			canvas.DrawBitmap (src, 0, 0, paint);
		}
	}

	public class ScriptGroup : Java.Lang.Object { }
	public class Sampler : Java.Lang.Object { }
}

namespace Android.Graphics
{
	public class ColorSpace : Java.Lang.Object { }
}

namespace Android.Graphics.Drawables
{
	/// <summary>A drawable drawn by its shape.</summary>
	[Register ("android/graphics/drawable/ShapeDrawable", DoNotGenerateAcw = true)]
	public class ShapeDrawable : Drawable
	{
		public ShapeDrawable () { }
		public ShapeDrawable (Shapes.Shape s) { Shape = s; }
		public Shapes.Shape Shape { get; set; }
		public Paint Paint { get; } = new Paint ();
		int w = -1, h = -1;
		public override int IntrinsicWidth => w;
		public override int IntrinsicHeight => h;
		public void SetIntrinsicWidth (int width) => w = width;
		public void SetIntrinsicHeight (int height) => h = height;
		public override void Draw (Canvas canvas) => Shape?.Draw (canvas, Paint);
		public void InvalidateSelf () { }
	}

}

namespace Android.Widget
{
	/// <summary>Scroll positions computed at once (the scroll is already over).</summary>
	[Register ("android/widget/Scroller", DoNotGenerateAcw = true)]
	public class Scroller : Java.Lang.Object
	{
		public Scroller (Context context) { }
		public Scroller (Context context, Views.Animations.IInterpolator interpolator) { }
		public int CurrX { get; private set; }
		public int CurrY { get; private set; }
		public bool IsFinished { get; private set; } = true;
		/// <summary>
		/// Jumps straight to the end and leaves IsFinished as it was, unlike Android, which
		/// animates over the duration.
		/// </summary>
		public virtual void StartScroll (int startX, int startY, int dx, int dy, int duration) { CurrX = startX + dx; CurrY = startY + dy; }
		public virtual void StartScroll (int startX, int startY, int dx, int dy) => StartScroll (startX, startY, dx, dy, 250);
		/// <summary>
		/// Always false, so no scroll is in progress; Android returns true until the animation
		/// ends.
		/// </summary>
		public bool ComputeScrollOffset () => false;
		public void ForceFinished (bool finished) => IsFinished = finished;
	}
}

namespace Android.Views.InputMethods
{
	[Flags] public enum ImeFlags { NoEnterAction = 1073741824, NoExtractUi = 268435456, NoFullscreen = 33554432 }

	[Register ("android/view/inputmethod/InputConnection", "", "")]
	public interface IInputConnection : IJavaObject { bool CommitText (Java.Lang.ICharSequence text, int newCursorPosition); }

	[Register ("android/view/inputmethod/EditorInfo", DoNotGenerateAcw = true)]
	public class EditorInfo : Java.Lang.Object
	{
		public ImeFlags ImeOptions;
		public Android.Text.InputTypes InputType;
	}
}

namespace Android.Widget
{
	public partial class TextView
	{
		public virtual Views.InputMethods.IInputConnection OnCreateInputConnection (Views.InputMethods.EditorInfo outAttrs)
		{
			if ((InputType & Android.Text.InputTypes.TextFlagMultiLine) != 0)
				outAttrs.ImeOptions |= Views.InputMethods.ImeFlags.NoEnterAction;
			outAttrs.InputType = InputType;
			// Always null here, where Android's TextView returns a connection for editable text.
			return null;
		}
	}
}

namespace Org.Json
{
	/// <summary>org.json's object over a string map.</summary>
	public class JSONObject : Java.Lang.Object
	{
		readonly Dictionary<string, object> map = new Dictionary<string, object> ();
		public JSONObject () { }
		public JSONObject (string json)
		{
			foreach (var p in System.Text.Json.JsonDocument.Parse (json).RootElement.EnumerateObject ())
				map [p.Name] = p.Value.ValueKind == System.Text.Json.JsonValueKind.String ? p.Value.GetString () : p.Value.GetRawText ();
		}
		public string GetString (string name) => map.TryGetValue (name, out var v) ? v?.ToString () : throw new JSONException ("No value for " + name);
		public string OptString (string name) => map.TryGetValue (name, out var v) ? v?.ToString () : "";
		public int GetInt (string name) => int.Parse (GetString (name));
		public bool Has (string name) => map.ContainsKey (name);
		/// <summary>
		/// A null value is stored as null here, while org.json's Put removes the name.
		/// </summary>
		public JSONObject Put (string name, Java.Lang.Object value) { map [name] = value?.ToString (); return this; }
		/// <summary>
		/// Every value is written as a JSON string, so numbers come out quoted, unlike org.json.
		/// </summary>
		public override string ToString () => System.Text.Json.JsonSerializer.Serialize (map);
	}

	public class JSONException : Java.Lang.Exception { public JSONException (string s) : base (s) { } }
}

namespace Android.Content.Res
{
	public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2, Square = 3 }
}

namespace Android.Transitions
{
	public static class TransitionManager { }
}

namespace Android.Icu.Text
{
	public class CaseMap : Java.Lang.Object { }
}

namespace Android.Text.Format
{
	public static class DateUtils { }
}

namespace Android.Telephony
{
	public class TelephonyManager : Java.Lang.Object { }
}

namespace Android.Speech
{
	public static class RecognizerIntent { }
}

namespace Android.Print
{
	public class PrintManager : Java.Lang.Object { }
}

namespace Android.Nfc
{
	public class NfcAdapter : Java.Lang.Object { }
}

namespace Android.Locations
{
	public class LocationManager : Java.Lang.Object { }
}

namespace Android.App.Roles
{
	public class RoleManager : Java.Lang.Object { }
}

namespace Android.Annotation
{
	public sealed class TargetApiAttribute : Attribute { }
}

namespace Java.Lang.Reflect
{
	public class Field : Java.Lang.Object
	{
		public bool Accessible { get; set; }
		/// <summary>
		/// Does nothing in this stub.
		/// </summary>
		public void Set (Java.Lang.Object obj, Java.Lang.Object value) { }
	}
}

namespace Java.Lang
{
	public class NoSuchFieldException : ReflectiveOperationException
	{
		public NoSuchFieldException (string message) : base (message) { }
	}

	public class ReflectiveOperationException : Exception
	{
		public ReflectiveOperationException (string message) : base (message) { }
	}
}

namespace Xamarin.Android.Net
{
	/// <summary>Xamarin's HTTP handler on Android's network stack: here the platform's own handler.</summary>
	public class AndroidMessageHandler : System.Net.Http.HttpClientHandler { }

	public class AndroidClientHandler : AndroidMessageHandler { }
}
