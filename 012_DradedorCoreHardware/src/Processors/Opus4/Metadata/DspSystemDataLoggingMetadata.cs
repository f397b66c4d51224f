/*
 * Holds system data logging settings: logging and battery-low checks on, a 100-hour smoothing
 * constant, and event count percentages of 40 and 1.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class DspSystemDataLoggingMetadata
	{

		#region Properties

		public bool BatteryLowCheck { get; set; } = true;

		public double LongTermInputPowerSmoothingTimeConstant_hours { get; set; } = 100;

		public double EventCountPercentage_p { get; set; } = 40;

		public double EventCountWnrPercentage_p { get; set; } = 1;

		public bool OperationMode { get; set; } = true;

		#endregion
	}
}
