using System;
using System.Collections.Generic;

namespace Welsarex.Core.Math
{
    /// <summary>
    /// Utility class for all numerical calculations.
    /// </summary>
    public static class NumericalUtility
    {
        /// <summary>
        /// Relative epsilon value: <value>2.2204460492503131e-016</value>.
        /// </summary>
        public static double RelativeDoubleEpsilon
        {
            // This is 2^-52, the gap between 1.0 and the next double.
            get { return System.Math.Pow(2, -52); }
        }

        /// <summary>
        /// Compares two double precision floating point numbers relatively and returns
        /// true if the numbers are equal. Code adapted from
        /// <a href="http://floating-point-gui.de/errors/comparison/">The Floating-Point Guide</a>.
        /// </summary>
        /// <param name="number1">First number to be compared with second.</param>
        /// <param name="number2">Second number to be compared with first.</param>
        /// <param name="precision">Precision to compare.</param>
        public static bool CompareRelative(double number1, double number2, double precision)
        {
            if (precision < 0)
            {
                throw new ArgumentOutOfRangeException("Precision must not be negative.");
            }

            // This test exists to avoid dividing by zero below. double.Epsilon is the smallest
            // subnormal value, so only exact zeros or subnormal values count as zero here.
            if (System.Math.Abs(number1) < double.Epsilon
                && System.Math.Abs(number2) < double.Epsilon)
            {
                return true; // both zero's are equal
            }

            // find the difference
            double test = System.Math.Abs((number1 - number2)/System.Math.Max(System.Math.Abs(number1), System.Math.Abs(number2)));
            return test <= precision;
        }

        public static bool CompareRelative(double number1, double number2)
        {
            return CompareRelative(number1, number2, RelativeDoubleEpsilon);
        }

        /// <summary>
        /// Compares two double precision floating point numbers relatively and returns
        /// true if the two arrays are equal for all indices.
        /// </summary>
        /// <param name="values1">Array to be compared with second.</param>
        /// <param name="values2">Array to be compared with first.</param>
        /// <param name="precision">Precision to compare values in arrays.</param>
        public static bool CompareRelative(double[] values1, double[] values2, double precision)
        {
            // Null arrays or arrays of different lengths are never equal. Two empty arrays are
            // equal.
            bool result = false;

            if (values1 != null && values2 != null && values1.Length == values2.Length)
            {
                result = true;
                // The loop stops at the first mismatch because result is part of the loop
                // condition.
                for (int i = 0; i < values1.Length && result; result &= CompareRelative(values1[i], values2[i], precision), i++)
                {
                }
            }

            return result;
        }

        public static bool CompareRelative(double[] values1, double[] values2)
        {
            return CompareRelative(values1, values2, RelativeDoubleEpsilon);
        }

        /// <summary>
        /// Checks whether the first double precision floating point number is greater than the second,
        /// or if these two numbers are relatively equal. 
        /// </summary>
        public static bool RelativeGreaterOrEqual(double number1, double number2, double precision)
        {
            // Ties within the precision count as equal, so values just below number2 still pass.
            return number1 > number2 || CompareRelative(number1, number2, precision);
        }

        public static bool RelativeGreaterOrEqual(double number1, double number2)
        {
            return RelativeGreaterOrEqual(number1, number2, RelativeDoubleEpsilon);
        }

        /// <summary>
        /// Checks whether the first double precision floating point number is less than the second,
        /// or if these two numbers are relatively equal. 
        /// </summary>
        public static bool RelativeLessOrEqual(double number1, double number2, double precision)
        {
            return number1 < number2 || CompareRelative(number1, number2, precision);
        }

        public static bool RelativeLessOrEqual(double number1, double number2)
        {
            return RelativeLessOrEqual(number1, number2, RelativeDoubleEpsilon);
        }

        /// <summary>
        /// Compares two double precision floating point numbers absolutely and returns
        /// true if the numbers are equal. Code adapted from
        /// <a href="http://floating-point-gui.de/errors/comparison/">The Floating-Point Guide</a>.
        /// </summary>
        /// <param name="number1">First number to be compared with second.</param>
        /// <param name="number2">Second number to be compared with first.</param>
        /// <param name="precision">Precision to compare, a non-negative number.</param>
        /// <remarks>This method is faster than <see cref="CompareRelative(double,double,double)"/>, but not
        /// as accurate for values that are close to zero.</remarks>
        public static bool CompareAbsolute(double number1, double number2, double precision)
        {
            // The precision is an absolute bound, so it does not scale with the size of the
            // values.
            if (precision < 0)
            {
                throw new ArgumentOutOfRangeException("Precision must not be negative.");
            }

            // Where precision = max absolute error
            // http://floating-point-gui.de/errors/comparison/
            return System.Math.Abs(number1 - number2) <= precision;
        }

