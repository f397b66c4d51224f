/*
 * Wraps the Java class com/calvolor/j2xx/ft4222/FT_4222_I2c_Master in a C# class and forwards
 * getStatus, init, read, readEx, reset, write and writeEx to the Java object in Handle. It uses
 * the same JNI pattern throughout: the Java class reference is looked up lazily, each method ID is
 * cached in a static field on first use, and arguments are packed into a stack-allocated JValue
 * array. Dispatch is virtual for this exact type and nonvirtual for managed subclasses. Every byte
 * and int array argument is copied into a Java array before the call and copied back afterwards,
 * so values filled in by Java become visible in the caller's arrays. The static n_ callbacks do
 * the reverse for calls arriving from Java, and the Get…Handler methods named in the Register
 * attributes create their delegates once and return them.
 */
using System;
using Android.Runtime;

namespace Com.Calvolor.J2xx.Ft4222
{
    [Register ("com/calvolor/j2xx/ft4222/FT_4222_I2c_Master", DoNotGenerateAcw=true)]
    public class FT_4222_I2c_Master : Java.Lang.Object, Interfaces.II2cMaster 
    {
        #region class_constructor
        /// <summary>
        /// FindClass fills this field through the ref parameter the first time class_ref is read,
        /// and every later read of class_ref returns the stored reference without another lookup.
        /// </summary>
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref => JNIEnv.FindClass("com/calvolor/j2xx/ft4222/FT_4222_I2c_Master", ref java_class_handle);

        /// <summary>
        /// The wrapper methods compare ThresholdType with GetType() to detect a managed subclass,
        /// and in that case they call the Java method declared on ThresholdClass nonvirtually.
        /// </summary>
        protected override IntPtr ThresholdClass => class_ref;
        protected override System.Type ThresholdType => typeof (FT_4222_I2c_Master);
        /// <summary>
        /// Builds a wrapper around an existing Java object. transfer decides whether the reference
        /// passed in is taken over or left to the caller, and no Java constructor runs.
        /// </summary>
        protected FT_4222_I2c_Master (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        { }
        #endregion

        #region constructors

        #region FT_4222_I2c_Master(FT_4222_Device)
        static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Device_;
        [Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Device;)V", "")]
        public unsafe FT_4222_I2c_Master(FT_4222_Device p0)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
          // If a handle is already set, a Java object is already attached to this instance, so
          // creating another would leave two Java peers. The constructor therefore returns at
          // once.
          if (Handle != IntPtr.Zero)
              return;
         JValue* __args = stackalloc JValue [1];
         
         __args[0] = new JValue (p0);
         // A managed subclass gets a Java peer created from its own type, so Java-side overrides
         // route back to the subclass. Only this exact type takes the cached-ID path below.
         if (GetType () != typeof (FT_4222_I2c_Master)) {
            SetHandle (
                JNIEnv.StartCreateInstance (GetType (), "(Lcom/calvolor/j2xx/ft4222/FT_4222_Device;)V", __args),
                JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance (Handle, "(Lcom/calvolor/j2xx/ft4222/FT_4222_Device;)V", __args);
            return;
         }
         
         // The constructor's method ID is resolved only when the static field is still zero, so
         // only the first instance of this exact type pays for the lookup.
         if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Device_ == IntPtr.Zero)
            id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Device_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Device;)V");
         SetHandle (
             JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Device_, __args),
             JniHandleOwnership.TransferLocalRef);
                  JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Device_, __args);

        }
        #endregion
        #endregion

        #region methods

        #region GetStatus
        static Delegate cb_getStatus_IarrayB;
        #pragma warning disable 0169
        /// <summary>
        /// Creates the delegate for n_GetStatus_IarrayB on the first request and returns the same
        /// delegate afterwards. It is found by the name given in the Register attribute on
        /// GetStatus.
        /// </summary>
        static Delegate GetGetStatus_IarrayBHandler() {
            if (cb_getStatus_IarrayB == null)
                cb_getStatus_IarrayB = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, Int32, IntPtr, Int32>) n_GetStatus_IarrayB);
            return cb_getStatus_IarrayB;
        }

        /// <summary>
        /// Runs when Java calls getStatus on an object whose managed type overrides GetStatus. The
        /// Java byte array is read into a managed copy, passed to the override, and copied back so
        /// the Java caller sees any bytes it set.
        /// </summary>
        static Int32 n_GetStatus_IarrayB (IntPtr jnienv, IntPtr native__this, Int32 p0, IntPtr native_p1)
        {
            FT_4222_I2c_Master __this = GetObject<FT_4222_I2c_Master> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Byte[] p1 = (Byte[]) JNIEnv.GetArray (native_p1, JniHandleOwnership.DoNotTransfer, typeof (Byte));
            var __ret = __this.GetStatus (p0, p1);
            if (p1 != null)
                JNIEnv.CopyArray (p1, native_p1);
            return __ret;
        }
