// Stand-in of Java.Interop as Mono.Android uses it (JniPeerMembers with InstanceMethods and
// StaticMethods, JniArgumentValue, JniObjectReference, TypeManager), routed through JavaBridge.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Android.Runtime;

namespace Java.Interop
{
	/// <summary>
	/// Java.Interop's IJavaPeerable also exposes the peer reference and disposal and identity
	/// members; this stub has only JniPeerMembers.
	/// </summary>
	public interface IJavaPeerable
	{
		JniPeerMembers JniPeerMembers { get; }
	}

	public struct JniObjectReference
	{
		public IntPtr Handle { get; }
		public JniObjectReference (IntPtr handle) { Handle = handle; }
		public bool IsValid => Handle != IntPtr.Zero;
	}

	[StructLayout (LayoutKind.Explicit)]
	public struct JniArgumentValue
	{
		[FieldOffset (0)] internal long j;
		[FieldOffset (0)] internal float f;
		[FieldOffset (0)] internal double d;
		public JniArgumentValue (bool value) : this () { j = value ? 1 : 0; }
		public JniArgumentValue (sbyte value) : this () { j = value; }
		public JniArgumentValue (char value) : this () { j = value; }
		public JniArgumentValue (short value) : this () { j = value; }
		public JniArgumentValue (int value) : this () { j = value; }
		public JniArgumentValue (long value) : this () { j = value; }
		public JniArgumentValue (float value) : this () { f = value; }
		public JniArgumentValue (double value) : this () { d = value; }
		public JniArgumentValue (IntPtr value) : this () { j = value.ToInt64 (); }
		public JniArgumentValue (JniObjectReference value) : this () { j = value.Handle.ToInt64 (); }
		public JniArgumentValue (IJavaObject value) : this () { j = JNIEnv.ToLocalJniHandle (value).ToInt64 (); }
	}

	public sealed class JniType
	{
		public JniObjectReference PeerReference { get; }
		public string Name { get; }
		internal JniType (string name)
		{
			Name = name;
			PeerReference = new JniObjectReference (JavaBridge.NewHandle (JavaBridge.FindClass (name)));
		}
	}

	public class JniPeerMembers
	{
		JniType type;
		public string JniPeerTypeName { get; }
		public Type ManagedPeerType { get; }
		public bool IsInterface { get; }
		public JniType JniPeerType => type ??= new JniType (JniPeerTypeName);
		public JniInstanceMethods InstanceMethods { get; }
		public JniStaticMethods StaticMethods { get; }

		public JniPeerMembers (string jniPeerTypeName, Type managedPeerType) : this (jniPeerTypeName, managedPeerType, false) { }
		public JniPeerMembers (string jniPeerTypeName, Type managedPeerType, bool isInterface)
		{
			JniPeerTypeName = jniPeerTypeName;
			ManagedPeerType = managedPeerType;
			IsInterface = isInterface;
			InstanceMethods = new JniInstanceMethods (this);
			StaticMethods = new JniStaticMethods (this);
		}

		internal static (string name, string sig) Split (string encodedMember)
		{
			int dot = encodedMember.IndexOf ('.');
			return (encodedMember.Substring (0, dot), encodedMember.Substring (dot + 1));
		}

		internal static unsafe object[] Args (string sig, JniArgumentValue* args)
			=> JavaBridge.FromJni (sig, i => args == null ? 0 : args [i].j, i => args [i].d, i => args [i].f);

		public sealed class JniInstanceMethods
		{
			readonly JniPeerMembers members;
			internal JniInstanceMethods (JniPeerMembers members) { this.members = members; }

			JavaClassRef Class => JavaBridge.FindClass (members.JniPeerTypeName);

			unsafe object Call (string encodedMember, IJavaObject self, JniArgumentValue* args, bool virt)
			{
				var (name, sig) = Split (encodedMember);
				// a managed subclass calling its base reaches the Java method, not its own override
				bool isVirtual = virt && self.GetType () == members.ManagedPeerType;
				return JavaBridge.Invoke (JavaBridge.Deref (self.Handle), Class, name, sig, Args (sig, args), isVirtual);
			}

			public unsafe JniObjectReference StartCreateInstance (string constructorSignature, Type declaringType, JniArgumentValue* parameters)
			{
				var args = Args (constructorSignature, parameters);
				object o = declaringType == members.ManagedPeerType
					? JavaBridge.NewObject (Class, constructorSignature, args)
					: JavaBridge.NewObjectFor (declaringType, constructorSignature, args);
				return new JniObjectReference (JavaBridge.NewHandle (o));
			}

