// Stand-in of Mono.Android's java.lang peers: Object and Throwable keep a JNI handle in
// JavaBridge's table; a managed object that no Java class stands behind is its own Java object.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
	[Register ("java/lang/Object", DoNotGenerateAcw = true)]
	public class Object : IJavaObject, IJavaPeerable, IDisposable
	{
		IntPtr handle;

		public Object ()
		{
			handle = JavaBridge.NewHandle (this);
		}

		/// <summary>
		/// The ownership argument is ignored here, so no reference is released, whereas
		/// Mono.Android takes over or deletes the reference it is handed.
		/// </summary>
		public Object (IntPtr handle, JniHandleOwnership transfer)
		{
			if (handle != IntPtr.Zero)
				SetHandle (handle, transfer);
		}

		public IntPtr Handle => handle;
		public virtual JniPeerMembers JniPeerMembers => null;
		protected virtual IntPtr ThresholdClass => IntPtr.Zero;
		protected virtual Type ThresholdType => typeof (Object);
		public JniObjectReference PeerReference => new JniObjectReference (handle);

		protected void SetHandle (IntPtr value, JniHandleOwnership transfer)
		{
			handle = value;
			JavaBridge.SetPeer (JavaBridge.Deref (value), this);
		}

		public static T GetObject<T> (IntPtr handle, JniHandleOwnership transfer) where T : class
			=> JavaBridge.GetObject<T> (handle);

		public static T GetObject<T> (IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class
			=> JavaBridge.GetObject<T> (handle);

		public static Object GetObject (IntPtr handle, JniHandleOwnership transfer, Type type)
			=> (Object) JavaBridge.GetObject (handle, type ?? typeof (Object));

		public T JavaCast<T> () where T : class => this as T ?? JavaBridge.GetObject<T> (JNIEnv.ToLocalJniHandle (this));

		public Class Class => new Class (JavaBridge.ClassOf (JavaBridge.Deref (handle) ?? this));

		/// <summary>
		/// Empty, while Mono.Android's Dispose releases the peer's reference and unregisters it.
		/// </summary>
		public virtual void Dispose () { }
		protected virtual void Dispose (bool disposing) { }

		public static implicit operator Object (string value) => value == null ? null : new String (value);
		public static implicit operator Object (int value) => new Integer (value);
		public static implicit operator Object (bool value) => new Boolean (value);
		public static implicit operator Object (long value) => new Long (value);
		public static implicit operator Object (double value) => new Double (value);
		public static implicit operator Object (float value) => new Float (value);
		public static explicit operator string (Object value) => value?.ToString ();
		public static explicit operator int (Object value) => value is Integer i ? i.Value : Convert.ToInt32 (value?.ToString (), System.Globalization.CultureInfo.InvariantCulture);
		public static explicit operator long (Object value) => value is Long l ? l.Value : Convert.ToInt64 (value?.ToString (), System.Globalization.CultureInfo.InvariantCulture);
		public static explicit operator float (Object value) => value is Float f ? f.Value : Convert.ToSingle (value?.ToString (), System.Globalization.CultureInfo.InvariantCulture);
		public static explicit operator double (Object value) => value is Double d ? d.Value : Convert.ToDouble (value?.ToString (), System.Globalization.CultureInfo.InvariantCulture);
		public static explicit operator bool (Object value) => value is Boolean b ? b.Value : bool.Parse (value?.ToString () ?? "false");
		public static implicit operator Object (string[] value) => value == null ? null : new ArrayOf<string> (value);
		/// <summary>The items of a Java array (made here from a C# array).</summary>
		public T[] ToArray<T> () => this is ArrayOf<T> a ? (T[]) a.Items.Clone () : throw new InvalidCastException (GetType () + " is not an array of " + typeof (T));
		sealed class ArrayOf<T> : Object
		{
			internal readonly T[] Items;
			internal ArrayOf (T[] items) { Items = items; }
			public override string ToString () => "[" + string.Join (", ", Items) + "]";
		}
	}

	public interface ICharSequence : IJavaObject, System.Collections.Generic.IEnumerable<char>
	{
		int Length ();
		char CharAt (int index);
		ICharSequence SubSequenceFormatted (int start, int end);
	}

	[Register ("java/lang/String", DoNotGenerateAcw = true)]
	public sealed class String : Object, ICharSequence
	{
		readonly string value;
		public String (string value) { this.value = value ?? ""; }
		public int Length () => value.Length;
		public char CharAt (int index) => value [index];
		public ICharSequence SubSequenceFormatted (int start, int end) => new String (value.Substring (start, end - start));
		public System.Collections.Generic.IEnumerator<char> GetEnumerator () => value.GetEnumerator ();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () => value.GetEnumerator ();
		public override string ToString () => value;
		public override bool Equals (object obj) => obj is String s ? s.value == value : obj is string t && t == value;
		public override int GetHashCode () => value.GetHashCode ();
	}

	public sealed class Integer : Object
	{
		public int Value { get; }
		public Integer (int value) { Value = value; }
		public int IntValue () => Value;
		public static Integer ValueOf (int value) => new Integer (value);
		/// <summary>
		/// int.Parse uses the current culture and throws FormatException, where Java's parseInt
		/// throws NumberFormatException.
		/// </summary>
		public static int ParseInt (string s) => int.Parse (s);
		public override string ToString () => Value.ToString ();
		public override bool Equals (object obj) => obj is Integer i && i.Value == Value;
		public override int GetHashCode () => Value;
	}

	/// <summary>
	/// Long, Boolean, Double and Float keep reference equality here, unlike Java, whose equals
	/// compares the wrapped values.
	/// </summary>
	public sealed class Long : Object
	{
		public long Value { get; }
		public Long (long value) { Value = value; }
		public long LongValue () => Value;
		public override string ToString () => Value.ToString ();
	}

	public sealed class Boolean : Object
	{
		public bool Value { get; }
		public Boolean (bool value) { Value = value; }
		public bool BooleanValue () => Value;
		public override string ToString () => Value ? "true" : "false";
	}

	public sealed class Double : Object
	{
		public double Value { get; }
		public Double (double value) { Value = value; }
		public double DoubleValue () => Value;
		public override string ToString () => Value.ToString (System.Globalization.CultureInfo.InvariantCulture);
	}

	public sealed class Float : Object
	{
		public float Value { get; }
		public Float (float value) { Value = value; }
		public float FloatValue () => Value;
		public override string ToString () => Value.ToString (System.Globalization.CultureInfo.InvariantCulture);
	}

	[Register ("java/lang/Class", DoNotGenerateAcw = true)]
	public sealed class Class : Object
	{
		internal JavaClassRef Ref { get; }
		internal Class (JavaClassRef r) { Ref = r; }
		public string Name => Ref.Name.Replace ('/', '.');
		/// <summary>
		/// Java's getSimpleName also drops an outer class name joined by '$'; this only cuts at the
		/// last dot.
		/// </summary>
		public string SimpleName => Name.Substring (Name.LastIndexOf ('.') + 1);
		public static Class FromType (Type type) => new Class (JavaBridge.FindClass (JavaBridge.JavaNameOf (type)));
		public static Class ForName (string name) => new Class (JavaBridge.FindClass (name.Replace ('.', '/')));
		/// <summary>
		/// Always throws, even for a field the class declares, unlike Java.
		/// </summary>
		public Reflect.Field GetDeclaredField (string name) => throw new NoSuchFieldException (name);
		public override bool Equals (object obj) => obj is Class c && c.Ref.Name == Ref.Name;
		public override int GetHashCode () => Ref.Name.GetHashCode ();
		public override string ToString () => "class " + Name;
	}

	[Register ("java/lang/Runnable", "", "")]
	public interface IRunnable : IJavaObject
	{
		void Run ();
	}

	public sealed class Runnable : Object, IRunnable
	{
		readonly Action action;
		public Runnable (Action action) { this.action = action; }
		public void Run () => action ();
	}

	[Register ("java/lang/Throwable", DoNotGenerateAcw = true)]
	public class Throwable : System.Exception, IJavaObject, IJavaPeerable
	{
		IntPtr handle;
		readonly string message;

		public Throwable () { handle = JavaBridge.NewHandle (this); }
		public Throwable (string message) : base (message) { this.message = message; handle = JavaBridge.NewHandle (this); }
		public Throwable (string message, Throwable cause) : base (message, cause) { this.message = message; handle = JavaBridge.NewHandle (this); }

		/// <summary>
		/// As in Object, the ownership argument is ignored and nothing is released.
		/// </summary>
		public Throwable (IntPtr handle, JniHandleOwnership transfer)
		{
			if (handle != IntPtr.Zero)
				SetHandle (handle, transfer);
		}

		public IntPtr Handle => handle;
		public virtual JniPeerMembers JniPeerMembers => null;
		protected virtual IntPtr ThresholdClass => IntPtr.Zero;
		protected virtual Type ThresholdType => typeof (Throwable);
		public override string Message => message ?? (JavaBridge.Deref (handle) is System.Exception e && !ReferenceEquals (e, this) ? e.Message : base.Message);
		public string LocalizedMessage => Message;

		protected void SetHandle (IntPtr value, JniHandleOwnership transfer)
		{
			handle = value;
			JavaBridge.SetPeer (JavaBridge.Deref (value), this);
		}

		public void PrintStackTrace () => Console.Error.WriteLine (this);
		/// <summary>
		/// Empty here, as for Object.
		/// </summary>
		public void Dispose () { }
	}

	[Register ("java/lang/Exception", DoNotGenerateAcw = true)]
	public class Exception : Throwable
	{
		public Exception () { }
		public Exception (string message) : base (message) { }
		public Exception (string message, Throwable cause) : base (message, cause) { }
		protected Exception (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	public class RuntimeException : Exception
	{
		public RuntimeException () { }
		public RuntimeException (string message) : base (message) { }
		protected RuntimeException (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	public class IllegalArgumentException : RuntimeException
	{
		public IllegalArgumentException () { }
		public IllegalArgumentException (string message) : base (message) { }
	}

	public class IllegalStateException : RuntimeException
	{
		public IllegalStateException () { }
		public IllegalStateException (string message) : base (message) { }
	}

	public class InterruptedException : Exception
	{
		public InterruptedException () { }
		public InterruptedException (string message) : base (message) { }
	}
}

namespace Org.Xml.Sax
{
	[Register ("org/xml/sax/SAXException", DoNotGenerateAcw = true)]
	public class SAXException : Java.Lang.Exception
	{
		public SAXException () { }
		public SAXException (string message) : base (message) { }
		protected SAXException (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		protected override IntPtr ThresholdClass => JNIEnv.FindClass ("org/xml/sax/SAXException");
		protected override Type ThresholdType => typeof (SAXException);
	}
}
