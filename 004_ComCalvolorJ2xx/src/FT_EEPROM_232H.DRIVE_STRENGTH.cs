/*
 * Wraps the nested Java class com/calvolor/j2xx/FT_EEPROM_232H$DRIVE_STRENGTH as a sealed managed
 * type with no members of its own beyond JNI plumbing. The internal constructor adopts an existing
 * Java reference. The public constructor makes a new Java object by first resolving the class via
 * class_ref, then caching the "<init>" ID. It then allocates the object, stores its handle, and
 * runs the Java constructor. Both the class reference and the method ID are static, so the lookups
 * happen once per process and are reused by each later instance.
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
        ///  Driver Current values
        /// </summary>
        [Register ("com/calvolor/j2xx/FT_EEPROM_232H$DRIVE_STRENGTH", DoNotGenerateAcw = true)]
        public sealed class DRIVE_STRENGTH : Java.Lang.Object {
            /// <summary>
            /// Cache slot for the resolved class. Because of `new`, this type keeps its own slot
            /// rather than reading one inherited from Java.Lang.Object.
            /// </summary>
            internal static new IntPtr java_class_handle;
            /// <summary>
            /// Resolves "com/calvolor/j2xx/FT_EEPROM_232H$DRIVE_STRENGTH" once and then reuses it.
            /// </summary>
            internal static new IntPtr class_ref {
                get {
                    return JNIEnv.FindClass ("com/calvolor/j2xx/FT_EEPROM_232H$DRIVE_STRENGTH", ref java_class_handle);
                }
            }

            protected override IntPtr ThresholdClass {
                get { return class_ref; }
            }

            protected override global::System.Type ThresholdType {
                get { return typeof (FT_EEPROM_232H.DRIVE_STRENGTH); }
            }

            /// <summary>
            /// Used when a Java object already exists and only a managed wrapper is needed. The
            /// ownership flag controls what happens to the incoming reference.
            /// </summary>
            internal DRIVE_STRENGTH (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {
            }

            static IntPtr id_ctor;

            /// <summary>
            /// Create a new instance of DRIVE_STRENGTH.
            /// </summary>
            [Register (".ctor", "()V", "")]
            public DRIVE_STRENGTH () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
                // Stops early if a Java object is already attached, so constructing never replaces
                // a bound handle.
                if (Handle != IntPtr.Zero)
                    return;

                try {
                    if (GetType () != typeof (DRIVE_STRENGTH)) {
                        SetHandle (
                                JNIEnv.StartCreateInstance (GetType (), "()V"),
                                JniHandleOwnership.TransferLocalRef);
                        JNIEnv.FinishCreateInstance (Handle, "()V");
                        return;
                    }
                    // Lazy one-time lookup of the no-argument constructor. The result is shared
                    // across instances through the static field.
                    if (id_ctor == IntPtr.Zero)
                        id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
                    // The local reference from allocation is handed to the wrapper, and the handle
                    // is in place before FinishCreateInstance runs the Java constructor.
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
