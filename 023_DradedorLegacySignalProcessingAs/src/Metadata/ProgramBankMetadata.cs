namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Metadata for a program.
    /// </summary>
    public class ProgramBankMetadata
    {
        /// <summary>Gets the automatic gain control.</summary>
        public AutomaticGainControlMetadata AutomaticGainControl { get; } = new AutomaticGainControlMetadata();
        /// <summary>Gets the channel processing.</summary>
        public ChannelProcessingMetadata ChannelProcessing { get; } = new ChannelProcessingMetadata();
        /// <summary>Gets the Cic.</summary>
        public CicMetadata Cic { get; } = new CicMetadata();
        /// <summary>Gets the dataword generator.</summary>
        public DatawordGeneratorMetadata DatawordGenerator { get; } = new DatawordGeneratorMetadata();
        /// <summary>Gets the filter bank.</summary>
        public FilterBankMetadata FilterBank { get; } = new FilterBankMetadata();
        /// <summary>Gets the front end interactions.</summary>
        public FrontEndInteractionsMetadata FrontEndInteractions { get; } = new FrontEndInteractionsMetadata();
        /// <summary>Gets the maplaw.</summary>
        public MaplawMetadata Maplaw { get; } = new MaplawMetadata();
        /// <summary>Gets the noise reduction.</summary>
        public NoiseReductionMetadata NoiseReduction { get; } = new NoiseReductionMetadata();
        /// <summary>Gets the stimulation.</summary>
        public StimulationMetadata Stimulation { get; } = new StimulationMetadata();
        /// <summary>Gets the transient reduction.</summary>
        public TransientReductionMetadata TransientReduction { get; } = new TransientReductionMetadata();
        /// <summary>Gets the zero crossing.</summary>
        public ZeroCrossingMetadata ZeroCrossing { get; } = new ZeroCrossingMetadata();
    }
}
