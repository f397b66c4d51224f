/*
 * Lets C# code create, call and subclass the Java class com/calvolor/j2xx/protocol/FT_Spi_Slave
 * through JNI. Calls go both ways: each public or protected method looks up the Java method and
 * invokes it on the object's Handle, and each static n_* method lets Java call back into the C#
 * method of the same name, so C# overrides take effect. JNI class handles, method IDs and callback
 * delegates are each looked up or created on first use and then kept in static fields shared by
 * all instances. Every instance method chooses between a virtual and a non-virtual Java call by
 * comparing the runtime type with ThresholdType. The nested DECODE_STATE type exposes the eight
 * constants of the Java enum FT_Spi_Slave$DECODE_STATE as static properties.
 */
using System;
using System.Runtime.Versioning;

using Android.Runtime;

namespace Com.Calvolor.J2xx.Protocol {
	/// <summary>
	/// Binds the existing Java class com/calvolor/j2xx/protocol/FT_Spi_Slave. DoNotGenerateAcw
	/// stops a second Java class of the same name from being generated for this wrapper.
	/// </summary>
	[global::Android.Runtime.Register ("com/calvolor/j2xx/protocol/FT_Spi_Slave", DoNotGenerateAcw=true)]
	public class FT_Spi_Slave : global::Com.Calvolor.J2xx.Protocol.SpiSlaveThread {

		/// <summary>
		/// Filled in by JNIEnv.FindClass the first time class_ref is read; zero until then, after
		/// which the cached handle is reused.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Resolves the Java class by name each time it is read, but FindClass passes
		/// java_class_handle by ref, so the actual lookup happens once and later reads return the
		/// stored handle.
		/// </summary>
		internal static IntPtr class_ref {
			get { return JNIEnv.FindClass ("com/calvolor/j2xx/protocol/FT_Spi_Slave", ref java_class_handle); }
		}

		/// <summary>
		/// Together with ThresholdType, this tells each method which Java class to target when the
		/// object is a C# subclass rather than exactly FT_Spi_Slave.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Compared with GetType() in every method: an equal type means a plain virtual Java call,
		/// while a different type (a C# subclass) means a non-virtual call against ThresholdClass.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (FT_Spi_Slave); }
		}

		/// <summary>
		/// Wraps a Java object that already exists; transfer decides whether this wrapper takes
		/// over the given JNI reference or leaves it with the caller.
		/// </summary>
		protected FT_Spi_Slave (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor_Lcom_calvolor_j2xx_interfaces_SpiSlave_;

		/// <summary>
		/// Creates a new Java object, passing p0 to the Java constructor that takes a SpiSlave. The
		/// base call starts the wrapper with no handle, and the handle is set below.
		/// </summary>
		[Register (".ctor", "(Lcom/calvolor/j2xx/interfaces/SpiSlave;)V", "")]
		public unsafe FT_Spi_Slave (global::Com.Calvolor.J2xx.Interfaces.ISpiSlave p0)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a handle has already been attached, the Java object exists, so a second one is
			// not created.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// Holds the single constructor argument on the stack for the duration of the JNI call
			// only.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// A C# subclass needs a Java object of its own class, so creation goes by runtime type
			// and signature instead of the cached FT_Spi_Slave constructor ID.
			if (((object) this).GetType () != typeof (FT_Spi_Slave)) {
				SetHandle (
					JNIEnv.StartCreateInstance (((object) this).GetType (), "(Lcom/calvolor/j2xx/interfaces/SpiSlave;)V", __args),
					JniHandleOwnership.TransferLocalRef);
				// Runs the Java constructor with the same arguments on the object that was just
				// allocated. The handle must already be set, which is why SetHandle comes first.
				JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "(Lcom/calvolor/j2xx/interfaces/SpiSlave;)V", __args);
				return;
			}

