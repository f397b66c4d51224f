using System;
using Dradedor.Legacy.SignalProcessing.Asp2.Modules;

namespace Dradedor.Legacy.SignalProcessing.Asp2
{
    /// <summary>
    /// DSP setting related utility functions.
    /// </summary>
    public static class DspUtilities
    {

        /// <summary>
        /// Epsilon
        /// </summary>
        public const double Epsilon = 2.220446049250313e-16;

        /// <summary>
        /// Conversion of "in/out" ratio to dimensionless "gradient".
        /// </summary>
        /// <param name="ratio">In out ratio in dB</param>
        /// <returns></returns>
        public static double InOutRatioToInGainRatio(double ratio)
        {
            // A ratio below Epsilon is rejected, which keeps the division finite. Example: ratio 2
            // gives gradient 1/2 - 1 = -0.5, and ratio 1 gives 0.
            if (ratio < Epsilon)
            {
                throw new ArgumentException("InOutRatioToInGainRatio: ratio must be >= epsilon");
            }

            var gradient = 1/ratio - 1;

            return gradient;
        }

        /// <summary>
        /// Conversion of dimensionless "gradient" to "in/out" ratio.
        /// </summary>
        /// <param name="gradient">Dimensionless "gradient" of the AGC, dB_out/dB_in - 1</param>
        /// <returns></returns>
        public static double InGainRatioToInOutRatio(double gradient)
        {
            if (gradient < -1.0 + Epsilon)
            {
                throw new ArgumentException("InGainRatioToInOutRatio: gradient must be > -1.0 + epsilon");
            }

            // This is the inverse of InOutRatioToInGainRatio. Example: gradient -0.5 gives ratio
            // 1/0.5 = 2. The guard keeps gradient + 1 away from zero.
            var ratio = 1.0 / (gradient + 1);

            return ratio;
        }

        /// <summary>
        /// Conversion of time constant to filter coefficient using values from HiPro recommended function.
        /// </summary>
        /// <param name="tcBlocks">Time constant i blocks (a block = samples/12). OBS the result is invalid if this is zero.</param>
        /// <param name="gradient">Dimensionless "gradient" of the AGC, dB_out/dB_in - 1</param>
        /// <param name="isRelease">False for attack, true for release</param>
        /// <returns></returns>
        public static double TimeConstToCoeffDinEn60118(double tcBlocks, double gradient, bool isRelease = false)
        {
            if (tcBlocks < 0.0)
            {
                throw new ArgumentException("TimeConstToCoeffDinEn60118: tcBlocks must be >= 0.0");
            }

            // gradient is a divisor inside both exponents, so it must be positive. A zero gradient
            // would give an infinite exponent.
            if (gradient < Epsilon)
            {
                throw new ArgumentException("TimeConstToCoeffDinEn60118: gradient must be >= epsilon");
            }

            var x0 = 35.0; // ASP2 value
            var x1 = isRelease ? 4 : 3;

            // Adding 1 to tcBlocks keeps the root exponent finite when tcBlocks is 0. In that case
            // the root becomes a power of 1.
            var coeff = 1.0 - Math.Pow(1.0 - Math.Pow(10.0, -x1 / (10 * gradient)), 1.0 / (tcBlocks + 1));

            // In release mode the attack value computed above is discarded and replaced.
            if (isRelease)
            {
                // "release" coefficient - to be ignored by the caller for attack coefficients
                coeff = 1.0 - Math.Pow((Math.Pow(10.0, x1 / (10 * gradient)) - 1.0) /
                                       (Math.Pow(10.0, x0 / (10 * gradient)) - 1.0),
                        1.0 / (tcBlocks + 1));
            }

            return coeff;
        }

        /// <summary>
        /// Conversion of time constants to filter coefficients using HiPro AGC Coscript(d9).
        /// </summary>
        /// <param name="tcBlocks">Time constant i blocks (a block = samples/12). OBS the result is invalid if this is zero.</param>
        /// <param name="gradient">Dimensionless "gradient" of the AGC, dB_out/dB_in - 1</param>
        /// <param name="isRelease">False for attack, true for release</param>
        /// <returns></returns>
        public static double TimeConstToCoeffDinIec118(double tcBlocks, double gradient, bool isRelease = false)
        {
            if (tcBlocks < 0.0)
            {
                throw new ArgumentException("TimeConstToCoeffDinIec60118: tcBlocks must be >= 0.0");
            }

            if (gradient < Epsilon)
            {
                throw new ArgumentException("TimeConstToCoeffDinIec60118: gradient must be >= epsilon");
            }
            var x0 = 25.0;
            var x1 = 2.0;
            var coeff = 1.0 - Math.Pow(1.0 - Math.Pow(10.0,
                                           -x1 / (10 * gradient)), 1.0 / (tcBlocks + 1));

            // Unlike TimeConstToCoeffDinEn60118, the x0 term here is not divided by the gradient.
            // Its denominator is therefore 10^2.5 - 1 for any gradient.
            if (isRelease)
            {
                // "release" coefficient - to be ignored by the caller for attack coefficients
                coeff = 1.0 - Math.Pow((Math.Pow(10.0, x1 / (10 * gradient)) - 1.0) / (Math.Pow(10.0, x0 / 10) - 1.0),
                        1.0 / (tcBlocks + 1));
            }

            return coeff;
        }

