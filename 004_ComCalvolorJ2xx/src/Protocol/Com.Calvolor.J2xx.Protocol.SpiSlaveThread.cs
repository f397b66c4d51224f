/*
 * Wraps an abstract Java Thread subclass for SPI slave work, so managed subclasses can extend it
 * and Java can call their overrides. Three constants name thread states 0, 1 and 2. Each of the
 * abstract methods IsTerminateEvent, PollData and RequestEvent is paired with a static n_
 * callback, named through its Register attribute, that wraps the Java arguments and dispatches to
 * the managed override. SendMessage has a Java implementation and is called either virtually or
 * nonvirtually depending on the runtime type. SpiSlaveThreadInvoker is a concrete subclass for an
 * existing Java instance; it implements the three abstract methods by calling them on the Java
 * object.
 */
#pragma warning disable 1591

using System;
using Android.Runtime;

namespace Com.Calvolor.J2xx.Protocol
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.protocol']/class[@name='SpiSlaveThread']"
	[global::Android.Runtime.Register ("com/calvolor/j2xx/protocol/SpiSlaveThread", DoNotGenerateAcw=true)]
	public abstract class SpiSlaveThread : global::Java.Lang.Thread {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.protocol']/class[@name='SpiSlaveThread']/field[@name='THREAD_DESTORYED']"
		[Register ("THREAD_DESTORYED")]
		public const int ThreadDestoryed = (int) 2;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.protocol']/class[@name='SpiSlaveThread']/field[@name='THREAD_INIT']"
		[Register ("THREAD_INIT")]
		public const int ThreadInit = (int) 0;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.protocol']/class[@name='SpiSlaveThread']/field[@name='THREAD_RUNNING']"
		[Register ("THREAD_RUNNING")]
		public const int ThreadRunning = (int) 1;
		/// <summary>
		/// Holds the class reference once found. The class_ref getter passes it by ref to
		/// FindClass, which fills it on first access and reuses it afterwards.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/calvolor/j2xx/protocol/SpiSlaveThread", ref java_class_handle);
			}
		}
		/// <summary>
		/// Cached method ID of the Java no-argument constructor, shared by all instances.
		/// </summary>
		static IntPtr id_ctor;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (SpiSlaveThread); }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer says whether this wrapper takes over the
		/// reference.
		/// </summary>
		protected SpiSlaveThread (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.protocol']/class[@name='SpiSlaveThread']/constructor[@name='SpiSlaveThread' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public SpiSlaveThread () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means the Java peer already exists, so no second Java object is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a managed subclass, the Java class registered for that subclass is
				// instantiated, so Java calls to the abstract methods land on the managed
				// overrides.
				if (GetType () != typeof (SpiSlaveThread)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// The third Register argument names the static method that supplies the delegate Java uses
		/// to reach a managed override.
		/// </summary>
		[Register ("isTerminateEvent", "(Lcom/calvolor/j2xx/protocol/SpiSlaveEvent;)Z", "GetIsTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_Handler")]
		protected abstract bool IsTerminateEvent (global::Com.Calvolor.J2xx.Protocol.SpiSlaveEvent p0);

		static Delegate cb_isTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_;
#pragma warning disable 0169
		/// <summary>
		/// Delegate built on first request and cached in the static field for every later
		/// registration.
		/// </summary>
		static Delegate GetIsTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_Handler ()
		{
			if (cb_isTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ == null)
				cb_isTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_IsTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_);
			return cb_isTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_;
		}

		/// <summary>
		/// The receiver and the event are wrapped with DoNotTransfer because the Java caller still
		/// owns both references. The result of the managed override is returned to Java unchanged.
		/// </summary>
		static bool n_IsTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Calvolor.J2xx.Protocol.SpiSlaveThread __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.SpiSlaveThread> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Calvolor.J2xx.Protocol.SpiSlaveEvent p0 = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.SpiSlaveEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.IsTerminateEvent (p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// The method ID is static and looked up on the base Java class the first time SendMessage
		/// is called.
		/// </summary>
		[Register ("sendMessage", "(Lcom/calvolor/j2xx/protocol/SpiSlaveEvent;)Z", "GetSendMessage_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_Handler")]
		public virtual unsafe bool SendMessage (global::Com.Calvolor.J2xx.Protocol.SpiSlaveEvent p0)
		{
			if (id_sendMessage_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ == IntPtr.Zero)
				id_sendMessage_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ = JNIEnv.GetMethodID (class_ref, "sendMessage", "(Lcom/calvolor/j2xx/protocol/SpiSlaveEvent;)Z");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				bool __ret;
				// When the runtime type equals ThresholdType, a normal virtual call runs the Java
				// implementation. A managed subclass whose override calls base.SendMessage takes
				// the nonvirtual path, which runs the ThresholdClass implementation directly. A
				// virtual call there would go through the Java peer back into n_SendMessage and
				// the managed override again, recursing. The nonvirtual method ID is looked up on
				// every call.
				if (GetType () == ThresholdType)
					__ret = JNIEnv.CallBooleanMethod  (Handle, id_sendMessage_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_, __args);
				else
					__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "sendMessage", "(Lcom/calvolor/j2xx/protocol/SpiSlaveEvent;)Z"), __args);
				return __ret;
			} finally {
			}
		}

		static Delegate cb_sendMessage_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_;
