using System.Numerics;
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Modules;
using Dradedor.SignalProcessing.Asp2.Metadata;

namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    public partial class DspSystemBankParameterSet : Bank
    {
        /// <summary>
        /// Fills this bank from the metadata by handing it to each system module in turn, after the
        /// parameterless constructor has run.
        /// </summary>
        public DspSystemBankParameterSet(DspSystemBankMetadata metadata) : this()
        {
            DspSystemDefaultsModule.Assemble(metadata.Defaults, this);
            DspSystemInputExpanderModule.Assemble(metadata.InputExpander, this);
            // Beam forming is assembled from the defaults metadata, not from a beam forming
            // section of its own.
            DspSystemBeamFormingModule.Assemble(metadata.Defaults, this);
            // Data logging reads the defaults and acoustic-mechanical stimulation metadata as well
            // as its own.
            DspSystemDataLoggingModule.Assemble(metadata.DataLogging, metadata.Defaults, metadata.AcousticMechanicalStimulation, this);
            DspSystemAcousticMechanicalStimulationModule.Assemble(metadata.AcousticMechanicalStimulation, metadata.Defaults, this);
            DspSystemSignalClassificationModule.Assemble(metadata.SignalClassification, this);
        }
    }
}
