/*
 * Wraps the Java class com/calvolor/j2xx/ft4222/FT_4222_Gpio so C# code can call its init, read
 * and write methods through JNI on the Java object held in Handle. On its first use, each call
 * looks up its Java method ID and stores it in a static field. It then packs its arguments into a
 * stack-allocated JValue array and chooses virtual or nonvirtual dispatch depending on whether the
 * instance is a managed subclass. The n_ callbacks carry calls the other way, from Java into the
 * managed virtual methods, and the Get…Handler methods named in each Register attribute hand out
 * their cached delegates. Arrays cross the boundary as copies that are written back after the
 * call, so values stored by the callee reach the caller.
 */
using System;
using Android.Runtime;

namespace Com.Calvolor.J2xx.Ft4222
{
    [Register ("com/calvolor/j2xx/ft4222/FT_4222_Gpio", DoNotGenerateAcw=true)]
    public class FT_4222_Gpio : Java.Lang.Object, Interfaces.IGpio 
    {
        #region class_constructor
        /// <summary>
        /// Holds the Java class reference. On the first read of class_ref, FindClass fills it
        /// through the ref parameter, and later reads reuse the stored value.
        /// </summary>
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref => JNIEnv.FindClass("com/calvolor/j2xx/ft4222/FT_4222_Gpio", ref java_class_handle);

        /// <summary>
        /// The methods below compare GetType() with ThresholdType to decide between virtual and
        /// nonvirtual dispatch, and ThresholdClass gives the class used for the nonvirtual path.
        /// </summary>
        protected override IntPtr ThresholdClass => class_ref;
        protected override System.Type ThresholdType => typeof (FT_4222_Gpio);
        /// <summary>
        /// Wraps a Java object that already exists, taking its reference as transfer directs, and
        /// runs no Java constructor.
        /// </summary>
        protected FT_4222_Gpio (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        { }
        #endregion

        #region constructors

        #region FT_4222_Gpio(FT_4222_Device)
        static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Device_;
        [Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Device;)V", "")]
        public unsafe FT_4222_Gpio(FT_4222_Device p0)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
          // A nonzero Handle means the Java peer already exists, for example when Java created the
          // object and the runtime is now building this wrapper, so a second Java object must not
          // be made.
          if (Handle != IntPtr.Zero)
              return;
         JValue* __args = stackalloc JValue [1];
         
         __args[0] = new JValue (p0);
         // For a managed subclass, the Java peer is created from the subclass's own type, so it
         // belongs to that type's Java class rather than to this one.
         if (GetType () != typeof (FT_4222_Gpio)) {
            SetHandle (
                JNIEnv.StartCreateInstance (GetType (), "(Lcom/calvolor/j2xx/ft4222/FT_4222_Device;)V", __args),
                JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance (Handle, "(Lcom/calvolor/j2xx/ft4222/FT_4222_Device;)V", __args);
            return;
         }
         
         // The constructor ID is looked up once and kept for every later instance of exactly this
         // type.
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

        #region Init
        static Delegate cb_init_arrayI;
        #pragma warning disable 0169
        static Delegate GetInit_arrayIHandler() {
            if (cb_init_arrayI == null)
                cb_init_arrayI = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, Int32>) n_Init_arrayI);
            return cb_init_arrayI;
        }

