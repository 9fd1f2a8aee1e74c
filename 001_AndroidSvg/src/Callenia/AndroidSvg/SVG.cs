/*
 * Exposes a Java SVG class to .NET and carries calls across JNI in both directions. Outbound, each
 * managed member packs any arguments into a stack-allocated JniArgumentValue array, finds the Java
 * method through the shared _members cache by a "name.signature" key, and turns the returned local
 * reference into a string, wrapper or collection that takes ownership of it. Inbound, each virtual
 * member names a connector in its Register attribute; the runtime calls it to get a cached
 * delegate whose n_ method finds the managed peer and calls the virtual member, so a managed
 * override runs when Java calls that method.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Callenia.AndroidSvg {
	/// <summary>
	/// Binds this managed type to the Java class named here; DoNotGenerateAcw tells the build not
	/// to emit a Java callable wrapper, because the Java class already exists and this type only
	/// wraps it.
	/// </summary>
	[Register ("com/callenia/androidsvg/SVG", DoNotGenerateAcw=true)]
	public class SVG : Java.Lang.Object {
		/// <summary>
		/// Shared per-type cache of the JNI class reference and of method IDs; every invoke below
		/// passes a "name.signature" key, and the signature part must match the Java declaration
		/// exactly or the lookup fails at run time.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/callenia/androidsvg/SVG", typeof (SVG));

		/// <summary>
		/// Raw JNI class handle of the bound Java class, taken from the same peer type that
		/// _members resolves, for code that needs the jclass directly.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the runtime this type's member cache so the base Java.Lang.Object machinery
		/// resolves methods against the bound Java class and not a parent's.
		/// </summary>
		public override JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, lets the runtime tell an instance of exactly this binding
		/// type from a managed subclass when it decides how to dispatch a virtual call.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Managed counterpart of ThresholdClass; both come from the same _members object, so they
		/// always describe the same pair of types.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java instance; the runtime uses it when GetObject&lt;SVG&gt; must
		/// build a peer for a handle, and transfer says whether the wrapper takes over the
		/// reference or leaves it with the caller.
		/// </summary>
		protected SVG (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='getDocumentAspectRatio' and count(parameter)=0]"
		public virtual unsafe float DocumentAspectRatio {
			// Read-only: there is no Java setter bound here, and the connector named here is what
			// a managed subclass hooks to serve Java callers.
			[Register ("getDocumentAspectRatio", "()F", "GetGetDocumentAspectRatioHandler")]
			get {
				// No arguments, so null is passed in place of an argument array; the Java float
				// comes back directly as a .NET float with no reference to release.
				return _members.InstanceMethods.InvokeVirtualSingleMethod ("getDocumentAspectRatio.()F", this, null);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='getDocumentDescription' and count(parameter)=0]"
		public virtual unsafe string? DocumentDescription {
			[Register ("getDocumentDescription", "()Ljava/lang/String;", "GetGetDocumentDescriptionHandler")]
			get {
				// GetString with TransferLocalRef converts the Java string and frees its local
				// reference in the same step; a null Java result becomes a null .NET string.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getDocumentDescription.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='getDocumentHeight' and count(parameter)=0]"
		public virtual unsafe float DocumentHeight {
			[Register ("getDocumentHeight", "()F", "GetGetDocumentHeightHandler")]
			get {
				// The getter and setter bind to separate Java methods, getDocumentHeight and
				// setDocumentHeight(float), each with its own connector.
				return _members.InstanceMethods.InvokeVirtualSingleMethod ("getDocumentHeight.()F", this, null);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='setDocumentHeight' and count(parameter)=1 and parameter[1][@type='float']]"
			[Register ("setDocumentHeight", "(F)V", "GetSetDocumentHeight_FHandler")]
			set {
				// A one-slot array on the stack avoids a heap allocation; it only has to live
				// until the JNI call on the next lines returns.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The float is stored by value, so nothing here needs freeing or KeepAlive
				// afterwards.
				__args [0] = new JniArgumentValue (value);
				// Selects the float overload by its "(F)V" signature; the string overload with the
				// same Java name is reached through SetDocumentHeight(string).
				_members.InstanceMethods.InvokeVirtualVoidMethod ("setDocumentHeight.(F)V", this, __args);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='getDocumentPreserveAspectRatio' and count(parameter)=0]"
		public virtual unsafe PreserveAspectRatio? DocumentPreserveAspectRatio {
			[Register ("getDocumentPreserveAspectRatio", "()Lcom/callenia/androidsvg/PreserveAspectRatio;", "GetGetDocumentPreserveAspectRatioHandler")]
			get {
				// GetObject takes over the local reference returned by Java and gives back the
				// existing managed peer or a new wrapper; a null Java result yields null.
				return Java.Lang.Object.GetObject<PreserveAspectRatio> (_members.InstanceMethods.InvokeVirtualObjectMethod ("getDocumentPreserveAspectRatio.()Lcom/callenia/androidsvg/PreserveAspectRatio;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='setDocumentPreserveAspectRatio' and count(parameter)=1 and parameter[1][@type='com.callenia.androidsvg.PreserveAspectRatio']]"
			[Register ("setDocumentPreserveAspectRatio", "(Lcom/callenia/androidsvg/PreserveAspectRatio;)V", "GetSetDocumentPreserveAspectRatio_Lcom_callenia_androidsvg_PreserveAspectRatio_Handler")]
			set {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null value is sent to Java as a null reference (IntPtr.Zero); otherwise only
				// the raw handle of the managed wrapper is passed.
				__args [0] = new JniArgumentValue (value == null ? IntPtr.Zero : ((Java.Lang.Object) value).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("setDocumentPreserveAspectRatio.(Lcom/callenia/androidsvg/PreserveAspectRatio;)V", this, __args);
				// Only the raw handle was passed, so without this the wrapper could be collected
				// and its Java reference released before Java finished using it.
				GC.KeepAlive (value);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='getDocumentSVGVersion' and count(parameter)=0]"
		public virtual unsafe string? DocumentSVGVersion {
			[Register ("getDocumentSVGVersion", "()Ljava/lang/String;", "GetGetDocumentSVGVersionHandler")]
			get {
				// Same conversion as the description getter: the local reference is freed by
				// GetString and null maps to null.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getDocumentSVGVersion.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='getDocumentTitle' and count(parameter)=0]"
		public virtual unsafe string? DocumentTitle {
			[Register ("getDocumentTitle", "()Ljava/lang/String;", "GetGetDocumentTitleHandler")]
			get {
				// Same conversion as the description getter; the title is read-only here since no
				// setter is bound.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getDocumentTitle.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='getDocumentViewBox' and count(parameter)=0]"
		public virtual unsafe Android.Graphics.RectF? DocumentViewBox {
			[Register ("getDocumentViewBox", "()Landroid/graphics/RectF;", "GetGetDocumentViewBoxHandler")]
			get {
				// Wraps the returned android.graphics.RectF and owns its local reference; the view
				// box is set separately through SetDocumentViewBox, not through this property.
				return Java.Lang.Object.GetObject<Android.Graphics.RectF> (_members.InstanceMethods.InvokeVirtualObjectMethod ("getDocumentViewBox.()Landroid/graphics/RectF;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='getDocumentWidth' and count(parameter)=0]"
		public virtual unsafe float DocumentWidth {
			[Register ("getDocumentWidth", "()F", "GetGetDocumentWidthHandler")]
			get {
				// Width mirrors DocumentHeight: a float getter and setter bound to separate Java
				// methods, plus a string overload via SetDocumentWidth(string).
				return _members.InstanceMethods.InvokeVirtualSingleMethod ("getDocumentWidth.()F", this, null);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='setDocumentWidth' and count(parameter)=1 and parameter[1][@type='float']]"
			[Register ("setDocumentWidth", "(F)V", "GetSetDocumentWidth_FHandler")]
			set {
				// One-slot stack array holding the new width by value for the "(F)V" call below.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("setDocumentWidth.(F)V", this, __args);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='isInternalEntitiesEnabled' and count(parameter)=0]"
		public static unsafe bool InternalEntitiesEnabled {
			// Static on the Java class, so its value is shared by every SVG instance in the
			// process; the empty connector means it cannot be overridden from managed code.
			[Register ("isInternalEntitiesEnabled", "()Z", "")]
			get {
				// Static calls use StaticMethods and pass no instance; the Java boolean comes back
				// as a .NET bool.
				return _members.StaticMethods.InvokeBooleanMethod ("isInternalEntitiesEnabled.()Z", null);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='setInternalEntitiesEnabled' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setInternalEntitiesEnabled", "(Z)V", "")]
			set {
				// The flag is passed by value; because the setter is static, changing it affects
				// every later caller, not one document.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				// Uses the static void invoker with the "(Z)V" signature, matching the boolean
				// argument.
				_members.StaticMethods.InvokeVoidMethod ("setInternalEntitiesEnabled.(Z)V", __args);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='getRenderDPI' and count(parameter)=0]"
		public virtual unsafe float RenderDPI {
			// Read and written per instance; the getter and setter bind to getRenderDPI and
			// setRenderDPI, each with its own override connector.
			[Register ("getRenderDPI", "()F", "GetGetRenderDPIHandler")]
			get {
				return _members.InstanceMethods.InvokeVirtualSingleMethod ("getRenderDPI.()F", this, null);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='setRenderDPI' and count(parameter)=1 and parameter[1][@type='float']]"
			[Register ("setRenderDPI", "(F)V", "GetSetRenderDPI_FHandler")]
			set {
				// One-slot stack array holding the DPI value by value for the "(F)V" call.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("setRenderDPI.(F)V", this, __args);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='getVersion' and count(parameter)=0]"
		public static unsafe string Version {
			// Static and non-virtual; the empty connector means Java never calls back into managed
			// code for it.
			[Register ("getVersion", "()Ljava/lang/String;", "")]
			get {
				// The null-forgiving operator only affects compile-time nullability; the value
				// returned is whatever GetString produces from the Java result.
				return JNIEnv.GetString (_members.StaticMethods.InvokeObjectMethod ("getVersion.()Ljava/lang/String;", null).Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='getViewList' and count(parameter)=0]"
		public virtual unsafe global::System.Collections.Generic.ICollection<string>? ViewList {
			// Returns the Java method's java.util.Set typed as ICollection<string>; a null Java
			// result gives null.
			[Register ("getViewList", "()Ljava/util/Set;", "GetGetViewListHandler")]
			get {
				// FromJniHandle takes ownership of the returned local reference and exposes the
				// Java set through the .NET collection interface.
				return Android.Runtime.JavaSet<string>.FromJniHandle (_members.InstanceMethods.InvokeVirtualObjectMethod ("getViewList.()Ljava/util/Set;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='deregisterExternalFileResolver' and count(parameter)=0]"
		[Register ("deregisterExternalFileResolver", "()V", "")]
		public static unsafe void DeregisterExternalFileResolver ()
		{
			// Static call with no arguments; it undoes a prior RegisterExternalFileResolver at the
			// Java class level, not for one instance.
			_members.StaticMethods.InvokeVoidMethod ("deregisterExternalFileResolver.()V", null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='getFromAsset' and count(parameter)=2 and parameter[1][@type='android.content.res.AssetManager'] and parameter[2][@type='java.lang.String']]"
		[Register ("getFromAsset", "(Landroid/content/res/AssetManager;Ljava/lang/String;)Lcom/callenia/androidsvg/SVG;", "")]
		public static unsafe SVG? GetFromAsset (Android.Content.Res.AssetManager? assetManager, string? filename)
		{
			// Creates a Java string local reference from the filename; a null filename is passed
			// on as a null reference.
			IntPtr native_filename = JNIEnv.NewString (filename);
			// The try/finally makes sure the string reference is freed even if the Java factory
			// throws.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null AssetManager is sent as IntPtr.Zero; otherwise its raw handle is used,
				// which is why KeepAlive follows in the finally.
				__args [0] = new JniArgumentValue ((assetManager == null) ? IntPtr.Zero : ((Java.Lang.Object) assetManager).Handle);
				__args [1] = new JniArgumentValue (native_filename);
				// Static factory call; the result is a local reference to a new Java SVG, or null.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("getFromAsset.(Landroid/content/res/AssetManager;Ljava/lang/String;)Lcom/callenia/androidsvg/SVG;", __args);
				// Wraps the returned instance through the protected constructor and takes over its
				// local reference; null stays null.
				return Java.Lang.Object.GetObject<SVG> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Runs after the wrapper is built, so the filename string lives for the whole Java
				// call and no longer.
				JNIEnv.DeleteLocalRef (native_filename);
				// Keeps the AssetManager wrapper, and with it the Java object behind the passed
				// handle, alive until the call has returned.
				GC.KeepAlive (assetManager);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='getFromInputStream' and count(parameter)=1 and parameter[1][@type='java.io.InputStream']]"
		[Register ("getFromInputStream", "(Ljava/io/InputStream;)Lcom/callenia/androidsvg/SVG;", "")]
		public static unsafe SVG? GetFromInputStream (global::System.IO.Stream? @is)
		{
			// Wraps the .NET stream in a Java InputStream adapter and returns a local reference to
			// it, so Java can read the managed stream.
			IntPtr native_is = Android.Runtime.InputStreamAdapter.ToLocalJniHandle (@is);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The adapter handle is the only argument; Java reads the document through it
				// during the call.
				__args [0] = new JniArgumentValue (native_is);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("getFromInputStream.(Ljava/io/InputStream;)Lcom/callenia/androidsvg/SVG;", __args);
				// Takes over the local reference to the parsed SVG; a null result becomes null.
				return Java.Lang.Object.GetObject<SVG> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Frees the adapter's local reference whether parsing succeeded or threw.
				JNIEnv.DeleteLocalRef (native_is);
				// Keeps the managed stream reachable until Java has finished reading through the
				// adapter.
				GC.KeepAlive (@is);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='getFromResource' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='int']]"
		[Register ("getFromResource", "(Landroid/content/Context;I)Lcom/callenia/androidsvg/SVG;", "")]
		public static unsafe SVG? GetFromResource (Android.Content.Context? context, int resourceId)
		{
			// No strings or adapters are created here, so nothing needs a finally block; only the
			// context handle must stay valid.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			// A null context is passed as a null Java reference; the integer resource ID follows
			// by value.
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((Java.Lang.Object) context).Handle);
			__args [1] = new JniArgumentValue (resourceId);
			var __rm = _members.StaticMethods.InvokeObjectMethod ("getFromResource.(Landroid/content/Context;I)Lcom/callenia/androidsvg/SVG;", __args);
			// The result is stored before KeepAlive so the context stays reachable until the Java
			// call and the wrapping are both done.
			var __rsval = Java.Lang.Object.GetObject<SVG> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			// Placed after the call so the context's Java object cannot be released while Java is
			// still using the passed handle.
			GC.KeepAlive (context);
			return __rsval;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='getFromResource' and count(parameter)=2 and parameter[1][@type='android.content.res.Resources'] and parameter[2][@type='int']]"
		[Register ("getFromResource", "(Landroid/content/res/Resources;I)Lcom/callenia/androidsvg/SVG;", "")]
		public static unsafe SVG? GetFromResource (Android.Content.Res.Resources? resources, int resourceId)
		{
			// Same shape as the Context overload; the two differ only in the first JNI parameter
			// type, which picks the Java overload.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((resources == null) ? IntPtr.Zero : ((Java.Lang.Object) resources).Handle);
			__args [1] = new JniArgumentValue (resourceId);
			// The signature with android.content.res.Resources selects this Java overload and not
			// the Context one.
			var __rm = _members.StaticMethods.InvokeObjectMethod ("getFromResource.(Landroid/content/res/Resources;I)Lcom/callenia/androidsvg/SVG;", __args);
			var __rsval = Java.Lang.Object.GetObject<SVG> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			// Keeps the Resources wrapper alive through the Java call, for the same reason as the
			// Context overload.
			GC.KeepAlive (resources);
			return __rsval;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='getFromString' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getFromString", "(Ljava/lang/String;)Lcom/callenia/androidsvg/SVG;", "")]
		public static unsafe SVG? GetFromString (string? svg)
		{
			// Copies the SVG text into a new Java string local reference; a null argument becomes
			// a null reference.
			IntPtr native_svg = JNIEnv.NewString (svg);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_svg);
				// Static parse of the whole document text; the result is a local reference to a
				// new SVG or null.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("getFromString.(Ljava/lang/String;)Lcom/callenia/androidsvg/SVG;", __args);
				return Java.Lang.Object.GetObject<SVG> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Frees the Java copy of the text after parsing; no KeepAlive is needed because
				// Java only saw that copy, not a managed wrapper.
				JNIEnv.DeleteLocalRef (native_svg);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='registerExternalFileResolver' and count(parameter)=1 and parameter[1][@type='com.callenia.androidsvg.SVGExternalFileResolver']]"
		[Register ("registerExternalFileResolver", "(Lcom/callenia/androidsvg/SVGExternalFileResolver;)V", "")]
		public static unsafe void RegisterExternalFileResolver (SVGExternalFileResolver? fileResolver)
		{
			// A single reference argument; the registration is static, so it applies at the Java
			// class level, and DeregisterExternalFileResolver undoes it.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null resolver is sent as a null Java reference; otherwise only its raw handle is
			// passed.
			__args [0] = new JniArgumentValue (fileResolver == null ? IntPtr.Zero : ((Java.Lang.Object) fileResolver).Handle);
			_members.StaticMethods.InvokeVoidMethod ("registerExternalFileResolver.(Lcom/callenia/androidsvg/SVGExternalFileResolver;)V", __args);
			// Keeps the resolver wrapper alive until the call returns; holding it beyond that is
			// up to Java and the caller.
			GC.KeepAlive (fileResolver);
		}

		/// <summary>
		/// Cache for the connector delegate of getDocumentAspectRatio; every cb_ field below plays
		/// the same role for its own Java method.
		/// </summary>
		static Delegate? cb_getDocumentAspectRatio;
#pragma warning disable 0169
		/// <summary>
		/// Connector named in the Register attribute of DocumentAspectRatio; the runtime calls it
		/// when a managed subclass overrides the property, to get the native callback for Java.
		/// </summary>
		static Delegate GetGetDocumentAspectRatioHandler ()
		{
			// Created on first request and reused afterwards, so every later registration gets the
			// same delegate instance.
			if (cb_getDocumentAspectRatio == null)
				cb_getDocumentAspectRatio = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_F) n_GetDocumentAspectRatio);
			// CreateDelegate wraps n_GetDocumentAspectRatio so a managed exception thrown inside
			// is handled by the runtime instead of unwinding through the JNI frame.
			return cb_getDocumentAspectRatio;
		}

		/// <summary>
		/// Entry point for Java: receives the JNI environment and the Java this pointer, and
		/// returns the float straight back to Java.
		/// </summary>
		static float n_GetDocumentAspectRatio (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer because JNI owns the incoming reference for the call; the lookup
			// returns the existing managed peer, so the virtual call below reaches any override.
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Calling through the virtual property is what routes Java's call to a managed
			// subclass override.
			return __this.DocumentAspectRatio;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the getDocumentDescription connector delegate, filled on first use.
		/// </summary>
		static Delegate? cb_getDocumentDescription;
#pragma warning disable 0169
		static Delegate GetGetDocumentDescriptionHandler ()
		{
			// Lazily wraps n_GetDocumentDescription once and keeps it for reuse.
			if (cb_getDocumentDescription == null)
				cb_getDocumentDescription = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetDocumentDescription);
			return cb_getDocumentDescription;
		}

		/// <summary>
		/// Returns a JNI reference instead of a .NET string, so the managed value has to be
		/// converted before going back to Java.
		/// </summary>
		static IntPtr n_GetDocumentDescription (IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// NewString creates a Java string local reference that becomes the return value; a
			// null description returns a null reference.
			return JNIEnv.NewString (__this.DocumentDescription);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the getDocumentHeight connector delegate.
		/// </summary>
		static Delegate? cb_getDocumentHeight;
#pragma warning disable 0169
		static Delegate GetGetDocumentHeightHandler ()
		{
			if (cb_getDocumentHeight == null)
				cb_getDocumentHeight = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_F) n_GetDocumentHeight);
			return cb_getDocumentHeight;
		}

		/// <summary>
		/// Java-side entry for getDocumentHeight; the float is returned by value, so no reference
		/// needs managing.
		/// </summary>
		static float n_GetDocumentHeight (IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.DocumentHeight;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the float setter's connector; the string setter has a separate cache,
		/// cb_setDocumentHeight_Ljava_lang_String_.
		/// </summary>
		static Delegate? cb_setDocumentHeight_F;
#pragma warning disable 0169
		static Delegate GetSetDocumentHeight_FHandler ()
		{
			if (cb_setDocumentHeight_F == null)
				cb_setDocumentHeight_F = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPF_V) n_SetDocumentHeight_F);
			return cb_setDocumentHeight_F;
		}

		/// <summary>
		/// Java-side entry for setDocumentHeight(float); the pixels argument arrives by value.
		/// </summary>
		static void n_SetDocumentHeight_F (IntPtr jnienv, IntPtr native__this, float pixels)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Assigning through the virtual property runs a managed override of the setter if
			// there is one.
			__this.DocumentHeight = pixels;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the getDocumentPreserveAspectRatio connector delegate.
		/// </summary>
		static Delegate? cb_getDocumentPreserveAspectRatio;
#pragma warning disable 0169
		static Delegate GetGetDocumentPreserveAspectRatioHandler ()
		{
			if (cb_getDocumentPreserveAspectRatio == null)
				cb_getDocumentPreserveAspectRatio = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetDocumentPreserveAspectRatio);
			return cb_getDocumentPreserveAspectRatio;
		}

		/// <summary>
		/// Returns a JNI reference built from the managed property's value.
		/// </summary>
		static IntPtr n_GetDocumentPreserveAspectRatio (IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// ToLocalJniHandle gives Java a new local reference to the wrapped object, or a null
			// reference when the property returns null.
			return JNIEnv.ToLocalJniHandle (__this.DocumentPreserveAspectRatio);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the setDocumentPreserveAspectRatio connector delegate.
		/// </summary>
		static Delegate? cb_setDocumentPreserveAspectRatio_Lcom_callenia_androidsvg_PreserveAspectRatio_;
#pragma warning disable 0169
		static Delegate GetSetDocumentPreserveAspectRatio_Lcom_callenia_androidsvg_PreserveAspectRatio_Handler ()
		{
			if (cb_setDocumentPreserveAspectRatio_Lcom_callenia_androidsvg_PreserveAspectRatio_ == null)
				cb_setDocumentPreserveAspectRatio_Lcom_callenia_androidsvg_PreserveAspectRatio_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetDocumentPreserveAspectRatio_Lcom_callenia_androidsvg_PreserveAspectRatio_);
			return cb_setDocumentPreserveAspectRatio_Lcom_callenia_androidsvg_PreserveAspectRatio_;
		}

		/// <summary>
		/// Java-side entry for the setter; both the this pointer and the argument are references
		/// that JNI still owns.
		/// </summary>
		static void n_SetDocumentPreserveAspectRatio_Lcom_callenia_androidsvg_PreserveAspectRatio_ (IntPtr jnienv, IntPtr native__this, IntPtr native_preserveAspectRatio)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// DoNotTransfer leaves the argument's reference with JNI; a null Java argument yields
			// null, which is passed on to the setter.
			var preserveAspectRatio = Java.Lang.Object.GetObject<Callenia.AndroidSvg.PreserveAspectRatio> (native_preserveAspectRatio, JniHandleOwnership.DoNotTransfer);
			__this.DocumentPreserveAspectRatio = preserveAspectRatio;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the getDocumentSVGVersion connector delegate.
		/// </summary>
		static Delegate? cb_getDocumentSVGVersion;
#pragma warning disable 0169
		static Delegate GetGetDocumentSVGVersionHandler ()
		{
			if (cb_getDocumentSVGVersion == null)
				cb_getDocumentSVGVersion = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetDocumentSVGVersion);
			return cb_getDocumentSVGVersion;
		}

		static IntPtr n_GetDocumentSVGVersion (IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Same conversion as n_GetDocumentDescription: a new Java string local reference, or a
			// null reference for a null version.
			return JNIEnv.NewString (__this.DocumentSVGVersion);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the getDocumentTitle connector delegate.
		/// </summary>
		static Delegate? cb_getDocumentTitle;
#pragma warning disable 0169
		static Delegate GetGetDocumentTitleHandler ()
		{
			if (cb_getDocumentTitle == null)
				cb_getDocumentTitle = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetDocumentTitle);
			return cb_getDocumentTitle;
		}

		static IntPtr n_GetDocumentTitle (IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Converts the managed title to a Java string local reference for the return value;
			// null maps to a null reference.
			return JNIEnv.NewString (__this.DocumentTitle);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the getDocumentViewBox connector delegate.
		/// </summary>
		static Delegate? cb_getDocumentViewBox;
#pragma warning disable 0169
		static Delegate GetGetDocumentViewBoxHandler ()
		{
			if (cb_getDocumentViewBox == null)
				cb_getDocumentViewBox = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetDocumentViewBox);
			return cb_getDocumentViewBox;
		}

		static IntPtr n_GetDocumentViewBox (IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Returns a local reference to the RectF behind the managed value, or a null reference
			// when there is no view box.
			return JNIEnv.ToLocalJniHandle (__this.DocumentViewBox);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the getDocumentWidth connector delegate.
		/// </summary>
		static Delegate? cb_getDocumentWidth;
#pragma warning disable 0169
		static Delegate GetGetDocumentWidthHandler ()
		{
			if (cb_getDocumentWidth == null)
				cb_getDocumentWidth = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_F) n_GetDocumentWidth);
			return cb_getDocumentWidth;
		}

		static float n_GetDocumentWidth (IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Reads through the virtual property so a managed override supplies the width Java
			// sees.
			return __this.DocumentWidth;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the float width setter's connector; the string overload is cached separately.
		/// </summary>
		static Delegate? cb_setDocumentWidth_F;
#pragma warning disable 0169
		static Delegate GetSetDocumentWidth_FHandler ()
		{
			if (cb_setDocumentWidth_F == null)
				cb_setDocumentWidth_F = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPF_V) n_SetDocumentWidth_F);
			return cb_setDocumentWidth_F;
		}

		static void n_SetDocumentWidth_F (IntPtr jnienv, IntPtr native__this, float pixels)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Assigning through the virtual property lets a managed override handle Java's
			// setDocumentWidth(float) call.
			__this.DocumentWidth = pixels;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the getRenderDPI connector delegate.
		/// </summary>
		static Delegate? cb_getRenderDPI;
#pragma warning disable 0169
		static Delegate GetGetRenderDPIHandler ()
		{
			if (cb_getRenderDPI == null)
				cb_getRenderDPI = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_F) n_GetRenderDPI);
			return cb_getRenderDPI;
		}

		static float n_GetRenderDPI (IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The float goes back to Java by value, so no reference conversion is needed.
			return __this.RenderDPI;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the setRenderDPI connector delegate.
		/// </summary>
		static Delegate? cb_setRenderDPI_F;
#pragma warning disable 0169
		static Delegate GetSetRenderDPI_FHandler ()
		{
			if (cb_setRenderDPI_F == null)
				cb_setRenderDPI_F = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPF_V) n_SetRenderDPI_F);
			return cb_setRenderDPI_F;
		}

		static void n_SetRenderDPI_F (IntPtr jnienv, IntPtr native__this, float dpi)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The setter runs through the virtual property so an override can intercept Java's
			// call.
			__this.RenderDPI = dpi;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the getViewList connector delegate.
		/// </summary>
		static Delegate? cb_getViewList;
#pragma warning disable 0169
		static Delegate GetGetViewListHandler ()
		{
			if (cb_getViewList == null)
				cb_getViewList = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetViewList);
			return cb_getViewList;
		}

		static IntPtr n_GetViewList (IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Converts the managed collection into a Java Set local reference for the return
			// value.
			return Android.Runtime.JavaSet<string>.ToLocalJniHandle (__this.ViewList);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the connector of the one-argument renderToCanvas overload; each overload has
		/// its own cache and handler because its JNI signature differs.
		/// </summary>
		static Delegate? cb_renderToCanvas_Landroid_graphics_Canvas_;
#pragma warning disable 0169
		static Delegate GetRenderToCanvas_Landroid_graphics_Canvas_Handler ()
		{
			if (cb_renderToCanvas_Landroid_graphics_Canvas_ == null)
				cb_renderToCanvas_Landroid_graphics_Canvas_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_RenderToCanvas_Landroid_graphics_Canvas_);
			return cb_renderToCanvas_Landroid_graphics_Canvas_;
		}

		/// <summary>
		/// Java-side entry for renderToCanvas(Canvas): resolves both references without taking
		/// ownership, then dispatches virtually.
		/// </summary>
		static void n_RenderToCanvas_Landroid_graphics_Canvas_ (IntPtr jnienv, IntPtr native__this, IntPtr native_canvas)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// A null canvas from Java arrives as null and is passed on unchanged.
			var canvas = Java.Lang.Object.GetObject<Android.Graphics.Canvas> (native_canvas, JniHandleOwnership.DoNotTransfer);
			// Overload resolution here picks the one-argument managed method, which matches the
			// Java overload being called.
			__this.RenderToCanvas (canvas);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='renderToCanvas' and count(parameter)=1 and parameter[1][@type='android.graphics.Canvas']]"
		[Register ("renderToCanvas", "(Landroid/graphics/Canvas;)V", "GetRenderToCanvas_Landroid_graphics_Canvas_Handler")]
		public virtual unsafe void RenderToCanvas (Android.Graphics.Canvas? canvas)
		{
			// One slot for the canvas reference; the call below fixes the Java overload through
			// its "(Landroid/graphics/Canvas;)V" signature.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null canvas is sent as a null Java reference; the Java side decides how to handle
			// it.
			__args [0] = new JniArgumentValue ((canvas == null) ? IntPtr.Zero : ((Java.Lang.Object) canvas).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("renderToCanvas.(Landroid/graphics/Canvas;)V", this, __args);
			// Keeps the canvas wrapper alive until drawing has finished on the Java side.
			GC.KeepAlive (canvas);
		}

		/// <summary>
		/// Cache for the connector of renderToCanvas(Canvas, RectF).
		/// </summary>
		static Delegate? cb_renderToCanvas_Landroid_graphics_Canvas_Landroid_graphics_RectF_;
#pragma warning disable 0169
		static Delegate GetRenderToCanvas_Landroid_graphics_Canvas_Landroid_graphics_RectF_Handler ()
		{
			if (cb_renderToCanvas_Landroid_graphics_Canvas_Landroid_graphics_RectF_ == null)
				cb_renderToCanvas_Landroid_graphics_Canvas_Landroid_graphics_RectF_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_RenderToCanvas_Landroid_graphics_Canvas_Landroid_graphics_RectF_);
			return cb_renderToCanvas_Landroid_graphics_Canvas_Landroid_graphics_RectF_;
		}

		/// <summary>
		/// Java-side entry with two reference arguments; both are resolved without ownership and
		/// handed to the managed overload.
		/// </summary>
		static void n_RenderToCanvas_Landroid_graphics_Canvas_Landroid_graphics_RectF_ (IntPtr jnienv, IntPtr native__this, IntPtr native_canvas, IntPtr native_viewPort)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var canvas = Java.Lang.Object.GetObject<Android.Graphics.Canvas> (native_canvas, JniHandleOwnership.DoNotTransfer);
			// The viewport may be null from Java and is passed on as null.
			var viewPort = Java.Lang.Object.GetObject<Android.Graphics.RectF> (native_viewPort, JniHandleOwnership.DoNotTransfer);
			__this.RenderToCanvas (canvas, viewPort);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='renderToCanvas' and count(parameter)=2 and parameter[1][@type='android.graphics.Canvas'] and parameter[2][@type='android.graphics.RectF']]"
		[Register ("renderToCanvas", "(Landroid/graphics/Canvas;Landroid/graphics/RectF;)V", "GetRenderToCanvas_Landroid_graphics_Canvas_Landroid_graphics_RectF_Handler")]
		public virtual unsafe void RenderToCanvas (Android.Graphics.Canvas? canvas, Android.Graphics.RectF? viewPort)
		{
			// Two slots, in the same order as the Java parameters: canvas first, viewport second.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((canvas == null) ? IntPtr.Zero : ((Java.Lang.Object) canvas).Handle);
			// A null viewport is sent as a null reference, the same as a null canvas.
			__args [1] = new JniArgumentValue ((viewPort == null) ? IntPtr.Zero : ((Java.Lang.Object) viewPort).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("renderToCanvas.(Landroid/graphics/Canvas;Landroid/graphics/RectF;)V", this, __args);
			// Both wrappers are kept alive after the call, since only their raw handles went to
			// Java.
			GC.KeepAlive (canvas);
			GC.KeepAlive (viewPort);
		}

		/// <summary>
		/// Cache for the connector of renderToCanvas(Canvas, RenderOptions); it shares a delegate
		/// shape with the RectF overload but is registered against a different signature.
		/// </summary>
		static Delegate? cb_renderToCanvas_Landroid_graphics_Canvas_Lcom_callenia_androidsvg_RenderOptions_;
#pragma warning disable 0169
		static Delegate GetRenderToCanvas_Landroid_graphics_Canvas_Lcom_callenia_androidsvg_RenderOptions_Handler ()
		{
			if (cb_renderToCanvas_Landroid_graphics_Canvas_Lcom_callenia_androidsvg_RenderOptions_ == null)
				cb_renderToCanvas_Landroid_graphics_Canvas_Lcom_callenia_androidsvg_RenderOptions_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_RenderToCanvas_Landroid_graphics_Canvas_Lcom_callenia_androidsvg_RenderOptions_);
			return cb_renderToCanvas_Landroid_graphics_Canvas_Lcom_callenia_androidsvg_RenderOptions_;
		}

		/// <summary>
		/// Java-side entry: resolves the canvas and options and calls the matching managed
		/// overload.
		/// </summary>
		static void n_RenderToCanvas_Landroid_graphics_Canvas_Lcom_callenia_androidsvg_RenderOptions_ (IntPtr jnienv, IntPtr native__this, IntPtr native_canvas, IntPtr native_renderOptions)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var canvas = Java.Lang.Object.GetObject<Android.Graphics.Canvas> (native_canvas, JniHandleOwnership.DoNotTransfer);
			var renderOptions = Java.Lang.Object.GetObject<Callenia.AndroidSvg.RenderOptions> (native_renderOptions, JniHandleOwnership.DoNotTransfer);
			// The RenderOptions static type steers C# overload resolution to this method and not
			// the RectF version.
			__this.RenderToCanvas (canvas, renderOptions);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='renderToCanvas' and count(parameter)=2 and parameter[1][@type='android.graphics.Canvas'] and parameter[2][@type='com.callenia.androidsvg.RenderOptions']]"
		[Register ("renderToCanvas", "(Landroid/graphics/Canvas;Lcom/callenia/androidsvg/RenderOptions;)V", "GetRenderToCanvas_Landroid_graphics_Canvas_Lcom_callenia_androidsvg_RenderOptions_Handler")]
		public virtual unsafe void RenderToCanvas (Android.Graphics.Canvas? canvas, Callenia.AndroidSvg.RenderOptions? renderOptions)
		{
			// Two-slot array: canvas, then render options, in Java parameter order.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((canvas == null) ? IntPtr.Zero : ((Java.Lang.Object) canvas).Handle);
			// Reads Handle directly from the options object without a cast; null again becomes
			// IntPtr.Zero.
			__args [1] = new JniArgumentValue ((renderOptions == null) ? IntPtr.Zero : renderOptions.Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("renderToCanvas.(Landroid/graphics/Canvas;Lcom/callenia/androidsvg/RenderOptions;)V", this, __args);
			GC.KeepAlive (canvas);
			// Keeps the options wrapper alive so Java can read its settings for the whole render.
			GC.KeepAlive (renderOptions);
		}

		/// <summary>
		/// Cache for the connector of the no-argument renderToPicture.
		/// </summary>
		static Delegate? cb_renderToPicture;
#pragma warning disable 0169
		static Delegate GetRenderToPictureHandler ()
		{
			if (cb_renderToPicture == null)
				cb_renderToPicture = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_RenderToPicture);
			return cb_renderToPicture;
		}

		static IntPtr n_RenderToPicture (IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Converts the managed Picture result into a local reference for Java; a null result
			// becomes a null reference.
			return JNIEnv.ToLocalJniHandle (__this.RenderToPicture ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the connector of renderToPicture(RenderOptions).
		/// </summary>
		static Delegate? cb_renderToPicture_Lcom_callenia_androidsvg_RenderOptions_;
#pragma warning disable 0169
		static Delegate GetRenderToPicture_Lcom_callenia_androidsvg_RenderOptions_Handler ()
		{
			if (cb_renderToPicture_Lcom_callenia_androidsvg_RenderOptions_ == null)
				cb_renderToPicture_Lcom_callenia_androidsvg_RenderOptions_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_RenderToPicture_Lcom_callenia_androidsvg_RenderOptions_);
			return cb_renderToPicture_Lcom_callenia_androidsvg_RenderOptions_;
		}

		static IntPtr n_RenderToPicture_Lcom_callenia_androidsvg_RenderOptions_ (IntPtr jnienv, IntPtr native__this, IntPtr native_renderOptions)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var renderOptions = Java.Lang.Object.GetObject<Callenia.AndroidSvg.RenderOptions> (native_renderOptions, JniHandleOwnership.DoNotTransfer);
			// Calls the managed overload with the resolved options and hands the resulting Picture
			// back as a local reference.
			return JNIEnv.ToLocalJniHandle (__this.RenderToPicture (renderOptions));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='renderToPicture' and count(parameter)=0]"
		[Register ("renderToPicture", "()Landroid/graphics/Picture;", "GetRenderToPictureHandler")]
		public virtual unsafe Android.Graphics.Picture? RenderToPicture ()
		{
			// No arguments; the returned Picture's local reference is taken over by the wrapper,
			// and null stays null.
			return Java.Lang.Object.GetObject<Android.Graphics.Picture> (_members.InstanceMethods.InvokeVirtualObjectMethod ("renderToPicture.()Landroid/graphics/Picture;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cache for the connector of renderToPicture(int, int).
		/// </summary>
		static Delegate? cb_renderToPicture_II;
#pragma warning disable 0169
		static Delegate GetRenderToPicture_IIHandler ()
		{
			if (cb_renderToPicture_II == null)
				cb_renderToPicture_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_L) n_RenderToPicture_II);
			return cb_renderToPicture_II;
		}

		/// <summary>
		/// The two integers arrive by value, so only the this pointer needs resolving.
		/// </summary>
		static IntPtr n_RenderToPicture_II (IntPtr jnienv, IntPtr native__this, int widthInPixels, int heightInPixels)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.RenderToPicture (widthInPixels, heightInPixels));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='renderToPicture' and count(parameter)=1 and parameter[1][@type='com.callenia.androidsvg.RenderOptions']]"
		[Register ("renderToPicture", "(Lcom/callenia/androidsvg/RenderOptions;)Landroid/graphics/Picture;", "GetRenderToPicture_Lcom_callenia_androidsvg_RenderOptions_Handler")]
		public virtual unsafe Android.Graphics.Picture? RenderToPicture (Callenia.AndroidSvg.RenderOptions? renderOptions)
		{
			// One slot for the options reference; null options are passed to Java as a null
			// reference.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((renderOptions == null) ? IntPtr.Zero : renderOptions.Handle);
			// The result is stored first so KeepAlive can run after the Java call and the wrapping
			// are complete.
			var __rsval = Java.Lang.Object.GetObject<Android.Graphics.Picture> (_members.InstanceMethods.InvokeVirtualObjectMethod ("renderToPicture.(Lcom/callenia/androidsvg/RenderOptions;)Landroid/graphics/Picture;", this, __args).Handle, JniHandleOwnership.TransferLocalRef);
			GC.KeepAlive (renderOptions);
			return __rsval;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='renderToPicture' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("renderToPicture", "(II)Landroid/graphics/Picture;", "GetRenderToPicture_IIHandler")]
		public virtual unsafe Android.Graphics.Picture? RenderToPicture (int widthInPixels, int heightInPixels)
		{
			// Width and height go by value in Java parameter order; for RenderToPicture(200, 100),
			// slot 0 holds 200 and slot 1 holds 100, matching "(II)".
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (widthInPixels);
			__args [1] = new JniArgumentValue (heightInPixels);
			// Only integers were passed, so no KeepAlive is needed; the returned Picture reference
			// is taken over by the wrapper.
			return Java.Lang.Object.GetObject<Android.Graphics.Picture> (_members.InstanceMethods.InvokeVirtualObjectMethod ("renderToPicture.(II)Landroid/graphics/Picture;", this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cache for the connector of renderToPicture(int, int, RenderOptions).
		/// </summary>
		static Delegate? cb_renderToPicture_IILcom_callenia_androidsvg_RenderOptions_;
#pragma warning disable 0169
		static Delegate GetRenderToPicture_IILcom_callenia_androidsvg_RenderOptions_Handler ()
		{
			if (cb_renderToPicture_IILcom_callenia_androidsvg_RenderOptions_ == null)
				cb_renderToPicture_IILcom_callenia_androidsvg_RenderOptions_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIIL_L) n_RenderToPicture_IILcom_callenia_androidsvg_RenderOptions_);
			return cb_renderToPicture_IILcom_callenia_androidsvg_RenderOptions_;
		}

		/// <summary>
		/// Java-side entry with two integers and one reference; only the this pointer and the
		/// options are resolved.
		/// </summary>
		static IntPtr n_RenderToPicture_IILcom_callenia_androidsvg_RenderOptions_ (IntPtr jnienv, IntPtr native__this, int widthInPixels, int heightInPixels, IntPtr native_renderOptions)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var renderOptions = Java.Lang.Object.GetObject<Callenia.AndroidSvg.RenderOptions> (native_renderOptions, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.RenderToPicture (widthInPixels, heightInPixels, renderOptions));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='renderToPicture' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='com.callenia.androidsvg.RenderOptions']]"
		[Register ("renderToPicture", "(IILcom/callenia/androidsvg/RenderOptions;)Landroid/graphics/Picture;", "GetRenderToPicture_IILcom_callenia_androidsvg_RenderOptions_Handler")]
		public virtual unsafe Android.Graphics.Picture? RenderToPicture (int widthInPixels, int heightInPixels, Callenia.AndroidSvg.RenderOptions? renderOptions)
		{
			// Three slots in Java order: width, height, options.
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue (widthInPixels);
			__args [1] = new JniArgumentValue (heightInPixels);
			// Options use their Handle directly, or IntPtr.Zero when null.
			__args [2] = new JniArgumentValue ((renderOptions == null) ? IntPtr.Zero : renderOptions.Handle);
			var __rsval = Java.Lang.Object.GetObject<Android.Graphics.Picture> (_members.InstanceMethods.InvokeVirtualObjectMethod ("renderToPicture.(IILcom/callenia/androidsvg/RenderOptions;)Landroid/graphics/Picture;", this, __args).Handle, JniHandleOwnership.TransferLocalRef);
			// Keeps the options wrapper alive until the Java call and the result wrapping have
			// both finished.
			GC.KeepAlive (renderOptions);
			return __rsval;
		}

		/// <summary>
		/// Cache for the connector of renderViewToCanvas(String, Canvas).
		/// </summary>
		static Delegate? cb_renderViewToCanvas_Ljava_lang_String_Landroid_graphics_Canvas_;
#pragma warning disable 0169
		static Delegate GetRenderViewToCanvas_Ljava_lang_String_Landroid_graphics_Canvas_Handler ()
		{
			if (cb_renderViewToCanvas_Ljava_lang_String_Landroid_graphics_Canvas_ == null)
				cb_renderViewToCanvas_Ljava_lang_String_Landroid_graphics_Canvas_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_RenderViewToCanvas_Ljava_lang_String_Landroid_graphics_Canvas_);
			return cb_renderViewToCanvas_Ljava_lang_String_Landroid_graphics_Canvas_;
		}

		static void n_RenderViewToCanvas_Ljava_lang_String_Landroid_graphics_Canvas_ (IntPtr jnienv, IntPtr native__this, IntPtr native_viewId, IntPtr native_canvas)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Reads the Java view ID into a .NET string without freeing the reference, which JNI
			// owns; a null reference gives null.
			var viewId = JNIEnv.GetString (native_viewId, JniHandleOwnership.DoNotTransfer);
			var canvas = Java.Lang.Object.GetObject<Android.Graphics.Canvas> (native_canvas, JniHandleOwnership.DoNotTransfer);
			// The null-forgiving operator only affects compile-time nullability; the string, or
			// null, is passed on as received.
			__this.RenderViewToCanvas (viewId!, canvas);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='renderViewToCanvas' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='android.graphics.Canvas']]"
		[Register ("renderViewToCanvas", "(Ljava/lang/String;Landroid/graphics/Canvas;)V", "GetRenderViewToCanvas_Ljava_lang_String_Landroid_graphics_Canvas_Handler")]
		public virtual unsafe void RenderViewToCanvas (string? viewId, Android.Graphics.Canvas? canvas)
		{
			// Copies the view ID into a Java string local reference, freed in the finally below;
			// null becomes a null reference.
			IntPtr native_viewId = JNIEnv.NewString (viewId);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_viewId);
				// Canvas follows the view ID, matching the Java parameter order.
				__args [1] = new JniArgumentValue ((canvas == null) ? IntPtr.Zero : ((Java.Lang.Object) canvas).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("renderViewToCanvas.(Ljava/lang/String;Landroid/graphics/Canvas;)V", this, __args);
			} finally {
				// Frees the view ID string and keeps the canvas alive even if rendering throws.
				JNIEnv.DeleteLocalRef (native_viewId);
				GC.KeepAlive (canvas);
			}
		}

		/// <summary>
		/// Cache for the connector of renderViewToCanvas(String, Canvas, RectF).
		/// </summary>
		static Delegate? cb_renderViewToCanvas_Ljava_lang_String_Landroid_graphics_Canvas_Landroid_graphics_RectF_;
#pragma warning disable 0169
		static Delegate GetRenderViewToCanvas_Ljava_lang_String_Landroid_graphics_Canvas_Landroid_graphics_RectF_Handler ()
		{
			if (cb_renderViewToCanvas_Ljava_lang_String_Landroid_graphics_Canvas_Landroid_graphics_RectF_ == null)
				cb_renderViewToCanvas_Ljava_lang_String_Landroid_graphics_Canvas_Landroid_graphics_RectF_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLL_V) n_RenderViewToCanvas_Ljava_lang_String_Landroid_graphics_Canvas_Landroid_graphics_RectF_);
			return cb_renderViewToCanvas_Ljava_lang_String_Landroid_graphics_Canvas_Landroid_graphics_RectF_;
		}

		/// <summary>
		/// Java-side entry with three references: view ID, canvas and viewport, each resolved
		/// without ownership.
		/// </summary>
		static void n_RenderViewToCanvas_Ljava_lang_String_Landroid_graphics_Canvas_Landroid_graphics_RectF_ (IntPtr jnienv, IntPtr native__this, IntPtr native_viewId, IntPtr native_canvas, IntPtr native_viewPort)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var viewId = JNIEnv.GetString (native_viewId, JniHandleOwnership.DoNotTransfer);
			var canvas = Java.Lang.Object.GetObject<Android.Graphics.Canvas> (native_canvas, JniHandleOwnership.DoNotTransfer);
			var viewPort = Java.Lang.Object.GetObject<Android.Graphics.RectF> (native_viewPort, JniHandleOwnership.DoNotTransfer);
			__this.RenderViewToCanvas (viewId!, canvas, viewPort);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='renderViewToCanvas' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='android.graphics.Canvas'] and parameter[3][@type='android.graphics.RectF']]"
		[Register ("renderViewToCanvas", "(Ljava/lang/String;Landroid/graphics/Canvas;Landroid/graphics/RectF;)V", "GetRenderViewToCanvas_Ljava_lang_String_Landroid_graphics_Canvas_Landroid_graphics_RectF_Handler")]
		public virtual unsafe void RenderViewToCanvas (string? viewId, Android.Graphics.Canvas? canvas, Android.Graphics.RectF? viewPort)
		{
			// The view ID string is created before try so the finally block always has a reference
			// to free.
			IntPtr native_viewId = JNIEnv.NewString (viewId);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_viewId);
				__args [1] = new JniArgumentValue ((canvas == null) ? IntPtr.Zero : ((Java.Lang.Object) canvas).Handle);
				// The viewport is the third argument; a null viewport is sent as a null reference.
				__args [2] = new JniArgumentValue ((viewPort == null) ? IntPtr.Zero : ((Java.Lang.Object) viewPort).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("renderViewToCanvas.(Ljava/lang/String;Landroid/graphics/Canvas;Landroid/graphics/RectF;)V", this, __args);
			} finally {
				// Frees the view ID and keeps both canvas and viewport wrappers alive until the
				// call has returned or thrown.
				JNIEnv.DeleteLocalRef (native_viewId);
				GC.KeepAlive (canvas);
				GC.KeepAlive (viewPort);
			}
		}

		/// <summary>
		/// Cache for the connector of renderViewToPicture(String, int, int).
		/// </summary>
		static Delegate? cb_renderViewToPicture_Ljava_lang_String_II;
#pragma warning disable 0169
		static Delegate GetRenderViewToPicture_Ljava_lang_String_IIHandler ()
		{
			if (cb_renderViewToPicture_Ljava_lang_String_II == null)
				cb_renderViewToPicture_Ljava_lang_String_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLII_L) n_RenderViewToPicture_Ljava_lang_String_II);
			return cb_renderViewToPicture_Ljava_lang_String_II;
		}

		static IntPtr n_RenderViewToPicture_Ljava_lang_String_II (IntPtr jnienv, IntPtr native__this, IntPtr native_viewId, int widthInPixels, int heightInPixels)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var viewId = JNIEnv.GetString (native_viewId, JniHandleOwnership.DoNotTransfer);
			// Returns the managed Picture as a local reference, or a null reference when the
			// override returns null.
			return JNIEnv.ToLocalJniHandle (__this.RenderViewToPicture (viewId!, widthInPixels, heightInPixels));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='renderViewToPicture' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("renderViewToPicture", "(Ljava/lang/String;II)Landroid/graphics/Picture;", "GetRenderViewToPicture_Ljava_lang_String_IIHandler")]
		public virtual unsafe Android.Graphics.Picture? RenderViewToPicture (string? viewId, int widthInPixels, int heightInPixels)
		{
			// Java string copy of the view ID, deleted in the finally once the Picture has been
			// wrapped.
			IntPtr native_viewId = JNIEnv.NewString (viewId);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_viewId);
				__args [1] = new JniArgumentValue (widthInPixels);
				__args [2] = new JniArgumentValue (heightInPixels);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("renderViewToPicture.(Ljava/lang/String;II)Landroid/graphics/Picture;", this, __args);
				// The returned Picture reference is taken over before the finally runs, so the
				// view ID string stays alive through the whole Java call.
				return Java.Lang.Object.GetObject<Android.Graphics.Picture> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_viewId);
			}
		}

		/// <summary>
		/// Cache for the connector of the string setDocumentHeight overload, separate from the
		/// float property's cache.
		/// </summary>
		static Delegate? cb_setDocumentHeight_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetDocumentHeight_Ljava_lang_String_Handler ()
		{
			if (cb_setDocumentHeight_Ljava_lang_String_ == null)
				cb_setDocumentHeight_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetDocumentHeight_Ljava_lang_String_);
			return cb_setDocumentHeight_Ljava_lang_String_;
		}

		static void n_SetDocumentHeight_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_value)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The height text is read without taking over the reference, since JNI owns it for the
			// call.
			var value = JNIEnv.GetString (native_value, JniHandleOwnership.DoNotTransfer);
			// Dispatches to the virtual SetDocumentHeight(string), so an override handles Java's
			// call to this overload.
			__this.SetDocumentHeight (value!);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='setDocumentHeight' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setDocumentHeight", "(Ljava/lang/String;)V", "GetSetDocumentHeight_Ljava_lang_String_Handler")]
		public virtual unsafe void SetDocumentHeight (string? value)
		{
			// Converts the height text to a Java string; the "(Ljava/lang/String;)V" signature
			// below selects the string overload, not the float one.
			IntPtr native_value = JNIEnv.NewString (value);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_value);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("setDocumentHeight.(Ljava/lang/String;)V", this, __args);
			} finally {
				// Frees the Java string whether or not the call threw.
				JNIEnv.DeleteLocalRef (native_value);
			}
		}

		/// <summary>
		/// Cache for the connector of setDocumentViewBox(float, float, float, float).
		/// </summary>
		static Delegate? cb_setDocumentViewBox_FFFF;
#pragma warning disable 0169
		static Delegate GetSetDocumentViewBox_FFFFHandler ()
		{
			if (cb_setDocumentViewBox_FFFF == null)
				cb_setDocumentViewBox_FFFF = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPFFFF_V) n_SetDocumentViewBox_FFFF);
			return cb_setDocumentViewBox_FFFF;
		}

		/// <summary>
		/// All four floats arrive by value, so only the this pointer is resolved before the managed
		/// call.
		/// </summary>
		static void n_SetDocumentViewBox_FFFF (IntPtr jnienv, IntPtr native__this, float minX, float minY, float width, float height)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetDocumentViewBox (minX, minY, width, height);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='setDocumentViewBox' and count(parameter)=4 and parameter[1][@type='float'] and parameter[2][@type='float'] and parameter[3][@type='float'] and parameter[4][@type='float']]"
		[Register ("setDocumentViewBox", "(FFFF)V", "GetSetDocumentViewBox_FFFFHandler")]
		public virtual unsafe void SetDocumentViewBox (float minX, float minY, float width, float height)
		{
			// Four slots in Java order: minX, minY, width, height; SetDocumentViewBox(0, 0, 100,
			// 50) fills them as 0, 0, 100, 50.
			JniArgumentValue* __args = stackalloc JniArgumentValue [4];
			__args [0] = new JniArgumentValue (minX);
			__args [1] = new JniArgumentValue (minY);
			__args [2] = new JniArgumentValue (width);
			__args [3] = new JniArgumentValue (height);
			// Only floats were passed, so there is nothing to free and no wrapper to keep alive.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("setDocumentViewBox.(FFFF)V", this, __args);
		}

		/// <summary>
		/// Cache for the connector of the string setDocumentWidth overload, distinct from the float
		/// width setter's cache.
		/// </summary>
		static Delegate? cb_setDocumentWidth_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetDocumentWidth_Ljava_lang_String_Handler ()
		{
			if (cb_setDocumentWidth_Ljava_lang_String_ == null)
				cb_setDocumentWidth_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetDocumentWidth_Ljava_lang_String_);
			return cb_setDocumentWidth_Ljava_lang_String_;
		}

		static void n_SetDocumentWidth_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_value)
		{
			var __this = Java.Lang.Object.GetObject<Callenia.AndroidSvg.SVG> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var value = JNIEnv.GetString (native_value, JniHandleOwnership.DoNotTransfer);
			// Dispatches to the virtual SetDocumentWidth(string) so a managed override can
			// intercept Java's call.
			__this.SetDocumentWidth (value!);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVG']/method[@name='setDocumentWidth' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setDocumentWidth", "(Ljava/lang/String;)V", "GetSetDocumentWidth_Ljava_lang_String_Handler")]
		public virtual unsafe void SetDocumentWidth (string? value)
		{
			// Converts the width text to a Java string; the string signature selects this overload
			// and not setDocumentWidth(float).
			IntPtr native_value = JNIEnv.NewString (value);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_value);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("setDocumentWidth.(Ljava/lang/String;)V", this, __args);
			} finally {
				// Frees the Java string once the call has returned or thrown.
				JNIEnv.DeleteLocalRef (native_value);
			}
		}
	}
}
