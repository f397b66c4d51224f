/*
 * Holds a single setting, the microphone shaping filter mode, which defaults to NORMAL.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class DspSettingMicrophoneShapingFilterMetadata
    {
        #region Properties

        public MsfOperationMode OperationMode { get; set; } = MsfOperationMode.NORMAL;

        #endregion Properties
    }
}
