namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Metadata for DSPSystem's Defaults.
    /// </summary>
    public class DspSystemDefaultsMetadata
    {
        /// <summary>Original name: GenerateFactorySettings</summary>
        public bool GenerateFactorySettings { get; set; } = false;

        /// <summary>Original name: ME1550_Opus3Legacy</summary>
        public bool Opus3Legacy { get; set; } = false;

        /// <summary>
        /// SoundProcessor_OPUS3LEGACY seems to have some relation to it.
        ///
        /// Original name: ME1550_NotOpus4
        /// </summary>
        public bool Me1550NotOpus4 { get; set; } = false;

        /// <summary>Original name: ME1550_onNonDefaultEar</summary>
        public bool Me1550OnNonDefaultEar { get; set; } = false; // Override input for both MEMS

        /// <summary>Original name: ADC_GF_useTheseWeights</summary>
        public bool UseTheseAdcGfWeights { get; set; } = true;

        /// <summary>Original name: ADC_GF_weightFrontMic</summary>
        public double AdcGfWeightFrontMic { get; set; } = 0.7942999601364136;

        /// <summary>Original name: ADC_GF_weightBackMic</summary>
        public double AdcGfWeightBackMic { get; set; } = 0.7942999601364136;

        /// <summary>
        /// Timeout in terms of activity on the fitting-path.
        /// Original name: FittingTimeoutMs
        /// </summary>
        public double FittingTimeout_ms { get; set; } = 60_000;
    }
}
