/*
 * Holds compile-time constants: a version number, a log tag and a logging switch. Register ties
 * each one to a Java static field of the same bound class, so reading them needs no JNI call. The
 * value 11 is the Android API level of the Honeycomb release.
 */
using System;
using System.Runtime.CompilerServices;
using Android.OS;
using Android.Runtime;
using Android.Content;

namespace Ralvaria {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.elvavan.urlimageviewhelper']/class[@name='Constants']"
	[global::Android.Runtime.Register ("com/elvavan/urlimageviewhelper/Constants", DoNotGenerateAcw=true)]
	public abstract class Constants : global::Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.elvavan.urlimageviewhelper']/class[@name='Constants']/field[@name='HONEYCOMB']"
		[Register ("HONEYCOMB")]
		public const int Honeycomb = (int) 11;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.elvavan.urlimageviewhelper']/class[@name='Constants']/field[@name='LOGTAG']"
		[Register ("LOGTAG")]
		public const string Logtag = "UrlImageViewHelper";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.elvavan.urlimageviewhelper']/class[@name='Constants']/field[@name='LOG_ENABLED']"
		[Register ("LOG_ENABLED")]
		public const bool LogEnabled = (bool) false;

		/// <summary>
		/// The constructor is internal, so only types in this assembly, such as ConstantsConsts,
		/// can derive from the class. Because the class is abstract, it is never instantiated
		/// directly.
		/// </summary>
		internal Constants ()
		{
		}

	}
}
