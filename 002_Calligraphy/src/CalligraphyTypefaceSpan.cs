/*
 * Binds a Java MetricAffectingSpan subclass so managed code can hold it and call its two paint
 * hooks. Each public override looks up its Java method ID once and calls the Java method through
 * JNI. Each static n_ method is the reverse path: Java calls it through a delegate that its
 * Get…Handler builds once, and it finds the managed peers and invokes the managed override. The
 * class reference is found once and shared by every call.
 */
using System;
using Android.Runtime;

namespace Calligraphy
{
	/// <summary>
	/// DoNotGenerateAcw binds the existing Java class rather than generating a Java wrapper for
	/// this type.
	/// </summary>
	[global::Android.Runtime.Register ("uk/co/torsaza/calligraphy/CalligraphyTypefaceSpan", DoNotGenerateAcw=true)]
	public class CalligraphyTypefaceSpan : global::Android.Text.Style.MetricAffectingSpan {
		/// <summary>
		/// Filled by FindClass on the first class_ref read; later reads return the cached handle.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("uk/co/torsaza/calligraphy/CalligraphyTypefaceSpan", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (CalligraphyTypefaceSpan); }
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java object; transfer says whether this wrapper
		/// takes over the reference.
		/// </summary>
		protected CalligraphyTypefaceSpan (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static Delegate cb_updateDrawState_Landroid_text_TextPaint_;
#pragma warning disable 0169
		/// <summary>
		/// Named by the third Register argument below; the delegate is created on first request and
		/// reused after that.
		/// </summary>
		static Delegate GetUpdateDrawState_Landroid_text_TextPaint_Handler ()
		{
			if (cb_updateDrawState_Landroid_text_TextPaint_ == null)
				cb_updateDrawState_Landroid_text_TextPaint_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_UpdateDrawState_Landroid_text_TextPaint_);
			return cb_updateDrawState_Landroid_text_TextPaint_;
		}

		static void n_UpdateDrawState_Landroid_text_TextPaint_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// DoNotTransfer: the references belong to the caller, so these wrappers must not
			// release them.
			global::Calligraphy.CalligraphyTypefaceSpan __this = global::Java.Lang.Object.GetObject<global::Calligraphy.CalligraphyTypefaceSpan> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Text.TextPaint p0 = global::Java.Lang.Object.GetObject<global::Android.Text.TextPaint> (native_p0, JniHandleOwnership.DoNotTransfer);
			// A virtual call, so a managed subclass's override runs.
			__this.UpdateDrawState (p0);
		}
#pragma warning restore 0169

		static IntPtr id_updateDrawState_Landroid_text_TextPaint_;
		[Register ("updateDrawState", "(Landroid/text/TextPaint;)V", "GetUpdateDrawState_Landroid_text_TextPaint_Handler")]
		public override unsafe void UpdateDrawState (global::Android.Text.TextPaint p0)
		{
			if (id_updateDrawState_Landroid_text_TextPaint_ == IntPtr.Zero)
				id_updateDrawState_Landroid_text_TextPaint_ = JNIEnv.GetMethodID (class_ref, "updateDrawState", "(Landroid/text/TextPaint;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// A managed subclass gets a nonvirtual call to the Java base method, because a virtual
			// call would dispatch back to the subclass's override and recurse. That branch looks
			// up the ID on every call.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_updateDrawState_Landroid_text_TextPaint_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "updateDrawState", "(Landroid/text/TextPaint;)V"), __args);
			// Keeps p0 reachable until the call ends, because the JValue holds only its handle.
			GC.KeepAlive (p0);
		}

		static Delegate cb_updateMeasureState_Landroid_text_TextPaint_;
#pragma warning disable 0169
		static Delegate GetUpdateMeasureState_Landroid_text_TextPaint_Handler ()
		{
			if (cb_updateMeasureState_Landroid_text_TextPaint_ == null)
				cb_updateMeasureState_Landroid_text_TextPaint_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_UpdateMeasureState_Landroid_text_TextPaint_);
			return cb_updateMeasureState_Landroid_text_TextPaint_;
		}

		static void n_UpdateMeasureState_Landroid_text_TextPaint_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Calligraphy.CalligraphyTypefaceSpan __this = global::Java.Lang.Object.GetObject<global::Calligraphy.CalligraphyTypefaceSpan> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Text.TextPaint p0 = global::Java.Lang.Object.GetObject<global::Android.Text.TextPaint> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.UpdateMeasureState (p0);
		}
#pragma warning restore 0169

		static IntPtr id_updateMeasureState_Landroid_text_TextPaint_;
		/// <summary>
		/// Works as UpdateDrawState does, for the measuring hook.
		/// </summary>
		[Register ("updateMeasureState", "(Landroid/text/TextPaint;)V", "GetUpdateMeasureState_Landroid_text_TextPaint_Handler")]
		public override unsafe void UpdateMeasureState (global::Android.Text.TextPaint p0)
		{
			if (id_updateMeasureState_Landroid_text_TextPaint_ == IntPtr.Zero)
				id_updateMeasureState_Landroid_text_TextPaint_ = JNIEnv.GetMethodID (class_ref, "updateMeasureState", "(Landroid/text/TextPaint;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_updateMeasureState_Landroid_text_TextPaint_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "updateMeasureState", "(Landroid/text/TextPaint;)V"), __args);
			GC.KeepAlive (p0);
		}
	}
}
