/*
 * Wraps a Java build-configuration class for managed code through JNI. The Java class reference is
 * looked up once and shared by all members. The constructor creates a Java instance, the debug
 * flag is read live from a Java static field, and the other values are compiled-in constants.
 */
using System;
using Android.Runtime;


namespace Ralvaria
{
    /// <java-name>com/elvavan/urlimageviewhelper/BuildConfig</java-name>
    [global::Android.Runtime.Register ("com/elvavan/urlimageviewhelper/BuildConfig", DoNotGenerateAcw=true)]
    public sealed class BuildConfig : global::Java.Lang.Object {
        /// <summary>
        /// Cached JNI class reference: FindClass fills it on the first access of class_ref and
        /// returns it afterwards.
        /// </summary>
        internal new static IntPtr java_class_handle;
        internal new static IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/elvavan/urlimageviewhelper/BuildConfig", ref java_class_handle);
            }
        }

        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (BuildConfig); }
        }

        internal BuildConfig (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        static IntPtr id_ctor;
        /// <java-name>()V</java-name>
        [global::Android.Runtime.Register (".ctor", "()V", "")]
        public BuildConfig () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            try {
                // A managed subclass needs a Java instance of its own generated Java type so that
                // Java calls reach its overrides. Only the exact type uses the cached constructor
                // ID below.
                if (GetType () != typeof (BuildConfig)) {
                    SetHandle (
                            JNIEnv.StartCreateInstance (GetType (), "()V"),
                            JniHandleOwnership.TransferLocalRef);
                    JNIEnv.FinishCreateInstance (Handle, "()V");
                    return;
                }
                if (id_ctor == IntPtr.Zero)
                    id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
                // TransferLocalRef lets SetHandle take over the local reference returned by
                // StartCreateInstance.
                SetHandle (
                        JNIEnv.StartCreateInstance (class_ref, id_ctor),
                        JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
            } finally {
            }
        }

        static IntPtr DEBUG_jfieldId;

		[global::Android.Runtime.Register ("DEBUG")]
		public static bool Debug {
			get {
				// Only the field ID is cached. The value is fetched from Java on every read, so it
				// follows the Java field.
				if (DEBUG_jfieldId == IntPtr.Zero)
					DEBUG_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "DEBUG", "Z");
				return JNIEnv.GetStaticBooleanField (class_ref, DEBUG_jfieldId);
			}
		}

		/// <summary>
		/// These are C# constants, so their values are copied into callers at compile time, and
		/// changing one means rebuilding those callers.
		/// </summary>
		[global::Android.Runtime.Register ("APPLICATION_ID")]
		public const string ApplicationId = "com.elvavan.urlimageviewhelper";

		[global::Android.Runtime.Register ("BUILD_TYPE")]
		public const string BuildType = "debug";

		[global::Android.Runtime.Register ("FLAVOR")]
		public const string Flavor = "";

		[global::Android.Runtime.Register ("VERSION_CODE")]
		public const int VersionCode = 104;

		[global::Android.Runtime.Register ("VERSION_NAME")]
		public const string VersionName = "";
    }
}
