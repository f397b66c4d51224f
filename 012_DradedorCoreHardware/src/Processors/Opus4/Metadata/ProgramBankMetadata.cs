/*
 * Groups one instance of each per-program metadata section, eleven in all, each created by a
 * getter-only initializer so none is null or replaceable. Creating it runs the
 * ChannelProcessingMetadata and MaplawMetadata constructors, which fill their per-channel
 * defaults.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class ProgramBankMetadata
	{
		#region Properties

		public AutomaticGainControlMetadata AutomaticGainControlMetadata { get; } = new AutomaticGainControlMetadata();

		public ChannelProcessingMetadata ChannelProcessingMetadata { get; } = new ChannelProcessingMetadata();

		public CicMetadata CicMetadata { get; } = new CicMetadata();

		public DatawordGeneratorMetadata DatawordGeneratorMetadata { get; } = new DatawordGeneratorMetadata();

		public FilterBankMetadata FilterBankMetadata { get; } = new FilterBankMetadata();

		public FrontEndInteractionsMetadata FrontEndInteractionsMetadata { get; } = new FrontEndInteractionsMetadata();

		public MaplawMetadata MaplawMetadata { get; } = new MaplawMetadata();

		public NoiseReductionMetadata NoiseReductionMetadata { get; } = new NoiseReductionMetadata();

		public StimulationMetadata StimulationMetadata { get; } = new StimulationMetadata();

		public TransientReductionMetadata TransientReductionMetadata { get; } = new TransientReductionMetadata();

		public ZeroCrossingMetadata ZeroCrossingMetadata { get; } = new ZeroCrossingMetadata();

		#endregion
	}
}
