/*
 * Builds the AGC run-time control parameter set from the AGC metadata in one pass. For a
 * compression ratio other than 1, it fills a 128-entry threshold ladder and turns each threshold
 * into a clamped compressive gain. It then searches that gain curve for the low and high
 * thresholds that best match the maximum and minimum sensitivities. A ratio of 1 gives a flat
 * unity curve instead. After either path, it maps the default sensitivity onto a 0–63 scale, packs
 * every gain into a one-byte exponent/mantissa code using CalculateAgcGainRange, and loads
 * detector coefficients chosen by the ratio.
 */
using System;
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Hardware.Processors.Opus4.ParameterSets;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.Opus4.Modules {
	/// <summary>
	/// Holds no state; each call to Assemble writes only into the parameter set passed to it.
	/// </summary>
	internal class AgcModule {
		/// <summary>
		///     Generates the Automatic-Gain-Control parameter set to define the limiting characteristics of the
		///     compressive nonlinearity (CNL).
		/// </summary>
		/// <param name="agcMd">The Automatic-Gain-Control (AGC) metadata.</param>
		/// <param name="agcRcPs">The Automatic-Gain-Control (AGC) run-time control parameter set.</param>
		internal static void Assemble(AutomaticGainControlMetadata agcMd, AgcRcParameterSet agcRcPs) {
			// Size of both the threshold ladder and the gain table; the threshold searches below
			// treat 128 as the end of the range.
			const int TOTAL_NUM_THRESHOLDS = 128;
			int i;
			var gain = new double[TOTAL_NUM_THRESHOLDS];
			var grp = 0U;
			// thrHighDec, thrLow and defThr start with placeholders that every path reassigns
			// before they are written to agcRcPs.
			var thrHighDec = 17U;
			var thrLow = 17U;
			var defThr = 21U;

			var doubleComparer = new FloatComparer();

			// A ratio of 1 makes the exponent 1 - CompressionRatio zero, so every gain would be 1;
			// that case skips the ladder and the searches and takes the flat branch below.
			if (doubleComparer.NotEqual(agcMd.CompressionRatio, 1)) {
				var tSort = new int[TOTAL_NUM_THRESHOLDS];
				// gSort is 52 divided by the ratio, rounded half away from zero, and it picks the
				// ladder layout: ratio 2 gives 26 and so group 3, and ratio 3 gives 17.33, which
				// rounds to 17 and gives group 2.
				var gSort = (int)Math.Round(52 / agcMd.CompressionRatio, MidpointRounding.AwayFromZero);

				// Figure out the grouping to use based on the overall range of gains that are possible
				//        3 -> 16  to 3.48 dB resolution ("fine")
				//        2 -> 32  to 6.96 dB resolution ("medium")
				//        1 -> 64  to 13.9 dB resolution ("coarse")
				//        0 -> 128 to 27.8 dB resolution ("honking-huge")
				if (gSort < 6) {
					// Each layout writes non-decreasing threshold codes into the ladder, which the
					// gain loop divides by 1024; coarser groups use fewer, wider segments.
					for (i = 0; i < TOTAL_NUM_THRESHOLDS; i++) {
						tSort[i] = 512 + i * 4;
					}

					grp = 0;
				} else if (gSort < 12) {
					for (i = 0; i < TOTAL_NUM_THRESHOLDS / 2; i++) {
						tSort[i] = 256 + i * 4;
					}

					for (i = 0; i < TOTAL_NUM_THRESHOLDS / 2; i++) {
						tSort[i + TOTAL_NUM_THRESHOLDS / 2] = 512 + i * 8;
					}

					grp = 1;
				} else if (gSort < 24) {
					for (i = 0; i < TOTAL_NUM_THRESHOLDS / 4; i++) {
						tSort[i] = 64 + i * 2;
					}

					for (i = 0; i < TOTAL_NUM_THRESHOLDS / 4; i++) {
						tSort[i + TOTAL_NUM_THRESHOLDS / 4] = 128 + i * 4;
					}

					for (i = 0; i < TOTAL_NUM_THRESHOLDS / 4; i++) {
						tSort[i + TOTAL_NUM_THRESHOLDS / 2] = 256 + i * 8;
					}

					for (i = 0; i < TOTAL_NUM_THRESHOLDS / 4; i++) {
						tSort[i + 3 * TOTAL_NUM_THRESHOLDS / 4] = 512 + i * 16;
					}

					grp = 2;
				} else if (gSort < 36) {
					// Eight segments of 16 entries, each doubling the step: 16..31 by 1, 32..62 by
					// 2, and so on up to 512..992 by 32. The last 32 entries are held at 992, so
					// the top of the table is flat.
					for (i = 0; i < TOTAL_NUM_THRESHOLDS / 8; i++) {
						tSort[i + 0 * TOTAL_NUM_THRESHOLDS] = 16 + i * 1;
						tSort[i + 1 * TOTAL_NUM_THRESHOLDS / 8] = 32 + i * 2;
						tSort[i + 2 * TOTAL_NUM_THRESHOLDS / 8] = 64 + i * 4;
						tSort[i + 3 * TOTAL_NUM_THRESHOLDS / 8] = 128 + i * 8;
						tSort[i + 4 * TOTAL_NUM_THRESHOLDS / 8] = 256 + i * 16;
						tSort[i + 5 * TOTAL_NUM_THRESHOLDS / 8] = 512 + i * 32;
						tSort[i + 6 * TOTAL_NUM_THRESHOLDS / 8] = 992 + 0;
						tSort[i + 7 * TOTAL_NUM_THRESHOLDS / 8] = 992 + 0;
					}

					grp = 3;
				}

				// The ratio is the amount of gain in decibels that is reduced for a 52 dB (i.e. max allowable) input
				double ratio;
				// Ceiling for any gain: ratio 2 gives 10^(52*0.5/20) ≈ 19.95, and ratio 4 gives
				// 10^1.95 ≈ 89.1. The cap of 126 also keeps the packed exponent at 7 or below
				// later.
				ratio = Math.Pow(10, 52 * (1 - 1 / agcMd.CompressionRatio) / 20);
				ratio = Math.Min(ratio, 126); // g[x] values greater than 126 are disallowed

				for (i = 0; i < TOTAL_NUM_THRESHOLDS; i++) {
					// Each gain is (t/1024)^(1-CR), clamped to [1, ratio]. For ratio 2 it is
					// 1024/t, so t=512 gives 2, and t=16 gives 64, which is cut to 19.95.
					gain[i] = Math.Pow(tSort[i] / 1024.0, 1 - agcMd.CompressionRatio);
					gain[i] = Math.Max(gain[i], 1);
					gain[i] = Math.Min(gain[i], ratio);
				}

				// Find point at which gain starts to decrease (i.e. CNL threshold point)
				i = 127;
				// Walks down from the top while neighbouring gains are equal, stopping at the
				// lowest index of the flat tail. For ratio 2 in group 3, entries 95..127 all come
				// from 992, so i stops at 95. A fully flat table throws.
				while (doubleComparer.Equal(gain[i - 1], gain[i])) {
					i--;
					if (i == 0) {
						throw new InvalidOperationException("No gain drop was found in g.");
					}
				}

				// Target gain for the maximum sensitivity: with SensitivityMaximum 100 the
				// exponent term is 52, so ratio 2 gives about 19.95.
				var SensitivityThresholdMaximum =
					Math.Pow(10,
						(1 - 1 / agcMd.CompressionRatio) * (52 - 19 * (100 - agcMd.SensitivityMaximum) / 100) / 20);
				var z = 1e10;
				// Steps i downward while each gain is closer to the target than the previous one.
				// Because of the post-decrement, i ends one below the closest entry, and it never
				// drops below 1.
				while (i > 1 && Math.Abs(gain[i] - SensitivityThresholdMaximum) < z) {
					z = Math.Abs(gain[i--] - SensitivityThresholdMaximum);
				}

				// Converts the 128-entry index into a 0–63 threshold by halving and rounding up,
				// for example i=40 gives 20.
				thrLow = (uint)Math.Min(63.0,
					Math.Max(0.0, (int)Math.Ceiling(0.50 * i)));
				var SensitivityThresholdMinimum =
					Math.Pow(10,
						(1 - 1 / agcMd.CompressionRatio) * (52 - 19 * (100 - agcMd.SensitivityMinimum) / 100) / 20);

				thrHighDec = 0;
				// For thrHighDec up to 63, floor(0.984375*(thrHighDec+1)) equals thrHighDec, so a2
				// is 2*(thrLow+thrHighDec). For example, thrLow 20 and thrHighDec 3 give 46.
				var a2 = 2 * (int)(Math.Floor(0.984375 * (thrHighDec + 1)) +
				                   thrLow); // Top threshold, we step it up 1/64th of the range at a time until we get where we want
				z = 1e10;

				// Raises thrHighDec while the gain at a2 keeps getting closer to the
				// minimum-sensitivity target. The loop stops when the distance grows, when a2
				// reaches 128, or when thrHighDec passes 63. The decrement after the loop then
				// steps back to the last step that was still getting closer.
				while (a2 < 128 && Math.Abs(gain[a2] - SensitivityThresholdMinimum) < z) {
					z = Math.Abs(gain[a2] - SensitivityThresholdMinimum);
					thrHighDec = thrHighDec + 1;
					a2 = 2 * (int)(Math.Floor(0.984375 * (thrHighDec + 1)) + thrLow);
					if (thrHighDec > 63) {
						break;
					}
				}

				// We spin the threshold up one extra time because we find the real min value to be a little out of range
				thrHighDec = thrHighDec - 1;
			} else {
				// 10^0 is 1 and survives the clamp, so every gain is unity; the widest span is
				// used with thrLow 0 and thrHighDec 63.
				var grain = Math.Pow(10, 0);
				grain = Math.Min(126, Math.Max(0, grain));
				for (i = 0; i < TOTAL_NUM_THRESHOLDS; i++) {
					gain[i] = grain;
				}

				grp = 0;
				thrLow = 0;
				thrHighDec = 63;
			}

			// Places the default sensitivity between the maximum and minimum as
			// (Max-Default)/(Max-Min)*63. Max 100, Min 0 and Default 50 give 31.5, which rounds
			// away from zero to 32.
			defThr = (uint)Math.Round(
				(100 - agcMd.SensitivityDefault - (100 - agcMd.SensitivityMaximum))
				/ (100 - agcMd.SensitivityMinimum - (100 - agcMd.SensitivityMaximum)) * 63, MidpointRounding.AwayFromZero);
			defThr = Math.Min(63, Math.Max(0, defThr));

			// Both thresholds are written with an offset of 128; they must come after the branch
			// above has set them.
			agcRcPs.K_thr.Set(128 + (int)thrLow);
			agcRcPs.A_thr.Set(128 + (int)thrHighDec);

			// defThr fits in 6 bits (0–63), so the step returned for thrHighDec sits above it:
			// Def_thr = step*64 + defThr, for example step 2 and defThr 32 give 160.
			var step = MaplawModule.CalculateStep(thrHighDec);
			agcRcPs.Def_thr.Set(((int)step * 64) + (int)defThr);

			//     Process all the gain values to generate exponents and fractions
			var exps = new int[TOTAL_NUM_THRESHOLDS];
			var fracs = new int[TOTAL_NUM_THRESHOLDS];
			for (i = 0; i < TOTAL_NUM_THRESHOLDS; i++) {
				exps[i] = CalculateAgcGainRange(gain[i]);
				if (exps[i] > 0) {
					// For a nonzero exponent e, the mantissa is the part of the gain above
					// 2^(e-1), counted in 32 steps of the octave. For example, 19.95 gives e=5 and
					// (19.95-16)/0.5 = 7.9, which rounds to 8, so the stored byte is 8*8+5=69.
					var tmp = gain[i] - Math.Pow(2, (exps[i] - 1));
					fracs[i] = (int)Math.Round(tmp / Math.Pow(2, (exps[i] - 6)), MidpointRounding.AwayFromZero);
					// When rounding reaches a full octave, it carries into the next exponent with
					// a zero mantissa; for example, 31.9 becomes e=6 and mantissa 0.
					if (fracs[i] == 32) {
						fracs[i] = 0;
						exps[i] = exps[i] + 1;
					}
				} else {
					fracs[i] = (int)Math.Round(gain[i] * Math.Pow(2, 5), MidpointRounding.AwayFromZero);
					exps[i] = 0;
				}

				// Gains are capped at 126, so the largest case is e=7 with mantissa
				// round(62/2)=31. The packed byte is mantissa*8 + exponent, with 5 bits for the
				// mantissa and 3 for the exponent.
				if (exps[i] < 0 || exps[i] > 7) {
					throw new InvalidOperationException("The gain range is out of the range [0,7]");
				}

				if (fracs[i] < 0 || fracs[i] > 31) {
					throw new InvalidOperationException("The gain mantissa is out of the range [0,31]");
				}

				// Shove it into the thing...
				agcRcPs.GainLookupTable.Set(i, (byte)((fracs[i] * 8) + exps[i]));
			}

			// The below values are dependent on the AGC algorithm
			bool enableSlowPeakDetector;
			bool enableFastPeakDetector;
			// Multiplying by ten and casting truncates, so 2.5 and 2.55 both select case 25. Any
			// ratio whose tenfold value does not truncate to 10 or to 15–40 in steps of 5 reaches
			// the default case.
			switch ((int)(agcMd.CompressionRatio * 10)) {
				case 10:
					enableSlowPeakDetector = false;
					enableFastPeakDetector = false;
					agcRcPs.FastPeakDetectorReleaseCoefficient.Set(0);
					agcRcPs.FastPeakDetectorAttackCoefficient.Set(0);
					agcRcPs.FastPeakDetectorGainCoefficient.Set(0);
					agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(0);
					agcRcPs.SlowPeakDetectorAttackCoefficient.Set(0);
					agcRcPs.SlowPeakDetectorGainCoefficient.Set(0);
					agcRcPs.AverageDetectorGainCoefficient.Set(0);
					break;
				// Reads seven consecutive table entries from index 0 in a fixed order: fast
				// release, attack and gain, then slow release, attack and gain, then average gain.
				// Each later case starts seven entries further on (7, 14, 21, 28, 35).
				case 15:
					var index = 0;
					enableSlowPeakDetector = true;
					enableFastPeakDetector = true;
					agcRcPs.FastPeakDetectorReleaseCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.FastPeakDetectorAttackCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.FastPeakDetectorGainCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.SlowPeakDetectorAttackCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.SlowPeakDetectorGainCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.AverageDetectorGainCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index]);
					break;
				case 20:
					index = 7;
					enableSlowPeakDetector = true;
					enableFastPeakDetector = true;
					agcRcPs.FastPeakDetectorReleaseCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.FastPeakDetectorAttackCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.FastPeakDetectorGainCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.SlowPeakDetectorAttackCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.SlowPeakDetectorGainCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.AverageDetectorGainCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index]);
					break;
				case 25:
					index = 14;
					enableSlowPeakDetector = true;
					enableFastPeakDetector = true;
					agcRcPs.FastPeakDetectorReleaseCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.FastPeakDetectorAttackCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.FastPeakDetectorGainCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.SlowPeakDetectorAttackCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.SlowPeakDetectorGainCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.AverageDetectorGainCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index]);
					break;
				case 30:
					index = 21;
					enableSlowPeakDetector = true;
					enableFastPeakDetector = true;
					agcRcPs.FastPeakDetectorReleaseCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.FastPeakDetectorAttackCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.FastPeakDetectorGainCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.SlowPeakDetectorAttackCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.SlowPeakDetectorGainCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.AverageDetectorGainCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index]);
					break;
				case 35:
					index = 28;
					enableSlowPeakDetector = true;
					enableFastPeakDetector = true;
					agcRcPs.FastPeakDetectorReleaseCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.FastPeakDetectorAttackCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.FastPeakDetectorGainCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.SlowPeakDetectorAttackCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.SlowPeakDetectorGainCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.AverageDetectorGainCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index]);
					break;
				case 40:
					index = 35;
					enableSlowPeakDetector = true;
					enableFastPeakDetector = true;
					agcRcPs.FastPeakDetectorReleaseCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.FastPeakDetectorAttackCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.FastPeakDetectorGainCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.SlowPeakDetectorReleaseCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.SlowPeakDetectorAttackCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.SlowPeakDetectorGainCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index++]);
					agcRcPs.AverageDetectorGainCoefficient.Set(AsicConstantsOpus4.AutomaticGainControl.DetectorCoefficientValues[index]);
					break;
				// By this point the thresholds and the whole gain table have already been written
				// into agcRcPs.
				default:
					throw new ArgumentException("The AGC compression ratio is invalid.");
			}

			agcRcPs.Sw_active.Set(false);            // Automatic sensitivity adjustment off
			agcRcPs.Sw_vol_thrz.Set(false);          // Volume compensation when gain = 0 dB off
			agcRcPs.Bit8FastDetectorGainCoefficient.Set(false);
			agcRcPs.Bit8SlowDetectorGainCoefficient.Set(false);

			agcRcPs.EnableSlowPeakDetector.Set(enableSlowPeakDetector);
			agcRcPs.EnableFastPeakDetector.Set(enableFastPeakDetector);
			// Grp identifies which ladder layout produced the gain table, so it goes together with
			// that table.
			agcRcPs.Grp.Set((int)grp);
		}

		/// <summary>
		/// Returns r such that 2^(r-1) ≤ gain &lt; 2^r for r from 1 to 7, 0 below 1, and 8 from 128
		/// up. For example, 19.95 gives 5 and exactly 2 gives 2.
		/// </summary>
		private static int CalculateAgcGainRange(double gain) {
			if (gain >= 128) {
				return 8;
            }

            if (gain >= 64) {
				return 7;
            }

            if (gain >= 32) {
				return 6;
            }

            if (gain >= 16) {
				return 5;
            }

            if (gain >= 8) {
				return 4;
            }

            if (gain >= 4) {
				return 3;
            }

            if (gain >= 2) {
				return 2;
            }

            if (gain >= 1) {
				return 1;
            }

            return 0;
		}
	}
}
