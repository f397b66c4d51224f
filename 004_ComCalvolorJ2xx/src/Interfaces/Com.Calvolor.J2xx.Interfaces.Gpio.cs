/*
 * Lets managed code call the init, read and write methods of a Java object implementing the Gpio
 * interface through JNI, and lets Java call those methods on a managed IGpio implementation. Each
 * method has two halves. The instance method looks up its Java method ID on first use, packs the
 * arguments into JValue slots and calls the Java method on Handle. The static n_ callback,
 * supplied by its Get...Handler method, wraps the incoming references and forwards to the managed
 * IGpio. Array arguments are copied in both directions, so elements written by the callee reach
 * the caller. The class reference taken in the constructor serves every method ID lookup and is
 * released in Dispose.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Com.Calvolor.J2xx.Interfaces {
	[global::Android.Runtime.Register ("com/calvolor/j2xx/interfaces/Gpio", DoNotGenerateAcw=true)]
	internal class IGpioInvoker : Java.Lang.Object, IGpio {

		/// <summary>
		/// Looked up once for the process and used only by Validate, to check a handle before it is
		/// wrapped.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/calvolor/j2xx/interfaces/Gpio");
		/// <summary>
		/// Global reference to the runtime class of the wrapped object, which keeps it valid across
		/// calls until Dispose deletes it.
		/// </summary>
		IntPtr class_ref;

		public static IGpio GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IGpio> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor takes ownership of the handle, so a handle of the wrong
		/// Java type fails here with both class names in the message.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.calvolor.j2xx.interfaces.Gpio"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing the field after the delete means a second Dispose does not delete the same
			// global reference twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IGpioInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The base constructor has already stored Handle. The local class reference is
			// promoted to a global one and then freed, so the local reference table does not grow.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IGpioInvoker); }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.calvolor.j2xx.interfaces']/interface[@name='Gpio']/method[@name='init' and count(parameter)=1 and parameter[1][@type='int[]']]"
		static Delegate cb_init_arrayI;
#pragma warning disable 0169
		/// <summary>
		/// Creates the JNI-callable delegate for n_Init_arrayI on first request and returns the
		/// cached one afterwards.
		/// </summary>
		static Delegate GetInit_arrayIHandler ()
		{
			if (cb_init_arrayI == null)
				cb_init_arrayI = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int>) n_Init_arrayI);
			return cb_init_arrayI;
		}

		/// <summary>
		/// Java calls reach this when init is invoked on a managed implementation. The Java int
		/// array is copied into a new managed int[], Init runs on it, and the contents are copied
		/// back so the Java caller sees what was written. A null array stays null and nothing is
		/// copied back.
		/// </summary>
		static int n_Init_arrayI (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGpio __this = global::Java.Lang.Object.GetObject<Com.Calvolor.J2xx.Interfaces.IGpio> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			int[] p0 = (int[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (int));
			int __ret = __this.Init (p0);
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance cache; zero means not yet looked up. The signature "([I)I" is int
		/// init(int[]).
		/// </summary>
		IntPtr id_init_arrayI;
		public unsafe int Init (int[] p0)
		{
			if (id_init_arrayI == IntPtr.Zero)
				id_init_arrayI = JNIEnv.GetMethodID (class_ref, "init", "([I)I");
			// NewArray copies p0 into a fresh Java int array. After the call the Java contents are
			// copied back into p0, so values Java stored reach the caller.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				int __ret = JNIEnv.CallIntMethod (Handle, id_init_arrayI, __args);
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
				return __ret;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.calvolor.j2xx.interfaces']/interface[@name='Gpio']/method[@name='read' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='boolean[]']]"
		static Delegate cb_read_IarrayZ;
#pragma warning disable 0169
		static Delegate GetRead_IarrayZHandler ()
		{
			if (cb_read_IarrayZ == null)
				cb_read_IarrayZ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr, int>) n_Read_IarrayZ);
			return cb_read_IarrayZ;
		}

		/// <summary>
		/// Same pattern as n_Init_arrayI, but the int passes through unchanged and only the boolean
		/// array is copied in and back out.
		/// </summary>
		static int n_Read_IarrayZ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			IGpio __this = global::Java.Lang.Object.GetObject<Com.Calvolor.J2xx.Interfaces.IGpio> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			bool[] p1 = (bool[]) JNIEnv.GetArray (native_p1, JniHandleOwnership.DoNotTransfer, typeof (bool));
			int __ret = __this.Read (p0, p1);
			if (p1 != null)
				JNIEnv.CopyArray (p1, native_p1);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_read_IarrayZ;
		/// <summary>
		/// p0 goes across as a plain int. p1 is copied to a Java boolean[] and back after the call,
		/// so flags set by Java appear in p1. The signature is "(I[Z)I".
		/// </summary>
		public unsafe int Read (int p0, bool[] p1)
		{
			if (id_read_IarrayZ == IntPtr.Zero)
				id_read_IarrayZ = JNIEnv.GetMethodID (class_ref, "read", "(I[Z)I");
			IntPtr native_p1 = JNIEnv.NewArray (p1);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (native_p1);
				int __ret = JNIEnv.CallIntMethod (Handle, id_read_IarrayZ, __args);
				if (p1 != null) {
					JNIEnv.CopyArray (native_p1, p1);
					JNIEnv.DeleteLocalRef (native_p1);
				}
				return __ret;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.calvolor.j2xx.interfaces']/interface[@name='Gpio']/method[@name='write' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='boolean']]"
		static Delegate cb_write_IZ;
#pragma warning disable 0169
		static Delegate GetWrite_IZHandler ()
		{
			if (cb_write_IZ == null)
				cb_write_IZ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, bool, int>) n_Write_IZ);
			return cb_write_IZ;
		}

		/// <summary>
		/// Both arguments are scalars, so there is no array copy and the result is returned
		/// directly.
		/// </summary>
		static int n_Write_IZ (IntPtr jnienv, IntPtr native__this, int p0, bool p1)
		{
			IGpio __this = global::Java.Lang.Object.GetObject<Com.Calvolor.J2xx.Interfaces.IGpio> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Write (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_write_IZ;
		/// <summary>
		/// With no arrays involved, the two JValue slots hold the int and the bool as they are, and
		/// nothing is copied back.
		/// </summary>
		public unsafe int Write (int p0, bool p1)
		{
			if (id_write_IZ == IntPtr.Zero)
				id_write_IZ = JNIEnv.GetMethodID (class_ref, "write", "(IZ)I");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			return JNIEnv.CallIntMethod (Handle, id_write_IZ, __args);
		}

	}
}
