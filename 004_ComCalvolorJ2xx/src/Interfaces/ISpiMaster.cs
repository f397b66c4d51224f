/*
 * Declares the managed view of the Java interface com/calvolor/j2xx/interfaces/SpiMaster, whose
 * init, setLines, reset and single or multi read/write methods each return a Java int. Calls on a
 * Java object go through ISpiMasterInvoker.
 */
using System;
using Android.Runtime;

namespace Com.Calvolor.J2xx.Interfaces
{
	[global::Android.Runtime.Register ("com/calvolor/j2xx/interfaces/SpiMaster", "", "Com.Calvolor.J2xx.Interfaces.ISpiMasterInvoker")]
	public interface ISpiMaster : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		/// <summary>
		/// The final B is a Java byte, which is signed, so it maps to sbyte rather than byte.
		/// </summary>
		[global::Android.Runtime.Register ("init", "(IIIIB)I", "GetInit_IIIIBHandler:Com.Calvolor.J2xx.Interfaces.ISpiMasterInvoker, CalvolorAndroidWrapper")]
		int Init (int p0, int p1, int p2, int p3, sbyte p4);

		[global::Android.Runtime.Register ("multiReadWrite", "([B[BIII[I)I", "GetMultiReadWrite_arrayBarrayBIIIarrayIHandler:Com.Calvolor.J2xx.Interfaces.ISpiMasterInvoker, CalvolorAndroidWrapper")]
		int MultiReadWrite (byte[] p0, byte[] p1, int p2, int p3, int p4, int[] p5);

		[global::Android.Runtime.Register ("reset", "()I", "GetResetHandler:Com.Calvolor.J2xx.Interfaces.ISpiMasterInvoker, CalvolorAndroidWrapper")]
		int Reset ();

		[global::Android.Runtime.Register ("setLines", "(I)I", "GetSetLines_IHandler:Com.Calvolor.J2xx.Interfaces.ISpiMasterInvoker, CalvolorAndroidWrapper")]
		int SetLines (int p0);

		/// <summary>
		/// SingleRead, SingleReadWrite and SingleWrite each end with a Java boolean Z after the int
		/// array.
		/// </summary>
		[global::Android.Runtime.Register ("singleRead", "([BI[IZ)I", "GetSingleRead_arrayBIarrayIZHandler:Com.Calvolor.J2xx.Interfaces.ISpiMasterInvoker, CalvolorAndroidWrapper")]
		int SingleRead (byte[] p0, int p1, int[] p2, bool p3);

		[global::Android.Runtime.Register ("singleReadWrite", "([B[BI[IZ)I", "GetSingleReadWrite_arrayBarrayBIarrayIZHandler:Com.Calvolor.J2xx.Interfaces.ISpiMasterInvoker, CalvolorAndroidWrapper")]
		int SingleReadWrite (byte[] p0, byte[] p1, int p2, int[] p3, bool p4);

		[global::Android.Runtime.Register ("singleWrite", "([BI[IZ)I", "GetSingleWrite_arrayBIarrayIZHandler:Com.Calvolor.J2xx.Interfaces.ISpiMasterInvoker, CalvolorAndroidWrapper")]
		int SingleWrite (byte[] p0, int p1, int[] p2, bool p3);
	}
}
