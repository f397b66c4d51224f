/*
 * Builds the bit-level image of one Opus4 program from a ProgramBankMetadata, as a root Bank whose
 * children are eleven parameter sets plus two checksum objects. The private constructor creates
 * every child set with this bank as its parent. The public constructor chains to it and then runs
 * a fixed sequence of module Assemble calls. Each call reads parts of the metadata and writes into
 * one or more of the shared sets. Several calls also share one ProgramBankInternals object, so a
 * module can see values that earlier calls left in it.
 */
using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Banks.Field;
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Hardware.Processors.Opus4.Modules;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets {
  public class ProgramBankParameterSet : Bank {
    readonly AgcRcParameterSet agcRcParameters;
    readonly FilterBankParameterSet filterBankParameters;
    readonly NoiseReductionParameterSet noiseReductionParameters;
    readonly EnvelopeCalculationParameterSet envelopeCalculationParameters;
    readonly TransientReductionParameterSet transientReductionParameters;
    readonly GatingParameterSet gatingParameters;
    readonly ZeroCrossingParameterSet zeroCrossingParameters;
    readonly CfsParameterSet cfsParameters;
    readonly ControlParameterSet controlParameters;
    readonly DatawordGeneratorParameterSet datawordGeneratorParameters;
    readonly OutsideParameterSet outsideParameters;
    readonly ChecksumStaticParameterSet checkSumStatic;
    readonly Crc16CcittChecksum checksumAll;

    /// <summary>
    /// Chains to this() first, so every parameter set exists before any Assemble call writes to it.
    /// The calls then run top to bottom. Because the same set objects are passed to several
    /// modules, a later call works on whatever earlier calls left in them. Reordering these calls
    /// can change the resulting image.
    /// </summary>
    public ProgramBankParameterSet(ProgramBankMetadata metadata) : this() {
      // Working object kept only for the length of this constructor and never stored in a field.
      // It is handed to the channel-processing, filter-bank, noise-reduction, front-end,
      // transient-reduction and zero-crossing modules in that order.
      ProgramBankInternals programBankInternals = new ProgramBankInternals();
      DefaultsModule.Assemble(metadata.StimulationMetadata, outsideParameters, agcRcParameters,
        controlParameters, datawordGeneratorParameters, gatingParameters, cfsParameters);
      AgcModule.Assemble(metadata.AutomaticGainControlMetadata, agcRcParameters);
      ChannelProcessingModule.Assemble(
        metadata.ChannelProcessingMetadata,
        metadata.FilterBankMetadata,
        metadata.NoiseReductionMetadata,
        metadata.TransientReductionMetadata,
        programBankInternals,
        filterBankParameters,
        controlParameters,
        zeroCrossingParameters);
      FilterBankModule.Assemble(programBankInternals, filterBankParameters, noiseReductionParameters);
      NoiseReductionModule.Assemble(
        metadata.NoiseReductionMetadata, programBankInternals, noiseReductionParameters, filterBankParameters);
      // Receives noise-reduction metadata together with four parameter sets. Some of those sets
      // were already written by the channel-processing, filter-bank and noise-reduction calls
      // above.
      FrontEndInteractionsModule.Assemble(metadata.NoiseReductionMetadata, programBankInternals,
        filterBankParameters, noiseReductionParameters, zeroCrossingParameters, envelopeCalculationParameters);
      TransientReductionModule.Assemble(
        metadata.TransientReductionMetadata,
        metadata.AutomaticGainControlMetadata,
        metadata.NoiseReductionMetadata,
        programBankInternals,
        agcRcParameters,
        transientReductionParameters,
        filterBankParameters,
        noiseReductionParameters,
        envelopeCalculationParameters);
      ZeroCrossingModule.Assemble(
        metadata.ZeroCrossingMetadata, programBankInternals, filterBankParameters, noiseReductionParameters, zeroCrossingParameters);
      CicModule.Assemble(metadata.CicMetadata, controlParameters);
      StimulationModule.Assemble(metadata.StimulationMetadata, metadata.MaplawMetadata,
        controlParameters, datawordGeneratorParameters);
      MaplawModule.Assemble(metadata.MaplawMetadata, metadata.FilterBankMetadata, metadata.AutomaticGainControlMetadata,
        metadata.StimulationMetadata, controlParameters, datawordGeneratorParameters,
        agcRcParameters, outsideParameters);
      DatawordGeneratorModule.Assemble(metadata.StimulationMetadata, datawordGeneratorParameters);
    }

    /// <summary>
    /// Passes null to the base, making this bank a root with no parent. The sets are built in a
    /// fixed sequence, each with this bank as parent.
    /// </summary>
    ProgramBankParameterSet() : base(null) {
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
      // Constructed after all the other children, with this bank as its owner.
      checksumAll = new Crc16CcittChecksum(this, 0, 0x0921, 0x1021, 0xffff);
    }
  }
}
