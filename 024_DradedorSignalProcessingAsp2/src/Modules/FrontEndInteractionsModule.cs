using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;
using Dradedor.SignalProcessing.Asp2.Utility;
using System;
using System.Linq;

namespace Dradedor.SignalProcessing.Asp2.Modules
{
    /// <summary>
    /// Module that manages various settings and parameters that
    /// are influenced by the noise reduction module
    /// </summary>
    internal class FrontEndInteractionsModule
    {

        /// <summary>
        /// Assemble the parameters outside the noise reduction module
        /// to ensure compatibility
        /// </summary>
        internal static void Assemble(NoiseReductionMetadata nrMd, ProgramBankInternals internals, FilterBankParameterSet fbPs, NoiseReductionParameterSet nrPs, ZeroCrossingParameterSet zcPs, EnvelopeCalculationParameterSet ecPs)
        {
            int i;

            // Initialize the maximum allowable shaping delay
            double MaxGD_ms = 0;

            // This array has room for at most 12 channels, the largest count the switch below
            // handles.
            double[] channelDelay = new double[12];

            // Compute the required shaping delay that we would need for zero shaping delay
            for (i = 0; i < fbPs.EnableChannels.Length; i++)
            {

                if (fbPs.EnableChannels[i].Get())
                {
                    // Delays are counted in 20 kHz input samples, so dividing by 20.0 gives ms.
                    // The DSFactor + 1 term scales decimated samples back to input samples. For
                    // example, KernelLength 33 with DSFactor 1 gives 32 * 2 / 20 = 3.2 ms.
                    double fbDly_ms = (fbPs.KernelLength[i].Get() - 1) * (fbPs.DSFactor[i].Get() + 1) / 20.0;
                    if (fbPs.DSFactor[i].Get() > 0) // If channel uses decimation add delay for channel ouput browsing filters.
                    {
                        fbDly_ms += (1.5 + 1.5 * (fbPs.DSFactor[i].Get() + 1)) / 20.0;
                    }
                    double nrDly_ms = 0;
                    // Only the first six channels can add the vocal tract estimation delay, which
                    // scales with nrPs.L and N.
                    if (i < 6 && nrPs.NrEnabled[i].Get() && nrPs.SrSplitEnabled[i].Get()) // Delay increases when vocal tract estimation is used.
                    {
                        nrDly_ms = (nrPs.L[i] - 1) * (nrPs.N[i].Get() + 1) * (fbPs.DSFactor[i].Get() + 1) / 20.0;
                    }

                    channelDelay[i] = fbDly_ms + nrDly_ms; // Record the implied channel group delay just in case
                    // A positive value means at least one enabled channel's implied delay
                    // overshoots its target shaping delay by that many ms. Disabled channels never
                    // contribute, so with none enabled this stays 0.
                    MaxGD_ms = Math.Max(MaxGD_ms, fbDly_ms + nrDly_ms - internals.GroupShapingDelay_ms[i]); // Track the largest implied shaping delay
                }
            }

            // If the maximum allowable shaping delay is exceeded, we'll have to intervene
            if (MaxGD_ms < 0.2) // Not exceeded
            {
                for (i = 0; i < fbPs.EnableChannels.Length; i++)
                {
                    // Compute the individual delay per channel to get to maximum geometric slope
                    if (fbPs.EnableChannels[i].Get())
                    {
                        if (channelDelay[i] < internals.GroupShapingDelay_ms[i])
                        {
                            // Delay is counted in decimated samples, and the 0.5 makes the int
                            // cast round to nearest. For example, a 5 ms target, a 3.2 ms implied
                            // delay and DSFactor 1 give 0.5 + 1.8 * 20 / 2 = 18.5, which becomes
                            // 18.
                            fbPs.Delay[i].Set((int)NumericalUtility.Constrain( // Delay is limited in range
                                0.5 + (internals.GroupShapingDelay_ms[i] - channelDelay[i]) * 20.0 / (fbPs.DSFactor[i].Get() + 1) // Number of cycles of the centre frequency of given channel
                                , fbPs.Delay[i].MinimumValue, fbPs.Delay[i].MaximumValue));
                        }
                    }
                }
            }
            else
            {
                // Determine the number of channels
                int numberOfChannels = 0;
                for (i = 0; i < fbPs.EnableChannels.Length; i++)
                {
                    if (fbPs.EnableChannels[i].Get()) numberOfChannels++;
                }

                int numberOfShapedChannels;
                
                // The number of enabled channels determines how many of the lowest-index channels
                // take part in reshaping. The rest keep their fixed targets.
                switch(numberOfChannels)
                {
                    case 12:
                        numberOfShapedChannels = 6;
                        break;
                    case 11:
                    case 10:
                    case 9:
                        numberOfShapedChannels = 5;
                        break;
                    case 8:
                        numberOfShapedChannels = 4;
                        break;
                    default:
                        numberOfShapedChannels = numberOfChannels - 1;

                        break;
                }

                // Call the complicated group delay shaping logic
                ReshapeGroupDelay(channelDelay, MaxGD_ms, numberOfShapedChannels, numberOfChannels, internals, fbPs);
            }

            // Adjust predefined mode settings as desired modes may have changed sampling rate.
            SetPredefinedModeUpdateRates(internals, fbPs, nrPs, zcPs, ecPs);

            // Assign lowpass filter parameters
            for (i = 0; i < fbPs.EnableChannels.Length; i++)
            {
                
                if (fbPs.EnableChannels[i].Get() && nrPs.NrEnabled[i].Get())
                {
                    // Signal rate lowpass for input power
                    double fs = 20000.0 / (fbPs.DSFactor[i].Get()+1) / (fbPs.UpdateRatesI[i].Get() + 1);
                    // This is a one-pole lowpass coefficient for the given cutoff at the channel's
                    // update sampling rate. The result is rounded to a multiple of 1/256.
                    double omega12 = 2.0 * Math.PI * nrMd.LpFilterCutoffFrequency / fs;
                    double beta1 = 2.0 * (1.0 - Math.Cos(omega12));
                    double filterCoeff = -0.5 * beta1 + Math.Sqrt(0.25 * beta1 * beta1 + beta1);
                    nrPs.As[i].Set(Math.Floor(256.0 * filterCoeff + 0.5) / 256.0);

                    // Noisefloor excitation sampling rate
                    fs = fs / (nrPs.UpdateRates[i].Get() + 1.0);
                    omega12 = 2.0 * Math.PI * nrMd.LpFilterCutoffFrequency / fs; 
                    beta1 = 2.0 * (1.0 - Math.Cos(omega12));
                    filterCoeff = -0.5 * beta1 + Math.Sqrt(0.25 * beta1 * beta1 + beta1);
                    nrPs.Gs[i].Set(Math.Floor(256.0 * filterCoeff + 0.5) / 256.0);
                }
                else
                {
                    // Channels without noise reduction get zeroed coefficients.
                    nrPs.As[i].Set(0);
                    nrPs.Gs[i].Set(0);
                }

            }
        }

