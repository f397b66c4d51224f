/*
 * Groups eleven program-level sections into one object. Each section is created together with its
 * owner and exposed through a get-only property, so the references stay fixed. ZeroCrossing is the
 * metadata type that ZeroCrossingModule.Assemble reads.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class ProgramBankMetadata
    {
        public AutomaticGainControlMetadata AutomaticGainControl { get; } = new AutomaticGainControlMetadata();

        public ChannelProcessingMetadata ChannelProcessing { get; } = new ChannelProcessingMetadata();

        public CicMetadata Cic { get; } = new CicMetadata();

        public DatawordGeneratorMetadata DatawordGenerator { get; } = new DatawordGeneratorMetadata();

        public FilterBankMetadata FilterBank { get; } = new FilterBankMetadata();

        public FrontEndInteractionsMetadata FrontEndInteractions { get; } = new FrontEndInteractionsMetadata();

        public MaplawMetadata Maplaw { get; } = new MaplawMetadata();

        public NoiseReductionMetadata NoiseReduction { get; } = new NoiseReductionMetadata();

        public StimulationMetadata Stimulation { get; } = new StimulationMetadata();

        public TransientReductionMetadata TransientReduction { get; } = new TransientReductionMetadata();

        public ZeroCrossingMetadata ZeroCrossing { get; } = new ZeroCrossingMetadata();
    }
}