        /// <summary>
        /// Conversion of time constants to filter coefficients.
        /// </summary>
        /// <param name="tcSamples">Time constant in samples. OBS the result is invalid if this is zero.</param>
        /// <param name="delta">Amplitude when crossing time constant</param>
        /// <returns></returns>
        public static double TimeConstAndDeltaToCoeff(double tcSamples, double delta)
        {
            if (tcSamples < 0.0)
            {
                throw new ArgumentException("TimeConstAndDeltaToCoeff: tcSamples must be >= 0.0");
            }

            // delta must lie strictly inside (0, 1) so that its log is finite and negative and the
            // coefficient lies in (0, 1).
            if (delta < 0.01 || delta > 0.99)
            {
                throw new ArgumentException("TimeConstAndDeltaToCoeff: delta must be in the range [0.01 .. 0.99]");
            }

            double coeff;
            // Above 1e10 samples the exponential form is used instead of the power form. Example:
            // delta 0.5 gives 0.5 at tcSamples 0 and 1 - sqrt(0.5) ≈ 0.293 at tcSamples 1.
            if (tcSamples < 1e+10)
            {
                coeff = 1.0 - Math.Pow(delta, 1.0 / (tcSamples + 1));
            }
            else // limit as tc goes towards infinity
                coeff = -Expm1(Math.Log(delta) / (tcSamples + 1.0));

            return coeff;
        }


        /// <summary>
        /// Converts from time constants (in samples) to filter coefficients.
        /// </summary>
        /// <param name="tcSamples">Time constant in samples.</param>
        /// <returns>Coefficient alfa (0.0 - 1.0)</returns>
        public static double TimeConstToCoeff(double tcSamples)
        {
            if (tcSamples < 0.0)
            {
                throw new ArgumentException("TimeConstToCoeff: tcSamples must be >= 0.0");
            }

            double coeff;
            if (tcSamples < 1e+10)
            {
                // Example: tcSamples 0 gives 1 - e^-1 ≈ 0.632. The coefficient falls towards 0 as
                // tcSamples grows.
                coeff = 1.0 - Math.Exp(-1.0 / (tcSamples + 1));
            }
            else // limit as tc goes towards infinity
                coeff = -Expm1(-1.0 / (tcSamples + 1.0));
            return coeff;
        }

        /// <summary>
        /// Exp Minus one.
        /// </summary>
        /// <param name="x">Input variable.</param>
        /// <returns>exp(x)-1</returns>
        public static double Expm1(double x)
        {
            return Math.Exp(x) - 1;
        }

        /// <summary>
        /// Exp2
        /// </summary>
        /// <param name="x">Input variable.</param>
        /// <returns>2^x</returns>
        public static double Exp2(double x)
        {
            return Math.Pow(2.0, x);
        }

        /// <summary>
        /// Calculates threshold values for Zero_Crossing_Of_Envelope_Block Volume.
        /// </summary>
        /// <param name="mapVolumeDefault_p"></param>
        /// <param name="mapVolumeMinimum_p"></param>
        /// <param name="mapVolumeMaximum_p"></param>
        /// <returns>The three threshold values som signed bytes.</returns>
        public static int[] CalculateVolumeRangeThresholds(
            int mapVolumeDefault_p,
            int mapVolumeMinimum_p,
            int mapVolumeMaximum_p)
        {
            // Both threshold calculations are delegated unchanged to DspSettingDataLoggingModule.
            return DspSettingDataLoggingModule.calc_volume_range_thresholds(
                mapVolumeDefault_p,
                mapVolumeMinimum_p,
                mapVolumeMaximum_p);
        }

        /// <summary>
        /// Calculates threshold values for Zero_Crossing_Of_Envelope_Block.
        /// </summary>
        /// <param name="mapSensitivityDefault_p"></param>
        /// <param name="mapSensitivityMinimum_p"></param>
        /// <param name="mapSensitivityMaximum_p"></param>
        /// <returns>The three threshold values som signed bytes.</returns>
        public static int[] CalculateThrRangeThresholds(
            int mapSensitivityDefault_p,
            int mapSensitivityMinimum_p,
            int mapSensitivityMaximum_p)
        {
            return DspSettingDataLoggingModule.calc_thr_range_thresholds(
                mapSensitivityDefault_p,
                mapSensitivityMinimum_p,
                mapSensitivityMaximum_p);
        }
    }
}
