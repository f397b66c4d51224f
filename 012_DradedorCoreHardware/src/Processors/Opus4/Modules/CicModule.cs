/*
 * Builds the CIC coefficient registers from the metadata's Alpha and Beta. When both are at least
 * 0.001, their product is capped below a limit under 1. Left, right and center gain tables are
 * then computed from its powers, and CreateMantissaExponent packs each value into a 7-bit mantissa
 * plus 4-bit exponent word. Otherwise CicTime and every coefficient are zeroed.
 * CreateMantissaExponent only computes its two outputs or throws, and touches no shared state.
 */
using System;
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Hardware.Processors.Opus4.ParameterSets;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.Opus4.Modules
{
    internal class CicModule
    {
        /// <summary>
        /// Writes CicTime, 11 left, 11 right and 41 center words into the control set; nothing else
        /// is changed.
        /// </summary>
        internal static void Assemble(CicMetadata cicMd, ControlParameterSet controlPs)
        {
            // Left and right hold one value per section count 1 to 11; center holds those 11
            // followed by 30 two-section combinations.
            var ciLeft = new double[11];
            var ciCenter = new double[41];
            var ciRight = new double[11];

            // These receive the mantissa and exponent outputs of CreateMantissaExponent in turn.
            var expMan9 = 0;
            var expMan2 = 0;

            var totalD = cicMd.Alpha;
            var totalW = cicMd.Beta;
            // 10e-4 is 0.001; if either factor is smaller, the CIC stage takes the zeroing else
            // branch.
            if (totalD >= 10e-4 && totalW >= 10e-4)
            {
                controlPs.CicTime.Set(10);
                var totalDw = totalD * totalW;
                // Keeps d*w below the limit, so every 1 - (d*w)^n used as a divisor stays
                // positive. Example: d = w = 1 gives a product of 1 and a scale of about 0.8817,
                // which leaves the new product just under the limit.
                if (totalDw > 0.7773913043478261)
                {
                    // Scale down to less than 1.
                    var tempScale = Math.Sqrt(0.7773913043478261 / totalDw) * 0.999999;
                    totalD = totalD * tempScale;
                    totalW = totalW * tempScale;
                }

                // Calculate power sequence
                var totalDwToN = new double[12];
                var compTotalDwToN = new double[12];
                // Index n holds (d*w)^n and its complement 1 - (d*w)^n; index 0 is not read by the
                // formulas below.
                totalDwToN[0] = 1;
                compTotalDwToN[0] = 0;
                totalDwToN[1] = totalD * totalW; //Note that UCDR uses d*w here, not alpha*beta.
                compTotalDwToN[1] = 1 - totalDwToN[1];

                for (var i = 2; i <= 11; i++)
                {
                    totalDwToN[i] = totalDwToN[i - 1] * totalDwToN[1];
                    compTotalDwToN[i] = 1 - totalDwToN[i];
                }

                // All CIC filter coefficients are considered up to 11 sections.
                for (var i = 0; i < 11; i++)
                {
                    // Section count n = i + 1 gives w^n / (1 - (d*w)^n) * 256, floored at 1; right
                    // uses d and center uses 1. Example: d = w = 0.5 (d*w = 0.25) gives left and
                    // right 0.5 / 0.75 * 256 = 170.7 and center 256 / 0.75 = 341.3 for n = 1.
                    ciLeft[i] = Math.Max(Math.Pow(totalW, i + 1) / compTotalDwToN[i + 1] * 256, 1);
                    ciRight[i] = Math.Max(Math.Pow(totalD, i + 1) / compTotalDwToN[i + 1] * 256, 1);
                    ciCenter[i] = Math.Max(1 / compTotalDwToN[i + 1] * 256, 1);
                }

                // The center filter additionally needs combinations of two sections.
                // The combinations are
                //
                // 1-1
                // 1-2
                // 1-3
                // 1-4
                // 1-5
                // 1-6
                // 1-7
                // 1-8
                // 1-9
                // 1-10
                // 2-2
                // 2-3
                // 2-4
                // 2-5
                // 2-6
                // 2-7
                // 2-8
                // 2-9
                // 3-3
                // 3-4
                // 3-5
                // 3-6
                // 3-7
                // 3-8
                // 4-4
                // 4-5
                // 4-6
                // 4-7
                // 5-5
                // 5-6
                //
                // Thus result in 30 sections.
                //
                ciCenter[11] = Math.Max(((1 / compTotalDwToN[1]) + (totalDwToN[1] / compTotalDwToN[1])) * 256, 1);
                // Entries 11 to 40 follow the list in order, each pair a-b giving (1 / (1 -
                // (d*w)^a) + (d*w)^b / (1 - (d*w)^b)) * 256, floored at 1. For d*w = 0.25, entry
                // 11 (1-1) is (1.333 + 0.333) * 256 = 426.7 and this entry (1-2) is (1.333 +
                // 0.0667) * 256 = 358.4.
                ciCenter[12] = Math.Max(((1 / compTotalDwToN[1]) + (totalDwToN[2] / compTotalDwToN[2])) * 256, 1);
                ciCenter[13] = Math.Max(((1 / compTotalDwToN[1]) + (totalDwToN[3] / compTotalDwToN[3])) * 256, 1);
                ciCenter[14] = Math.Max(((1 / compTotalDwToN[1]) + (totalDwToN[4] / compTotalDwToN[4])) * 256, 1);
                ciCenter[15] = Math.Max(((1 / compTotalDwToN[1]) + (totalDwToN[5] / compTotalDwToN[5])) * 256, 1);
                ciCenter[16] = Math.Max(((1 / compTotalDwToN[1]) + (totalDwToN[6] / compTotalDwToN[6])) * 256, 1);
                ciCenter[17] = Math.Max(((1 / compTotalDwToN[1]) + (totalDwToN[7] / compTotalDwToN[7])) * 256, 1);
                ciCenter[18] = Math.Max(((1 / compTotalDwToN[1]) + (totalDwToN[8] / compTotalDwToN[8])) * 256, 1);
                ciCenter[19] = Math.Max(((1 / compTotalDwToN[1]) + (totalDwToN[9] / compTotalDwToN[9])) * 256, 1);
                ciCenter[20] = Math.Max(((1 / compTotalDwToN[1]) + (totalDwToN[10] / compTotalDwToN[10])) * 256, 1);
                ciCenter[21] = Math.Max(((1 / compTotalDwToN[2]) + (totalDwToN[2] / compTotalDwToN[2])) * 256, 1);
                ciCenter[22] = Math.Max(((1 / compTotalDwToN[2]) + (totalDwToN[3] / compTotalDwToN[3])) * 256, 1);
                ciCenter[23] = Math.Max(((1 / compTotalDwToN[2]) + (totalDwToN[4] / compTotalDwToN[4])) * 256, 1);
                ciCenter[24] = Math.Max(((1 / compTotalDwToN[2]) + (totalDwToN[5] / compTotalDwToN[5])) * 256, 1);
                ciCenter[25] = Math.Max(((1 / compTotalDwToN[2]) + (totalDwToN[6] / compTotalDwToN[6])) * 256, 1);
                ciCenter[26] = Math.Max(((1 / compTotalDwToN[2]) + (totalDwToN[7] / compTotalDwToN[7])) * 256, 1);
                ciCenter[27] = Math.Max(((1 / compTotalDwToN[2]) + (totalDwToN[8] / compTotalDwToN[8])) * 256, 1);
                ciCenter[28] = Math.Max(((1 / compTotalDwToN[2]) + (totalDwToN[9] / compTotalDwToN[9])) * 256, 1);
                ciCenter[29] = Math.Max(((1 / compTotalDwToN[3]) + (totalDwToN[3] / compTotalDwToN[3])) * 256, 1);
                ciCenter[30] = Math.Max(((1 / compTotalDwToN[3]) + (totalDwToN[4] / compTotalDwToN[4])) * 256, 1);
                ciCenter[31] = Math.Max(((1 / compTotalDwToN[3]) + (totalDwToN[5] / compTotalDwToN[5])) * 256, 1);
                ciCenter[32] = Math.Max(((1 / compTotalDwToN[3]) + (totalDwToN[6] / compTotalDwToN[6])) * 256, 1);
                ciCenter[33] = Math.Max(((1 / compTotalDwToN[3]) + (totalDwToN[7] / compTotalDwToN[7])) * 256, 1);
                ciCenter[34] = Math.Max(((1 / compTotalDwToN[3]) + (totalDwToN[8] / compTotalDwToN[8])) * 256, 1);
                ciCenter[35] = Math.Max(((1 / compTotalDwToN[4]) + (totalDwToN[4] / compTotalDwToN[4])) * 256, 1);
                ciCenter[36] = Math.Max(((1 / compTotalDwToN[4]) + (totalDwToN[5] / compTotalDwToN[5])) * 256, 1);
                ciCenter[37] = Math.Max(((1 / compTotalDwToN[4]) + (totalDwToN[6] / compTotalDwToN[6])) * 256, 1);
                ciCenter[38] = Math.Max(((1 / compTotalDwToN[4]) + (totalDwToN[7] / compTotalDwToN[7])) * 256, 1);
                ciCenter[39] = Math.Max(((1 / compTotalDwToN[5]) + (totalDwToN[5] / compTotalDwToN[5])) * 256, 1);
                ciCenter[40] = Math.Max(((1 / compTotalDwToN[5]) + (totalDwToN[6] / compTotalDwToN[6])) * 256, 1);

                // Convert the coefficients to the mantissa/exponent format used by UCDR
                for (var i = 0; i < 11; i++)
                {
                    // Word = mantissa + (exponent << 7), 11 bits in all. Inputs are at least 1, so
                    // the exponent is never negative. Example: 341.3 gives exponent 8, mantissa
                    // round(0.333 * 128) = 43 and word 43 + 1024 = 1067.
                    CreateMantissaExponent(ciLeft[i], out expMan9, out expMan2, 7, 4);
                    controlPs.CicLeft[i].Set(expMan9 + (expMan2 << 7));
                    CreateMantissaExponent(ciRight[i], out expMan9, out expMan2, 7, 4);
                    controlPs.CicRight[i].Set(expMan9 + (expMan2 << 7));
                }

                for (var i = 0; i < 41; i++)
                {
                    CreateMantissaExponent(ciCenter[i], out expMan9, out expMan2, 7, 4);
                    controlPs.CicCenter[i].Set(expMan9 + (expMan2 << 7));
                }
            }
            else
            {
                // Disabled path: CicTime is 0 and every coefficient word is 0.
                controlPs.CicTime.Set(0);
                for (var i = 0; i < 11; i++)
                {
                    controlPs.CicLeft[i].Set(0);
                    controlPs.CicRight[i].Set(0);
                }

                for (var i = 0; i < 41; i++)
                {
                    controlPs.CicCenter[i].Set(0);
                }
            }
        }

        /// <summary>
        /// Converts a value into a mantissa/exponent pair, which does not exceed the provided word length boundries.
        /// </summary>
        /// <param name="number">The value which will be converted into a mantissa/exponent representation.</param>
        /// <param name="mantissa">The mantissa part of the number.</param>
        /// <param name="exponent">The exponent part of the number.</param>
        /// <param name="wordLengthMantissa">The minimum number of bits needed to store the mantissa</param>
        /// <param name="wordLengthExponent">The minimum number of bits needed to store the exponent.</param>
        internal static void CreateMantissaExponent(double number, out int mantissa, out int exponent, int wordLengthMantissa, int wordLengthExponent)
        {
            // Used only to treat a non-positive number that equals 0.0 within this tolerance as
            // zero.
            var cfc = new FloatComparer(
                2.220446049250313e-16,
                FloatComparer.ComparisonMethod.AbsoluteOrRelative,
                double.Epsilon);
            if (number > 0)
            {
                // Exponent is floor(log2 number); mantissa is the fraction above the leading 1,
                // scaled by 2^wordLengthMantissa and rounded away from zero. Example with 7 bits:
                // 3.0 gives exponent 1 and mantissa (1.5 - 1) * 128 = 64.
                exponent = (int)Math.Floor(Math.Log(number, 2));
                mantissa = (int)Math.Round(((number / Math.Pow(2, exponent)) - 1) * Math.Pow(2, wordLengthMantissa), MidpointRounding.AwayFromZero);

                // Catch a case, when mantissa would saturate the number, clamp it.
                if (mantissa == (int)Math.Pow(2, wordLengthMantissa))
                {
                    // Example: 255.9 gives exponent 7 and (1.999 - 1) * 128 = 127.9, which rounds
                    // to 128 and is stored as 127 instead of carrying into the exponent.
                    mantissa = mantissa - 1;
                }
            }
            else if (cfc.Equal(number, 0.0))
            {
                mantissa = 0;
                exponent = 0;
            }
            else
            {
                // Any number below zero that the comparer does not count as zero ends here.
                throw new InvalidOperationException("Cannot convert a negative number.");
            }

            // Numbers between 0 and 1 have a negative exponent and are encoded as 0 and 0, the
            // same as zero.
            if (exponent < 0)
            {
                mantissa = 0;
                exponent = 0;
                return;
            }

            if (mantissa >= Math.Pow(2, wordLengthMantissa))
            {
                throw new InvalidOperationException("Number '" + number + "' cannot be converted. The resulting mantissa cannot be represented.");
            }

            // With a 4-bit exponent, numbers of 2^16 = 65536 or more reach this check and throw.
            if (exponent >= Math.Pow(2, wordLengthExponent))
            {
                throw new ArgumentOutOfRangeException(
                    "exponent",
                    "Number '" + number + "' cannot be converted. The resulting exponent is out of range.");
            }
        }
    }
}
