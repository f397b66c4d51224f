/*
 * Derives per-channel delays, decimation rates and power-estimation filter coefficients from the
 * filter-bank and noise-reduction settings, and writes the results back into the parameter sets.
 * Assemble first sums each enabled channel's filter-bank and noise-reduction latency. It then
 * either pads each channel straight to its target group delay or, when the worst overshoot reaches
 * 0.2 ms, hands the latencies to ReshapeGroupDelay for iterative smoothing.
 * SetPredefinedModeUpdateRates runs next, and the coefficient loop at the end reads the rates it
 * sets.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Modules
{
    using Metadata;
    using Dradedor.Core.Hardware.Processors.Opus4.ParameterSets;
    using Dradedor.Core.Utility.Common;
    using System;
    using System.Linq;

    internal class FrontEndInteractionsModule
    {
        internal static void Assemble(NoiseReductionMetadata nrMd, ProgramBankInternals internals, FilterBankParameterSet fbPs, NoiseReductionParameterSet nrPs, ZeroCrossingParameterSet zcPs, EnvelopeCalculationParameterSet ecPs)
        {
            // Starts at zero, so it ends up as the largest positive overshoot of latency over a
            // channel's GroupShapingDelay_ms target, or zero.
            var maxFrontEndTotalDuration = 0.0;
            // Sized for 12 channels; disabled channels keep 0.
            var channelTotalDurations = new double[12];
            for (int i = 0; i < fbPs.EnableChannels.Length; i++)
            {
                if (fbPs.EnableChannels[i].Get())
                {
                    // Latency in ms: dividing samples by 20 gives milliseconds at the 20000 Hz
                    // base rate used below. E.g. KernelLength 33, DSFactor 1: 32·2/20 = 3.2 ms.
                    var fbDur = (double)(fbPs.KernelLength[i].Get() - 1) * (fbPs.DSFactor[i].Get() + 1) / 20;
                    if (fbPs.DSFactor[i].Get() > 0)
                    {
                        // Decimating channels add a fixed term; with DSFactor 1 it is (1.5 + 3)/20
                        // = 0.225 ms, giving 3.425 ms in total.
                        fbDur = fbDur + (1.5 + 1.5 * (fbPs.DSFactor[i].Get() + 1)) / 20;
                    }
                    var nrDur = 0.0;
                    // Only the first six channels can add noise-reduction latency, and only when
                    // both NR and the split are enabled.
                    if (i < 6)
                    {
                        if (nrPs.NrEnabled[i].Get() && nrPs.SrSplitEnabled[i].Get())
                        {
                            nrDur = (double)(nrPs.L[i] - 1) * (nrPs.N[i].Get() + 1) * (fbPs.DSFactor[i].Get() + 1) / 20;
                        }
                    }
                    channelTotalDurations[i] = fbDur + nrDur;
                    maxFrontEndTotalDuration = Math.Max(maxFrontEndTotalDuration, fbDur + nrDur - internals.GroupShapingDelay_ms[i]);
                }
            }
            if (maxFrontEndTotalDuration < 0.2)     // After the filter bank and noise reduction blocks, the group delay is less than 0.2ms
            {
                for (int i = 0; i < fbPs.EnableChannels.Length; i++)
                {
                    if (fbPs.EnableChannels[i].Get() && channelTotalDurations[i] < internals.GroupShapingDelay_ms[i])
                    {
                        // Pads the shortfall in units of the channel's decimated sample period;
                        // adding 0.5 before the int cast rounds to nearest. E.g. target 5 ms,
                        // total 3.425 ms, DSFactor 1: 0.5 + 1.575·20/2 = 16.25, giving 16 after
                        // clamping to the parameter's range.
                        fbPs.Delay[i].Set(((int)NumericalUtility.Constrain(0.5 + (internals.GroupShapingDelay_ms[i] - channelTotalDurations[i]) * 20 / (fbPs.DSFactor[i].Get() + 1), fbPs.Delay[i].MinimumValue, fbPs.Delay[i].MaximumValue)));
                    }
                }
            }
            else     // Satisfy predefined maximum filter bank and noise reduction block group delay, minimize Group Delay Variation
            {
                var L = 0;
                for (int i = 0; i < fbPs.EnableChannels.Length; i++)
                {
                    if (fbPs.EnableChannels[i].Get())
                    {
                        L++;
                    }
                }
                int K;
                // 12 enabled channels give 6, 9 to 11 give 5, 8 gives 4, and fewer give one less
                // than the count, e.g. 7 gives 6.
                switch (L)
                {
                    case 12:
                        K = 6;
                        break;
                    case 9:
                    case 10:
                    case 11:
                        K = 5;
                        break;
                    case 8:
                        K = 4;
                        break;
                    default:
                        K = L - 1;
                        break;
                }
                ReshapeGroupDelay(channelTotalDurations, maxFrontEndTotalDuration, K, L, internals, fbPs);
            }
            // Must run before the coefficient loop, which reads UpdateRatesI and the
            // noise-reduction UpdateRates set here.
            SetPredefinedModeUpdateRates(internals, fbPs, nrPs, zcPs, ecPs);

            // Set-up 1st order low-pass filter coefficients for power estimation
            for (int i = 0; i < fbPs.EnableChannels.Length; i++)
            {
                if (fbPs.EnableChannels[i].Get() && nrPs.NrEnabled[i].Get())
                {
                    var Fs_Ch = 20000.0 / (fbPs.DSFactor[i].Get() + 1) / (fbPs.UpdateRatesI[i].Get() + 1);    // Sampling frequency of the input signal to the power estimation filters, quantize to 1/256 fixed point
                    var Omega_Ch = 2 * Math.PI * nrMd.LpFilterCutoffFrequency / Fs_Ch;
                    // B is the positive root of B² + A·B − A = 0; for a one-pole smoother y[n] =
                    // (1−B)·y[n−1] + B·x[n], this puts the half-power gain at Omega_Ch.
                    var A = 2.0 * (1 - Math.Cos(Omega_Ch));
                    var B = -0.5 * A + Math.Sqrt(0.25 * A * A + A);
                    // Rounds to the nearest 1/256, e.g. B = 0.1 becomes 26/256 = 0.1015625.
                    nrPs.As[i].Set(Math.Floor(256 * B + 0.5) / 256);

                    Fs_Ch = Fs_Ch / (nrPs.UpdateRates[i].Get() + 1);    // Sampling frequency of the input signal to the NR and ES blocks
                    Omega_Ch = 2 * Math.PI * nrMd.LpFilterCutoffFrequency / Fs_Ch;
                    A = 2.0 * (1 - Math.Cos(Omega_Ch));
                    B = -0.5 * A + Math.Sqrt(0.25 * A * A + A);
                    nrPs.Gs[i].Set(Math.Floor(256 * B + 0.5) / 256);
                }
                else
                {
                    // Disabled channels and channels with NR off get zero coefficients.
                    nrPs.As[i].Set(0.0);
                    nrPs.Gs[i].Set(0.0);
                }
            }
        }

        /// <summary>
        /// Iteratively smooths target delays for the first L channels. Each ds[j] is pulled down by
        /// Const, toward its neighbours by the discrete second difference, and up by the
        /// SetPotential barrier near its lower bound. It is then clamped between the channel's
        /// latency gdly and its target plus maxDifference.
        /// </summary>
        private static void ReshapeGroupDelay(double[] gdly, double maxDifference, int L, int K, ProgramBankInternals internals, FilterBankParameterSet fbPs)
        {
            int i, j;

            // ds and u get one extra point at each end. ds[L+1] and u[L+1] keep
            // GroupShapingDelay_ms[L] throughout and anchor the last smoothed channel.
            var ds = Enumerable.Repeat(internals.GroupShapingDelay_ms[L], L + 2).ToArray();     // 构造ds和u
            var u = Enumerable.Repeat(ds[0], L + 2).ToArray();

            for (i = 0; i < L; i++)
            {
                ds[i + 1] = internals.GroupShapingDelay_ms[i] + maxDifference;
                u[i + 1] = ds[i + 1];
            }
            // Linear extrapolation gives the left end point, so the first channel's second
            // difference sees no artificial bend.
            if (L > 0) ds[0] = 2 * ds[1] - ds[2];
            u[0] = ds[0];

            var lambda = 0.05;
            var Const = 0.2;
            var C = 1.0;
            double su;
            for (i = 0; i < 250; i++)
            {
                // Each update reads only u, the previous sweep, so the order within a sweep does
                // not affect the result.
                for (j = 1; j < L + 1; j++)
                {
                    var tmp = u[j - 1] - 2 * u[j] + u[j + 1];
                    var deltaCost = SetPotential(u[j], internals.GroupShapingDelay_ms[j - 1] + maxDifference, gdly[j - 1]);
                    ds[j] = Math.Max(gdly[j - 1], Math.Min(internals.GroupShapingDelay_ms[j - 1] + maxDifference, ds[j] + lambda * (-Const + C * tmp + deltaCost)));
                }
                su = 0;
                for (j = 1; j < L + 1; j++)
                {
                    su += Math.Abs(ds[j] - u[j]);
                    u[j] = ds[j];
                }
                // Stops once the summed change across channels falls below 0.0002 ms, and
                // otherwise after 250 sweeps.
                if (su < 0.0002)
                {
                    break;
                }
            }

            for (i = 0; i < L; i++)     // In the intelligent application/clinic fitter, to satisfy the minimum group delay is useless, the processing speed thereof is quick enough. However, the sample rate of 12k Hz environment in the firmware, to satisfy the maximum group delay is useful.
            {
                if (gdly[i] < ds[i + 1])
                {
                    fbPs.Delay[i].Set(((int)NumericalUtility.Constrain(0.5 + (ds[i + 1] - gdly[i]) * 20 / (fbPs.DSFactor[i].Get() + 1), fbPs.Delay[i].MinimumValue, fbPs.Delay[i].MaximumValue)));
                }
            }
            // Channels from L up to K are not smoothed; they are padded straight to their
            // GroupShapingDelay_ms target.
            for (i = L; i < K; i++)
            {
                if (gdly[i] < internals.GroupShapingDelay_ms[i])
                {
                    fbPs.Delay[i].Set((int)NumericalUtility.Constrain(0.5 + (internals.GroupShapingDelay_ms[i] - gdly[i]) * 20.0 / (fbPs.DSFactor[i].Get() + 1), fbPs.Delay[i].MinimumValue, fbPs.Delay[i].MaximumValue));
                }
            }
            // Channel L's total delay plus 0.001 ms is the floor for channel L−1.
            var maxGrpdLY = gdly[L] + fbPs.Delay[L].Get() * (fbPs.DSFactor[L].Get() + 1) / 20.0 + 0.001;     // Adjust to satisfy the group delay in the second rate domain
            for (i = L; i > 0; i--)
            {
                var grpDly = gdly[i - 1] + fbPs.Delay[i - 1].Get() * (fbPs.DSFactor[i - 1].Get() + 1) / 20.0;
                // Raises the delay one step at a time until the channel's total reaches the floor
                // or its delay reaches 31. Each finished channel then sets the floor for the next
                // lower index, so totals rise toward index 0 unless a channel stops at 31.
                while ((grpDly < maxGrpdLY) & (fbPs.Delay[i - 1].Get() < 31))
                {
                    fbPs.Delay[i - 1].Set(fbPs.Delay[i - 1].Get() + 1);
                    grpDly = gdly[i - 1] + fbPs.Delay[i - 1].Get() * (fbPs.DSFactor[i - 1].Get() + 1) / 20.0;
                }
                maxGrpdLY = grpDly + 0.001;
            }
        }

        /// <summary>
        /// Squared ramp that is 0 at or past b1 and 1 at or past b2. The 1e-15 keeps the divisor
        /// nonzero when b1 equals b2. E.g. b1 5, b2 3, h 4: a = −0.5, b = 2.5, P = 0.5, and the
        /// result is 0.25.
        /// </summary>
        private static double SetPotential(double h, double b1, double b2)
        {
            var a = 1.0 / (b2 - b1 - 1e-15);
            var b = -b1 * a;
            var P = Math.Min(1, Math.Max(0, a * h + b));

            return P * P;
        }

        private static void SetPredefinedModeUpdateRates(ProgramBankInternals internals, FilterBankParameterSet fbPs, NoiseReductionParameterSet nrPs, ZeroCrossingParameterSet zcPs, EnvelopeCalculationParameterSet ecPs)
        {
            for (var i = 0; i < fbPs.EnableChannels.Length; i++)
            {
                var fs = internals.DesiredEnvelopeRate_Hz[i];     // Desired envelope update rate, Hz
                var M = fbPs.DSFactor[i].Get() + 1.0;
                // Disabled channels keep every factor at 1, so each stored rate becomes 0.
                double m = 1, n = 1, o = 1, p = 1;
                if (fbPs.EnableChannels[i].Get())
                {
                    double fs_fb, fs_zc;
                    if (nrPs.NrEnabled[i].Get())
                    {
                        var fs1 = 20000.0 / M;
                        if (zcPs.CsssEn[i].Get())
                        {
                            var fs2 = Math.Max(3.0 * internals.FUp_Hz[i], fs);
                            // With CSSS, the required rate is at least three times FUp_Hz, and the
                            // factor is also bounded by 8/M.
                            o = Math.Max(1, Math.Floor(Math.Min(8 / M, fs1 / fs2)));
                        }
                        else
                        {
                            o = Math.Max(1, Math.Min(16, Math.Floor(fs1 / fs)));
                        }
                    }
                    else
                    {
                        var fs1 = 20000.0 / M;
                        n = Math.Max(1, Math.Min(16, Math.Floor(fs1 / fs)));
                        if (zcPs.CsssEn[i].Get())
                        {
                            var fs2 = Math.Max(3 * internals.FUp_Hz[i], fs);
                            m = Math.Max(1, Math.Floor(Math.Min(8 / M, fs1 / fs2)));
                            // E.g. M 2, fs 1000, FUp 500: fs1 is 10000 and n is 10; fs2 is 1500,
                            // so m = floor(min(4, 6.67)) = 4. n then becomes 8, a multiple of m.
                            n = Math.Floor(n / m) * m;     // Cascade architecture
                        }
                        else
                        {
                            m = n;
                        }
                    }

                    // Rate left after filter-bank and NR decimation, which p divides further for
                    // the envelope. With NR and CSSS off and M 2, fs 1000, n is 10, leaving 1000
                    // Hz, so p is 1.
                    fs_fb = 20000.0 / (M * n * o);
                    p = Math.Max(1, Math.Min(16, Math.Floor(fs_fb / fs)));
                }

                fbPs.UpdateRatesI[i].Set((int)m - 1);     // Zero-based, i.e., set 0 for update_rates = 1
                fbPs.UpdateRatesQ[i].Set((int)n - 1);     // Zero-based, i.e., set 0 for update_rates = 1
                nrPs.UpdateRates[i].Set((int)o - 1);     // Zero-based, i.e., set 0 for update_rates = 1
                ecPs.UpdateRates[i].Set((int)p - 1);     // Zero-based, i.e., set 0 for update_rates = 1
            }
        }
    }
}
