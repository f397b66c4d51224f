/*
 * Lists band edges for twelve channels. Each channel's maximum equals the next channel's minimum,
 * so the bands cover 100 to 8500 with no gaps.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class FilterBankMetadata
	{
		#region Properties

		public uint[] MinimumFrequency { get; set; } = { 100, 198, 325, 491, 710, 999, 1383, 1893, 2574, 3483, 4698, 6323 };

		public uint[] MaximumFrequency { get; set; } = { 198, 325, 491, 710, 999, 1383, 1893, 2574, 3483, 4698, 6323, 8500 };

		#endregion
	}
}
