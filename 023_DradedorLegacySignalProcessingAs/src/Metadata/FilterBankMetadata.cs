namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>FilterBank's MetaData.</summary>
    public class FilterBankMetadata
    {
        /// <summary>Original name: Fžunten in integers.fbc</summary>
        public uint[] MinimumFrequency { get; set; } = new uint[] { 100, 198, 325, 491, 710, 999, 1383, 1893, 2574, 3483, 4698, 6323 };

        /// <summary>Original name: Fžoben in integers.fbc</summary>
        public uint[] MaximumFrequency { get; set; } = new uint[] { 198, 325, 491, 710, 999, 1383, 1893, 2574, 3483, 4698, 6323, 8500 };
    }
}
