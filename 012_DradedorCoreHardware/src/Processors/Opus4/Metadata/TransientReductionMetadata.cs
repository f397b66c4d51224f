namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    /// <summary>
    /// Only SuppressionTimeInMs has a non-zero default (50 ms). The other fields start at 0 or the
    /// enum's zero value.
    /// </summary>
    public class TransientReductionMetadata
    {
        public uint SuppressionTimeInMs { get; set; } = 50;
        public TrOperationMode OperationMode { get; set; }
        public uint DetectorSensitivity { get; set; }
        public uint SuppressionExtend { get; set; }
        public uint FadingMode { get; set; }
    }
}
