using System;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Pift.Contracts;

namespace Dradedor.Core.Hardware.Contracts.Measurements
{
	/// <summary>
	/// 	Contains a result of a lightweight pift job.
	/// </summary>
	public class PiftLightweightResult
	{
		/// <summary>
		/// 	Initializes a new instance of the <see cref="PiftLightweightResult"/> class.
		/// </summary>
		/// <param name="sdataDpSettings">The sdata DP settings.</param>
		/// <param name="measurementResults">The measurement results.</param>
		/// <param name="slsbMeasurements">The slsb measurements.</param>
		/// <param name="duration">The duration of the measurement.</param>
		/// <param name="implantType">Type of the implant.</param>
		/// <param name="productSerialNumber">The product serial number.</param>
		public PiftLightweightResult(PiftMeasurementSettings sdataDpSettings, PiftValue[] measurementResults,
			PiftValue[] slsbMeasurements, TimeSpan duration, ImplantType implantType, string productSerialNumber)
		{
			// Arrays and settings are stored by reference with no null or length check. A caller
			// that changes MeasurementResults or SlsbMeasurements afterwards changes this result
			// too.
			SdataDpSettings = sdataDpSettings;
			MeasurementResults = measurementResults;
			SlsbMeasurements = slsbMeasurements;
			Duration = duration;
			ImplantType = implantType;
			ProductSerialNumber = productSerialNumber;
		}

		/// <summary>
		/// 	Gets the type of the implant.
		/// </summary>
		/// <value>
		/// 	The type of the implant.
		/// </value>
		public ImplantType ImplantType { get; }

		/// <summary>
		/// 	Gets the product serial number of the implant.
		/// </summary>
		/// <value>
		/// 	The product serial number.
		/// </value>
		public string ProductSerialNumber { get; }

		/// <summary>
		/// 	Gets the SDATA DP settings.
		/// </summary>
		/// <value>
		/// 	The SDATA DP settings.
		/// </value>
		public PiftMeasurementSettings SdataDpSettings { get; }

		/// <summary>
		/// 	Gets the measurement results.
		/// </summary>
		/// <value>
		/// 	The measurement results.
		/// </value>
		public PiftValue[] MeasurementResults { get; }

		/// <summary>
		/// 	Gets the SLSB measurements.
		/// </summary>
		/// <value>
		/// 	The SLSB measurements.
		/// </value>
		public PiftValue[] SlsbMeasurements { get; }

		/// <summary>
		/// 	Gets the duration of the measurement.
		/// </summary>
		/// <value>
		/// 	The duration.
		/// </value>
		public TimeSpan Duration { get; }
	}
}
