/*
 * Sets or clears the map's THR-to-MCL lock percentage, and passing null removes the lock. Channel
 * thresholds are not recomputed here, so an existing THR stays as it was until a channel filter
 * such as SetThrFromMcl or SetMcl recomputes it.
 */
using Dradedor.Core.Fitting.Contracts.FittingMaps;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters
{
    public class SetThrLock : FittingMapFilterBase
    {
        private double? newThrToMclLockPercentage;

        public SetThrLock(double? newThrToMclLockPercentage)
        {
            this.newThrToMclLockPercentage = newThrToMclLockPercentage;
        }

        public override FittingMap Apply(FittingMap input)
        {
            Disassemble(input);

            // Assemble writes it into the properties of the new map.
            thrToMclLockPercentage = newThrToMclLockPercentage;

            return Assemble();
        }
    }
}
