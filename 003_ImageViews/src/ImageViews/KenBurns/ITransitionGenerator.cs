/*
 * Declares the Java TransitionGenerator interface for managed code, with one method that produces
 * a Transition from two RectF arguments.
 */
using Android.Graphics;

using Android.Runtime;

namespace ImageViews.KenBurns
{
	[Register ("com/renraro/kenburnsview/TransitionGenerator", "", "ImageViews.KenBurns.ITransitionGeneratorInvoker")]
	public partial interface ITransitionGenerator : global::Android.Runtime.IJavaObject
	{

		/// <summary>
		/// The handler string names the handler getter and the invoker type and assembly the
		/// runtime uses when Java calls this method on a managed implementation.
		/// </summary>
		[Register ("generateNextTransition", "(Landroid/graphics/RectF;Landroid/graphics/RectF;)Lcom/renraro/kenburnsview/Transition;", "GetGenerateNextTransition_Landroid_graphics_RectF_Landroid_graphics_RectF_Handler:ImageViews.KenBurns.ITransitionGeneratorInvoker, KenBurnsView")]
		Transition GenerateNextTransition (global::Android.Graphics.RectF p0, global::Android.Graphics.RectF p1);

	}
}
