using System.Collections.Generic;
using Dradedor.Core.Pift;

namespace Dradedor.Core.Hardware.Contracts.Measurements
{
	/// <summary>
	/// 	A container class for lightweight pift jobs.
	/// </summary>
	public class PiftLightweightJob
	{
		/// <summary>
		/// 	Initializes a new instance of the <see cref="PiftLightweightJob"/> class.
		/// </summary>
		/// <param name="piftMeasurementSettings">The pift measurement settings</param>
		/// <param name="measurements">The measurements</param>
		public PiftLightweightJob(PiftMeasurementSettings piftMeasurementSettings, IList<PiftSingleVoltageSetup> measurements)
		{
			// Both references are kept as given, with no null check. The list is not copied, so
			// changes the caller makes later show through Measurements.
			this.PiftMeasurementSettings = piftMeasurementSettings;
			this.Measurements = measurements;
		}

		/// <summary>
		/// 	Gets the pift measurement settings.
		/// </summary>
		/// <value>
		/// 	The pift measurement settings.
		/// </value>
		public PiftMeasurementSettings PiftMeasurementSettings { get; }

		/// <summary>
		/// 	Gets the measurements.
		/// </summary>
		/// <value>
		/// 	The measurements.
		/// </value>
		public IList<PiftSingleVoltageSetup> Measurements { get; }
	}
}
