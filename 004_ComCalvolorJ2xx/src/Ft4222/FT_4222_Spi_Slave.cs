/*
 * Wraps a Java object of class com/calvolor/j2xx/ft4222/FT_4222_Spi_Slave so managed code can call
 * its SPI slave operations, and so Java can reach managed overrides of them. Each operation comes
 * as a trio. A public virtual method calls into Java. A static n_ callback is called by Java and
 * forwards to that virtual method. A static handler getter builds and caches the callback
 * delegate. All of them share the lazily found class reference and lazily cached method IDs.
 * Arrays cross the boundary as copies, so each side copies them back after the call, which makes
 * the callee's writes visible to the caller.
 */
using System;
using Android.Runtime;

namespace Com.Calvolor.J2xx.Ft4222
{
	/// <summary>
	/// The Java class name binds this type to an existing Java class, and DoNotGenerateAcw=true
	/// means no Java callable wrapper is produced for it.
	/// </summary>
	[global::Android.Runtime.Register ("com/calvolor/j2xx/ft4222/FT_4222_Spi_Slave", DoNotGenerateAcw=true)]
	public class FT_4222_Spi_Slave : global::Java.Lang.Object, global::Com.Calvolor.J2xx.Interfaces.ISpiSlave
	{
		/// <summary>
		/// Cached JNI ID of the Java constructor that takes an FT_4222_Device; it stays zero until
		/// the first construction of this exact type.
		/// </summary>
		static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Device_;