			/// <summary>
			/// Empty: StartCreateInstance above already builds the finished object, whereas
			/// Java.Interop can allocate there and run the Java constructor here.
			/// </summary>
			public unsafe void FinishCreateInstance (string constructorSignature, IJavaObject self, JniArgumentValue* parameters) { }

			public unsafe void InvokeVirtualVoidMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => Call (encodedMember, self, parameters, true);
			public unsafe bool InvokeVirtualBooleanMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => (bool) Call (encodedMember, self, parameters, true);
			public unsafe int InvokeVirtualInt32Method (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => (int) Call (encodedMember, self, parameters, true);
			public unsafe long InvokeVirtualInt64Method (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => (long) Call (encodedMember, self, parameters, true);
			public unsafe float InvokeVirtualSingleMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => (float) Call (encodedMember, self, parameters, true);
			public unsafe double InvokeVirtualDoubleMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => (double) Call (encodedMember, self, parameters, true);
			public unsafe JniObjectReference InvokeVirtualObjectMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters)
				=> new JniObjectReference (JavaBridge.NewHandle (Call (encodedMember, self, parameters, true)));
			public unsafe void InvokeNonvirtualVoidMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => Call (encodedMember, self, parameters, false);
			public unsafe bool InvokeNonvirtualBooleanMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => (bool) Call (encodedMember, self, parameters, false);
			public unsafe int InvokeNonvirtualInt32Method (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => (int) Call (encodedMember, self, parameters, false);
			public unsafe JniObjectReference InvokeNonvirtualObjectMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters)
				=> new JniObjectReference (JavaBridge.NewHandle (Call (encodedMember, self, parameters, false)));
			public unsafe void InvokeAbstractVoidMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => Call (encodedMember, self, parameters, true);
			public unsafe bool InvokeAbstractBooleanMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => (bool) Call (encodedMember, self, parameters, true);
			public unsafe JniObjectReference InvokeAbstractObjectMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters)
				=> new JniObjectReference (JavaBridge.NewHandle (Call (encodedMember, self, parameters, true)));
		}

		public sealed class JniStaticMethods
		{
			readonly JniPeerMembers members;
			internal JniStaticMethods (JniPeerMembers members) { this.members = members; }

			unsafe object Call (string encodedMember, JniArgumentValue* args)
			{
				var (name, sig) = Split (encodedMember);
				return JavaBridge.Invoke (null, JavaBridge.FindClass (members.JniPeerTypeName), name, sig, Args (sig, args), false);
			}

			public unsafe void InvokeVoidMethod (string encodedMember, JniArgumentValue* parameters) => Call (encodedMember, parameters);
			public unsafe bool InvokeBooleanMethod (string encodedMember, JniArgumentValue* parameters) => (bool) Call (encodedMember, parameters);
			public unsafe int InvokeInt32Method (string encodedMember, JniArgumentValue* parameters) => (int) Call (encodedMember, parameters);
			public unsafe long InvokeInt64Method (string encodedMember, JniArgumentValue* parameters) => (long) Call (encodedMember, parameters);
			public unsafe float InvokeSingleMethod (string encodedMember, JniArgumentValue* parameters) => (float) Call (encodedMember, parameters);
			public unsafe JniObjectReference InvokeObjectMethod (string encodedMember, JniArgumentValue* parameters)
				=> new JniObjectReference (JavaBridge.NewHandle (Call (encodedMember, parameters)));
		}
	}

	/// <summary>The runtime's map from Java class names to managed types, filled by the bindings' __TypeRegistrations.</summary>
	public static class TypeManager
	{
		static readonly Dictionary<string, Converter<string, Type>> packages = new Dictionary<string, Converter<string, Type>> ();

		public static void RegisterPackages (string[] packages, Converter<string, Type>[] lookups)
		{
			lock (TypeManager.packages)
				for (int i = 0; i < packages.Length; i++)
					TypeManager.packages [packages [i]] = lookups [i];
		}

		public static string LookupTypeMapping (string[] mappings, string javaType)
		{
			foreach (var m in mappings) {
				int colon = m.IndexOf (':');
				if (colon > 0 && string.CompareOrdinal (m, 0, javaType, 0, colon) == 0 && colon == javaType.Length)
					return m.Substring (colon + 1);
			}
			return null;
		}

		/// <summary>The managed type that a registered package maps a Java class to, or null.</summary>
		public static Type LookupRegistered (string javaType)
		{
			int slash = javaType.LastIndexOf ('/');
			if (slash < 0)
				return null;
			Converter<string, Type> lookup;
			lock (packages)
				packages.TryGetValue (javaType.Substring (0, slash), out lookup);
			return lookup?.Invoke (javaType);
		}
	}
}
