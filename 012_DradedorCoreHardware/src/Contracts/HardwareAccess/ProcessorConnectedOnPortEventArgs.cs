using System;
using Dradedor.Core.Hardware.Contracts.Processors;

namespace Dradedor.Core.Hardware.Contracts.HardwareAccess
{
	/// <summary>
	///		Holds information about a processor connected event.
	/// </summary>
	public class ProcessorConnectedOnPortEventArgs : EventArgs
	{
		/// <summary>
		///		Initializes a new instance of the <see cref="ProcessorConnectedOnPortEventArgs"/> class.
		/// </summary>
		/// <param name="processorInformation">Information about the processor.</param>
		/// <param name="hardwarePort">The port.</param>
		public ProcessorConnectedOnPortEventArgs(ProcessorInformation processorInformation, IHardwarePort hardwarePort)
		{
			// The processor information and port are stored as given, with no null check.
			this.ProcessorInformation = processorInformation;
			this.HardwarePort = hardwarePort;
		}

		/// <summary>
		///		Gets the information about the connected processor.
		/// </summary>
		public ProcessorInformation ProcessorInformation { get; }

		/// <summary>
		///		Gets the the hardware port.
		/// </summary>
		public IHardwarePort HardwarePort { get; }
	}
}
