using System;
using Android.Runtime;
using Java.Interop;

namespace Callenia.AndroidSvg {
	// An opaque value: SVG.DocumentPreserveAspectRatio hands it out, SVG.DocumentPreserveAspectRatio's
	// setter and RenderOptions.PreserveAspectRatio(…) take it back. Nothing calls any of its members.
	[Register ("com/callenia/androidsvg/PreserveAspectRatio", DoNotGenerateAcw=true)]
	public class PreserveAspectRatio : Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/callenia/androidsvg/PreserveAspectRatio", typeof (PreserveAspectRatio));

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected PreserveAspectRatio (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
