/*
 * Logarithmic map law carrying a single compression value, stored as given, and reporting
 * MaplawType.Logarithmic as its type.
 */
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Maplaws
{
    public class LogarithmicMaplaw : MaplawBase
    {
        public LogarithmicMaplaw(double compression)
        {
            Compression = compression;
        }

        public override MaplawType Type => MaplawType.Logarithmic;
        public double Compression { get; }
    }
}
