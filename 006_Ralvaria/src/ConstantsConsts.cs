/*
 * Keeps the name ConstantsConsts as an Obsolete alias that inherits every constant from Constants
 * and binds to the same Java class.
 */
using System;
using System.Runtime.CompilerServices;
using System.Resources;
using Android.OS;
using Android.Runtime;
using Android.Content;

namespace Ralvaria {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.elvavan.urlimageviewhelper']/class[@name='Constants']"
	[global::Android.Runtime.Register ("com/elvavan/urlimageviewhelper/Constants", DoNotGenerateAcw=true)]
	[global::System.Obsolete ("Use the 'Constants' type. This type will be removed in a future release.")]
	public abstract class ConstantsConsts : global::Ralvaria.Constants {

		/// <summary>
		/// The constructor is private, so nothing can create this alias or derive from it.
		/// </summary>
		private ConstantsConsts ()
		{
		}
	}
}
