using System;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.FittingMaps;


namespace Dradedor.Core.Fitting.Contracts.Fitting.Calculations
{
    /// <summary>
    /// A utility class for calculating frequency bands using a number of methods.
    ///
    /// Use the DistributeFrequencies method with the relevant distribution type.
    /// </summary>
    public class FrequencyBandCalculator
    {
        private readonly int numberOfBands;
        private readonly double minFrequency;
        private readonly double maxFrequency;

        /// <summary>
        /// Creates an instance of the FrequencyBandCalculator class.
        /// </summary>
        /// <param name="numberOfBands">The number of bands used to divide the frequency range between the specified minimum and maximum frequencies (both included).</param>
        /// <param name="minFrequency">The lower limit of the frequency range in Hertz. It is inclusive in the calculation.</param>
        /// <param name="maxFrequency">The upper limit of the frequency range in Hertz. It is inclusive in the calculation.</param>
        public FrequencyBandCalculator(int numberOfBands, double minFrequency, double maxFrequency)
        {
            this.numberOfBands = numberOfBands;
            this.minFrequency = minFrequency;
            this.maxFrequency = maxFrequency;
        }

        /// <summary>
        /// Returns exactly numberOfBands contiguous bands: each band's lower frequency is the
        /// previous band's upper frequency, the first starts at minFrequency and the last ends at
        /// maxFrequency.
        /// </summary>
        public System.Collections.Generic.List<FrequencyBand> DistributeFrequencies(FrequencyBandDistributionType distributionType)
        {
            // Zero or negative counts are rejected before any band is built.
            if (numberOfBands < 1)
            {
                throw new ArgumentException("Parameter numberOfBands must not be less than 1");
            }

            System.Collections.Generic.List<FrequencyBand> frequencyBands = new System.Collections.Generic.List<FrequencyBand>();

            double lowerFrequency = minFrequency; // First lower frequency always starts from the minimum limit.
            // Only the inner boundaries, indices 1 to numberOfBands - 1, are calculated; with one
            // band the loop does not run and the single band spans min to max.
            for (int currentBand = 0; currentBand < numberOfBands - 1; currentBand++)
            {
                var previousLowerFrequency = lowerFrequency;
                // The next upper frequency becames the lower limit of the current band.
                lowerFrequency = CalcUpperFrequency(currentBand + 1, distributionType);

                // add a new band.
                frequencyBands.Add(new FrequencyBand(previousLowerFrequency, lowerFrequency));
            }

            // The last (top) band always ends at the maximum limit.
            frequencyBands.Add(new FrequencyBand(lowerFrequency, maxFrequency));

            return frequencyBands;
        }
        private double CalcUpperFrequency(int currentBand, FrequencyBandDistributionType distribution)
        {
            double result;
            // Block and by-channel variants give the same boundaries; the difference matters only
            // to callers.
            switch (distribution)
            {
                case FrequencyBandDistributionType.LogarithmicByChannel:
                case FrequencyBandDistributionType.LogarithmicBlocks:
                    result = DistributeLogarithmic(currentBand, numberOfBands, minFrequency, maxFrequency);
                    break;
                case FrequencyBandDistributionType.LinLogByChannel:
                case FrequencyBandDistributionType.LinLogBlocks:
                    result = DistributeLinLog(currentBand, numberOfBands, minFrequency, maxFrequency);
                    break;
                case FrequencyBandDistributionType.TonotopicByChannel:
                case FrequencyBandDistributionType.TonotopicBlocks:
                    result = DistributeTonotopic(currentBand, numberOfBands, minFrequency, maxFrequency);
                    break;
                case FrequencyBandDistributionType.LinearIncreasingByChannel:
                case FrequencyBandDistributionType.LinearIncreasingBlocks:
                    result = DistributeLinearIncreasing(currentBand, numberOfBands, minFrequency, maxFrequency);
                    break;
                case FrequencyBandDistributionType.LogarithmicFSByChannel:
                case FrequencyBandDistributionType.LogarithmicFSBlocks:
                    result = DistributeLogarithmicFS(currentBand, numberOfBands, minFrequency, maxFrequency);
                    break;
                case FrequencyBandDistributionType.Unknown:
                default:
                    throw new ArgumentException("Cannot calculate frquency distribution for type '" + distribution + "'");
            }
            return result;
        }

