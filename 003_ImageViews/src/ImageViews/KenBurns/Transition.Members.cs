/*
 * The members of the Java Transition that Transition.cs names but does not hold: the constructor
 * from two rects of one aspect ratio, a duration and an interpolator, and the rect reached after a
 * given time.
 */
using System;
using Android.Graphics;

using Android.Runtime;

namespace ImageViews.KenBurns
{
	public partial class Transition
	{
		/// <summary>
		/// p0 and p1 are the source and destiny rects, p2 is the duration as a Java long and p3 is
		/// the interpolator. The Java constructor rejects rects whose aspect ratios differ by
		/// throwing IncompatibleRatioException, and that happens while this constructor runs.
		/// </summary>
		[Register (".ctor", "(Landroid/graphics/RectF;Landroid/graphics/RectF;JLandroid/view/animation/Interpolator;)V", "")]
		public Transition (RectF p0, RectF p1, long p2, global::Android.Views.Animations.IInterpolator p3) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Returns when a peer is already attached to this instance.
			if (Handle != IntPtr.Zero)
				return;

			JValue[] __args = new JValue [] { new JValue (p0), new JValue (p1), new JValue (p2), new JValue (p3) };
			// A managed subclass is created by its runtime type so Java can reach its overrides;
			// the bound class uses the cached constructor ID.
			if (GetType () != typeof (Transition)) {
				SetHandle (JNIEnv.StartCreateInstance (GetType (), "(Landroid/graphics/RectF;Landroid/graphics/RectF;JLandroid/view/animation/Interpolator;)V", __args), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "(Landroid/graphics/RectF;Landroid/graphics/RectF;JLandroid/view/animation/Interpolator;)V", __args);
				return;
			}

			if (id_ctor_Landroid_graphics_RectF_Landroid_graphics_RectF_JLandroid_view_animation_Interpolator_ == IntPtr.Zero)
				id_ctor_Landroid_graphics_RectF_Landroid_graphics_RectF_JLandroid_view_animation_Interpolator_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/graphics/RectF;Landroid/graphics/RectF;JLandroid/view/animation/Interpolator;)V");
			// SetHandle takes over the local reference that creation returns.
			SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_graphics_RectF_Landroid_graphics_RectF_JLandroid_view_animation_Interpolator_, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_graphics_RectF_Landroid_graphics_RectF_JLandroid_view_animation_Interpolator_, __args);
		}

		/// <summary>
		/// Returns the rect reached after time p0, passed as a Java long; the wrapper takes over
		/// the returned local reference.
		/// </summary>
		[Register ("getInterpolatedRect", "(J)Landroid/graphics/RectF;", "GetGetInterpolatedRect_JHandler")]
		public virtual RectF GetInterpolatedRect (long p0)
		{
			if (id_getInterpolatedRect_J == IntPtr.Zero)
				id_getInterpolatedRect_J = JNIEnv.GetMethodID (class_ref, "getInterpolatedRect", "(J)Landroid/graphics/RectF;");

			// For this exact type the call is virtual; for a managed subclass the Java base method
			// is called nonvirtually, so a base call does not recurse.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<RectF> (JNIEnv.CallObjectMethod (Handle, id_getInterpolatedRect_J, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
			return global::Java.Lang.Object.GetObject<RectF> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getInterpolatedRect", "(J)Landroid/graphics/RectF;"), new JValue (p0)), JniHandleOwnership.TransferLocalRef);
		}
	}
}
