/*
 * Holds automatic gain control defaults: a compression ratio of 3 and a sensitivity that starts at
 * 75 within a range of 0 to 100.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class AutomaticGainControlMetadata
    {
        #region Properties

        public double CompressionRatio { get; set; } = 3;
        public uint SensitivityDefault { get; set; } = 75;
        public uint SensitivityMaximum { get; set; } = 100;
        public uint SensitivityMinimum { get; set; } = 0;

        #endregion Properties
    }
}
