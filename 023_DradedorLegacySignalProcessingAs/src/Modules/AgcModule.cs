/*
 * Turns automatic gain control metadata (compression ratio and maximum, minimum and default
 * sensitivity) into the register values of an AgcRcParameterSet. For a ratio other than 1 it
 * builds a 128-entry threshold table whose layout depends on round(52/ratio). It converts the
 * table into a gain curve held between 1 and a ratio-dependent ceiling. It then searches the curve
 * for K_thr and A_thr, the entries closest to the gains implied by the maximum and minimum
 * sensitivity. A ratio of 1 gives a flat curve of 1. Each gain is packed into a byte by
 * CalculateAgcGainRange and rounding, and A_thr feeds MaplawModule.CalculateStep for Def_thr.
 * Seven detector coefficients are picked from AsicConstants by ratio.
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;
using System;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    /// <summary>
    /// <para>Computes the AGCrc parameter set from metadata.</para>
    /// </summary>
    internal class AgcModule
    {

        /// <summary>
        /// Writes every AGC field of agcRcPs from agcMd. The thresholds are computed first because
        /// A_thr feeds the step packed into Def_thr. The gain table is encoded from the curve built
        /// in the same branch.
        /// </summary>
        internal static void Assemble(AutomaticGainControlMetadata agcMd, AgcRcParameterSet agcRcPs)
        {
            //------------------------------ Calculate dependent metadata ------------------------------
            int i;
            // Gain curve with one value per table slot. Every entry is 1 when the compression
            // ratio is 1.
            double[] G_AGC_Scaled = new double[128];
            // The starting values of A_thr, K_thr and Def_thr are overwritten on every path. GRP
            // keeps 0 when none of the group branches below runs.
            uint GRP = 0;
            uint A_thr = 17;
            uint K_thr = 17;
            uint Def_thr = 21;

            // Relative comparer used for every double equality test here: the ratio-equals-1 test
            // and the flat-curve walk.
            FloatComparer comp = new FloatComparer(2.220446049250313e-16, FloatComparer.ComparisonMethod.Relative, double.Epsilon);

            if (comp.NotEqual(agcMd.CompressionRatio, 1.0))
            {
                int[] T_AGC = new int[128];
                // Selects the threshold table layout. Ratio 2.0 gives 26, which selects GRP 3.
                // Ratio 3.0 gives round(17.33) = 17, which selects GRP 2. At 36 or more no branch
                // runs and T_AGC stays all zeros.
                int group = (int)Math.Round(52.0 / agcMd.CompressionRatio, MidpointRounding.AwayFromZero);
                if (group < 6)
                {
                    //  0 <= (52/Ratio) < 6 
                    for (i = 0; i < 128; i++)
                    {
                        // Uniform spacing of 4: entries run 512, 516, … up to 1020.
                        T_AGC[i] = (i * 4) + 512;
                    }
                    GRP = 0;
                }
                else if (group < 12)
                {
                    // 6 <= (52/Ratio) < 12 
                    for (i = 0; i < 64; i++)
                    {
                        // Two segments of 64: 256 to 508 in steps of 4, then 512 to 1016 in steps
                        // of 8.
                        T_AGC[i] = (i * 4) + 256;
                    }
                    for (i = 0; i < 64; i++)
                    {
                        T_AGC[i + 64] = (i * 8) + 512;
                    }
                    GRP = 1;
                }
                else if (group < 24)
                {
                    // 12 <= (52/Ratio) < 24
                    for (i = 0; i < 32; i++)
                    {
                        // Four segments of 32, each doubling both step and start: 64–126, 128–252,
                        // 256–504 and 512–1008.
                        T_AGC[i] = (i * 2) + 64;
                    }
                    for (i = 0; i < 32; i++)
                    {
                        T_AGC[i + 32] = (i * 4) + 128;
                    }
                    for (i = 0; i < 32; i++)
                    {
                        T_AGC[i + 64] = (i * 8) + 256;
                    }
                    for (i = 0; i < 32; i++)
                    {
                        T_AGC[i + 96] = (i * 16) + 512;
                    }
                    GRP = 2;
                }
                else if (group < 36)
                {
                    // 24 <= (52/Ratio) < 36
                    for (i = 0; i < 16; i++)
                    {
                        // Six segments of 16 that double step and start, from 16–31 up to 512–992.
                        // The last 32 entries are then held at 992, so the top of the gain curve
                        // is flat.
                        T_AGC[i] = i + 16;
                        T_AGC[i + 16] = (i * 2) + 32;
                        T_AGC[i + 32] = (i * 4) + 64;
                        T_AGC[i + 48] = (i * 8) + 128;
                        T_AGC[i + 64] = (i * 16) + 256;
                        T_AGC[i + 80] = (i * 32) + 512;
                        T_AGC[i + 96] = 992;
                        T_AGC[i + 112] = 992;
                    }
                    GRP = 3;
                }
                // The gain floor is 1. The ceiling grows with the ratio: ratio 2 gives
                // 10^(52·0.5/20) ≈ 19.95. The ceiling is capped at 126.
                double G_F_F = 1.0;
                double G_N_F = Math.Pow(10.0, 52.0 * (1.0 - 1.0 / agcMd.CompressionRatio) / 20.0);
                G_N_F = Math.Min(G_N_F, 126);
                for (i = 0; i < 128; i++)
                {
                    // Each gain is (T/1024)^(1−ratio), so for ratios above 1 smaller thresholds
                    // give larger gains. With ratio 2, T=16 gives 64, which is clipped to 19.95.
                    // T=992 gives about 1.03.
                    G_AGC_Scaled[i] = Math.Pow(T_AGC[i] / 1024.0, 1 - agcMd.CompressionRatio);
                    G_AGC_Scaled[i] = Math.Max(G_AGC_Scaled[i], G_F_F);
                    G_AGC_Scaled[i] = Math.Min(G_AGC_Scaled[i], G_N_F);
                }

                // Walks down from the top to the highest index whose gain still differs from the
                // entry below it. With ratio 2 (GRP 3), entries 95 to 127 all come from T=992, so
                // the walk stops at 95. A fully flat curve throws.
                i = 127;
                while (comp.Equal(G_AGC_Scaled[i - 1], G_AGC_Scaled[i]))
                {
                    i--;
                    if (i == 0)
                    {
                        throw new InvalidOperationException("No gain drop was found in g.");
                    }
                }

                // Target gain for the maximum sensitivity: the exponent 52 is reduced by
                // 19·(100−SensitivityMaximum)/100 and scaled by (1−1/ratio). SensitivityMaximum
                // 100 reproduces the ceiling G_N_F.
                double g_sens_gain = Math.Pow(10.0, (1.0 - 1.0 / agcMd.CompressionRatio) * (52.0 - (19.0 * (100.0 - agcMd.SensitivityMaximum) / 100.0)) / 20.0);
                double diff = 1E10; //Deliberately high initial value
                // Moves i downward while each step gets closer to the target. G[i--] reads the
                // entry before decrementing, so when the loop ends on the distance test the
                // closest entry is at i+1. The loop also stops once i reaches 1.
                while ((i > 1) && (Math.Abs(G_AGC_Scaled[i] - g_sens_gain) < diff))
                {
                    diff = Math.Abs(G_AGC_Scaled[i--] - g_sens_gain);
                }
                // K_thr is half the index, rounded up and held in [0,63]. For example, i=41 gives
                // 21.
                K_thr = (uint)Math.Min(63, Math.Max(0, (long)Math.Ceiling(0.5 * i)));

                // The same formula with SensitivityMinimum gives the target for the second search,
                // which runs upward from the knee.
                g_sens_gain = Math.Pow(10.0, (1.0 - 1.0 / agcMd.CompressionRatio) * (52.0 - (19.0 * (100.0 - agcMd.SensitivityMinimum) / 100.0)) / 20.0);
                A_thr = 0;
                // The probed index is 2·(floor(0.984375·(A_thr+1)) + K_thr). With K_thr 21 it is
                // 42 for A_thr 0 and 44 for A_thr 1.
                i = 2 * ((int)(Math.Floor(0.984375 * (A_thr + 1)) + K_thr));
                diff = 1E10; //Deliberately high initial value
                // A_thr advances while the probed gain keeps getting closer to the target. The
                // search stops once the index reaches 128 or A_thr passes 63.
                while ((i < 128) && (Math.Abs(G_AGC_Scaled[i] - g_sens_gain) < diff))
                {
                    diff = Math.Abs(G_AGC_Scaled[i] - g_sens_gain);
                    A_thr++;
                    i = 2 * (int)(Math.Floor(0.984375 * (A_thr + 1)) + K_thr);
                    if (A_thr > 63)
                    {
                        break;
                    }
                }
                // Backs off to the last step whose probe improved the distance. A search that hits
                // the cap of 64 ends at 63.
                A_thr = (A_thr - 1);
            }
            else
            {
                // With a ratio of 1, every gain is 10^0 = 1, which is already inside [0,126]. GRP
                // and K_thr are 0 and A_thr is 63.
                double g_sens_gain = Math.Pow(10.0, 0.0);
                g_sens_gain = Math.Min(126.0, Math.Max(0.0, g_sens_gain));
                for (i = 0; i < 128; i++)
                {
                    G_AGC_Scaled[i] = g_sens_gain;
                }
                GRP = 0;
                K_thr = 0;
                A_thr = 63;
            }

            // The expression reduces to (Max−Default)/(Max−Min)·63. For Max 100, Min 0 and Default
            // 50 this is 31.5, rounded away from zero to 32.
            Def_thr = (uint)Math.Round((double)(100 - agcMd.SensitivityDefault - (100 - agcMd.SensitivityMaximum)) / (100 - agcMd.SensitivityMinimum - (100 - agcMd.SensitivityMaximum)) * 63, MidpointRounding.AwayFromZero);
            Def_thr = Math.Min(63, Math.Max(0, Def_thr));

            //------------------------------ Process parameters ------------------------------
            agcRcPs.K_thr.Set(128 + (int)(K_thr));
            // Both thresholds are written with 128 added, so a K_thr of 21 is stored as 149.
            agcRcPs.A_thr.Set(128 + (int)(A_thr));

            // Def_thr fills the low 6 bits (it is at most 63), and the step MaplawModule returns
            // for A_thr sits above them.
            uint agcStep = MaplawModule.CalculateStep(A_thr);
            agcRcPs.Def_thr.Set((int)(agcStep) * 64 + (int)(Def_thr));

            int[] gainRange = new int [128];
            int[] gainMantissa = new int[128];
            for (i = 0; i < 128; i++)
            {
                // The range is the bit length of the gain's integer part. The mantissa is the
                // remainder above 2^(range−1), counted in 32 steps of that power.
                gainRange[i] = CalculateAgcGainRange(G_AGC_Scaled[i]);
                if (gainRange[i] > 0)
                {
                    // For example, a gain of 19.95 has range 5, and (19.95−16)/2^−1 = 7.9, which
                    // rounds to 8.
                    double gainMantissaDouble = G_AGC_Scaled[i] - Math.Pow(2, gainRange[i] - 1);
                    gainMantissa[i] = (int)Math.Round((gainMantissaDouble / Math.Pow(2, gainRange[i] - 6)), MidpointRounding.AwayFromZero);
                    // A mantissa that rounds up to 32 means the value reached the next power of
                    // two. It is stored as mantissa 0 with the range one higher.
                    if (gainMantissa[i] == 32)
                    {
                        gainMantissa[i] = 0;
                        gainRange[i] = gainRange[i] + 1;
                    }
                }
                else
                {
                    // Gains below 1 keep range 0 and store gain·32 directly.
                    gainMantissa[i] = (int)Math.Round(G_AGC_Scaled[i] * Math.Pow(2, 5), MidpointRounding.AwayFromZero);
                    gainRange[i] = 0;
                }

                // Range 8 (a gain of 128 or more) or a mantissa above 31 cannot fit the byte and
                // throws. The 126 ceiling keeps clamped gains at range 7 with mantissa at most 31.
                if (gainRange[i] < 0 || gainRange[i] > 7)
                {
                    throw new InvalidOperationException("The gain range is out of the range [0,7]");
                }
                if (gainMantissa[i] < 0 || gainMantissa[i] > 31)
                {
                    throw new InvalidOperationException("The gain mantissa is out of the range [0,31]");
                }

                // The mantissa takes the upper 5 bits and the range the lower 3, so a gain of
                // 19.95 is stored as 8·8+5 = 69.
                agcRcPs.GainLookupTable.Set(i, (byte)(gainMantissa[i] * 8 + gainRange[i]));
            }

            bool enableSlowDetector;
            bool enableFastDetector;

            // The ratio times 10 is truncated, so 1.5 and 1.55 both select case 15. Values whose
            // truncated tenfold matches no case throw.
            switch ((int)(agcMd.CompressionRatio * 10))
            {
                // Ratio 1 disables both peak detectors and sets all seven coefficients to zero.
                case 10:
                    enableSlowDetector = false;
                    enableFastDetector = false;

                    agcRcPs.FastPeakDetectorReleaseCoefficient.Set(0);
                    agcRcPs.FastPeakDetectorAttackCoefficient.Set(0);
                    agcRcPs.FastPeakDetectorGainCoefficient.Set(0);

                    agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(0);
                    agcRcPs.SlowPeakDetectorAttackCoefficient.Set(0);
                    agcRcPs.SlowPeakDetectorGainCoefficient.Set(0);

                    agcRcPs.AverageDetectorGainCoefficient.Set(0);
                    break;
                // Each compressing ratio reads seven consecutive entries of
                // DetectorCoefficientValues in this order: fast release, attack and gain, then
                // slow release, attack and gain, then average. The start index rises by 7 per
                // half-step above 1.5 (0, 7, 14, 21, 28, 35).
                case 15:
                    int index = 0;
                    enableSlowDetector = true;
                    enableFastDetector = true;

                    agcRcPs.FastPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.FastPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.FastPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);

                    agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.SlowPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.SlowPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);

                    agcRcPs.AverageDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index]);
                    break;
                case 20:
                    index = 7;
                    enableSlowDetector = true;
                    enableFastDetector = true;

                    agcRcPs.FastPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.FastPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.FastPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);

                    agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.SlowPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.SlowPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);

                    agcRcPs.AverageDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index]);
                    break;
                case 25:
                    index = 14;
                    enableSlowDetector = true;
                    enableFastDetector = true;

                    agcRcPs.FastPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.FastPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.FastPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);

                    agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.SlowPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.SlowPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);

                    agcRcPs.AverageDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index]);
                    break;
                case 30:
                    index = 21;
                    enableSlowDetector = true;
                    enableFastDetector = true;

                    agcRcPs.FastPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.FastPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.FastPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);

                    agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.SlowPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.SlowPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);

                    agcRcPs.AverageDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index]);
                    break;
                case 35:
                    index = 28;
                    enableSlowDetector = true;
                    enableFastDetector = true;

                    agcRcPs.FastPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.FastPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.FastPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);

                    agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.SlowPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.SlowPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);

                    agcRcPs.AverageDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index]);
                    break;
                case 40:
                    index = 35;
                    enableSlowDetector = true;
                    enableFastDetector = true;

                    agcRcPs.FastPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.FastPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.FastPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);

                    agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.SlowPeakDetectorAttackCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);
                    agcRcPs.SlowPeakDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index++]);

                    agcRcPs.AverageDetectorGainCoefficient.Set(AsicConstants.AutomaticGainControl.DetectorCoefficientValues[index]);
                    break;
                // When this throws, the thresholds and gain table have already been written into
                // agcRcPs.
                default:
                    throw new ArgumentException("The AGC compression ratio is invalid.");
            }

            // These four flags are cleared on every call, whatever the ratio.
            agcRcPs.Sw_active.Set(false);
            agcRcPs.Sw_vol_thrz.Set(false);
            agcRcPs.Bit8FastDetectorGainCoefficient.Set(false);
            agcRcPs.Bit8SlowDetectorGainCoefficient.Set(false);

            // Both detectors are enabled for every accepted ratio except 1.0. GRP records which
            // threshold layout built the curve.
            agcRcPs.EnableSlowPeakDetector.Set(enableSlowDetector);
            agcRcPs.EnableFastPeakDetector.Set(enableFastDetector);
            agcRcPs.Grp.Set((int)GRP);
        }

        /// <summary>
        /// Derives the gainRange value form the specified gain.
        /// </summary>
        /// <param name="gain">The gain.</param>
        private static int CalculateAgcGainRange(double gain)
        {
            // Returns floor(log2(gain))+1 for gains from 1 up to just under 128, 8 for 128 and
            // above, and 0 below 1 or for NaN. For example, 19.95 gives 5 and 1 gives 1.
            if (gain >= 128)
            {
                return 8;
            }
            else if (gain >= 64)
            {
                return 7;
            }
            else if (gain >= 32)
            {
                return 6;
            }
            else if (gain >= 16)
            {
                return 5;
            }
            else if (gain >= 8)
            {
                return 4;
            }
            else if (gain >= 4)
            {
                return 3;
            }
            else if (gain >= 2)
            {
                return 2;
            }
            else if (gain >= 1)
            {
                return 1;
            }

            return 0;
        }
    }
}
