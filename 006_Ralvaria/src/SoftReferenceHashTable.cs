// Binding of com/elvavan/urlimageviewhelper/SoftReferenceHashTable, the base of DrawableCache.
using System;

using Android.Runtime;

namespace Ralvaria {
    /// <summary>
    /// DoNotGenerateAcw means no Java wrapper class is generated, because this Java class already
    /// exists and is only wrapped.
    /// </summary>
    [Register ("com/elvavan/urlimageviewhelper/SoftReferenceHashTable", DoNotGenerateAcw=true)]
    public class SoftReferenceHashTable : Java.Lang.Object {

        /// <summary>
        /// Holds the class handle once it has been found, so the class is looked up only once.
        /// </summary>
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref {
            get {
                // FindClass fills java_class_handle on the first access through the ref argument
                // and returns it afterwards.
                return JNIEnv.FindClass ("com/elvavan/urlimageviewhelper/SoftReferenceHashTable", ref java_class_handle);
            }
        }

        /// <summary>
        /// Used by the runtime to wrap an existing Java reference, and transfer says who owns that
        /// handle.
        /// </summary>
        protected SoftReferenceHashTable (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        /// <summary>
        /// Generated members use this class for non-virtual calls from managed subclasses.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        /// <summary>
        /// Generated members compare GetType() with this type to choose between a virtual and a
        /// non-virtual call.
        /// </summary>
        protected override global::System.Type ThresholdType {
            get { return typeof (SoftReferenceHashTable); }
        }
    }
}
