/*
 * Wraps the Java RoundedImageView, an image view that shows its picture in an oval ringed by a
 * border. Each constructor creates the Java peer; the border's colour and width live on the Java
 * side, and drawing goes to the Java onDraw.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;

using Android.Runtime;

namespace ImageViews.Rounded
{
	/// <summary>
	/// Binds the existing Java class; no Java wrapper is generated for this managed type.
	/// </summary>
	[Register ("com/renraro/roundedimageview/RoundedImageView", DoNotGenerateAcw=true)]
	public class RoundedImageView : global::Android.Widget.ImageView
	{
		/// <summary>
		/// Filled by FindClass on the first class_ref read and reused afterwards.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Cached method IDs, one for each constructor signature and Java method; each starts at
		/// zero and is filled on its first use.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_;
		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_;
		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I;
		static IntPtr id_getBorderColor;
		static IntPtr id_setBorderColor_I;
		static IntPtr id_getBorderWidth;
		static IntPtr id_setBorderWidth_F;
		static IntPtr id_onDraw_Landroid_graphics_Canvas_;

		/// <summary>
		/// Used by the runtime to wrap an existing Java view; transfer says whether the reference
		/// is taken over.
		/// </summary>
		protected RoundedImageView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Each constructor passes its own ID field by ref, so each signature caches its ID
		/// separately.
		/// </summary>
		[Register (".ctor", "(Landroid/content/Context;)V", "")]
		public RoundedImageView (Context p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			Create ("(Landroid/content/Context;)V", ref id_ctor_Landroid_content_Context_, new JValue (p0));
		}

		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
		public RoundedImageView (Context p0, IAttributeSet p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			Create ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", ref id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_, new JValue (p0), new JValue (p1));
		}

		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", "")]
		public RoundedImageView (Context p0, IAttributeSet p1, int p2) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			Create ("(Landroid/content/Context;Landroid/util/AttributeSet;I)V", ref id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I, new JValue (p0), new JValue (p1), new JValue (p2));
		}

		/// <summary>
		/// Creates the Java peer: by the runtime type for a managed subclass, else through the
		/// constructor ID, which is looked up once.
		/// </summary>
		void Create (string signature, ref IntPtr id_ctor, params JValue[] __args)
		{
			// Already attached to a Java object, so nothing is created.
			if (Handle != IntPtr.Zero)
				return;
			// A managed subclass needs its own Java type so that Java calls can reach its
			// overrides.
			if (GetType () != typeof (RoundedImageView)) {
				SetHandle (JNIEnv.StartCreateInstance (GetType (), signature, __args), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, signature, __args);
				return;
			}
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", signature);
			// SetHandle takes over the local reference returned by StartCreateInstance before
			// FinishCreateInstance completes creation with the same arguments.
			SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor, __args);
		}

		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/renraro/roundedimageview/RoundedImageView", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (RoundedImageView); }
		}

		/// <summary>
		/// The border's colour as an ARGB int; an Android.Graphics.Color converts to it.
		/// </summary>
		public int BorderColor {
			[Register ("getBorderColor", "()I", "")]
			get {
				if (id_getBorderColor == IntPtr.Zero)
					id_getBorderColor = JNIEnv.GetMethodID (class_ref, "getBorderColor", "()I");
				// Reads the Java value on each access; nothing is cached on the managed side.
				return JNIEnv.CallIntMethod (Handle, id_getBorderColor);
			}
			[Register ("setBorderColor", "(I)V", "")]
			set {
				if (id_setBorderColor_I == IntPtr.Zero)
					id_setBorderColor_I = JNIEnv.GetMethodID (class_ref, "setBorderColor", "(I)V");
				// Passes the value straight to Java, with no range check here.
				JNIEnv.CallVoidMethod (Handle, id_setBorderColor_I, new JValue (value));
			}
		}

		/// <summary>
		/// The border width as a Java float; like BorderColor, it is read from and written to the
		/// Java object each time.
		/// </summary>
		public float BorderWidth {
			[Register ("getBorderWidth", "()F", "")]
			get {
				if (id_getBorderWidth == IntPtr.Zero)
					id_getBorderWidth = JNIEnv.GetMethodID (class_ref, "getBorderWidth", "()F");
				return JNIEnv.CallFloatMethod (Handle, id_getBorderWidth);
			}
			[Register ("setBorderWidth", "(F)V", "")]
			set {
				if (id_setBorderWidth_F == IntPtr.Zero)
					id_setBorderWidth_F = JNIEnv.GetMethodID (class_ref, "setBorderWidth", "(F)V");
				JNIEnv.CallVoidMethod (Handle, id_setBorderWidth_F, new JValue (value));
			}
		}

		/// <summary>
		/// Hands the canvas to the Java onDraw, which draws the oval picture and its border.
		/// </summary>
		[Register ("onDraw", "(Landroid/graphics/Canvas;)V", "")]
		protected override void OnDraw (Canvas p0)
		{
			if (id_onDraw_Landroid_graphics_Canvas_ == IntPtr.Zero)
				id_onDraw_Landroid_graphics_Canvas_ = JNIEnv.GetMethodID (class_ref, "onDraw", "(Landroid/graphics/Canvas;)V");
			// The ID is looked up once, and the call is always virtual.
			JNIEnv.CallVoidMethod (Handle, id_onDraw_Landroid_graphics_Canvas_, new JValue (p0));
		}
	}
}
