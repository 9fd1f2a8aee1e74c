/*
 * Exposes three static Java methods to C#: one loads a Typeface from an AssetManager path, one
 * reports whether a Typeface is loaded, and one wraps a Typeface in a span. Each call resolves its
 * JNI method ID once and caches it, packs arguments into a stack JValue array, invokes the method
 * through the shared class reference, and wraps any returned object.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Calligraphy
{
	[global::Android.Runtime.Register ("uk/co/torsaza/calligraphy/TypefaceUtils", DoNotGenerateAcw=true)]
	public sealed class TypefaceUtils : global::Java.Lang.Object {
		internal static IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				// The handle is passed by ref so that FindClass can store the looked-up class and
				// later accesses can reuse it.
				return JNIEnv.FindClass ("uk/co/torsaza/calligraphy/TypefaceUtils", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (TypefaceUtils); }
		}

		/// <summary>
		/// Used when an existing Java reference is wrapped; transfer states whether this wrapper
		/// takes over that JNI reference.
		/// </summary>
		internal TypefaceUtils (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_getSpan_Landroid_graphics_Typeface_;

		[Register ("getSpan", "(Landroid/graphics/Typeface;)Luk/co/torsaza/calligraphy/CalligraphyTypefaceSpan;", "")]
		public static unsafe global::Calligraphy.CalligraphyTypefaceSpan GetSpan (global::Android.Graphics.Typeface p0)
		{
			// A zero ID means the method is not yet resolved, so the lookup runs on the first call
			// and later calls reuse the cached ID.
			if (id_getSpan_Landroid_graphics_Typeface_ == IntPtr.Zero) {
				id_getSpan_Landroid_graphics_Typeface_ = JNIEnv.GetStaticMethodID (class_ref, "getSpan", "(Landroid/graphics/Typeface;)Luk/co/torsaza/calligraphy/CalligraphyTypefaceSpan;");
			}
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// TransferLocalRef hands the returned local reference to the wrapper, so it is
			// released along with the wrapper.
			var __rm = global::Java.Lang.Object.GetObject<global::Calligraphy.CalligraphyTypefaceSpan> (JNIEnv.CallStaticObjectMethod (class_ref, id_getSpan_Landroid_graphics_Typeface_, __args), JniHandleOwnership.TransferLocalRef);
			// Keeps p0 reachable until the native call has returned, so its Java peer cannot be
			// collected during the call.
			GC.KeepAlive (p0);
			return __rm;
		}

		static IntPtr id_isLoaded_Landroid_graphics_Typeface_;

		[Register ("isLoaded", "(Landroid/graphics/Typeface;)Z", "")]
		public static unsafe bool IsLoaded (global::Android.Graphics.Typeface p0)
		{
			if (id_isLoaded_Landroid_graphics_Typeface_ == IntPtr.Zero) {
				id_isLoaded_Landroid_graphics_Typeface_ = JNIEnv.GetStaticMethodID (class_ref, "isLoaded", "(Landroid/graphics/Typeface;)Z");
			}
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			var __rm = JNIEnv.CallStaticBooleanMethod (class_ref, id_isLoaded_Landroid_graphics_Typeface_, __args);
			GC.KeepAlive (p0);
			return __rm;
		}

		static IntPtr id_load_Landroid_content_res_AssetManager_Ljava_lang_String_;

		[Register ("load", "(Landroid/content/res/AssetManager;Ljava/lang/String;)Landroid/graphics/Typeface;", "")]
		public static unsafe global::Android.Graphics.Typeface Load (global::Android.Content.Res.AssetManager p0, string p1)
		{
			if (id_load_Landroid_content_res_AssetManager_Ljava_lang_String_ == IntPtr.Zero) {
				id_load_Landroid_content_res_AssetManager_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "load", "(Landroid/content/res/AssetManager;Ljava/lang/String;)Landroid/graphics/Typeface;");
			}
			// The C# string is copied into a new Java string, and its local reference is deleted
			// after the call.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			var __rm = global::Java.Lang.Object.GetObject<global::Android.Graphics.Typeface> (JNIEnv.CallStaticObjectMethod  (class_ref, id_load_Landroid_content_res_AssetManager_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p1);
			GC.KeepAlive (p0);
			return __rm;
		}
	}
}
