using System;

namespace Dradedor.Legacy.Core.Utility.Common
{
    /// <summary>
    /// Compares floating point values within a precision, relative to their magnitude, absolute,
    /// or either of the two (RelativeAndAbsolute).
    /// </summary>
    public class FloatComparer
    {
        /// <summary>
        /// 2^-52, the gap between 1.0 and the next double.
        /// </summary>
        public const double RelativeDoubleEpsilon = 2.220446049250313080847263336181640625E-16;

        /// <summary>
        /// 2^-23, the same gap for float.
        /// </summary>
        public const double RelativeFloatEpsilon = 1.1920929E-7;

        public enum ComparisonMethod
        {
            Relative,
            Absolute,
            RelativeAndAbsolute
        }

        /// <param name="zeroCutOff">Arguments below this magnitude count as zero in a relative comparison.</param>
        public FloatComparer(
            double epsilon = RelativeDoubleEpsilon,
            ComparisonMethod method = ComparisonMethod.Relative,
            double zeroCutOff = double.Epsilon)
        {
            // With an epsilon of 0 every comparison is exact, apart from the zero cut-off in
            // Relative.
            if (epsilon < 0)
                throw new ArgumentOutOfRangeException(nameof(epsilon), "Precision must not be negative.");

            // The default double.Epsilon is the smallest positive double, so only exact zeros fall
            // below it.
            if (zeroCutOff <= 0)
                throw new ArgumentOutOfRangeException(nameof(zeroCutOff), "Zero cut-off must be positive.");

            Epsilon = epsilon;
            Method = method;
            ZeroCutOff = zeroCutOff;
        }

        public double Epsilon { get; }

        public ComparisonMethod Method { get; }

        public double ZeroCutOff { get; }

        private bool CompareRelative(double a, double b)
        {
            // This also avoids a division by zero when both values are 0. If only one is below the
            // cut-off, the ratio is about 1, so the two differ unless epsilon is at least 1.
            if ((Math.Abs(a) < ZeroCutOff) && (Math.Abs(b) < ZeroCutOff))
                return true;

            // For example, 1.0 and the next double above it differ by about 2.2e-16 relative,
            // which is within the default epsilon. NaN never passes this test.
            return Math.Abs((a - b) / Math.Max(Math.Abs(a), Math.Abs(b))) <= Epsilon;
        }

        private bool CompareAbsolute(double a, double b) => Math.Abs(a - b) <= Epsilon;

        public bool Equal(double x, double y)
        {
            switch (Method)
            {
                case ComparisonMethod.Relative:
                    return CompareRelative(x, y);
                case ComparisonMethod.Absolute:
                    return CompareAbsolute(x, y);
                case ComparisonMethod.RelativeAndAbsolute:
                    return CompareAbsolute(x, y) || CompareRelative(x, y);
                default:
                    // An undefined enum value compares unequal.
                    return false;
            }
        }

        public bool NotEqual(double x, double y) => !Equal(x, y);

        /// <summary>
        /// Values within the tolerance count as equal, so they are neither Less nor Greater.
        /// </summary>
        public bool GreaterEqual(double x, double y) => (x > y) || Equal(x, y);

        public bool LessEqual(double x, double y) => GreaterEqual(y, x);

        public bool Less(double x, double y) => !GreaterEqual(x, y);

        public bool Greater(double x, double y) => !GreaterEqual(y, x);
    }
}
