/*
 * Declares the managed view of the Java interface com/calvolor/j2xx/interfaces/SpiSlave.
 * FT_4222_Spi_Slave implements it, and its Register strings name the same Java methods and
 * signatures as here.
 */
using System;
using Android.Runtime;

namespace Com.Calvolor.J2xx.Interfaces
{
	[global::Android.Runtime.Register ("com/calvolor/j2xx/interfaces/SpiSlave", "", "Com.Calvolor.J2xx.Interfaces.ISpiSlaveInvoker")]
	public interface ISpiSlave : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		/// <summary>
		/// GetRxStatus takes only an int array, signature ([I)I.
		/// </summary>
		[global::Android.Runtime.Register ("getRxStatus", "([I)I", "GetGetRxStatus_arrayIHandler:Com.Calvolor.J2xx.Interfaces.ISpiSlaveInvoker, CalvolorAndroidWrapper")]
		int GetRxStatus (int[] p0);

		[global::Android.Runtime.Register ("init", "()I", "GetInitHandler:Com.Calvolor.J2xx.Interfaces.ISpiSlaveInvoker, CalvolorAndroidWrapper")]
		int Init ();

		/// <summary>
		/// Read and Write share ([BI[I)I, taking a byte array, an int and an int array.
		/// </summary>
		[global::Android.Runtime.Register ("read", "([BI[I)I", "GetRead_arrayBIarrayIHandler:Com.Calvolor.J2xx.Interfaces.ISpiSlaveInvoker, CalvolorAndroidWrapper")]
		int Read (byte[] p0, int p1, int[] p2);

		[global::Android.Runtime.Register ("reset", "()I", "GetResetHandler:Com.Calvolor.J2xx.Interfaces.ISpiSlaveInvoker, CalvolorAndroidWrapper")]
		int Reset ();

		[global::Android.Runtime.Register ("write", "([BI[I)I", "GetWrite_arrayBIarrayIHandler:Com.Calvolor.J2xx.Interfaces.ISpiSlaveInvoker, CalvolorAndroidWrapper")]
		int Write (byte[] p0, int p1, int[] p2);
	}
}
