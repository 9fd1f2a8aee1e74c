/*
 * Wraps a Java class as a managed peer object. The public constructor either keeps a handle that
 * is already set, creates a derived type's Java counterpart by its runtime type, or creates the
 * class itself through a cached no-argument constructor ID. class_ref resolves the class handle,
 * which ThresholdClass and ThresholdType report.
 */
using System;
using Android.Animation;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using JavaObject = Java.Lang.Object;

namespace ImageViews.KenBurns {
    [Register ("com/renraro/kenburnsview/MathUtils", DoNotGenerateAcw = true)]
    public sealed class MathUtils : JavaObject {
        [Register (".ctor", "()V", "")]
        public MathUtils() : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
            // A handle that is already set means the Java object exists, so none is created a
            // second time.
            if (Handle != IntPtr.Zero)
                return;

            // A derived managed type needs its own Java object, so creation goes by the runtime
            // type rather than class_ref.
            if (GetType () != typeof (MathUtils)) {
                SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V", new JValue [0]), JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, "()V", new JValue [0]);
                return;
            }

            // The constructor ID is looked up once and reused by later instances.
            if (id_ctor == IntPtr.Zero)
                id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
            SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor, new JValue [0]), JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor, new JValue [0]);
        }

        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref {
            // java_class_handle is passed by reference so the found class can be kept across
            // calls.
            get { return Android.Runtime.JNIEnv.FindClass ("com/renraro/kenburnsview/MathUtils", ref java_class_handle); }
        }

        static IntPtr id_ctor;

        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override Type ThresholdType {
            get { return typeof(MathUtils); }
        }

        /// <summary>
        /// Wraps an existing Java reference, and transfer says who owns it.
        /// </summary>
        internal MathUtils(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) {}

        static IntPtr id_getRectRatio_Landroid_graphics_RectF_;
        static IntPtr id_haveSameAspectRatio_Landroid_graphics_RectF_Landroid_graphics_RectF_;
        static IntPtr id_truncate_FI;
    }
}
