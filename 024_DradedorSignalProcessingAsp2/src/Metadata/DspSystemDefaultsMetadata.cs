/*
 * Holds system defaults: the same ADC weight for the back and front microphones, a flag for using
 * those weights that starts true, a fitting timeout of 60 * 1000 = 60000 ms, and compatibility
 * flags that all start false.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class DspSystemDefaultsMetadata
    {
        #region Properties

        public double AdcGfWeightBackMic { get; set; } = 0.7942999601364136;

        public double AdcGfWeightFrontMic { get; set; } = 0.7942999601364136;

        public double FittingTimeout_ms { get; set; } = 60 * 1000;

        public bool GenerateFactorySettings { get; set; } = false;

        public bool Me1550NotOpus4 { get; set; } = false;

        public bool Me1550OnNonDefaultEar { get; set; } = false;

        public bool Opus3Legacy { get; set; } = false;

        public bool UseTheseAdcGfWeights { get; set; } = true;

        #endregion Properties
    }
}
