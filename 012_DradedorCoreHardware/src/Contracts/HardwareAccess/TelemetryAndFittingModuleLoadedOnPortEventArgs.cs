using Dradedor.Core.Hardware.Contracts.TelemetryFittingModule;

namespace Dradedor.Core.Hardware.Contracts.HardwareAccess
{
	/// <summary>
	///		Holds information about a telemetry and fitting module loaded event.
	/// </summary>
	public class TelemetryAndFittingModuleLoadedOnPortEventArgs
	{
		
		/// <summary>
		///		Initializes a new instance of the <see cref="TelemetryAndFittingModuleLoadedOnPortEventArgs"/> class.
		/// </summary>
		/// <param name="information">Information about the telemetry and fitting module.</param>
		/// <param name="hardwarePort">The hardware port.</param>
		public TelemetryAndFittingModuleLoadedOnPortEventArgs(TelemetryAndFittingModuleInformation information, IHardwarePort hardwarePort)
		{
			// Unlike the other port event arguments, this class does not derive from EventArgs. It
			// cannot be used with EventHandler<T> constraints that require EventArgs.
			this.Information = information;
			this.HardwarePort = hardwarePort;
		}

		/// <summary>
		///		Gets the information about the telemetry and fitting module.
		/// </summary>
		public TelemetryAndFittingModuleInformation Information { get; }

		/// <summary>
		///		Gets the the hardware port.
		/// </summary>
		public IHardwarePort HardwarePort { get; }
	}
}