			// The constructor method ID is looked up only once and kept for every later
			// construction of this exact type.
			if (id_ctor_Lcom_calvolor_j2xx_interfaces_SpiSlave_ == IntPtr.Zero)
				id_ctor_Lcom_calvolor_j2xx_interfaces_SpiSlave_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/interfaces/SpiSlave;)V");
			// TransferLocalRef hands the local reference returned by StartCreateInstance to the
			// wrapper, which then owns it.
			SetHandle (
				JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_interfaces_SpiSlave_, __args),
				JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_interfaces_SpiSlave_, __args);
		}

		/// <summary>
		/// Delegate that Java calls for close(); it is built only the first time the handler is
		/// requested.
		/// </summary>
		static Delegate cb_close;
		/// <summary>
		/// Named in Close's Register attribute; the runtime calls it to get the delegate that is
		/// bound to the Java close() method.
		/// </summary>
		static Delegate GetCloseHandler ()
		{
			if (cb_close == null)
				cb_close = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_Close);
			return cb_close;
		}

		/// <summary>
		/// Entry point from Java: it finds the C# wrapper for native__this without taking over the
		/// reference and calls the virtual Close, so a C# override runs.
		/// </summary>
		static int n_Close (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<FT_Spi_Slave> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Close ();
		}

		static IntPtr id_close;
		[Register ("close", "()I", "GetCloseHandler")]
		public virtual int Close ()
		{
			// The ID comes from class_ref and is cached, so it is only looked up once.
			if (id_close == IntPtr.Zero)
				id_close = JNIEnv.GetMethodID (class_ref, "close", "()I");

			// On an exact FT_Spi_Slave the call is virtual. On a subclass it is non-virtual
			// against ThresholdClass, so a C# override that calls base reaches the Java code and
			// does not loop back into itself. That branch looks up the method ID on every call.
			if (((object) this).GetType () == ThresholdType)
				return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_close);
			else
				return JNIEnv.CallNonvirtualIntMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "close", "()I"));
		}

		/// <summary>
		/// Delegate that Java calls for isTerminateEvent; it is created once and then reused.
		/// </summary>
		static Delegate cb_isTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_;
		static Delegate GetIsTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_Handler ()
		{
			if (cb_isTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ == null)
				cb_isTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_IsTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_);
			return cb_isTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_;
		}

		/// <summary>
		/// Wraps the incoming SpiSlaveEvent handle without taking ownership, then returns the
		/// result of the C# IsTerminateEvent to Java as a boolean.
		/// </summary>
		static bool n_IsTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<FT_Spi_Slave> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.SpiSlaveEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.IsTerminateEvent (p0);
			return __ret;
		}

		static IntPtr id_isTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_;
		/// <summary>
		/// Overrides the SpiSlaveThread member and forwards the call to Java's isTerminateEvent,
		/// using the same virtual or non-virtual choice as Close.
		/// </summary>
		[Register ("isTerminateEvent", "(Lcom/calvolor/j2xx/protocol/SpiSlaveEvent;)Z", "GetIsTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_Handler")]
		protected override unsafe bool IsTerminateEvent (global::Com.Calvolor.J2xx.Protocol.SpiSlaveEvent p0)
		{
			if (id_isTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ == IntPtr.Zero)
				id_isTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ = JNIEnv.GetMethodID (class_ref, "isTerminateEvent", "(Lcom/calvolor/j2xx/protocol/SpiSlaveEvent;)Z");

			// The event wrapper is passed as a single JValue argument.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);

			bool __ret;
			if (((object) this).GetType () == ThresholdType)
				__ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_isTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_, __args);
			else
				__ret = JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isTerminateEvent", "(Lcom/calvolor/j2xx/protocol/SpiSlaveEvent;)Z"), __args);
			return __ret;
		}

		/// <summary>
		/// Delegate that Java calls for open(); it is created the first time GetOpenHandler runs.
		/// </summary>
		static Delegate cb_open;
		static Delegate GetOpenHandler ()
		{
			if (cb_open == null)
				cb_open = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_Open);
			return cb_open;
		}

		/// <summary>
		/// Called from Java. It returns whatever the C# Open, or an override of it, returns.
		/// </summary>
		static int n_Open (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<FT_Spi_Slave> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Open ();
		}

		static IntPtr id_open;
		[Register ("open", "()I", "GetOpenHandler")]
		public virtual int Open ()
		{
			// The open method ID is cached in a static after the first call.
			if (id_open == IntPtr.Zero)
				id_open = JNIEnv.GetMethodID (class_ref, "open", "()I");

			// The int result is returned exactly as the Java method gives it; no check is made on
			// it here.
			if (((object) this).GetType () == ThresholdType)
				return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_open);
			else
				return JNIEnv.CallNonvirtualIntMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "open", "()I"));
		}

		/// <summary>
		/// Delegate that Java calls for pollData; it is created once.
		/// </summary>
		static Delegate cb_pollData;
		static Delegate GetPollDataHandler ()
		{
			if (cb_pollData == null)
				cb_pollData = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_PollData);
			return cb_pollData;
		}

		/// <summary>
		/// Bridges a Java pollData call to the C# PollData, which may be overridden.
		/// </summary>
		static bool n_PollData (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<FT_Spi_Slave> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PollData ();
		}

		static IntPtr id_pollData;
		/// <summary>
		/// Overrides the SpiSlaveThread member and forwards the call to Java's pollData().
		/// </summary>
		[Register ("pollData", "()Z", "GetPollDataHandler")]
		protected override bool PollData ()
		{
			if (id_pollData == IntPtr.Zero)
				id_pollData = JNIEnv.GetMethodID (class_ref, "pollData", "()Z");

			if (((object) this).GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_pollData);
			else
				return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "pollData", "()Z"));
		}

		/// <summary>
		/// Delegate that Java calls for registerSpiSlaveListener; it is created once.
		/// </summary>
		static Delegate cb_registerSpiSlaveListener_Lcom_calvolor_j2xx_protocol_SpiSlaveListener_;
		static Delegate GetRegisterSpiSlaveListener_Lcom_calvolor_j2xx_protocol_SpiSlaveListener_Handler ()
		{
			if (cb_registerSpiSlaveListener_Lcom_calvolor_j2xx_protocol_SpiSlaveListener_ == null)
				cb_registerSpiSlaveListener_Lcom_calvolor_j2xx_protocol_SpiSlaveListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RegisterSpiSlaveListener_Lcom_calvolor_j2xx_protocol_SpiSlaveListener_);
			return cb_registerSpiSlaveListener_Lcom_calvolor_j2xx_protocol_SpiSlaveListener_;
		}

		/// <summary>
		/// Wraps the listener handle from Java as an ISpiSlaveListener without taking ownership and
		/// passes it to the C# method.
		/// </summary>
		static void n_RegisterSpiSlaveListener_Lcom_calvolor_j2xx_protocol_SpiSlaveListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<FT_Spi_Slave> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.ISpiSlaveListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RegisterSpiSlaveListener (p0);
		}

		static IntPtr id_registerSpiSlaveListener_Lcom_calvolor_j2xx_protocol_SpiSlaveListener_;
		/// <summary>
		/// Forwards the listener to Java's registerSpiSlaveListener. The listener goes across as a
		/// JValue, so it has to be a Java-backed object.
		/// </summary>
		[Register ("registerSpiSlaveListener", "(Lcom/calvolor/j2xx/protocol/SpiSlaveListener;)V", "GetRegisterSpiSlaveListener_Lcom_calvolor_j2xx_protocol_SpiSlaveListener_Handler")]
		public virtual unsafe void RegisterSpiSlaveListener (global::Com.Calvolor.J2xx.Protocol.ISpiSlaveListener p0)
		{
			if (id_registerSpiSlaveListener_Lcom_calvolor_j2xx_protocol_SpiSlaveListener_ == IntPtr.Zero)
				id_registerSpiSlaveListener_Lcom_calvolor_j2xx_protocol_SpiSlaveListener_ = JNIEnv.GetMethodID (class_ref, "registerSpiSlaveListener", "(Lcom/calvolor/j2xx/protocol/SpiSlaveListener;)V");

			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);

			// The same dispatch rule as the other methods; nothing is returned.
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_registerSpiSlaveListener_Lcom_calvolor_j2xx_protocol_SpiSlaveListener_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "registerSpiSlaveListener", "(Lcom/calvolor/j2xx/protocol/SpiSlaveListener;)V"), __args);
		}

		/// <summary>
		/// Delegate that Java calls for requestEvent; it is created once.
		/// </summary>
		static Delegate cb_requestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_;
		static Delegate GetRequestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_Handler ()
		{
			if (cb_requestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ == null)
				cb_requestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RequestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_);
			return cb_requestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_;
		}

		/// <summary>
		/// Wraps the SpiSlaveEvent handle and passes it to the C# RequestEvent.
		/// </summary>
		static void n_RequestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<FT_Spi_Slave> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.SpiSlaveEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RequestEvent (p0);
		}

		static IntPtr id_requestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_;
		/// <summary>
		/// Overrides the SpiSlaveThread member and forwards the event to Java's requestEvent.
		/// </summary>
		[Register ("requestEvent", "(Lcom/calvolor/j2xx/protocol/SpiSlaveEvent;)V", "GetRequestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_Handler")]
		protected override unsafe void RequestEvent (global::Com.Calvolor.J2xx.Protocol.SpiSlaveEvent p0)
		{
			if (id_requestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ == IntPtr.Zero)
				id_requestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ = JNIEnv.GetMethodID (class_ref, "requestEvent", "(Lcom/calvolor/j2xx/protocol/SpiSlaveEvent;)V");

			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);

			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_requestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "requestEvent", "(Lcom/calvolor/j2xx/protocol/SpiSlaveEvent;)V"), __args);
		}

		/// <summary>
		/// Delegate that Java calls for write(byte[]); it is created once.
		/// </summary>
		static Delegate cb_write_arrayB;
		static Delegate GetWrite_arrayBHandler ()
		{
			if (cb_write_arrayB == null)
				cb_write_arrayB = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int>) n_Write_arrayB);
			return cb_write_arrayB;
		}

		/// <summary>
		/// Copies the Java array into a new managed byte[], calls the C# Write, then copies the
		/// managed array back into the Java array. That way, bytes an override changes are seen by
		/// the Java caller. A null array skips the copy back.
		/// </summary>
		static int n_Write_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<FT_Spi_Slave> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			int __ret = __this.Write (p0);
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
			return __ret;
		}

		static IntPtr id_write_arrayB;
		/// <summary>
		/// Passes a Java copy of p0 to Java's write and returns its int result.
		/// </summary>
		[Register ("write", "([B)I", "GetWrite_arrayBHandler")]
		public virtual unsafe int Write (byte[] p0)
		{
			if (id_write_arrayB == IntPtr.Zero)
				id_write_arrayB = JNIEnv.GetMethodID (class_ref, "write", "([B)I");

			// Creates a new Java byte array with p0's contents; this local reference must be
			// released in the finally block.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);

				int __ret;
				if (((object) this).GetType () == ThresholdType)
					__ret = JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_write_arrayB, __args);
				else
					__ret = JNIEnv.CallNonvirtualIntMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "write", "([B)I"), __args);
				return __ret;
			} finally {
				// Runs even when the call throws. It copies the Java array back into p0, so
				// changes made on the Java side show up in the caller's array, and then frees the
				// local reference. With a null p0 there is nothing to copy back and the local
				// reference is not deleted.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		/// <summary>
		/// Wraps the Java enum nested in FT_Spi_Slave. It is sealed and has an internal
		/// constructor, so C# code gets instances only through the static properties below.
		/// </summary>
		[global::Android.Runtime.Register ("com/calvolor/j2xx/protocol/FT_Spi_Slave$DECODE_STATE", DoNotGenerateAcw=true)]
		public sealed class DECODE_STATE : global::Java.Lang.Enum {

			/// <summary>
			/// Cached field ID for the Java static field. Each property reads the field on every
			/// get but looks up its ID only once.
			/// </summary>
			static IntPtr STATE_CHECKSUM_HIGH_jfieldId;
			[Register ("STATE_CHECKSUM_HIGH")]
			public static global::Com.Calvolor.J2xx.Protocol.FT_Spi_Slave.DECODE_STATE StateChecksumHigh {
				get {
					if (STATE_CHECKSUM_HIGH_jfieldId == IntPtr.Zero)
						STATE_CHECKSUM_HIGH_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "STATE_CHECKSUM_HIGH", "Lcom/calvolor/j2xx/protocol/FT_Spi_Slave$DECODE_STATE;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, STATE_CHECKSUM_HIGH_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.FT_Spi_Slave.DECODE_STATE> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr STATE_CHECKSUM_LOW_jfieldId;
			[Register ("STATE_CHECKSUM_LOW")]
			public static global::Com.Calvolor.J2xx.Protocol.FT_Spi_Slave.DECODE_STATE StateChecksumLow {
				get {
					if (STATE_CHECKSUM_LOW_jfieldId == IntPtr.Zero)
						STATE_CHECKSUM_LOW_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "STATE_CHECKSUM_LOW", "Lcom/calvolor/j2xx/protocol/FT_Spi_Slave$DECODE_STATE;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, STATE_CHECKSUM_LOW_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.FT_Spi_Slave.DECODE_STATE> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Like the other constants, this is looked up by field name and enum type signature in
			/// the nested class.
			/// </summary>
			static IntPtr STATE_CMD_jfieldId;
			[Register ("STATE_CMD")]
			public static global::Com.Calvolor.J2xx.Protocol.FT_Spi_Slave.DECODE_STATE StateCmd {
				get {
					if (STATE_CMD_jfieldId == IntPtr.Zero)
						STATE_CMD_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "STATE_CMD", "Lcom/calvolor/j2xx/protocol/FT_Spi_Slave$DECODE_STATE;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, STATE_CMD_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.FT_Spi_Slave.DECODE_STATE> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr STATE_COLLECT_DATA_jfieldId;
			[Register ("STATE_COLLECT_DATA")]
			public static global::Com.Calvolor.J2xx.Protocol.FT_Spi_Slave.DECODE_STATE StateCollectData {
				get {
					if (STATE_COLLECT_DATA_jfieldId == IntPtr.Zero)
						STATE_COLLECT_DATA_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "STATE_COLLECT_DATA", "Lcom/calvolor/j2xx/protocol/FT_Spi_Slave$DECODE_STATE;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, STATE_COLLECT_DATA_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.FT_Spi_Slave.DECODE_STATE> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr STATE_SIZE_HIGH_jfieldId;
			[Register ("STATE_SIZE_HIGH")]
			public static global::Com.Calvolor.J2xx.Protocol.FT_Spi_Slave.DECODE_STATE StateSizeHigh {
				get {
					if (STATE_SIZE_HIGH_jfieldId == IntPtr.Zero)
						STATE_SIZE_HIGH_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "STATE_SIZE_HIGH", "Lcom/calvolor/j2xx/protocol/FT_Spi_Slave$DECODE_STATE;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, STATE_SIZE_HIGH_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.FT_Spi_Slave.DECODE_STATE> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr STATE_SIZE_LOW_jfieldId;
			[Register ("STATE_SIZE_LOW")]
			public static global::Com.Calvolor.J2xx.Protocol.FT_Spi_Slave.DECODE_STATE StateSizeLow {
				get {
					if (STATE_SIZE_LOW_jfieldId == IntPtr.Zero)
						STATE_SIZE_LOW_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "STATE_SIZE_LOW", "Lcom/calvolor/j2xx/protocol/FT_Spi_Slave$DECODE_STATE;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, STATE_SIZE_LOW_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.FT_Spi_Slave.DECODE_STATE> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr STATE_SN_jfieldId;
			[Register ("STATE_SN")]
			public static global::Com.Calvolor.J2xx.Protocol.FT_Spi_Slave.DECODE_STATE StateSn {
				get {
					if (STATE_SN_jfieldId == IntPtr.Zero)
						STATE_SN_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "STATE_SN", "Lcom/calvolor/j2xx/protocol/FT_Spi_Slave$DECODE_STATE;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, STATE_SN_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.FT_Spi_Slave.DECODE_STATE> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr STATE_SYNC_jfieldId;
			[Register ("STATE_SYNC")]
			public static global::Com.Calvolor.J2xx.Protocol.FT_Spi_Slave.DECODE_STATE StateSync {
				get {
					if (STATE_SYNC_jfieldId == IntPtr.Zero)
						STATE_SYNC_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "STATE_SYNC", "Lcom/calvolor/j2xx/protocol/FT_Spi_Slave$DECODE_STATE;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, STATE_SYNC_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.FT_Spi_Slave.DECODE_STATE> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// This class_ref hides the outer FT_Spi_Slave.class_ref inside DECODE_STATE, so the
			/// properties above resolve their fields against the nested enum class.
			/// </summary>
			internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get { return JNIEnv.FindClass ("com/calvolor/j2xx/protocol/FT_Spi_Slave$DECODE_STATE", ref java_class_handle); }
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (DECODE_STATE); }
			}

			/// <summary>
			/// Used when the runtime wraps a Java enum constant; transfer decides who owns the
			/// reference.
			/// </summary>
			internal DECODE_STATE (IntPtr javaReference, JniHandleOwnership transfer)
				: base (javaReference, transfer)
			{
			}
		}
	}
}
