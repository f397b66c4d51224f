/*
 * Holds default flags for a DSP setting, all off at first, plus a bimodal CI delay of 7.0 ms.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class DspSettingDefaultsMetadata
	{
		#region Properties

		public bool GenerateFactorySettings { get; set; }

		public bool TelecoilAlwaysOff { get; set; }

		public bool IgnoreDigitalStreaming { get; set; }

		public bool BimodalDevice { get; set; }

		public double BimodalCiDelay_ms { get; set; } = 7.0;

		#endregion
	}
}
