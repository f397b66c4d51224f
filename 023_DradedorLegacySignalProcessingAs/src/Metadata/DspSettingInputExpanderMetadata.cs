namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Metadata for DSPSetting's InputExpander.
    /// Please refer to the InputExpanderInterface interface for further details.
    /// </summary>
    public class DspSettingInputExpanderMetadata
    {
        /// <summary>Original name: InputExpanderMic_OperationMode</summary>
        public bool OperationMode { get; set; } = false;

        /// <summary>Original name: InputExpanderMic_AttackTime_ms</summary>
        public double MicAttack_ms { get; set; } = 0;

        /// <summary>Original name: InputExpanderMic_ReleaseTime_ms</summary>
        public double MicRelease_ms { get; set; } = 160;

        /// <summary>Original name: InputExpanderMic_Threshold_dBSPL</summary>
        public double MicThreshold_dBSPL { get; set; } = 38.4;

        /// <summary>Original name: InputExpanderMic_Ratio</summary>
        public double MicRatio_dBInOvrdBOut { get; set; } = 0.5;

        /// <summary>Original name: InputExpanderTelecoil_AttackTime_ms</summary>
        public double TelecoilAttack_ms { get; set; } = 0;

        /// <summary>Original name: InputExpanderTelecoil_ReleaseTime_ms</summary>
        public double TelecoilRelease_ms { get; set; } = 160;

        /// <summary>Original name: InputExpanderTelecoil_Threshold_dBSPL</summary>
        public double TelecoilThreshold_dBSPL { get; set; } = 48.4;

        /// <summary>Original name: InputExpanderTelecoil_Ratio</summary>
        public double TelecoilRatio_dBInOvrdBOut { get; set; } = 0.5;
    }
}
