/*
 * Groups one instance of each per-setting DSP metadata section into one object. Each section is
 * created eagerly by a getter-only initializer. None is ever null, and none can be replaced, only
 * changed in place.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class DspSettingMetadata
	{
		#region Properties

		public DspSettingDefaultsMetadata DefaultsMetadata { get; } = new DspSettingDefaultsMetadata();

		public DspSettingInputExpanderMetadata InputExpanderMetadata { get; } = new DspSettingInputExpanderMetadata();

		public DspSettingBeamFormingMetadata BeamFormingMetadata { get; } = new DspSettingBeamFormingMetadata();

		public DspSettingWindNoiseReductionMetadata WindNoiseReductionMetadata { get; } = new DspSettingWindNoiseReductionMetadata();

		public DspSettingMicrophoneShapingFilterMetadata MicrophoneShapingFilterMetadata { get; } = new DspSettingMicrophoneShapingFilterMetadata();

		public DspSettingDataLoggingMetadata DataLoggingMetadata { get; } = new DspSettingDataLoggingMetadata();

		/// <summary>
		/// Creating this runs the stimulation constructor, which fills the compressor, output limit
		/// and noise reduction arrays.
		/// </summary>
		public DspSettingAcousticMechanicalStimulationMetadata AcousticMechanicalStimulationMetadata { get; } = new DspSettingAcousticMechanicalStimulationMetadata();
		
		public DspSettingSignalClassificationMetadata SignalClassificationMetadata { get; } = new DspSettingSignalClassificationMetadata();

		#endregion
	}
}
