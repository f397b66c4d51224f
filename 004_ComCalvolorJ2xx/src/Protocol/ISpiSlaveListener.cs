/*
 * Declares the managed view of the Java listener interface
 * com/calvolor/j2xx/protocol/SpiSlaveListener, with a single callback that takes a
 * SpiSlaveResponseEvent.
 */
using System;
using Android.Runtime;

namespace Com.Calvolor.J2xx.Protocol
{
	[global::Android.Runtime.Register ("com/calvolor/j2xx/protocol/SpiSlaveListener", "", "Com.Calvolor.J2xx.Protocol.ISpiSlaveListenerInvoker")]
	public interface ISpiSlaveListener : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		/// <summary>
		/// The Java method name keeps its capital O, and the Z in the signature means it returns a
		/// boolean.
		/// </summary>
		[global::Android.Runtime.Register ("OnDataReceived", "(Lcom/calvolor/j2xx/protocol/SpiSlaveResponseEvent;)Z", "GetOnDataReceived_Lcom_calvolor_j2xx_protocol_SpiSlaveResponseEvent_Handler:Com.Calvolor.J2xx.Protocol.ISpiSlaveListenerInvoker, CalvolorAndroidWrapper")]
		bool OnDataReceived (global::Com.Calvolor.J2xx.Protocol.SpiSlaveResponseEvent p0);
	}
}
