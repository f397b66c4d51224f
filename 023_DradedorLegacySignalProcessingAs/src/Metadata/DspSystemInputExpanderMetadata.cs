namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Metadata for DSPSetting's InputExpander.
    /// </summary>
    public class DspSystemInputExpanderMetadata
    {
        /// <summary>
        /// This is the lowest input power, in dB SPL, that the input power estimation will report.
        /// </summary>
        public double InputPowerEstimationMinPow_dBSPL { get; set; } = 28.400093567170046;
    }
}
