/*
 * S-shaped map law defined by two anchor points. The constructor first checks that each anchor
 * lies inside the unit square, then checks that anchor 1 is not below or left of anchor 2. Only
 * then are the anchors stored, so every instance holds a valid pair.
 */
using System;
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Maplaws
{
    public class SShapedMaplaw : MaplawBase
    {
        public SShapedMaplaw(Point anchor1, Point anchor2)
        {
            // All range and order checks below go through this comparer instead of plain
            // operators, so its settings decide how values at or near the bounds 0 and 1 are
            // judged.
            var floatingPointComparer = new FloatComparer(2.220446049250313e-16, default(FloatComparer.ComparisonMethod), double.Epsilon);

            // Each coordinate of anchor 1 must lie in [0, 1]; for example, (1.2, 0.5) throws
            // because X is above 1.
            if (floatingPointComparer.Less(anchor1.X, 0) || floatingPointComparer.Greater(anchor1.X, 1) ||
                floatingPointComparer.Less(anchor1.Y, 0) || floatingPointComparer.Greater(anchor1.Y, 1))
            {
                throw new ArgumentOutOfRangeException($"First anchor point is invalid for S-shaped maplaw: {anchor1.X}, {anchor1.Y}. Must be in the range [0, 1].");
            }

            // The same range rule for anchor 2; it runs only after anchor 1 has passed.
            if (floatingPointComparer.Less(anchor2.X, 0) || floatingPointComparer.Greater(anchor2.X, 1) ||
                floatingPointComparer.Less(anchor2.Y, 0) || floatingPointComparer.Greater(anchor2.Y, 1))
            {
                throw new ArgumentOutOfRangeException($"Second anchor point is invalid for S-shaped maplaw: {anchor2.X}, {anchor2.Y}. Must be in the range [0, 1].");
            }

            // Anchor 1 must be at least as large as anchor 2 in both X and Y: anchor 1 (0.8, 0.9)
            // with anchor 2 (0.2, 0.1) passes, and swapping them throws.
            if (!floatingPointComparer.GreaterEqual(anchor1.X, anchor2.X) || !floatingPointComparer.GreaterEqual(anchor1.Y, anchor2.Y))
            {
                throw new ArgumentOutOfRangeException($"Invalid setup for S-shaped maplaw. Anchor 1: {anchor1.X}, {anchor1.Y}; anchor 2: {anchor2.X}, {anchor2.Y}. Anchor 1 must be at the top-right.");
            }

            Anchor1 = anchor1;
            Anchor2 = anchor2;
        }

        /// <summary>
        /// The S-shaped map law is MaplawType.SshapedClassic (3).
        /// </summary>
        public override MaplawType Type => MaplawType.SshapedClassic;
        public Point Anchor1 { get; }
        public Point Anchor2 { get; }
    }
}