        /// <summary>
        /// Reshape the group delay based on constrained geometric slope maximization.
        /// </summary>
        private static void ReshapeGroupDelay(double[] gdly, double maxDifference, int L, int K, ProgramBankInternals internals, FilterBankParameterSet fbPs)
        {
            int i, j;

            // Initialize the shaping delay as the existing shaping delays
            double[] gd = Enumerable.ToArray(Enumerable.Repeat(internals.GroupShapingDelay_ms[L], L + 2));

            // Initialize as the delay offsets
            double[] gdo = Enumerable.ToArray(Enumerable.Repeat(gd[0], L + 2));

            for (i = 0; i < L; i++)
            {
                gd[i + 1] = internals.GroupShapingDelay_ms[i] + maxDifference;
                gdo[i + 1] = gd[i + 1];
            }
            // The low end is extrapolated linearly from the first two shaped channels, so the
            // second difference at channel 1 is zero initially.
            if (L > 0) gd[0] = 2 * gd[1] - gd[2];
            gdo[0] = gd[0];

            // Derive the constrained geometric slope optimization formula
            double mu = 0.05;
            double alpha = 0.2;
            double beta = 1;

            // Iterate until convergence
            double convergenceLimit = 0.0002;
            double aggregateChange;
            double gp;

            // The loop is capped at 250 passes. If it has not converged by then, the last iterate
            // is used as it stands.
            for (i = 0; i < 250; i++)
            {
                // Update the parameters
                for (j = 1; j < L + 1; j++)
                {
                    double delta = gdo[j - 1] - 2 * gdo[j] + gdo[j + 1]; // Second order difference per channel
                    double gNew = SetPotential(gdo[j], internals.GroupShapingDelay_ms[j-1] + maxDifference, gdly[j-1]); // Local gradient per channel
                    // Each step pulls the delay down by alpha, smooths it toward its neighbours
                    // through the second difference, and adds the potential that grows as the
                    // delay nears the channel's own implied delay. The result is clamped between
                    // the implied delay and the target plus the overshoot.
                    gd[j] = Math.Max(gdly[j-1], Math.Min(internals.GroupShapingDelay_ms[j-1] + maxDifference, gd[j] + mu * (-alpha + beta * delta + gNew)));

                }

                // Tabulate changes
                aggregateChange = 0;
                for (j = 1; j < L + 1; j++)
                {
                    aggregateChange += Math.Abs(gd[j] - gdo[j]);
                    gdo[j] = gd[j];
                }

                // Check for early convergence
                if (aggregateChange < convergenceLimit)
                {
                    break;
                }
            }

            // Adjust the channel group delays to reflect the shaped group delays
            for (i = 0; i < L; i++)
            {
                if (gdly[i] < gd[i + 1])
                {
                    // This uses the same rounding and range limiting as the non-reshaped path, but
                    // toward the optimised delay instead of the fixed target.
                    fbPs.Delay[i].Set((int)NumericalUtility.Constrain(0.5 + (gd[i + 1] - gdly[i]) * 20.0 / (fbPs.DSFactor[i].Get() + 1), fbPs.Delay[i].MinimumValue, fbPs.Delay[i].MaximumValue)); // Align centre of channel to centre of responsibility
                }
            }

            // Adjust the unshaped group delays for any accumulated changes
            for (i = L; i < K; i++)
            {
                if (gdly[i] < internals.GroupShapingDelay_ms[i])
                {
                    fbPs.Delay[i].Set((int)NumericalUtility.Constrain(0.5 + (internals.GroupShapingDelay_ms[i] - gdly[i]) * 20.0 / (fbPs.DSFactor[i].Get() + 1), fbPs.Delay[i].MinimumValue, fbPs.Delay[i].MaximumValue));
                }
            }

            // Match the delays based on frequency order
            gp = (gdly[L] + fbPs.Delay[L].Get() * (fbPs.DSFactor[L].Get() + 1) / 20.0) + 0.001;

            for (i = L; i > 0; i--)
            {
                double tmp = gdly[i - 1] + fbPs.Delay[i - 1].Get() * (fbPs.DSFactor[i - 1].Get() + 1) / 20.0;
                // Delay is raised one step at a time until this channel exceeds the next channel's
                // total. It stops at 31, so the ordering can remain unmet when the limit is
                // reached.
                while (tmp < gp & fbPs.Delay[i - 1].Get() < 31)
                {
                    fbPs.Delay[i - 1].Set(fbPs.Delay[i - 1].Get() + 1);
                    tmp = gdly[i - 1] + fbPs.Delay[i - 1].Get() * (fbPs.DSFactor[i - 1].Get() + 1) / 20.0;
                }
                // The next lower channel is compared against this channel's final total, which
                // cascades the ordering down to channel 0.
                gp = tmp + 0.001; // We can stop comparing against gd(i - 1) and only need to compare against gp to replicate the psuedocode
            }
        }

