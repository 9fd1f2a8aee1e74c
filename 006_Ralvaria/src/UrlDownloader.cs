/*
 * Provides two invoker classes that give managed code a typed handle on Java objects implementing
 * the downloader interface and its completion-callback interface. Each constructor first uses
 * Validate to check that the handle is an instance of the expected Java type. It then keeps a
 * global reference to the object's own runtime class. Method IDs are looked up on that class and
 * cached per instance, and Dispose releases the class reference. Static n_ functions, with
 * delegates built lazily, carry calls from Java into the managed interface members.
 */
using System;
using System.Runtime.CompilerServices;
using Android.OS;
using Android.Runtime;
using Android.Content;

namespace Ralvaria {
	[global::Android.Runtime.Register ("com/elvavan/urlimageviewhelper/UrlDownloader$UrlDownloaderCallback", DoNotGenerateAcw=true)]
	internal partial class IUrlDownloaderUrlDownloaderCallbackInvoker : global::Java.Lang.Object, global::Ralvaria.IUrlDownloaderUrlDownloaderCallback {

		/// <summary>
		/// Class reference for the callback interface, resolved once when the type is initialised.
		/// Validate tests every incoming handle against it.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/elvavan/urlimageviewhelper/UrlDownloader$UrlDownloaderCallback");
		/// <summary>
		/// Runtime class of this particular object rather than of the interface, so method lookups
		/// find the implementing class's methods. This instance owns it as a global reference.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Lets callers map a JNI handle to the managed interface through the runtime's object
		/// lookup. The transfer argument decides who owns the handle afterwards.
		/// </summary>
		public static Ralvaria.IUrlDownloaderUrlDownloaderCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<Ralvaria.IUrlDownloaderUrlDownloaderCallback> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor, so a handle of the wrong Java type fails with an
		/// InvalidCastException naming its actual class before any wrapper exists.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", 
							JNIEnv.GetClassNameFromInstance (handle), "com.elvavan.urlimageviewhelper.UrlDownloader.UrlDownloaderCallback"));
			return handle;
		}

		/// <summary>
		/// Deletes the global class reference and zeroes the field, so a second Dispose does not
		/// delete it again. Only then does the base release the object handle.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// GetObjectClass returns a local reference that is valid only in the current JNI frame.
		/// The constructor therefore promotes it to a global reference and deletes the local one at
		/// once.
		/// </summary>
		public IUrlDownloaderUrlDownloaderCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// ThresholdClass is the object's own runtime class rather than the interface, so any
		/// lookup the base makes through it reaches the implementing class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IUrlDownloaderUrlDownloaderCallbackInvoker); }
		}

		/// <summary>
		/// Delegate cache for Java's onDownloadComplete entry into a managed implementation.
		/// </summary>
		static Delegate cb_onDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_Handler ()
		{
			if (cb_onDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_ == null)
				cb_onDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OnDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_);
			return cb_onDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_;
		}

		/// <summary>
		/// Entry from Java. It wraps the downloader, adapts the Java InputStream to a .NET Stream
		/// through InputStreamInvoker, and converts the string. It then calls OnDownloadComplete on
		/// the managed peer. None of these wrappers takes ownership of Java's references.
		/// </summary>
		static void n_OnDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Ralvaria.IUrlDownloaderUrlDownloaderCallback __this = global::Java.Lang.Object.GetObject<global::Ralvaria.IUrlDownloaderUrlDownloaderCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Ralvaria.IUrlDownloader p0 = global::Java.Lang.Object.GetObject<global::Ralvaria.IUrlDownloader> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::System.IO.Stream p1 = Android.Runtime.InputStreamInvoker.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.OnDownloadComplete (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method-ID slot held per instance, because lookups go through the per-instance class_ref.
		/// </summary>
		IntPtr id_onDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_;

	}

	[global::Android.Runtime.Register ("com/elvavan/urlimageviewhelper/UrlDownloader", DoNotGenerateAcw=true)]
	internal partial class IUrlDownloaderInvoker : global::Java.Lang.Object, global::Ralvaria.IUrlDownloader {

		/// <summary>
		/// Same pattern for the downloader interface: a static class reference for Validate, and a
		/// per-instance runtime class for method lookups.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/elvavan/urlimageviewhelper/UrlDownloader");
		IntPtr class_ref;

		public static Ralvaria.IUrlDownloader GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<Ralvaria.IUrlDownloader> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// A handle that does not implement the Java downloader interface is rejected here,
			// before the base constructor can keep it.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", 
							JNIEnv.GetClassNameFromInstance (handle), "com.elvavan.urlimageviewhelper.UrlDownloader"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Same local-to-global promotion of the object's class as the callback invoker, released
		/// again in Dispose.
		/// </summary>
		public IUrlDownloaderInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IUrlDownloaderInvoker); }
		}

		/// <summary>
		/// The delegate caches stay static because they wrap static n_ functions, so one delegate
		/// serves all instances.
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
		/// Java-to-managed path for allowCache. The peer is resolved as IUrlDownloader, so any
		/// managed implementation is reached, not only this invoker.
		/// </summary>
		static bool n_AllowCache (IntPtr jnienv, IntPtr native__this)
		{
			global::Ralvaria.IUrlDownloader __this = global::Java.Lang.Object.GetObject<global::Ralvaria.IUrlDownloader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.AllowCache ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance method ID, looked up on this object's own class.
		/// </summary>
		IntPtr id_allowCache;
		/// <summary>
		/// Managed-to-Java path. It always makes a plain virtual call on the wrapped object, with
		/// no threshold branch, and returns the Java boolean.
		/// </summary>
		public unsafe bool AllowCache ()
		{
			if (id_allowCache == IntPtr.Zero)
				id_allowCache = JNIEnv.GetMethodID (class_ref, "allowCache", "()Z");
			return JNIEnv.CallBooleanMethod  (Handle, id_allowCache);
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
		/// Converts the Java string argument and returns the managed boolean straight to Java.
		/// </summary>
		static bool n_CanDownloadUrl_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Ralvaria.IUrlDownloader __this = global::Java.Lang.Object.GetObject<global::Ralvaria.IUrlDownloader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.CanDownloadUrl (p0);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_canDownloadUrl_Ljava_lang_String_;

		static Delegate cb_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_;
#pragma warning disable 0169
		static Delegate GetDownload_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_Handler ()
		{
			if (cb_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_ == null)
				cb_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_Download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_);
			return cb_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_;
		}

		/// <summary>
		/// Unwraps the context, two strings, callback and runnable in Java parameter order, each
		/// without taking ownership. It then calls Download on the managed implementation.
		/// </summary>
		static void n_Download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3, IntPtr native_p4)
		{
			global::Ralvaria.IUrlDownloader __this = global::Java.Lang.Object.GetObject<global::Ralvaria.IUrlDownloader> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			global::Ralvaria.IUrlDownloaderUrlDownloaderCallback p3 = global::Java.Lang.Object.GetObject<global::Ralvaria.IUrlDownloaderUrlDownloaderCallback> (native_p3, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.IRunnable p4 = global::Java.Lang.Object.GetObject<global::Java.Lang.IRunnable> (native_p4, JniHandleOwnership.DoNotTransfer);
			__this.Download (p0, p1, p2, p3, p4);
		}
#pragma warning restore 0169

		IntPtr id_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_;

	}
}
