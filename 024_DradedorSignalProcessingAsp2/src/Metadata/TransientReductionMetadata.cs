namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Transient reduction defaults: off, with a suppression time of 50 ms.
    /// </summary>
    public class TransientReductionMetadata
    {
        public TrOperationMode OperationMode { get; set; } = TrOperationMode.Off;
        public uint DetectorSensitivity { get; set; }
        public uint SuppressionExtend { get; set; }
        public uint SuppressionTime_ms { get; set; } = 50;
        public uint FadingMode { get; set; }
    }
}
