// Stand-in of Mono.Android's Android.Runtime JNI surface (JNIEnv, JValue, RegisterAttribute,
// IJavaObject, JNINativeWrapper, XAPeerMembers, JavaList, JavaSet, the stream adapters). Every call
// goes to JavaBridge, which routes it to stubs/JavaLibs or to a managed override.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Java.Interop;

namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Enum, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public string Name { get; }
		public string Signature { get; set; }
		public string Connector { get; set; }
		public bool DoNotGenerateAcw { get; set; }
		public int ApiSince { get; set; }
		public RegisterAttribute (string name) { Name = name; }
		public RegisterAttribute (string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
	}

	[AttributeUsage (AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class GeneratedEnumAttribute : Attribute { }

	[AttributeUsage (AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers { get; set; }
		public bool Conditional { get; set; }
	}

	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	[StructLayout (LayoutKind.Explicit)]
	public struct JValue
	{
		[FieldOffset (0)] internal long j;
		[FieldOffset (0)] internal float f;
		[FieldOffset (0)] internal double d;
		public static JValue Zero => default;
		public JValue (bool value) : this () { j = value ? 1 : 0; }
		public JValue (sbyte value) : this () { j = value; }
		public JValue (char value) : this () { j = value; }
		public JValue (short value) : this () { j = value; }
		public JValue (int value) : this () { j = value; }
		public JValue (long value) : this () { j = value; }
		public JValue (float value) : this () { f = value; }
		public JValue (double value) : this () { d = value; }
		public JValue (IntPtr value) : this () { j = value.ToInt64 (); }
		public JValue (IJavaObject value) : this () { j = value == null ? 0 : JNIEnv.ToLocalJniHandle (value).ToInt64 (); }
	}

	public static class JNINativeWrapper
	{
		/// <summary>
		/// Returns the delegate as is; Mono.Android wraps it so that managed exceptions reach Java
		/// as Java exceptions.
		/// </summary>
		public static Delegate CreateDelegate (Delegate dlg) => dlg;
	}

	public static class JNIEnv
	{
		/// <summary>
		/// No JNI environment exists here, so this is always zero rather than the thread's JNIEnv
		/// pointer.
		/// </summary>
		public static IntPtr Handle => IntPtr.Zero;

		public static IntPtr FindClass (string classname) => JavaBridge.NewHandle (JavaBridge.FindClass (classname));

		public static IntPtr FindClass (string classname, ref IntPtr cachedJniClassHandle)
		{
			if (cachedJniClassHandle == IntPtr.Zero)
				cachedJniClassHandle = FindClass (classname);
			return cachedJniClassHandle;
		}

		public static IntPtr FindClass (Type type) => FindClass (JavaBridge.JavaNameOf (type));

		static JavaClassRef ClassAt (IntPtr h) => (JavaClassRef) JavaBridge.Deref (h);
		static JavaMethodRef MethodAt (IntPtr h) => (JavaMethodRef) JavaBridge.Deref (h);

		/// <summary>
		/// Never checks that the method exists, where JNI's GetMethodID throws NoSuchMethodError;
		/// each call also makes a new handle.
		/// </summary>
		public static IntPtr GetMethodID (IntPtr kls, string name, string signature)
			=> JavaBridge.NewHandle (new JavaMethodRef { Class = ClassAt (kls), Name = name, Signature = signature });

		public static IntPtr GetStaticMethodID (IntPtr kls, string name, string signature)
			=> JavaBridge.NewHandle (new JavaMethodRef { Class = ClassAt (kls), Name = name, Signature = signature, Static = true });

		public static IntPtr GetStaticFieldID (IntPtr kls, string name, string signature)
			=> JavaBridge.NewHandle (new JavaMethodRef { Class = ClassAt (kls), Name = name, Signature = signature, Static = true });

		/// <summary>
		/// Gives false when the class has no managed implementation or no such field, where JNI's
		/// GetStaticFieldID would already throw NoSuchFieldError.
		/// </summary>
		public static bool GetStaticBooleanField (IntPtr kls, IntPtr fieldId)
		{
			var f = MethodAt (fieldId);
			var fi = f.Class.Impl?.GetField (f.Name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			return fi != null && (bool) fi.GetValue (null);
		}

		static unsafe object[] Args (string sig, JValue* args)
			=> JavaBridge.FromJni (sig, i => args == null ? 0 : args [i].j, i => args [i].d, i => args [i].f);

		static object[] Args (string sig, JValue[] args)
			=> JavaBridge.FromJni (sig, i => args == null || i >= args.Length ? 0 : args [i].j, i => args [i].d, i => args [i].f);

		static object Virt (IntPtr jobject, IntPtr jmethod, object[] args)
		{
			var m = MethodAt (jmethod);
			return JavaBridge.Invoke (JavaBridge.Deref (jobject), m.Class, m.Name, m.Signature, args, true);
		}

		static object NonVirt (IntPtr jobject, IntPtr jclass, IntPtr jmethod, object[] args)
		{
			var m = MethodAt (jmethod);
			return JavaBridge.Invoke (JavaBridge.Deref (jobject), m.Class, m.Name, m.Signature, args, false);
		}

		static object Stat (IntPtr jclass, IntPtr jmethod, object[] args)
		{
			var m = MethodAt (jmethod);
			return JavaBridge.Invoke (null, m.Class, m.Name, m.Signature, args, false);
		}

		static string SigOf (IntPtr jmethod) => MethodAt (jmethod).Signature;

		internal static IntPtr Ret (object o) => JavaBridge.NewHandle (o);

		// instance calls
		public static unsafe IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod, JValue* args) => Ret (Virt (jobject, jmethod, Args (SigOf (jmethod), args)));
		public static IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod, params JValue[] args) => Ret (Virt (jobject, jmethod, Args (SigOf (jmethod), args)));
		public static unsafe bool CallBooleanMethod (IntPtr jobject, IntPtr jmethod, JValue* args) => (bool) Virt (jobject, jmethod, Args (SigOf (jmethod), args));
		public static bool CallBooleanMethod (IntPtr jobject, IntPtr jmethod, params JValue[] args) => (bool) Virt (jobject, jmethod, Args (SigOf (jmethod), args));
		public static unsafe int CallIntMethod (IntPtr jobject, IntPtr jmethod, JValue* args) => (int) Virt (jobject, jmethod, Args (SigOf (jmethod), args));
		public static int CallIntMethod (IntPtr jobject, IntPtr jmethod, params JValue[] args) => (int) Virt (jobject, jmethod, Args (SigOf (jmethod), args));
		public static unsafe long CallLongMethod (IntPtr jobject, IntPtr jmethod, JValue* args) => (long) Virt (jobject, jmethod, Args (SigOf (jmethod), args));
		public static long CallLongMethod (IntPtr jobject, IntPtr jmethod, params JValue[] args) => (long) Virt (jobject, jmethod, Args (SigOf (jmethod), args));
		public static unsafe float CallFloatMethod (IntPtr jobject, IntPtr jmethod, JValue* args) => (float) Virt (jobject, jmethod, Args (SigOf (jmethod), args));
		public static float CallFloatMethod (IntPtr jobject, IntPtr jmethod, params JValue[] args) => (float) Virt (jobject, jmethod, Args (SigOf (jmethod), args));
		public static unsafe void CallVoidMethod (IntPtr jobject, IntPtr jmethod, JValue* args) => Virt (jobject, jmethod, Args (SigOf (jmethod), args));
		public static void CallVoidMethod (IntPtr jobject, IntPtr jmethod, params JValue[] args) => Virt (jobject, jmethod, Args (SigOf (jmethod), args));

		public static unsafe IntPtr CallNonvirtualObjectMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* args) => Ret (NonVirt (jobject, jclass, jmethod, Args (SigOf (jmethod), args)));
		public static IntPtr CallNonvirtualObjectMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] args) => Ret (NonVirt (jobject, jclass, jmethod, Args (SigOf (jmethod), args)));
		public static unsafe bool CallNonvirtualBooleanMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* args) => (bool) NonVirt (jobject, jclass, jmethod, Args (SigOf (jmethod), args));
		public static bool CallNonvirtualBooleanMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] args) => (bool) NonVirt (jobject, jclass, jmethod, Args (SigOf (jmethod), args));
		public static unsafe int CallNonvirtualIntMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* args) => (int) NonVirt (jobject, jclass, jmethod, Args (SigOf (jmethod), args));
		public static int CallNonvirtualIntMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] args) => (int) NonVirt (jobject, jclass, jmethod, Args (SigOf (jmethod), args));
		public static unsafe long CallNonvirtualLongMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* args) => (long) NonVirt (jobject, jclass, jmethod, Args (SigOf (jmethod), args));
		public static long CallNonvirtualLongMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] args) => (long) NonVirt (jobject, jclass, jmethod, Args (SigOf (jmethod), args));
		public static unsafe void CallNonvirtualVoidMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* args) => NonVirt (jobject, jclass, jmethod, Args (SigOf (jmethod), args));
		public static void CallNonvirtualVoidMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] args) => NonVirt (jobject, jclass, jmethod, Args (SigOf (jmethod), args));

		// static calls
		public static unsafe IntPtr CallStaticObjectMethod (IntPtr jclass, IntPtr jmethod, JValue* args) => Ret (Stat (jclass, jmethod, Args (SigOf (jmethod), args)));
		public static IntPtr CallStaticObjectMethod (IntPtr jclass, IntPtr jmethod, params JValue[] args) => Ret (Stat (jclass, jmethod, Args (SigOf (jmethod), args)));
		public static unsafe bool CallStaticBooleanMethod (IntPtr jclass, IntPtr jmethod, JValue* args) => (bool) Stat (jclass, jmethod, Args (SigOf (jmethod), args));
		public static bool CallStaticBooleanMethod (IntPtr jclass, IntPtr jmethod, params JValue[] args) => (bool) Stat (jclass, jmethod, Args (SigOf (jmethod), args));
		public static unsafe int CallStaticIntMethod (IntPtr jclass, IntPtr jmethod, JValue* args) => (int) Stat (jclass, jmethod, Args (SigOf (jmethod), args));
		public static int CallStaticIntMethod (IntPtr jclass, IntPtr jmethod, params JValue[] args) => (int) Stat (jclass, jmethod, Args (SigOf (jmethod), args));
		public static unsafe void CallStaticVoidMethod (IntPtr jclass, IntPtr jmethod, JValue* args) => Stat (jclass, jmethod, Args (SigOf (jmethod), args));
		public static void CallStaticVoidMethod (IntPtr jclass, IntPtr jmethod, params JValue[] args) => Stat (jclass, jmethod, Args (SigOf (jmethod), args));

		// object creation
		public static unsafe IntPtr StartCreateInstance (IntPtr jclass, IntPtr constructorId, JValue* constructorParameters)
			=> Ret (JavaBridge.NewObject (ClassAt (jclass), SigOf (constructorId), Args (SigOf (constructorId), constructorParameters)));
		public static IntPtr StartCreateInstance (IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters)
			=> Ret (JavaBridge.NewObject (ClassAt (jclass), SigOf (constructorId), Args (SigOf (constructorId), constructorParameters)));
		public static unsafe IntPtr StartCreateInstance (Type type, string jniCtorSignature, JValue* constructorParameters)
			=> Ret (JavaBridge.NewObjectFor (type, jniCtorSignature, Args (jniCtorSignature, constructorParameters)));
		public static IntPtr StartCreateInstance (Type type, string jniCtorSignature, params JValue[] constructorParameters)
			=> Ret (JavaBridge.NewObjectFor (type, jniCtorSignature, Args (jniCtorSignature, constructorParameters)));
		/// <summary>
		/// Empty: StartCreateInstance above builds the finished object, whereas Mono.Android can
		/// allocate there and run the constructor here.
		/// </summary>
		public static unsafe void FinishCreateInstance (IntPtr instance, IntPtr jclass, IntPtr constructorId, JValue* constructorParameters) { }
		public static void FinishCreateInstance (IntPtr instance, IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters) { }
		public static unsafe void FinishCreateInstance (IntPtr instance, string jniCtorSignature, JValue* constructorParameters) { }
		public static void FinishCreateInstance (IntPtr instance, string jniCtorSignature, params JValue[] constructorParameters) { }

		// references and strings
		public static IntPtr NewString (string text) => text == null ? IntPtr.Zero : JavaBridge.NewHandle (text);
		public static IntPtr NewString (Java.Lang.ICharSequence text) => text == null ? IntPtr.Zero : JavaBridge.NewHandle (text.ToString ());
		public static string GetString (IntPtr value, JniHandleOwnership transfer) => JavaBridge.Deref (value)?.ToString ();
		/// <summary>
		/// A peer with a zero handle gets a handle for the object itself, where Mono.Android would
		/// pass a null reference.
		/// </summary>
		public static IntPtr ToLocalJniHandle (IJavaObject value)
		{
			if (value == null)
				return IntPtr.Zero;
			if (value.Handle == IntPtr.Zero)
				return JavaBridge.NewHandle (value);
			return JavaBridge.NewHandle (JavaBridge.Deref (value.Handle));
		}
		public static IntPtr ToJniHandle (IJavaObject value) => ToLocalJniHandle (value);
		public static IntPtr NewGlobalRef (IntPtr jobject) => jobject == IntPtr.Zero ? IntPtr.Zero : JavaBridge.NewHandle (JavaBridge.Deref (jobject));
		public static IntPtr NewLocalRef (IntPtr jobject) => NewGlobalRef (jobject);
		/// <summary>
		/// Deleting references does nothing here; in JNI a deleted reference may not be used again.
		/// </summary>
		public static void DeleteLocalRef (IntPtr jobject) { }
		public static void DeleteGlobalRef (IntPtr jobject) { }
		public static void DeleteWeakGlobalRef (IntPtr jobject) { }
		public static IntPtr GetObjectClass (IntPtr jobject) => JavaBridge.NewHandle (JavaBridge.ClassOf (JavaBridge.Deref (jobject)));
		public static string GetClassNameFromInstance (IntPtr jobject) => JavaBridge.ClassOf (JavaBridge.Deref (jobject)).Name;
		public static bool IsInstanceOf (IntPtr jobject, IntPtr jclass) => JavaBridge.IsInstanceOf (JavaBridge.Deref (jobject), ClassAt (jclass));
		public static bool IsSameObject (IntPtr a, IntPtr b) => ReferenceEquals (JavaBridge.Deref (a), JavaBridge.Deref (b));
		/// <summary>
		/// Never reports a pending Java exception, unlike JNI, which returns the pending throwable.
		/// </summary>
		public static IntPtr ExceptionOccurred () => IntPtr.Zero;
		public static void ExceptionClear () { }
	}

	public class XAPeerMembers : JniPeerMembers
	{
		public XAPeerMembers (string jniPeerTypeName, Type managedPeerType) : base (jniPeerTypeName, managedPeerType) { }
		public XAPeerMembers (string jniPeerTypeName, Type managedPeerType, bool isInterface) : base (jniPeerTypeName, managedPeerType, isInterface) { }
	}

	/// <summary>java.util.List seen as IList.</summary>
	public class JavaList : Java.Lang.Object, IList
	{
		/// <summary>
		/// Items live in a managed ArrayList, not in a Java list as in Mono.Android's JavaList.
		/// </summary>
		readonly ArrayList items = new ArrayList ();
		public JavaList () { }
		public JavaList (IEnumerable items) { foreach (var i in items) this.items.Add (i); }
		/// <summary>
		/// Whatever object stands behind the handle is returned as is if it is an IList, otherwise
		/// null; items are not converted.
		/// </summary>
		public static IList FromJniHandle (IntPtr handle, JniHandleOwnership transfer) => JavaBridge.Deref (handle) as IList;
		public static IntPtr ToLocalJniHandle (IList items) => items == null ? IntPtr.Zero : JavaBridge.NewHandle (items);
		public object this [int index] { get => items [index]; set => items [index] = value; }
		public bool IsFixedSize => false;
		public bool IsReadOnly => false;
		public int Count => items.Count;
		public bool IsSynchronized => false;
		public object SyncRoot => items;
		public int Add (object value) => items.Add (value);
		public void Clear () => items.Clear ();
		public bool Contains (object value) => items.Contains (value);
		public void CopyTo (Array array, int index) => items.CopyTo (array, index);
		public IEnumerator GetEnumerator () => items.GetEnumerator ();
		public int IndexOf (object value) => items.IndexOf (value);
		public void Insert (int index, object value) => items.Insert (index, value);
		public void Remove (object value) => items.Remove (value);
		public void RemoveAt (int index) => items.RemoveAt (index);
	}

	public class JavaList<T> : List<T>
	{
		public JavaList () { }
		public JavaList (IEnumerable<T> items) : base (items) { }
		/// <summary>
		/// Returns a copy of the items, so changes to it do not reach the Java list, unlike
		/// Mono.Android, whose JavaList&lt;T&gt; writes through.
		/// </summary>
		public static IList<T> FromJniHandle (IntPtr handle, JniHandleOwnership transfer)
			=> JavaBridge.Deref (handle) is IEnumerable e ? e.Cast<object> ().Select (Item).ToList () : null;
		public static IntPtr ToLocalJniHandle (IList<T> items) => items == null ? IntPtr.Zero : JavaBridge.NewHandle (new List<object> (items.Cast<object> ().Select (JavaItem)));
		internal static T Item (object o) => o is T t ? t : (T) JavaBridge.GetObject (JavaBridge.NewHandle (o), typeof (T));
		internal static object JavaItem (object o) => o is IJavaObject jo && jo.Handle != IntPtr.Zero ? JavaBridge.Deref (jo.Handle) : o;
	}

	/// <summary>java.util.Set seen as ICollection.</summary>
	public class JavaSet<T> : HashSet<T>
	{
		public JavaSet () { }
		public JavaSet (IEnumerable<T> items) : base (items) { }
		/// <summary>
		/// As with JavaList&lt;T&gt;, the result is a copy, not a view of the Java set.
		/// </summary>
		public static ICollection<T> FromJniHandle (IntPtr handle, JniHandleOwnership transfer)
			=> JavaBridge.Deref (handle) is IEnumerable e ? new JavaSet<T> (e.Cast<object> ().Select (JavaList<T>.Item)) : null;
		public static IntPtr ToLocalJniHandle (ICollection<T> items) => items == null ? IntPtr.Zero : JavaBridge.NewHandle (new HashSet<object> (items.Cast<object> ().Select (JavaList<T>.JavaItem)));
	}

	/// <summary>java.io.InputStream handed to managed code: the Java side keeps streams as System.IO.Stream.</summary>
	public static class InputStreamInvoker
	{
		/// <summary>
		/// Anything behind the handle that is not a Stream gives null; Mono.Android wraps a Java
		/// InputStream instead.
		/// </summary>
		public static Stream FromJniHandle (IntPtr handle, JniHandleOwnership transfer) => JavaBridge.Deref (handle) as Stream;
	}

	public static class InputStreamAdapter
	{
		public static IntPtr ToLocalJniHandle (Stream value) => value == null ? IntPtr.Zero : JavaBridge.NewHandle (value);
	}

	public static class OutputStreamInvoker
	{
		public static Stream FromJniHandle (IntPtr handle, JniHandleOwnership transfer) => JavaBridge.Deref (handle) as Stream;
	}

	public static class OutputStreamAdapter
	{
		public static IntPtr ToLocalJniHandle (Stream value) => value == null ? IntPtr.Zero : JavaBridge.NewHandle (value);
	}
}