#pragma warning restore 0169

        static IntPtr id_getStatus_IarrayB;
        [Register ("getStatus", "(I[B)I", "GetGetStatus_IarrayBHandler")]
        public virtual unsafe int GetStatus(int p0, byte[] p1)
        {
            // The method ID is fetched by name and JNI signature on the first call and reused
            // afterwards. The signature "(I[B)I" must match the Java method exactly, or the lookup
            // fails.
            if (id_getStatus_IarrayB == IntPtr.Zero)
                id_getStatus_IarrayB = JNIEnv.GetMethodID (class_ref, "getStatus", "(I[B)I");

            // The byte array is handed to Java as a fresh copy. Bytes that Java writes into it
            // reach p1 only through the CopyArray in finally. For example, with a 4-byte p1, Java
            // fills a 4-byte array, and those 4 bytes are then copied over p1.
            IntPtr native_p1 = JNIEnv.NewArray (p1);
            try {
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (p0);
                __args [1] = new JValue (native_p1);
                int __ret;
                // Exact type: virtual call with the cached ID. Subclass: a nonvirtual call to this
                // class's Java method, with its ID looked up on each call, which keeps a base call
                // from an override from recursing into that override.
                if (GetType () == ThresholdType)
                    __ret = JNIEnv.CallIntMethod  (Handle, id_getStatus_IarrayB, __args);
                else
                    __ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getStatus", "(I[B)I"), __args);
                return __ret;

            } finally {
                // This block runs even when the Java call throws, so the local reference is always
                // released when p1 was non-null. The array is copied back first because the
                // reference is invalid after deletion.
                if (p1 != null) {
                    JNIEnv.CopyArray (native_p1, p1);
                    JNIEnv.DeleteLocalRef (native_p1);
                }

            }
        }
        #endregion

        #region Init
        static Delegate cb_init_I;
        #pragma warning disable 0169
        static Delegate GetInit_IHandler() {
            if (cb_init_I == null)
                cb_init_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, Int32, Int32>) n_Init_I);
            return cb_init_I;
        }

        /// <summary>
        /// init takes only an int, so the callback forwards it directly and returns Init's result
        /// to Java without any array handling.
        /// </summary>
        static Int32 n_Init_I (IntPtr jnienv, IntPtr native__this, Int32 p0)
        {
            FT_4222_I2c_Master __this = GetObject<FT_4222_I2c_Master> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.Init (p0);
        }
#pragma warning restore 0169

        static IntPtr id_init_I;
        [Register ("init", "(I)I", "GetInit_IHandler")]
        public virtual unsafe int Init(int p0)
        {
            // With a single primitive argument there is no Java array to create or free, so no
            // try/finally is needed.
            if (id_init_I == IntPtr.Zero)
                id_init_I = JNIEnv.GetMethodID (class_ref, "init", "(I)I");
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0);
            // Virtual dispatch applies when the runtime type is exactly this class, and nonvirtual
            // dispatch applies for a managed subclass, following the same rule as the other
            // methods.
            if (GetType () == ThresholdType)
                return JNIEnv.CallIntMethod  (Handle, id_init_I, __args);

            else
                return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "init", "(I)I"), __args);
        }
        #endregion

        #region Read
        static Delegate cb_read_IarrayBIarrayI;
        #pragma warning disable 0169
        static Delegate GetRead_IarrayBIarrayIHandler() {
            if (cb_read_IarrayBIarrayI == null)
                cb_read_IarrayBIarrayI = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, Int32, IntPtr, Int32, IntPtr, Int32>) n_Read_IarrayBIarrayI);
            return cb_read_IarrayBIarrayI;
        }

        /// <summary>
        /// Both arrays are read from Java into managed copies before Read runs and copied back
        /// after it. Each array is handled on its own, so a null byte array does not stop the int
        /// array from being copied back.
        /// </summary>
        static Int32 n_Read_IarrayBIarrayI (IntPtr jnienv, IntPtr native__this, Int32 p0, IntPtr native_p1, Int32 p2, IntPtr native_p3)
        {
            FT_4222_I2c_Master __this = GetObject<FT_4222_I2c_Master> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Byte[] p1 = (Byte[]) JNIEnv.GetArray (native_p1, JniHandleOwnership.DoNotTransfer, typeof (Byte));
            Int32[] p3 = (Int32[]) JNIEnv.GetArray (native_p3, JniHandleOwnership.DoNotTransfer, typeof (Int32));
            var __ret = __this.Read (p0, p1, p2, p3);
            // Writing back only non-null arrays keeps a null Java argument from being touched.
            if (p1 != null)
                JNIEnv.CopyArray (p1, native_p1);
            if (p3 != null)
                JNIEnv.CopyArray (p3, native_p3);
            return __ret;
        }
