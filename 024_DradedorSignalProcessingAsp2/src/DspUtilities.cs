using System;

namespace Dradedor.SignalProcessing.Asp2
{
    /// <summary>
    /// Conversions between DSP quantities shared by the modules.
    /// </summary>
    public static class DspUtilities
    {
        public const double Epsilon = 2.220446049250313e-16;

        /// <summary>Dimensionless "gradient" (dB_out/dB_in - 1) of an in/out ratio: 2 gives -0.5.</summary>
        public static double InOutRatioToInGainRatio(double ratio)
        {
            if (ratio < Epsilon)
                throw new ArgumentException("InOutRatioToInGainRatio: ratio must be >= epsilon");
            return 1 / ratio - 1;
        }

        /// <summary>Attack (or, with isRelease, release) coefficient after DIN IEC 60118.</summary>
        public static double TimeConstToCoeffDinIec118(double tcBlocks, double gradient, bool isRelease = false)
        {
            if (tcBlocks < 0.0)
                throw new ArgumentException("TimeConstToCoeffDinIec60118: tcBlocks must be >= 0.0");
            if (gradient < Epsilon)
                throw new ArgumentException("TimeConstToCoeffDinIec60118: gradient must be >= epsilon");
            const double x0 = 25.0, x1 = 2.0;
            if (isRelease)
                return 1.0 - Math.Pow((Math.Pow(10.0, x1 / (10 * gradient)) - 1.0) / (Math.Pow(10.0, x0 / 10) - 1.0), 1.0 / (tcBlocks + 1));
            return 1.0 - Math.Pow(1.0 - Math.Pow(10.0, -x1 / (10 * gradient)), 1.0 / (tcBlocks + 1));
        }

        /// <summary>First-order smoothing coefficient of a time constant in samples: 0 gives 1 - e^-1.</summary>
        public static double TimeConstToCoeff(double tcSamples)
        {
            if (tcSamples < 0.0)
                throw new ArgumentException("TimeConstToCoeff: tcSamples must be >= 0.0");
            return tcSamples < 1e+10 ? 1.0 - Math.Exp(-1.0 / (tcSamples + 1)) : -(Math.Exp(-1.0 / (tcSamples + 1.0)) - 1);
        }

        public static double Exp2(double x)
        {
            return Math.Pow(2.0, x);
        }
    }
}