		[Register(".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Device;)V", "")]
		public unsafe FT_4222_Spi_Slave(global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device p0) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means a Java peer is already attached, so creating a second Java
			// instance is skipped.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "(Lcom/calvolor/j2xx/ft4222/FT_4222_Device;)V";
			// One JValue slot holds the device argument for the Java constructor.
			var __args = stackalloc JValue[1];
			__args [0] = new JValue (p0);
			// A managed subclass maps to its own Java class, so creation goes through its runtime
			// type and the signature string rather than this class's cached constructor ID.
			if (GetType () != typeof (FT_4222_Spi_Slave)) {
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), __id, __args),
						JniHandleOwnership.TransferLocalRef);
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, __id, __args);
				return;
			}

			// The constructor ID is looked up once and reused by every later construction of this
			// type.
			if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Device_ == IntPtr.Zero)
				id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Device_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Device;)V");
			// TransferLocalRef hands the new local reference to SetHandle, which then owns it.
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Device_, __args),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Device_, __args);
		}

		/// <summary>
		/// Delegate that Java's getRxStatus native entry is bound to; it is built once and kept for
		/// the life of the process.
		/// </summary>
		static Delegate cb_getRxStatus_arrayI;
		static IntPtr id_getRxStatus_arrayI;

		/// <summary>
		/// The Register attribute on GetRxStatus names this getter, and the runtime calls it to get
		/// the delegate it registers for Java, building it only on first use.
		/// </summary>
		static Delegate GetGetRxStatus_arrayIHandler ()
		{
			if (cb_getRxStatus_arrayI == null)
				cb_getRxStatus_arrayI = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int>) n_GetRxStatus_arrayI);
			return cb_getRxStatus_arrayI;
		}

		/// <summary>
		/// Finds the managed object for the Java this, copies the Java int array into a managed
		/// one, and runs the possibly overridden GetRxStatus. It then copies the managed array back
		/// so values written by the method reach the Java caller.
		/// </summary>
		static int n_GetRxStatus_arrayI (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Calvolor.J2xx.Ft4222.FT_4222_Spi_Slave __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Ft4222.FT_4222_Spi_Slave> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			int[] p0 = (int[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (int));
			int __ret = __this.GetRxStatus (p0);
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
			return __ret;
		}

		[Register ("getRxStatus", "([I)I", "GetGetRxStatus_arrayIHandler")]
		public unsafe virtual int GetRxStatus (int[] p0)
		{
			// A zero ID means getRxStatus has not been looked up yet; after the first call the ID
			// is reused.
			if (id_getRxStatus_arrayI == IntPtr.Zero)
				id_getRxStatus_arrayI = JNIEnv.GetMethodID (class_ref, "getRxStatus", "([I)I");
			// The managed array is copied into a new Java array, and the Java method writes into
			// that copy, not into p0.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				int __ret;
				// When the runtime type is exactly this class a normal virtual call is made. For a
				// managed subclass, a nonvirtual call to this class's Java method is made instead,
				// so a subclass calling base does not loop back into its own override.
				if (GetType () == ThresholdType)
					__ret = JNIEnv.CallIntMethod  (Handle, id_getRxStatus_arrayI, __args);
				else
					__ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getRxStatus", "([I)I"), __args);
				return __ret;
			} finally {
				// The finally block copies Java's array back into p0 and frees the local
				// reference, so results arrive and the reference is released even if the call
				// throws.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		static Delegate cb_init;
		static IntPtr id_init;

		static Delegate GetInitHandler ()
		{
			if (cb_init == null)
				cb_init = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_Init);
			return cb_init;
		}

		/// <summary>
		/// Java entry for init; with no arguments there is nothing to marshal or copy back.
		/// </summary>
		static int n_Init (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Calvolor.J2xx.Ft4222.FT_4222_Spi_Slave __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Ft4222.FT_4222_Spi_Slave> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Init ();
		}

		[Register ("init", "()I", "GetInitHandler")]
		public virtual int Init ()
		{
			// Same lazy ID lookup and exact-type versus subclass dispatch as GetRxStatus, with no
			// arguments passed.
			if (id_init == IntPtr.Zero)
				id_init = JNIEnv.GetMethodID (class_ref, "init", "()I");
			if (GetType () == ThresholdType)
				return JNIEnv.CallIntMethod  (Handle, id_init);
			else
				return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "init", "()I"));
		}

		static Delegate cb_read_arrayBIarrayI;
		static IntPtr id_read_arrayBIarrayI;

		static Delegate GetRead_arrayBIarrayIHandler ()
		{
			if (cb_read_arrayBIarrayI == null)
				cb_read_arrayBIarrayI = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, IntPtr, int>) n_Read_arrayBIarrayI);
			return cb_read_arrayBIarrayI;
		}

		/// <summary>
		/// Follows the n_GetRxStatus_arrayI pattern with two arrays. The byte array p0 and the int
		/// array p2 are each copied in, then copied back when not null after Read; the int p1
		/// passes through by value.
		/// </summary>
		static int n_Read_arrayBIarrayI (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, IntPtr native_p2)
		{
			global::Com.Calvolor.J2xx.Ft4222.FT_4222_Spi_Slave __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Ft4222.FT_4222_Spi_Slave> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			byte[] p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			int[] p2 = (int[]) JNIEnv.GetArray (native_p2, JniHandleOwnership.DoNotTransfer, typeof (int));
			int __ret = __this.Read (p0, p1, p2);
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
			if (p2 != null)
				JNIEnv.CopyArray (p2, native_p2);
			return __ret;
		}

		[Register ("read", "([BI[I)I", "GetRead_arrayBIarrayIHandler")]
		public unsafe virtual int Read (byte[] p0, int p1, int[] p2)
		{
			if (id_read_arrayBIarrayI == IntPtr.Zero)
				id_read_arrayBIarrayI = JNIEnv.GetMethodID (class_ref, "read", "([BI[I)I");
			// Both arrays are copied to new Java arrays before the call, so p0 and p2 can carry
			// values out once copied back.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			IntPtr native_p2 = JNIEnv.NewArray (p2);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (native_p2);
				int __ret;
				if (GetType () == ThresholdType)
					__ret = JNIEnv.CallIntMethod  (Handle, id_read_arrayBIarrayI, __args);
				else
					__ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "read", "([BI[I)I"), __args);
				return __ret;
			} finally {
				// Each array has its own null check, so a null p0 alongside a non-null p2 still
				// copies p2 back and frees it.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
				if (p2 != null) {
					JNIEnv.CopyArray (native_p2, p2);
					JNIEnv.DeleteLocalRef (native_p2);
				}
			}
		}

		static Delegate cb_reset;
		static IntPtr id_reset;

		static Delegate GetResetHandler ()
		{
			if (cb_reset == null)
				cb_reset = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_Reset);
			return cb_reset;
		}

		/// <summary>
		/// Java entry for reset; it only resolves the managed object and forwards the call.
		/// </summary>
		static int n_Reset (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Calvolor.J2xx.Ft4222.FT_4222_Spi_Slave __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Ft4222.FT_4222_Spi_Slave> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Reset ();
		}

		[Register ("reset", "()I", "GetResetHandler")]
		public virtual int Reset ()
		{
			if (id_reset == IntPtr.Zero)
				id_reset = JNIEnv.GetMethodID (class_ref, "reset", "()I");
			if (GetType () == ThresholdType)
				return JNIEnv.CallIntMethod  (Handle, id_reset);
			else
				return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "reset", "()I"));
		}

		static Delegate cb_setDrivingStrength_III;
		static IntPtr id_setDrivingStrength_III;

		static Delegate GetSetDrivingStrength_IIIHandler ()
		{
			if (cb_setDrivingStrength_III == null)
				cb_setDrivingStrength_III = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, int, int>) n_SetDrivingStrength_III);
			return cb_setDrivingStrength_III;
		}

		/// <summary>
		/// All three arguments are Java ints passed by value, so unlike the array callbacks nothing
		/// is copied back.
		/// </summary>
		static int n_SetDrivingStrength_III (IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2)
		{
			global::Com.Calvolor.J2xx.Ft4222.FT_4222_Spi_Slave __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Ft4222.FT_4222_Spi_Slave> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.SetDrivingStrength (p0, p1, p2);
		}

		[Register ("setDrivingStrength", "(III)I", "GetSetDrivingStrength_IIIHandler")]
		public unsafe virtual int SetDrivingStrength (int p0, int p1, int p2)
		{
			if (id_setDrivingStrength_III == IntPtr.Zero)
				id_setDrivingStrength_III = JNIEnv.GetMethodID (class_ref, "setDrivingStrength", "(III)I");
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			if (GetType () == ThresholdType)
				return JNIEnv.CallIntMethod  (Handle, id_setDrivingStrength_III, __args);
			else
				return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setDrivingStrength", "(III)I"), __args);
		}

		static Delegate cb_write_arrayBIarrayI;
		static IntPtr id_write_arrayBIarrayI;

		static Delegate GetWrite_arrayBIarrayIHandler ()
		{
			if (cb_write_arrayBIarrayI == null)
				cb_write_arrayBIarrayI = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, IntPtr, int>) n_Write_arrayBIarrayI);
			return cb_write_arrayBIarrayI;
		}

		/// <summary>
		/// Mirrors n_Read_arrayBIarrayI: the byte buffer p0 is copied back too, so any change the
		/// managed Write makes to it also reaches Java.
		/// </summary>
		static int n_Write_arrayBIarrayI (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, IntPtr native_p2)
		{
			global::Com.Calvolor.J2xx.Ft4222.FT_4222_Spi_Slave __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Ft4222.FT_4222_Spi_Slave> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			byte[] p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			int[] p2 = (int[]) JNIEnv.GetArray (native_p2, JniHandleOwnership.DoNotTransfer, typeof (int));
			int __ret = __this.Write (p0, p1, p2);
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
			if (p2 != null)
				JNIEnv.CopyArray (p2, native_p2);
			return __ret;
		}

		[Register ("write", "([BI[I)I", "GetWrite_arrayBIarrayIHandler")]
		public unsafe virtual int Write (byte[] p0, int p1, int[] p2)
		{
			if (id_write_arrayBIarrayI == IntPtr.Zero)
				id_write_arrayBIarrayI = JNIEnv.GetMethodID (class_ref, "write", "([BI[I)I");
			// Both arrays are copied out and back around the Java call exactly as in Read,
			// including the separate null checks on cleanup.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			IntPtr native_p2 = JNIEnv.NewArray (p2);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (native_p2);
				int __ret;
				if (GetType () == ThresholdType)
					__ret = JNIEnv.CallIntMethod  (Handle, id_write_arrayBIarrayI, __args);
				else
					__ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "write", "([BI[I)I"), __args);
				return __ret;
			} finally {
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
				if (p2 != null) {
					JNIEnv.CopyArray (native_p2, p2);
					JNIEnv.DeleteLocalRef (native_p2);
				}
			}
		}

		/// <summary>
		/// Backing store for the Java class handle; FindClass fills it through the ref argument on
		/// first access to class_ref and returns it afterwards.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Spi_Slave", ref java_class_handle);
			}
		}

		/// <summary>
		/// Together with ThresholdType, this lets each method tell whether it runs on this exact
		/// type or on a subclass, which selects virtual or nonvirtual dispatch.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (FT_4222_Spi_Slave); }
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java reference; transfer says whether this
		/// object takes ownership of that reference.
		/// </summary>
		protected FT_4222_Spi_Slave (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
