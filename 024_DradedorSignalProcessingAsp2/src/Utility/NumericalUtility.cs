using System;

namespace Dradedor.SignalProcessing.Asp2.Utility
{
    internal static class NumericalUtility
    {
        /// <summary>Limits value to [minimum, maximum], both inclusive.</summary>
        public static T Constrain<T>(this T value, T minimum, T maximum) where T : IComparable
        {
            // Checked before value, so reversed bounds throw even when value lies between them.
            if (minimum.CompareTo(maximum) > 0)
                throw new ArgumentOutOfRangeException(nameof(minimum), "Minimum must be less than or equal maximum.");
            // A value equal to a bound is returned unchanged.
            return value.CompareTo(minimum) < 0 ? minimum : value.CompareTo(maximum) > 0 ? maximum : value;
        }
    }
}
