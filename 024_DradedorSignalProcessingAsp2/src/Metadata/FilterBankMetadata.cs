/*
 * Holds twelve band edges in two parallel arrays. Each band's maximum equals the next band's
 * minimum, so together the bands cover 100 to 8500 without gaps or overlaps.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class FilterBankMetadata
    {
        #region Properties

        public uint[] MaximumFrequency { get; set; } = new uint[12] { 198, 325, 491, 710, 999, 1383, 1893, 2574, 3483, 4698, 6323, 8500 };
        public uint[] MinimumFrequency { get; set; } = new uint[12] { 100, 198, 325, 491, 710, 999, 1383, 1893, 2574, 3483, 4698, 6323 };

        #endregion Properties
    }
}
