namespace Dradedor.SignalProcessing.Asp2
{
    /// <summary>
    /// DSP setting members and applied defaults that are not part of the DSP setting.
    /// </summary>
    internal class DspSettingInternals
    {
        public bool BeamFormingEnabled { get; set; }
        public bool InputExpanderEnabled { get; set; }
        public bool WindNoiseReductionEnabled { get; set; }
        public bool OmniOnBackMicrophone { get; set; }
        /// <summary>Microphone level of the first speech-in-noise test, kept to re-run it [dB_p].</summary>
        public double Me1550MicLevelForDai_p { get; set; } = 100.0;
        /// <summary>True when not an Opus4 (no LOC, with WNR and twincom).</summary>
        public bool Me1550NotOpus4 { get; set; }
    }
}
