/*
 * Wraps a Java downloader object so managed code can call it and Java can call back into managed
 * overrides. Calls out go through JNI: each method looks up its Java method ID once and caches it.
 * It then calls virtually, or non-virtually on the bound class when the object is a managed
 * subclass. Calls in arrive through static n_ functions, which the Get...Handler methods named in
 * each Register attribute expose as delegates. These functions turn raw JNI handles into managed
 * objects and invoke the managed member. All method-ID and delegate caches are static and shared
 * by every instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Resources;
using Android.OS;
using Android.Runtime;
using Android.Content;

namespace Ralvaria {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.elvavan.urlimageviewhelper']/class[@name='HttpUrlDownloader']"
	[global::Android.Runtime.Register ("com/elvavan/urlimageviewhelper/HttpUrlDownloader", DoNotGenerateAcw=true)]
	public partial class HttpUrlDownloader : global::Java.Lang.Object, global::Ralvaria.IUrlDownloader {
		/// <summary>
		/// Cache for the Java class reference. FindClass fills it on the first read of class_ref
		/// and returns the cached value afterwards.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/elvavan/urlimageviewhelper/HttpUrlDownloader", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType mark the bound boundary for the members below. When
		/// GetType() differs from ThresholdType, the object is a managed subclass and the members
		/// switch to non-virtual calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (HttpUrlDownloader); }
		}

		/// <summary>
		/// Used when the runtime wraps an existing Java object. The transfer argument says whether
		/// this wrapper takes over the JNI reference.
		/// </summary>
		protected HttpUrlDownloader (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Method ID of the Java no-argument constructor. It is looked up on the first construction
		/// and reused after that.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.elvavan.urlimageviewhelper']/class[@name='HttpUrlDownloader']/constructor[@name='HttpUrlDownloader' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public HttpUrlDownloader ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means the Java peer already exists, for example when Java created
			// the object and the runtime is activating the managed side. In that case no second
			// Java object must be made.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a managed subclass, StartCreateInstance receives the managed type, so the
				// runtime creates the Java type that belongs to that subclass and Java calls can
				// reach its overrides.
				if (GetType () != typeof (HttpUrlDownloader)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// For the exact type, the bound Java class is created directly with the cached
				// constructor ID. TransferLocalRef lets SetHandle take over the local reference
				// that StartCreateInstance returns.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Delegate cache for the Java-to-managed entry of getRequestPropertiesCallback. Because
		/// the field is static, the delegate is built once and stays reachable while Java may still
		/// call it.
		/// </summary>
		static Delegate cb_getRequestPropertiesCallback;
#pragma warning disable 0169
		/// <summary>
		/// This is the handler named in the getter's Register attribute. The runtime asks for it
		/// when registering native methods and receives the delegate wrapping
		/// n_GetRequestPropertiesCallback.
		/// </summary>
		static Delegate GetGetRequestPropertiesCallbackHandler ()
		{
			if (cb_getRequestPropertiesCallback == null)
				cb_getRequestPropertiesCallback = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetRequestPropertiesCallback);
			return cb_getRequestPropertiesCallback;
		}

		/// <summary>
		/// Entry from Java. It finds the managed peer for native__this without taking ownership of
		/// Java's reference. It then reads the managed property, which a subclass may override, and
		/// returns a new local reference for Java to own.
		/// </summary>
		static IntPtr n_GetRequestPropertiesCallback (IntPtr jnienv, IntPtr native__this)
		{
			global::Ralvaria.HttpUrlDownloader __this = global::Java.Lang.Object.GetObject<global::Ralvaria.HttpUrlDownloader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.RequestPropertiesCallback);
		}
#pragma warning restore 0169

		static Delegate cb_setRequestPropertiesCallback_Lcom_elvavan_urlimageviewhelper_UrlImageViewHelper_RequestPropertiesCallback_;
#pragma warning disable 0169
		static Delegate GetSetRequestPropertiesCallback_Lcom_elvavan_urlimageviewhelper_UrlImageViewHelper_RequestPropertiesCallback_Handler ()
		{
			if (cb_setRequestPropertiesCallback_Lcom_elvavan_urlimageviewhelper_UrlImageViewHelper_RequestPropertiesCallback_ == null)
				cb_setRequestPropertiesCallback_Lcom_elvavan_urlimageviewhelper_UrlImageViewHelper_RequestPropertiesCallback_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetRequestPropertiesCallback_Lcom_elvavan_urlimageviewhelper_UrlImageViewHelper_RequestPropertiesCallback_);
			return cb_setRequestPropertiesCallback_Lcom_elvavan_urlimageviewhelper_UrlImageViewHelper_RequestPropertiesCallback_;
		}

		/// <summary>
		/// Entry from Java for the setter. It resolves the callback handle to a managed object
		/// without taking ownership, then assigns it through the managed property so any override
		/// runs.
		/// </summary>
		static void n_SetRequestPropertiesCallback_Lcom_elvavan_urlimageviewhelper_UrlImageViewHelper_RequestPropertiesCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Ralvaria.HttpUrlDownloader __this = global::Java.Lang.Object.GetObject<global::Ralvaria.HttpUrlDownloader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Ralvaria.UrlImageViewHelper.IRequestPropertiesCallback p0 = global::Java.Lang.Object.GetObject<global::Ralvaria.UrlImageViewHelper.IRequestPropertiesCallback> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RequestPropertiesCallback = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method IDs for the getter and setter of RequestPropertiesCallback. Each is looked up
		/// against class_ref on first use and kept for all later calls.
		/// </summary>
		static IntPtr id_getRequestPropertiesCallback;
		static IntPtr id_setRequestPropertiesCallback_Lcom_elvavan_urlimageviewhelper_UrlImageViewHelper_RequestPropertiesCallback_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.elvavan.urlimageviewhelper']/class[@name='HttpUrlDownloader']/method[@name='getRequestPropertiesCallback' and count(parameter)=0]"
		public virtual global::Ralvaria.UrlImageViewHelper.IRequestPropertiesCallback RequestPropertiesCallback {
			[Register ("getRequestPropertiesCallback", "()Lcom/elvavan/urlimageviewhelper/UrlImageViewHelper$RequestPropertiesCallback;", "GetGetRequestPropertiesCallbackHandler")]
			get {
				if (id_getRequestPropertiesCallback == IntPtr.Zero)
					id_getRequestPropertiesCallback = JNIEnv.GetMethodID (class_ref, "getRequestPropertiesCallback", "()Lcom/elvavan/urlimageviewhelper/UrlImageViewHelper$RequestPropertiesCallback;");
				try {

					// For the exact type, a normal virtual call lets Java dispatch pick the real
					// implementation. For a subclass, a non-virtual call goes to the bound class,
					// because a managed override that calls base would otherwise be dispatched
					// back into itself and recurse. In that branch the ID for ThresholdClass is
					// looked up on every call rather than cached. The returned local reference is
					// handed to the wrapper.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Ralvaria.UrlImageViewHelper.IRequestPropertiesCallback> (JNIEnv.CallObjectMethod  (Handle, id_getRequestPropertiesCallback), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Ralvaria.UrlImageViewHelper.IRequestPropertiesCallback> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getRequestPropertiesCallback", "()Lcom/elvavan/urlimageviewhelper/UrlImageViewHelper$RequestPropertiesCallback;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setRequestPropertiesCallback", "(Lcom/elvavan/urlimageviewhelper/UrlImageViewHelper$RequestPropertiesCallback;)V", "GetSetRequestPropertiesCallback_Lcom_elvavan_urlimageviewhelper_UrlImageViewHelper_RequestPropertiesCallback_Handler")]
			set {
				if (id_setRequestPropertiesCallback_Lcom_elvavan_urlimageviewhelper_UrlImageViewHelper_RequestPropertiesCallback_ == IntPtr.Zero)
					id_setRequestPropertiesCallback_Lcom_elvavan_urlimageviewhelper_UrlImageViewHelper_RequestPropertiesCallback_ = JNIEnv.GetMethodID (class_ref, "setRequestPropertiesCallback", "(Lcom/elvavan/urlimageviewhelper/UrlImageViewHelper$RequestPropertiesCallback;)V");
				try {
					// The callback goes to Java as its JNI handle inside a one-element argument
					// array, matching the single parameter of the Java setter.
					JValue[] __args = new JValue [1];
					__args [0] = new JValue (value);

					// Same dispatch rule as the getter: a virtual call for the exact type, and a
					// non-virtual call on ThresholdClass for managed subclasses.
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setRequestPropertiesCallback_Lcom_elvavan_urlimageviewhelper_UrlImageViewHelper_RequestPropertiesCallback_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setRequestPropertiesCallback", "(Lcom/elvavan/urlimageviewhelper/UrlImageViewHelper$RequestPropertiesCallback;)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Delegate cache for the entry from Java into a managed AllowCache override.
		/// </summary>
		static Delegate cb_allowCache;
#pragma warning disable 0169
		static Delegate GetAllowCacheHandler ()
		{
			if (cb_allowCache == null)
				cb_allowCache = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_AllowCache);
			return cb_allowCache;
		}

		/// <summary>
		/// Lets Java reach a managed override of AllowCache. The managed bool is returned directly
		/// as the Java boolean result.
		/// </summary>
		static bool n_AllowCache (IntPtr jnienv, IntPtr native__this)
		{
			global::Ralvaria.HttpUrlDownloader __this = global::Java.Lang.Object.GetObject<global::Ralvaria.HttpUrlDownloader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.AllowCache ();
		}
#pragma warning restore 0169

		static IntPtr id_allowCache;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.elvavan.urlimageviewhelper']/class[@name='HttpUrlDownloader']/method[@name='allowCache' and count(parameter)=0]"
		[Register ("allowCache", "()Z", "GetAllowCacheHandler")]
		public virtual bool AllowCache ()
		{
			// The method ID comes from class_ref, the bound class, and is cached after the first
			// call.
			if (id_allowCache == IntPtr.Zero)
				id_allowCache = JNIEnv.GetMethodID (class_ref, "allowCache", "()Z");
			try {

				// Virtual for the exact type, non-virtual on the bound class for subclasses, so a
				// base call from an override does not loop.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_allowCache);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "allowCache", "()Z"));
			} finally {
			}
		}

		/// <summary>
		/// Delegate cache for the entry from Java into CanDownloadUrl.
		/// </summary>
		static Delegate cb_canDownloadUrl_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetCanDownloadUrl_Ljava_lang_String_Handler ()
		{
			if (cb_canDownloadUrl_Ljava_lang_String_ == null)
				cb_canDownloadUrl_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_CanDownloadUrl_Ljava_lang_String_);
			return cb_canDownloadUrl_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java string argument to a managed string without releasing Java's
		/// reference. It then returns the result of the peer's managed CanDownloadUrl to Java.
		/// </summary>
		static bool n_CanDownloadUrl_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Ralvaria.HttpUrlDownloader __this = global::Java.Lang.Object.GetObject<global::Ralvaria.HttpUrlDownloader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.CanDownloadUrl (p0);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_canDownloadUrl_Ljava_lang_String_;

		/// <summary>
		/// Delegate cache for the five-argument download entry from Java.
		/// </summary>
		static Delegate cb_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_;
#pragma warning disable 0169
		static Delegate GetDownload_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_Handler ()
		{
			if (cb_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_ == null)
				cb_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_Download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_);
			return cb_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_;
		}

		/// <summary>
		/// Unwraps all five arguments in Java's parameter order: context, two strings, completion
		/// callback and runnable. Each uses DoNotTransfer, since these references belong to the
		/// calling Java frame. It then passes them to the managed Download.
		/// </summary>
		static void n_Download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3, IntPtr native_p4)
		{
			global::Ralvaria.HttpUrlDownloader __this = global::Java.Lang.Object.GetObject<global::Ralvaria.HttpUrlDownloader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			global::Ralvaria.IUrlDownloaderUrlDownloaderCallback p3 = global::Java.Lang.Object.GetObject<global::Ralvaria.IUrlDownloaderUrlDownloaderCallback> (native_p3, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.IRunnable p4 = global::Java.Lang.Object.GetObject<global::Java.Lang.IRunnable> (native_p4, JniHandleOwnership.DoNotTransfer);
			__this.Download (p0, p1, p2, p3, p4);
		}
#pragma warning restore 0169

		static IntPtr id_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_;

	}
}
