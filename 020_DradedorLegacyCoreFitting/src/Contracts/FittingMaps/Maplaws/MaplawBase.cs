/*
 * Abstract base for map laws; each concrete subclass reports its kind through Type.
 */
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Maplaws
{
    public abstract class MaplawBase
    {
        public abstract MaplawType Type { get; }
        
        protected MaplawBase() {}
    }
}
