/*
 * Disassembles the map, writes the new shape into the inherited strategyPulseShape field and
 * assembles a new map from the inherited fields; channels, map law, certificates and properties
 * pass through unchanged.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.FittingMaps;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters
{
    /// <summary>
    ///     Sets the pulse shape of a fitting map.
    /// </summary>
    public class SetPulseShape : FittingMapFilterBase
    {
        private readonly PulseShape newPulseShape;

        public SetPulseShape(PulseShape newPulseShape)
        {
            this.newPulseShape = newPulseShape;
        }

        public override FittingMap Apply(FittingMap input)
        {
            Disassemble(input);

            strategyPulseShape = newPulseShape;

            return Assemble();
        }
    }
}
