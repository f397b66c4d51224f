using System.Linq;
using Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters.FittingChannels;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Utility.Filters.Contracts;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters
{
    /// <summary>
    /// Runs a channel filter on the channels whose electrode index is selected; a null
    /// selection means every channel.
    /// </summary>
    public class ModifyChannelsByIndex : FittingMapFilterBase
    {
        private readonly IFilter<FittingChannelParams, FittingChannel> channelFilter;
        /// <summary>
        /// Null selects every channel; an empty array selects none.
        /// </summary>
        private readonly int[] channelIndices;

        public ModifyChannelsByIndex(IFilter<FittingChannelParams, FittingChannel> channelFilter, int[] channelIndices)
        {
            this.channelFilter = channelFilter;
            this.channelIndices = channelIndices;
        }

        public override FittingMap Apply(FittingMap input)
        {
            Disassemble(input);
            // Each channel filter gets the unmodified input map, not channels changed earlier in
            // this pass; unselected channels and the order stay as they are.
            fittingChannels = fittingChannels
                .Select(c => channelIndices == null || channelIndices.Contains(c.ElectrodeChannelIndex)
                    ? channelFilter.Apply(new FittingChannelParams(input, c)) : c)
                .ToList();
            return Assemble();
        }
    }

    public class ModifyAllChannels : ModifyChannelsByIndex
    {
        public ModifyAllChannels(IFilter<FittingChannelParams, FittingChannel> channelFilter) : base(channelFilter, null)
        {
        }
    }

    /// <summary>
    /// Passes the map on unchanged.
    /// </summary>
    public class Nop : FittingMapFilterBase
    {
        /// <summary>
        /// Returns the input instance itself, not a copy.
        /// </summary>
        public override FittingMap Apply(FittingMap input) => input;
    }
}
