/*
 * Holds beam-forming settings, defaulting to Natural mode, a High automatic level threshold and -6
 * dB omni attenuation for both Abf and Fbf.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class DspSettingBeamFormingMetadata
	{
		#region Properties

		public BfOperationMode OperationMode { get; set; } = BfOperationMode.Natural;

		public bool AbfAutoPowPos { get; set; }

		public BfAbfAutoLevelThreshold AbfAutoLevelThreshold { get; set; } = BfAbfAutoLevelThreshold.High;

		public bool OmniOnBackMic { get; set; }

		public double AbfOmniAttenuation_dB { get; set; } = -6;

		public double FbfOmniAttenuation_dB { get; set; } = -6;

		#endregion
	}
}
