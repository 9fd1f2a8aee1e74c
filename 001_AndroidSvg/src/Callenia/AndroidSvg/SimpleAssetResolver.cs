/*
 * Exposes the Java class com/callenia/androidsvg/SimpleAssetResolver, a subclass of the
 * SVGExternalFileResolver binding, to C#. Its only public constructor builds the Java object from
 * an Android AssetManager through the same static JNI member table used for lookups.
 */
using System;
using Android.Content.Res;
using Android.Runtime;
using Java.Interop;

namespace Callenia.AndroidSvg {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SimpleAssetResolver']"
	[global::Android.Runtime.Register ("com/callenia/androidsvg/SimpleAssetResolver", DoNotGenerateAcw=true)]
	public class SimpleAssetResolver : global::Callenia.AndroidSvg.SVGExternalFileResolver {
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected SimpleAssetResolver (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Per-class table; it shadows the base class's so that construction resolves against
		/// SimpleAssetResolver.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/callenia/androidsvg/SimpleAssetResolver", typeof (SimpleAssetResolver));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.callenia.androidsvg']/class[@name='SimpleAssetResolver']/constructor[@name='SimpleAssetResolver' and count(parameter)=1 and parameter[1][@type='android.content.res.AssetManager']]"
		[Register (".ctor", "(Landroid/content/res/AssetManager;)V", "")]
		public unsafe SimpleAssetResolver (global::Android.Content.Res.AssetManager? assetManager) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when a Java object is already bound to this peer.
			if (Handle != IntPtr.Zero)
				return;

			try {
			  JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			  // A null assetManager is sent as a null Java reference.
			  __args [0] = new JniArgumentValue (((assetManager is not null) ? ((global::Java.Lang.Object) assetManager).Handle : IntPtr.Zero));
			  var __o = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/res/AssetManager;)V", GetType (), __args);
			  SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
			  _members.InstanceMethods.FinishCreateInstance ("(Landroid/content/res/AssetManager;)V", this, __args);
			} finally {
				// Keeps assetManager reachable until the Java constructor has returned.
				GC.KeepAlive (assetManager);
			}
		}
	}
}
