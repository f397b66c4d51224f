/*
 * Sets front-end timing parameters for a 20 kHz filter bank, where a delay in samples times
 * (DSFactor + 1) / 20 gives milliseconds. Assemble adds up each enabled channel's filter and
 * noise-reduction group delay. It then writes compensating Delay values, either directly or
 * through the iterative ReshapeGroupDelay smoother. Next it derives the per-stage update-rate
 * divisors. Last, it turns the noise-reduction cutoff into quantised As and Gs coefficients, so
 * the update rates must be set before that step.
 */
using System;
using System.Linq;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;
using Dradedor.Legacy.SignalProcessing.Asp2.Parameters;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    class FrontEndInteractionsModule
    {
        //======================================================================================================
        // assemble simple mode parameters
        internal static void Assemble(NoiseReductionMetadata nrMd, ProgramBankInternals internals, FilterBankParameterSet fbPs, NoiseReductionParameterSet nrPs, ZeroCrossingParameterSet zcPs, EnvelopeCalculationParameterSet ecPs)
        {
            // determine/reshape delays to align activation of all channels
            int n;
            // Starts at 0, so it is never negative; it ends as the largest amount by which any
            // enabled channel exceeds its GroupShapingDelay_ms target.
            double maximumGdD1ms = 0;
            var gdly = new double[12];
            for (n = 0; n < fbPs.EnableChannels.Length; n++)
            {
                if (fbPs.EnableChannels[n].Get())
                {
                    // Kernel delay is (KernelLength - 1) decimated samples in ms; e.g.
                    // KernelLength 33 and DSFactor 1 give 32 * 2 / 20 = 3.2 ms, plus (1.5 + 3) /
                    // 20 = 0.225 ms because DSFactor is above 0.
                    double channelGdD1ms = (fbPs.KernelLength[n].Get() - 1) * (fbPs.DSFactor[n].Get() + 1) / 20d;
                    if (fbPs.DSFactor[n].Get() > 0)
                        channelGdD1ms += (1.5 + 1.5 * (fbPs.DSFactor[n].Get() + 1)) / 20d;

                    double nrGdD1ms = 0;
                    // Only channels 0 to 5 can add noise-reduction split delay, and only when both
                    // flags are on.
                    if (n < 6 && nrPs.NrEnabled[n].Get() && nrPs.SrSplitEnabled[n].Get())
                        nrGdD1ms = (nrPs.L[n] - 1) * (nrPs.N[n].Get() + 1) * (fbPs.DSFactor[n].Get() + 1) / 20d;

                    gdly[n] = channelGdD1ms + nrGdD1ms;
                    maximumGdD1ms = Math.Max(maximumGdD1ms, channelGdD1ms + nrGdD1ms - internals.GroupShapingDelay_ms[n]);
                }
            }
            // When no channel overshoots its target by 0.2 ms or more, each short channel is
            // padded up to its own target; e.g. target 4 ms, gdly 3.2 ms, DSFactor 1 gives 0.5 +
            // 0.8 * 20 / 2 = 8.5, stored as 8 samples.
            if (maximumGdD1ms < 0.2) // if maximum required group delay is less than 200us - add compensation delays
            {
                for (n = 0; n < fbPs.EnableChannels.Length; n++)
                {
                    if (fbPs.EnableChannels[n].Get())
                    {
                        if (gdly[n] < internals.GroupShapingDelay_ms[n])
                        {
                            fbPs.Delay[n].Set((int)NumericalUtility.Constrain(
                                0.5 + (internals.GroupShapingDelay_ms[n] - gdly[n]) * 20 / (fbPs.DSFactor[n].Get() + 1),
                                fbPs.Delay[n].MinimumValue, fbPs.Delay[n].MaximumValue));
                        }
                    }
                }
            }
            else
            {
                // Counts enabled channels; ReshapeGroupDelay treats this count as the end index of
                // the channels it sets from their own targets.
                int nref1 = 0;
                for (n = 0; n < fbPs.EnableChannels.Length; n++)
                {
                    if (fbPs.EnableChannels[n].Get())
                        nref1++;
                }
                // Picks how many leading channels get smoothed: 12 enabled gives 6, 9 to 11 give
                // 5, 8 gives 4, otherwise one fewer than the count.
                var mrpsAC = nref1 == 12
                    ? 6
                    : nref1 >= 9 && nref1 <= 11 ? 5
                    : nref1 == 8 ? 4 : nref1 - 1;

                ReshapeGroupDelay(gdly, maximumGdD1ms, mrpsAC, nref1, internals, fbPs);
            }

            // Must run before the coefficient loop below, which reads UpdateRatesI and
            // nrPs.UpdateRates.
            SetPredefinedModeUpdateRates(internals, fbPs, nrPs, zcPs, ecPs);

            for (n = 0; n < fbPs.EnableChannels.Length; n++)
            {
                if (fbPs.EnableChannels[n].Get() && nrPs.NrEnabled[n].Get())
                {
                    double aDxUpdateRate = 20000 / (fbPs.DSFactor[n].Get() + 1d) / (fbPs.UpdateRatesI[n].Get() + 1d);
                    double gPoleCenterFrequency = 2 * Math.PI * nrMd.LpFilterCutoffFrequency / aDxUpdateRate;
                    double cCoefficientA = 2 * (1 - Math.Cos(gPoleCenterFrequency));
                    // Positive root of b^2 + A*b - A = 0, a one-pole smoothing factor; e.g. a 1000
                    // Hz rate and 10 Hz cutoff give A ~ 0.00395 and b ~ 0.0609.
                    double cCoefficientB = -0.5 * cCoefficientA + Math.Sqrt(0.25 * cCoefficientA * cCoefficientA + cCoefficientA);

                    // Rounds to the nearest 1/256, so 0.0609 becomes 16/256 = 0.0625.
                    nrPs.As[n].Set(Math.Floor(256 * cCoefficientB + 0.5) / 256d);

                    // Gs uses the slower rate left after the noise-reduction decimation, so its
                    // factor is smaller than As for the same cutoff.
                    aDxUpdateRate /= nrPs.UpdateRates[n].Get() + 1d;
                    gPoleCenterFrequency = 2 * Math.PI * nrMd.LpFilterCutoffFrequency / aDxUpdateRate;
                    cCoefficientA = 2 * (1 - Math.Cos(gPoleCenterFrequency));
                    cCoefficientB = -0.5 * cCoefficientA + Math.Sqrt(0.25 * cCoefficientA * cCoefficientA + cCoefficientA);

                    nrPs.Gs[n].Set(Math.Floor(256 * cCoefficientB + 0.5) / 256d);
                }
                else
                {
                    nrPs.As[n].Set(0);
                    nrPs.Gs[n].Set(0);
                }
            }
        }

        /// <summary>
        /// Finds a smooth delay curve for channels 0 to L-1 by iterating, then converts it and the
        /// plain targets for channels L to K-1 into Delay settings.
        /// </summary>
        private static void ReshapeGroupDelay(double[] gdly, double maxDifference, int L, int K, ProgramBankInternals internals, FilterBankParameterSet fbPs)
        {
            double grp32k, u;
            int n, iter;
            // Holds L + 2 points: index 0 and L + 1 are fixed end points and indices 1 to L map to
            // channels 0 to L-1; the last point stays at channel L's target.
            var delay = Enumerable.Repeat(internals.GroupShapingDelay_ms[L], L + 2).ToArray();
            var delayLast = Enumerable.Repeat(delay[0], L + 2).ToArray();
            for (n = 0; n < L; n++) // loop through the appropriate rate channels and constrain to the delay of maximumGD
            {
                delay[n + 1] = internals.GroupShapingDelay_ms[n] + maxDifference;
                delayLast[n + 1] = delay[n + 1];
            }

            // Extrapolates the left end point linearly from the first two points, so the curvature
            // term at index 1 is not pulled by an arbitrary value.
            if (L > 0) delay[0] = 2 * delay[1] - delay[2];
            delayLast[0] = delay[0];
            var stepSize = 0.05;
            var a = 0.2;
            var c = 1.0;
            for (iter = 0; iter < 250; iter++)
            {
                for (n = 1; n < L + 1; n++)
                {
                    // Discrete second difference from the previous sweep; adding it flattens bends
                    // in the curve.
                    double delta_j_m1 = delayLast[n - 1] - 2 * delayLast[n] + delayLast[n + 1];
                    double w = SetPotential(delayLast[n], internals.GroupShapingDelay_ms[n - 1] + maxDifference, gdly[n - 1]);
                    // Each step lowers the delay by a, smooths it by c, and raises it by the
                    // potential near the lower bound, then clamps it between the channel's own
                    // group delay and its target plus maxDifference.
                    delay[n] = Math.Max(gdly[n - 1], Math.Min(internals.GroupShapingDelay_ms[n - 1] + maxDifference, delay[n] + stepSize * (-a + c * delta_j_m1 + w)));
                }
                u = 0;
                for (n = 1; n < L + 1; n++)
                {
                    u += Math.Abs(delay[n] - delayLast[n]);
                    delayLast[n] = delay[n];
                }
                // Stops when the total change in a sweep falls below 0.0002 ms, or after 250
                // sweeps.
                if (u < 0.0002) break;
            }
            for (n = 0; n < L; n++)
            {
                if (gdly[n] < delay[n + 1])
                    fbPs.Delay[n].Set((int)NumericalUtility.Constrain(0.5 + (delay[n + 1] - gdly[n]) * 20 / (fbPs.DSFactor[n].Get() + 1), fbPs.Delay[n].MinimumValue, fbPs.Delay[n].MaximumValue));
            }
            for (n = L; n < K; n++)
            {
                if (gdly[n] < internals.GroupShapingDelay_ms[n])
                    fbPs.Delay[n].Set((int)NumericalUtility.Constrain(0.5 + (internals.GroupShapingDelay_ms[n] - gdly[n]) * 20 / (fbPs.DSFactor[n].Get() + 1), fbPs.Delay[n].MinimumValue, fbPs.Delay[n].MaximumValue));
            }

            // Total delay of channel L plus 1 us; every lower channel must reach at least this.
            grp32k = gdly[L] + fbPs.Delay[L].Get() * (fbPs.DSFactor[L].Get() + 1) / 20d + 0.001; // alignment group delay
            for (n = L; n > 0; n--) // index offset needed compared with matlab!
            {
                u = gdly[n - 1] + fbPs.Delay[n - 1].Get() * (fbPs.DSFactor[n - 1].Get() + 1) / 20d;
                // Moves down from channel L-1 to 0 and raises each Delay one sample at a time
                // until it passes the running limit or reaches 31; each channel then sets the
                // limit for the next lower one.
                while (u < grp32k & fbPs.Delay[n - 1].Get() < 31) // adjust the delays upwards to maintain alignment given increases from above
                {
                    fbPs.Delay[n - 1].Set(fbPs.Delay[n - 1].Get() + 1);
                    u = gdly[n - 1] + fbPs.Delay[n - 1].Get() * (fbPs.DSFactor[n - 1].Get() + 1) / 20d;
                }
                grp32k = u + 0.001;
            }
        }

        private static double SetPotential(double h, double b1, double b2)
        {
            // Line through (b1, 0) and (b2, 1); the 1e-15 keeps the division finite when the
            // bounds are equal.
            var m = 1 / (b2 - b1 - 1e-15);			// Line slope coefficient
            var q = -b1 * m;						// Line y Intercept Coefficient
            // With b1 as the upper bound and b2 as the channel's own delay, y is 0 at the upper
            // bound and 1 at the lower bound.
            var y = Math.Min(1, Math.Max(0, m * h + q));	// Clipped line potential
            return y * y;							// Normalize potential to [0,1]
        }

        private static void SetPredefinedModeUpdateRates(ProgramBankInternals internals, FilterBankParameterSet fbPs, NoiseReductionParameterSet nrPs, ZeroCrossingParameterSet zcPs, EnvelopeCalculationParameterSet ecPs)
        {
            for (var n = 0; n < fbPs.EnableChannels.Length; n++)
            {
                var fdesL = internals.DesiredEnvelopeRate_Hz[n];
                double wD2;
                double wD1L = 1;
                double wD1M = 1;
                double wD1F = 1;
                double wD1E = 1;
                if (fbPs.EnableChannels[n].Get())
                {
                    wD2 = fbPs.DSFactor[n].Get() + 1d;
                    if (nrPs.NrEnabled[n].Get())
                    {
                        double sampleRate = 20000d / wD2;
                        if (zcPs.CsssEn[n].Get())
                        {
                            double fupclip = Math.Max(3d * internals.FUp_Hz[n], fdesL);
                            // The CsssEn path limits the factor to 8 / wD2 and to the rate over
                            // max(3 * FUp, desired rate).
                            wD1F = Math.Max(1, Math.Floor(Math.Min(8d / wD2, sampleRate / fupclip)));
                        }
                        else
                        {
                            wD1F = Math.Max(1, Math.Min(16, Math.Floor(sampleRate / fdesL)));
                        }
                    }
                    else
                    {
                        double sampleRate = 20000d / wD2;
                        wD1M = Math.Max(1, Math.Min(16, Math.Floor(sampleRate / fdesL)));
                        if (zcPs.CsssEn[n].Get())
                        {
                            double fupclip = Math.Max((double)(3 * internals.FUp_Hz[n]), fdesL);
                            wD1L = Math.Max(1, Math.Floor(Math.Min(8d / wD2, sampleRate / fupclip)));
                            // Rounds M down to a multiple of L; e.g. wD2 2, desired 1000 Hz and
                            // FUp 500 Hz give M = 10 and L = 4, so M becomes 8.
                            wD1M = Math.Floor(wD1M / wD1L) * wD1L;
                        }
                        else
                        {
                            wD1L = wD1M;
                        }
                    }
                    double sRate = 20000d / (wD2 * wD1M * wD1F);
                    // The envelope stage decimates what is left; in the example above 20000 / (2 *
                    // 8) = 1250 Hz, so E = 1.
                    wD1E = Math.Max(1, Math.Min(16, Math.Floor(sRate / fdesL)));
                }
                fbPs.UpdateRatesI[n].Set((int)wD1L - 1);
                fbPs.UpdateRatesQ[n].Set((int)wD1M - 1);
                nrPs.UpdateRates[n].Set((int)wD1F - 1);
                ecPs.UpdateRates[n].Set((int)wD1E - 1);
            }
        }
    }
}
