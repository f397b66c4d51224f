using System;

namespace Dradedor.SignalProcessing.Asp2
{
    /// <summary>
    /// Utility functions of digital signal processing.
    /// </summary>
    /// <remarks>
    /// see OP4-3447 'AGC Time Constants and Slopes / Knee Values'. 
    /// </remarks>
    public static class DspUtilities
    {
        /// <summary>
        /// The difference between 1.0 and the least value greater than 1.0 that is representable as double. 
        /// </summary>
        public const double Epsilon = 2.220446049250313e-16;

        /// <summary>
        /// Convert characteristic ratio(x = in/out) to gradient(k = in/out' = inGain/out). 
        /// </summary>
        /// <param name="ratio"> input / output Ratio </param>
        /// <returns>input Gain / output Ratio</returns>
        /// <remarks>
        /// intersection point: inOut = inGain = 0.
        /// </remarks>
        public static double InOutRatioToInGainRatio(double ratio)
        {
            // A ratio of zero or below would divide by zero or flip the sign, so anything under
            // Epsilon is rejected.
            if (ratio < Epsilon)
            {
                throw new ArgumentException("InOutRatioToInGainRatio: ratio must be >= epsilon");
            }

            // Example: ratio 0.5 gives gradient 1.0, ratio 1.0 gives 0.0 (no compression). Ratios
            // above 1 give negative gradients down towards -1.
            double gradient = (1.0f / ratio) - 1.0f;

            return gradient;
        }

        /// <summary>
        /// Convert gradient(k = in/out' = inGain/out) to characteristic ratio(x = in/out). 
        /// </summary>
        /// <param name="gradient">input Gain / output Ratio</param>
        /// <returns>input / output Ratio.</returns>
        /// <remarks>
        /// intersection point: inOut = indGain = 0.
        /// </remarks>
        public static double InGainRatioToInOutRatio(double gradient)
        {
            // Gradients at or below -1 would make the divisor zero or negative, so they are
            // rejected.
            if (gradient < (-1.0f + DspUtilities.Epsilon))
            {
                throw new ArgumentException("InGainRatioToInOutRatio: gradient must be > -1.0 + epsilon");
            }

            // Inverse of InOutRatioToInGainRatio: gradient 1.0 gives ratio 0.5, gradient 0.0 gives
            // 1.0.
            double ratio = 1.0f / (gradient + 1.0f);

            return ratio;
        }

        /// <summary>
        /// Compute the time constant gain coefficient according to DIN EN 60118-7.
        /// </summary>
        /// <param name="tcBlocks">The time constant in block steps.</param>
        /// <param name="gradient">The input gain / output ratio.</param>
        /// <param name="isRelease">The flag, if it is a attack or release coefficient.</param>
        /// <returns>The coefficient.</returns>
        public static double TimeConstToCoeffDinEn60118(double tcBlocks, double gradient, bool isRelease = false)
        {
            if (tcBlocks < 0.0)
            {
                throw new ArgumentException("TimeConstToCoeffDinEn60118: tcBlocks must be >= 0.0");
            }

            // The gradient divides the dB limits, so zero or negative values are rejected.
            if (gradient < DspUtilities.Epsilon)
            {
                throw new ArgumentException("TimeConstToCoeffDinEn60118: gradient must be >= epsilon");
            }

            // The attack and release limits are in dB: 3 dB for attack, 4 dB for release, against
            // a 35 dB step.
            double tauA = 35.0f;
            double tauB = isRelease ? 4.0f : 3.0f;
            double coef;

            if (isRelease == false)
            {
                // The attack coefficient is the per-block step that covers all but tauB/gradient
                // dB of the change in tcBlocks + 1 blocks. For tcBlocks 0 the root is 1 and the
                // coefficient equals the whole fraction.
                coef = 1.0f - Math.Pow(1.0f - Math.Pow(10.0f, -tauB / (10.0f * gradient)), 1.0f / (tcBlocks + 1.0f));
            }
            else
            {
                // Release uses the ratio of the remaining tauB to the full tauA excursion, both
                // scaled by the gradient, as the fraction left after tcBlocks + 1 blocks.
                coef = 1.0f - Math.Pow((Math.Pow(10.0f, tauB / (10.0f * gradient)) - 1.0f) / (Math.Pow(10.0f, tauA / (10.0f * gradient)) - 1.0f), 1.0f / (tcBlocks + 1.0f));
            }

            return coef;
        }

        /// <summary>
        /// Compute the time constant gain coefficient according to DIN/IEC 60118-7.
        /// </summary>
        /// <param name="tcBlocks">time constant in block steps.</param>
        /// <param name="gradient">input Gain / Output Ratio.</param>
        /// <param name="isRelease">attack or release coefficient.</param>
        /// <returns>coefficient.</returns>
        /// <remarks>
        /// see DIN / IEC-60118-7 section 4.8.1.
        /// </remarks>
        public static double TimeConstToCoeffDinIec118(double tcBlocks, double gradient, bool isRelease = false)
        {
            if (tcBlocks < 0.0)
            {
                throw new ArgumentException("TimeConstToCoeffDinIec60118: tcBlocks must be >= 0.0");
            }

            if (gradient < DspUtilities.Epsilon)
            {
                throw new ArgumentException("TimeConstToCoeffDinIec60118: gradient must be >= epsilon");
            }

            double tauA = 25.0f;
            // Both branches give 2 dB here, so attack and release share the same limit.
            double tauB = isRelease ? 2.0f : 2.0f;
            double coef;

            if (isRelease == false)
            {
                coef = 1.0f - Math.Pow(1.0f - Math.Pow(10.0f, -tauB / (10.0f * gradient)), 1.0f / (tcBlocks + 1.0f));
            }
            else
            {
                // Unlike the DinEn60118 variant, tauA is not divided by the gradient in this
                // release branch.
                coef = 1.0f - Math.Pow((Math.Pow(10.0f, tauB / (10.0f * gradient)) - 1.0f) / (Math.Pow(10.0f, tauA / 10.0f) - 1.0f), 1.0f / (tcBlocks + 1.0f));
            }

            return coef;
        }

