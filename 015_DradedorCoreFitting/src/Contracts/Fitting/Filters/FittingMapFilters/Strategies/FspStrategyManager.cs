/*
 * Its ApplyStrategy does nothing, so Apply returns a rebuilt map with the input's values.
 */
namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters.Strategies
{
    public class FspStrategyManager : StrategyManagerBaseFilter
    {
        protected override void ApplyStrategy()
        {
        }
    }
}
