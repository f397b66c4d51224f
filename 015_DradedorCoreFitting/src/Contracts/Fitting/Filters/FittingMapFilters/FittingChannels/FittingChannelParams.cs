using Dradedor.Core.Fitting.Contracts.FittingMaps;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters.FittingChannels
{
    /// <summary>
    /// Input of a FittingChannel filter: the channel to change and the map it belongs to.
    /// </summary>
    public class FittingChannelParams
    {
        /// <summary>
        /// The map gives the context a channel filter checks against, such as the threshold lock
        /// and the hardware frequency limits.
        /// </summary>
        public FittingMap FittingMap { get; }

        public FittingChannel FittingChannel { get; }

        public FittingChannelParams(FittingMap fittingMap, FittingChannel fittingChannel)
        {
            FittingMap = fittingMap;
            FittingChannel = fittingChannel;
        }
    }
}
