/*
 * Holds input expander settings for the microphone and the telecoil as parallel attack, ratio,
 * release and threshold values, and the expander is off by default. The two paths share every
 * default except the threshold, which is 38.4 for the microphone and 48.4 for the telecoil. Both
 * ratios evaluate to 0.5.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class DspSettingInputExpanderMetadata
    {
        #region Properties

        public double MicAttack_ms { get; set; } = 0;
        public double MicRatio_dBInOvrdBOut { get; set; } = 1.0 / 2;
        public double MicRelease_ms { get; set; } = 160;
        public double MicThreshold_dBSPL { get; set; } = 38.4;

        public bool OperationMode { get; set; } = false;

        public double TelecoilAttack_ms { get; set; } = 0;
        public double TelecoilRatio_dBInOvrdBOut { get; set; } = 1.0 / 2;
        public double TelecoilRelease_ms { get; set; } = 160;
        public double TelecoilThreshold_dBSPL { get; set; } = 48.4;

        #endregion Properties
    }
}
