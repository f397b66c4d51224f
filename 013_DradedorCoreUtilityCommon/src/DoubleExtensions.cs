using System;

namespace Dradedor.Core.Utility.Common
{
    /// <summary>
    /// Extension methods used on doubles.
    /// </summary>
    public static class DoubleExtensions
    {
        /// <summary>
        /// Clamp the value so it is within the specified minimum and maximum value range.
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="minimum">The minimum value it can be.</param>
        /// <param name="maximum">The maximum value it can be.</param>
        /// <returns>The clamped value.</returns>
        public static double Clamp(this double value, double minimum, double maximum)
        {
            // This ordering check runs before the finiteness checks, so a NaN bound passes it,
            // because NaN comparisons are always false, and is then rejected below.
            if (minimum > maximum)
                throw new ArgumentOutOfRangeException(nameof(minimum), "Minimum must be less than or equal to maximum.");

            CheckFinite(nameof(value), value);
            CheckFinite(nameof(minimum), minimum);
            CheckFinite(nameof(maximum), maximum);

            if (value > maximum)
                return maximum;
            if (value < minimum)
                return minimum;
            return value;
        }

        /// <summary>
        /// Checks if a number is not infinity.
        /// </summary>
        /// <param name="name">The name of the variable to check.</param>
        /// <param name="x">The variable to check.</param>
        private static void CheckFinite(string name, double x)
        {
            // NaN is rejected as well as infinity; otherwise a NaN value would fail both
            // comparisons and be returned unclamped.
            if (Double.IsInfinity(x) || Double.IsNaN(x))
            {
                throw new ArgumentOutOfRangeException(name, "Is not a finite number");
            }
        }
    }
}
