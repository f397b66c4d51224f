/*
 * Holds general device defaults: a bimodal CI delay of 7 ms, preamp, booster and mixing choices
 * for the ME1550 input and the telecoil, and flags for factory settings, streaming, clock
 * minimising and telecoil disabling. The two inputs differ only in preamp gain, 18 dB against 12
 * dB, while both boosters start at 0 dB.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class DspSettingDefaultsMetadata
    {
        #region Properties

        public double BimodalCiDelay_ms { get; set; } = 7;

        public bool BimodalDevice { get; set; } = false;

        public BoostGain Me1550DaiBooster { get; set; } = BoostGain.BOOSTGAIN_0DB;

        public PreampGain Me1550DaiPreampGain { get; set; } = PreampGain.PGAIN_18DB;

        public MixInputSignals Me1550MixInputSignals { get; set; } = MixInputSignals.MIXED;

        public bool GenerateFactorySettings { get; set; } = false;

        public bool IgnoreDigitalStreaming { get; set; } = false;

        public bool MinimizeDspClockFrequencies { get; set; } = true;

        public PreampGain TelecoilPreampGain { get; set; } = PreampGain.PGAIN_12DB;

        public BoostGain TelecoilBooster { get; set; } = BoostGain.BOOSTGAIN_0DB;

        public bool TelecoilAlwaysOff { get; set; } = false;

        #endregion Properties
    }
}
