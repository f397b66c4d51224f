/*
 * Rebuilds a fitting map from its own parts without changing any value: Apply only disassembles
 * the input and assembles a new map.
 */
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Utility.Filters.Contracts;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters
{
    public class StimulationRegimeOrganiser : FittingMapFilterBase
    {
        public override FittingMap Apply(FittingMap input)
        {
            Disassemble(input);

            return Assemble();
        }
    }
}
