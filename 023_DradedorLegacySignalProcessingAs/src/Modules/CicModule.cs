/*
 * Encodes two factors, alpha and beta, into 11 left, 11 right and 41 center coefficients in
 * controlPs. If either factor is below 0.001, the function is switched off: CicTime is set to 0
 * and every coefficient is cleared. Otherwise CicTime is set to 10, and the product alpha·beta is
 * scaled below a limit. Powers ad[k] = (alpha·beta)^k and bd[k] = 1−ad[k] are built. Each
 * coefficient is a ratio of these terms, scaled by 256 and floored at 1, then packed by
 * CreateMantissaExponent as mantissa + (exponent << 7).
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;
using System;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    internal class CicModule
    {
        internal static void Assemble(CicMetadata cicMd, ControlParameterSet controlPs)
        {
            //------------------------------ Initialize internal values ------------------------------
            double[] CicCenterValue = new double[41];
            double[] CicLeftValue = new double[11];
            double[] CicRightValue = new double[11];

            double alpha = cicMd.Alpha;
            double beta = cicMd.Beta;

            // Both factors must be at least 0.001 for the coefficients to be computed.
            if (alpha < 0.001 || beta < 0.001)
            {
                //Disable current (F0 added) compressive functions
                controlPs.CicTime.Set(0);
                for (int i = 0; i < 11; i++)
                {
                    controlPs.CicLeft[i].Set(0);
                    controlPs.CicRight[i].Set(0);
                }
                for (int i = 0; i < 41; i++)
                {
                    controlPs.CicCenter[i].Set(0);
                }
            }
            else
            {
                controlPs.CicTime.Set(10);

                int CicLeft_k;
                int CicLeft_M;

                // Limit condition
                const double maximumValue = 0.7773913043478261;
                // When alpha·beta exceeds the limit, both factors are scaled by
                // sqrt(limit/product)·0.999999, so their product lands at limit·0.999998, just
                // under it.
                double CH1CZPHxa1 = alpha * beta;
                if (CH1CZPHxa1 > maximumValue)
                {
                    CH1CZPHxa1 = Math.Sqrt(maximumValue / CH1CZPHxa1) * 0.999999;
                    alpha = alpha * CH1CZPHxa1;
                    beta = beta * CH1CZPHxa1;
                }

                // Transfer function
                double[] ad = new double[12];
                double[] bd = new double[12];
                // ad[0] and bd[0] are never used as divisors. Since the product is positive and
                // below the limit, every bd[k] for k ≥ 1 lies strictly between 0 and 1, so all
                // divisions are finite.
                ad[0] = 1;
                bd[0] = 0;
                ad[1] = alpha * beta;
                bd[1] = 1 - ad[1];
                for (int i = 2; i <= 11; i++)
                {
                    ad[i] = ad[i - 1] * ad[1];
                    bd[i] = 1 - ad[i];
                }

                // Center channels (All 40 channels)
                for (int i = 0; i < 11; i++)
                {
                    // With k = i+1, left is beta^k/bd[k], right is alpha^k/bd[k] and center is
                    // 1/bd[k], each times 256 and floored at 1. With alpha = beta = 0.5, bd[1] =
                    // 0.75, so left[0] ≈ 170.7 and center[0] ≈ 341.3.
                    CicLeftValue[i] = Math.Max(Math.Pow(beta, (double)(i + 1)) / bd[i + 1] * 256, 1);
                    CicRightValue[i] = Math.Max(Math.Pow(alpha, (double)(i + 1)) / bd[i + 1] * 256, 1);
                    CicCenterValue[i] = Math.Max(1 / bd[i + 1] * 256, 1);
                }
                // Entries 11 to 40 are (1/bd[m] + ad[n]/bd[n])·256, floored at 1. The pairs run
                // m=1 with n 1–10, m=2 with n 2–9, m=3 with n 3–8, m=4 with n 4–7 and m=5 with n
                // 5–6.
                CicCenterValue[11] = Math.Max(((1 / bd[1]) + (ad[1] / bd[1])) * 256, 1);   // ch = 2*channel
                CicCenterValue[12] = Math.Max((1 / bd[1] + ad[2] / bd[2]) * 256, 1);   // ch = 2*channel + 1
                CicCenterValue[13] = Math.Max((1 / bd[1] + ad[3] / bd[3]) * 256, 1);   // ch = 2*channel + 2
                CicCenterValue[14] = Math.Max((1 / bd[1] + ad[4] / bd[4]) * 256, 1);   // ch = 2*channel + 3
                CicCenterValue[15] = Math.Max((1 / bd[1] + ad[5] / bd[5]) * 256, 1);   // ch = 2*channel + 4
                CicCenterValue[16] = Math.Max((1 / bd[1] + ad[6] / bd[6]) * 256, 1);
                CicCenterValue[17] = Math.Max((1 / bd[1] + ad[7] / bd[7]) * 256, 1);
                CicCenterValue[18] = Math.Max((1 / bd[1] + ad[8] / bd[8]) * 256, 1);
                CicCenterValue[19] = Math.Max((1 / bd[1] + ad[9] / bd[9]) * 256, 1);
                CicCenterValue[20] = Math.Max((1 / bd[1] + ad[10] / bd[10]) * 256, 1);   // ch = 2*channel + 9
                CicCenterValue[21] = Math.Max((1 / bd[2] + ad[2] / bd[2]) * 256, 1);   // ch = 2*channel +10
                CicCenterValue[22] = Math.Max((1 / bd[2] + ad[3] / bd[3]) * 256, 1);
                CicCenterValue[23] = Math.Max((1 / bd[2] + ad[4] / bd[4]) * 256, 1);
                CicCenterValue[24] = Math.Max((1 / bd[2] + ad[5] / bd[5]) * 256, 1);
                CicCenterValue[25] = Math.Max((1 / bd[2] + ad[6] / bd[6]) * 256, 1);
                CicCenterValue[26] = Math.Max((1 / bd[2] + ad[7] / bd[7]) * 256, 1);
                CicCenterValue[27] = Math.Max((1 / bd[2] + ad[8] / bd[8]) * 256, 1);
                CicCenterValue[28] = Math.Max((1 / bd[2] + ad[9] / bd[9]) * 256, 1);   // ch = 2*channel +17
                CicCenterValue[29] = Math.Max((1 / bd[3] + ad[3] / bd[3]) * 256, 1);   // ch = 2*channel +18
                CicCenterValue[30] = Math.Max((1 / bd[3] + ad[4] / bd[4]) * 256, 1);
                CicCenterValue[31] = Math.Max((1 / bd[3] + ad[5] / bd[5]) * 256, 1);
                CicCenterValue[32] = Math.Max((1 / bd[3] + ad[6] / bd[6]) * 256, 1);
                CicCenterValue[33] = Math.Max((1 / bd[3] + ad[7] / bd[7]) * 256, 1);
                CicCenterValue[34] = Math.Max((1 / bd[3] + ad[8] / bd[8]) * 256, 1);   // ch = 2*channel +23
                CicCenterValue[35] = Math.Max((1 / bd[4] + ad[4] / bd[4]) * 256, 1);   // ch = 2*channel +24 
                CicCenterValue[36] = Math.Max((1 / bd[4] + ad[5] / bd[5]) * 256, 1);
                CicCenterValue[37] = Math.Max((1 / bd[4] + ad[6] / bd[6]) * 256, 1);
                CicCenterValue[38] = Math.Max((1 / bd[4] + ad[7] / bd[7]) * 256, 1);   // ch = 2*channel +28 (Last active center channel)
                CicCenterValue[39] = Math.Max((1 / bd[5] + ad[5] / bd[5]) * 256, 1);
                CicCenterValue[40] = Math.Max((1 / bd[5] + ad[6] / bd[6]) * 256, 1);

                // Left and right reuse the same out variables. Each value packs a 7-bit mantissa
                // and a 4-bit exponent into one 11-bit word. For example, 341.3 gives exponent 8
                // and mantissa 43, stored as 43 + 8·128 = 1067.
                for (int i = 0; i < 11; i++)
                {
                    // left channel
                    CreateMantissaExponent(CicLeftValue[i], out CicLeft_k, out CicLeft_M, 7, 4);
                    controlPs.CicLeft[i].Set(CicLeft_k + (CicLeft_M << 7));

                    // right channel
                    CreateMantissaExponent(CicRightValue[i], out CicLeft_k, out CicLeft_M, 7, 4);
                    controlPs.CicRight[i].Set(CicLeft_k + (CicLeft_M << 7));
                }

                for (int i = 0; i < 41; i++)
                {
                    // Center channels
                    CreateMantissaExponent(CicCenterValue[i], out CicLeft_k, out CicLeft_M, 7, 4);
                    controlPs.CicCenter[i].Set(CicLeft_k + (CicLeft_M << 7));
                }
            }
        }

        /// <summary>
        /// Splits a non-negative number into exponent floor(log2(number)) and a mantissa counting
        /// the fraction above that power in 2^wordLengthMantissa steps. The leading 1 is not
        /// stored. With 7 bits, 341.3/256 = 1.333 gives a mantissa of 43.
        /// </summary>
        internal static void CreateMantissaExponent(double number, out int mantissa, out int exponent, int wordLengthMantissa, int wordLengthExponent)
        {
            FloatComparer epsilon = new FloatComparer(2.220446049250313e-16, FloatComparer.ComparisonMethod.Relative, double.Epsilon);

            if (number > 0)
            {
                exponent = (int)Math.Floor(Math.Log(number, 2));
                mantissa = (int)Math.Round(((number / Math.Pow(2, exponent)) - 1) * Math.Pow(2, wordLengthMantissa), MidpointRounding.AwayFromZero);
                // A fraction that rounds up to a full 2^w is clipped to 2^w−1 instead of being
                // carried into the exponent. For example, 255.9 gives exponent 7 and mantissa 127.
                if (mantissa == (int)Math.Pow(2, wordLengthMantissa))
                {
                    mantissa = mantissa - 1;
                }
            }
            else if (epsilon.Equal(number, 0))
            {
                // Zero within the comparer's tolerance gives mantissa and exponent 0. Negative
                // numbers throw.
                mantissa = 0;
                exponent = 0;
            }
            else
            {
                throw new InvalidOperationException("Cannot convert a negative number.");
            }

            // Numbers below 1 have a negative exponent (0.5 gives −1). Assemble floors every value
            // at 1, so it never reaches this case.
            if (exponent < 0)
            {
                // Smaller positive numbers set to zero
                mantissa = 0;
                exponent = 0;
            }
            else
            {
                if (mantissa >= Math.Pow(2, wordLengthMantissa))
                {
                    throw new InvalidOperationException("Number '" + number.ToString() + "' cannot be converted. The resulting mantissa cannot be represented.");
                }
                // With a 4-bit exponent, any number of 65536 or more gives exponent 16 or higher
                // and throws.
                if (exponent >= Math.Pow(2, wordLengthExponent))
                {
                    throw new ArgumentOutOfRangeException("exponent", "Number '" + number.ToString() + "' cannot be converted. The resulting exponent is out of range.");
                }
            }
        }
    }
}
