using System;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Contracts.Connectivity;

namespace Dradedor.Core.Hardware.Contracts.HardwarePortEvents
{
	/// <summary>
	/// 	Denotes that a processor coil was connected to a port.
	/// </summary>
	public class ProcessorCoilConnectedEventArgs : EventArgs
	{
		/// <summary>
		/// 	Initializes a new instance of the <see cref="ProcessorCoilConnectedEventArgs"/> class.
		/// </summary>
		/// <param name="coilType">Type of the coil.</param>
		/// <param name="communicationSocket">The communication socket.</param>
		public ProcessorCoilConnectedEventArgs(ProcessorCoilType coilType, ICoilSocket communicationSocket)
		{
			// The socket is kept by reference and is not checked for null. Handlers use it to talk
			// to the coil that was connected.
			this.CoilType = coilType;
			this.CommunicationSocket = communicationSocket;
		}

		/// <summary>
		/// 	Gets the type of the coil.
		/// </summary>
		/// <value>
		/// 	The type of the coil.
		/// </value>
		public ProcessorCoilType CoilType { get; }

		/// <summary>
		/// 	Gets the communication socket.
		/// </summary>
		/// <value>
		/// 	The communication socket.
		/// </value>
		public ICoilSocket CommunicationSocket { get; }
	}
}
