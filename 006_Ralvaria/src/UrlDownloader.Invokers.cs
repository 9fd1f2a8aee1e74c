// The members of the invokers IUrlDownloaderUrlDownloaderCallbackInvoker and IUrlDownloaderInvoker
// that UrlDownloader.cs does not hold: they call the Java object.
using System;

using Android.Runtime;

namespace Ralvaria {
	internal partial class IUrlDownloaderUrlDownloaderCallbackInvoker {

		/// <summary>
		/// Always calls virtually, because the invoker wraps a Java object that implements the
		/// callback and has no managed override behind it.
		/// </summary>
		public unsafe void OnDownloadComplete (global::Ralvaria.IUrlDownloader p0, global::System.IO.Stream p1, string p2)
		{
			if (id_onDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_ == IntPtr.Zero)
				id_onDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onDownloadComplete", "(Lcom/elvavan/urlimageviewhelper/UrlDownloader;Ljava/io/InputStream;Ljava/lang/String;)V");
			// The .NET stream is wrapped as a Java InputStream local reference, so Java code reads
			// from the managed stream.
			IntPtr native_p1 = global::Android.Runtime.InputStreamAdapter.ToLocalJniHandle (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			// stackalloc keeps the argument block on the stack, which is why the method is unsafe.
			// The slots follow the signature: downloader, stream, filename.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			__args [2] = new JValue (native_p2);
			JNIEnv.CallVoidMethod  (Handle, id_onDownloadComplete_Lcom_elvavan_urlimageviewhelper_UrlDownloader_Ljava_io_InputStream_Ljava_lang_String_, __args);
			// Releases the two references created above. The downloader went by its own handle and
			// is not released.
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p2);
		}
	}

	internal partial class IUrlDownloaderInvoker {

		/// <summary>
		/// The method ID is resolved from class_ref once and reused on later calls.
		/// </summary>
		public unsafe bool CanDownloadUrl (string p0)
		{
			if (id_canDownloadUrl_Ljava_lang_String_ == IntPtr.Zero)
				id_canDownloadUrl_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "canDownloadUrl", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			// The result is held in __ret so that the string reference can be deleted before the
			// method returns.
			bool __ret = JNIEnv.CallBooleanMethod  (Handle, id_canDownloadUrl_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// The strings p1 and p2 get new local references. p0, p3 and p4 go by their handles in
		/// signature order, and only the strings are deleted after the call.
		/// </summary>
		public unsafe void Download (global::Android.Content.Context p0, string p1, string p2, global::Ralvaria.IUrlDownloaderUrlDownloaderCallback p3, global::Java.Lang.IRunnable p4)
		{
			if (id_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_ == IntPtr.Zero)
				id_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_ = JNIEnv.GetMethodID (class_ref, "download", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lcom/elvavan/urlimageviewhelper/UrlDownloader$UrlDownloaderCallback;Ljava/lang/Runnable;)V");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			JValue* __args = stackalloc JValue [5];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			__args [2] = new JValue (native_p2);
			__args [3] = new JValue (p3);
			__args [4] = new JValue (p4);
			// The call is plain virtual, as in the other invoker methods.
			JNIEnv.CallVoidMethod  (Handle, id_download_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Lcom_elvavan_urlimageviewhelper_UrlDownloader_UrlDownloaderCallback_Ljava_lang_Runnable_, __args);
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p2);
		}
	}
}