        /// <summary>
        /// Runs when a Java-side call to init reaches a managed override. The Java int array is
        /// read into a managed copy and passed to Init, then copied back, so values the override
        /// wrote become visible to the Java caller.
        /// </summary>
        static Int32 n_Init_arrayI (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            FT_4222_Gpio __this = GetObject<FT_4222_Gpio> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Int32[] p0 = (Int32[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (Int32));
            var __ret = __this.Init (p0);
            if (p0 != null)
                JNIEnv.CopyArray (p0, native_p0);
            return __ret;
        }
#pragma warning restore 0169

        static IntPtr id_init_arrayI;
        [Register ("init", "([I)I", "GetInit_arrayIHandler")]
        public virtual unsafe int Init(int[] p0)
        {
            if (id_init_arrayI == IntPtr.Zero)
                id_init_arrayI = JNIEnv.GetMethodID (class_ref, "init", "([I)I");

            // The managed array is copied into a new Java int array, and changes made on the Java
            // side appear in p0 only through the copy back in finally. For example, a 2-element p0
            // goes out as a 2-element Java array, and both elements are written back into p0 after
            // the call.
            IntPtr native_p0 = JNIEnv.NewArray (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);
                int __ret;
                // An instance of exactly this type calls the Java method virtually with the cached
                // ID. A managed subclass instead calls this class's Java implementation
                // nonvirtually, so a base call from an override does not loop back into that
                // override. The nonvirtual ID is looked up again on each such call.
                if (GetType () == ThresholdType)
                    __ret = JNIEnv.CallIntMethod  (Handle, id_init_arrayI, __args);
                else
                    __ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "init", "([I)I"), __args);
                return __ret;

            } finally {
                // The copy back must come before DeleteLocalRef, because the local reference
                // cannot be used once it is deleted. A null p0 skips both steps.
                if (p0 != null) {
                    JNIEnv.CopyArray (native_p0, p0);
                    JNIEnv.DeleteLocalRef (native_p0);
                }

            }
        }
        #endregion

        #region Read
        static Delegate cb_read_IarrayZ;
        #pragma warning disable 0169
        static Delegate GetRead_IarrayZHandler() {
            if (cb_read_IarrayZ == null)
                cb_read_IarrayZ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, Int32, IntPtr, Int32>) n_Read_IarrayZ);
            return cb_read_IarrayZ;
        }

        /// <summary>
        /// Follows the same round trip as n_Init_arrayI: the boolean array is copied in, handed to
        /// Read with the int, and copied back to the Java array afterwards.
        /// </summary>
        static Int32 n_Read_IarrayZ (IntPtr jnienv, IntPtr native__this, Int32 p0, IntPtr native_p1)
        {
            FT_4222_Gpio __this = GetObject<FT_4222_Gpio> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Boolean[] p1 = (Boolean[]) JNIEnv.GetArray (native_p1, JniHandleOwnership.DoNotTransfer, typeof (Boolean));
            var __ret = __this.Read (p0, p1);
            if (p1 != null)
                JNIEnv.CopyArray (p1, native_p1);
            return __ret;
        }
#pragma warning restore 0169

        static IntPtr id_read_IarrayZ;
        [Register ("read", "(I[Z)I", "GetRead_IarrayZHandler")]
        public virtual unsafe int Read(int p0, bool[] p1)
        {
            if (id_read_IarrayZ == IntPtr.Zero)
                id_read_IarrayZ = JNIEnv.GetMethodID (class_ref, "read", "(I[Z)I");

            // p1 travels as a Java boolean array copy, and whatever Java stores in it reaches p1
            // only through the CopyArray in finally.
            IntPtr native_p1 = JNIEnv.NewArray (p1);
            try {
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (p0);
                __args [1] = new JValue (native_p1);
                int __ret;
                if (GetType () == ThresholdType)
                    __ret = JNIEnv.CallIntMethod  (Handle, id_read_IarrayZ, __args);
                else
                    __ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "read", "(I[Z)I"), __args);
                return __ret;

            } finally {
                if (p1 != null) {
                    JNIEnv.CopyArray (native_p1, p1);
                    JNIEnv.DeleteLocalRef (native_p1);
                }

            }
        }
        #endregion

        #region Write
        static Delegate cb_write_IZ;
        #pragma warning disable 0169
        static Delegate GetWrite_IZHandler() {
            if (cb_write_IZ == null)
                cb_write_IZ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, Int32, Boolean, Int32>) n_Write_IZ);
            return cb_write_IZ;
        }

        /// <summary>
        /// With no arrays involved, the int and bool pass straight to Write and its result goes
        /// back to Java unchanged.
        /// </summary>
        static Int32 n_Write_IZ (IntPtr jnienv, IntPtr native__this, Int32 p0, Boolean p1)
        {
            FT_4222_Gpio __this = GetObject<FT_4222_Gpio> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.Write (p0, p1);
        }
#pragma warning restore 0169

        static IntPtr id_write_IZ;
        [Register ("write", "(IZ)I", "GetWrite_IZHandler")]
        public virtual unsafe int Write(int p0, bool p1)
        {
            // Both arguments are primitives, so no Java array is created here and nothing needs to
            // be copied back or freed afterwards.
            if (id_write_IZ == IntPtr.Zero)
                id_write_IZ = JNIEnv.GetMethodID (class_ref, "write", "(IZ)I");
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (p0);
            __args [1] = new JValue (p1);
            if (GetType () == ThresholdType)
                return JNIEnv.CallIntMethod  (Handle, id_write_IZ, __args);

            else
                return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "write", "(IZ)I"), __args);
        }
        #endregion

        #endregion
    }
}
