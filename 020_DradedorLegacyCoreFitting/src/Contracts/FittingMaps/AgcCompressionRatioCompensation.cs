/*
 * Computes a gain correction for moving from compressionRatio0 to compressionRatio1, scaled by the
 * distance from 65, limited by Constrain to the threshold span, up to the high threshold.
 */
using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps
{
    public static class AgcCompressionRatioCompensation
    {
        public static double CalculateCompensationGain(
            double compressionRatio0,
            double compressionRatio1,
            double lowThreshold,
            double highThreshold)
        {
            // Example: ratios 2 then 3 with thresholds 50 and 80 give (80 − 65) × (1/3 − 1/2) = 15
            // × −0.1667 = −2.5. A zero ratio gives an infinite double, not an exception.
            return (highThreshold - NumericalUtility.Constrain(65.0, lowThreshold, highThreshold))
                   * (1.0 / compressionRatio1 - 1.0 / compressionRatio0);
        }
    }
}
