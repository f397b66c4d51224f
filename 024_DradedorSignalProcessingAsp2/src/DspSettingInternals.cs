/*
 * Plain settings bag: every flag starts false and Me1550MicLevelForDai_p starts at 100.0 until it
 * is set.
 */
namespace Dradedor.SignalProcessing.Asp2
{
    internal class DspSettingInternals
    {
        public bool BeamFormingEnabled { get; set; }

        public bool InputExpanderEnabled { get; set; }

        public bool WindNoiseReductionEnabled { get; set; }

        public bool OmniOnBackMicrophone { get; set; }

        public double Me1550MicLevelForDai_p { get; set; } = 100.0;

        public bool Me1550NotOpus4 { get; set; }
    }
}
