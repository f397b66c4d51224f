/*
 * Disassembles the map, writes the new polarity into the inherited strategyPulsePolarity field and
 * assembles a new map from the inherited fields; channels, map law, certificates and properties
 * pass through unchanged.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.FittingMaps;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters
{
    /// <summary>
    ///     Sets the pulse polarity of a fitting map.
    /// </summary>
    public class SetPulsePolarity : FittingMapFilterBase
    {
        private readonly PulsePolarity newPulsePolarity;

        public SetPulsePolarity(PulsePolarity newPulsePolarity)
        {
            this.newPulsePolarity = newPulsePolarity;
        }

        public override FittingMap Apply(FittingMap input)
        {
            Disassemble(input);

            strategyPulsePolarity = newPulsePolarity;

            return Assemble();
        }
    }
}
