using System.Collections.Generic;

namespace Welsarex.Core.Math
{
    /// <summary>
    /// Equality of doubles within a precision, absolute or relative (see NumericalUtility). All
    /// values share one hash code, since near values must hash alike.
    /// </summary>
    public class EpsilonComparer : IEqualityComparer<double>
    {
        private readonly bool absolute;
        private readonly double precision;

        public EpsilonComparer(bool absolute, double precision)
        {
            this.absolute = absolute;
            this.precision = precision;
        }

        public bool Equals(double x, double y)
        {
            return absolute ? NumericalUtility.CompareAbsolute(x, y, precision) : NumericalUtility.CompareRelative(x, y, precision);
        }

        public int GetHashCode(double obj) => 0;
    }
}
