using System;
using Dradedor.Core.CommonTypes;

namespace Dradedor.Core.Hardware.Contracts.HardwarePortEvents
{
	/// <summary>
	/// 	Denotes that a processor was disconnected from a port.
	/// </summary>
	public class ProcessorDisconnectedEventArgs : EventArgs
	{
		/// <summary>
		/// 	Gets the type of the processor.
		/// </summary>
		/// <value>
		/// 	The type of the processor.
		/// </value>
		public ProcessorType Type { get; }

		/// <summary>
		/// 	Gets the serial number of the processor.
		/// </summary>
		/// <value>
		/// 	The serial number.
		/// </value>
		public int SerialNumber { get; }

		/// <summary>
		/// 	Initializes a new instance of the <see cref="ProcessorDisconnectedEventArgs"/> class.
		/// </summary>
		/// <param name="type">The type of the processor.</param>
		/// <param name="serialNumber">The serial number of the processor.</param>
		public ProcessorDisconnectedEventArgs(ProcessorType type, int serialNumber)
		{
			// The serial number is an int, so a handler can match it against the processor that
			// was connected without a string comparison.
			this.Type = type;
			this.SerialNumber = serialNumber;
		}
	}
}
