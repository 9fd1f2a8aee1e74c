/*
 * Wraps the Java KenBurnsView, an image view that pans and zooms its picture through the
 * transitions of a RandomTransitionGenerator. Each constructor creates the Java peer; the picture
 * is set as on any ImageView, and drawing goes to the Java onDraw.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;

using Android.Runtime;

namespace ImageViews.KenBurns
{
	[Register ("com/renraro/kenburnsview/KenBurnsView", DoNotGenerateAcw=true)]
	public class KenBurnsView : global::Android.Widget.ImageView
	{
		internal static IntPtr java_class_handle;
		static IntPtr id_ctor_Landroid_content_Context_;
		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_;
		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I;
		static IntPtr id_onDraw_Landroid_graphics_Canvas_;

		protected KenBurnsView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register (".ctor", "(Landroid/content/Context;)V", "")]
		public KenBurnsView (Context p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			Create ("(Landroid/content/Context;)V", ref id_ctor_Landroid_content_Context_, new JValue (p0));
		}

		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
		public KenBurnsView (Context p0, IAttributeSet p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			Create ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", ref id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_, new JValue (p0), new JValue (p1));
		}

		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", "")]
		public KenBurnsView (Context p0, IAttributeSet p1, int p2) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			Create ("(Landroid/content/Context;Landroid/util/AttributeSet;I)V", ref id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I, new JValue (p0), new JValue (p1), new JValue (p2));
		}

		/// <summary>
		/// Creates the Java peer: by the runtime type for a managed subclass, else through the
		/// constructor ID, which is looked up once.
		/// </summary>
		void Create (string signature, ref IntPtr id_ctor, params JValue[] __args)
		{
			if (Handle != IntPtr.Zero)
				return;
			if (GetType () != typeof (KenBurnsView)) {
				SetHandle (JNIEnv.StartCreateInstance (GetType (), signature, __args), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, signature, __args);
				return;
			}
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", signature);
			SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor, __args);
		}

		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/renraro/kenburnsview/KenBurnsView", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (KenBurnsView); }
		}

		[Register ("onDraw", "(Landroid/graphics/Canvas;)V", "")]
		protected override void OnDraw (Canvas p0)
		{
			if (id_onDraw_Landroid_graphics_Canvas_ == IntPtr.Zero)
				id_onDraw_Landroid_graphics_Canvas_ = JNIEnv.GetMethodID (class_ref, "onDraw", "(Landroid/graphics/Canvas;)V");
			JNIEnv.CallVoidMethod (Handle, id_onDraw_Landroid_graphics_Canvas_, new JValue (p0));
		}
	}
}
