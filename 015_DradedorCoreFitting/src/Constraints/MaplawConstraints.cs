/*
 * Checks the two anchor points of an S-shaped map law: each coordinate must lie in [0, 1], and the
 * first anchor must be at or above and to the right of the second.
 */
using System;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Fitting.Constraints
{
    internal static class MaplawConstraints
    {
        public static void ValidateSShapedMaplawParameters(Point anchor1, Point anchor2)
        {
            // All comparisons go through a FloatComparer built with a 1e-6 tolerance rather than
            // through raw operators.
            var comparer = new FloatComparer(1e-6);
            if (comparer.Less(anchor1.X, 0) || comparer.Greater(anchor1.X, 1) || comparer.Less(anchor1.Y, 0) || comparer.Greater(anchor1.Y, 1))
            {
                throw new ArgumentOutOfRangeException($"First anchor point is invalid for S-shaped maplaw: {anchor1.X}, {anchor1.Y}. Must be in the range [0, 1].");
            }
            if (comparer.Less(anchor2.X, 0) || comparer.Greater(anchor2.X, 1) || comparer.Less(anchor2.Y, 0) || comparer.Greater(anchor2.Y, 1))
            {
                throw new ArgumentOutOfRangeException($"Second anchor point is invalid for S-shaped maplaw: {anchor2.X}, {anchor2.Y}. Must be in the range [0, 1].");
            }
            // Equal coordinates pass; for example, anchor 1 (0.8, 0.7) with anchor 2 (0.2, 0.7) is
            // accepted, while anchor 1 (0.1, 0.9) with anchor 2 (0.3, 0.2) throws.
            if (!comparer.GreaterEqual(anchor1.X, anchor2.X) || !comparer.GreaterEqual(anchor1.Y, anchor2.Y))
            {
                throw new ArgumentOutOfRangeException($"Invalid setup for S-shaped maplaw. " +
                    $"Anchor 1: {anchor1.X}, {anchor1.Y}; anchor 2: {anchor2.X}, {anchor2.Y}. Anchor 1 must be at the top-right.");
            }
        }
    }
}
