using System.Numerics;
using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Opus4.Modules;
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;

namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets
{
    public partial class DspSystemBankParameterSet : Bank
    {
        /// <summary>
        /// Fills this bank from the metadata by handing it to each system module in turn, after the
        /// parameterless constructor has run.
        /// </summary>
        public DspSystemBankParameterSet(DspSystemBankMetadata metadata) : this()
        {
            DspSystemDefaultsModule.Assemble(metadata.DefaultsMetadata, this);
            DspSystemInputExpanderModule.Assemble(metadata.InputExpanderMetadata, this);
            // Beam forming is assembled from the defaults metadata, not from a beam forming
            // section of its own.
            DspSystemBeamFormingModule.Assemble(metadata.DefaultsMetadata, this);
            // Data logging reads the defaults and acoustic-mechanical stimulation metadata as well
            // as its own.
            DspSystemDataLoggingModule.Assemble(metadata.DataLoggingMetadata, metadata.DefaultsMetadata, metadata.AcousticMechanicalStimulationMetadata, this);
            DspSystemAcousticMechanicalStimulationModule.Assemble(metadata.AcousticMechanicalStimulationMetadata, metadata.DefaultsMetadata, this);
            DspSystemSignalClassificationModule.Assemble(metadata.SignalClassificationMetadata, this);
        }
    }
}
