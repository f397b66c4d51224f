using System;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Utility.Filters.Contracts;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters
{
    /// <summary>
    /// This operation is unsupported. It is a place holder in the generation of
    /// FittingMapProperties state machine.
    /// </summary>
    public class Unsupported : FittingMapFilterBase
    {
        /// <summary>
        /// Throws before Disassemble, so no output map is produced.
        /// </summary>
        public override FittingMap Apply(FittingMap input)
        {
            // This is a place holder class in the state machine that is called when a
            // transition is not appropriate, i.e. not mandatory and no unsupported operation defined.
            throw new NotSupportedException("Unsupported fitting map operation.");
        }
    }
}
