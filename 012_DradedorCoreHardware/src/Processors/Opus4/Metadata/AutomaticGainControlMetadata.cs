/*
 * Holds gain control sensitivity bounds and a compression ratio, defaulting to a 0 to 100 range, a
 * start of 75 and a ratio of 3.0.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class AutomaticGainControlMetadata
	{
		#region Properties

		public uint SensitivityMinimum { get; set; }

		public double CompressionRatio { get; set; } = 3.0;

		public uint SensitivityDefault { get; set; } = 75;

		public uint SensitivityMaximum { get; set; } = 100;

		#endregion
	}
}
