/*
 * Connects a Java asset-URL downloader class to managed code so that each side can call the other.
 * Managed calls such as AllowCache look up and cache JNI method IDs, then invoke the Java method.
 * Calls from Java arrive through the static n_ callbacks, which turn raw JNI handles into managed
 * objects and call the matching virtual method. Every JNI lookup depends on class_ref, which
 * resolves the Java class once and keeps it in a static field.
 */
using System;
using Android.Runtime;

namespace Ralvaria {
	/// <java-name>com/elvavan/urlimageviewhelper/AssetUrlDownloader</java-name>
	[global::Android.Runtime.Register ("com/elvavan/urlimageviewhelper/AssetUrlDownloader", DoNotGenerateAcw=true)]
	public partial class AssetUrlDownloader : global::Java.Lang.Object, global::Ralvaria.IUrlDownloader {
		/// <summary>
		/// FindClass fills this field by reference on the first lookup, and later class_ref reads
		/// reuse the cached handle.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/elvavan/urlimageviewhelper/AssetUrlDownloader", ref java_class_handle);
			}
		}

		/// <summary>
		/// AllowCache compares against this class and type to choose between a virtual and a
		/// nonvirtual Java call.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (AssetUrlDownloader); }
		}

		/// <summary>
		/// Wraps a Java object that already exists, and transfer says whether this wrapper takes
		/// ownership of the passed reference.
		/// </summary>
		protected AssetUrlDownloader (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor;
		/// <java-name>()V</java-name>
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public AssetUrlDownloader () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means the Java object exists, so creating a second
			// instance would leave the first one orphaned.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A managed subclass is created through its own Java type, so that Java calls
				// reach its overrides instead of this class's Java constructor.
				if (GetType () != typeof (AssetUrlDownloader)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}
				// The constructor ID is looked up once and kept in a static field for every later
				// construction.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		static Delegate cb_allowCache;
#pragma warning disable 0169
		/// <summary>
		/// The delegate is built once and handed out under the connector name in the Register
		/// attribute on AllowCache, which routes Java calls of allowCache to n_AllowCache.
		/// </summary>
		static Delegate GetAllowCacheHandler ()
		{
			if (cb_allowCache == null)
				cb_allowCache = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_AllowCache);
			return cb_allowCache;
		}

		/// <summary>
		/// Finds the managed wrapper for the Java receiver without taking its reference, then calls
		/// the virtual AllowCache so that a managed override supplies the answer.
		/// </summary>
		static bool n_AllowCache (IntPtr jnienv, IntPtr native__this)
		{
			global::Ralvaria.AssetUrlDownloader __this = global::Java.Lang.Object.GetObject<global::Ralvaria.AssetUrlDownloader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.AllowCache ();
		}
#pragma warning restore 0169

		static IntPtr id_allowCache;
		[global::Android.Runtime.Register ("allowCache", "()Z", "GetAllowCacheHandler")]
		public virtual bool AllowCache ()
		{
			if (id_allowCache == IntPtr.Zero)
				id_allowCache = JNIEnv.GetMethodID (class_ref, "allowCache", "()Z");
			try {

				// For a subclass, a virtual Java call would route back through n_AllowCache into
				// the override, so a base call from the override would recurse; the nonvirtual
				// call runs the Java implementation directly.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_allowCache);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "allowCache", "()Z"));
			} finally {
			}
		}

		static Delegate cb_canDownloadUrl_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetCanDownloadUrl_Ljava_lang_String_Handler ()
		{
			if (cb_canDownloadUrl_Ljava_lang_String_ == null)
				cb_canDownloadUrl_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_CanDownloadUrl_Ljava_lang_String_);
			return cb_canDownloadUrl_Ljava_lang_String_;
		}

		/// <summary>
		/// Turns the Java string argument into a managed string before calling CanDownloadUrl on
		/// the resolved wrapper.
		/// </summary>
		static bool n_CanDownloadUrl_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Ralvaria.AssetUrlDownloader __this = global::Java.Lang.Object.GetObject<global::Ralvaria.AssetUrlDownloader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.CanDownloadUrl (p0);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_canDownloadUrl_Ljava_lang_String_;

		static Delegate cb_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_;
#pragma warning disable 0169
		static Delegate GetDownload_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_Handler ()
		{
			if (cb_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_ == null)
				cb_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_Download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_);
			return cb_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_;
		}

		/// <summary>
		/// Unwraps the context, two strings, callback and runnable from their JNI handles,
		/// borrowing each reference for the length of the call only, then passes them in order to
		/// Download.
		/// </summary>
		static void n_Download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3, IntPtr native_p4)
		{
			global::Ralvaria.AssetUrlDownloader __this = global::Java.Lang.Object.GetObject<global::Ralvaria.AssetUrlDownloader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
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
