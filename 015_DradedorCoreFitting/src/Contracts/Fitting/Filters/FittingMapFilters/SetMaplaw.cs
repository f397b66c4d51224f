/*
 * Swaps the map law of a fitting map and passes everything else through from the input map: the
 * map is disassembled, only the maplaw field is replaced, and a new FittingMap is assembled.
 */
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Fitting.Contracts.FittingMaps.Maplaws;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters
{
    /// <summary>
    ///     Sets the maplaw type.
    /// </summary>
    public class SetMaplaw : FittingMapFilterBase
    {
        private readonly Maplaw newMaplaw;

        public SetMaplaw(Maplaw newMaplaw)
        {
            this.newMaplaw = newMaplaw;
        }

        public override FittingMap Apply(FittingMap input)
        {
            Disassemble(input);

            maplaw = newMaplaw;

            return Assemble();
        }
    }
}
