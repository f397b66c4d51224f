namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// These are system-level data-logging settings. The event counts are given in percent.
    /// </summary>
    public class DspSystemDataLoggingMetadata
    {
        /// <summary>Original name: batteryLowCheck</summary>
        public bool BatteryLowCheck { get; set; } = true;

        /// <summary>Original name: LongTermInputPowerSmoothingTimeConstant_hours</summary>
        public double LongTermInputPowerSmoothingTimeConstant_hours { get; set; } = 100;

        /// <summary>Original name: eventCountPercent_p</summary>
        public double EventCountPercentage_p { get; set; } = 40;

        /// <summary>Original name: eventCountPercent_WNR_p</summary>
        public double EventCountWnrPercentage_p { get; set; } = 1;

        /// <summary>Original name: operationMode</summary>
        public bool OperationMode { get; set; } = true;
    }
}
