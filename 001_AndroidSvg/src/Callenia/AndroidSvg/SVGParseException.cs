/*
 * Represents the Java exception com/callenia/androidsvg/SVGParseException as a managed subclass of
 * the SAX exception type, so a Java instance can be handled as this type. Its only constructor
 * wraps an existing Java object handle.
 */
using System;
using Android.Runtime;

namespace Callenia.AndroidSvg {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SVGParseException']"
	[global::Android.Runtime.Register ("com/callenia/androidsvg/SVGParseException", DoNotGenerateAcw=true)]
	public class SVGParseException : global::Org.Xml.Sax.SAXException {
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/callenia/androidsvg/SVGParseException", typeof (SVGParseException));

		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}


		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Protected, so managed code creates instances only by wrapping Java handles.
		/// </summary>
		protected SVGParseException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

	}
}
