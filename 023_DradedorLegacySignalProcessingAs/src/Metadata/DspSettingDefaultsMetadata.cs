using Dradedor.Legacy.SignalProcessing.Asp2.Utility;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Metadata for DSPSetting's Defaults.
    /// </summary>
    public class DspSettingDefaultsMetadata
    {
        /// <summary>Original name: GenerateFactorySettings</summary>
        public bool GenerateFactorySettings { get; set; } = false;

        /// <summary>Original name: BBCD_telecoil_preampGain_dB</summary>
        public PreampGain TelecoilPreampGain { get; set; } = PreampGain.PGAIN_12DB;

        /// <summary>Original name: BBCD_telecoil_booster_dB</summary>
        public BoostGain TelecoilBooster { get; set; } = BoostGain.BOOSTGAIN_0DB;

        /// <summary>Original name: BBCD_telecoil_alwaysOff</summary>
        public bool TelecoilAlwaysOff { get; set; } = false;

        /// <summary>Original name: BBCD_ignoreDigitalStreaming</summary>
        public bool IgnoreDigitalStreaming { get; set; } = false;

        /// <summary>Original name: BBCD_bimodalDevice</summary>
        public bool BimodalDevice { get; set; } = false;

        /// <summary>Original name: BBCD_bimodalCIDelay_ms</summary>
        public double BimodalCiDelay_ms { get; set; } = 7;

        /// <summary>Original name: ME1550_DAI_preampGain_dB</summary>
        public PreampGain Me1550DaiPreampGain { get; set; } = PreampGain.PGAIN_18DB;

        /// <summary>Original name: ME1550_DAI_booster_dB</summary>
        public BoostGain Me1550DaiBooster { get; set; } = BoostGain.BOOSTGAIN_0DB;

        /// <summary>Original name: ME1550_MixInputSignals</summary>
        public MixInputSignals Me1550MixInputSignals { get; set; } = MixInputSignals.MIXED;
    }
}
