/*
 * Groups six system-level DSP sections into one object. Each section is created together with the
 * owner and exposed through a get-only property, so the references stay fixed for the owner's
 * lifetime while each section's values stay editable.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class DspSystemBankMetadata
    {
        public DspSystemAcousticMechanicalStimulationMetadata AcousticMechanicalStimulation { get; } = new DspSystemAcousticMechanicalStimulationMetadata();

        public DspSystemBeamFormingMetadata BeamForming { get; } = new DspSystemBeamFormingMetadata();

        public DspSystemDataLoggingMetadata DataLogging { get; } = new DspSystemDataLoggingMetadata();

        public DspSystemDefaultsMetadata Defaults { get; } = new DspSystemDefaultsMetadata();

        public DspSystemInputExpanderMetadata InputExpander { get; } = new DspSystemInputExpanderMetadata();

        public DspSystemSignalClassificationMetadata SignalClassification { get; } = new DspSystemSignalClassificationMetadata();
    }
}