        /// <summary>
        /// Logarithmically distribute frequencies according to CIS plus standard distribution
        /// formula.
        /// </summary>
        /// <returns> The upper frequency of the current band.</returns>
        /// <param name="currentBand">A value between 0 and nrBands – 1. Specifies the  currently distributed channel.</param>
        /// <param name="nrBands">Number of bands.</param>
        /// <param name="minFrequency">Minimum frequency boundary for the distribution.</param>
        /// <param name="maxFrequency">Maximum frequency boundary for the distribution.</param>
        private static double DistributeLogarithmic(int currentBand, int nrBands, double minFrequency, double maxFrequency)
        {
            // Equal ratio per band; e.g. 100 to 8000 Hz over 4 bands gives boundaries 100, about
            // 299, 894, 2675 and 8000 Hz.
            double distributedFrequency = minFrequency * Math.Pow(maxFrequency / minFrequency, (double)currentBand / nrBands);
            return distributedFrequency;
        }

        /// <summary>
        /// Linlog distribution.
        /// </summary>
        /// <returns>The log.</returns>
        /// <param name="currentBand">A value between 0 and nrBands – 1. Specifies the  currently distributed channel.</param>
        /// <param name="nrBands">Number of bands.</param>
        /// <param name="minFrequency">Minimum frequency boundary for the distribution.</param>
        /// <param name="maxFrequency">Maximum frequency boundary for the distribution.</param>
        private static double DistributeLinLog(int currentBand, int nrBands, double minFrequency, double maxFrequency)
        {
            // At or below 1000 Hz a linear segment is used up to 1000 Hz and logarithmic spacing
            // above it.
            if (minFrequency > 1000.0)
            {
                // if linlog for SP has a low boundary above 1000 Hz, it will behave the same as CIS.
                return DistributeLogarithmic(currentBand, nrBands, minFrequency, maxFrequency);
            }

            double result;

            // this calculation only works if the lower boundary is below 1000
            var log10Max = Math.Log10(maxFrequency);
            var log10Thresh = Math.Log10(1000);
            // log10(1000) is 3, so e.g. minFrequency 200 gives a start of 2.2.
            var log10NewMin = log10Thresh + (minFrequency / 1000) - 1.0;
            // Equal steps in this shifted log scale; with max 8000 (log about 3.90) and 4 bands a
            // step is about 0.43.
            var diff = (log10Max - log10NewMin) / nrBands;
            result = log10NewMin + (currentBand * diff);
            if (result <= log10Thresh)
            {
                // transform the value to the new range. This is quiet complex, basically
                // we need to know the upgrade provided by the low boundary over 100 Hz. Then,
                // we need to transform the exponential value to the linear range, modify it adding
                // the corresponding increment, and now transform it to the exponential, which require
                // exponential operator with base 10.

                result = 1000.0 * (result - log10NewMin) + minFrequency;
            }
            else
            {
                result = Math.Pow(10, result);
            }

            return result;
        }

        /// <summary>
        /// Tonotopic Distribution.
        /// </summary>
        /// <returns>The tonotopic.</returns>
        /// <param name="currentBand">A value between 0 and nrBands – 1. Specifies the  currently distributed channel.</param>
        /// <param name="nrBands">Number of bands.</param>
        /// <param name="minFrequency">Minimum frequency boundary for the distribution.</param>
        /// <param name="maxFrequency">Maximum frequency boundary for the distribution.</param>
        private static double DistributeTonotopic(int currentBand, int nrBands, double minFrequency, double maxFrequency)
        {
            // Equal steps on the Bark scale, which needs Bark to rise with frequency for the
            // boundaries to increase.
            var distributedFrequency = InvBark(Bark(minFrequency) + (Bark(maxFrequency) - Bark(minFrequency)) / nrBands * currentBand);

            return distributedFrequency;
        }

