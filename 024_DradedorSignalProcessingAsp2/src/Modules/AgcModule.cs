/*
 * Builds the automatic gain control register set from the AGC metadata in one pass of Assemble,
 * which writes only into agcRcPs. It first fills a 128-entry linear gain curve g from the
 * compression ratio. It then searches that curve for two threshold indices, one for the maximum
 * and one for the minimum sensitivity target. Next it encodes each gain as a byte through
 * CalculateAgcGainRange. Last, it picks seven detector coefficients by compression ratio. A ratio
 * outside 1.0 to 4.0 in steps of 0.5 throws only after the curve, thresholds and lookup table have
 * already been written.
 */
using System;
using System.Numerics;
using MathNet.Numerics.LinearAlgebra.Double;
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;
using Dradedor.SignalProcessing.Asp2.Utility;

namespace Dradedor.SignalProcessing.Asp2.Modules
{
    /// <summary>
    /// Implement the assembler module for the automatic gain control.
    /// </summary>
    internal class AgcModule
    {
        internal static void Assemble(AutomaticGainControlMetadata agcMd, AgcRcParameterSet agcRcPs)
        {
            int i;
            // g holds the 128 linear gains that end up in GainLookupTable. grp records which delta
            // layout was used and is written to Grp at the very end.
            var g = new double[128];
            uint grp = 0;

            // last and last_start end up in 0..63 on both branches; they are later offset by 128
            // into K_thr and A_thr.
            uint last;
            uint last_start;

            // Compression curve.
            var compar = new FloatComparer(2.220446049250313e-16, FloatComparer.ComparisonMethod.Relative, double.Epsilon);
            // A compression ratio equal to 1 skips the curve search and takes the flat unity-gain
            // branch below.
            if (compar.NotEqual(agcMd.CompressionRatio, 1))
            {
                var delta = new int[128];
                // The rounded quotient picks the delta layout. Compression ratio 2 gives 26, so
                // grp is 3. Ratio 3 gives 17.33, which rounds to 17, so grp is 2. Ratio 4 gives
                // 13, so grp is also 2.
                var gainResolution = (int)Math.Round(52.0 / agcMd.CompressionRatio, MidpointRounding.AwayFromZero);
                switch (gainResolution)
                {
                    // Cases are tested top-down, so each one catches the values from the previous
                    // bound up to its own.
                    case < 6:
                        {
                            // 128 evenly spaced steps from 512 to 1020.
                            for (i = 0; i < 128; i++)
                                delta[i] = 512 + (i * 4);
                            grp = 0; break;
                        }
                    case < 12:
                        {
                            // Two halves; the second has twice the base and twice the step:
                            // 256..508, then 512..1016.
                            for (i = 0; i < 64; i++)
                                delta[i] = 256 + (i * 4);
                            for (i = 0; i < 64; i++)
                                delta[i + 64] = 512 + (i * 8);
                            grp = 1; break;
                        }
                    case < 24:
                        {
                            // Four quarters, each doubling base and step: 64..126, 128..252,
                            // 256..504, 512..1008.
                            for (i = 0; i < 32; i++)
                                delta[i] = 64 + (i * 2);
                            for (i = 0; i < 32; i++)
                                delta[i + 32] = 128 + (i * 4);
                            for (i = 0; i < 32; i++)
                                delta[i + 64] = 256 + (i * 8);
                            for (i = 0; i < 32; i++)
                                delta[i + 96] = 512 + (i * 16);
                            grp = 2; break;
                        }
                    case < 36:
                        {
                            // Eight blocks of 16. The first six double base and step, from 16..31
                            // up to 512..992. The last 32 entries are fixed at 992, so the curve
                            // is flat at its top end.
                            for (i = 0; i < 16; i++)
                            {
                                delta[i] = 16 + i;
                                delta[i + 16] = 32 + (i * 2);
                                delta[i + 32] = 64 + (i * 4);
                                delta[i + 48] = 128 + (i * 8);
                                delta[i + 64] = 256 + (i * 16);
                                delta[i + 80] = 512 + (i * 32);
                                delta[i + 96] = 752 + 240;
                                delta[i + 112] = 752 + 240;
                            }
                            grp = 3; break;
                        }
                }

                var minimumGain = 1.0;
                // Upper clamp for the curve. Compression ratio 2 gives 10^(26/20) ≈ 19.95; any
                // result above 126 is capped at 126.
                var maxSensitivity = Math.Pow(10,
                    52.0 * (1 - (1 / agcMd.CompressionRatio)) / 20);
                maxSensitivity = Math.Min(maxSensitivity, 126.0);

                for (i = 0; i < 128; i++)
                {
                    // For a compression ratio above 1 the exponent is negative, so g falls as
                    // delta grows. With ratio 2, delta 16 gives 1024/16 = 64, clamped to 19.95,
                    // and delta 992 gives about 1.03; the lower clamp keeps every entry at least
                    // 1.
                    g[i] = Math.Pow(delta[i] / 1024.0,
                        1 - agcMd.CompressionRatio); // i-axis on a logarithmic scale

                    g[i] = Math.Max(g[i], minimumGain);
                    g[i] = Math.Min(g[i], maxSensitivity);
                }

                // Get sensitivity index
                var last_index = 127;
                // Skips the trailing run of equal gains. In the grp 3 layout, entries 95..127 all
                // use delta 992, so last_index stops at 95. If the whole table is flat, the loop
                // reaches 0 and throws.
                while (compar.Equal(g[last_index - 1], g[last_index]))
                {
                    last_index--;
                    if (last_index == 0)
                    {
                        throw new InvalidOperationException("No gain drop was found in g.");
                    }
                }

                // Target gain for the maximum sensitivity. With SensitivityMaximum 100 it equals
                // the uncapped maxSensitivity; lower settings shrink the 52 in the exponent by up
                // to 19.
                var E = Math.Pow(10,
                    (1 - (1 / agcMd.CompressionRatio)) * (52.0 - (19.0 * (100.0 - agcMd.SensitivityMaximum) / 100.0)) / 20);

                var d2 = 1e10;
                // Walks downward while each entry is strictly closer to E; d2 keeps the previous
                // distance. The loop exits on the first entry that is not closer, so last_index
                // ends one below the closest entry reached. Example, ratio 2 and
                // SensitivityMaximum 100: index 25 is clamped to exactly E, index 24 ties at
                // distance 0, so the loop stops at 24.
                while (last_index > 1 && Math.Abs(g[last_index] - E) < d2)
                {
                    d2 = Math.Abs(g[last_index--] - E);
                }

                // Halves the index and rounds up into 0..63; last_index 24 gives last = 12.
                last = (uint)Math.Min(
                    63L,
                    Math.Max(
                        0L,
                        (long)Math.Ceiling(0.5 * last_index)));

                // Same formula with SensitivityMinimum, giving the target for the start threshold.
                E = Math.Pow(10,
                    (1 - (1 / agcMd.CompressionRatio)) * (52.0 - (19.0 * (100.0 - agcMd.SensitivityMinimum) / 100.0)) / 20);

                last_start = 0;
                // floor(0.984375 * (s + 1)) equals s for s in 0..63, so j = 2 * (last_start +
                // last). The search therefore starts at 2 * last and moves up in steps of 2.
                var j = 2 * (int)(Math.Floor(0.984375 * (last_start + 1)) + last);

                d2 = 1e10;
                // Because last ≤ 63, the first j is at most 126, and any finite distance is below
                // 1e10. The loop therefore runs at least once, last_start is at least 1 before the
                // decrement below, and the uint does not wrap. Example, ratio 2,
                // SensitivityMinimum 0 and last 12: E ≈ 6.68; j = 52 (g = 6.4) is closest, j = 54
                // is not closer, so last_start ends at 14.
                while (j < 128 && Math.Abs(g[j] - E) < d2)
                {
                    d2 = Math.Abs(g[j] - E);

                    last_start += 1;

                    j = 2 * (int)(Math.Floor(0.984375 * (last_start + 1)) + last);
                    // The break caps last_start at 64, so after the decrement it is at most 63.
                    if (last_start > 63)
                    {
                        break;
                    }
                }

                // Steps back from the first index that was not closer to the best one found.
                last_start -= 1;
            }
            else
            {
                // 10^0 is 1 and the clamp leaves it at 1, so every gain is unity; each encodes
                // below as byte 1 (mantissa 0, range 1).
                double maxGainLinearScale = Math.Pow(10, 0);

                maxGainLinearScale = Math.Min(126.0, Math.Max(0, maxGainLinearScale));

                for (i = 0; i < 128; i++) g[i] = maxGainLinearScale;

                grp = 0;
                last = 0;
                last_start = 63;
            }

            // Simplifies to (Max - Default) / (Max - Min) * 63. Max 100, Min 0 and Default 50 give
            // 31.5, which rounds away from zero to 32. A default equal to the maximum gives 0; one
            // equal to the minimum gives 63.
            var defaultIndex = (uint)Math.Round(
                (100.0 - agcMd.SensitivityDefault -
                 (100.0 - agcMd.SensitivityMaximum)) /
                (100.0 - agcMd.SensitivityMinimum -
                 (100.0 - agcMd.SensitivityMaximum)) * 63,
                MidpointRounding.AwayFromZero);

            defaultIndex = Math.Min(63, Math.Max(0, defaultIndex));
            // Both thresholds are the 0..63 index plus 128, so their values lie in 128..191.
            agcRcPs.K_thr.Set((int)(128 + last));
            agcRcPs.A_thr.Set((int)(128 + last_start));
            var ONCvalue = MaplawModule.CalculateStep(last_start);

            // defaultIndex fills the low six bits (0..63) and ONCvalue sits above them through the
            // multiplication by 64.
            agcRcPs.Def_thr.Set((int)ONCvalue * 64 + (int)defaultIndex);

            var gainRange = new int[128];
            var mantissa = new int[128];
            for (i = 0; i < 128; i++)
            {
                // A range r above 0 means g lies in [2^(r-1), 2^r). The mantissa counts 1/32 steps
                // of 2^(r-1) above that power of two. Example: g = 3 gives r = 2 and (3 - 2) /
                // 2^-4 = 16, so the stored byte is 16 * 8 + 2 = 130.
                gainRange[i] = CalculateAgcGainRange(g[i]);
                if (gainRange[i] > 0)
                {
                    var gainMant = g[i] - Math.Pow(2, gainRange[i] - 1);
                    mantissa[i] = (int)Math.Round(gainMant / Math.Pow(2, gainRange[i] - 6),
                        MidpointRounding.AwayFromZero);

                    // A rounded mantissa of 32 means g reached the next power of two, so it
                    // carries into the range. Example: g = 1.99 gives r = 1 and 0.99 * 32 = 31.68,
                    // which rounds to 32, so the result is mantissa 0, range 2.
                    if (mantissa[i] == 32)
                    {
                        mantissa[i] = 0;
                        gainRange[i] = gainRange[i] + 1;
                    }
                }
                else
                {
                    // Gains below 1 are stored as plain 32nds with range 0; for example 0.5
                    // becomes 16.
                    mantissa[i] = (int)Math.Round(g[i] * Math.Pow(2, 5), MidpointRounding.AwayFromZero);
                    gainRange[i] = 0;
                }

                // These bounds must hold because the byte packs the range in 3 bits and the
                // mantissa in 5 bits.
                if (gainRange[i] is < 0 or > 7)
                {
                    throw new InvalidOperationException("The gain range is out of the range [0,7]");
                }

                if (mantissa[i] is < 0 or > 31)
                {
                    throw new InvalidOperationException("The gain mantissa is out of the range [0,31]");
                }

                // Mantissa in bits 3..7, range in bits 0..2.
                agcRcPs.GainLookupTable.Set(i, (byte)((mantissa[i] * 8) + gainRange[i]));
            }


            bool slowPeak;
            bool fastPeek;
            // The cast truncates, so a ratio of 2.49 becomes 24 and reaches the default throw.
            // Only 1.0, 1.5, ..., 4.0 are accepted.
            switch ((int)(agcMd.CompressionRatio * 10))
            {
                // Ratio 1 zeroes all seven coefficients and disables both peak detectors.
                case 10:
                    slowPeak = false; fastPeek = false;
                    agcRcPs.FastPeakDetectorReleaseCoefficient.Set(0);
                    agcRcPs.FastPeakDetectorAttackCoefficient.Set(0);
                    agcRcPs.FastPeakDetectorGainCoefficient.Set(0);
                    agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(0);
                    agcRcPs.SlowPeakDetectorAttackCoefficient.Set(0);
                    agcRcPs.SlowPeakDetectorGainCoefficient.Set(0);
                    agcRcPs.AverageDetectorGainCoefficient.Set(0);
                    break;
                case 15:
                    // Each accepted ratio above 1 reads seven consecutive entries starting at 7 *
                    // (ratio * 10 - 15) / 5, so 1.5 reads 0..6 and 4.0 reads 35..41. The order is
                    // fast release, attack, gain; slow release, attack, gain; then average gain.
                    var c15 = 0; slowPeak = true; fastPeek = true;
                    agcRcPs.FastPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c15++]);
                    agcRcPs.FastPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c15++]);
                    agcRcPs.FastPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c15++]);
                    agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c15++]);
                    agcRcPs.SlowPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c15++]);
                    agcRcPs.SlowPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c15++]);
                    agcRcPs.AverageDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c15]);
                    break;
                case 20:
                    var c20 = 7; slowPeak = true; fastPeek = true;
                    agcRcPs.FastPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c20++]);
                    agcRcPs.FastPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c20++]);
                    agcRcPs.FastPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c20++]);
                    agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c20++]);
                    agcRcPs.SlowPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c20++]);
                    agcRcPs.SlowPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c20++]);
                    agcRcPs.AverageDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c20]);
                    break;
                case 25:
                    var c25 = 14; slowPeak = true; fastPeek = true;
                    agcRcPs.FastPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c25++]);
                    agcRcPs.FastPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c25++]);
                    agcRcPs.FastPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c25++]);
                    agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c25++]);
                    agcRcPs.SlowPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c25++]);
                    agcRcPs.SlowPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c25++]);
                    agcRcPs.AverageDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c25]);
                    break;
                case 30:
                    var c30 = 21; slowPeak = true; fastPeek = true;
                    agcRcPs.FastPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c30++]);
                    agcRcPs.FastPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c30++]);
                    agcRcPs.FastPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c30++]);
                    agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c30++]);
                    agcRcPs.SlowPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c30++]);
                    agcRcPs.SlowPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c30++]);
                    agcRcPs.AverageDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c30]);
                    break;
                case 35:
                    var c35 = 28; slowPeak = true; fastPeek = true;
                    agcRcPs.FastPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c35++]);
                    agcRcPs.FastPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c35++]);
                    agcRcPs.FastPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c35++]);
                    agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c35++]);
                    agcRcPs.SlowPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c35++]);
                    agcRcPs.SlowPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c35++]);
                    agcRcPs.AverageDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c35]);
                    break;
                case 40:
                    var c40 = 35; slowPeak = true; fastPeek = true;
                    agcRcPs.FastPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c40++]);
                    agcRcPs.FastPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c40++]);
                    agcRcPs.FastPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c40++]);
                    agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c40++]);
                    agcRcPs.SlowPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c40++]);
                    agcRcPs.SlowPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c40++]);
                    agcRcPs.AverageDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[c40]);
                    break;
                default:
                    // When this throws, the gain table and thresholds written above stay in
                    // agcRcPs.
                    throw new ArgumentException("The AGC compression ratio is invalid.");
            }

            // These four flags are cleared for every accepted ratio; only the two detector enables
            // depend on the switch.
            agcRcPs.Sw_active.Set(false);
            agcRcPs.Sw_vol_thrz.Set(false);
            agcRcPs.Bit8FastDetectorGainCoefficient.Set(false);
            agcRcPs.Bit8SlowDetectorGainCoefficient.Set(false);
            agcRcPs.EnableSlowPeakDetector.Set(slowPeak);
            agcRcPs.EnableFastPeakDetector.Set(fastPeek);
            agcRcPs.Grp.Set((int)grp);
        }

        /// <summary>
        /// Returns r such that gain lies in [2^(r-1), 2^r): 0 below 1, 8 at 128 or more. For
        /// example, 19.95 gives 5. Assemble caps g at 126, so 8 cannot come from its curve, and 7
        /// is reached only through the mantissa carry.
        /// </summary>
        private static int CalculateAgcGainRange(double gain)
        {
            if (gain >= 128)
                return 8;
            if (gain >= 64)
                return 7;
            if (gain >= 32)
                return 6;
            if (gain >= 16)
                return 5;
            if (gain >= 8)
                return 4;
            if (gain >= 4)
                return 3;
            if (gain >= 2)
                return 2;
            return gain >= 1 ? 1 : 0;
        }
    }
}