#pragma warning restore 0169

        static IntPtr id_read_IarrayBIarrayI;
        [Register ("read", "(I[BI[I)I", "GetRead_IarrayBIarrayIHandler")]
        public virtual unsafe int Read(int p0, byte[] p1, int p2, int[] p3)
        {
            if (id_read_IarrayBIarrayI == IntPtr.Zero)
                id_read_IarrayBIarrayI = JNIEnv.GetMethodID (class_ref, "read", "(I[BI[I)I");

            // Two Java arrays are created, one per array argument, and the int values p0 and p2 go
            // into the JValue slots between them in declaration order.
            IntPtr native_p1 = JNIEnv.NewArray (p1);
            IntPtr native_p3 = JNIEnv.NewArray (p3);
            try {
                JValue* __args = stackalloc JValue [4];
                __args [0] = new JValue (p0);
                __args [1] = new JValue (native_p1);
                __args [2] = new JValue (p2);
                __args [3] = new JValue (native_p3);
                int __ret;
                // The argument order in __args must follow the "(I[BI[I)I" signature: int, byte
                // array, int, int array.
                if (GetType () == ThresholdType)
                    __ret = JNIEnv.CallIntMethod  (Handle, id_read_IarrayBIarrayI, __args);
                else
                    __ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "read", "(I[BI[I)I"), __args);
                return __ret;

            } finally {
                // The byte array and the int array are copied back and released separately, so
                // either one may be null without affecting the other.
                if (p1 != null) {
                    JNIEnv.CopyArray (native_p1, p1);
                    JNIEnv.DeleteLocalRef (native_p1);
                }

                // The int array is copied back last. After this, p3 holds whatever the Java read
                // stored in the Java copy.
                if (p3 != null) {
                    JNIEnv.CopyArray (native_p3, p3);
                    JNIEnv.DeleteLocalRef (native_p3);
                }

            }
        }
        #endregion

        #region ReadEx
        static Delegate cb_readEx_IIarrayBIarrayI;
        #pragma warning disable 0169
        static Delegate GetReadEx_IIarrayBIarrayIHandler() {
            if (cb_readEx_IIarrayBIarrayI == null)
                cb_readEx_IIarrayBIarrayI = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, Int32, Int32, IntPtr, Int32, IntPtr, Int32>) n_ReadEx_IIarrayBIarrayI);
            return cb_readEx_IIarrayBIarrayI;
        }

        /// <summary>
        /// Same round trip as n_Read_IarrayBIarrayI, with an extra leading int. The byte array is
        /// the third Java argument and the int array the fifth.
        /// </summary>
        static Int32 n_ReadEx_IIarrayBIarrayI (IntPtr jnienv, IntPtr native__this, Int32 p0, Int32 p1, IntPtr native_p2, Int32 p3, IntPtr native_p4)
        {
            FT_4222_I2c_Master __this = GetObject<FT_4222_I2c_Master> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Byte[] p2 = (Byte[]) JNIEnv.GetArray (native_p2, JniHandleOwnership.DoNotTransfer, typeof (Byte));
            Int32[] p4 = (Int32[]) JNIEnv.GetArray (native_p4, JniHandleOwnership.DoNotTransfer, typeof (Int32));
            var __ret = __this.ReadEx (p0, p1, p2, p3, p4);
            if (p2 != null)
                JNIEnv.CopyArray (p2, native_p2);
            if (p4 != null)
                JNIEnv.CopyArray (p4, native_p4);
            return __ret;
        }
