using System;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Utility
{
    /// <summary>
    /// Various utilitiy function to support float/int conversion and cal-bin file explicit conversion
    /// </summary>
    internal static class NumericalUtility
    {
        /// <summary>
        /// Allows to set a minimum and maximum value for an object that implements IComparable.
        /// </summary>
        /// <typeparam name="T">must implement IComparable</typeparam>
        /// <param name="value">Value to be constrained</param>
        /// <param name="minimum">Lower bound (inclusive)</param>
        /// <param name="maximum">Upper bound (inclusive)</param>
        /// <returns></returns>
        public static T Constrain<T>(this T value, T minimum, T maximum) where T : IComparable
        {
            // Swapped bounds throw instead of silently returning one of them.
            if (minimum.CompareTo(maximum) > 0)
                throw new ArgumentOutOfRangeException("minimum", "Minimum must be less than or equal maximum.");

            // Both bounds are inclusive, and a value equal to a bound is returned unchanged.
            return value.CompareTo(minimum) < 0
                ? minimum
                : value.CompareTo(maximum) > 0
                    ? maximum
                    : value;
        }
    }
}