        public static bool CompareAbsolute(double number1, double number2)
        {
            return CompareAbsolute(number1, number2, RelativeDoubleEpsilon);
        }

        /// <summary>
        /// Returns a value indicating whether this sequence contains a specific value using the specified relative precision.
        /// </summary>
        /// <param name="data">
        /// A sequence in which to locate a value.
        /// </param>
        /// <param name="y">
        /// The value to locate in the sequence.
        /// </param>
        /// <param name="relativePrecision">
        /// The relative precision with which to compare values.
        /// </param>
        /// <returns>
        /// true if the source sequence contains an element that has the specified value; otherwise, false.
        /// </returns>
        public static bool ContainsByRelativeComparison(this IEnumerable<double> data, double y, double relativePrecision)
        {
            foreach (double t in data)
            {
                if (CompareRelative(t, y, relativePrecision))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether two sequences are equal by relatively comparing their elements.
        /// </summary>
        /// <param name="data">
        /// A sequence to compare to.
        /// </param>
        /// <param name="other">
        /// The sequence to compare to the first sequence.
        /// </param>
        /// <param name="relativePrecision">
        /// The relative precision with which to compare values.
        /// </param>
        /// <returns>
        /// <c>true</c> if the two source sequences are of equal length and their corresponding elements are (relatively) equal according to the default equality comparer for their type; otherwise, false.
        /// </returns>
        public static bool SequenceEqualByRelativeComparison(this IEnumerable<double> data, IEnumerable<double> other, double relativePrecision)
        {
            // A null data argument is not checked and throws when enumerated.
            if (other == null)
            {
                return false;
            }

            var enumerator = other.GetEnumerator();
            foreach (double t in data)
            {
                if (!enumerator.MoveNext())
                {
                    return false;
                }

                if (!CompareRelative(t, enumerator.Current, relativePrecision))
                {
                    return false;
                }
            }

            // Leftover elements in other mean the lengths differ.
            if (enumerator.MoveNext())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Constrain <paramref name="value"/> by providing a lower and upper bound.
        /// </summary>
        /// <typeparam name="T">The type of numerics to contrain.</typeparam>
        /// <param name="value"> value to constrain. </param>
        /// <param name="minimum"> Minimum value inclusive. </param>
        /// <param name="maximum"> Maximum value inclusive. </param>
        /// <returns>The clamped value.</returns>
        public static T Constrain<T>(this T value, T minimum, T maximum) where T : IComparable
        {
            // Equal bounds are allowed and always return that bound.
            if (minimum.CompareTo(maximum) > 0)
            {
                throw new ArgumentOutOfRangeException("Minimum must be less than or equal maximum.");
            }

            return value.CompareTo(minimum) < 0 ? minimum : (value.CompareTo(maximum) > 0 ? maximum : value);
        }

        /// <summary>
        /// Return a double array with elements from <paramref name="first"/> to (and including)
        /// the <paramref name="last"/> value, increased by <paramref name="delta"/>. The length of the
        /// result will be floor((last - first)/delta) + 1.
        /// </summary>
        /// <param name="first">The first value in the array.</param>
        /// <param name="delta">The increment between values.</param>
        /// <param name="last">The last value in the array.</param>
        /// <returns>An array with arithmetically increasing values.</returns>
        public static double[] Arithmetic(double first, double delta, double last)
        {
            // delta must have the same sign as last - first. Otherwise size can be zero or
            // negative, and a negative size throws. For example, 0, 0.5, 2 gives 5 values.
            var size = (int)System.Math.Floor((last - first)/delta) + 1;
            var ret = new double[size];

            for (var i = 0; i < size; i++)
            {
                ret[i] = first + i*delta;
            }

            return ret;
        }

        /// <summary>
        /// Create a vector-array filled with <c>1.0</c>.
        /// </summary>
        /// <returns>An array with all ones.</returns>
        public static double[] Ones(int length)
        {
            var ret = new double[length];
            for (var i = 0; i < length; i++)
            {
                ret[i] = 1.0;
            }

            return ret;
        }
    }
}