#pragma warning restore 0169

        static IntPtr id_readEx_IIarrayBIarrayI;
        [Register ("readEx", "(II[BI[I)I", "GetReadEx_IIarrayBIarrayIHandler")]
        public virtual unsafe int ReadEx(int p0, int p1, byte[] p2, int p3, int[] p4)
        {
            if (id_readEx_IIarrayBIarrayI == IntPtr.Zero)
                id_readEx_IIarrayBIarrayI = JNIEnv.GetMethodID (class_ref, "readEx", "(II[BI[I)I");

            // As in Read, each array gets its own Java copy. The five JValue slots follow the
            // "(II[BI[I)I" signature: int, int, byte array, int, int array.
            IntPtr native_p2 = JNIEnv.NewArray (p2);
            IntPtr native_p4 = JNIEnv.NewArray (p4);
            try {
                JValue* __args = stackalloc JValue [5];
                __args [0] = new JValue (p0);
                __args [1] = new JValue (p1);
                __args [2] = new JValue (native_p2);
                __args [3] = new JValue (p3);
                __args [4] = new JValue (native_p4);
                int __ret;
                if (GetType () == ThresholdType)
                    __ret = JNIEnv.CallIntMethod  (Handle, id_readEx_IIarrayBIarrayI, __args);
                else
                    __ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "readEx", "(II[BI[I)I"), __args);
                return __ret;

            } finally {
                // The finally block copies back and releases the byte array, then the int array,
                // each only if the caller passed a non-null array.
                if (p2 != null) {
                    JNIEnv.CopyArray (native_p2, p2);
                    JNIEnv.DeleteLocalRef (native_p2);
                }

                if (p4 != null) {
                    JNIEnv.CopyArray (native_p4, p4);
                    JNIEnv.DeleteLocalRef (native_p4);
                }

            }
        }
        #endregion

        #region Reset
        static Delegate cb_reset;
        #pragma warning disable 0169
        /// <summary>
        /// Caches the delegate for n_Reset, which the Register attribute on Reset names through
        /// this method.
        /// </summary>
        static Delegate GetResetHandler() {
            if (cb_reset == null)
                cb_reset = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, Int32>) n_Reset);
            return cb_reset;
        }

        /// <summary>
        /// Reset takes no arguments, so the callback resolves the wrapper and returns the managed
        /// Reset result to Java.
        /// </summary>
        static Int32 n_Reset (IntPtr jnienv, IntPtr native__this)
        {
            FT_4222_I2c_Master __this = GetObject<FT_4222_I2c_Master> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.Reset ();
        }
#pragma warning restore 0169

        static IntPtr id_reset;
        [Register ("reset", "()I", "GetResetHandler")]
        public virtual int Reset()
        {
            // Reset has no arguments, so neither a JValue array nor an unsafe context is needed,
            // and the JNI calls take only the handle and method ID.
            if (id_reset == IntPtr.Zero)
                id_reset = JNIEnv.GetMethodID (class_ref, "reset", "()I");
            // For a managed subclass, the "reset" ID is looked up on ThresholdClass every call and
            // invoked nonvirtually, so a base call from an override reaches this class's Java
            // method.
            if (GetType () == ThresholdType)
                return JNIEnv.CallIntMethod  (Handle, id_reset);
            else
                return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "reset", "()I"));
        }
        #endregion

        #region Write
        static Delegate cb_write_IarrayBIarrayI;
        #pragma warning disable 0169
        static Delegate GetWrite_IarrayBIarrayIHandler() {
            if (cb_write_IarrayBIarrayI == null)
                cb_write_IarrayBIarrayI = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, Int32, IntPtr, Int32, IntPtr, Int32>) n_Write_IarrayBIarrayI);
            return cb_write_IarrayBIarrayI;
        }

        /// <summary>
        /// Even though this is a write, both arrays are copied back to Java after the managed Write
        /// returns. Any changes the override makes, for example to the int array, therefore reach
        /// the Java caller.
        /// </summary>
        static Int32 n_Write_IarrayBIarrayI (IntPtr jnienv, IntPtr native__this, Int32 p0, IntPtr native_p1, Int32 p2, IntPtr native_p3)
        {
            FT_4222_I2c_Master __this = GetObject<FT_4222_I2c_Master> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Byte[] p1 = (Byte[]) JNIEnv.GetArray (native_p1, JniHandleOwnership.DoNotTransfer, typeof (Byte));
            Int32[] p3 = (Int32[]) JNIEnv.GetArray (native_p3, JniHandleOwnership.DoNotTransfer, typeof (Int32));
            var __ret = __this.Write (p0, p1, p2, p3);
            if (p1 != null)
                JNIEnv.CopyArray (p1, native_p1);
            if (p3 != null)
                JNIEnv.CopyArray (p3, native_p3);
            return __ret;
        }
