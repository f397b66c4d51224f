namespace Dradedor.Core.Hardware.Contracts.HardwareAccess
{
	/// <summary>
	///		Holds information about a telemetry and fitting module unloaded event.
	/// </summary>
	public class TelemetryAndFittingModuleUnloadedOnPortEventArgs
	{
		
		/// <summary>
		///		Initializes a new instance of the <see cref="TelemetryAndFittingModuleUnloadedOnPortEventArgs"/> class.
		/// </summary>
		/// <param name="hardwarePort">The port.</param>
		public TelemetryAndFittingModuleUnloadedOnPortEventArgs(IHardwarePort hardwarePort)
		{
			// Does not derive from EventArgs. Only the port is reported.
			this.HardwarePort = hardwarePort;
		}

		/// <summary>
		///		Gets the the hardware port.
		/// </summary>
		public IHardwarePort HardwarePort { get; }
	}
}
