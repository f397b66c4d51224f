namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Metadata for the DSP Settings.
    /// Derived from r_dspSettings, but some fields are neither DSP settings nor ASP settings:
    /// _factorySetting_, priorFitExists_
    ///
    /// Therefore, a custom type is used instead:
    /// </summary>
    public class DspSettingMetadata
    {
        /// <summary>
        /// All sub-settings are created once with the object and cannot be replaced; callers change
        /// them in place.
        /// </summary>
        public DspSettingDefaultsMetadata Defaults { get; } = new DspSettingDefaultsMetadata();
        /// <summary>
        /// Each sub-object sets its own defaults in its constructor or in its property
        /// initializers.
        /// </summary>
        public DspSettingInputExpanderMetadata InputExpander { get; } = new DspSettingInputExpanderMetadata();
        public DspSettingBeamFormingMetadata BeamForming { get; } = new DspSettingBeamFormingMetadata();
        public DspSettingWindNoiseReductionMetadata WindNoiseReduction { get; } = new DspSettingWindNoiseReductionMetadata();
        public DspSettingMicrophoneShapingFilterMetadata MicrophoneShapingFilter { get; } = new DspSettingMicrophoneShapingFilterMetadata();
        /// <summary>
        /// Original name: dataLogging.
        /// </summary>
        public DspSettingDataLoggingMetadata DataLogging { get; } = new DspSettingDataLoggingMetadata();
        /// <summary>
        /// Original name: ams.
        /// </summary>
        public DspSettingAcousticMechanicalStimulationMetadata AcousticMechanicalStimulation { get; } = new DspSettingAcousticMechanicalStimulationMetadata();
        /// <summary>
        /// Original name: sc.
        /// </summary>
        public DspSettingSignalClassificationMetadata SignalClassification { get; } = new DspSettingSignalClassificationMetadata();
    }
}
