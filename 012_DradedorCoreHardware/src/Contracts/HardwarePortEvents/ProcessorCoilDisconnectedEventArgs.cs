using System;

namespace Dradedor.Core.Hardware.Contracts.HardwarePortEvents
{
	/// <summary>
	/// 	Denotes that a processor coil was disconnected from a port.
	/// </summary>
	public class ProcessorCoilDisconnectedEventArgs : EventArgs
	{
		/// <summary>
		/// 	Initializes a new instance of the <see cref="ProcessorCoilDisconnectedEventArgs"/> class.
		/// </summary>
		public ProcessorCoilDisconnectedEventArgs() {}
	}
}