        /// <summary>
        /// Compute the time constant gain coefficient according to OP4-3447.
        /// </summary>
        /// <param name="tcSamples">The time constant in samples.</param>
        /// <param name="delta">The delta value.</param>
        /// <returns>The coefficient.</returns>
        public static double TimeConstAndDeltaToCoeff(double tcSamples, double delta)
        {
            if (tcSamples < 0.0)
            {
                throw new ArgumentException("TimeConstAndDeltaToCoeff: tcSamples must be >= 0.0");
            }

            // Delta is the fraction left after tcSamples + 1 samples; 0 or 1 would make the
            // coefficient 1 or 0.
            if ((delta < 0.01) || (delta > 0.99))
            {
                throw new ArgumentException("TimeConstAndDeltaToCoeff: delta must be in the range [0.01 .. 0.99]");
            }

            double coefficient;

            // Above 1e10 samples the power is almost 1, so 1 - pow loses all precision; the expm1
            // form of log(delta)/(n+1) is used instead.
            if (tcSamples < 1e10)
            {
                // Example: delta 0.5 and tcSamples 0 give coefficient 0.5; tcSamples 1 gives about
                // 0.293.
                coefficient = 1.0f - Math.Pow(delta, 1.0f / (tcSamples + 1.0f));
            }
            else
            {
                coefficient = -Expm1(Math.Log(delta) / (tcSamples + 1.0f));
            }

            return coefficient;
        }

        /// <summary>
        /// Compute the time constant gain coefficient according to OP4-3447.
        /// </summary>
        /// <param name="tcSamples">The time constant in samples.</param>
        /// <returns>The coefficient.</returns>
        public static double TimeConstToCoeff(double tcSamples)
        {
            if (tcSamples < 0.0)
            {
                throw new ArgumentException("TimeConstToCoeff: tcSamples must be >= 0.0");
            }

            double coefficient;

            if (tcSamples < 1e10)
            {
                // Example: tcSamples 0 gives 1 - e^-1, about 0.632; the signal then decays by 1/e
                // per tcSamples + 1 samples.
                coefficient = 1.0f - Math.Exp(-1.0f / (tcSamples + 1.0f));
            }
            else
            {
                // For very long time constants the exponent is near 0, and the expm1 form avoids
                // subtracting two nearly equal numbers.
                coefficient = -Expm1(-1.0f / (tcSamples + 1.0f));
            }

            return coefficient;
        }

        /// <summary>
        /// C#-Math.Expm1 is not supported, so compute the expm1 function.
        /// </summary>
        /// <param name="x">The x value (-inf .. rnf].</param>
        /// <returns>The value.</returns>
        public static double Expm1(double x)
        {
            // Computed as Exp(x) - 1, so for x near 0 this keeps no more precision than the direct
            // subtraction.
            return Math.Exp(x) - 1.0f;
        }

        /// <summary>
        /// C#-Math.Exp2 is not supported, so compute the exp2 function.
        /// </summary>
        /// <param name="x">The x value.</param>
        /// <returns>The value.</returns>
        public static double Exp2(double x)
        {
            return Math.Pow(2.0f, x);
        }

        /// <summary>
        /// Calculates the volume range thresholds.
        /// </summary>
        /// <param name="mapVolumeDefault_p">The map volume default p.</param>
        /// <param name="mapVolumeMinimum_p">The map volume minimum p.</param>
        /// <param name="mapVolumeMaximum_p">The map volume maximum p.</param>
        /// <returns></returns>
        /// <remarks>
        /// As calculation routine is used by the CI-Pilot software, do not refactor.
        /// </remarks>
        public static int[] CalculateVolumeRangeThresholds(int mapVolumeDefault_p, int mapVolumeMinimum_p, int mapVolumeMaximum_p)
        {
            // Only forwards to the data-logging module, so this and that module stay bound to the
            // same routine.
            return Modules.DspSettingDataLoggingModule.calc_volume_range_thresholds(mapVolumeDefault_p, mapVolumeMinimum_p, mapVolumeMaximum_p);
        }

        /// <summary>
        /// Calculates the thresholds range thresholds.
        /// </summary>
        /// <param name="mapSensitivityDefault_p">The map sensitivity default p.</param>
        /// <param name="mapSensitivityMinimum_p">The map sensitivity minimum p.</param>
        /// <param name="mapSensitivityMaximum_p">The map sensitivity maximum p.</param>
        /// <returns></returns>
        /// <remarks>
        /// As calculation routine is used by the CI-Pilot software, do not refactor.
        /// </remarks>
        public static int[] CalculateThrRangeThresholds(int mapSensitivityDefault_p, int mapSensitivityMinimum_p, int mapSensitivityMaximum_p)
        {
            return Modules.DspSettingDataLoggingModule.calc_thr_range_thresholds(mapSensitivityDefault_p, mapSensitivityMinimum_p, mapSensitivityMaximum_p);
        }
    }
}
