/*
 * Groups one instance of each system-level DSP metadata section. Each is created by a getter-only
 * initializer, so it exists from construction and cannot be replaced. Unlike DspSettingMetadata,
 * it has no wind noise reduction or microphone shaping filter section.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class DspSystemBankMetadata
	{
		#region Properties

		public DspSystemDefaultsMetadata DefaultsMetadata { get; } = new DspSystemDefaultsMetadata();

		public DspSystemInputExpanderMetadata InputExpanderMetadata { get; } = new DspSystemInputExpanderMetadata();

		public DspSystemBeamFormingMetadata BeamFormingMetadata { get; } = new DspSystemBeamFormingMetadata();

		public DspSystemDataLoggingMetadata DataLoggingMetadata { get; } = new DspSystemDataLoggingMetadata();

		public DspSystemAcousticMechanicalStimulationMetadata AcousticMechanicalStimulationMetadata { get; } = new DspSystemAcousticMechanicalStimulationMetadata();

		public DspSystemSignalClassificationMetadata SignalClassificationMetadata { get; } = new DspSystemSignalClassificationMetadata();

		#endregion
	}
}
