// Stand-in of the Java VM behind Mono.Android's JNI layer. Handles are keys of one table that
// maps them to "Java objects": a managed object of stubs/JavaLibs (the Java side of a bound
// library, found by its [JavaClass] name), a string, a Stream (java.io.InputStream), or a
// managed Java.Lang.Object that is its own Java object (the host's types, managed subclasses
// of interfaces). Calls from a binding are routed by Java class, method name and signature;
// calls from the Java side into a managed override go through the binding's Get…Handler
// connector and its n_ method, as the real runtime does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Android.Runtime
{
	/// <summary>Names the Java class that a class of stubs/JavaLibs implements.</summary>
	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface)]
	public sealed class JavaClassAttribute : Attribute
	{
		public string Name { get; }
		public JavaClassAttribute (string name) { Name = name; }
	}

	/// <summary>Picks one Java overload by its JNI signature where the parameter count is not enough.</summary>
	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Constructor)]
	public sealed class JavaSignatureAttribute : Attribute
	{
		public string Signature { get; }
		public JavaSignatureAttribute (string signature) { Signature = signature; }
	}

	/// <summary>A Java exception thrown by the Java side; the bridge turns it into the managed peer.</summary>
	public class JavaThrowable : System.Exception
	{
		public JavaThrowable (string message) : base (message) { }
	}

	public sealed class JavaClassRef
	{
		public string Name;
		public Type Impl;   // class of stubs/JavaLibs, or null
		public Type Managed; // managed type registered under that name, or null
		public override string ToString () => Name;
	}

	public sealed class JavaMethodRef
	{
		public JavaClassRef Class;
		public string Name, Signature;
		public bool Static;
	}

	public static class JavaBridge
	{
		static readonly object gate = new object ();
		static readonly Dictionary<IntPtr, object> table = new Dictionary<IntPtr, object> ();
		static readonly ConditionalWeakTable<object, IJavaObject> peers = new ConditionalWeakTable<object, IJavaObject> ();
		static readonly Dictionary<string, JavaClassRef> classes = new Dictionary<string, JavaClassRef> ();
		static readonly HashSet<Assembly> scanned = new HashSet<Assembly> ();
		static long next = 0x10000;

		public static IntPtr NewHandle (object javaObject)
		{
			if (javaObject == null)
				return IntPtr.Zero;
			lock (gate) {
				// Handles are table keys that count up by 8 from 0x10000 and are never reused, not
				// JVM references; Release only drops the entry, and one object added twice gets
				// two handles.
				next += 8;
				var h = new IntPtr (next);
				table [h] = javaObject;
				return h;
			}
		}

		public static object Deref (IntPtr handle)
		{
			if (handle == IntPtr.Zero)
				return null;
			lock (gate)
				return table.TryGetValue (handle, out var o) ? o : throw new InvalidOperationException ($"JNI: invalid handle 0x{handle.ToInt64 ():x}");
		}

		public static void Release (IntPtr handle)
		{
			lock (gate)
				table.Remove (handle);
		}

		/// <summary>The Java object behind a managed peer.</summary>
		public static object JavaObjectOf (IJavaObject peer) => peer == null ? null : Deref (peer.Handle);

		public static void SetPeer (object javaObject, IJavaObject peer)
		{
			if (javaObject == null || ReferenceEquals (javaObject, peer))
				return;
			lock (gate) {
				peers.Remove (javaObject);
				peers.Add (javaObject, peer);
			}
		}

		public static IJavaObject PeerOf (object javaObject)
		{
			if (javaObject is IJavaObject self && !(javaObject is JavaPeerless))
				return self;
			lock (gate)
				return javaObject != null && peers.TryGetValue (javaObject, out var p) ? p : null;
		}

		// ---- classes ----

		static void ScanAssemblies ()
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies ()) {
				lock (gate) {
					if (!scanned.Add (asm))
						continue;
				}
				if (asm.IsDynamic)
					continue;
				Type[] types;
				try { types = asm.GetTypes (); } catch (ReflectionTypeLoadException e) { types = e.Types.Where (t => t != null).ToArray (); }
				foreach (var t in types) {
					var jc = t.GetCustomAttribute<JavaClassAttribute> (false);
					if (jc != null)
						Class (jc.Name).Impl = t;
					var reg = t.GetCustomAttribute<RegisterAttribute> (false);
					if (reg != null && reg.Name.Contains ('/') && !t.Name.EndsWith ("Invoker")) {
						var c = Class (reg.Name);
						if (c.Managed == null || c.Managed.IsAssignableFrom (t))
							c.Managed ??= t;
					}
				}
				// the bindings' own type maps, as the runtime registers them at start-up
				var regs = asm.GetType ("Java.Interop.__TypeRegistrations");
				regs?.GetMethod ("RegisterPackages", BindingFlags.Public | BindingFlags.Static)?.Invoke (null, null);
			}
		}

		public static JavaClassRef Class (string name)
		{
			lock (gate) {
				if (!classes.TryGetValue (name, out var c))
					classes [name] = c = new JavaClassRef { Name = name };
				return c;
			}
		}

		public static JavaClassRef FindClass (string name)
		{
			// Never fails: an unknown name gets an empty entry that stays cached, unlike JNI
			// FindClass, which returns null and raises NoClassDefFoundError.
			var c = Class (name);
			if (c.Impl == null)
				EnsureLoaded ();
			if (c.Managed == null)
				c.Managed = Java.Interop.TypeManager.LookupRegistered (name);
			return c;
		}

		static bool javaLibsLoaded;
		public static void EnsureLoaded ()
		{
			if (!javaLibsLoaded) {
				javaLibsLoaded = true;
				try { Assembly.Load ("JavaLibs"); } catch { }
			}
			ScanAssemblies ();
		}

		public static string JavaNameOf (Type t)
		{
			for (var x = t; x != null; x = x.BaseType) {
				var jc = x.GetCustomAttribute<JavaClassAttribute> (false);
				if (jc != null)
					return jc.Name;
				var reg = x.GetCustomAttribute<RegisterAttribute> (false);
				if (reg != null && reg.Name.Contains ('/'))
					return reg.Name;
			}
			return t == typeof (string) ? "java/lang/String" : "java/lang/Object";
		}

		public static JavaClassRef ClassOf (object javaObject) => FindClass (JavaNameOf (javaObject.GetType ()));

		public static bool IsInstanceOf (object javaObject, JavaClassRef c)
		{
			// A null matches no class here, where JNI IsInstanceOf counts a null object as an
			// instance of every class; any non-null object matches java/lang/Object.
			if (javaObject == null)
				return false;
			if (c.Name == "java/lang/Object")
				return true;
			if (c.Impl != null && c.Impl.IsInstanceOfType (javaObject))
				return true;
			if (c.Managed != null && (c.Managed.IsInstanceOfType (javaObject) || c.Managed.IsInstanceOfType (PeerOf (javaObject))))
				return true;
			return JavaNameOf (javaObject.GetType ()) == c.Name;
		}

		// ---- creating Java objects ----

		/// <summary>Creates the Java object of a class by a constructor of that signature.</summary>
		public static object NewObject (JavaClassRef c, string signature, object[] args)
		{
			if (c.Impl == null)
				EnsureLoaded ();
			if (c.Impl == null)
				throw new InvalidOperationException ($"JNI: no Java class {c.Name}");
			var ctor = (MethodBase) Pick (c.Impl.GetConstructors (BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance), signature, args)
				?? throw new MissingMethodException ($"JNI: {c.Name}.<init>{signature}");
			try {
				return ((ConstructorInfo) ctor).Invoke (Adapt (ctor, args));
			} catch (TargetInvocationException e) {
				throw Rethrow (e.InnerException);
			}
		}

		/// <summary>The Java object created for a managed subclass: that of its nearest registered Java class.</summary>
		public static object NewObjectFor (Type managed, string signature, object[] args)
		{
			for (var t = managed; t != null; t = t.BaseType) {
				var reg = t.GetCustomAttribute<RegisterAttribute> (false);
				if (reg == null || !reg.Name.Contains ('/'))
					continue;
				var c = FindClass (reg.Name);
				if (c.Impl != null && !c.Impl.IsInterface)
					return NewObject (c, signature, args);
			}
			// With no Java class to back it, the object is a JavaPeerless with a zero handle
			// rather than a created Java object; calls that fall through to the Java side on it
			// throw MissingMethodException.
			return new JavaPeerless ();
		}

		// ---- calls ----

		/// <summary>A call from managed code, by JNI name and signature.</summary>
		public static object Invoke (object target, JavaClassRef declaring, string name, string signature, object[] args, bool isVirtual)
		{
			if (isVirtual && target != null) {
				var peer = PeerOf (target);
				if (peer != null && !(target is JavaPeerless && peer == null) && TryManaged (peer, name, signature, args, out var r))
					return r;
			}
			return InvokeJava (target, declaring, name, signature, args);
		}

		/// <summary>A call made by the Java side: reaches a managed override, else the Java method.</summary>
		public static object Call (object target, string name, string signature, params object[] args)
		{
			if (target == null)
				throw new NullReferenceException ($"Java: {name} on null");
			var peer = PeerOf (target);
			if (peer != null && TryManaged (peer, name, signature, args, out var r))
				return r;
			return InvokeJava (target, null, name, signature, args);
		}

		public static T Call<T> (object target, string name, string signature, params object[] args) => (T) Call (target, name, signature, args);

		static object InvokeJava (object target, JavaClassRef declaring, string name, string signature, object[] args)
		{
			Type type = target?.GetType () ?? declaring?.Impl;
			if (target == null && type == null)
				throw new InvalidOperationException ($"JNI: no Java class for {declaring?.Name}.{name}");
			var flags = BindingFlags.Public | BindingFlags.NonPublic | (target == null ? BindingFlags.Static : BindingFlags.Instance | BindingFlags.Static);
			if (target is JavaPeerless)
				throw new MissingMethodException ($"JNI: {name}{signature} has no Java implementation");
			var m = Pick (AllMethods (type, flags).Where (x => x.Name == name), signature, args);
			if (m == null)
				throw new MissingMethodException ($"JNI: {JavaNameOf (type)}.{name}{signature}");
			try {
				return ((MethodInfo) m).Invoke (m.IsStatic ? null : target, Adapt (m, args));
			} catch (TargetInvocationException e) {
				throw Rethrow (e.InnerException);
			}
		}

		static IEnumerable<MethodInfo> AllMethods (Type t, BindingFlags flags)
		{
			var seen = new HashSet<MethodInfo> ();
			for (var x = t; x != null; x = x.BaseType)
				foreach (var m in x.GetMethods (flags | BindingFlags.DeclaredOnly))
					if (seen.Add (m.GetBaseDefinition ()))
						yield return m;
		}

		static MethodBase Pick (IEnumerable<MethodBase> candidates, string signature, object[] args)
		{
			int n = args?.Length ?? 0;
			// Overloads are matched by argument count, then by a JavaSignature attribute, then by
			// parameter types against the signature, and otherwise the first one of that count
			// wins, whereas JNI resolves a method by its exact name and signature only.
			var list = candidates.Where (c => c.GetParameters ().Length == n).ToList ();
			if (list.Count <= 1)
				return list.FirstOrDefault ();
			var exact = list.FirstOrDefault (c => c.GetCustomAttribute<JavaSignatureAttribute> ()?.Signature == signature);
			if (exact != null)
				return exact;
			var sigParams = ParseSignature (signature).Params;
			return list.FirstOrDefault (c => c.GetParameters ().Select ((p, i) => Fits (p.ParameterType, sigParams [i], args [i])).All (b => b))
				?? list.First ();
		}

		static bool Fits (Type p, string jni, object arg)
		{
			switch (jni [0]) {
			case 'Z': return p == typeof (bool);
			case 'B': return p == typeof (sbyte) || p == typeof (byte);
			case 'C': return p == typeof (char);
			case 'S': return p == typeof (short);
			case 'I': return p == typeof (int);
			case 'J': return p == typeof (long);
			case 'F': return p == typeof (float);
			case 'D': return p == typeof (double);
			}
			if (p.IsPrimitive)
				return false;
			if (jni == "Ljava/lang/String;")
				return p == typeof (string) || p == typeof (object);
			return arg == null || p.IsInstanceOfType (arg) || p.IsInstanceOfType (PeerOf (arg));
		}

		static object[] Adapt (MethodBase m, object[] args)
		{
			var ps = m.GetParameters ();
			var r = new object [ps.Length];
			for (int i = 0; i < ps.Length; i++) {
				var a = args [i];
				var pt = ps [i].ParameterType;
				if (a != null && !pt.IsInstanceOfType (a)) {
					var peer = PeerOf (a);
					if (peer != null && pt.IsInstanceOfType (peer))
						a = peer;
					else if (pt.IsPrimitive || pt.IsEnum)
						a = Convert.ChangeType (a, pt.IsEnum ? Enum.GetUnderlyingType (pt) : pt);
				}
				r [i] = a;
			}
			return r;
		}

		static System.Exception Rethrow (System.Exception e)
		{
			if (e is JavaThrowable jt) {
				var c = ClassOf (jt);
				var managedType = c.Managed ?? Java.Interop.TypeManager.LookupRegistered (c.Name);
				if (managedType != null && typeof (Java.Lang.Throwable).IsAssignableFrom (managedType)) {
					var peer = (Java.Lang.Throwable) CreatePeer (managedType, NewHandle (jt));
					return peer;
				}
				return new Java.Lang.Exception (jt.Message);
			}
			return e;
		}

		// ---- managed overrides, reached through the bindings' connectors ----

		static bool TryManaged (IJavaObject peer, string name, string signature, object[] args, out object result)
		{
			result = null;
			var (declared, connector, host) = FindRegistered (peer.GetType (), name, signature);
			if (declared == null)
				return false;
			// an override written in a binding (DoNotGenerateAcw) or an Invoker calls Java itself
			var impl = Implementation (peer.GetType (), declared);
			if (impl == null || IsBindingType (impl.DeclaringType))
				return false;
			var getter = host.GetMethod (connector, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
			if (getter == null)
				return false;
			var del = (Delegate) getter.Invoke (null, null);
			var dps = del.Method.GetParameters ();
			var sig = ParseSignature (signature);
			var call = new object [dps.Length];
			// The JNIEnv argument is always IntPtr.Zero, where the runtime passes the real
			// environment pointer, so a connector's n_ method that reads it gets zero.
			call [0] = IntPtr.Zero;
			call [1] = NewHandle (JavaObjectOf (peer) ?? peer);
			for (int i = 2; i < dps.Length; i++)
				call [i] = ToJni (args [i - 2], dps [i].ParameterType);
			object r;
			try {
				r = del.DynamicInvoke (call);
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
				throw;
			}
			result = sig.Return [0] == 'L' || sig.Return [0] == '[' ? Deref ((IntPtr) r) : r;
			return true;
		}

		static object ToJni (object a, Type t)
		{
			if (t == typeof (IntPtr)) {
				if (a == null) return IntPtr.Zero;
				if (a is IntPtr p) return p;
				return NewHandle (a is IJavaObject jo && !(a is JavaPeerless) ? (JavaObjectOf (jo) ?? a) : a);
			}
			return a == null ? Activator.CreateInstance (t) : Convert.ChangeType (a, t);
		}

		static bool IsBindingType (Type t)
		{
			var reg = t.GetCustomAttribute<RegisterAttribute> (false);
			return reg != null && reg.DoNotGenerateAcw;
		}

		static MethodInfo Implementation (Type runtime, MethodInfo declared)
		{
			if (declared.DeclaringType.IsInterface) {
				if (!declared.DeclaringType.IsAssignableFrom (runtime))
					return null;
				var map = runtime.GetInterfaceMap (declared.DeclaringType);
				var i = Array.IndexOf (map.InterfaceMethods, declared);
				return i < 0 ? null : map.TargetMethods [i];
			}
			var def = declared.GetBaseDefinition ();
			return AllMethods (runtime, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.FirstOrDefault (m => m.GetBaseDefinition () == def);
		}

		static readonly Dictionary<(Type, string), (MethodInfo, string, Type)> registered = new Dictionary<(Type, string), (MethodInfo, string, Type)> ();

		static (MethodInfo, string, Type) FindRegistered (Type runtime, string name, string signature)
		{
			var key = (runtime, name + signature);
			lock (gate)
				if (registered.TryGetValue (key, out var hit))
					return hit;
			(MethodInfo, string, Type) found = default;
			var types = new List<Type> ();
			for (var t = runtime; t != null; t = t.BaseType)
				types.Add (t);
			types.AddRange (runtime.GetInterfaces ());
			foreach (var t in types) {
				foreach (var m in t.GetMethods (BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
					var reg = m.GetCustomAttribute<RegisterAttribute> (false) ?? PropertyRegister (m);
					if (reg == null || reg.Name != name || reg.Signature != signature || string.IsNullOrEmpty (reg.Connector))
						continue;
					var conn = reg.Connector;
					Type host = t;
					int colon = conn.IndexOf (':');
					if (colon >= 0) {
						host = Type.GetType (conn.Substring (colon + 1).Trim ().Replace ('/', '+')) ?? t; // a nested type is named with '/' there
						conn = conn.Substring (0, colon);
					}
					found = (m, conn, host);
					goto done;
				}
			}
		done:
			lock (gate)
				registered [key] = found;
			return found;
		}

		static RegisterAttribute PropertyRegister (MethodInfo m)
		{
			if (!m.IsSpecialName)
				return null;
			foreach (var p in m.DeclaringType.GetProperties (BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
				if (p.GetMethod == m || p.SetMethod == m)
					return m.GetCustomAttribute<RegisterAttribute> (false);
			}
			return null;
		}

		// ---- peers ----

		public static T GetObject<T> (IntPtr handle) where T : class => (T) GetObject (handle, typeof (T));

		public static object GetObject (IntPtr handle, Type wanted)
		{
			var o = Deref (handle);
			if (o == null)
				return null;
			if (o is IJavaObject self && !(o is JavaPeerless) && wanted.IsInstanceOfType (o))
				return o;
			var peer = PeerOf (o);
			if (peer != null && wanted.IsInstanceOfType (peer))
				return peer;
			if (wanted.IsInstanceOfType (o))
				return o;
			if (o is string s && wanted.IsAssignableFrom (typeof (Java.Lang.String)))
				return new Java.Lang.String (s);
			var type = PeerType (o, wanted);
			var created = CreatePeer (type, NewHandle (o));
			return created;
		}

		static Type PeerType (object javaObject, Type wanted)
		{
			EnsureLoaded ();
			Type found = null;
			for (var t = javaObject.GetType (); t != null && found == null; t = t.BaseType) {
				var jc = t.GetCustomAttribute<JavaClassAttribute> (false);
				if (jc == null)
					continue;
				var c = FindClass (jc.Name);
				var m = c.Managed ?? Java.Interop.TypeManager.LookupRegistered (jc.Name);
				if (m != null && wanted.IsAssignableFrom (m))
					found = m;
			}
			found ??= wanted;
			if (found.IsInterface || found.IsAbstract) {
				var inv = found.Assembly.GetType (found.FullName + "Invoker");
				if (inv == null && found.IsNested)
					inv = found.DeclaringType.GetNestedType (found.Name + "Invoker", BindingFlags.Public | BindingFlags.NonPublic);
				found = inv ?? throw new InvalidOperationException ($"JNI: no invoker for {found.FullName}");
			}
			return found;
		}

		public static object CreatePeer (Type type, IntPtr handle)
		{
			var ctor = type.GetConstructor (BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new [] { typeof (IntPtr), typeof (JniHandleOwnership) }, null)
				?? throw new MissingMethodException ($"JNI: {type.FullName} has no (IntPtr, JniHandleOwnership) constructor");
			return ctor.Invoke (new object [] { handle, JniHandleOwnership.TransferLocalRef });
		}

		// ---- signatures ----

		public sealed class Sig
		{
			public List<string> Params = new List<string> ();
			public string Return = "V";
		}

		static readonly Dictionary<string, Sig> sigs = new Dictionary<string, Sig> ();

		public static Sig ParseSignature (string s)
		{
			lock (gate)
				if (sigs.TryGetValue (s, out var hit))
					return hit;
			var r = new Sig ();
			int i = s.IndexOf ('(') + 1;
			while (i < s.Length && s [i] != ')')
				r.Params.Add (ReadType (s, ref i));
			if (i < s.Length) {
				i++;
				r.Return = ReadType (s, ref i);
			}
			lock (gate)
				sigs [s] = r;
			return r;
		}

		static string ReadType (string s, ref int i)
		{
			int start = i;
			while (s [i] == '[')
				i++;
			if (s [i] == 'L')
				i = s.IndexOf (';', i);
			i++;
			return s.Substring (start, i - start);
		}

		/// <summary>Turns JNI argument values into Java objects by the signature's parameter types.</summary>
		public static object[] FromJni (string signature, Func<int, long> bits, Func<int, double> dbl, Func<int, float> flt)
		{
			var ps = ParseSignature (signature).Params;
			var r = new object [ps.Count];
			for (int i = 0; i < ps.Count; i++) {
				long b = bits (i);
				switch (ps [i] [0]) {
				case 'Z': r [i] = (b & 0xff) != 0; break;
				case 'B': r [i] = (sbyte) b; break;
				case 'C': r [i] = (char) b; break;
				case 'S': r [i] = (short) b; break;
				case 'I': r [i] = (int) b; break;
				case 'J': r [i] = b; break;
				case 'F': r [i] = flt (i); break;
				case 'D': r [i] = dbl (i); break;
				default: r [i] = Deref (new IntPtr (b)); break;
				}
			}
			return r;
		}
	}

	/// <summary>The Java object of a managed class that has no Java implementation of its own.</summary>
	public sealed class JavaPeerless : IJavaObject
	{
		public IntPtr Handle => IntPtr.Zero;
		public void Dispose () { }
	}
}
