namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Metadata for DSP System.
    /// </summary>
    public class DspSystemBankMetadata
    {
        /// <summary>
        /// These are the system-wide counterparts of the per-setting metadata. Each is created once
        /// and changed in place.
        /// </summary>
        public DspSystemDefaultsMetadata Defaults { get; } = new DspSystemDefaultsMetadata();
        public DspSystemInputExpanderMetadata InputExpander { get; } = new DspSystemInputExpanderMetadata();
        public DspSystemBeamFormingMetadata BeamForming { get; } = new DspSystemBeamFormingMetadata();
        /// <summary>
        /// Original name: dataLogging.
        /// </summary>
        public DspSystemDataLoggingMetadata DataLogging { get; } = new DspSystemDataLoggingMetadata();
        /// <summary>
        /// Original name: ams.
        /// </summary>
        public DspSystemAcousticMechanicalStimulationMetadata AcousticMechanicalStimulation { get; } = new DspSystemAcousticMechanicalStimulationMetadata();
        /// <summary>
        /// Original name: sc.
        /// </summary>
        public DspSystemSignalClassificationMetadata SignalClassification { get; } = new DspSystemSignalClassificationMetadata();
    }
}
