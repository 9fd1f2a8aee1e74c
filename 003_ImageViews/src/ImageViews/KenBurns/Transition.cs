/*
 * Wraps the Java Transition object, exposing its duration and its source and destination
 * rectangles to managed code. It also lets Java call into managed overrides of those members. Each
 * property getter resolves its Java method ID once. It then calls the method virtually, or, for a
 * managed subclass, nonvirtually on the base Java class. The n_ callbacks are reached through
 * their Get…Handler delegates; they wrap the Java receiver and return the managed value,
 * converting objects into local JNI handles.
 */
using System;
using Android.Graphics;

using Android.Runtime;

namespace ImageViews.KenBurns
{
	[Register ("com/renraro/kenburnsview/Transition", DoNotGenerateAcw=true)]
	public partial class Transition : global::Java.Lang.Object
	{
		/// <summary>
		/// Filled in by class_ref on first access and reused afterwards.
		/// </summary>
		internal static IntPtr java_class_handle;
		static IntPtr id_ctor_Landroid_graphics_RectF_Landroid_graphics_RectF_JLandroid_view_animation_Interpolator_;
		/// <summary>
		/// Each delegate and method-ID pair below starts empty and is set on first use.
		/// </summary>
		static Delegate cb_getDestinyRect;
		static IntPtr id_getDestinyRect;
		static Delegate cb_getDuration;
		static IntPtr id_getDuration;
		static Delegate cb_getSourceRect;
		static IntPtr id_getSourceRect;
		static Delegate cb_getInterpolatedRect_J;
		static IntPtr id_getInterpolatedRect_J;

		/// <summary>
		/// The runtime uses this to wrap an existing Java Transition; transfer decides whether the
		/// wrapper owns the given reference.
		/// </summary>
		protected Transition (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/renraro/kenburnsview/Transition", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (Transition); }
		}

		static Delegate GetGetDestinyRectHandler ()
		{
			if (cb_getDestinyRect == null)
				cb_getDestinyRect = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDestinyRect);
			return cb_getDestinyRect;
		}

		static IntPtr n_GetDestinyRect (IntPtr jnienv, IntPtr native__this)
		{
			Transition __this = global::Java.Lang.Object.GetObject<Transition> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.DestinyRect);
		}

		public virtual RectF DestinyRect {
			[Register ("getDestinyRect", "()Landroid/graphics/RectF;", "GetGetDestinyRectHandler")]
			get {
				// The method ID is looked up once and shared by all instances.
				if (id_getDestinyRect == IntPtr.Zero)
					id_getDestinyRect = JNIEnv.GetMethodID (class_ref, "getDestinyRect", "()Landroid/graphics/RectF;");

				// When the object is exactly a Transition, a normal virtual call is made. For a
				// managed subclass, the call is nonvirtual on ThresholdClass, so an override that
				// calls base reaches the Java implementation instead of dispatching back to itself
				// and recursing.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<RectF> (JNIEnv.CallObjectMethod (Handle, id_getDestinyRect), JniHandleOwnership.TransferLocalRef);
				// This branch resolves the method ID on ThresholdClass on every call instead of
				// using the cached one.
				return global::Java.Lang.Object.GetObject<RectF> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDestinyRect", "()Landroid/graphics/RectF;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetDurationHandler ()
		{
			if (cb_getDuration == null)
				cb_getDuration = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_GetDuration);
			return cb_getDuration;
		}

		static long n_GetDuration (IntPtr jnienv, IntPtr native__this)
		{
			Transition __this = global::Java.Lang.Object.GetObject<Transition> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Duration is a primitive long, so it returns to Java directly with no handle
			// conversion.
			return __this.Duration;
		}

		public virtual long Duration {
			[Register ("getDuration", "()J", "GetGetDurationHandler")]
			get {
				if (id_getDuration == IntPtr.Zero)
					id_getDuration = JNIEnv.GetMethodID (class_ref, "getDuration", "()J");

				if (GetType () == ThresholdType)
					return JNIEnv.CallLongMethod (Handle, id_getDuration);
				// Same virtual-or-nonvirtual choice as DestinyRect, here returning the Java long
				// unchanged.
				return JNIEnv.CallNonvirtualLongMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDuration", "()J"));
			}
		}

		static Delegate GetGetSourceRectHandler ()
		{
			if (cb_getSourceRect == null)
				cb_getSourceRect = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSourceRect);
			return cb_getSourceRect;
		}

		static IntPtr n_GetSourceRect (IntPtr jnienv, IntPtr native__this)
		{
			Transition __this = global::Java.Lang.Object.GetObject<Transition> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The RectF from the managed SourceRect is handed back to Java as a new local
			// reference.
			return JNIEnv.ToLocalJniHandle (__this.SourceRect);
		}

		public virtual RectF SourceRect {
			[Register ("getSourceRect", "()Landroid/graphics/RectF;", "GetGetSourceRectHandler")]
			get {
				if (id_getSourceRect == IntPtr.Zero)
					id_getSourceRect = JNIEnv.GetMethodID (class_ref, "getSourceRect", "()Landroid/graphics/RectF;");

				// The same exact-type check as DestinyRect keeps a subclass override that calls
				// base from recursing into itself.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<RectF> (JNIEnv.CallObjectMethod (Handle, id_getSourceRect), JniHandleOwnership.TransferLocalRef);
				return global::Java.Lang.Object.GetObject<RectF> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSourceRect", "()Landroid/graphics/RectF;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetInterpolatedRect_JHandler ()
		{
			if (cb_getInterpolatedRect_J == null)
				cb_getInterpolatedRect_J = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long, IntPtr>) n_GetInterpolatedRect_J);
			return cb_getInterpolatedRect_J;
		}

		static IntPtr n_GetInterpolatedRect_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			Transition __this = global::Java.Lang.Object.GetObject<Transition> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// p0 is passed straight to GetInterpolatedRect, and the resulting RectF returns to
			// Java as a new local reference.
			return JNIEnv.ToLocalJniHandle (__this.GetInterpolatedRect (p0));
		}
	}
}
