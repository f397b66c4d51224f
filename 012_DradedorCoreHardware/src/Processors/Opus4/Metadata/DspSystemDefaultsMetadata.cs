/*
 * Holds system default flags, equal weights for the front and back microphones, and a fitting
 * timeout of 60e3 ms, which is 60 seconds.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class DspSystemDefaultsMetadata
	{
		#region Properties

		public bool Opus3Legacy { get; set; }

		public bool UseTheseAdcGfWeights { get; set; }

		public double AdcGfWeightFrontMic { get; set; } = 0.7942999601364136;

		public double AdcGfWeightBackMic { get; set; } = 0.7942999601364136;

		public double FittingTimeout_ms { get; set; } = 60e3;

		public bool GenerateFactorySettings { get; set; }

		#endregion
	}
}
