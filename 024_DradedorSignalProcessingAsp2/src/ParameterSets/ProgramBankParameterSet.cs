/*
 * Builds the parameter image for one program from ProgramBankMetadata. The private constructor
 * creates each parameter-set sub-bank with this bank as parent, ending with two checksum children.
 * The public constructor then hands those sub-banks, selected metadata sections and a shared
 * ProgramBankInternals object to a fixed series of module Assemble calls that fill in the field
 * values.
 */
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Banks.Field;
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.Modules;
using Dradedor.SignalProcessing.Asp2.Utility;

// ReSharper disable InconsistentNaming

namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    public class ProgramBankParameterSet : Bank
    {
        /// <summary>
        /// The parameter-set sub-banks are private and are reached only through the Assemble calls
        /// below, which receive them as arguments.
        /// </summary>
        private readonly AgcRcParameterSet agcRcParameters;

        private readonly FilterBankParameterSet filterBankParameters;

        private readonly NoiseReductionParameterSet noiseReductionParameters;

        private readonly EnvelopeCalculationParameterSet envelopeCalculationParameters;

        private readonly TransientReductionParameterSet transientReductionParameters;

        private readonly GatingParameterSet gatingParameters;

        private readonly ZeroCrossingParameterSet zeroCrossingParameters;

        private readonly CfsParameterSet cfsParameters;

        private readonly ControlParameterSet controlParameters;

        private readonly DatawordGeneratorParameterSet datawordGeneratorParameters;

        private readonly OutsideParameterSet outsideParameters;

        private readonly ChecksumStaticParameterSet checkSumStatic;

        private readonly Crc16CcittChecksum checksumAll;

        /// <summary>
        /// Chaining to this() first means every sub-bank exists before any module writes to it.
        /// </summary>
        public ProgramBankParameterSet(ProgramBankMetadata metadata) : this()
        {
            // One ProgramBankInternals instance is passed to the six modules that take it,
            // starting with ChannelProcessingModule, so it is shared state across those calls;
            // keep their relative order when adding or moving a module.
            ProgramBankInternals programData = new ProgramBankInternals();

            // DefaultsModule runs first and touches six sets. Four of them, agcRc, control,
            // datawordGenerator and outside, are passed again to later modules such as AgcModule,
            // StimulationModule and MaplawModule.
            DefaultsModule.Assemble(metadata.Stimulation, outsideParameters, agcRcParameters, controlParameters, datawordGeneratorParameters, gatingParameters, cfsParameters);
            AgcModule.Assemble(metadata.AutomaticGainControl, agcRcParameters);
            ChannelProcessingModule.Assemble(metadata.ChannelProcessing, metadata.FilterBank, metadata.NoiseReduction, metadata.TransientReduction, programData, filterBankParameters, controlParameters, zeroCrossingParameters);
            FilterBankModule.Assemble(programData, filterBankParameters, noiseReductionParameters);
            NoiseReductionModule.Assemble(metadata.NoiseReduction, programData, noiseReductionParameters, filterBankParameters);
            FrontEndInteractionsModule.Assemble(metadata.NoiseReduction, programData, filterBankParameters, noiseReductionParameters, zeroCrossingParameters, envelopeCalculationParameters);
            TransientReductionModule.Assemble(metadata.TransientReduction, metadata.AutomaticGainControl, metadata.NoiseReduction, programData, agcRcParameters, transientReductionParameters, filterBankParameters, noiseReductionParameters, envelopeCalculationParameters);
            ZeroCrossingModule.Assemble(metadata.ZeroCrossing, programData, filterBankParameters, noiseReductionParameters, zeroCrossingParameters);
            CicModule.Assemble(metadata.Cic, controlParameters);
            StimulationModule.Assemble(metadata.Stimulation, metadata.Maplaw, controlParameters, datawordGeneratorParameters);
            MaplawModule.Assemble(metadata.Maplaw, metadata.FilterBank, metadata.AutomaticGainControl, metadata.Stimulation, controlParameters, datawordGeneratorParameters, agcRcParameters, outsideParameters);
            DatawordGeneratorModule.Assemble(metadata.Stimulation, datawordGeneratorParameters);
        }

        /// <summary>
        /// Passing null to the base makes this the root bank. The sub-banks are created with this
        /// as parent in the order written, with the static checksum set and the CRC created after
        /// every parameter set.
        /// </summary>
        private ProgramBankParameterSet() : base(null)
        {
            agcRcParameters = new AgcRcParameterSet(this);
            filterBankParameters = new FilterBankParameterSet(this);
            noiseReductionParameters = new NoiseReductionParameterSet(this);
            envelopeCalculationParameters = new EnvelopeCalculationParameterSet(this);
            transientReductionParameters = new TransientReductionParameterSet(this);
            gatingParameters = new GatingParameterSet(this);
            zeroCrossingParameters = new ZeroCrossingParameterSet(this);
            cfsParameters = new CfsParameterSet(this);
            controlParameters = new ControlParameterSet(this);
            datawordGeneratorParameters = new DatawordGeneratorParameterSet(this);
            outsideParameters = new OutsideParameterSet(this);
            checkSumStatic = new ChecksumStaticParameterSet(this);
            // 0x1021 is the CRC-16-CCITT generator polynomial; the other three values are passed
            // through as given.
            checksumAll = new Crc16CcittChecksum(this, 0x0000, 0x0921, 0x1021, 0xFFFF);
        }
    }
}
