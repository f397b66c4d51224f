using System;
using Dradedor.Core.Hardware.Contracts.Coils;

namespace Dradedor.Core.Hardware.Contracts.HardwareAccess
{
	/// <summary>
	///		Holds information about a processor coil connected event.
	/// </summary>
	public class ProcessorCoilConnectedOnPortEventArgs : EventArgs
	{
		/// <summary>
		///		Initializes a new instance of the <see cref="ProcessorCoilConnectedOnPortEventArgs"/> class.
		/// </summary>
		/// <param name="coilInformation">Information about the coil.</param>
		/// <param name="hardwarePort">The hardware port.</param>
		public ProcessorCoilConnectedOnPortEventArgs(ProcessorCoilInformation coilInformation, IHardwarePort hardwarePort)
		{
			// The port reference lets a handler tell which port raised the event when several
			// ports are watched.
			this.CoilInformation = coilInformation;
			this.HardwarePort = hardwarePort;
		}

		/// <summary>
		///		Gets the information about the connected coil.
		/// </summary>
		public ProcessorCoilInformation CoilInformation { get; }

		/// <summary>
		///		Gets the the hardware port.
		/// </summary>
		public IHardwarePort HardwarePort { get; }
	}
}