#pragma warning disable 0169
		static Delegate GetSendMessage_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_Handler ()
		{
			if (cb_sendMessage_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ == null)
				cb_sendMessage_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_SendMessage_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_);
			return cb_sendMessage_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_;
		}

		/// <summary>
		/// Reached when Java calls sendMessage on the peer of a managed subclass; it forwards to
		/// the virtual SendMessage, so the subclass override runs.
		/// </summary>
		static bool n_SendMessage_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Calvolor.J2xx.Protocol.SpiSlaveThread __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.SpiSlaveThread> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Calvolor.J2xx.Protocol.SpiSlaveEvent p0 = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.SpiSlaveEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.SendMessage (p0);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_sendMessage_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_;
		/// <summary>
		/// Takes no arguments and returns a Java boolean; each concrete subclass decides the
		/// result.
		/// </summary>
		[Register ("pollData", "()Z", "GetPollDataHandler")]
		protected abstract bool PollData ();

		static Delegate cb_pollData;
#pragma warning disable 0169
		static Delegate GetPollDataHandler ()
		{
			if (cb_pollData == null)
				cb_pollData = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_PollData);
			return cb_pollData;
		}

		/// <summary>
		/// Only the receiver needs wrapping, since pollData has no parameters.
		/// </summary>
		static bool n_PollData (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Calvolor.J2xx.Protocol.SpiSlaveThread __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.SpiSlaveThread> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PollData ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Returns nothing, so the matching callback is an Action rather than a Func.
		/// </summary>
		[Register ("requestEvent", "(Lcom/calvolor/j2xx/protocol/SpiSlaveEvent;)V", "GetRequestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_Handler")]
		protected abstract void RequestEvent (global::Com.Calvolor.J2xx.Protocol.SpiSlaveEvent p0);

		static Delegate cb_requestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_;
#pragma warning disable 0169
		static Delegate GetRequestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_Handler ()
		{
			if (cb_requestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ == null)
				cb_requestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RequestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_);
			return cb_requestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_;
		}

		/// <summary>
		/// The event reference stays owned by the Java caller (DoNotTransfer), and any exception
		/// handling depends on the delegate wrapper created above.
		/// </summary>
		static void n_RequestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Calvolor.J2xx.Protocol.SpiSlaveThread __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.SpiSlaveThread> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Calvolor.J2xx.Protocol.SpiSlaveEvent p0 = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Protocol.SpiSlaveEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RequestEvent (p0);
		}
#pragma warning restore 0169

	}

	/// <summary>
	/// Registered under the same Java class as SpiSlaveThread, so it can wrap instances of that
	/// class or its Java subclasses.
	/// </summary>
	[global::Android.Runtime.Register ("com/calvolor/j2xx/protocol/SpiSlaveThread", DoNotGenerateAcw=true)]
	internal class SpiSlaveThreadInvoker : SpiSlaveThread {
		public SpiSlaveThreadInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// Because this returns the invoker type, the inherited SendMessage sees GetType() equal to
		/// ThresholdType and makes a plain virtual call into Java.
		/// </summary>
		protected override Type ThresholdType {
			get { return typeof (SpiSlaveThreadInvoker); }
		}

		/// <summary>
		/// Static ID looked up once on the base class. The virtual CallBooleanMethod runs whichever
		/// Java subclass implements isTerminateEvent.
		/// </summary>
		static IntPtr id_isTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_;
		[Register ("isTerminateEvent", "(Lcom/calvolor/j2xx/protocol/SpiSlaveEvent;)Z", "GetIsTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_Handler")]
		protected override unsafe bool IsTerminateEvent (global::Com.Calvolor.J2xx.Protocol.SpiSlaveEvent p0)
		{
			if (id_isTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ == IntPtr.Zero)
				id_isTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ = JNIEnv.GetMethodID (class_ref, "isTerminateEvent", "(Lcom/calvolor/j2xx/protocol/SpiSlaveEvent;)Z");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				bool __ret = JNIEnv.CallBooleanMethod (Handle, id_isTerminateEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_, __args);
				return __ret;
			} finally {
			}
		}

		/// <summary>
		/// Cached ID for pollData, signature "()Z".
		/// </summary>
		static IntPtr id_pollData;
		[Register ("pollData", "()Z", "GetPollDataHandler")]
		protected override bool PollData ()
		{
			// With no arguments, the call needs no JValue buffer.
			if (id_pollData == IntPtr.Zero)
				id_pollData = JNIEnv.GetMethodID (class_ref, "pollData", "()Z");
			return JNIEnv.CallBooleanMethod (Handle, id_pollData);
		}

		/// <summary>
		/// Cached ID for requestEvent, signature "(Lcom/calvolor/j2xx/protocol/SpiSlaveEvent;)V".
		/// </summary>
		static IntPtr id_requestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_;
		[Register ("requestEvent", "(Lcom/calvolor/j2xx/protocol/SpiSlaveEvent;)V", "GetRequestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_Handler")]
		protected override unsafe void RequestEvent (global::Com.Calvolor.J2xx.Protocol.SpiSlaveEvent p0)
		{
			// The event is passed as a single JValue holding its Java reference, and the void call
			// returns nothing to check.
			if (id_requestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ == IntPtr.Zero)
				id_requestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_ = JNIEnv.GetMethodID (class_ref, "requestEvent", "(Lcom/calvolor/j2xx/protocol/SpiSlaveEvent;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				JNIEnv.CallVoidMethod (Handle, id_requestEvent_Lcom_calvolor_j2xx_protocol_SpiSlaveEvent_, __args);
			} finally {
			}
		}

	}
}
