/*
 * Exposes the Java view com/callenia/androidsvg/SVGImageView to C# as an Android ImageView
 * subclass, with constructors and setters that forward to the Java object through JNI. Each setter
 * pairs a public virtual method, which marshals arguments and calls Java virtually, with a static
 * n_ callback that Java uses to reach the managed peer, so a C# subclass that overrides a setter
 * also receives calls made from Java. Callback delegates are built on first request and cached in
 * static fields. Object arguments travel as raw handles, and their managed wrappers are kept alive
 * until the Java call returns.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Callenia.AndroidSvg
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVGImageView']"
	[global::Android.Runtime.Register ("com/callenia/androidsvg/SVGImageView", DoNotGenerateAcw=true)]
	public class SVGImageView : global::Android.Widget.ImageView {
		/// <summary>
		/// JNI class and method table for this view; every call below looks up its Java method here
		/// by a "name.signature" string.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/callenia/androidsvg/SVGImageView", typeof (SVGImageView));

		/// <summary>
		/// Declared new to hide the inherited class_ref, so this one returns the handle of the
		/// SVGImageView Java class rather than the ImageView one.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}


		/// <summary>
		/// ThresholdClass and ThresholdType report this class's own Java and managed types from
		/// _members.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java view handle; transfer says whether this peer takes ownership of
		/// the reference.
		/// </summary>
		protected SVGImageView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVGImageView']/constructor[@name='SVGImageView' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe SVGImageView (global::Android.Content.Context context)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means a Java object is already attached, so no second Java view is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null context is passed to Java as a null handle (IntPtr.Zero) rather than
				// being rejected here.
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				// The same signature string goes to both StartCreateInstance and
				// FinishCreateInstance, and SetHandle between them gives the peer ownership of the
				// new local reference.
				var __o = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;)V", this.GetType (), __args);
				SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;)V", this, __args);
			} finally {
				// Only the raw handle was copied into the argument buffer, which the GC doesn't
				// track; KeepAlive stops the context wrapper from being collected before the Java
				// constructor has returned.
				global::System.GC.KeepAlive (context);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVGImageView']/constructor[@name='SVGImageView' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet']]"
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
		public unsafe SVGImageView (global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				// attrs gets the same null-to-IntPtr.Zero treatment as context.
				__args [1] = new JniArgumentValue ((attrs == null) ? IntPtr.Zero : ((global::Java.Lang.Object) attrs).Handle);
				var __o = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", this.GetType (), __args);
				SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (context);
				// Both object arguments are kept alive past the Java call, for the same reason as
				// in the one-argument constructor.
				global::System.GC.KeepAlive (attrs);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVGImageView']/constructor[@name='SVGImageView' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet'] and parameter[3][@type='int']]"
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", "")]
		public unsafe SVGImageView (global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs, int defStyle)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue ((attrs == null) ? IntPtr.Zero : ((global::Java.Lang.Object) attrs).Handle);
				// defStyle is a plain int copied into the slot, so unlike context and attrs it
				// needs no KeepAlive.
				__args [2] = new JniArgumentValue (defStyle);
				var __o = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;I)V", this.GetType (), __args);
				SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;I)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (context);
				global::System.GC.KeepAlive (attrs);
			}
		}

		/// <summary>
		/// Cached callback delegate for setCSS; filled in by its handler method on first use.
		/// </summary>
		static Delegate cb_setCSS_Ljava_lang_String_;
		#pragma warning disable 1591

		/// <summary>
		/// Builds the delegate once, then returns the cached instance.
		/// </summary>
		static Delegate GetSetCSS_Ljava_lang_String_Handler ()
		{
			if (cb_setCSS_Ljava_lang_String_ == null)
				cb_setCSS_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetCSS_Ljava_lang_String_);
			return cb_setCSS_Ljava_lang_String_;
		}

		/// <summary>
		/// Java's setCSS reaches this callback; the string is read without taking ownership and
		/// passed to the virtual SetCSS so a C# override can handle it.
		/// </summary>
		static void n_SetCSS_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_css)
		{
			SVGImageView __this = global::Java.Lang.Object.GetObject<SVGImageView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string css = Android.Runtime.JNIEnv.GetString (native_css, JniHandleOwnership.DoNotTransfer);
			__this.SetCSS (css);
		}
		#pragma warning restore 1591

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVGImageView']/method[@name='setCSS' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("setCSS", "(Ljava/lang/String;)V", "GetSetCSS_Ljava_lang_String_Handler")]
		public virtual unsafe void SetCSS (string css)
		{
			// A local Java string owned by this method and released in the finally block after the
			// call.
			IntPtr native_css = JNIEnv.NewString (css);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_css);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("setCSS.(Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_css);
			}
		}

		static Delegate cb_setImageAsset_Ljava_lang_String_;
		#pragma warning disable 1591

		/// <summary>
		/// Same lazy cache pattern as the setCSS handler, for setImageAsset.
		/// </summary>
		static Delegate GetSetImageAsset_Ljava_lang_String_Handler ()
		{
			if (cb_setImageAsset_Ljava_lang_String_ == null)
				cb_setImageAsset_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetImageAsset_Ljava_lang_String_);
			return cb_setImageAsset_Ljava_lang_String_;
		}

		/// <summary>
		/// Callback for Java calls to setImageAsset; converts the filename handle and calls the
		/// overridable managed method.
		/// </summary>
		static void n_SetImageAsset_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_filename)
		{
			SVGImageView __this = global::Java.Lang.Object.GetObject<SVGImageView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string filename = Android.Runtime.JNIEnv.GetString (native_filename, JniHandleOwnership.DoNotTransfer);
			__this.SetImageAsset (filename);
		}
		#pragma warning restore 1591

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVGImageView']/method[@name='setImageAsset' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("setImageAsset", "(Ljava/lang/String;)V", "GetSetImageAsset_Ljava_lang_String_Handler")]
		public virtual unsafe void SetImageAsset (string filename)
		{
			// The filename string is created for the call and deleted in the finally block, even
			// if the Java method throws.
			IntPtr native_filename = JNIEnv.NewString (filename);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_filename);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("setImageAsset.(Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_filename);
			}
		}

		/// <summary>
		/// Cached delegate for the one-argument setSVG overload; the two-argument overload has its
		/// own cache below.
		/// </summary>
		static Delegate cb_setSVG_Lcom_callenia_androidsvg_SVG_;
		#pragma warning disable 1591

		static Delegate GetSetSVG_Lcom_callenia_androidsvg_SVG_Handler ()
		{
			if (cb_setSVG_Lcom_callenia_androidsvg_SVG_ == null)
				cb_setSVG_Lcom_callenia_androidsvg_SVG_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetSVG_Lcom_callenia_androidsvg_SVG_);
			return cb_setSVG_Lcom_callenia_androidsvg_SVG_;
		}

		static void n_SetSVG_Lcom_callenia_androidsvg_SVG_ (IntPtr jnienv, IntPtr native__this, IntPtr native_svg)
		{
			SVGImageView __this = global::Java.Lang.Object.GetObject<SVGImageView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// GetObject with DoNotTransfer finds or makes a managed SVG wrapper for the handle
			// without taking over the caller's reference.
			global::Callenia.AndroidSvg.SVG svg = global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.SVG> (native_svg, JniHandleOwnership.DoNotTransfer);
			__this.SetSVG (svg);
		}
		#pragma warning restore 1591

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVGImageView']/method[@name='setSVG' and count(parameter)=1 and parameter[1][@type='com.callenia.androidsvg.SVG']]"
		[global::Android.Runtime.Register ("setSVG", "(Lcom/callenia/androidsvg/SVG;)V", "GetSetSVG_Lcom_callenia_androidsvg_SVG_Handler")]
		public virtual unsafe void SetSVG (global::Callenia.AndroidSvg.SVG svg)
		{
			// Java overloads are told apart by this signature, not by the C# overload, so each
			// setSVG variant uses its own id.
			const string __id = "setSVG.(Lcom/callenia/androidsvg/SVG;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null svg is sent as IntPtr.Zero, so Java receives null.
				__args [0] = new JniArgumentValue (svg == null ? IntPtr.Zero : ((global::Java.Lang.Object) svg).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the svg wrapper alive until the Java call finishes, because only its raw
				// handle was passed.
				global::System.GC.KeepAlive (svg);
			}
		}

		/// <summary>
		/// Cached delegate for the setSVG overload that also takes a CSS string.
		/// </summary>
		static Delegate cb_setSVG_Lcom_callenia_androidsvg_SVG_Ljava_lang_String_;
		#pragma warning disable 1591

		static Delegate GetSetSVG_Lcom_callenia_androidsvg_SVG_Ljava_lang_String_Handler ()
		{
			if (cb_setSVG_Lcom_callenia_androidsvg_SVG_Ljava_lang_String_ == null)
				cb_setSVG_Lcom_callenia_androidsvg_SVG_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_SetSVG_Lcom_callenia_androidsvg_SVG_Ljava_lang_String_);
			return cb_setSVG_Lcom_callenia_androidsvg_SVG_Ljava_lang_String_;
		}

		/// <summary>
		/// Two incoming handles: the SVG is wrapped as a managed object and the CSS handle is read
		/// as a string, both without taking ownership.
		/// </summary>
		static void n_SetSVG_Lcom_callenia_androidsvg_SVG_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_svg, IntPtr native_css)
		{
			SVGImageView __this = global::Java.Lang.Object.GetObject<SVGImageView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Callenia.AndroidSvg.SVG svg = global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.SVG> (native_svg, JniHandleOwnership.DoNotTransfer);
			string css = Android.Runtime.JNIEnv.GetString (native_css, JniHandleOwnership.DoNotTransfer);
			__this.SetSVG (svg, css);
		}
		#pragma warning restore 1591

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVGImageView']/method[@name='setSVG' and count(parameter)=2 and parameter[1][@type='com.callenia.androidsvg.SVG'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("setSVG", "(Lcom/callenia/androidsvg/SVG;Ljava/lang/String;)V", "GetSetSVG_Lcom_callenia_androidsvg_SVG_Ljava_lang_String_Handler")]
		public virtual unsafe void SetSVG (global::Callenia.AndroidSvg.SVG svg, string css)
		{
			// native_css is created before the try block; the finally block deletes it and then
			// keeps svg alive up to that point.
			IntPtr native_css = JNIEnv.NewString (css);
			const string __id = "setSVG.(Lcom/callenia/androidsvg/SVG;Ljava/lang/String;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// Argument order follows the Java signature: the SVG handle first, then the CSS
				// string.
				__args [0] = new JniArgumentValue (svg == null ? IntPtr.Zero : ((global::Java.Lang.Object) svg).Handle);
				__args [1] = new JniArgumentValue (native_css);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_css);
				global::System.GC.KeepAlive (svg);
			}
		}

	}
}
