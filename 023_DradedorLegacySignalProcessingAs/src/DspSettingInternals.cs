using Dradedor.Legacy.SignalProcessing.Asp2.Utility;

namespace Dradedor.Legacy.SignalProcessing.Asp2
{
    /// <summary>
    /// DSP Setting members and applied defaults that are not part of DSPSetting.
    /// </summary>
    internal class DspSettingInternals
    {
        /// <summary>
        /// True if a beam forming module has been specified in the algorithm script
        /// </summary>
        public bool BeamFormingEnabled { get; set; } = false;

        /// <summary>
        /// True if input expander has been specified in the algorithm script
        /// </summary>
        public bool InputExpanderEnabled { get; set; } = false;

        /// <summary>
        /// True if wind noise reduction has been specified in the algorithm script
        /// </summary>
        public bool WindNoiseReductionEnabled { get; set; } = false;

        /// <summary>
        /// True if using omni on the back microphone.
        /// </summary>
        public bool OmniOnBackMicrophone { get; set; } = false;

        /// <summary>
        /// Microphone level for the first speech-in-noise test, stored to re-run the test if the user is not satisfied [dB_p]
        /// </summary>
        public double Me1550MicLevelForDai_p { get; set; } = 100.0;

        /// <summary>
        /// If true, NOT opus4 (no LOC, with WNR and twincom.
        /// </summary>
        public bool Me1550NotOpus4 { get; set; } = false;


    }
}
