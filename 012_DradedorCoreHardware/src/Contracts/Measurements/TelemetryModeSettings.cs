namespace Dradedor.Core.Hardware.Contracts.Measurements
{
	/// <summary>
	///     Holds telemetry related settings, which are used by the processor during the measurement.
	/// </summary>
	public class TelemetryModeSettings
	{
		/// <summary>
		/// 	Initializes a new instance of the <see cref="TelemetryModeSettings"/> class.
		/// </summary>
		public TelemetryModeSettings(short sdataPhaseLowDuringRecording, short interSequenceGap)
		{
			// Both values are stored as signed shorts with no range or sign check.
			this.SdataPhaseLowDuringRecording = sdataPhaseLowDuringRecording;
			this.InterSequenceGap = interSequenceGap;
		}

		public short SdataPhaseLowDuringRecording { get; }

		public short InterSequenceGap { get; }
	}
}
