using System;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Utility
{
    /// <summary>
    /// Provides comparison functions for floating point values.
    /// </summary>
    internal class FloatComparer
    {
        /// <summary>
        /// Constant defining relative double precision
        /// </summary>
        public const double RelativeDoubleEpsilon = 2.220446049250313080847263336181640625E-16;

        /// <summary>
        /// Constant defining relative float precision
        /// </summary>
        public const double RelativeFloatEpsilon = 1.1920929E-7;

        /// <summary>
        /// Comparison methods
        /// </summary>
        public enum ComparisonMethod
        {
            /// <summary>
            /// Comparing two values for equality by calculating the difference relative to the magnitude of the arguments.
            /// </summary>
            Relative,

            /// <summary>
            /// Comparing two values for equality by requiring that the absolute difference between them is smaller than a given value.
            /// </summary>
            Absolute
        };

        /// <summary>
        /// Constructs an object to compare floating point values.
        /// </summary>
        /// <param name="precision">Precision of the comparison. default is relative double precision</param>
        /// <param name="method">Specifying how the comparison shall be performed. default is relative comparison</param>
        /// <param name="zeroCutOff">Arguments below this value will be interpreted as zero. default is Epsilon(double)</param>
        /// <exception cref="ArgumentOutOfRangeException"/>
        /// <remarks>
        /// In relative comparison it is quite common to compare arguments near zero against each other. 
        /// The relative comparison mntrivially yields false in such a case.
        /// </remarks>
        public FloatComparer(
            double precision = RelativeDoubleEpsilon,
            ComparisonMethod method = ComparisonMethod.Relative,
            double zeroCutOff = double.Epsilon)
        {
            if (precision < 0)
                throw new ArgumentOutOfRangeException("precision", "Precision must not be negative.");

            if (zeroCutOff <= 0)
                throw new ArgumentOutOfRangeException("zeroCutOff", "Zero cut-off must be positive.");

            Precision = precision;
            Method = method;
            ZeroCutOff = zeroCutOff;
        }

        /// <summary>
        /// Precision for comparison operations.
        /// </summary>
        public double Precision { get; }

        /// <summary>
        /// Method to be used for float comparisons.
        /// </summary>
        public ComparisonMethod Method { get; }

        /// <summary>
        /// arguments that are below this cutoff will be interpreted as zero.
        /// </summary>
        public double ZeroCutOff { get; }

        private bool CompareRelative(double a, double b)
        {
            // Two values that are both below ZeroCutOff are treated as equal. Without this, the
            // relative test would divide by a tiny magnitude.
            if ((Math.Abs(a) < ZeroCutOff) && (Math.Abs(b) < ZeroCutOff))
                return true;

            // The difference is measured against the larger magnitude. Example: 100 and 101 differ
            // by 0.0099. One value at zero with the other above the cut-off gives 1 and fails at
            // the default precision.
            return Math.Abs((a - b)/Math.Max(Math.Abs(a), Math.Abs(b))) <= Precision;
        }

        private bool CompareAbsolute(double a, double b)
        {
            return Math.Abs(a - b) <= Precision;
        }

        /// <summary>
        /// Return true if x == y to the limits described in the constructor.
        /// </summary>
        /// <param name="x">x.</param>
        /// <param name="y">y.</param>
        public bool Equal(double x, double y)
        {
            switch (Method)
            {
                case ComparisonMethod.Relative:
                    return CompareRelative(x, y);

                case ComparisonMethod.Absolute:
                    return CompareAbsolute(x, y);

                default:
                    // Only an undefined enum value reaches this branch.
                    return false;
            }
        }

        /// <summary>
        /// Return true if x != y to the extent allowed by the precision.
        /// </summary>
        /// <param name="x">x.</param>
        /// <param name="y">y.</param>
        public bool NotEqual(double x, double y)
        {
            return !Equal(x, y);
        }

        /// <summary>
        /// Return true when x &gt;= y.
        /// </summary>
        /// <param name="x">x.</param>
        /// <param name="y">y.</param>
        public bool GreaterEqual(double x, double y)
        {
            // Less, LessEqual and Greater are all built on this method, so the same tolerance
            // applies throughout. With a NaN argument Equal is false, so Less and Greater both
            // return true.
            return (x > y) || (Equal(x, y));
        }

        /// <summary>
        /// Return true when x &lt;= y.
        /// </summary>
        /// <param name="x">x.</param>
        /// <param name="y">y.</param>
        public bool LessEqual(double x, double y)
        {
            return GreaterEqual(y, x);
        }

        /// <summary>
        /// Return true when x &lt; y.
        /// </summary>
        /// <param name="x">x.</param>
        /// <param name="y">y.</param>
        public bool Less(double x, double y)
        {
            // Less is the negation of GreaterEqual, so values within tolerance are never Less.
            return !GreaterEqual(x, y);
        }

        /// <summary>
        /// Return true when x &gt; y.
        /// </summary>
        /// <param name="x">x.</param>
        /// <param name="y">y.</param>
        public bool Greater(double x, double y)
        {
            return !GreaterEqual(y, x);
        }
    }
}