        private static double SetPotential(double h, double b1, double b2)
        {
            // This maps h linearly so b1 gives 0 and b2 gives 1, clamps the result to [0,1] and
            // squares it. The tiny offset keeps the divisor nonzero when b1 equals b2. For
            // example, b1 = 5, b2 = 3 and h = 4 give f = 0.5, which returns 0.25.
            double a = 1.0 / ((b2 - b1) - 0.000000000000001);
            double b = -b1 * a;
            double f = Math.Min(1.0, Math.Max(0.0, a * h + b));
            return f * f;
        }

        /// <summary>
        /// Set the predefined mode update rates per channel. This is because the filterbank may
        /// desire a modified sampling rate which may cause the predefined mode settings to
        /// no longer conform to an appropriate sampling rate.
        /// </summary>
        private static void SetPredefinedModeUpdateRates(ProgramBankInternals internals, FilterBankParameterSet fbPs, NoiseReductionParameterSet nrPs, ZeroCrossingParameterSet zcPs, EnvelopeCalculationParameterSet ecPs)
        {


            // Iterate across the channels to obtain the decimation factor if specified
            for (int i = 0; i < fbPs.EnableChannels.Length; i++)
            {
                // Get the desired envelope rate
                double envelopeRate = internals.DesiredEnvelopeRate_Hz[i];

                // Get the decimation factor
                double decFactor = fbPs.DSFactor[i].Get() + 1.0;

                // The factors default to 1, so a disabled channel stores 0 in every update rate
                // register.
                double iUR = 1.0, qUR = 1.0, nrUR = 1.0, ecUR = 1.0;

                if (fbPs.EnableChannels[i].Get())
                {
                    if (nrPs.NrEnabled[i].Get())
                    {
                        // Obtain information about the sampling rate
                        double sn = 20000.0 / decFactor;

                        // Required rate when zero-crossing is enabled
                        if (zcPs.CsssEn[i].Get()) 
                        {
                            double mxrt = Math.Max(4.0 * internals.FUp_Hz[i], envelopeRate);
                            // The rate is chosen so that updates reach at least four times FUp_Hz
                            // or the envelope rate. The factor is limited to 8 / decFactor and is
                            // never below 1. For example, sn 10000, mxrt 2000 and decFactor 2 give
                            // min(4, 5) = 4.
                            nrUR = Math.Max(1.0, Math.Floor(Math.Min(8.0 / decFactor, sn / mxrt))); // We want to get to four times the zero crossing rate or the envelope rate, whichever is greater and this is limited by the filterbank and noise reduction features' decimation factor and the maximum feasible update rate in terms of samples (due to bufferring where you cannot update more often than the number of samples per block if you want to use the complete buffer datablock)
                        }
                        else
                        {
                            nrUR = Math.Max(1.0, Math.Min(16.0, Math.Floor(sn / envelopeRate))); // Just design for the envelope rate which is limited by the maximum feasible update rate in terms of samples (due to bufferring where you cannot update more often than the number of samples per block if you want to use the complete buffer -- but noise reduction allows this limit to go to 16)
                        }
                        qUR = nrUR; // Want the vocal tract estimator, inclusive of channel output browsing filters updated at the same rate as the noise reduction feature
                        // iUR is still 1 here, so this uses the rate after the noise reduction
                        // decimation only.
                        ecUR = Math.Max(1.0, Math.Min(16.0, Math.Floor((20000.0/ (decFactor * iUR * nrUR)) / envelopeRate))); // Want to update at the specified envelope rate or data rate of the noise reduction feature, whatever is greater, limited by the feature decimation + data rate of the noise reduction feature + maximum feasible update rate in terms of samples (due to bufferring)
                    }
                    else
                    {
                        // Opt to not actually use the noise reduction feature to filter qUR at a fixed update rate.
                        // Likewise, noise reduction features' concept of "data rate" also applies to iUR so that values become local variables;

                        // Obtain information about the sampling rate
                        double sn = 20000.0 / decFactor;

                        // Required rate when zero-crossing is enabled
                        qUR = Math.Max(1.0, Math.Min(16.0, Math.Floor(sn / envelopeRate))); // Same computation as in above's "nrUR" line
                        if (zcPs.CsssEn[i].Get())
                        {
                            // the above still holds for nrUR, is referred to as qUR here, however we need to impose and additional constraint for the final block of filter bank values as well, so we store a separate variable for iUR as it may differ from qUR

                            double mxrt = Math.Max((uint)(4 * internals.FUp_Hz[i]), envelopeRate);
                            iUR = Math.Max(1.0, Math.Floor(Math.Min(8.0 / decFactor, sn / mxrt)));

                            // In filter bank iUR/qUR-style conditions, qUR has to align onto the update rate of iUR if zero-cross is to work well, so we constrain that below
                            qUR = Math.Floor(qUR / iUR) * iUR;
                        }
                        else
                        {
                            iUR = qUR; // iUR and qUR have the same constraints/requirements per the above computation of qUR
                        }
                        // The envelope update factor is based on the rate left after qUR
                        // decimation and is clamped to 1..16.
                        ecUR = Math.Max(1.0, Math.Min(16.0, Math.Floor((20000.0 / (decFactor * qUR)) / envelopeRate))); // Again, this is unchanged from the nrUR ecUR line except that "qUR" was substituted for iUR as per the earlier code's non-use of noise reduction.
                    }
                }

                // Adjust the parameters:
                fbPs.UpdateRatesI[i].Set((int)iUR - 1);
                fbPs.UpdateRatesQ[i].Set((int)qUR - 1);
                nrPs.UpdateRates[i].Set((int)nrUR - 1);
                ecPs.UpdateRates[i].Set((int)ecUR - 1);
            }
        }
    }
}
