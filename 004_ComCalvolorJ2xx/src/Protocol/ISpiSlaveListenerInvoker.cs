/*
 * Wraps a Java object that implements SpiSlaveListener so C# can call its OnDataReceived. The
 * handle is type-checked before the base constructor stores it. Each instance holds a global
 * reference to the object's actual Java class, and it releases that reference on Dispose.
 */
using System;

using Android.Runtime;

namespace Com.Calvolor.J2xx.Protocol {
	[global::Android.Runtime.Register ("com/calvolor/j2xx/protocol/SpiSlaveListener", DoNotGenerateAcw=true)]
	internal class ISpiSlaveListenerInvoker : global::Java.Lang.Object, global::Com.Calvolor.J2xx.Protocol.ISpiSlaveListener
	{
		/// <summary>
		/// Resolved once when the type is initialized; it is used only to type-check handles in
		/// Validate.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/calvolor/j2xx/protocol/SpiSlaveListener");

		/// <summary>
		/// Global reference to the runtime class of this particular Java object; it is zero after
		/// Dispose.
		/// </summary>
		IntPtr class_ref;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ISpiSlaveListenerInvoker); }
		}

		/// <summary>
		/// Returns the C# view of a Java listener handle, reusing or creating a wrapper as the
		/// runtime decides.
		/// </summary>
		public static global::Com.Calvolor.J2xx.Protocol.ISpiSlaveListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.ISpiSlaveListener> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base constructor call, so a handle whose object is not a
		/// SpiSlaveListener throws InvalidCastException before any wrapper is set up.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.calvolor.j2xx.protocol.SpiSlaveListener"));
			return handle;
		}

		/// <summary>
		/// Deletes the global class reference and sets it to zero, so disposing again does not
		/// delete it a second time.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ISpiSlaveListenerInvoker (IntPtr handle, JniHandleOwnership transfer)
			: base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference, which is only valid for the current JNI
			// call. It is promoted to a global reference so it outlives that call, and the local
			// one is then deleted.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_OnDataReceived_Lcom_calvolor_j2xx_protocol_SpiSlaveResponseEvent_;
		static Delegate GetOnDataReceived_Lcom_calvolor_j2xx_protocol_SpiSlaveResponseEvent_Handler ()
		{
			if (cb_OnDataReceived_Lcom_calvolor_j2xx_protocol_SpiSlaveResponseEvent_ == null)
				cb_OnDataReceived_Lcom_calvolor_j2xx_protocol_SpiSlaveResponseEvent_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_OnDataReceived_Lcom_calvolor_j2xx_protocol_SpiSlaveResponseEvent_);
			return cb_OnDataReceived_Lcom_calvolor_j2xx_protocol_SpiSlaveResponseEvent_;
		}

		/// <summary>
		/// Entry point for Java calls into a C# ISpiSlaveListener: it wraps both handles without
		/// taking ownership and returns the listener's result.
		/// </summary>
		static bool n_OnDataReceived_Lcom_calvolor_j2xx_protocol_SpiSlaveResponseEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.ISpiSlaveListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.SpiSlaveResponseEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.OnDataReceived (p0);
			return __ret;
		}

		/// <summary>
		/// An instance field rather than a static, because the ID is looked up against this
		/// object's own class_ref, which can differ between instances.
		/// </summary>
		IntPtr id_OnDataReceived_Lcom_calvolor_j2xx_protocol_SpiSlaveResponseEvent_;
		public unsafe bool OnDataReceived (global::Com.Calvolor.J2xx.Protocol.SpiSlaveResponseEvent p0)
		{
			if (id_OnDataReceived_Lcom_calvolor_j2xx_protocol_SpiSlaveResponseEvent_ == IntPtr.Zero)
				id_OnDataReceived_Lcom_calvolor_j2xx_protocol_SpiSlaveResponseEvent_ = JNIEnv.GetMethodID (class_ref, "OnDataReceived", "(Lcom/calvolor/j2xx/protocol/SpiSlaveResponseEvent;)Z");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Always a virtual call, so the Java object's own implementation of OnDataReceived
			// runs.
			bool __ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_OnDataReceived_Lcom_calvolor_j2xx_protocol_SpiSlaveResponseEvent_, __args);
			return __ret;
		}
	}
}
