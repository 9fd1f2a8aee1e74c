/*
 * Binds a Java interface with one method that receives an Android Typeface; Register attributes
 * map it to the Java name and signature.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Calligraphy
{
	[global::Android.Runtime.Register ("uk/co/torsaza/calligraphy/HasTypeface", "", "Calligraphy.IHasTypefaceInvoker")]
	public interface IHasTypeface : IJavaObject, IDisposable {
		[Register ("setTypeface", "(Landroid/graphics/Typeface;)V", "GetSetTypeface_Landroid_graphics_Typeface_Handler:Calligraphy.IHasTypefaceInvoker, Calligraphy")]
		void SetTypeface (global::Android.Graphics.Typeface p0);
	}
}
