namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Metadata for DSPSetting's MicrophoneShapingFilter.
    /// </summary>
    public class DspSettingMicrophoneShapingFilterMetadata
    {
        /// <summary>Original name: MSF.OperationMode</summary>
        public MsfOperationMode OperationMode { get; set; } = MsfOperationMode.NORMAL;
    }
}