        /// <summary>
        /// Linear Increasing Distribution.
        /// </summary>
        /// <returns>The linear increasing distribution.</returns>
        /// <param name="currentBand">A value between 0 and nrBands – 1. Specifies the  currently distributed channel.</param>
        /// <param name="nrBands">Number of bands.</param>
        /// <param name="minFrequency">Minimum frequency boundary for the distribution.</param>
        /// <param name="maxFrequency">Maximum frequency boundary for the distribution.</param>
        private static double DistributeLinearIncreasing(int currentBand, int nrBands, double minFrequency, double maxFrequency)
        {
            // Quadratic in currentBand / nrBands that is minFrequency at 0 and, since a + b =
            // maxFrequency - minFrequency, maxFrequency at 1.
            var a = (12 * (maxFrequency - minFrequency) - (Math.Pow(12, 2) * 100)) / 11;
            var b = ((Math.Pow(12, 2) * 100) + minFrequency - maxFrequency) / 11;
            var c = minFrequency;
            var num = (double)currentBand / nrBands;
            var distributedFrequency = (a * Math.Pow(num, 2)) + (b * num) + c;
            return distributedFrequency;
        }

        /// <summary>
        /// Logarithmic distribution for low boundries above 250 Hz.
        /// </summary>
        /// <returns>The logarithmic F.</returns>
        /// <param name="currentBand">A value between 0 and nrBands – 1. Specifies the  currently distributed channel.</param>
        /// <param name="nrBands">Number of bands.</param>
        /// <param name="minFrequency">Minimum frequency boundary for the distribution.</param>
        /// <param name="maxFrequency">Maximum frequency boundary for the distribution.</param>
        private static double DistributeLogarithmicFS(int currentBand, int nrBands, double minFrequency, double maxFrequency)
        {

            // For inputs below 250 Hz the log curve is built from 250 Hz and shifted down by an
            // amount that falls to zero at the top; e.g. minFrequency 100 shifts band 0 by -150 to
            // reach 100.
            if (minFrequency < 250)
            {
                // this is the same calculations as DistributeLogarithmic, but with a lower
                // frequency of 250 Hz. Then, we need to add the difference between 250 Hz and
                // the minfrequency to the added result in order to shift the hole distribution
                // to the lower boundary.
                return ((DistributeLogarithmic(currentBand, nrBands, 250, maxFrequency) + ((250 - minFrequency) * (currentBand - nrBands)) / nrBands));
            }
            else
            {
                return DistributeLogarithmic(currentBand, nrBands, minFrequency, maxFrequency);
            }
        }

        /// <summary>
        /// Calculate the equivalent "Bark" frecuency value.
        /// </summary>
        /// <returns>The bark.</returns>
        /// <param name="frequency">Frequency.</param>
        private static double Bark(double frequency)
        {
            // Frequency in Hz to Bark; e.g. 1000 Hz gives about 8.5.
            return 13 * Math.Atan(0.00076 * frequency) + 3.5 * Math.Atan(Math.Pow(frequency / 7500, 2));
        }

        /// <summary>
        /// Method for obtaning the Frequency value that correspond to the Bark input value.
        /// </summary>
        /// <returns>The bark.</returns>
        /// <param name="bark">Bark.</param>
        private static double InvBark(double bark)
        {
            var xn = 0.0;
            // Start near the top of the range where the iteration is begun.
            var xnp = 15900.0; //  Fmax == 16000
            // A negative Bark value has no positive frequency, so 0 is returned.
            if (bark < 0.0)
            {
                xnp = 0.0;
            }
            else
            {
                // Uses Newton Rapson
                var diff = Math.Abs(xnp - xn);
                // Stops when two iterates differ by at most 1e-8 Hz; there is no iteration cap.
                while (diff > 1e-8)
                {
                    xn = xnp; //  Initial "guess" of x
                    // Fixed-step iteration x - 100*(Bark(x) - target), not a derivative-based
                    // step.
                    xnp = xn - (100 * Bark(xn) - bark * 100); //  Take (100*bark) and (100*Bark(xn)) due to  precision problems.
                    diff = Math.Abs(xnp - xn);
                }
            }
            return xnp;
        }
    }
}
