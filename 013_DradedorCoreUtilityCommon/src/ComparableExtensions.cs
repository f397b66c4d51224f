using System;

namespace Dradedor.Core.Utility.Common
{
    /// <summary>
    /// Extension methods used on IComparables.
    /// </summary>
    public static class ComparableExtensions
    {
        /// <summary>
        /// Clamp the value so it is within the specified minimum and maximum value range.
        /// </summary>
        /// <typeparam name="T">The type of value.</typeparam>
        /// <param name="value">The value to check.</param>
        /// <param name="minimum">The minimum value it can be.</param>
        /// <param name="maximum">The maximum value it can be.</param>
        /// <returns>The clamped value.</returns>
        public static T Clamp<T>(this T value, T minimum, T maximum) where T : IComparable
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            if (minimum == null)
                throw new ArgumentNullException(nameof(minimum));

            if (maximum == null)
                throw new ArgumentNullException(nameof(maximum));

            // Equal bounds are allowed and return that single value; a reversed range throws
            // instead of picking one bound.
            if (minimum.CompareTo(maximum) > 0)
                throw new ArgumentOutOfRangeException(nameof(minimum), "Minimum must be less than or equal to maximum.");

            // The upper bound is tested first, which only matters when CompareTo is inconsistent,
            // since the bounds are already ordered.
            if (value.CompareTo(maximum) > 0)
                return maximum;

            if (value.CompareTo(minimum) < 0)
                return minimum;

            return value;
        }
    }
}
