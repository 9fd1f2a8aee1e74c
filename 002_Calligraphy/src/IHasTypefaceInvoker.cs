/*
 * Wraps a Java object that implements HasTypeface when no managed class of its own stands behind
 * it, so managed code can call setTypeface on it; n_SetTypeface_… carries Java calls the other
 * way, to a managed implementation.
 */
using System;
using Android.Runtime;

namespace Calligraphy
{
	[global::Android.Runtime.Register ("uk/co/torsaza/calligraphy/HasTypeface", DoNotGenerateAcw=true)]
	internal class IHasTypefaceInvoker : global::Java.Lang.Object, IHasTypeface {
		/// <summary>
		/// Looked up once when the type is initialised and shared by all instances.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("uk/co/torsaza/calligraphy/HasTypeface");

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IHasTypefaceInvoker); }
		}

		/// <summary>
		/// A global reference owned by this instance and made in the constructor; ThresholdClass
		/// returns it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed IHasTypeface for a Java handle; transfer says whether the reference
		/// is taken over.
		/// </summary>
		public static IHasTypeface GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IHasTypeface> (handle, transfer);
		}

		public IHasTypefaceInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
			class_ref = JNIEnv.NewGlobalRef (java_class_ref);
		}

		static Delegate cb_setTypeface_Landroid_graphics_Typeface_;
#pragma warning disable 0169
		static Delegate GetSetTypeface_Landroid_graphics_Typeface_Handler ()
		{
			if (cb_setTypeface_Landroid_graphics_Typeface_ == null)
				cb_setTypeface_Landroid_graphics_Typeface_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetTypeface_Landroid_graphics_Typeface_);
			return cb_setTypeface_Landroid_graphics_Typeface_;
		}

		static void n_SetTypeface_Landroid_graphics_Typeface_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Calligraphy.IHasTypeface __this = global::Java.Lang.Object.GetObject<global::Calligraphy.IHasTypeface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Graphics.Typeface p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Typeface> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetTypeface (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// An instance field, so each invoker looks up the ID once for itself.
		/// </summary>
		IntPtr id_setTypeface_Landroid_graphics_Typeface_;
		public unsafe void SetTypeface (global::Android.Graphics.Typeface p0)
		{
			if (id_setTypeface_Landroid_graphics_Typeface_ == IntPtr.Zero)
				id_setTypeface_Landroid_graphics_Typeface_ = JNIEnv.GetMethodID (class_ref, "setTypeface", "(Landroid/graphics/Typeface;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Always a virtual call, since an interface method has no base body to call
			// nonvirtually.
			JNIEnv.CallVoidMethod (Handle, id_setTypeface_Landroid_graphics_Typeface_, __args);
			// Keeps p0 reachable until the JNI call has used its handle.
			GC.KeepAlive (p0);
		}
	}
}
