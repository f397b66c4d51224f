using Dradedor.Core.Fitting.Contracts.FittingMaps;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters.FittingChannels
{
    /// <summary>
    /// Changes only the fine-structure flag; stimulation and frequency band are copied from the
    /// input channel.
    /// </summary>
    public class SetFineStructure : FittingChannelBaseFilter
    {
        private readonly bool newIsFineStructure;

        public SetFineStructure(bool newIsFineStructure)
        {
            this.newIsFineStructure = newIsFineStructure;
        }

        public override FittingChannel Apply(FittingChannelParams input)
        {
            Disassemble(input.FittingChannel);

            isFineStructure = newIsFineStructure;

            // All output parameters must be set - some may be carried over from input.
            return Assemble();
        }
    }
}
