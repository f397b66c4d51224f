using Dradedor.Core.Fitting.Contracts.FittingMaps;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters
{
    /// <summary>
    ///  Filter used fitting map plug-in filters.
    /// </summary>
    public interface IPlugInFittingChannelFilter
    {
        /// <summary>
        /// Filters the fitting channel that is processed by a filter chain.
        /// </summary>
        /// <param name="fittingMap">Fitting map object.</param>
        /// <param name="fittingChannel">Fitting channel object.</param>
        /// <returns>Fitting channel after filter processing.</returns>
        FittingChannel Apply(FittingMap fittingMap, FittingChannel fittingChannel);
    }
}
