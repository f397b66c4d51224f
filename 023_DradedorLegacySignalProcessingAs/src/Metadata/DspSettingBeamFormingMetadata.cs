namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Metadata for DSPSetting's BeamForming.
    /// </summary>
    public class DspSettingBeamFormingMetadata
    {
        /// <summary>Original name: BF.OperationMode</summary>
        public BfOperationMode OperationMode { get; set; } = BfOperationMode.Natural;

        /// <summary>Original name: BF.AbfAuto_threshold</summary>
        public BfAbfAutoLevelThreshold AbfAutoLevelThreshold { get; set; } = BfAbfAutoLevelThreshold.High;

        /// <summary>Original name: BF.AbfSpecial_OmniAttenuation</summary>
        public double AbfOmniAttenuation_dB { get; set; } = -6;

        /// <summary>Original name: BF.FbfSpecial_OmniAttenuation</summary>
        public double FbfOmniAttenuation_dB { get; set; } = -6;

        /// <summary>Original name: BF.AbfAutoPowPos</summary>
        public bool AbfAutoPowPos { get; set; } = false;

        /// <summary>Original name: BF.OmniOnBackMic</summary>
        public bool OmniOnBackMic { get; set; } = false;
    }
}
