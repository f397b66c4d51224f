/*
 * Builds a complete program bank from metadata in two phases. The private constructor creates the
 * root bank, which has no parent, then its twelve parameter-set sub-banks and an overall CRC-16
 * checksum, all in a fixed order with this bank as parent. The public constructor then runs each
 * module's Assemble method in turn, handing each one parts of the metadata and the sub-banks it
 * works on. One ProgramBankInternals instance is created per build and shared by the modules from
 * channel processing through zero crossing.
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.Modules;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    public class ProgramBankParameterSet : Bank
    {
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

        public ProgramBankParameterSet(ProgramBankMetadata metadata)
            : this()
        {
            // Created fresh for each build and passed to the ChannelProcessing, FilterBank,
            // NoiseReduction, FrontEndInteractions, TransientReduction and ZeroCrossing modules,
            // in that call order. Keep that order when moving calls or adding new ones that take
            // it.
            ProgramBankInternals programBankInternals = new ProgramBankInternals();
            // The defaults module runs before every other module, so if a later module sets a
            // field also set here, the later value is the one kept.
            DefaultsModule.Assemble(metadata.Stimulation, outsideParameters, agcRcParameters, controlParameters, datawordGeneratorParameters, gatingParameters, cfsParameters);
            AgcModule.Assemble(metadata.AutomaticGainControl, agcRcParameters);
            ChannelProcessingModule.Assemble(metadata.ChannelProcessing, metadata.FilterBank, metadata.NoiseReduction, metadata.TransientReduction, programBankInternals, filterBankParameters, controlParameters, zeroCrossingParameters);
            FilterBankModule.Assemble(programBankInternals, filterBankParameters, noiseReductionParameters);
            NoiseReductionModule.Assemble(metadata.NoiseReduction, programBankInternals, noiseReductionParameters, filterBankParameters);
            FrontEndInteractionsModule.Assemble(metadata.NoiseReduction, programBankInternals, filterBankParameters, noiseReductionParameters, zeroCrossingParameters, envelopeCalculationParameters);
            TransientReductionModule.Assemble(metadata.TransientReduction, metadata.AutomaticGainControl, metadata.NoiseReduction, programBankInternals, agcRcParameters, transientReductionParameters, filterBankParameters, noiseReductionParameters, envelopeCalculationParameters);
            ZeroCrossingModule.Assemble(metadata.ZeroCrossing, programBankInternals, filterBankParameters, noiseReductionParameters, zeroCrossingParameters);
            CicModule.Assemble(metadata.Cic, controlParameters);
            StimulationModule.Assemble(metadata.Stimulation, metadata.Maplaw, controlParameters, datawordGeneratorParameters);
            MaplawModule.Assemble(metadata.Maplaw, metadata.FilterBank, metadata.AutomaticGainControl, metadata.Stimulation, controlParameters, datawordGeneratorParameters, agcRcParameters, outsideParameters);
            DatawordGeneratorModule.Assemble(metadata.Stimulation, datawordGeneratorParameters);
        }

        private ProgramBankParameterSet()
            : base(null)
        {
            // Each sub-bank is constructed here with this bank as parent, so reordering these
            // lines changes the order in which they are built against it.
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
            // The overall checksum is created last, after every sub-bank, and starts at offset 0.
            checksumAll = new Crc16CcittChecksum(this, 0, 2337, 4129, 65535);
        }
    }
}
