/*
 * Holds noise reduction settings: six harmonic coding modes, twelve set selectors, twelve gain
 * flags and three-element SNR and gain limits. By default each of the three entries has an SNR
 * window of -8 to 4 and gains from -6 to 0, and gain is applied on every channel.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class NoiseReductionMetadata
	{
		#region Properties

		public NrOperationMode OperationMode { get; set; }

		public uint SnrMode { get; set; }

		public uint GainSmoothingMode { get; set; }

		public uint[] HarmonicCodingMode { get; } = new uint[6];

		public uint ScnrRate { get; set; } = 149;

		public uint LpFilterCutoffFrequency { get; set; } = 70;

		public uint[] SetSel { get; } = new uint[12];

		public int[] SnrMin { get; } = { -8, -8, -8 };

		public int[] SnrMax { get; } = { 4, 4, 4 };

		public int[] GainMin { get; } = { -6, -6, -6 };

		public int[] GainMax { get; } = new int[3];

		public uint FadingMode { get; set; } = 5;

		public bool[] ApplicationOfGain { get; } = { true, true, true, true, true, true, true, true, true, true, true, true };

		#endregion
	}
}
