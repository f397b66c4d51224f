/*
 * When both Alpha and Beta are at least 0.001, derives three coefficient sets from alpha, beta and
 * their product xi: 11 left, 11 right and 41 centre values. Each is scaled by 256, floored at 1,
 * and packed by CreateMantissaExponent as a 7-bit mantissa plus a 4-bit exponent shifted left by
 * 7. Otherwise it sets CicTime to 0 and zeroes every coefficient.
 */
using System;
using MathNet.Numerics.LinearAlgebra.Double;
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.SignalProcessing.Asp2.Modules
{
    /// <summary>
    /// Implement the assembler module for the Complex Integration Component.
    /// </summary>
    internal class CicModule
    {
        internal static void Assemble(CicMetadata cicMd, ControlParameterSet controlPs)
        {
            // hVec, hUp and hCen feed CicLeft, CicRight and CicCenter respectively, with 11, 11
            // and 41 entries.
            var hVec = new double[11];
            var hCen = new double[41];
            var hUp = new double[11];

            int i;
            int mantissa, exponent;

            // Check if the feature is active or not.
            var alpha = cicMd.Alpha;
            var beta = cicMd.Beta;
            if (alpha >= 0.001 && beta >= 0.001)
            {
                controlPs.CicTime.Set(10);
                var xi = alpha * beta;
                double phi;
                // A product above the limit scales both factors by the same phi, bringing the
                // product to just under the limit. Example: alpha = beta = 1 gives phi ≈ 0.8817.
                // This keeps xi below 1, so every wV[1..11] is positive.
                if (xi > 0.7773913043478261)
                {
                    phi = Math.Sqrt(0.7773913043478261 / xi) *
                          0.999999;

                    alpha = alpha * phi;
                    beta = beta * phi;
                }

                // xsiV[k] = xi^k and wV[k] = 1 - xi^k for k = 0..11. Only wV[1..11] are used as
                // divisors.
                var xsiV = new double[12];
                var wV = new double[12];
                xsiV[0] = 1;
                wV[0] = 0;
                xsiV[1] = alpha * beta;
                wV[1] = 1 - xsiV[1];
                for (i = 2; i <= 11; i++)
                {
                    xsiV[i] = xsiV[i - 1] * xsiV[1];
                    wV[i] = 1 - xsiV[i];
                }

                // The floor of 1 keeps every value at 1 or more, so in CreateMantissaExponent the
                // exponent is never negative and the zero branch is not taken.
                var dpsLowerBound = 1.0;

                // Multiply by 256 to implement the DPS of the matrix.
                for (i = 0; i < 11; i++)
                {
                    // Entry i uses power i+1. Example with alpha = beta = 0.5: xi = 0.25 and wV[1]
                    // = 0.75, so hVec[0] = 0.5 / 0.75 * 256 ≈ 170.67 and hCen[0] = 256 / 0.75 ≈
                    // 341.33.
                    hVec[i] =
                        Math.Max(
                            (Math.Pow(beta, i + 1) / wV[i + 1]) *
                            256,
                            dpsLowerBound);
                    hUp[i] =
                        Math.Max(
                            (Math.Pow(alpha, i + 1) / wV[i + 1]) *
                            256,
                            dpsLowerBound);
                    hCen[i] =
                        Math.Max(
                            (1 / wV[i + 1]) *
                            256,
                            dpsLowerBound);
                }

                // Entries 11..40 have the form 1/wV[a] + xsiV[b]/wV[b] with b ≥ a. a = 1 takes b =
                // 1..10 (entries 11..20), a = 2 takes b = 2..9, a = 3 takes b = 3..8, a = 4 takes
                // b = 4..7, and a = 5 takes b = 5..6. That adds 30 entries to the first 11.
                hCen[11] =
                    Math.Max(
                        ((1 / wV[1]) + (xsiV[1] / wV[1])) *
                        256,
                        dpsLowerBound);
                hCen[12] =
                    Math.Max(
                        ((1 / wV[1]) + (xsiV[2] / wV[2])) *
                        256,
                        dpsLowerBound);
                hCen[13] =
                    Math.Max(
                        ((1 / wV[1]) + (xsiV[3] / wV[3])) *
                        256,
                        dpsLowerBound);
                hCen[14] =
                    Math.Max(
                        ((1 / wV[1]) + (xsiV[4] / wV[4])) *
                        256,
                        dpsLowerBound);
                hCen[15] =
                    Math.Max(
                        ((1 / wV[1]) + (xsiV[5] / wV[5])) *
                        256,
                        dpsLowerBound);
                hCen[16] =
                    Math.Max(
                        ((1 / wV[1]) + (xsiV[6] / wV[6])) *
                        256,
                        dpsLowerBound);
                hCen[17] =
                    Math.Max(
                        ((1 / wV[1]) + (xsiV[7] / wV[7])) *
                        256,
                        dpsLowerBound);
                hCen[18] =
                    Math.Max(
                        ((1 / wV[1]) + (xsiV[8] / wV[8])) *
                        256,
                        dpsLowerBound);
                hCen[19] =
                    Math.Max(
                        ((1 / wV[1]) + (xsiV[9] / wV[9])) *
                        256,
                        dpsLowerBound);
                hCen[20] =
                    Math.Max(
                        ((1 / wV[1]) + (xsiV[10] / wV[10])) *
                        256,
                        dpsLowerBound);
                hCen[21] =
                    Math.Max(
                        ((1 / wV[2]) + (xsiV[2] / wV[2])) *
                        256,
                        dpsLowerBound);
                hCen[22] =
                    Math.Max(
                        ((1 / wV[2]) + (xsiV[3] / wV[3])) *
                        256,
                        dpsLowerBound);
                hCen[23] =
                    Math.Max(
                        ((1 / wV[2]) + (xsiV[4] / wV[4])) *
                        256,
                        dpsLowerBound);
                hCen[24] =
                    Math.Max(
                        ((1 / wV[2]) + (xsiV[5] / wV[5])) *
                        256,
                        dpsLowerBound);
                hCen[25] =
                    Math.Max(
                        ((1 / wV[2]) + (xsiV[6] / wV[6])) *
                        256,
                        dpsLowerBound);
                hCen[26] =
                    Math.Max(
                        ((1 / wV[2]) + (xsiV[7] / wV[7])) *
                        256,
                        dpsLowerBound);
                hCen[27] =
                    Math.Max(
                        ((1 / wV[2]) + (xsiV[8] / wV[8])) *
                        256,
                        dpsLowerBound);
                hCen[28] =
                    Math.Max(
                        ((1 / wV[2]) + (xsiV[9] / wV[9])) *
                        256,
                        dpsLowerBound);
                hCen[29] =
                    Math.Max(
                        ((1 / wV[3]) + (xsiV[3] / wV[3])) *
                        256,
                        dpsLowerBound);
                hCen[30] =
                    Math.Max(
                        ((1 / wV[3]) + (xsiV[4] / wV[4])) *
                        256,
                        dpsLowerBound);
                hCen[31] =
                    Math.Max(
                        ((1 / wV[3]) + (xsiV[5] / wV[5])) *
                        256,
                        dpsLowerBound);
                hCen[32] =
                    Math.Max(
                        ((1 / wV[3]) + (xsiV[6] / wV[6])) *
                        256,
                        dpsLowerBound);
                hCen[33] =
                    Math.Max(
                        ((1 / wV[3]) + (xsiV[7] / wV[7])) *
                        256,
                        dpsLowerBound);
                hCen[34] =
                    Math.Max(
                        ((1 / wV[3]) + (xsiV[8] / wV[8])) *
                        256,
                        dpsLowerBound);
                hCen[35] =
                    Math.Max(
                        ((1 / wV[4]) + (xsiV[4] / wV[4])) *
                        256,
                        dpsLowerBound);
                hCen[36] =
                    Math.Max(
                        ((1 / wV[4]) + (xsiV[5] / wV[5])) *
                        256,
                        dpsLowerBound);
                hCen[37] =
                    Math.Max(
                        ((1 / wV[4]) + (xsiV[6] / wV[6])) *
                        256,
                        dpsLowerBound);
                hCen[38] =
                    Math.Max(
                        ((1 / wV[4]) + (xsiV[7] / wV[7])) *
                        256,
                        dpsLowerBound);
                hCen[39] =
                    Math.Max(
                        ((1 / wV[5]) + (xsiV[5] / wV[5])) *
                        256,
                        dpsLowerBound);
                hCen[40] =
                    Math.Max(
                        ((1 / wV[5]) + (xsiV[6] / wV[6])) *
                        256,
                        dpsLowerBound);

                // Calculate mantissa and exponent.
                for (i = 0; i < 11; i++)
                {
                    // Packs as mantissa + exponent * 128. For 170.67, exponent 7 and mantissa
                    // round(0.3333 * 128) = 43 give 939; 341.33 gives exponent 8, mantissa 43,
                    // packed 1067.
                    CreateMantissaExponent(hVec[i], out mantissa, out exponent,
                        7,
                        4);
                    controlPs.CicLeft[i].Set(
                        mantissa + (exponent << 7));
                    CreateMantissaExponent(hUp[i], out mantissa, out exponent,
                        7,
                        4);
                    controlPs.CicRight[i].Set(
                        mantissa + (exponent << 7));
                }

                for (i = 0; i < 41; i++)
                {
                    CreateMantissaExponent(hCen[i], out mantissa, out exponent,
                        7,
                        4);
                    controlPs.CicCenter[i].Set(
                        mantissa + (exponent << 7));
                }
            }
            else
            {
                // Inactive: time 0 and all 63 coefficients zeroed.
                controlPs.CicTime.Set(0);
                for (i = 0; i < 11; i++)
                {
                    controlPs.CicLeft[i].Set(0);
                    controlPs.CicRight[i].Set(0);
                }

                for (i = 0; i < 41; i++)
                    controlPs.CicCenter[i].Set(0);
            }
        }

        /// <summary>
        /// Splits a non-negative number into a mantissa of wordLengthMantissa fractional bits and a
        /// floor(log2) exponent. Zero and positive values below 1 give (0, 0); negative values
        /// throw.
        /// </summary>
        internal static void CreateMantissaExponent(double number, out int mantissa, out int exponent,
            int wordLengthMantissa, int wordLengthExponent)
        {
            var compar = new Utility.FloatComparer(2.220446049250313e-16, Utility.FloatComparer.ComparisonMethod.Relative, double.Epsilon);
            if (number > 0)
            {
                exponent = (int)Math.Floor(Math.Log(number, 2));
                mantissa = (int)Math.Round((number / Math.Pow(2, exponent) - 1) * Math.Pow(2, wordLengthMantissa),
                    MidpointRounding.AwayFromZero);
                // Rounding can reach 2^w. For example, 255.9 gives exponent 7 and 0.9992 * 128 =
                // 127.9, which rounds to 128. The mantissa is then held at 127 instead of carrying
                // into the exponent.
                if (mantissa == (int)Math.Pow(2, wordLengthMantissa))
                {
                    mantissa = mantissa - 1;
                }
            }
            else if (compar.Equal(number, 0))
            {
                mantissa = 0;
                exponent = 0;
            }
            else
            {
                throw new InvalidOperationException("Cannot convert a negative number.");
            }

            // A positive number below 1 has a negative exponent and is stored as zero.
            if (exponent < 0)
            {
                mantissa = 0;
                exponent = 0;
            }
            else
            {
                if (mantissa >= Math.Pow(2, wordLengthMantissa))
                {
                    throw new InvalidOperationException("Number '" + number +
                                                        "' cannot be converted. The resulting mantissa cannot be represented.");
                }

                // With 4 exponent bits, exponents of 16 and above, meaning numbers of at least
                // 65536, throw.
                if (exponent >= Math.Pow(2, wordLengthExponent))
                {
                    throw new ArgumentOutOfRangeException("exponent", "Number '" + number +
                                                                      "' cannot be converted. The resulting exponent is out of range.");
                }
            }
        }
    }
}
