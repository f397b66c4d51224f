/*
 * Holds system data logging settings. Logging is on by default, with battery-low checks on, event
 * count percentages of 40 and 1, and a long-term input power smoothing constant of 100 hours.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class DspSystemDataLoggingMetadata
    {
        #region Properties

        public bool BatteryLowCheck { get; set; } = true;

        public double EventCountPercentage_p { get; set; } = 40;

        public double EventCountWnrPercentage_p { get; set; } = 1;

        public double LongTermInputPowerSmoothingTimeConstant_hours { get; set; } = 100;

        public bool OperationMode { get; set; } = true;

        #endregion Properties
    }
}
