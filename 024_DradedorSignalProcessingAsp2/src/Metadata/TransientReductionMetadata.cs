namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Only SuppressionTime_ms has a non-zero default (50 ms). The other fields start at 0 or the
    /// enum's zero value.
    /// </summary>
    public class TransientReductionMetadata
    {
        public uint SuppressionTime_ms { get; set; } = 50;
        public TrOperationMode OperationMode { get; set; }
        public uint DetectorSensitivity { get; set; }
        public uint SuppressionExtend { get; set; }
        public uint FadingMode { get; set; }
    }
}
