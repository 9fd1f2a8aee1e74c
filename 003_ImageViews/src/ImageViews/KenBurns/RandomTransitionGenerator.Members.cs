/*
 * The members of the Java RandomTransitionGenerator that RandomTransitionGenerator.cs names but
 * does not hold: the constructor from a duration and an interpolator, the next transition, and the
 * two setters.
 */
using System;
using Android.Graphics;

using Android.Runtime;

namespace ImageViews.KenBurns
{
	public partial class RandomTransitionGenerator
	{
		/// <summary>
		/// p0 is passed as a Java long (J) duration and p1 as the interpolator.
		/// </summary>
		[Register (".ctor", "(JLandroid/view/animation/Interpolator;)V", "")]
		public RandomTransitionGenerator (long p0, global::Android.Views.Animations.IInterpolator p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A peer is already attached, so no second Java object is made for this instance.
			if (Handle != IntPtr.Zero)
				return;

			// The same array serves both creation paths.
			JValue[] __args = new JValue [] { new JValue (p0), new JValue (p1) };
			// A managed subclass is created by its runtime type, so its Java side can call back
			// into managed overrides; SetHandle takes over the local reference.
			if (GetType () != typeof (RandomTransitionGenerator)) {
				SetHandle (JNIEnv.StartCreateInstance (GetType (), "(JLandroid/view/animation/Interpolator;)V", __args), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "(JLandroid/view/animation/Interpolator;)V", __args);
				return;
			}

			// Otherwise the bound class's own constructor is used, with its ID looked up once and
			// cached.
			if (id_ctor_JLandroid_view_animation_Interpolator_ == IntPtr.Zero)
				id_ctor_JLandroid_view_animation_Interpolator_ = JNIEnv.GetMethodID (class_ref, "<init>", "(JLandroid/view/animation/Interpolator;)V");
			SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor_JLandroid_view_animation_Interpolator_, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_JLandroid_view_animation_Interpolator_, __args);
		}

		/// <summary>
		/// Asks the Java generator for the next Transition between the two given rects; the wrapper
		/// takes over the returned local reference.
		/// </summary>
		[Register ("generateNextTransition", "(Landroid/graphics/RectF;Landroid/graphics/RectF;)Lcom/renraro/kenburnsview/Transition;", "GetGenerateNextTransition_Landroid_graphics_RectF_Landroid_graphics_RectF_Handler")]
		public virtual Transition GenerateNextTransition (RectF p0, RectF p1)
		{
			if (id_generateNextTransition_Landroid_graphics_RectF_Landroid_graphics_RectF_ == IntPtr.Zero)
				id_generateNextTransition_Landroid_graphics_RectF_Landroid_graphics_RectF_ = JNIEnv.GetMethodID (class_ref, "generateNextTransition", "(Landroid/graphics/RectF;Landroid/graphics/RectF;)Lcom/renraro/kenburnsview/Transition;");

			JValue[] __args = new JValue [] { new JValue (p0), new JValue (p1) };
			// For the exact type this is a virtual call. For a managed subclass it is a nonvirtual
			// call to the Java base method, so a base call from an override does not loop back
			// through Java dispatch.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<Transition> (JNIEnv.CallObjectMethod (Handle, id_generateNextTransition_Landroid_graphics_RectF_Landroid_graphics_RectF_, __args), JniHandleOwnership.TransferLocalRef);
			// This path looks up the base method ID on every call instead of caching it.
			return global::Java.Lang.Object.GetObject<Transition> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "generateNextTransition", "(Landroid/graphics/RectF;Landroid/graphics/RectF;)Lcom/renraro/kenburnsview/Transition;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// p0 is passed as a Java long; dispatch follows the same rule as GenerateNextTransition.
		/// </summary>
		[Register ("setTransitionDuration", "(J)V", "GetSetTransitionDuration_JHandler")]
		public virtual void SetTransitionDuration (long p0)
		{
			if (id_setTransitionDuration_J == IntPtr.Zero)
				id_setTransitionDuration_J = JNIEnv.GetMethodID (class_ref, "setTransitionDuration", "(J)V");

			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setTransitionDuration_J, new JValue (p0));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTransitionDuration", "(J)V"), new JValue (p0));
		}

		/// <summary>
		/// Uses the same lookup and dispatch as SetTransitionDuration, with the interpolator as the
		/// argument.
		/// </summary>
		[Register ("setTransitionInterpolator", "(Landroid/view/animation/Interpolator;)V", "GetSetTransitionInterpolator_Landroid_view_animation_Interpolator_Handler")]
		public virtual void SetTransitionInterpolator (global::Android.Views.Animations.IInterpolator p0)
		{
			if (id_setTransitionInterpolator_Landroid_view_animation_Interpolator_ == IntPtr.Zero)
				id_setTransitionInterpolator_Landroid_view_animation_Interpolator_ = JNIEnv.GetMethodID (class_ref, "setTransitionInterpolator", "(Landroid/view/animation/Interpolator;)V");

			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setTransitionInterpolator_Landroid_view_animation_Interpolator_, new JValue (p0));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTransitionInterpolator", "(Landroid/view/animation/Interpolator;)V"), new JValue (p0));
		}
	}
}
