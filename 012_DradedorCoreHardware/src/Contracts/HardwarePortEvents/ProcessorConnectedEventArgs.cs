using System;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;

namespace Dradedor.Core.Hardware.Contracts.HardwarePortEvents
{
	/// <summary>
	/// 	Denotes that a processor was connected to a port.
	/// </summary>
	public class ProcessorConnectedEventArgs : EventArgs
	{
		/// <summary>
		/// 	Initializes a new instance of the <see cref="ProcessorConnectedEventArgs"/> class.
		/// </summary>
		/// <param name="type">The type of the processor.</param>
		/// <param name="communicationSocket">The communication socket.</param>
		/// <param name="activator">The processor activator.</param>
		/// <param name="processorApplication">The IO application that is executing in the processor.</param>
		public ProcessorConnectedEventArgs(ProcessorType type, II2cSocket communicationSocket, IProcessorActivator activator, ProcessorApplication processorApplication)		{
			// Socket, activator and application are stored as given, and none of them is checked
			// for null. Handlers get the live socket and activator of the connected processor, not
			// copies.
			this.Type = type;
			this.CommunicationSocket = communicationSocket;
			this.Activator = activator;
			this.ProcessorApplication = processorApplication;
		}

		/// <summary>
		/// 	Gets the type of the processor.
		/// </summary>
		/// <value>
		/// 	The type of the processor.
		/// </value>
		public ProcessorType Type { get; }

		/// <summary>
		/// 	Gets the communication socket.
		/// </summary>
		/// <value>
		/// 	The communication socket.
		/// </value>
		public II2cSocket CommunicationSocket { get; }

		/// <summary>
		/// 	Gets the processor activator.
		/// </summary>
		/// <value>
		/// 	The processor activator.
		/// </value>
		public IProcessorActivator Activator { get; }

		/// <summary>
		/// 	Gets the application.
		/// </summary>
		/// <value>
		/// 	The application.
		/// </value>
		/// <remarks>
		///		Processors are self-loadable devices, which means the IO software (application) is provided internally. It is still possible to update the software/firmware over the I2C communication socket.
		/// </remarks>
		public ProcessorApplication ProcessorApplication { get; }
	}
}
