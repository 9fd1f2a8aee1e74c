/*
 * Exposes a native Java text view to C# as a managed subclass of TextView. Each public method
 * converts its argument to a JNI value and calls the Java method with the same signature, so the
 * shortening and expanding of the text happens on the Java side. The constructors create the Java
 * peer object only when no handle exists yet. For each bound method, a lazily created static
 * delegate routes a call coming from Java back into the matching C# virtual method. Every
 * constructor and call resolves its JNI class and method IDs through the single static _members
 * table.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Interop;
using Java.Lang;
using Math = System.Math;

namespace Lanvovik.ShowMoreTextViewLib
{
    
    [Register("com/lanvovik/showmoretextview/ShowMoreTextView", DoNotGenerateAcw = true)]
    public class ShowMoreTextView : TextView
    {
        /// <summary>
        /// Peer-member table keyed by the Java class name. Constructors and every wrapper method
        /// look up and cache JNI method IDs through it, and the threshold properties below read
        /// their class and type from it.
        /// </summary>
        internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers("com/lanvovik/showmoretextview/ShowMoreTextView", typeof(ShowMoreTextView));

        [Register(".ctor", "(Landroid/content/Context;)V", "")]
        public ShowMoreTextView(Context context) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Skips creation when a peer handle is already present, so only one Java object ever
            // backs this instance.
            if (Handle != IntPtr.Zero)
                return;

            unsafe
            {
                // One JNI argument: the context's handle, or a null reference when context is
                // null.
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object)context).Handle);
                var __id = _members.InstanceMethods.StartCreateInstance("(Landroid/content/Context;)V", GetType(), __args);
                // The handle must be set before FinishCreateInstance, which runs the Java
                // constructor on that object; the local reference is handed over to this wrapper.
                SetHandle(__id.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance("(Landroid/content/Context;)V", this, __args);
                // Only the raw handle was passed, so context is kept reachable until the native
                // constructor has returned.
                GC.KeepAlive(context);
            }
        }

        [Register(".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
        public ShowMoreTextView(Context context, IAttributeSet attrs) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Same guard as the single-argument constructor.
            if (Handle != IntPtr.Zero)
                return;

            unsafe
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object)context).Handle);
                // A null attrs becomes a null JNI reference, in the same way as a null context.
                __args[1] = new JniArgumentValue((attrs == null) ? IntPtr.Zero : ((global::Java.Lang.Object)attrs).Handle);
                var __id = _members.InstanceMethods.StartCreateInstance("(Landroid/content/Context;Landroid/util/AttributeSet;)V", GetType(), __args);
                SetHandle(__id.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance("(Landroid/content/Context;Landroid/util/AttributeSet;)V", this, __args);
                GC.KeepAlive(context);
                // Both arguments stay reachable until the Java constructor has finished with their
                // handles.
                GC.KeepAlive(attrs);
            }
        }

        /// <summary>
        /// Used by the runtime to wrap an already existing Java object. The transfer value says
        /// whether this wrapper takes over the reference.
        /// </summary>
        protected ShowMoreTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Cached callback delegates, one per bound method. Each is created on first request by its
        /// matching Get...Handler method and reused after that.
        /// </summary>
        private static Delegate cb_addShowLessText_Ljava_lang_String_;
        private static Delegate cb_addShowMoreText_Ljava_lang_String_;
        private static Delegate cb_setShowLessTextColor_I;
        private static Delegate cb_setShowMoreColor_I;
        private static Delegate cb_setShowingChar_I;
        private static Delegate cb_setShowingLine_I;
        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }
        /// <summary>
        /// Both threshold properties point at this class's peer type. The base Java.Lang.Object
        /// machinery uses them to decide how to dispatch calls.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }
        /// <summary>
        /// Same JNI class reference as ThresholdClass, exposed for code within this assembly.
        /// </summary>
        internal static IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// Returns the delegate named in AddShowLessText's Register attribute. It is built on the
        /// first call and the cached instance is returned afterwards.
        /// </summary>
        static Delegate GetAddShowLessText_Ljava_lang_String_Handler()
        {
            if (cb_addShowLessText_Ljava_lang_String_ == null)
                cb_addShowLessText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_AddShowLessText_Ljava_lang_String_);
            return cb_addShowLessText_Ljava_lang_String_;
        }
        static void n_AddShowLessText_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_text)
        {
            // Wraps the native this pointer without taking ownership, because the Java caller
            // still owns that reference.
            var __this = Java.Lang.Object.GetObject<ShowMoreTextView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var text = JNIEnv.GetString(native_text, JniHandleOwnership.DoNotTransfer);
            // Calls the virtual C# method, so a managed override runs for calls that start in
            // Java.
            __this.AddShowLessText(text);
        }
        [Register("addShowLessText", "(Ljava/lang/String;)V", "GetAddShowLessText_Ljava_lang_String_Handler")]
        public virtual void AddShowLessText(string text)
        {
            // Creates a local reference to a Java string. The finally block frees it even if the
            // Java call throws, so repeated calls do not fill the local-reference table.
            IntPtr native_text = JNIEnv.NewString(text);
            const string __id = "addShowLessText.(Ljava/lang/String;)V";
            try
            {
                unsafe
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue(native_text);
                    // Virtual dispatch on the Java side, so an override in a Java subclass is the
                    // one that runs.
                    _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
                }
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_text);
            }
        }

        static Delegate GetAddShowMoreText_Ljava_lang_String_Handler()
        {
            // Built once on first request, like the show-less handler.
            if (cb_addShowMoreText_Ljava_lang_String_ == null)
                cb_addShowMoreText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_AddShowMoreText_Ljava_lang_String_);
            return cb_addShowMoreText_Ljava_lang_String_;
        }

        static void n_AddShowMoreText_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_text)
        {
            // Same unwrapping as the show-less callback: this is borrowed, and the text is
            // converted to a managed string.
            var __this = Java.Lang.Object.GetObject<ShowMoreTextView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var text = JNIEnv.GetString(native_text, JniHandleOwnership.DoNotTransfer);
            __this.AddShowMoreText(text);
        }

        [Register("addShowMoreText", "(Ljava/lang/String;)V", "GetAddShowMoreText_Ljava_lang_String_Handler")]
        public virtual void AddShowMoreText(string text)
        {
            // The local string reference lives only for this call and is released in the finally
            // block.
            IntPtr native_text = JNIEnv.NewString(text);
            const string __id = "addShowMoreText.(Ljava/lang/String;)V";
            try
            {
                unsafe
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue(native_text);
                    _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
                }
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_text);
            }
        }

        static Delegate GetSetShowLessTextColor_IHandler()
        {
            if (cb_setShowLessTextColor_I == null)
                cb_setShowLessTextColor_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int>)n_SetShowLessTextColor_I);
            return cb_setShowLessTextColor_I;
        }

        static void n_SetShowLessTextColor_I(IntPtr jnienv, IntPtr native__this, int color)
        {
            // Unwraps the Java object and forwards the colour unchanged to the managed virtual
            // method.
            Java.Lang.Object.GetObject<ShowMoreTextView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).SetShowLessTextColor(color);
        }

        [Register("setShowLessTextColor", "(I)V", "GetSetShowLessTextColor_IHandler")]
        public virtual void SetShowLessTextColor(int color)
        {
            const string __id = "setShowLessTextColor.(I)V";
            unsafe
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // The int is passed by value, so unlike the string methods there is no local
                // reference to release.
                __args[0] = new JniArgumentValue(color);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
        }

        static Delegate GetSetShowMoreColor_IHandler()
        {
            if (cb_setShowMoreColor_I == null)
                cb_setShowMoreColor_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int>)n_SetShowMoreColor_I);
            return cb_setShowMoreColor_I;
        }

        static void n_SetShowMoreColor_I(IntPtr jnienv, IntPtr native__this, int color)
        {
            // Same forwarding path as the show-less colour callback.
            Java.Lang.Object.GetObject<ShowMoreTextView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).SetShowMoreColor(color);
        }

        [Register("setShowMoreColor", "(I)V", "GetSetShowMoreColor_IHandler")]
        public virtual void SetShowMoreColor(int color)
        {
            const string __id = "setShowMoreColor.(I)V";
            unsafe
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // Sets the show-more link colour in the same packed ARGB int format.
                __args[0] = new JniArgumentValue(color);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
        }

        static Delegate GetSetShowingChar_IHandler()
        {
            if (cb_setShowingChar_I == null)
                cb_setShowingChar_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int>)n_SetShowingChar_I);
            return cb_setShowingChar_I;
        }

        static void n_SetShowingChar_I(IntPtr jnienv, IntPtr native__this, int character)
        {
            // Forwards the character count unchanged to the managed virtual method.
            Java.Lang.Object.GetObject<ShowMoreTextView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).SetShowingChar(character);
        }

        [Register("setShowingChar", "(I)V", "GetSetShowingChar_IHandler")]
        public virtual void SetShowingChar(int character)
        {
            const string __id = "setShowingChar.(I)V";
            unsafe
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // No range check happens here; zero, negative or oversized counts reach the Java
                // method exactly as given.
                __args[0] = new JniArgumentValue(character);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
        }

        static Delegate GetSetShowingLine_IHandler()
        {
            if (cb_setShowingLine_I == null)
                cb_setShowingLine_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int>)n_SetShowingLine_I);
            return cb_setShowingLine_I;
        }
        
        static void n_SetShowingLine_I(IntPtr jnienv, IntPtr native__this, int lineNumber)
        {
            // Forwards the line number unchanged to the managed virtual method.
            Java.Lang.Object.GetObject<ShowMoreTextView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).SetShowingLine(lineNumber);
        }

        [Register("setShowingLine", "(I)V", "GetSetShowingLine_IHandler")]
        public virtual void SetShowingLine(int lineNumber)
        {
            const string __id = "setShowingLine.(I)V";
            unsafe
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // Passed through unchanged; how it interacts with a character limit set earlier is
                // decided on the Java side.
                __args[0] = new JniArgumentValue(lineNumber);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
        }
    }
}
