using System;

namespace Dradedor.Core.Hardware.Contracts.HardwareAccess
{
	/// <summary>
	///		Holds information about a processor coil disconnected event.
	/// </summary>
	public class ProcessorCoilDisconnectedOnPortEventArgs : EventArgs
	{
		/// <summary>
		///		Initializes a new instance of the <see cref="ProcessorCoilDisconnectedOnPortEventArgs"/> class.
		/// </summary>
		/// <param name="hardwarePort">The port.</param>
		public ProcessorCoilDisconnectedOnPortEventArgs(IHardwarePort hardwarePort)
		{
			// The port is the only data. Coil details must come from the earlier connected event
			// on the same port.
			this.HardwarePort = hardwarePort;
		}

		/// <summary>
		///		Gets the the hardware port.
		/// </summary>
		public IHardwarePort HardwarePort { get; }
	}
}
