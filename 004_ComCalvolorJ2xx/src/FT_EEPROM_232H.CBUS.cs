/*
 * Wraps the nested Java class com/calvolor/j2xx/FT_EEPROM_232H$CBUS as a sealed managed type that
 * holds no members beyond JNI binding. It can adopt an existing Java reference through the
 * internal constructor, or create a fresh Java object through the public parameterless one. The
 * public constructor resolves the class through class_ref, fetches and caches the "<init>" method
 * ID once, and then allocates and constructs the Java object in two JNI steps. Every instance
 * after the first reuses both cached handles.
 */
using System;
using Android.Runtime;
using Com.Calvolor.J2xx;
using Java.Lang;

namespace Com.Calvolor.J2xx {
    /// <summary>
    /// The EEPROM for an FT232H device
    /// </summary>
    partial class FT_EEPROM_232H {
        /// <summary>
        ///  C bus definitions
        /// </summary>
        [Register ("com/calvolor/j2xx/FT_EEPROM_232H$CBUS", DoNotGenerateAcw = true)]
        public sealed class CBUS : Java.Lang.Object {
            /// <summary>
            /// Filled in by the first read of class_ref. `new` hides the inherited member of the
            /// same name, so this type caches its own class reference instead of sharing one.
            /// </summary>
            internal static new IntPtr java_class_handle;
            /// <summary>
            /// Resolves the nested Java class "com/calvolor/j2xx/FT_EEPROM_232H$CBUS" once and then
            /// reuses the cached reference.
            /// </summary>
            internal static new IntPtr class_ref {
                get {
                    return JNIEnv.FindClass ("com/calvolor/j2xx/FT_EEPROM_232H$CBUS", ref java_class_handle);
                }
            }

            protected override IntPtr ThresholdClass {
                get { return class_ref; }
            }

            protected override global::System.Type ThresholdType {
                get { return typeof (FT_EEPROM_232H.CBUS); }
            }

            /// <summary>
            /// Binds to a Java object that already exists. transfer decides whether the wrapper
            /// takes over the passed reference or leaves it with the caller.
            /// </summary>
            internal CBUS (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {
            }

            static IntPtr id_ctor;

            /// <summary>
            /// Create a new instance of CBUS.
            /// </summary>
            [Register (".ctor", "()V", "")]
            public CBUS () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
                // A non-zero handle means a Java object is already bound, so the constructor stops
                // here instead of creating a second one.
                if (Handle != IntPtr.Zero)
                    return;

                try {
                    if (GetType () != typeof (CBUS)) {
                        SetHandle (
                                JNIEnv.StartCreateInstance (GetType (), "()V"),
                                JniHandleOwnership.TransferLocalRef);
                        JNIEnv.FinishCreateInstance (Handle, "()V");
                        return;
                    }
                    // Zero means the constructor ID has not been looked up yet. It is fetched once
                    // and kept for all later instances.
                    if (id_ctor == IntPtr.Zero)
                        id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
                    SetHandle (
                            JNIEnv.StartCreateInstance (class_ref, id_ctor),
                            JniHandleOwnership.TransferLocalRef);
                    JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
                } finally {
                }
            }

        }
    }
}
