namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>AutomaticGainControl's MetaData.</summary>
    public class AutomaticGainControlMetadata
    {
        /// <summary>Original name: CLASS_SPEEDS-GAIN</summary>
        public double CompressionRatio { get; set; } = 3;

        /// <summary>Original name: AGC_sensi_default</summary>
        public uint SensitivityDefault { get; set; } = 75;

        /// <summary>Original name: AGC_sensi_min</summary>
        public uint SensitivityMinimum { get; set; } = 0;

        /// <summary>Original name: AGC_sensi_max</summary>
        public uint SensitivityMaximum { get; set; } = 100;
    }
}
