/*
 * Declares the managed view of the Java interface com/calvolor/j2xx/interfaces/I2cSlave, covering
 * address get and set, init, reset, and byte read and write. Calls on a Java object go through
 * II2cSlaveInvoker.
 */
using System;
using Android.Runtime;

namespace Com.Calvolor.J2xx.Interfaces
{
	[global::Android.Runtime.Register ("com/calvolor/j2xx/interfaces/I2cSlave", "", "Com.Calvolor.J2xx.Interfaces.II2cSlaveInvoker")]
	public interface II2cSlave : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		/// <summary>
		/// GetAddress passes an int array with signature ([I)I, while SetAddress below passes a
		/// single int with (I)I.
		/// </summary>
		[global::Android.Runtime.Register ("getAddress", "([I)I", "GetGetAddress_arrayIHandler:Com.Calvolor.J2xx.Interfaces.II2cSlaveInvoker, CalvolorAndroidWrapper")]
		int GetAddress (int[] p0);

		[global::Android.Runtime.Register ("init", "()I", "GetInitHandler:Com.Calvolor.J2xx.Interfaces.II2cSlaveInvoker, CalvolorAndroidWrapper")]
		int Init ();

		/// <summary>
		/// Read and Write share the signature ([BI[I)I, the same shape as the SPI slave methods.
		/// </summary>
		[global::Android.Runtime.Register ("read", "([BI[I)I", "GetRead_arrayBIarrayIHandler:Com.Calvolor.J2xx.Interfaces.II2cSlaveInvoker, CalvolorAndroidWrapper")]
		int Read (byte[] p0, int p1, int[] p2);

		[global::Android.Runtime.Register ("reset", "()I", "GetResetHandler:Com.Calvolor.J2xx.Interfaces.II2cSlaveInvoker, CalvolorAndroidWrapper")]
		int Reset ();

		[global::Android.Runtime.Register ("setAddress", "(I)I", "GetSetAddress_IHandler:Com.Calvolor.J2xx.Interfaces.II2cSlaveInvoker, CalvolorAndroidWrapper")]
		int SetAddress (int p0);

		[global::Android.Runtime.Register ("write", "([BI[I)I", "GetWrite_arrayBIarrayIHandler:Com.Calvolor.J2xx.Interfaces.II2cSlaveInvoker, CalvolorAndroidWrapper")]
		int Write (byte[] p0, int p1, int[] p2);
	}
}
