// Stand-in of android.text's input types, TextUtils, Editable and TextWatcher, Linkify, key listeners, and of
// android.webkit: a WebView that keeps the address (or data) it was given and tells its clients
// that the page started and finished loading; nothing is fetched or drawn.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Text
{
	[Flags]
	public enum InputTypes
	{
		Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
		TextVariationEmailAddress = 32, TextVariationPassword = 128, TextVariationVisiblePassword = 144, TextVariationPersonName = 96,
		TextVariationUri = 16, TextFlagMultiLine = 131072, TextFlagNoSuggestions = 524288, TextFlagCapSentences = 16384,
		NumberFlagDecimal = 8192, NumberFlagSigned = 4096, NumberVariationPassword = 16,
	}

	internal static class InputTypesParser
	{
		static readonly Dictionary<string, InputTypes> names = new Dictionary<string, InputTypes> {
			["text"] = InputTypes.ClassText, ["number"] = InputTypes.ClassNumber, ["phone"] = InputTypes.ClassPhone, ["datetime"] = InputTypes.ClassDatetime,
			["textPassword"] = InputTypes.ClassText | InputTypes.TextVariationPassword, ["textVisiblePassword"] = InputTypes.ClassText | InputTypes.TextVariationVisiblePassword,
			["textEmailAddress"] = InputTypes.ClassText | InputTypes.TextVariationEmailAddress, ["textMultiLine"] = InputTypes.ClassText | InputTypes.TextFlagMultiLine,
			["numberPassword"] = InputTypes.ClassNumber | InputTypes.NumberVariationPassword, ["numberDecimal"] = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal,
			["textPersonName"] = InputTypes.ClassText | InputTypes.TextVariationPersonName, ["textUri"] = InputTypes.ClassText | InputTypes.TextVariationUri,
		};
		public static InputTypes Parse (string s)
		{
			InputTypes t = 0;
			foreach (var part in s.Split ('|'))
				t |= names.TryGetValue (part.Trim (), out var v) ? v : InputTypes.ClassText;
			return t;
		}
	}

	public static class TextUtils
	{
		public static bool IsEmpty (string str) => string.IsNullOrEmpty (str);
		public static bool IsEmpty (Java.Lang.ICharSequence str) => str == null || str.Length () == 0;
		public static string Join (string delimiter, IEnumerable<string> tokens) => string.Join (delimiter, tokens);

	}

	public interface IEditable : Java.Lang.ICharSequence
	{
		void Clear ();
		IEditable Append (string text);
	}

	internal sealed class Editable : Java.Lang.Object, IEditable
	{
		string text;
		public Editable (string text) { this.text = text ?? ""; }
		public int Length () => text.Length;
		public char CharAt (int index) => text [index];
		public Java.Lang.ICharSequence SubSequenceFormatted (int start, int end) => new Java.Lang.String (text.Substring (start, end - start));
		public IEnumerator<char> GetEnumerator () => text.GetEnumerator ();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () => text.GetEnumerator ();
		public void Clear () => text = "";
		public IEditable Append (string s) { text += s; return this; }
		public override string ToString () => text;
	}

	[Register ("android/text/TextWatcher", "", "")]
	public interface ITextWatcher : IJavaObject
	{
		void AfterTextChanged (IEditable s);
		void BeforeTextChanged (Java.Lang.ICharSequence s, int start, int count, int after);
		void OnTextChanged (Java.Lang.ICharSequence s, int start, int before, int count);
	}

	public class AfterTextChangedEventArgs : EventArgs
	{
		public AfterTextChangedEventArgs (IEditable editable) { Editable = editable; }
		public IEditable Editable { get; }
	}

}

namespace Android.Text.Util
{
	using Android.Widget;

	[Flags] public enum MatchOptions { WebUrls = 1, EmailAddresses = 2, PhoneNumbers = 4, MapAddresses = 8, All = 15 }

	/// <summary>Finds links in a text view's text (they stay plain text here; a tap is a tap on the view).</summary>
	public static class Linkify
	{
		public static bool AddLinks (TextView text, MatchOptions mask) => Regex.IsMatch (text.Text, "https?://|www\\.");
		/// <summary>
		/// Only reports whether the pattern is found; no span is added and the scheme is unused,
		/// unlike Android.
		/// </summary>
		public static bool AddLinks (TextView text, Java.Util.Regex.Pattern pattern, string scheme) => pattern.Matcher (text.Text).Find ();
	}
}

