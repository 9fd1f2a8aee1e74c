/*
 * Exposes the Java class com/callenia/androidsvg/RenderOptions to C# as a managed peer whose
 * members call into Java through JNI. Each managed method packs its arguments into a
 * JniArgumentValue array and invokes through the shared static _members table, using a
 * "name.signature" string as the key. Any Java object returned is wrapped back into a managed peer
 * with GetObject. Most virtual members also have a static pair, a Get…Handler that builds and
 * caches a delegate and an n_ method behind it, named in the Register attribute so that Java can
 * call back into a managed override. Css, Target, View, ViewBox, ViewPort and PreserveAspectRatio
 * each return a RenderOptions reference produced by the Java side, and the Has properties return a
 * Java boolean.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Callenia.AndroidSvg {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='RenderOptions']"
	[global::Android.Runtime.Register ("com/callenia/androidsvg/RenderOptions", DoNotGenerateAcw=true)]
	public class RenderOptions : global::Java.Lang.Object {
		/// <summary>
		/// Raw JNI handle of the Java class that _members resolved; it is internal so other
		/// bindings in this assembly can refer to the class.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returning the static table here makes the Java.Lang.Object base resolve every call
		/// against com/callenia/androidsvg/RenderOptions rather than against a base class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		/// <summary>
		/// Together with ThresholdType, tells the base object machinery which Java class and
		/// managed type this binding level stands for.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference instead of creating a new object; transfer says whether
		/// the new peer takes ownership of that reference.
		/// </summary>
		protected RenderOptions (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// One table per class, shared by all instances; every __id string below is looked up
		/// through it, so each must match a real Java method name and JNI signature.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/callenia/androidsvg/RenderOptions", typeof (RenderOptions));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='RenderOptions']/constructor[@name='RenderOptions' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe RenderOptions () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means a Java instance is already attached, so creating another one
			// would orphan it.
			if (Handle != IntPtr.Zero)
				return;

			// Passing GetType() lets a managed subclass get a matching Java-side instance instead
			// of a plain RenderOptions.
			var __o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// The peer takes ownership of the local reference, so no separate DeleteLocalRef is
			// needed here.
			SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
			// Completes construction under the ()V signature; it must come after SetHandle so the
			// peer is already bound to the new object.
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='RenderOptions']/constructor[@name='RenderOptions' and count(parameter)=1 and parameter[1][@type='com.callenia.androidsvg.RenderOptions']]"
		[Register (".ctor", "(Lcom/callenia/androidsvg/RenderOptions;)V", "")]
		public unsafe RenderOptions (global::Callenia.AndroidSvg.RenderOptions? other) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same guard as the parameterless constructor: skip creation when a Java object is
			// already bound.
			if (Handle != IntPtr.Zero)
				return;

			try {
			  JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			  // A null other is sent as a null Java reference (IntPtr.Zero); any handling of null
			  // is left to the Java constructor.
			  __args [0] = new JniArgumentValue (((other is not null) ? other.Handle : IntPtr.Zero));
			  var __o = _members.InstanceMethods.StartCreateInstance ("(Lcom/callenia/androidsvg/RenderOptions;)V", GetType (), __args);
			  SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
			  _members.InstanceMethods.FinishCreateInstance ("(Lcom/callenia/androidsvg/RenderOptions;)V", this, __args);
			} finally {
				// Keeps other reachable until the Java constructor has returned, so its handle in
				// __args cannot be released by collection mid-call.
				GC.KeepAlive (other);
			}
		}
		/// <summary>
		/// Cached callback delegate; null until GetHasCssHandler is first asked for it.
		/// </summary>
		static Delegate? cb_hasCss;
#pragma warning disable 0169
		/// <summary>
		/// Named as the connector in HasCss's Register attribute; the runtime uses the delegate it
		/// returns to route Java calls of hasCss on a managed subclass to n_HasCss.
		/// </summary>
		static Delegate GetHasCssHandler ()
		{
			// The delegate is built on the first request and reused afterwards.
			cb_hasCss ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_Z (n_HasCss));
			return cb_hasCss;
		}

		/// <summary>
		/// Java-to-managed entry point: it finds the managed peer for native__this without taking
		/// ownership of the reference, then reads the virtual property so a C# override answers.
		/// </summary>
		static bool n_HasCss (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.RenderOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.HasCss;
		}
#pragma warning restore 0169

		/// <summary>
		/// InvokeVirtualBooleanMethod dispatches virtually, so a Java override of hasCss is
		/// honoured as well.
		/// </summary>
		public virtual unsafe bool HasCss {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='RenderOptions']/method[@name='hasCss' and count(parameter)=0]"
			[Register ("hasCss", "()Z", "GetHasCssHandler")]
			get {
				// "()Z" is the JNI signature for no arguments and a boolean result.
				const string __id = "hasCss.()Z";
			
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Cached delegate for the hasPreserveAspectRatio callback, built lazily like cb_hasCss.
		/// </summary>
		static Delegate? cb_hasPreserveAspectRatio;
#pragma warning disable 0169
		static Delegate GetHasPreserveAspectRatioHandler ()
		{
			cb_hasPreserveAspectRatio ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_Z (n_HasPreserveAspectRatio));
			return cb_hasPreserveAspectRatio;
		}

		/// <summary>
		/// Routes a Java call of hasPreserveAspectRatio to the managed property, so an override in
		/// a C# subclass is used.
		/// </summary>
		static bool n_HasPreserveAspectRatio (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.RenderOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.HasPreserveAspectRatio;
		}
#pragma warning restore 0169

		/// <summary>
		/// Reads the Java boolean hasPreserveAspectRatio() through the same virtual dispatch as
		/// HasCss.
		/// </summary>
		public virtual unsafe bool HasPreserveAspectRatio {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='RenderOptions']/method[@name='hasPreserveAspectRatio' and count(parameter)=0]"
			[Register ("hasPreserveAspectRatio", "()Z", "GetHasPreserveAspectRatioHandler")]
			get {
				const string __id = "hasPreserveAspectRatio.()Z";
			
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Cached delegate for the hasTarget callback.
		/// </summary>
		static Delegate? cb_hasTarget;
#pragma warning disable 0169
		static Delegate GetHasTargetHandler ()
		{
			cb_hasTarget ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_Z (n_HasTarget));
			return cb_hasTarget;
		}

		/// <summary>
		/// Forwards a Java call of hasTarget to HasTarget on the managed peer.
		/// </summary>
		static bool n_HasTarget (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.RenderOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.HasTarget;
		}
#pragma warning restore 0169

		/// <summary>
		/// Returns the result of the Java method hasTarget().
		/// </summary>
		public virtual unsafe bool HasTarget {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='RenderOptions']/method[@name='hasTarget' and count(parameter)=0]"
			[Register ("hasTarget", "()Z", "GetHasTargetHandler")]
			get {
				const string __id = "hasTarget.()Z";
			
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Cached delegate for the hasView callback.
		/// </summary>
		static Delegate? cb_hasView;
#pragma warning disable 0169
		static Delegate GetHasViewHandler ()
		{
			cb_hasView ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_Z (n_HasView));
			return cb_hasView;
		}

		/// <summary>
		/// Forwards a Java call of hasView to HasView on the managed peer.
		/// </summary>
		static bool n_HasView (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.RenderOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.HasView;
		}
#pragma warning restore 0169

		/// <summary>
		/// Returns the result of the Java method hasView().
		/// </summary>
		public virtual unsafe bool HasView {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='RenderOptions']/method[@name='hasView' and count(parameter)=0]"
			[Register ("hasView", "()Z", "GetHasViewHandler")]
			get {
				const string __id = "hasView.()Z";
			
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Cached delegate for the hasViewBox callback.
		/// </summary>
		static Delegate? cb_hasViewBox;
#pragma warning disable 0169
		static Delegate GetHasViewBoxHandler ()
		{
			cb_hasViewBox ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_Z (n_HasViewBox));
			return cb_hasViewBox;
		}

		/// <summary>
		/// Forwards a Java call of hasViewBox to HasViewBox on the managed peer.
		/// </summary>
		static bool n_HasViewBox (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.RenderOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.HasViewBox;
		}
#pragma warning restore 0169

		/// <summary>
		/// Returns the result of the Java method hasViewBox().
		/// </summary>
		public virtual unsafe bool HasViewBox {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='RenderOptions']/method[@name='hasViewBox' and count(parameter)=0]"
			[Register ("hasViewBox", "()Z", "GetHasViewBoxHandler")]
			get {
				const string __id = "hasViewBox.()Z";
			
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Cached delegate for the hasViewPort callback.
		/// </summary>
		static Delegate? cb_hasViewPort;
#pragma warning disable 0169
		static Delegate GetHasViewPortHandler ()
		{
			cb_hasViewPort ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_Z (n_HasViewPort));
			return cb_hasViewPort;
		}

		/// <summary>
		/// Forwards a Java call of hasViewPort to HasViewPort on the managed peer.
		/// </summary>
		static bool n_HasViewPort (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.RenderOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.HasViewPort;
		}
#pragma warning restore 0169

		/// <summary>
		/// Returns the result of the Java method hasViewPort().
		/// </summary>
		public virtual unsafe bool HasViewPort {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='RenderOptions']/method[@name='hasViewPort' and count(parameter)=0]"
			[Register ("hasViewPort", "()Z", "GetHasViewPortHandler")]
			get {
				const string __id = "hasViewPort.()Z";
			
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='RenderOptions']/method[@name='create' and count(parameter)=0]"
		[Register ("create", "()Lcom/callenia/androidsvg/RenderOptions;", "")]
		public static unsafe global::Callenia.AndroidSvg.RenderOptions? Create ()
		{
			// Static method, so no instance is passed, and it has no handler because static
			// methods cannot be overridden from C#.
			const string __id = "create.()Lcom/callenia/androidsvg/RenderOptions;";
			
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
			// GetObject takes over the local reference; a null Java result (zero handle) comes
			// back as null.
			return global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.RenderOptions> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached delegate for Java callbacks into Css.
		/// </summary>
		static Delegate? cb_css_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetCss_Ljava_lang_String_Handler ()
		{
			cb_css_Ljava_lang_String_ ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_L (n_Css_Ljava_lang_String_));
			return cb_css_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java string to a C# string, calls the virtual Css, and hands the result
		/// back to Java as a new local reference.
		/// </summary>
		static IntPtr n_Css_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_css)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.RenderOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// A null Java string arrives as a null C# string.
			string? css = JNIEnv.GetString (native_css, JniHandleOwnership.DoNotTransfer);
			var __ret = __this.Css (css);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='RenderOptions']/method[@name='css' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("css", "(Ljava/lang/String;)Lcom/callenia/androidsvg/RenderOptions;", "GetCss_Ljava_lang_String_Handler")]
		public virtual unsafe global::Callenia.AndroidSvg.RenderOptions? Css (string? css)
		{
			const string __id = "css.(Ljava/lang/String;)Lcom/callenia/androidsvg/RenderOptions;";
			
			// Creates a Java string as a local reference; a null css is passed as a null reference
			// (IntPtr.Zero).
			IntPtr native_css = JNIEnv.NewString (css);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_css);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.RenderOptions> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Runs even if the Java call throws, so the string's local reference is always
				// released.
				JNIEnv.DeleteLocalRef (native_css);
			}
		}

		/// <summary>
		/// Cached delegate for Java callbacks into PreserveAspectRatio.
		/// </summary>
		static Delegate? cb_preserveAspectRatio_Lcom_callenia_androidsvg_PreserveAspectRatio_;
#pragma warning disable 0169
		static Delegate GetPreserveAspectRatio_Lcom_callenia_androidsvg_PreserveAspectRatio_Handler ()
		{
			cb_preserveAspectRatio_Lcom_callenia_androidsvg_PreserveAspectRatio_ ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_L (n_PreserveAspectRatio_Lcom_callenia_androidsvg_PreserveAspectRatio_));
			return cb_preserveAspectRatio_Lcom_callenia_androidsvg_PreserveAspectRatio_;
		}

		static IntPtr n_PreserveAspectRatio_Lcom_callenia_androidsvg_PreserveAspectRatio_ (IntPtr jnienv, IntPtr native__this, IntPtr native_preserveAspectRatio)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.RenderOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Wraps the incoming argument without taking ownership of it; a null Java reference
			// gives a null managed argument.
			var preserveAspectRatio = global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.PreserveAspectRatio> (native_preserveAspectRatio, JniHandleOwnership.DoNotTransfer);
			var __ret = __this.PreserveAspectRatio (preserveAspectRatio);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='RenderOptions']/method[@name='preserveAspectRatio' and count(parameter)=1 and parameter[1][@type='com.callenia.androidsvg.PreserveAspectRatio']]"
		[Register ("preserveAspectRatio", "(Lcom/callenia/androidsvg/PreserveAspectRatio;)Lcom/callenia/androidsvg/RenderOptions;", "GetPreserveAspectRatio_Lcom_callenia_androidsvg_PreserveAspectRatio_Handler")]
		public virtual unsafe global::Callenia.AndroidSvg.RenderOptions? PreserveAspectRatio (global::Callenia.AndroidSvg.PreserveAspectRatio? preserveAspectRatio)
		{
			const string __id = "preserveAspectRatio.(Lcom/callenia/androidsvg/PreserveAspectRatio;)Lcom/callenia/androidsvg/RenderOptions;";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null argument becomes IntPtr.Zero; otherwise the handle of its Java object is
			// passed.
			__args [0] = new JniArgumentValue ((preserveAspectRatio == null) ? IntPtr.Zero : ((global::Java.Lang.Object) preserveAspectRatio).Handle);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			global::Callenia.AndroidSvg.RenderOptions? __result = global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.RenderOptions> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			// Keeps the argument's managed peer alive until the Java call and result wrapping are
			// done.
			GC.KeepAlive (preserveAspectRatio);
			return __result;
		}

		/// <summary>
		/// Cached delegate for Java callbacks into Target.
		/// </summary>
		static Delegate? cb_target_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetTarget_Ljava_lang_String_Handler ()
		{
			cb_target_Ljava_lang_String_ ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_L (n_Target_Ljava_lang_String_));
			return cb_target_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java string targetId, calls the virtual Target, and returns its result as a
		/// local reference.
		/// </summary>
		static IntPtr n_Target_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_targetId)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.RenderOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? targetId = JNIEnv.GetString (native_targetId, JniHandleOwnership.DoNotTransfer);
			var __ret = __this.Target (targetId);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='RenderOptions']/method[@name='target' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("target", "(Ljava/lang/String;)Lcom/callenia/androidsvg/RenderOptions;", "GetTarget_Ljava_lang_String_Handler")]
		public virtual unsafe global::Callenia.AndroidSvg.RenderOptions? Target (string? targetId)
		{
			const string __id = "target.(Ljava/lang/String;)Lcom/callenia/androidsvg/RenderOptions;";
			
			// A Java local reference that the finally block below releases, whether the call
			// returns or throws.
			IntPtr native_targetId = JNIEnv.NewString (targetId);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_targetId);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.RenderOptions> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_targetId);
			}
		}

		/// <summary>
		/// Cached delegate for Java callbacks into View.
		/// </summary>
		static Delegate? cb_view_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetView_Ljava_lang_String_Handler ()
		{
			cb_view_Ljava_lang_String_ ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_L (n_View_Ljava_lang_String_));
			return cb_view_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java string viewId, calls the virtual View, and returns its result as a
		/// local reference.
		/// </summary>
		static IntPtr n_View_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_viewId)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.RenderOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? viewId = JNIEnv.GetString (native_viewId, JniHandleOwnership.DoNotTransfer);
			var __ret = __this.View (viewId);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='RenderOptions']/method[@name='view' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("view", "(Ljava/lang/String;)Lcom/callenia/androidsvg/RenderOptions;", "GetView_Ljava_lang_String_Handler")]
		public virtual unsafe global::Callenia.AndroidSvg.RenderOptions? View (string? viewId)
		{
			const string __id = "view.(Ljava/lang/String;)Lcom/callenia/androidsvg/RenderOptions;";
			
			// Same string handling as Css: a null viewId is passed as a null reference and the
			// local reference is deleted in finally.
			IntPtr native_viewId = JNIEnv.NewString (viewId);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_viewId);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.RenderOptions> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_viewId);
			}
		}

		/// <summary>
		/// Cached delegate for Java callbacks into ViewBox.
		/// </summary>
		static Delegate? cb_viewBox_FFFF;
#pragma warning disable 0169
		static Delegate GetViewBox_FFFFHandler ()
		{
			cb_viewBox_FFFF ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PPFFFF_L (n_ViewBox_FFFF));
			return cb_viewBox_FFFF;
		}

		/// <summary>
		/// The floats arrive as plain values, so they are passed on unchanged without conversion or
		/// lookup.
		/// </summary>
		static IntPtr n_ViewBox_FFFF (IntPtr jnienv, IntPtr native__this, float minX, float minY, float width, float height)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.RenderOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var __ret = __this.ViewBox (minX, minY, width, height);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='RenderOptions']/method[@name='viewBox' and count(parameter)=4 and parameter[1][@type='float'] and parameter[2][@type='float'] and parameter[3][@type='float'] and parameter[4][@type='float']]"
		[Register ("viewBox", "(FFFF)Lcom/callenia/androidsvg/RenderOptions;", "GetViewBox_FFFFHandler")]
		public virtual unsafe global::Callenia.AndroidSvg.RenderOptions? ViewBox (float minX, float minY, float width, float height)
		{
			const string __id = "viewBox.(FFFF)Lcom/callenia/androidsvg/RenderOptions;";
			
			// Slot order must follow the (FFFF) signature: ViewBox(0, 0, 100, 50) sends minX=0,
			// minY=0, width=100, height=50 in slots 0 to 3. No range check is made on this side.
			JniArgumentValue* __args = stackalloc JniArgumentValue [4];
			__args [0] = new JniArgumentValue (minX);
			__args [1] = new JniArgumentValue (minY);
			__args [2] = new JniArgumentValue (width);
			__args [3] = new JniArgumentValue (height);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.RenderOptions> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached delegate for Java callbacks into ViewPort.
		/// </summary>
		static Delegate? cb_viewPort_FFFF;
#pragma warning disable 0169
		static Delegate GetViewPort_FFFFHandler ()
		{
			cb_viewPort_FFFF ??= JNINativeWrapper.CreateDelegate (new _JniMarshal_PPFFFF_L (n_ViewPort_FFFF));
			return cb_viewPort_FFFF;
		}

		/// <summary>
		/// Passes the four floats straight to the virtual ViewPort and returns its result to Java
		/// as a local reference.
		/// </summary>
		static IntPtr n_ViewPort_FFFF (IntPtr jnienv, IntPtr native__this, float minX, float minY, float width, float height)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.RenderOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var __ret = __this.ViewPort (minX, minY, width, height);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='RenderOptions']/method[@name='viewPort' and count(parameter)=4 and parameter[1][@type='float'] and parameter[2][@type='float'] and parameter[3][@type='float'] and parameter[4][@type='float']]"
		[Register ("viewPort", "(FFFF)Lcom/callenia/androidsvg/RenderOptions;", "GetViewPort_FFFFHandler")]
		public virtual unsafe global::Callenia.AndroidSvg.RenderOptions? ViewPort (float minX, float minY, float width, float height)
		{
			const string __id = "viewPort.(FFFF)Lcom/callenia/androidsvg/RenderOptions;";
			
			// Same slot order as ViewBox; the values are forwarded without any check on this side.
			JniArgumentValue* __args = stackalloc JniArgumentValue [4];
			__args [0] = new JniArgumentValue (minX);
			__args [1] = new JniArgumentValue (minY);
			__args [2] = new JniArgumentValue (width);
			__args [3] = new JniArgumentValue (height);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<global::Callenia.AndroidSvg.RenderOptions> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

	}
}
