// The members of HttpUrlDownloader that HttpUrlDownloader.cs does not hold: canDownloadUrl and download,
// which call the Java object.
using System;

using Android.Runtime;

namespace Ralvaria {
	public partial class HttpUrlDownloader {

		/// <summary>
		/// Register binds this method to the Java canDownloadUrl, which takes a String and returns
		/// a boolean. The third name is the connector handler the runtime uses when Java calls a
		/// managed override.
		/// </summary>
		[global::Android.Runtime.Register ("canDownloadUrl", "(Ljava/lang/String;)Z", "GetCanDownloadUrl_Ljava_lang_String_Handler")]
		public virtual bool CanDownloadUrl (string url)
		{
			// The JNI method ID is resolved on the first call and kept in the static field, so
			// later calls skip the lookup.
			if (id_canDownloadUrl_Ljava_lang_String_ == IntPtr.Zero)
				id_canDownloadUrl_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "canDownloadUrl", "(Ljava/lang/String;)Z");
			// The managed string becomes a JNI local reference owned by this method, so the
			// finally below frees it even when the Java call throws.
			IntPtr native_url = JNIEnv.NewString (url);
			try {
				JValue[] __args = new JValue [1];
				__args [0] = new JValue (native_url);

				// If the object is exactly this binding type, the call is virtual and Java picks
				// the implementation. For a managed subclass, the Java method of ThresholdClass is
				// called non-virtually, so a C# override that calls base reaches Java instead of
				// dispatching back into itself. The method ID on that branch is looked up on every
				// call rather than cached.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_canDownloadUrl_Ljava_lang_String_, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "canDownloadUrl", "(Ljava/lang/String;)Z"), __args);
			} finally {
				// Only the string reference is deleted, because it is the only reference this
				// method created.
				JNIEnv.DeleteLocalRef (native_url);
			}
		}

		/// <summary>
		/// Bound the same way as CanDownloadUrl: a cached method ID, local references for the
		/// strings, and a virtual or non-virtual call chosen by runtime type.
		/// </summary>
		[global::Android.Runtime.Register ("download", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lcom/elvavan/urlimageviewhelper/UrlDownloader$UrlDownloaderCallback;Ljava/lang/Runnable;)V", "GetDownload_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_Handler")]
		public virtual void Download (global::Android.Content.Context context, string url, string filename, global::Ralvaria.IUrlDownloaderUrlDownloaderCallback callback, global::Java.Lang.IRunnable completion)
		{
			if (id_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_ == IntPtr.Zero)
				id_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_ = JNIEnv.GetMethodID (class_ref, "download", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lcom/elvavan/urlimageviewhelper/UrlDownloader$UrlDownloaderCallback;Ljava/lang/Runnable;)V");
			IntPtr native_url = JNIEnv.NewString (url);
			IntPtr native_filename = JNIEnv.NewString (filename);
			try {
				// Slots follow the JNI signature order: context, url, filename, callback,
				// completion. The three objects go by their existing handles, so only url and
				// filename needed new references.
				JValue[] __args = new JValue [5];
				__args [0] = new JValue (context);
				__args [1] = new JValue (native_url);
				__args [2] = new JValue (native_filename);
				__args [3] = new JValue (callback);
				__args [4] = new JValue (completion);

				// The same subclass rule as in CanDownloadUrl applies, so an override of Download
				// can call base without recursing.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "download", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lcom/elvavan/urlimageviewhelper/UrlDownloader$UrlDownloaderCallback;Ljava/lang/Runnable;)V"), __args);
			} finally {
				// Both string references are released here even if the Java call throws. Context,
				// callback and completion are not released, because this method does not own them.
				JNIEnv.DeleteLocalRef (native_url);
				JNIEnv.DeleteLocalRef (native_filename);
			}
		}
	}
}
