/*
 * Fixes the order Disassemble, ApplyStrategy, Assemble for strategy filters. Apply is sealed, so
 * subclasses can only change the inherited fields between these two steps, inside ApplyStrategy.
 */
using Dradedor.Core.Fitting.Contracts.FittingMaps;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters.Strategies
{
    public abstract class StrategyManagerBaseFilter : FittingMapFilterBase
    {
        public sealed override FittingMap Apply(FittingMap input)
        {
            Disassemble(input);

            ApplyStrategy();

            return Assemble();
        }

        /// <summary>
        ///  Concrete sub-class that must apply the strategy.
        /// </summary>
        protected abstract void ApplyStrategy();
    }
}
