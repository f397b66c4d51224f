/*
 * Groups eight DSP setting sections into one object. Each section is created together with the
 * owning instance and exposed through a get-only property, so its reference cannot be swapped
 * while the section's own values stay editable. Two instances of this class never share a section
 * object.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class DspSettingMetadata
    {
        #region Properties

        public DspSettingAcousticMechanicalStimulationMetadata AcousticMechanicalStimulation { get; } = new DspSettingAcousticMechanicalStimulationMetadata();
        public DspSettingBeamFormingMetadata BeamForming { get; } = new DspSettingBeamFormingMetadata();
        public DspSettingDataLoggingMetadata DataLogging { get; } = new DspSettingDataLoggingMetadata();
        public DspSettingDefaultsMetadata Defaults { get; } = new DspSettingDefaultsMetadata();
        public DspSettingInputExpanderMetadata InputExpander { get; } = new DspSettingInputExpanderMetadata();
        public DspSettingMicrophoneShapingFilterMetadata MicrophoneShapingFilter { get; } = new DspSettingMicrophoneShapingFilterMetadata();
        public DspSettingSignalClassificationMetadata SignalClassification { get; } = new DspSettingSignalClassificationMetadata();
        public DspSettingWindNoiseReductionMetadata WindNoiseReduction { get; } = new DspSettingWindNoiseReductionMetadata();

        #endregion Properties
    }
}