#pragma warning restore 0169

        static IntPtr id_write_IarrayBIarrayI;
        [Register ("write", "(I[BI[I)I", "GetWrite_IarrayBIarrayIHandler")]
        public virtual unsafe int Write(int p0, byte[] p1, int p2, int[] p3)
        {
            if (id_write_IarrayBIarrayI == IntPtr.Zero)
                id_write_IarrayBIarrayI = JNIEnv.GetMethodID (class_ref, "write", "(I[BI[I)I");

            // Both arrays are copied into Java arrays before the call and copied back afterwards,
            // so whatever Java stores in either array, for example in the int array, is visible in
            // p1 or p3 on return.
            IntPtr native_p1 = JNIEnv.NewArray (p1);
            IntPtr native_p3 = JNIEnv.NewArray (p3);
            try {
                JValue* __args = stackalloc JValue [4];
                __args [0] = new JValue (p0);
                __args [1] = new JValue (native_p1);
                __args [2] = new JValue (p2);
                __args [3] = new JValue (native_p3);
                int __ret;
                if (GetType () == ThresholdType)
                    __ret = JNIEnv.CallIntMethod  (Handle, id_write_IarrayBIarrayI, __args);
                else
                    __ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "write", "(I[BI[I)I"), __args);
                return __ret;

            } finally {
                // Copy back, then delete, for each non-null array. Deleting first would leave
                // CopyArray with an invalid reference.
                if (p1 != null) {
                    JNIEnv.CopyArray (native_p1, p1);
                    JNIEnv.DeleteLocalRef (native_p1);
                }

                if (p3 != null) {
                    JNIEnv.CopyArray (native_p3, p3);
                    JNIEnv.DeleteLocalRef (native_p3);
                }

            }
        }
        #endregion

        #region WriteEx
        static Delegate cb_writeEx_IIarrayBIarrayI;
        #pragma warning disable 0169
        static Delegate GetWriteEx_IIarrayBIarrayIHandler() {
            if (cb_writeEx_IIarrayBIarrayI == null)
                cb_writeEx_IIarrayBIarrayI = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, Int32, Int32, IntPtr, Int32, IntPtr, Int32>) n_WriteEx_IIarrayBIarrayI);
            return cb_writeEx_IIarrayBIarrayI;
        }

        /// <summary>
        /// Follows the ReadEx callback pattern: two leading ints, then the byte array and int array
        /// are copied in, passed to WriteEx, and copied back when non-null.
        /// </summary>
        static Int32 n_WriteEx_IIarrayBIarrayI (IntPtr jnienv, IntPtr native__this, Int32 p0, Int32 p1, IntPtr native_p2, Int32 p3, IntPtr native_p4)
        {
            FT_4222_I2c_Master __this = GetObject<FT_4222_I2c_Master> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Byte[] p2 = (Byte[]) JNIEnv.GetArray (native_p2, JniHandleOwnership.DoNotTransfer, typeof (Byte));
            Int32[] p4 = (Int32[]) JNIEnv.GetArray (native_p4, JniHandleOwnership.DoNotTransfer, typeof (Int32));
            var __ret = __this.WriteEx (p0, p1, p2, p3, p4);
            if (p2 != null)
                JNIEnv.CopyArray (p2, native_p2);
            if (p4 != null)
                JNIEnv.CopyArray (p4, native_p4);
            return __ret;
        }
#pragma warning restore 0169

        static IntPtr id_writeEx_IIarrayBIarrayI;
        [Register ("writeEx", "(II[BI[I)I", "GetWriteEx_IIarrayBIarrayIHandler")]
        public virtual unsafe int WriteEx(int p0, int p1, byte[] p2, int p3, int[] p4)
        {
            if (id_writeEx_IIarrayBIarrayI == IntPtr.Zero)
                id_writeEx_IIarrayBIarrayI = JNIEnv.GetMethodID (class_ref, "writeEx", "(II[BI[I)I");

            // The byte array and the int array each get a Java copy, and the values are copied
            // back into p2 and p4 after the call.
            IntPtr native_p2 = JNIEnv.NewArray (p2);
            IntPtr native_p4 = JNIEnv.NewArray (p4);
            try {
                JValue* __args = stackalloc JValue [5];
                __args [0] = new JValue (p0);
                __args [1] = new JValue (p1);
                __args [2] = new JValue (native_p2);
                __args [3] = new JValue (p3);
                __args [4] = new JValue (native_p4);
                int __ret;
                if (GetType () == ThresholdType)
                    __ret = JNIEnv.CallIntMethod  (Handle, id_writeEx_IIarrayBIarrayI, __args);
                else
                    __ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "writeEx", "(II[BI[I)I"), __args);
                return __ret;

            } finally {
                if (p2 != null) {
                    JNIEnv.CopyArray (native_p2, p2);
                    JNIEnv.DeleteLocalRef (native_p2);
                }

                // Like p2, the int array is copied back and released only when p4 was non-null,
                // and this happens on both normal return and exception.
                if (p4 != null) {
                    JNIEnv.CopyArray (native_p4, p4);
                    JNIEnv.DeleteLocalRef (native_p4);
                }

            }
        }
        #endregion

        #endregion
    }
}
