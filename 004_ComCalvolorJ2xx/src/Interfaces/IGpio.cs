/*
 * Declares the managed view of the Java interface com/calvolor/j2xx/interfaces/Gpio, with init,
 * read and write. A Java object seen through this interface is called via the IGpioInvoker type
 * named in its Register attribute.
 */
using System;
using Android.Runtime;

namespace Com.Calvolor.J2xx.Interfaces
{
	[global::Android.Runtime.Register ("com/calvolor/j2xx/interfaces/Gpio", "", "Com.Calvolor.J2xx.Interfaces.IGpioInvoker")]
	public interface IGpio : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		[global::Android.Runtime.Register ("init", "([I)I", "GetInit_arrayIHandler:Com.Calvolor.J2xx.Interfaces.IGpioInvoker, CalvolorAndroidWrapper")]
		int Init (int[] p0);

		[global::Android.Runtime.Register ("read", "(I[Z)I", "GetRead_IarrayZHandler:Com.Calvolor.J2xx.Interfaces.IGpioInvoker, CalvolorAndroidWrapper")]
		int Read (int p0, bool[] p1);

		[global::Android.Runtime.Register ("write", "(IZ)I", "GetWrite_IZHandler:Com.Calvolor.J2xx.Interfaces.IGpioInvoker, CalvolorAndroidWrapper")]
		int Write (int p0, bool p1);
	}
}
