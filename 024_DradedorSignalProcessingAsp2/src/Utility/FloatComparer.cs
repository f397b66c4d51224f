using System;

namespace Dradedor.SignalProcessing.Asp2.Utility
{
    /// <summary>
    /// Compares floating point values within a precision, relative to the magnitude of the
    /// arguments or absolute; arguments below zeroCutOff count as zero.
    /// </summary>
    internal class FloatComparer
    {
        public const double RelativeDoubleEpsilon = 2.220446049250313080847263336181640625E-16;

        public enum ComparisonMethod
        {
            Relative,
            Absolute
        }

        public FloatComparer(double precision = RelativeDoubleEpsilon, ComparisonMethod method = ComparisonMethod.Relative,
            double zeroCutOff = double.Epsilon)
        {
            if (precision < 0)
                throw new ArgumentOutOfRangeException(nameof(precision), "Precision must not be negative.");
            if (zeroCutOff <= 0)
                throw new ArgumentOutOfRangeException(nameof(zeroCutOff), "Zero cut-off must be positive.");
            Precision = precision;
            Method = method;
            ZeroCutOff = zeroCutOff;
        }

        public double Precision { get; }
        public ComparisonMethod Method { get; }
        public double ZeroCutOff { get; }

        public bool Equal(double x, double y)
        {
            if (Method == ComparisonMethod.Absolute)
                return Math.Abs(x - y) <= Precision;
            if (Math.Abs(x) < ZeroCutOff && Math.Abs(y) < ZeroCutOff)
                return true;
            return Math.Abs((x - y) / Math.Max(Math.Abs(x), Math.Abs(y))) <= Precision;
        }

        public bool NotEqual(double x, double y) => !Equal(x, y);

        public bool GreaterEqual(double x, double y) => x > y || Equal(x, y);

        public bool LessEqual(double x, double y) => GreaterEqual(y, x);

        public bool Less(double x, double y) => !GreaterEqual(x, y);

        public bool Greater(double x, double y) => !GreaterEqual(y, x);
    }
}
