/*
 * Wraps the Java IncompatibleRatioException, which Transition's constructor throws when its source
 * and destiny rects have different aspect ratios.
 */
using System;

using Android.Runtime;

namespace ImageViews.KenBurns
{
	[Register ("com/renraro/kenburnsview/IncompatibleRatioException", DoNotGenerateAcw=true)]
	public class IncompatibleRatioException : global::Java.Lang.RuntimeException
	{
		internal static IntPtr java_class_handle;

		protected IncompatibleRatioException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/renraro/kenburnsview/IncompatibleRatioException", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (IncompatibleRatioException); }
		}
	}
}
