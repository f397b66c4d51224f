/*
 * Adapts a C# EventHandler<SpiSlaveEventArgs> to the Java SpiSlaveListener interface. The
 * constructor creates the Java peer, and each OnDataReceived call from Java invokes Handler with
 * the stored sender and new event args. Handled starts as true, and whatever value the handler
 * leaves in it is returned to Java.
 */
using System;

using Android.Runtime;
using Java.Interop;

namespace Com.Calvolor.J2xx.Protocol {
	[global::Android.Runtime.Register ("mono/com/calvolor/j2xx/protocol/SpiSlaveListenerImplementor")]
	internal sealed class ISpiSlaveListenerImplementor : global::Java.Lang.Object, global::Com.Calvolor.J2xx.Protocol.ISpiSlaveListener
	{
		object sender;

		public ISpiSlaveListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/calvolor/j2xx/protocol/SpiSlaveListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}


		public EventHandler<SpiSlaveEventArgs> Handler;

		public bool OnDataReceived (global::Com.Calvolor.J2xx.Protocol.SpiSlaveResponseEvent p0)
		{
			var __h = Handler;
			// With no handler attached, it reports false.
			if (__h == null)
				return false;

			var __e = new SpiSlaveEventArgs (true, p0);
			__h (sender, __e);

			return __e.Handled;
		}

		/// <summary>
		/// Tells the caller whether any handler is still attached to this adapter.
		/// </summary>
		internal static bool __IsEmpty (ISpiSlaveListenerImplementor value)
		{
			return value.Handler == null;
		}
	}
}
