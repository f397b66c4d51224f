/*
 * Disassembles the map, writes the new gap into the inherited strategyInterPhaseGap field and
 * assembles a new map from the inherited fields; channels, map law, certificates and properties
 * pass through unchanged.
 */
using Dradedor.Core.Fitting.Contracts.FittingMaps;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters
{
    /// <summary>
    ///     Sets the strategy pulse inter-phase gap.
    /// </summary>
    public class SetPulseInterPhaseGap : FittingMapFilterBase
    {
        private readonly double newInterPhaseGap;

        public SetPulseInterPhaseGap(double newInterPhaseGap)
        {
            this.newInterPhaseGap = newInterPhaseGap;
        }

        public override FittingMap Apply(FittingMap input)
        {
            Disassemble(input);

            strategyInterPhaseGap = newInterPhaseGap;

            return Assemble();
        }
    }
}
