/*
 * Wraps a Java transition generator so that managed code can create one and Java can call back
 * into managed overrides. The constructor builds the Java peer, and class_ref supplies the cached
 * Java class for it. Each Get…Handler returns a cached delegate to the runtime. Its n_ method
 * turns raw JNI pointers into managed wrappers, calls the managed member, and converts any result
 * back into a JNI handle. Method IDs and delegates live in static fields that are filled the first
 * time they are needed and then reused.
 */
using System;

using Android.Runtime;

namespace ImageViews.KenBurns
{
	[Register ("com/renraro/kenburnsview/RandomTransitionGenerator", DoNotGenerateAcw=true)]
	public partial class RandomTransitionGenerator : global::Java.Lang.Object, ITransitionGenerator
	{
		/// <summary>
		/// The Register attribute ties this to the Java constant DEFAULT_TRANSITION_DURATION.
		/// Because it is a C# const, the value 10000 is copied into calling assemblies at build
		/// time, so changing it requires rebuilding those callers.
		/// </summary>
		[Register ("DEFAULT_TRANSITION_DURATION")]
		public const int DefaultTransitionDuration = 10000;

		/// <summary>
		/// Holds the Java class handle after class_ref has looked it up, and stays zero until then.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// The method IDs and callback delegates below start as zero or null and are set on first
		/// use.
		/// </summary>
		static IntPtr id_ctor;
		static IntPtr id_ctor_JLandroid_view_animation_Interpolator_;
		static Delegate cb_generateNextTransition_Landroid_graphics_RectF_Landroid_graphics_RectF_;
		static IntPtr id_generateNextTransition_Landroid_graphics_RectF_Landroid_graphics_RectF_;
		static Delegate cb_setTransitionDuration_J;
		static IntPtr id_setTransitionDuration_J;
		static Delegate cb_setTransitionInterpolator_Landroid_view_animation_Interpolator_;
		static IntPtr id_setTransitionInterpolator_Landroid_view_animation_Interpolator_;

		/// <summary>
		/// The runtime uses this to wrap an existing Java object; transfer says whether the wrapper
		/// takes over the given reference.
		/// </summary>
		protected RandomTransitionGenerator (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register (".ctor", "()V", "")]
		public RandomTransitionGenerator () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java peer already exists, so a second one is not created.
			if (Handle != IntPtr.Zero)
				return;

			// For a managed subclass, the object is created from the subclass's own type, so its
			// Java peer class is instantiated rather than the base class.
			if (GetType () != typeof (RandomTransitionGenerator)) {
				SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V", new JValue [0]), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "()V", new JValue [0]);
				return;
			}

			// Resolves the Java no-argument constructor once and keeps its ID for every later
			// instance.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// TransferLocalRef gives the new local reference to this object, and
			// FinishCreateInstance then completes construction on that handle.
			SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor, new JValue [0]), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor, new JValue [0]);
		}

		/// <summary>
		/// Passes java_class_handle by reference so the first lookup is stored and later reads
		/// reuse it.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/renraro/kenburnsview/RandomTransitionGenerator", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType name the Java class and the managed type this wrapper
		/// level stands for. Property getters compare them with GetType() to choose between a
		/// virtual and a nonvirtual call.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (RandomTransitionGenerator); }
		}

		/// <summary>
		/// Builds the callback delegate only once and caches it in a static field, so every Java
		/// call reuses the same wrapper.
		/// </summary>
		static Delegate GetGenerateNextTransition_Landroid_graphics_RectF_Landroid_graphics_RectF_Handler ()
		{
			if (cb_generateNextTransition_Landroid_graphics_RectF_Landroid_graphics_RectF_ == null)
				cb_generateNextTransition_Landroid_graphics_RectF_Landroid_graphics_RectF_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_GenerateNextTransition_Landroid_graphics_RectF_Landroid_graphics_RectF_);
			return cb_generateNextTransition_Landroid_graphics_RectF_Landroid_graphics_RectF_;
		}

		static IntPtr n_GenerateNextTransition_Landroid_graphics_RectF_Landroid_graphics_RectF_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			// DoNotTransfer is used because these references belong to the Java caller, so the
			// wrappers must neither take nor release them.
			RandomTransitionGenerator __this = global::Java.Lang.Object.GetObject<RandomTransitionGenerator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Graphics.RectF p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.RectF> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.Graphics.RectF p1 = global::Java.Lang.Object.GetObject<global::Android.Graphics.RectF> (native_p1, JniHandleOwnership.DoNotTransfer);
			// The Transition returned by the managed method becomes a new local reference, which
			// Java receives as the result.
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.GenerateNextTransition (p0, p1));
			return __ret;
		}

		static Delegate GetSetTransitionDuration_JHandler ()
		{
			if (cb_setTransitionDuration_J == null)
				cb_setTransitionDuration_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long>) n_SetTransitionDuration_J);
			return cb_setTransitionDuration_J;
		}

		static void n_SetTransitionDuration_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			RandomTransitionGenerator __this = global::Java.Lang.Object.GetObject<RandomTransitionGenerator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetTransitionDuration (p0);
		}

		static Delegate GetSetTransitionInterpolator_Landroid_view_animation_Interpolator_Handler ()
		{
			if (cb_setTransitionInterpolator_Landroid_view_animation_Interpolator_ == null)
				cb_setTransitionInterpolator_Landroid_view_animation_Interpolator_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetTransitionInterpolator_Landroid_view_animation_Interpolator_);
			return cb_setTransitionInterpolator_Landroid_view_animation_Interpolator_;
		}

		static void n_SetTransitionInterpolator_Landroid_view_animation_Interpolator_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			RandomTransitionGenerator __this = global::Java.Lang.Object.GetObject<RandomTransitionGenerator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java interpolator is wrapped as IInterpolator before being passed to the managed
			// setter.
			global::Android.Views.Animations.IInterpolator p0 = global::Java.Lang.Object.GetObject<global::Android.Views.Animations.IInterpolator> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetTransitionInterpolator (p0);
		}
	}
}
