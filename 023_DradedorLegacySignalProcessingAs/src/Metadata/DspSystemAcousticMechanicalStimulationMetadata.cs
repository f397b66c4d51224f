namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Metadata for DSPSystem's AcousticMechanicalStimulation.
    /// </summary>
    public class DspSystemAcousticMechanicalStimulationMetadata
    {
        /// <summary>Original name: AMS_operationMode</summary>
        public AmsOperationMode OperationMode { get; set; } = AmsOperationMode.SevenBandsLegacy;

        /// <summary>Original name: AMS_FadeMaximumOutputPower</summary>
        public bool FadeMaximumOutputPower { get; set; } = false;
    }
}
