namespace Dradedor.Core.Hardware.Contracts.Measurements
{
	/// <summary>
	/// 	Holds measurement settings, which are used in a lightweight PIFT job.
	/// </summary>
	public class PiftMeasurementSettings
	{
		/// <summary>
		/// 	Initializes a new instance of the <see cref="PiftMeasurementSettings"/> class.
		/// </summary>
		/// <param name="generalSettings">The general measurement settings.</param>
		/// <param name="telemetryModeSettings">The telemetry mode settings.</param>
		/// <param name="piftSettings">The PIFT settings.</param>
		public PiftMeasurementSettings(GeneralSettings generalSettings, TelemetryModeSettings telemetryModeSettings, PiftSettings piftSettings)
		{
			// The three groups are stored as given, and none of them is checked for null. Readers
			// of GeneralSettings, TelemetryModeSettings or PiftSettings must allow for null if a
			// caller passes it.
			this.GeneralSettings = generalSettings;
			this.TelemetryModeSettings = telemetryModeSettings;
			this.PiftSettings = piftSettings;
		}

		/// <summary>
		/// 	Gets the content of general measurement settings.
		/// </summary>
		/// <value>
		/// 	The general measurement settings.
		/// </value>
		public GeneralSettings GeneralSettings { get; }

		/// <summary>
		/// 	Gets the content of telemetry mode settings.
		/// </summary>
		/// <value>
		/// 	The content of telemetry mode settings.
		/// </value>
		public TelemetryModeSettings TelemetryModeSettings { get; }

		/// <summary>
		/// 	Gets the content of PIFT settings.
		/// </summary>
		/// <value>
		/// 	The content of PIFT settings.
		/// </value>
		public PiftSettings PiftSettings { get; }
	}
}