namespace Android.Webkit
{
	public enum MixedContentHandling { AlwaysAllow = 0, NeverAllow = 1, CompatibilityMode = 2 }
	public enum CacheModes { Default = -1, NoCache = 2, CacheElseNetwork = 1, CacheOnly = 3 }

	[Register ("android/webkit/WebSettings", DoNotGenerateAcw = true)]
	public class WebSettings : Java.Lang.Object
	{
		public enum PluginState { On = 0, OnDemand = 1, Off = 2 }
		public bool JavaScriptEnabled { get; set; }
		public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
		public bool PluginsEnabled { get; set; }
		public bool DomStorageEnabled { get; set; }
		public bool AllowContentAccess { get; set; }
		public bool AllowFileAccess { get; set; }
		public bool AllowFileAccessFromFileURLs { get; set; }
		public bool AllowUniversalAccessFromFileURLs { get; set; }
		public bool LoadWithOverviewMode { get; set; }
		public bool UseWideViewPort { get; set; }
		public bool LoadsImagesAutomatically { get; set; } = true;
		public bool BuiltInZoomControls { get; set; }
		public bool DisplayZoomControls { get; set; }
		public bool MediaPlaybackRequiresUserGesture { get; set; }
		public string DefaultTextEncodingName { get; set; }
		public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 13) DraroVo";
		public MixedContentHandling MixedContentMode { get; set; }
		public CacheModes CacheMode { get; set; }
		public int DefaultFontSize { get; set; } = 16;
		public void SetAppCacheEnabled (bool flag) { }
		public void SetPluginState (PluginState state) { }
		public void EnableSmoothTransition () { }
		public void SetSupportZoom (bool support) { }
	}

	[Register ("android/webkit/WebViewClient", DoNotGenerateAcw = true)]
	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading (WebView view, string url) => false;
		public virtual bool ShouldOverrideUrlLoading (WebView view, IWebResourceRequest request) => ShouldOverrideUrlLoading (view, request.Url.ToString ());
		public virtual void OnPageStarted (WebView view, string url, Graphics.Bitmap favicon) { }
		public virtual void OnPageFinished (WebView view, string url) { }
		public virtual void OnReceivedError (WebView view, IWebResourceRequest request, WebResourceError error) { }
	}

	[Register ("android/webkit/WebChromeClient", DoNotGenerateAcw = true)]
	public class WebChromeClient : Java.Lang.Object
	{
		public virtual void OnProgressChanged (WebView view, int newProgress) { }
		public virtual void OnReceivedTitle (WebView view, string title) { }
		public virtual void OnShowCustomView (View view, ICustomViewCallback callback) { }
		public virtual void OnHideCustomView () { }

		[Register ("android/webkit/WebChromeClient$CustomViewCallback", "", "")]
		public interface ICustomViewCallback : IJavaObject { void OnCustomViewHidden (); }
	}

	[Register ("android/webkit/WebResourceRequest", "", "")]
	public interface IWebResourceRequest : IJavaObject { Net.Uri Url { get; } }

	public class WebResourceError : Java.Lang.Object { public string Description { get; set; } }

	[Register ("android/webkit/ValueCallback", "", "")]
	public interface IValueCallback : IJavaObject { void OnReceiveValue (Java.Lang.Object value); }

	/// <summary>Keeps what it was asked to show and the history of addresses; its clients hear of each page.</summary>
	[Register ("android/webkit/WebView", DoNotGenerateAcw = true)]
	public class WebView : Widget.AbsoluteLayout
	{
		readonly List<string> history = new List<string> ();
		WebViewClient client;
		WebChromeClient chrome;
		public WebView (Context context) : base (context) { }
		public WebView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public WebView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs) { }
		protected WebView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public WebSettings Settings { get; } = new WebSettings ();
		public string Url => history.Count == 0 ? null : history [history.Count - 1];
		public string Data { get; private set; }
		public string Title { get; private set; }
		public int Progress { get; private set; }
		public void SetWebViewClient (WebViewClient c) => client = c;
		public void SetWebChromeClient (WebChromeClient c) => chrome = c;
		public void LoadUrl (string url)
		{
			history.Add (url);
			Data = null;
			Loaded (url);
		}
		public void LoadUrl (string url, IDictionary<string, string> additionalHttpHeaders) => LoadUrl (url);
		/// <summary>The user taps a link of the page: the client may take it over (as on Android, LoadUrl itself does not ask it).</summary>
		public void ClickLink (string url) { if (client == null || !client.ShouldOverrideUrlLoading (this, url)) LoadUrl (url); }
		public void LoadData (string data, string mimeType, string encoding) => LoadDataWithBaseURL (null, data, mimeType, encoding, null);
		public void LoadDataWithBaseURL (string baseUrl, string data, string mimeType, string encoding, string historyUrl)
		{
			// The history entry is the base URL or about:blank and historyUrl is ignored, whereas
			// Android files the entry under historyUrl.
			history.Add (baseUrl ?? "about:blank");
			Data = data;
			Loaded (Url);
		}
		void Loaded (string url)
		{
			// Unlike Android, nothing is fetched: start, one jump of progress to 100 and finish
			// are posted together, and OnReceivedTitle is never called, so Title stays null.
			App.ActivityThread.Post (() => {
				var c = client; // the page loads after the caller's message: the client set by then hears of it
				c?.OnPageStarted (this, url, null);
				Progress = 100;
				chrome?.OnProgressChanged (this, 100);
				c?.OnPageFinished (this, url);
			});
		}
		public bool CanGoBack () => history.Count > 1;
		public void GoBack () { if (CanGoBack ()) { history.RemoveAt (history.Count - 1); Loaded (Url); } }
		public void Reload () => Loaded (Url);
		public void StopLoading () { }
		public void ClearCache (bool includeDiskFiles) { }
		public void ClearHistory () { if (history.Count > 1) history.RemoveRange (0, history.Count - 1); }
		/// <summary>
		/// The script is not run: the callback gets null at once on the caller's thread, whereas
		/// Android runs it and later delivers its result as a JSON string.
		/// </summary>
		public void EvaluateJavascript (string script, IValueCallback resultCallback) => resultCallback?.OnReceiveValue (null);
		public void AddJavascriptInterface (Java.Lang.Object obj, string name) { }
		public void OnPause () { }
		public void OnResume () { }
		public void Destroy () { }
	}

	public class MimeTypeMap : Java.Lang.Object
	{
		public static MimeTypeMap Singleton { get; } = new MimeTypeMap ();
		/// <summary>
		/// Path.GetExtension keeps a query or fragment, so "a.png?x=1" gives "png?x=1", where
		/// Android strips them and gives "png".
		/// </summary>
		public static string GetFileExtensionFromUrl (string url) => System.IO.Path.GetExtension (url ?? "").TrimStart ('.').ToLowerInvariant ();
		/// <summary>
		/// Only the extensions listed map to a type; any other, or null, gives null, whereas
		/// Android knows many more.
		/// </summary>
		public string GetMimeTypeFromExtension (string extension) => extension?.ToLowerInvariant () switch {
			"jpg" or "jpeg" => "image/jpeg", "png" => "image/png", "gif" => "image/gif", "webp" => "image/webp", "svg" => "image/svg+xml",
			"mp3" => "audio/mpeg", "m4a" => "audio/mp4", "aac" => "audio/aac", "mp4" => "video/mp4", "pdf" => "application/pdf", "html" => "text/html", "txt" => "text/plain",
			_ => null,
		};
		public string GetExtensionFromMimeType (string mimeType) => mimeType switch { "image/jpeg" => "jpg", "image/png" => "png", "audio/mpeg" => "mp3", "video/mp4" => "mp4", _ => null };
	}
}

namespace Android.Widget
{
	[Register ("android/widget/AbsoluteLayout", DoNotGenerateAcw = true)]
	public class AbsoluteLayout : Views.ViewGroup
	{
		public AbsoluteLayout (Context context) : base (context) { }
		public AbsoluteLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected AbsoluteLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}

namespace Android.Text.Method
{
	[Register ("android/text/method/KeyListener", "", "")]
	public interface IKeyListener : IJavaObject { InputTypes InputType { get; } }

	/// <summary>Lets a field take the keys of a phone dialer only (digits and # * + ( ) , ; - N).</summary>
	public class DialerKeyListener : Java.Lang.Object, IKeyListener
	{
		public static DialerKeyListener Instance { get; } = new DialerKeyListener ();
		/// <summary>
		/// No key is filtered here: the listener only reports the phone input class, while
		/// Android's accepts just the dialer characters.
		/// </summary>
		public InputTypes InputType => InputTypes.ClassPhone;
	}

}
