using System;

namespace Dradedor.Core.Utility.Common
{
    /// <summary>
    /// Compares floating point values within a tolerance, relative to the larger magnitude of the arguments,
    /// absolute, or either; arguments below zeroCutOff count as zero in relative comparisons.
    /// </summary>
    public class FloatComparer
    {
        /// <summary>
        /// Default tolerance, the spacing of doubles just above 1.0 (2^-52).
        /// </summary>
        public const double RelativeDoubleEpsilon = 2.220446049250313080847263336181640625E-16;

        public enum ComparisonMethod
        {
            Relative,
            Absolute,
            AbsoluteOrRelative,
            MaxRelativeError
        }

        public FloatComparer(double tolerance = RelativeDoubleEpsilon, ComparisonMethod method = ComparisonMethod.Relative,
            double zeroCutOff = double.Epsilon)
        {
            // A tolerance of zero is allowed; Absolute then accepts only exact equality.
            if (tolerance < 0)
                throw new ArgumentOutOfRangeException(nameof(tolerance), "Tolerance must not be negative.");
            // Must be positive, or the zero test in Equal could never hold and two zeros would
            // reach 0/0.
            if (zeroCutOff <= 0)
                throw new ArgumentOutOfRangeException(nameof(zeroCutOff), "Zero cut-off must be positive.");
            Tolerance = tolerance;
            Method = method;
            ZeroCutOff = zeroCutOff;
        }

        public double Tolerance { get; }
        public ComparisonMethod Method { get; }
        public double ZeroCutOff { get; }

        public bool Equal(double x, double y)
        {
            var absoluteEqual = Math.Abs(x - y) <= Tolerance;
            if (Method == ComparisonMethod.Absolute)
                return absoluteEqual;
            // When the absolute test fails, AbsoluteOrRelative still gets the relative test.
            if (Method == ComparisonMethod.AbsoluteOrRelative && absoluteEqual)
                return true;
            if (Math.Abs(x) < ZeroCutOff && Math.Abs(y) < ZeroCutOff)
                return true;
            // Difference over the larger magnitude: tolerance 1e-3, x = 1000, y = 1000.5 gives 0.5
            // / 1000.5 ≈ 5e-4, so equal. MaxRelativeError also ends here.
            return Math.Abs((x - y) / Math.Max(Math.Abs(x), Math.Abs(y))) <= Tolerance;
        }

        public bool NotEqual(double x, double y) => !Equal(x, y);

        /// <summary>
        /// Values within tolerance count as both &gt;= and &lt;=, so Less and Greater need a gap
        /// larger than the tolerance.
        /// </summary>
        public bool GreaterEqual(double x, double y) => x > y || Equal(x, y);

        public bool LessEqual(double x, double y) => GreaterEqual(y, x);

        public bool Less(double x, double y) => !GreaterEqual(x, y);

        public bool Greater(double x, double y) => !GreaterEqual(y, x);
    }
}
