/*
 * Declares the managed view of the Java interface com/calvolor/j2xx/interfaces/I2cMaster, whose
 * seven methods getStatus, init, read, readEx, reset, write and writeEx each return a Java int. A
 * Java object used through this interface is called via II2cMasterInvoker.
 */
using System;
using Android.Runtime;

namespace Com.Calvolor.J2xx.Interfaces
{
	/// <summary>
	/// Each handler string is the handler method, a colon, then the invoker type and the assembly
	/// CalvolorAndroidWrapper. All of these must keep their exact names for calls from Java to resolve.
	/// </summary>
	[global::Android.Runtime.Register ("com/calvolor/j2xx/interfaces/I2cMaster", "", "Com.Calvolor.J2xx.Interfaces.II2cMasterInvoker")]
	public interface II2cMaster : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		[global::Android.Runtime.Register ("getStatus", "(I[B)I", "GetGetStatus_IarrayBHandler:Com.Calvolor.J2xx.Interfaces.II2cMasterInvoker, CalvolorAndroidWrapper")]
		int GetStatus (int p0, byte[] p1);

		[global::Android.Runtime.Register ("init", "(I)I", "GetInit_IHandler:Com.Calvolor.J2xx.Interfaces.II2cMasterInvoker, CalvolorAndroidWrapper")]
		int Init (int p0);

		[global::Android.Runtime.Register ("read", "(I[BI[I)I", "GetRead_IarrayBIarrayIHandler:Com.Calvolor.J2xx.Interfaces.II2cMasterInvoker, CalvolorAndroidWrapper")]
		int Read (int p0, byte[] p1, int p2, int[] p3);

		[global::Android.Runtime.Register ("readEx", "(II[BI[I)I", "GetReadEx_IIarrayBIarrayIHandler:Com.Calvolor.J2xx.Interfaces.II2cMasterInvoker, CalvolorAndroidWrapper")]
		int ReadEx (int p0, int p1, byte[] p2, int p3, int[] p4);

		[global::Android.Runtime.Register ("reset", "()I", "GetResetHandler:Com.Calvolor.J2xx.Interfaces.II2cMasterInvoker, CalvolorAndroidWrapper")]
		int Reset ();

		[global::Android.Runtime.Register ("write", "(I[BI[I)I", "GetWrite_IarrayBIarrayIHandler:Com.Calvolor.J2xx.Interfaces.II2cMasterInvoker, CalvolorAndroidWrapper")]
		int Write (int p0, byte[] p1, int p2, int[] p3);

		[global::Android.Runtime.Register ("writeEx", "(II[BI[I)I", "GetWriteEx_IIarrayBIarrayIHandler:Com.Calvolor.J2xx.Interfaces.II2cMasterInvoker, CalvolorAndroidWrapper")]
		int WriteEx (int p0, int p1, byte[] p2, int p3, int[] p4);
	}
}
