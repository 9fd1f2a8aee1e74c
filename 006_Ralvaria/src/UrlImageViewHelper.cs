/*
 * Exposes the Java image-loading helper class to managed code. This covers its cache-duration
 * constants, static getters for the downloader list, pending-download count, request-properties
 * callback and bitmap-scaling flag, and the nested Loader, ZombieDrawable and callback types. Each
 * static getter resolves a static method ID once, calls it through JNI on the class reference, and
 * wraps the result, taking over its local reference. The interfaces at the end map Java interfaces
 * to managed ones. Their Register attributes name the invoker type the runtime creates for a Java
 * implementation with no managed peer, and the handler each Java method connects to.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using System.IO;
using Android.Content;
using Android.Graphics.Drawables.Shapes;
using Android.Runtime;
using Ralvaria;
using Android.Views.Animations;
using Java.Util.Concurrent;
using Android.App;

namespace Ralvaria
{
	/// <summary>
	/// Sealed wrapper of the Java helper class. Apart from its constructors, its shown members are
	/// constants, static properties and nested types.
	/// </summary>
	[global::Android.Runtime.Register ("com/elvavan/urlimageviewhelper/UrlImageViewHelper", DoNotGenerateAcw=true)]
	public sealed class UrlImageViewHelper : global::Java.Lang.Object {

		/// <summary>
		/// The new modifier hides the base field of the same name, so this class keeps its own
		/// cache. FindClass fills it on the first read of class_ref.
		/// </summary>
		new internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return global::Android.Runtime.JNIEnv.FindClass ("com/elvavan/urlimageviewhelper/UrlImageViewHelper", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (UrlImageViewHelper); }
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java instance around the given reference.
		/// </summary>
		internal UrlImageViewHelper (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor;
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public UrlImageViewHelper () : base (IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// Returns early when a Java peer already exists. Otherwise it creates the Java object
			// with the no-argument constructor, going through the managed type for subclasses or
			// the cached ID for this type.
			if (Handle != IntPtr.Zero)
				return;

			try {

				if (GetType () != typeof (UrlImageViewHelper)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Cache durations in milliseconds. One day is 24 × 3600 × 1000 = 86,400,000, and each
		/// multi-day value is that figure times its day count; for example, five days is 5 ×
		/// 86,400,000 = 432,000,000.
		/// </summary>
		[global::Android.Runtime.Register ("CACHE_DURATION_FIVE_DAYS")]
		public const int CacheDurationFiveDays = 432000000;

		[global::Android.Runtime.Register ("CACHE_DURATION_FOUR_DAYS")]
		public const int CacheDurationFourDays = 345600000;

		/// <summary>
		/// Infinite uses int.MaxValue, 2,147,483,647, the largest value an int constant can hold.
		/// </summary>
		[global::Android.Runtime.Register ("CACHE_DURATION_INFINITE")]
		public const int CacheDurationInfinite = 2147483647;

		/// <summary>
		/// One week follows the same rule: 7 × 86,400,000 = 604,800,000.
		/// </summary>
		[global::Android.Runtime.Register ("CACHE_DURATION_ONE_DAY")]
		public const int CacheDurationOneDay = 86400000;

		[global::Android.Runtime.Register ("CACHE_DURATION_ONE_WEEK")]
		public const int CacheDurationOneWeek = 604800000;

		[global::Android.Runtime.Register ("CACHE_DURATION_SIX_DAYS")]
		public const int CacheDurationSixDays = 518400000;

		[global::Android.Runtime.Register ("CACHE_DURATION_THREE_DAYS")]
		public const int CacheDurationThreeDays = 259200000;

		[global::Android.Runtime.Register ("CACHE_DURATION_TWO_DAYS")]
		public const int CacheDurationTwoDays = 172800000;

		/// <summary>
		/// Abstract managed counterpart of the Java Loader class, which implements the
		/// download-complete callback. Java calls to onDownloadComplete reach a managed subclass's
		/// override through the static entry below.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("com/elvavan/urlimageviewhelper/UrlImageViewHelper$Loader", DoNotGenerateAcw=true)]
		public abstract class Loader : global::Java.Lang.Object, global::Ralvaria.IUrlDownloaderUrlDownloaderCallback, global::System.IDisposable {
			static Delegate cb_onDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_;
			
			#pragma warning disable 0169
			/// <summary>
			/// Builds, once, the delegate that the Register attribute on OnDownloadComplete names
			/// as its handler.
			/// </summary>
			static Delegate GetOnDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_Handler ()
			{
				if (cb_onDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_ == null)
					cb_onDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OnDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_);
				return cb_onDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_;
			}

			/// <summary>
			/// Resolves the peer as Loader, wraps the downloader, adapts the Java InputStream to a
			/// Stream and converts the string, all without taking ownership. It then calls the
			/// abstract OnDownloadComplete, so the subclass's override runs.
			/// </summary>
			static void n_OnDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
			{
				global::Ralvaria.UrlImageViewHelper.Loader __this = global::Java.Lang.Object.GetObject<global::Ralvaria.UrlImageViewHelper.Loader> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				global::Ralvaria.IUrlDownloader p0 = global::Java.Lang.Object.GetObject<global::Ralvaria.IUrlDownloader> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				global::System.IO.Stream p1 = global::Android.Runtime.InputStreamInvoker.FromJniHandle (native_p1, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
				__this.OnDownloadComplete (p0, p1, p2);
			}
			#pragma warning restore 0169

			/// <summary>
			/// Handle constructor, used when wrapping an existing Java object.
			/// </summary>
			protected Loader (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			[global::Android.Runtime.Register ("onDownloadComplete", "(Lcom/elvavan/urlimageviewhelper/UrlDownloader;Ljava/io/InputStream;Ljava/lang/String;)V", "GetOnDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_Handler")]
			public abstract void OnDownloadComplete (global::Ralvaria.IUrlDownloader p0, global::System.IO.Stream p1, string p2);

		}

		/// <summary>
		/// Concrete subclass the runtime uses to wrap a Java Loader that has no managed peer. Its
		/// override forwards the call back to Java.
		/// </summary>
		[global::Android.Runtime.Register ("com/elvavan/urlimageviewhelper/UrlImageViewHelper$Loader", DoNotGenerateAcw=true)]
		internal class LoaderInvoker : Loader {
		
			static IntPtr id_onDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_;

			public LoaderInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

			protected override global::System.Type ThresholdType {
				get { return typeof (LoaderInvoker); }
			}

			public override void OnDownloadComplete (global::Ralvaria.IUrlDownloader p0, global::System.IO.Stream p1, string p2)
			{
				// The method ID is looked up on the Loader class found by name, and stored in a
				// static field shared by all instances.
				if (id_onDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_ == IntPtr.Zero)
					id_onDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_ = JNIEnv.GetMethodID (JNIEnv.FindClass ("com/elvavan/urlimageviewhelper/UrlImageViewHelper$Loader"), "onDownloadComplete", "(Lcom/elvavan/urlimageviewhelper/UrlDownloader;Ljava/io/InputStream;Ljava/lang/String;)V");
				// Arguments go to Java as JNI values. The downloader is passed by handle, the
				// Stream is turned into a Java InputStream local reference by InputStreamAdapter,
				// and the string becomes a new Java string.
				JNIEnv.CallVoidMethod (Handle, id_onDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_, new JValue (p0), new JValue (global::Android.Runtime.InputStreamAdapter.ToLocalJniHandle (p1)), new JValue (JNIEnv.NewString (p2)));
			}
		}

		/// <summary>
		/// Static method-ID cache. Static Java methods are looked up with GetStaticMethodID and
		/// called on class_ref rather than on an instance.
		/// </summary>
		static IntPtr id_getDownloaders;
		public static global::System.Collections.Generic.IList<global::Ralvaria.IUrlDownloader> Downloaders {
			[global::Android.Runtime.Register ("getDownloaders", "()Ljava/util/ArrayList;", "GetGetDownloadersHandler")]
			get {
				if (id_getDownloaders == IntPtr.Zero)
					id_getDownloaders = JNIEnv.GetStaticMethodID (class_ref, "getDownloaders", "()Ljava/util/ArrayList;");
				try {
					// The returned Java ArrayList is wrapped as a JavaList typed to
					// IUrlDownloader. TransferLocalRef gives that wrapper ownership of the
					// returned local reference.
					return global::Android.Runtime.JavaList<global::Ralvaria.IUrlDownloader>.FromJniHandle (JNIEnv.CallStaticObjectMethod  (class_ref, id_getDownloaders), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_getPendingDownloads;
		public static int PendingDownloads {
			[global::Android.Runtime.Register ("getPendingDownloads", "()I", "GetGetPendingDownloadsHandler")]
			get {
				// Static ID looked up on first read. The Java int is then returned unchanged as
				// the pending count.
				if (id_getPendingDownloads == IntPtr.Zero)
					id_getPendingDownloads = JNIEnv.GetStaticMethodID (class_ref, "getPendingDownloads", "()I");
				try {
					return JNIEnv.CallStaticIntMethod  (class_ref, id_getPendingDownloads);
				} finally {
				}
			}
		}

		static IntPtr id_getRequestPropertiesCallback;
		public static global::Ralvaria.UrlImageViewHelper.IRequestPropertiesCallback RequestPropertiesCallback {
			[global::Android.Runtime.Register ("getRequestPropertiesCallback", "()Lcom/elvavan/urlimageviewhelper/UrlImageViewHelper$RequestPropertiesCallback;", "GetGetRequestPropertiesCallbackHandler")]
			get {
				if (id_getRequestPropertiesCallback == IntPtr.Zero)
					id_getRequestPropertiesCallback = JNIEnv.GetStaticMethodID (class_ref, "getRequestPropertiesCallback", "()Lcom/elvavan/urlimageviewhelper/UrlImageViewHelper$RequestPropertiesCallback;");
				try {
					// Wraps the returned callback object, or finds its existing managed peer, and
					// takes over the local reference.
					return global::Java.Lang.Object.GetObject<global::Ralvaria.UrlImageViewHelper.IRequestPropertiesCallback> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getRequestPropertiesCallback), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static IntPtr id_setRequestPropertiesCallback_Lcom_elvavan_urlimageviewhelper_UrlImageViewHelper_RequestPropertiesCallback_;

		/// <summary>
		/// Getter and setter ID slots for the scaling flag. The getter below reads a Java boolean
		/// through a static call.
		/// </summary>
		static IntPtr id_getUseBitmapScaling;
		static IntPtr id_setUseBitmapScaling_Z;
		public static bool UseBitmapScaling {
			[global::Android.Runtime.Register ("getUseBitmapScaling", "()Z", "GetGetUseBitmapScalingHandler")]
			get {
				if (id_getUseBitmapScaling == IntPtr.Zero)
					id_getUseBitmapScaling = JNIEnv.GetStaticMethodID (class_ref, "getUseBitmapScaling", "()Z");
				try {
					return JNIEnv.CallStaticBooleanMethod  (class_ref, id_getUseBitmapScaling);
				} finally {
				}
			}
		}

		static IntPtr id_cleanup_Landroid_content_Context_;
		static IntPtr id_cleanup_Landroid_content_Context_J;
		static IntPtr id_copyStream_Ljava_io_InputStream_Ljava_io_OutputStream_;
		static IntPtr id_getCachedBitmap_Ljava_lang_String_;
		static IntPtr id_getFilenameForUrl_Ljava_lang_String_;
		static IntPtr id_loadUrlDrawable_Landroid_content_Context_Ljava_lang_String_;
		static IntPtr id_loadUrlDrawable_Landroid_content_Context_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlImageViewCallback_;
		static IntPtr id_loadUrlDrawable_Landroid_content_Context_Ljava_lang_String_J;
		static IntPtr id_loadUrlDrawable_Landroid_content_Context_Ljava_lang_String_JLcom_elvavan_urlimageviewhelper_UrlImageViewCallback_;
		static IntPtr id_remove_Ljava_lang_String_;
		static IntPtr id_setUrlDrawable_Landroid_widget_ImageView_Ljava_lang_String_;
		static IntPtr id_setUrlDrawable_Landroid_widget_ImageView_Ljava_lang_String_Landroid_graphics_drawable_Drawable_;
		static IntPtr id_setUrlDrawable_Landroid_widget_ImageView_Ljava_lang_String_Landroid_graphics_drawable_Drawable_Lcom_elvavan_urlimageviewhelper_UrlImageViewCallback_;
		static IntPtr id_setUrlDrawable_Landroid_widget_ImageView_Ljava_lang_String_Landroid_graphics_drawable_Drawable_J;
		static IntPtr id_setUrlDrawable_Landroid_widget_ImageView_Ljava_lang_String_Landroid_graphics_drawable_Drawable_JLcom_elvavan_urlimageviewhelper_UrlImageViewCallback_;
		static IntPtr id_setUrlDrawable_Landroid_widget_ImageView_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlImageViewCallback_;
		static IntPtr id_setUrlDrawable_Landroid_widget_ImageView_Ljava_lang_String_I;
		static IntPtr id_setUrlDrawable_Landroid_widget_ImageView_Ljava_lang_String_ILcom_elvavan_urlimageviewhelper_UrlImageViewCallback_;
		static IntPtr id_setUrlDrawable_Landroid_widget_ImageView_Ljava_lang_String_IJ;
		static IntPtr id_setUrlDrawable_Landroid_widget_ImageView_Ljava_lang_String_IJLcom_elvavan_urlimageviewhelper_UrlImageViewCallback_;
		/// <summary>
		/// Invoker for Java objects implementing the request-properties callback interface. It
		/// validates the handle and keeps a global reference to the object's own class for method
		/// lookups.
		/// </summary>
		[global::Android.Runtime.Register ("com/elvavan/urlimageviewhelper/UrlImageViewHelper$RequestPropertiesCallback", DoNotGenerateAcw=true)]
		internal class IRequestPropertiesCallbackInvoker : global::Java.Lang.Object, global::Ralvaria.UrlImageViewHelper.IRequestPropertiesCallback {

			static IntPtr java_class_ref = JNIEnv.FindClass ("com/elvavan/urlimageviewhelper/UrlImageViewHelper$RequestPropertiesCallback");

			IntPtr class_ref;

			/// <summary>
			/// Held per instance, because the ID comes from this object's class_ref.
			/// </summary>
			IntPtr id_getHeadersForRequest_Landroid_content_Context_Ljava_lang_String_;

			public static global::Ralvaria.UrlImageViewHelper.IRequestPropertiesCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<global::Ralvaria.UrlImageViewHelper.IRequestPropertiesCallback> (handle, transfer);
			}

			/// <summary>
			/// Rejects handles of other Java types with an InvalidCastException before the base
			/// constructor keeps them.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
								JNIEnv.GetClassNameFromInstance (handle), "com.elvavan.urlimageviewhelper.UrlImageViewHelper.RequestPropertiesCallback"));
				return handle;
			}

			/// <summary>
			/// Releases the class reference once; zeroing the field makes a repeated Dispose skip
			/// the delete.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}
			
			/// <summary>
			/// The local class reference from GetObjectClass is promoted to a global reference and
			/// then freed, because it would be invalid outside this JNI frame.
			/// </summary>
			public IRequestPropertiesCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (IRequestPropertiesCallbackInvoker); }
			}

			/// <summary>
			/// Managed-to-Java call. It passes the context by handle and the string as a new Java
			/// string. It then wraps the returned ArrayList as a list of header name-value pairs
			/// that owns the local reference.
			/// </summary>
			public global::System.Collections.Generic.IList<global::Org.Apache.Http.INameValuePair> GetHeadersForRequest (global::Android.Content.Context p0, string p1)
			{
				if (id_getHeadersForRequest_Landroid_content_Context_Ljava_lang_String_ == IntPtr.Zero)
					id_getHeadersForRequest_Landroid_content_Context_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getHeadersForRequest", "(Landroid/content/Context;Ljava/lang/String;)Ljava/util/ArrayList;");
				return global::Android.Runtime.JavaList<global::Org.Apache.Http.INameValuePair>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getHeadersForRequest_Landroid_content_Context_Ljava_lang_String_, new JValue (p0), new JValue (JNIEnv.NewString (p1))), JniHandleOwnership.TransferLocalRef);
			}

			static Delegate cb_getHeadersForRequest_Landroid_content_Context_Ljava_lang_String_;
			#pragma warning disable 0169
			static Delegate GetGetHeadersForRequest_Landroid_content_Context_Ljava_lang_String_Handler ()
			{
				if (cb_getHeadersForRequest_Landroid_content_Context_Ljava_lang_String_ == null)
					cb_getHeadersForRequest_Landroid_content_Context_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_GetHeadersForRequest_Landroid_content_Context_Ljava_lang_String_);
				return cb_getHeadersForRequest_Landroid_content_Context_Ljava_lang_String_;
			}

			/// <summary>
			/// Java-to-managed call. It converts both arguments, calls the managed
			/// GetHeadersForRequest, and returns the managed list to Java as a local reference made
			/// by JavaList.ToLocalJniHandle.
			/// </summary>
			static IntPtr n_GetHeadersForRequest_Landroid_content_Context_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				global::Ralvaria.UrlImageViewHelper.IRequestPropertiesCallback __this = global::Java.Lang.Object.GetObject<global::Ralvaria.UrlImageViewHelper.IRequestPropertiesCallback> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = global::Android.Runtime.JavaList<global::Org.Apache.Http.INameValuePair>.ToLocalJniHandle (__this.GetHeadersForRequest (p0, p1));
				return __ret;
			}
#pragma warning restore 0169


		}
		
		/// <summary>
		/// Managed view of the nested Java drawable, a BitmapDrawable subclass. Subclasses can
		/// override Headshot, and Java calls reach that override through n_Headshot.
		/// </summary>
		[global::Android.Runtime.Register ("com/elvavan/urlimageviewhelper/UrlImageViewHelper$ZombieDrawable", DoNotGenerateAcw=true)]
		public class ZombieDrawable : global::Android.Graphics.Drawables.BitmapDrawable {

			/// <summary>
			/// Hides the base java_class_handle, so this nested type caches its own Java class
			/// instead of BitmapDrawable's.
			/// </summary>
			new internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					return global::Android.Runtime.JNIEnv.FindClass ("com/elvavan/urlimageviewhelper/UrlImageViewHelper$ZombieDrawable", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (ZombieDrawable); }
			}

			protected ZombieDrawable (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			static IntPtr id_ctor_Ljava_lang_String_Landroid_content_res_Resources_Landroid_graphics_Bitmap_;

			static IntPtr id_headshot;
			static Delegate cb_headshot;
			#pragma warning disable 0169
			/// <summary>
			/// Builds the delegate Java uses to reach a managed override of Headshot, and caches it
			/// statically.
			/// </summary>
			static Delegate GetHeadshotHandler ()
			{
				if (cb_headshot == null)
					cb_headshot = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Headshot);
				return cb_headshot;
			}

			/// <summary>
			/// Finds the managed peer without taking ownership and calls the virtual Headshot, so a
			/// managed override runs.
			/// </summary>
			static void n_Headshot (IntPtr jnienv, IntPtr native__this)
			{
				global::Ralvaria.UrlImageViewHelper.ZombieDrawable __this = global::Java.Lang.Object.GetObject<global::Ralvaria.UrlImageViewHelper.ZombieDrawable> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
				__this.Headshot ();
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("headshot", "()V", "GetHeadshotHandler")]
			public virtual void Headshot ()
			{
				if (id_headshot == IntPtr.Zero)
					id_headshot = JNIEnv.GetMethodID (class_ref, "headshot", "()V");
				try {

					// Virtual call for the exact type. For managed subclasses it makes a
					// non-virtual call on the bound class, which stops an override that calls base
					// from recursing into itself.
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_headshot);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "headshot", "()V"));
				} finally {
				}
			}

			/// <summary>
			/// Managed type for the nested Java class Brains. It exposes only the handle
			/// constructor for wrapping existing Java objects.
			/// </summary>
			[global::Android.Runtime.Register ("com/elvavan/urlimageviewhelper/UrlImageViewHelper$ZombieDrawable$Brains", DoNotGenerateAcw=true)]
			public class Brains : global::Java.Lang.Object {

				protected Brains (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
			}
		}

		/// <summary>
		/// The third Register argument names IRequestPropertiesCallbackInvoker as the type the
		/// runtime creates for Java implementations that have no managed peer.
		/// </summary>
		[global::Android.Runtime.Register ("com/elvavan/urlimageviewhelper/UrlImageViewHelper$RequestPropertiesCallback", "", "Ralvaria.UrlImageViewHelper/IRequestPropertiesCallbackInvoker")]
		public interface IRequestPropertiesCallback : global::Android.Runtime.IJavaObject, global::System.IDisposable {


			/// <summary>
			/// The connector string names the handler method and, after the colon, the type and
			/// assembly that declare it.
			/// </summary>
			[global::Android.Runtime.Register ("getHeadersForRequest", "(Landroid/content/Context;Ljava/lang/String;)Ljava/util/ArrayList;", "GetGetHeadersForRequest_Landroid_content_Context_Ljava_lang_String_Handler:Ralvaria.UrlImageViewHelper/IRequestPropertiesCallbackInvoker, UrlImageViewHelper")]
			global::System.Collections.Generic.IList<global::Org.Apache.Http.INameValuePair> GetHeadersForRequest (global::Android.Content.Context p0, string p1);
		}

	}
}

namespace Ralvaria {
	/// <summary>
	/// Downloader contract. Java implementations without a managed peer are wrapped with
	/// IUrlDownloaderInvoker, and each member's connector points at a handler on that invoker.
	/// </summary>
	[global::Android.Runtime.Register ("com/elvavan/urlimageviewhelper/UrlDownloader", "", "Ralvaria.IUrlDownloaderInvoker")]
	public interface IUrlDownloader : global::Android.Runtime.IJavaObject, global::System.IDisposable {

		[global::Android.Runtime.Register ("allowCache", "()Z", "GetAllowCacheHandler:Ralvaria.IUrlDownloaderInvoker, UrlImageViewHelper")]
		bool AllowCache ();

		[global::Android.Runtime.Register ("canDownloadUrl", "(Ljava/lang/String;)Z", "GetCanDownloadUrl_Ljava_lang_String_Handler:Ralvaria.IUrlDownloaderInvoker, UrlImageViewHelper")]
		bool CanDownloadUrl (string p0);

		/// <summary>
		/// Parameters follow the Java signature order: context, two strings, the completion
		/// callback, then a runnable.
		/// </summary>
		[global::Android.Runtime.Register ("download", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lcom/elvavan/urlimageviewhelper/UrlDownloader$UrlDownloaderCallback;Ljava/lang/Runnable;)V", "GetDownload_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_Handler:Ralvaria.IUrlDownloaderInvoker, UrlImageViewHelper")]
		void Download (global::Android.Content.Context p0, string p1, string p2, global::Ralvaria.IUrlDownloaderUrlDownloaderCallback p3, global::Java.Lang.IRunnable p4);
	}
}

namespace Ralvaria {
	/// <summary>
	/// Completion-callback contract, wrapped through IUrlDownloaderUrlDownloaderCallbackInvoker.
	/// Loader implements it.
	/// </summary>
	[global::Android.Runtime.Register ("com/elvavan/urlimageviewhelper/UrlDownloader$UrlDownloaderCallback", "", "Ralvaria.IUrlDownloaderUrlDownloaderCallbackInvoker")]
	public interface IUrlDownloaderUrlDownloaderCallback : global::Android.Runtime.IJavaObject, global::System.IDisposable {

		/// <summary>
		/// Receives the downloader that finished, the data as a Stream adapted from a Java
		/// InputStream, and a string.
		/// </summary>
		[global::Android.Runtime.Register ("onDownloadComplete", "(Lcom/elvavan/urlimageviewhelper/UrlDownloader;Ljava/io/InputStream;Ljava/lang/String;)V", "GetOnDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_Handler:Ralvaria.IUrlDownloaderUrlDownloaderCallbackInvoker, UrlImageViewHelper")]
		void OnDownloadComplete (global::Ralvaria.IUrlDownloader p0, global::System.IO.Stream p1, string p2);
	}
}

namespace Ralvaria {
	/// <summary>
	/// Image-loaded callback contract. Its Register attribute names IUrlImageViewCallbackInvoker as
	/// the wrapping type for Java implementations.
	/// </summary>
	[global::Android.Runtime.Register ("com/elvavan/urlimageviewhelper/UrlImageViewCallback", "", "Ralvaria.IUrlImageViewCallbackInvoker")]
	public interface IUrlImageViewCallback : global::Android.Runtime.IJavaObject, global::System.IDisposable {

		/// <summary>
		/// Receives the ImageView, the Bitmap, a string and a boolean, in the order of the Java
		/// signature.
		/// </summary>
		[global::Android.Runtime.Register ("onLoaded", "(Landroid/widget/ImageView;Landroid/graphics/Bitmap;Ljava/lang/String;Z)V", "GetOnLoaded_Landroid_widget_ImageView_Landroid_graphics_Bitmap_Ljava_lang_String_ZHandler:Ralvaria.IUrlImageViewCallbackInvoker, UrlImageViewHelper")]
		void OnLoaded (global::Android.Widget.ImageView p0, global::Android.Graphics.Bitmap p1, string p2, bool p3);
	}
}
