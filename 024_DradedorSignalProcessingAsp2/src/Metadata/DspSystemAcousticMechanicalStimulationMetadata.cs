/*
 * Holds system-level stimulation settings: SevenBandsLegacy mode by default, with output power
 * fading off.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class DspSystemAcousticMechanicalStimulationMetadata
    {
        #region Properties

        public bool FadeMaximumOutputPower { get; set; } = false;

        public AmsOperationMode OperationMode { get; set; } = AmsOperationMode.SevenBandsLegacy;

        #endregion Properties
    }
}
