/*
 * Wraps the Java class com/callenia/androidsvg/SVGExternalFileResolver as a managed peer, so C#
 * code can call its four methods and Java calls to those methods reach C# overrides. Each method
 * has two paths. The public virtual method turns managed arguments into JNI values and invokes the
 * Java method through the shared _members table. The static n_ callback turns incoming JNI handles
 * back into managed objects and calls that virtual method on the peer. The Get...Handler methods
 * build each callback delegate on first request and cache it in a static field; each Register
 * attribute names its handler method.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Callenia.AndroidSvg
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVGExternalFileResolver']"
	[global::Android.Runtime.Register ("com/callenia/androidsvg/SVGExternalFileResolver", DoNotGenerateAcw=true)]
	public class SVGExternalFileResolver : global::Java.Lang.Object {
		/// <summary>
		/// Holds the JNI class reference and method lookup for this Java class; every property and
		/// call below goes through it, keyed by "name.signature" strings that must match the Java
		/// declaration exactly.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/callenia/androidsvg/SVGExternalFileResolver", typeof (SVGExternalFileResolver));

		/// <summary>
		/// Raw JNI handle of the Java class, read from the same _members table as everything else.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}


		/// <summary>
		/// ThresholdClass and ThresholdType both report this class's own Java and managed types
		/// from _members, tying the base Java.Lang.Object to this binding.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object handle; transfer tells the base class whether this peer
		/// takes over that JNI reference.
		/// </summary>
		protected SVGExternalFileResolver (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVGExternalFileResolver']/constructor[@name='SVGExternalFileResolver' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe SVGExternalFileResolver ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Handle is non-zero only if a Java object was already attached to this peer; the
			// constructor then returns instead of creating a second one.
			if (Handle != IntPtr.Zero)
				return;

			// SetHandle sits between the start and finish calls, so the peer owns the new local
			// reference (TransferLocalRef) before FinishCreateInstance completes creation with the
			// same "()V" signature.
			var __o = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null);
			SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Cached callback delegate for isFormatSupported; null until its handler method first
		/// runs.
		/// </summary>
		static Delegate cb_isFormatSupported_Ljava_lang_String_;
		#pragma warning disable 1591

		/// <summary>
		/// Creates the JNI callback delegate on the first call and returns the cached one on later
		/// calls.
		/// </summary>
		static Delegate GetIsFormatSupported_Ljava_lang_String_Handler ()
		{
			if (cb_isFormatSupported_Ljava_lang_String_ == null)
				cb_isFormatSupported_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_IsFormatSupported_Ljava_lang_String_);
			return cb_isFormatSupported_Ljava_lang_String_;
		}

		/// <summary>
		/// Java's isFormatSupported lands here for an object with a managed peer; both handles are
		/// read with DoNotTransfer because the Java caller still owns them, and the virtual call
		/// lets a C# override answer.
		/// </summary>
		static bool n_IsFormatSupported_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_mimeType)
		{
			SVGExternalFileResolver __this = global::Java.Lang.Object.GetObject<SVGExternalFileResolver> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string mimeType = Android.Runtime.JNIEnv.GetString (native_mimeType, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.IsFormatSupported (mimeType);
			return __ret;
		}
		#pragma warning restore 1591

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVGExternalFileResolver']/method[@name='isFormatSupported' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("isFormatSupported", "(Ljava/lang/String;)Z", "GetIsFormatSupported_Ljava_lang_String_Handler")]
		public virtual unsafe bool IsFormatSupported (string mimeType)
		{
			// This Java string is a local reference owned by this method, so the finally block
			// deletes it whether the call returns or throws.
			IntPtr native_mimeType = JNIEnv.NewString (mimeType);
			try {
				// One argument slot on the stack, matching the single String parameter in the
				// signature.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_mimeType);
				// A virtual invocation, so the Java object's own override of isFormatSupported
				// runs if it has one.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod ("isFormatSupported.(Ljava/lang/String;)Z", this, __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_mimeType);
			}
		}

		static Delegate cb_resolveCSSStyleSheet_Ljava_lang_String_;
		#pragma warning disable 1591

		static Delegate GetResolveCSSStyleSheet_Ljava_lang_String_Handler ()
		{
			if (cb_resolveCSSStyleSheet_Ljava_lang_String_ == null)
				cb_resolveCSSStyleSheet_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_ResolveCSSStyleSheet_Ljava_lang_String_);
			return cb_resolveCSSStyleSheet_Ljava_lang_String_;
		}

		/// <summary>
		/// Unlike the boolean callback, the managed result string must go back to Java as a new JNI
		/// string handle, made by JNIEnv.NewString.
		/// </summary>
		static IntPtr n_ResolveCSSStyleSheet_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_url)
		{
			SVGExternalFileResolver __this = global::Java.Lang.Object.GetObject<SVGExternalFileResolver> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string url = Android.Runtime.JNIEnv.GetString (native_url, JniHandleOwnership.DoNotTransfer);
			string __ret = __this.ResolveCSSStyleSheet (url);
			return JNIEnv.NewString (__ret);
		}
		#pragma warning restore 1591

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVGExternalFileResolver']/method[@name='resolveCSSStyleSheet' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("resolveCSSStyleSheet", "(Ljava/lang/String;)Ljava/lang/String;", "GetResolveCSSStyleSheet_Ljava_lang_String_Handler")]
		public virtual unsafe string ResolveCSSStyleSheet (string url)
		{
			IntPtr native_url = JNIEnv.NewString (url);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_url);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("resolveCSSStyleSheet.(Ljava/lang/String;)Ljava/lang/String;", this, __args);
				// The result arrives as a local reference; GetString with TransferLocalRef reads
				// the text and takes ownership of that reference.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_url);
			}
		}

		static Delegate cb_resolveFont_Ljava_lang_String_ILjava_lang_String_;
		#pragma warning disable 1591

		static Delegate GetResolveFont_Ljava_lang_String_ILjava_lang_String_Handler ()
		{
			if (cb_resolveFont_Ljava_lang_String_ILjava_lang_String_ == null)
				cb_resolveFont_Ljava_lang_String_ILjava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLIL_L) n_ResolveFont_Ljava_lang_String_ILjava_lang_String_);
			return cb_resolveFont_Ljava_lang_String_ILjava_lang_String_;
		}

		/// <summary>
		/// fontWeight crosses as a plain int with no conversion, while both strings are converted
		/// from handles; the Typeface result goes back to Java as a local handle from
		/// ToLocalJniHandle.
		/// </summary>
		static IntPtr n_ResolveFont_Ljava_lang_String_ILjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_fontFamily, int fontWeight, IntPtr native_fontStyle)
		{
			SVGExternalFileResolver __this = global::Java.Lang.Object.GetObject<SVGExternalFileResolver> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string fontFamily = Android.Runtime.JNIEnv.GetString (native_fontFamily, JniHandleOwnership.DoNotTransfer);
			string fontStyle = Android.Runtime.JNIEnv.GetString (native_fontStyle, JniHandleOwnership.DoNotTransfer);
			global::Android.Graphics.Typeface __ret = __this.ResolveFont (fontFamily, fontWeight, fontStyle);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__ret);
		}
		#pragma warning restore 1591

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVGExternalFileResolver']/method[@name='resolveFont' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("resolveFont", "(Ljava/lang/String;ILjava/lang/String;)Landroid/graphics/Typeface;", "GetResolveFont_Ljava_lang_String_ILjava_lang_String_Handler")]
		public virtual unsafe global::Android.Graphics.Typeface ResolveFont (string fontFamily, int fontWeight, string fontStyle)
		{
			// Both Java strings are created before the try block and both are deleted in the
			// finally block.
			IntPtr native_fontFamily = JNIEnv.NewString (fontFamily);
			IntPtr native_fontStyle = JNIEnv.NewString (fontStyle);
			try {
				// Slot order must follow the Java signature (String, int, String): family, then
				// weight, then style.
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_fontFamily);
				__args [1] = new JniArgumentValue (fontWeight);
				__args [2] = new JniArgumentValue (native_fontStyle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("resolveFont.(Ljava/lang/String;ILjava/lang/String;)Landroid/graphics/Typeface;", this, __args);
				// GetObject with TransferLocalRef wraps the returned handle as a managed Typeface
				// and takes over its local reference.
				return global::Java.Lang.Object.GetObject<global::Android.Graphics.Typeface> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_fontFamily);
				JNIEnv.DeleteLocalRef (native_fontStyle);
			}
		}

		static Delegate cb_resolveImage_Ljava_lang_String_;
		#pragma warning disable 1591

		static Delegate GetResolveImage_Ljava_lang_String_Handler ()
		{
			if (cb_resolveImage_Ljava_lang_String_ == null)
				cb_resolveImage_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_ResolveImage_Ljava_lang_String_);
			return cb_resolveImage_Ljava_lang_String_;
		}

		/// <summary>
		/// Same shape as the font callback: the managed Bitmap result is handed back to Java as a
		/// local JNI handle.
		/// </summary>
		static IntPtr n_ResolveImage_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_filename)
		{
			SVGExternalFileResolver __this = global::Java.Lang.Object.GetObject<SVGExternalFileResolver> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string filename = Android.Runtime.JNIEnv.GetString (native_filename, JniHandleOwnership.DoNotTransfer);
			global::Android.Graphics.Bitmap __ret = __this.ResolveImage (filename);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__ret);
		}
		#pragma warning restore 1591

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVGExternalFileResolver']/method[@name='resolveImage' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("resolveImage", "(Ljava/lang/String;)Landroid/graphics/Bitmap;", "GetResolveImage_Ljava_lang_String_Handler")]
		public virtual unsafe global::Android.Graphics.Bitmap ResolveImage (string filename)
		{
			IntPtr native_filename = JNIEnv.NewString (filename);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_filename);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("resolveImage.(Ljava/lang/String;)Landroid/graphics/Bitmap;", this, __args);
				// The returned handle becomes a managed Bitmap, and the wrapper owns the local
				// reference (TransferLocalRef).
				return global::Java.Lang.Object.GetObject<global::Android.Graphics.Bitmap> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_filename);
			}
		}

	}
}
