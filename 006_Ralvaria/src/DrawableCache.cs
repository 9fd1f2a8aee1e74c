/*
 * Exposes a Java singleton cache, derived from SoftReferenceHashTable, to managed code. Instance
 * calls the static getInstance method and wraps the object it returns.
 */
using System;

using Android.Runtime;

namespace Ralvaria {
    [Register ("com/elvavan/urlimageviewhelper/DrawableCache", DoNotGenerateAcw=true)]
    public sealed class DrawableCache : Ralvaria.SoftReferenceHashTable {

        /// <summary>
        /// The only constructor is internal and wraps an existing Java object, so managed code
        /// obtains the cache through Instance.
        /// </summary>
        internal DrawableCache (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {
        }

        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/elvavan/urlimageviewhelper/DrawableCache", ref java_class_handle);
            }
        }

        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (DrawableCache); }
        }


        static IntPtr id_getInstance;
        public static unsafe Ralvaria.DrawableCache Instance {
            [Register ("getInstance", "()Lcom/elvavan/urlimageviewhelper/DrawableCache;", "GetGetInstanceHandler")]
            get {
                if (id_getInstance == IntPtr.Zero)
                    id_getInstance = JNIEnv.GetStaticMethodID (class_ref, "getInstance", "()Lcom/elvavan/urlimageviewhelper/DrawableCache;");
                try {

                    // TransferLocalRef lets the wrapper take over the local reference returned by
                    // getInstance. The static method ID is cached in id_getInstance after the
                    // first read.
                    return global::Java.Lang.Object.GetObject<Ralvaria.DrawableCache> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getInstance), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

    }
}
