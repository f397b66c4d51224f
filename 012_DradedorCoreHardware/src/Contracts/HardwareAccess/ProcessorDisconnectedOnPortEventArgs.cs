using System;

namespace Dradedor.Core.Hardware.Contracts.HardwareAccess
{
	/// <summary>
	///		Holds information about a processor disconnected event.
	/// </summary>
	public class ProcessorDisconnectedOnPortEventArgs : EventArgs
	{
		/// <summary>
		///		Initializes a new instance of the <see cref="ProcessorDisconnectedOnPortEventArgs"/> class.
		/// </summary>
		/// <param name="hardwarePort">The port.</param>
		public ProcessorDisconnectedOnPortEventArgs(IHardwarePort hardwarePort)
		{
			// Only the port is passed, so a handler that needs the processor details must keep
			// them from the connected event.
			this.HardwarePort = hardwarePort;
		}
		
		/// <summary>
		///		Gets the the hardware port.
		/// </summary>
		public IHardwarePort HardwarePort { get; }
	}
}
