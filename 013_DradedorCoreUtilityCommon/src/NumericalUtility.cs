using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradedor.Core.Utility.Common
{
    /// <summary>
    /// Static class with numerical utility functions.
    /// </summary>
    public static class NumericalUtility
    {
        /// <summary>
        /// The minimal distance between to doubles that can be represented with relative accuracy.
        /// </summary>
        public static double RelativeDoubleEpsilon => 2.220446049250313E-16;

        /// <summary>
        /// Compares two double-precision floating-point values with a relative precision, or for numbers very close
        /// to zero, with an absolute precision.
        /// </summary>
        /// <param name="number1">A double-precision floating-point value.</param>
        /// <param name="number2">A double-precision floating-point value.</param>
        /// <param name="precision">The precision of the comparison in terms of the minimal difference between two double-precision values to be considered equal.</param>
        /// <returns>True if the two values are equal with the specified precision, else false.</returns>
        public static bool CompareRelative(double number1, double number2, double precision)
        {
            // Only values that are both zero pass the near-zero test, because double.Epsilon is
            // the smallest positive subnormal; 0 against 1e-300 gives a relative difference of 1.
            // Example: 100 against 101 gives 1/101 ≈ 0.0099, which is equal at precision 0.01. A
            // NaN on either side always gives false.
            if (precision < 0) throw new ArgumentOutOfRangeException("Precision must not be negative.");

            // Test for numbers that are really close to zero; an absolute test is correct in that case
            if (Math.Abs(number1) < double.Epsilon && Math.Abs(number2) < double.Epsilon) return true;

            // Else use a relative precision, which will work fine for people not using doubles that are really, really close to zero
            return Math.Abs((number1 - number2) / Math.Max(Math.Abs(number1), Math.Abs(number2))) <= precision;
        }

        /// <summary>
        /// Compares two double-precision floating-point values with a relative precision, or for numbers very close
        /// to zero, with an absolute precision, specifying the comparison precision equal to RelativeDoubleEpsilon.
        /// </summary>
        /// <param name="number1">A double-precision floating-point value.</param>
        /// <param name="number2">A double-precision floating-point value.</param>
        /// <returns>True if the two values are equal with the specified precision, else false.</returns>
        public static bool CompareRelative(double number1, double number2) => CompareRelative(number1, number2, RelativeDoubleEpsilon);

        /// <summary>
        /// Compares two double-precision floating-point arrays using CompareRelative(double number1, double number2, double precision).
        /// </summary>
        /// <param name="values1">A double-precision floating-point array.</param>
        /// <param name="values2">A double-precision floating-point array.</param>
        /// <param name="precision">The precision of the comparison in terms of the minimal difference between two double-precision values to be considered equal.</param>
        /// <returns>True if the two arrays are equal with the specified precision, else false.</returns>
        public static bool CompareRelative(double[] values1, double[] values2, double precision)
        {
            // Null arrays or different lengths give false; two empty arrays give true. The loop
            // stops at the first unequal pair.
            var retVal = false;
            if (values1 != null && values2 != null && values1.Length == values2.Length)
            {
                retVal = true;
                for (var i = 0; i < values1.Length && retVal; i++)
                {
                    retVal &= CompareRelative(values1[i], values2[i], precision);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Compares two double-precision floating-point arrays using 
        /// CompareRelative(double number1, double number2, double precision), specifying the comparison precision 
        /// equal to RelativeDoubleEpsilon.
        /// </summary>
        /// <param name="values1">A double-precision floating-point array.</param>
        /// <param name="values2">A double-precision floating-point array.</param>
        /// <returns>True if the two arrays are equal with the specified precision, else false.</returns>
        public static bool CompareRelative(double[] values1, double[] values2)
            => CompareRelative(values1, values2, RelativeDoubleEpsilon);

        /// <summary>
        /// Returns true if number1 is relatively greater or equal to number2. See CompareRelative for the details.
        /// </summary>
        /// <param name="number1">A double-precision floating-point value.</param>
        /// <param name="number2">A double-precision floating-point value.</param>
        /// <param name="precision">The precision of the comparison in terms of the minimal difference between two double-precision values to be considered equal.</param>
        /// <returns>True if number1 is relatively greater or equal to number2, specifying the comparison precision is specified according to the parameter precision.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Argument precision must not be negative.</exception>
        public static bool RelativeGreaterOrEqual(double number1, double number2, double precision) =>
            (number1 > number2) || CompareRelative(number1, number2, precision);

        /// <summary>
        /// Returns true if number1 is relatively greater or equal to number2. See CompareRelative for the details, specifying
        /// the comparison precision equal to RelativeDoubleEpsilon.
        /// </summary>
        /// <param name="number1">A double-precision floating-point value.</param>
        /// <param name="number2">A double-precision floating-point value.</param>
        /// <returns>True if number1 is relatively greater or equal to number2.</returns>
        public static bool RelativeGreaterOrEqual(double number1, double number2) =>
            RelativeGreaterOrEqual(number1, number2, RelativeDoubleEpsilon);

        /// <summary>
        /// Returns true if number1 is relatively less or equal to number2. See CompareRelative for the details.
        /// </summary>
        /// <param name="number1">A double-precision floating-point value.</param>
        /// <param name="number2">A double-precision floating-point value.</param>
        /// <param name="precision">The precision of the comparison in terms of the minimal difference between two double-precision values to be considered equal.</param>
        /// <returns>True if number1 is relatively less or equal to number2, specifying the comparison precision is specified according to the parameter precision.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Argument precision must not be negative.</exception>
        public static bool RelativeLessOrEqual(double number1, double number2, double precision) =>
            (number1 < number2 || CompareRelative(number1, number2, precision));

        /// <summary>
        /// Returns true if number1 is relatively less or equal to number2. See CompareRelative for the details, specifying
        /// the comparison precision equal to RelativeDoubleEpsilon.
        /// </summary>
        /// <param name="number1">A double-precision floating-point value.</param>
        /// <param name="number2">A double-precision floating-point value.</param>
        /// <returns>True if number1 is relatively less or equal to number2.</returns>
        public static bool RelativeLessOrEqual(double number1, double number2) =>
            RelativeLessOrEqual(number1, number2, RelativeDoubleEpsilon);

        /// <summary>
        /// Compares two double-precision floating-point values with an absolute precision.
        /// </summary>
        /// <param name="number1">A double-precision floating-point value.</param>
        /// <param name="number2">A double-precision floating-point value.</param>
        /// <param name="precision">The precision of the comparison in terms of the minimal difference between two double-precision values to be considered equal.</param>
        /// <returns>True if the two values are equal with the specified precision, else false.</returns>
        public static bool CompareAbsolute(double number1, double number2, double precision)
        {
            if (precision < 0) throw new ArgumentOutOfRangeException("Precision must not be negative.");
            // With precision 0 only exact equality passes; a NaN on either side never compares
            // equal.
            return Math.Abs(number1 - number2) <= precision;
        }

        /// <summary>
        /// Compares two double-precision floating-point values with an absolute precision, specifying the comparison
        /// precision equal to RelativeDoubleEpsilon.
        /// </summary>
        /// <param name="number1">A double-precision floating-point value.</param>
        /// <param name="number2">A double-precision floating-point value.</param>
        /// <returns>True if the two values are equal with the specified precision, else false.</returns>
        public static bool CompareAbsolute(double number1, double number2) => CompareAbsolute(number1, number2, RelativeDoubleEpsilon);

        /// <summary>
        /// Determines whether an IEnumerable contains a specific double-precision floating-point value.
        /// </summary>
        /// <param name="data">An IEnumerable of double-precision floating-point values.</param>
        /// <param name="y">A double-precision floating-point value.</param>
        /// <param name="relativePrecision">The precision of the comparison in terms of the minimal difference between two double-precision values to be considered equal.</param>
        /// <returns>True if the IEnumerable contains the value, else false.</returns>
        public static bool ContainsByRelativeComparison(this IEnumerable<double> data, double y,
                                                        double relativePrecision)
        {
            // Returns on the first match; empty data gives false.
            foreach (var x in data)
            {
                if (CompareRelative(x, y, relativePrecision))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether the elements of an IEnumerable are equal to those of another object based on a 
        /// relative comparison of doubles.
        /// </summary>
        /// <param name="data">An IEnumerable of double-precision floating-point values.</param>
        /// <param name="other">An object to compare against, implementing IEnumerable of double-precision floating-point values.</param>
        /// <param name="relativePrecision">The precision of the comparison in terms of the minimal difference between two double-precision values to be considered equal.</param>
        /// <returns>True if the elements of the two objects are equal, else false.</returns>
        public static bool SequenceEqualByRelativeComparison(this IEnumerable<double> data, IEnumerable<double> other, double relativePrecision)
        {
            // A null other gives false. Sequences of different length give false, and two empty
            // sequences give true.
            if (other == null) return false;
            var enumerator = other.GetEnumerator();
            foreach (var element in data)
            {
                if (!enumerator.MoveNext()) return false;
                if (!CompareRelative(element, enumerator.Current, relativePrecision)) return false;
            }
            if (enumerator.MoveNext()) return false;
            return true;
        }

        /// <summary>
        /// Constrains a value to lie between two further values.
        /// </summary>
        public static T Constrain<T>(this T value, T minimum, T maximum) where T : IComparable
        {
            // Throws when minimum exceeds maximum; a value equal to either bound is returned
            // unchanged. Example: 9.Constrain(0, 7) gives 7.
            if (minimum.CompareTo(maximum) > 0) throw new ArgumentOutOfRangeException("Minimum must be less than or equal maximum.");
            if (value.CompareTo(minimum) < 0) return minimum;
            return value.CompareTo(maximum) > 0 ? maximum : value;
        }

        /// <summary>
        /// Generate a sequence of values in an arithmetic interval. This implementation is consistent with R's
        /// SEQ method in its choice of the number of increments, though this method is exposed.
        /// </summary>
        public static double[] Arithmetic(double first, double delta, double last)
        {
            // first 0, delta 0.3, last 1 gives floor(3.33) + 1 = 4 values: 0, 0.3, 0.6, 0.9. last
            // is included only when it is reached exactly. If last lies more than one step behind
            // first, length is negative and array creation throws.
            var length = (int)Math.Floor((last - first) / delta) + 1;
            var buffer = new double[length];
            for (var i = 0; i < length; i++)
            {
                // Each value is computed from first instead of by repeated addition, so rounding
                // error does not build up across elements.
                buffer[i] = first + i * delta;
            }
            return buffer;
        }

        /// <summary>
        /// Generate an array of ones of a specified length.
        /// </summary>
        public static double[] Ones(int length)
        {
            // A length of 0 gives an empty array; a negative length throws.
            var buffer = new double[length];
            for (var i = 0; i < length; i++)
            {
                buffer[i] = 1.0;
            }
            return buffer;
        }
    }

}
