/*
 * Designs the coefficients of a bank of up to twelve FIR band-pass channels. Each channel gets a
 * symmetric in-phase kernel and an antisymmetric quadrature kernel made from it by a Hilbert
 * transform. The first six channels can also get a short low-pass kernel built by set_SFB.
 * Assemble picks a decimation factor and kernel length per channel, finds design corners with a
 * cached Nelder–Mead search over optimize_FB, then builds, quantizes, grades and re-optimizes the
 * kernels before writing them out. Measurements go through one static DetermineSidelobe instance,
 * whose CIC table must first be set for the channel's ds, and set_SFB hands its results over in
 * the static p_nr_* fields.
 */
namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    using MathNet.Numerics;
    using MathNet.Numerics.IntegralTransforms;
    using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;
    using Dradedor.Legacy.SignalProcessing.Asp2.Utility;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Numerics;

    internal class FilterBankModule
    {
        /// <summary>
        /// Number of channel slots. Every per-channel array in Assemble has this length, and the
        /// main loop visits every slot, enabled or not.
        /// </summary>
        private const UInt32 MAX_FILTERS_ = 12;
        /// <summary>
        /// Only channel indexes below this count receive noise-reduction parameters and can be
        /// shortened for set_SFB. The same count sizes sfb_delaycomp_smallscaling and sets the
        /// first threshold of the ds override in Assemble.
        /// </summary>
        private const UInt32 SFB_CHNS_ = 6;
        /// <summary>
        /// Equals the 29 coefficients Assemble writes per channel. This is also the lower bound
        /// given for kernel length N, so a kernel array has at least as many entries as are
        /// written.
        /// </summary>
        private const UInt32 FB_COEFFS_ = 29;

        // Frequency response constraints
        private const double DBboundary_ = -3.0;

        // Sidelobe constraints
        private const double desiredSidelobeError = -27.0;
        /// <summary>
        /// Sidelobe tiers used by checkAndOptimizePropertiesOfBPparametrisation. A grade of 2 needs
        /// both worst sidelobes below -27 dB and a grade of 1 needs them below this -20 dB limit. A
        /// value above obligateSidelobeError (-15 dB) starts the last repair stage, but only for
        /// bands whose centre-to-width ratio exceeds 1.03.
        /// </summary>
        private const double maximumSidelobeError = -20.0;
        private const double obligateSidelobeError = -15.0;

        // Differnce of gains from Up and Down of bandpass
        private const double desiredTFerror_dB = 0.5;
        /// <summary>
        /// Allowed distance, in dB, of each measured edge gain from DBboundary_ (-3 dB): 0.5 dB for
        /// grade 2 and 0.8 dB for grade 1. For example, an edge measured at -3.6 dB misses the
        /// desired tier but passes the maximum one.
        /// </summary>
        private const double maximumTFerror_dB = 0.8;

        // Distance of corner frequency
        private const double desiredRelativeBoundaryError = 0.05;
        /// <summary>
        /// Limits on the achieved edge frequency relative to the requested one. For example, a
        /// requested 1000 Hz lower edge achieved at 1070 Hz gives 0.07, which passes only the 0.09
        /// limit. The 0.05 value also decides when optimize_FB adds its squared-Hz edge penalty.
        /// </summary>
        private const double maximumRelativeBoundaryError = 0.09;

        // Nr blocks
        private const double minimum_sfbOverlappingTHR_ = 0.5;
        /// <summary>
        /// Starting values of set_SFB's running thresholds. ratio2 must reach 0.5 for an in-budget
        /// fallback or an over-budget choice, and 0.55 for the preferred category. The 0.55 energy
        /// value bounds |ratio − 1| for that preferred category.
        /// </summary>
        private const double minimum_sfbRatioLowHighPassEnergy_ = 0.5;
        private const double desired_sfbOverlappingTHR_ = 0.55;
        private const double desired_sfbRatioLowHighPassEnergy_ = 0.55;

        /// <summary>
        /// Gain scale indexed by ds − 1, for ds from 1 to 8. calc_H_FB and calculation_of_CIC_TF
        /// multiply it by the cubed magnitude ratio of the decimation response, so at ω = 0 the
        /// weight is CIC_FACTOR_[ds−1]·ds³. For example, ds = 2 gives 0.125·8 = 1.
        /// </summary>
        private static readonly double[] CIC_FACTOR_ = new double[] {
                1.0,
                0.125,
                0.03125,
                0.015625,
                0.0078125,
                0.00390625,
                0.001953125,
                0.001953125
        };

        /// <summary>
        /// Hold the result of the most recent set_SFB call; Assemble also zeroes them directly.
        /// Assemble copies them into nrParameters once a channel is finished, so the last set_SFB
        /// call for a channel has to be the one on its final kernel.
        /// </summary>
        private static UInt32 p_nr_N_2ug2_, p_nr_L_4ug4_, p_nr_sr_1ug1_;
        /// <summary>
        /// Eleven gains: this matches the largest set_SFB candidate (i up to 10, with the centre at
        /// index i) and the eleven Gain entries per channel in nrParameters.
        /// </summary>
        private static double[] p_nr_g_8b1_ = new double[11];

        /// <summary>
        /// Used in three places: the growth factor of the sidelobe weights in the obligate stage,
        /// the width of the Gaussian taper on set_SFB candidates, and a term of the delay estimate
        /// next_omega_max2.
        /// </summary>
        private const double alpha = 1.5;

        // Sidelobe constraint for 3th and 4th filter at low frequencies
        private const double thr4sideLobes = -18.0;

        /// <summary>
        /// When parameterCache holds this many entries, NelderMeadCached empties it completely
        /// before adding the next one.
        /// </summary>
        private const int cacheMaxSize = 600;

        /// <summary>
        /// Maps ds − 1 to the value written to QuantMode. For example, ds = 3 gives 1, and both ds
        /// = 7 and ds = 8 give 5.
        /// </summary>
        private static readonly int[] ds2quant_ = new int[] { 0, 0, 1, 2, 3, 4, 5, 5 };

        /// <summary>
        /// Uses a 256-point FFT, so kernels passed to it must have at most 256 taps; N stays at or
        /// below 57 here.
        /// </summary>
        private static readonly HilbertTransform hilbert_ = new HilbertTransform(256);

        /// <summary>
        /// Keeps the CIC table for the last ds it was given, plus scratch FFT buffers that are
        /// reused on every call. Every spectral measurement in this class goes through this one
        /// static instance.
        /// </summary>
        private static DetermineSidelobe sidelobeSuppression_ = new DetermineSidelobe(2048);

        /// <summary>
        /// Memo of Nelder–Mead corner results, keyed by every optimizer input and shared by all
        /// Assemble calls in the process.
        /// </summary>
        static ConcurrentDictionary<InputParameters, OutputParameters> parameterCache =
            new ConcurrentDictionary<InputParameters, OutputParameters>();

        /// <summary>
        /// Reads the requested edges, group delays and SFB flags from internals, and writes kernels
        /// into fbParameters, low-pass gains into nrParameters, and achieved edges, edge gains and
        /// sidelobes back into internals. Channels are handled in index order. An enabled channel
        /// that fails CheckFrequencyInput throws ArgumentException after lower channels have
        /// already been written.
        /// </summary>
        internal static void Assemble(
            ProgramBankInternals internals,
            FilterBankParameterSet fbParameters,
            NoiseReductionParameterSet nrParameters)
        {
            var FUpAll = new double[MAX_FILTERS_];
            var FDownAll = new double[MAX_FILTERS_];
            // slAll comes from Helpers.InitializeWithDefault with -30.0 and is never reassigned
            // here. Sl_dB is therefore -30 for each channel and sl works out to a 0.001 power
            // ratio.
            var slAll = Helpers.InitializeWithDefault<double>(-30.0, (int)MAX_FILTERS_);

            var channelEnable = new UInt32[MAX_FILTERS_];
            var mu_group = new double[MAX_FILTERS_];
            var nrSfbEnabled = new UInt32[SFB_CHNS_];

            // Scales the group delay used for kernel length on channels with SFB enabled. For
            // example, 2 ms at ds 1 gives 40000·0.75·2/1000 + 1 = 61 taps before limiting, instead
            // of 81.
            var sfb_delaycomp_smallscaling = new double[(int)SFB_CHNS_] { 0.75, 0.75, 0.75, 0.75, 0.75, 0.75 };

            // Copies the per-channel inputs into local arrays. The enable flags become 1 or 0 so
            // they can be counted below.
            for (int x = 0; x < MAX_FILTERS_; x++)
            {
                channelEnable[x] = (uint)(fbParameters.EnableChannels[x].Get() ? 1 : 0);
                mu_group[x] = internals.GroupShapingDelay_ms[x];
                FUpAll[x] = internals.FUp_Hz[x];
                FDownAll[x] = internals.FDown_Hz[x];
            }
            // SFB flags exist only for the first SFB_CHNS_ channels. The value 2 allows more
            // set_SFB outcomes than 1 does, as the later branches show.
            for (int x = 0; x < SFB_CHNS_; x++)
            {
                nrSfbEnabled[x] = internals.NrSfbEnabled[x];
            }
            // K is the count of enabled slots, not the highest enabled index. It drives the ds
            // override, the single-filter weights and the ch == K − 1 "last channel" tests, which
            // compare slot indexes against it.
            var nrOfActiveFilters = (UInt32)Array.FindAll<UInt32>(channelEnable, el => el == 1).Length;

            for (var ch = 0; ch < MAX_FILTERS_; ch++)
            {
                if (channelEnable[ch] == 1)
                {
                    // Rejects a band outside 70–9200 Hz, narrower than 80 Hz, or with a
                    // centre-to-width ratio outside 0.5–21.7, before any design work starts.
                    if (!CheckFrequencyInput(
                        FDownAll[ch],
                        FUpAll[ch]))
                    {
                        throw new ArgumentException(
                            string.Format("Frequency band {0} does not fulfill validation criteria.", ch));
                    }

                    // Decimation factor from the upper edge, rounded and held between 1 and 8. For
                    // example, FUp 1000 Hz gives 20000/(6·1000) = 3.33, so ds = 3; FUp 300 Hz
                    // gives 11.1, capped to 8; FUp 4000 Hz gives 0.83, so ds = 1.
                    var ds = (int)Math.Min(8.0, Math.Max(1.0, Math.Round(20000.0 / (SFB_CHNS_ * FUpAll[ch]))));
                    // Forces ds = 1 on the top slots when many channels are active. With 11 or 12
                    // active, slots from K − 6 up; with exactly 10, slots 5–9; with 8 or 9, slots
                    // from K − 4 up. With 7 or fewer active, nothing is overridden.
                    if (nrOfActiveFilters > 10)
                    {
                        if (ch >= (nrOfActiveFilters - SFB_CHNS_))
                        {
                            ds = 1;
                        }
                    }
                    else if (nrOfActiveFilters == 10)
                    {
                        if (ch >= (nrOfActiveFilters - 5))
                        {
                            ds = 1;
                        }
                    }
                    else if (nrOfActiveFilters > 7)
                    {
                        if (ch >= (nrOfActiveFilters - 4))
                        {
                            ds = 1;
                        }
                    }
                    // Kernel sampling rate passed to the Kaiser design, truncated to an integer.
                    // For example, ds = 3 gives 6666.
                    var fsb = (int)(20.0 * 1000.0 / ds);
                    // skz indexes ds2quant_ and is written as DSFactor, so ds 3 gives skz 2 and
                    // QuantMode 1.
                    var skz = ds - 1;
                    var value = ds2quant_[skz];

                    // This has to run before any measurement for this channel. DetermineSidelobe
                    // keeps the ds and CIC table from this call, and every later
                    // calculation_by_FFT and maximum search uses them.
                    sidelobeSuppression_.calculation_of_CIC_TF(ds);

                    // Weights lambda[0..5] for optimize_FB's cost terms: lower sidelobe, upper
                    // sidelobe, transition ratio, lower-edge gain, upper-edge gain and edge-shift
                    // imbalance. The branches below change them by band shape and channel
                    // position. The later checks also rescale them in place.
                    var resbound = new double[] { 0.00175, 0.00175, 0.1, 1.0, 1.0, 0.025 };

                    // Centre frequency divided by bandwidth, so a large value means a narrow band.
                    // For example, 1000–2000 Hz gives 1500/1000 = 1.5, which lands in the final
                    // default branch.
                    var relBW = (FUpAll[ch] + FDownAll[ch]) / 2.0 / (FUpAll[ch] - FDownAll[ch]);
                    // With one active filter the sidelobe weights drop to 1 and the transition and
                    // upper-edge weights are raised. The imbalance weight is made very small.
                    if (nrOfActiveFilters == 1)
                    {
                        resbound[0] = 1;
                        resbound[2] = 1;
                        resbound[4] = 0.0001;
                        resbound[5] = 1.0E-8;
                    }
                    else if (relBW < 1.03)
                    {
                        // Wide bands (ratio below 1.03, such as 300–5000 Hz giving 2650/4700 =
                        // 0.56) get tiny sidelobe weights. The last channel and a first channel
                        // starting below 200 Hz get light weights on their outer edge.
                        resbound[0] = 1.0E-5;
                        resbound[1] = 1.0E-5;
                        if (ch == (nrOfActiveFilters - 1))
                        {
                            resbound[4] = 1.0 / 1000.0;
                            resbound[5] = 1.0 / 1.0E+5;
                        }
                        if (ch == 0 && FDownAll[ch] < 200.0)
                        {
                            resbound[3] = 1.0 / 1000.0;
                            resbound[5] = 1.0 / 100000.0;
                        }
                    }
                    else if (relBW > 7.9)
                    {
                        // Very narrow bands (ratio above 7.9, such as 1900–2100 Hz giving 10).
                        // Channel 0 is split by whether it starts above 200 Hz, and the last
                        // channel eases its upper-edge weight.
                        resbound[0] = 1.0 / 100.0;
                        resbound[1] = 1.0 / 100.0;
                        resbound[3] = 1.0 / 4.0;
                        resbound[4] = 1.0 / 4.0;
                        resbound[5] = 1.0E-6;
                        if (ch == 0)
                        {
                            if (FDownAll[ch] > 200.0)
                            {
                                resbound[3] = 3.0 / 4.0;
                                resbound[4] = 3.0 / 4.0;
                                resbound[5] = 1.0 / 1000.0;
                            }
                            else
                            {
                                resbound[3] = 1.0E-4;
                                resbound[5] = 1.0E-4;
                            }
                        }
                        else if (ch == (nrOfActiveFilters - 1))
                        {
                            resbound[4] = 0.01;
                            resbound[5] = 1.0 / 1000.0;
                        }
                    }
                    else if (relBW > 5.6)
                    {
                        // Ratio between 5.6 and 7.9, for example 1850–2150 Hz giving 6.67. Same
                        // channel-0 and last-channel split as above, with a different imbalance
                        // weight.
                        resbound[0] = 1.0 / 100.0;
                        resbound[1] = 1.0 / 100.0;
                        resbound[5] = 4.0E-5;
                        if (ch == 0)
                        {
                            if (FDownAll[ch] > 200.0)
                            {
                                resbound[3] = 3.0 / 4.0;
                                resbound[4] = 3.0 / 4.0;
                                resbound[5] = 1.0 / 1000.0;
                            }
                            else
                            {
                                resbound[3] = 1.0E-4;
                                resbound[5] = 1.0E-4;
                            }
                        }
                        else if (ch == (nrOfActiveFilters - 1))
                        {
                            resbound[4] = 0.01;
                            resbound[5] = 1.0 / 1000.0;
                        }
                    }
                    else if (relBW > 4.45)
                    {
                        // Ratio between 4.45 and 5.6, for example 1800–2200 Hz giving 5.
                        resbound[0] = 0.0175;
                        resbound[1] = 0.0175;
                        resbound[5] = 1.0E-5;
                        if (ch == 0 && FDownAll[ch] < 200)
                        {
                            resbound[3] = 1.0 / 1000.0;
                            resbound[5] = 1.0 / 2000.0;
                        }
                        else if (ch == (nrOfActiveFilters - 1))
                        {
                            resbound[4] = 0.01;
                            resbound[5] = 1.0 / 1000.0;
                        }
                    }
                    else
                    {
                        // Ratios from 1.03 to 4.45 keep the defaults except on a first channel
                        // below 200 Hz or the last channel. Both checks can apply together, and
                        // then both set resbound[5] to the same value.
                        if (ch == 0 && FDownAll[ch] < 200)
                        {
                            resbound[3] = 0.1;
                            resbound[5] = 1.0 / 2000.0;
                        }
                        if (ch == (nrOfActiveFilters - 1))
                        {
                            resbound[4] = 0.1;
                            resbound[5] = 1.0 / 2000.0;
                        }
                    }
                    // Channel 0 with SFB enabled scales down, after the band-specific choices
                    // above, the lower-edge gain weight by 5 and the imbalance weight by 40.
                    if (ch == 0 && nrSfbEnabled[ch] != 0)
                    {
                        resbound[3] *= 1.0 / 5.0;
                        resbound[5] *= 1.0 / 40.0;
                    }
                    var band_width = FUpAll[ch] - FDownAll[ch];
                    // Special weights for two band shapes at ds 1. For example, 1000–1321 Hz has
                    // width 321 and ratio 1160.5/321 = 3.62, within 0.5 of 3.4, so it matches. &&
                    // binds tighter than ||, so each width test pairs with its own ratio test.
                    if (ds == 1 && (
                        Math.Abs(band_width - 321.0) < 50 && Math.Abs(relBW - 3.4) < 0.5
                        || Math.Abs(band_width - 221.0) < 50 && Math.Abs(relBW - 4.3) < 0.5))
                    {
                        resbound[0] = 7.0 / 1000.0;
                        resbound[1] = 7.0 / 1000.0;
                        resbound[3] = 0.625 / 1000.0;
                        resbound[4] = 0.5 / 1000.0;
                    }
                    var N = 57;
                    if (ch < SFB_CHNS_ && nrSfbEnabled[ch] != 0)
                    {
                        if (ds == 1)
                        {
                            // 40 taps per millisecond of group delay at ds 1. For decimated
                            // kernels, 3 is subtracted before dividing by ds. For example, 2 ms at
                            // ds 3 without SFB gives (80 − 3)/3 − 2 = 23.67, truncated to 23.
                            N = (int)(40000.0 * sfb_delaycomp_smallscaling[ch] * mu_group[ch] / 1000.0) + 1;
                        }
                        else
                        {
                            N = (int)(((40000.0 * sfb_delaycomp_smallscaling[ch] * mu_group[ch] / 1000.0 - 3.0) / ds) - 2.0);
                        }
                    }
                    else
                    {
                        if (ds == 1)
                        {
                            N = (int)((40000.0 * mu_group[ch] / 1000.0) + 1.0);
                        }
                        else
                        {
                            N = (int)(((40000.0 * mu_group[ch] / 1000.0 - 3.0) / ds) - 2.0);
                        }
                    }
                    // N | 1 sets the lowest bit so the length is odd, turning 40 into 41.
                    // Constrain then bounds it between 29 and 57, so the 23 from the example above
                    // becomes 29.
                    N = NumericalUtility.Constrain<int>(N | 1, 29, 57);
                    // Decimation-free kernels are capped at 55 taps, so the 61 from the SFB
                    // example ends at 55.
                    if (ds == 1) { N = Math.Min(55, N); }
                    // clen is the half length including the centre tap: N = 41 gives 21, and the
                    // centre sits at index clen − 1. Every array for this channel is allocated
                    // with N entries.
                    var clen = (N + 1) / 2;
                    var clenall = N;
                    var h = new double[clenall];
                    var ho = new double[clenall];
                    // Converts the dB sidelobe target into a power ratio (-30 dB gives 0.001).
                    // calculation_by_FFT compares this ratio with normalized squared spectra.
                    var sl = Math.Pow(10.0, (slAll[ch] / 10.0));
                    var corner_frequency_Hz = new double[2] { FDownAll[ch], FUpAll[ch] };

                    // The corner search starts from the requested edges.
                    SimplexFunction.Point initialPoint = new SimplexFunction.Point(new double[] { corner_frequency_Hz[0], corner_frequency_Hz[1] });
                    var ch1 = ch;
                    var clen1 = clen;
                    double[] corners;
                    try
                    {
                        // Returns design corners chosen so that the measured edges and edge gains
                        // of the resulting kernels approach the requested ones. These corners
                        // usually differ from the request.
                        corners = NelderMeadCached(
                            initialPoint,
                            FDownAll[ch1],
                            FUpAll[ch1],
                            ds,
                            clenall,
                            DBboundary_,
                            fsb,
                            slAll[ch1],
                            sl,
                            resbound,
                            clen1,
                            (UInt32)ch1);
                        corner_frequency_Hz[0] = corners[0];
                        corner_frequency_Hz[1] = corners[1];
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    // Builds the quantized kernels at the optimized corners. This call may also
                    // swap or clamp the values in corner_frequency_Hz in place.
                    determine_BP_filter_coefficients(corner_frequency_Hz, clen, clenall, fsb, h, ho);

                    UInt32 charac;
                    try
                    {
                        // Grades the kernels 0, 1 or 2. On the general branch it may overwrite h
                        // and ho with better candidates, move corner_frequency_Hz, and rescale
                        // resbound in place.
                        charac = checkAndOptimizePropertiesOfBPparametrisation(corner_frequency_Hz, h, ho, clenall, clen, ds, fsb, FDownAll[ch], FUpAll[ch], slAll[ch], sl, (UInt32)ch, nrOfActiveFilters, resbound);
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                    if (ch < SFB_CHNS_)
                    {
                        // Cleared before SFB handling; only a successful set_SFB sets it to 1.
                        p_nr_sr_1ug1_ = 0;
                        if (nrSfbEnabled[ch] != 0)
                        {
                            // Fits a low-pass kernel against this channel's in-phase response and
                            // fills the static p_nr_* fields. The returned type is 0 for none and
                            // 1 to 3 for increasingly preferred solutions.
                            var nrSfbType = set_SFB(FUpAll[ch], FDownAll[ch], (UInt32)ds, (UInt32)clen, h, mu_group[ch]);
                            // Shorter kernels are tried only when the band-pass grade is
                            // acceptable and no in-budget low-pass solution (type 2 or 3) was
                            // found. This call can lower clen.
                            if (charac > 0 && nrSfbType < 2)
                            {
                                checkAndOptimizePropertiesOfSFBparametrisation(
                                    corner_frequency_Hz, h, ho, clenall, ref clen, ds, fsb, FDownAll[ch], FUpAll[ch], slAll[ch], sl, (UInt32)ch, nrOfActiveFilters, resbound, mu_group[ch], nrSfbEnabled[ch]);

                                // Runs again on the final kernel and clen. The shortening loop
                                // calls set_SFB on rejected candidates too, which leaves their
                                // values in the static fields.
                                nrSfbType = set_SFB(FUpAll[ch], FDownAll[ch], (UInt32)ds, (UInt32)clen, h, mu_group[ch]);
                                // With nrSfbEnabled set to 1, a solution found only over the delay
                                // budget (type 1) still writes its gains, L and N, but the split
                                // flag stays off.
                                if (nrSfbType == 1 && nrSfbEnabled[ch] == 1)
                                {
                                    p_nr_sr_1ug1_ = 0;
                                }
                            }
                        }
                        else
                        {
                            // With SFB off on one of the first six channels, the static fields are
                            // zeroed so nrParameters receives zeros.
                            p_nr_N_2ug2_ = 0;
                            p_nr_L_4ug4_ = 0;
                            for (UInt32 x = 0; x < 11; x++)
                            {
                                p_nr_g_8b1_[x] = 0.0;
                            }
                        }
                    }

                    double maxTF = 0.0;
                    UInt32 f_lb = 0, f_ub = 0;
                    double sidelobe1 = 0.0, sidelobe2 = 0.0;
                    double H_down = 0.0, Ho_down = 0.0, H_up = 0.0, Ho_up = 0.0;
                    try
                    {
                        // Final measurement, taken on the kernels and clen that will be written
                        // out. TF_condition is 10^(−3/20) ≈ 0.708.
                        determine_properties_of_FB(
                            h,
                            ho,
                            clen,
                            ds,
                            FDownAll[ch],
                            FUpAll[ch],
                            slAll[ch],
                            sl,
                            TF_condition: Math.Pow(10.0, DBboundary_ / 20.0),
                            ref H_down,
                            ref Ho_down,
                            ref H_up,
                            ref Ho_up,
                            ref maxTF,
                            ref f_lb,
                            ref f_ub,
                            ref sidelobe1,
                            ref sidelobe2);
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                    // Rounds to 0.01 dB. For example, -27.456 becomes -27.46.
                    sidelobe1 = (0.01 * Math.Round(100.0 * sidelobe1));
                    sidelobe2 = (0.01 * Math.Round(100.0 * sidelobe2));
                    // Halves the doubled centre tap for export, only after the last measurement
                    // that needs it doubled. For example, a stored 0.5 is written as 0.25.
                    h[clen - 1] = 0.5 * h[clen - 1];

                    internals.FUpAchieved_Hz[ch] = f_ub;
                    internals.FDownAchieved_Hz[ch] = f_lb;
                    // Average of the in-phase and quadrature gains at the requested edges, in dB
                    // relative to each kernel's peak.
                    internals.TfFUpAchieved_dB[ch] = 0.5 * (H_up + Ho_up);
                    internals.TfFDownAchieved_dB[ch] = 0.5 * (H_down + Ho_down);
                    internals.Sidelobe1_dB[ch] = sidelobe1;
                    internals.Sidelobe2_dB[ch] = sidelobe2;

                    // The first clen entries, at most 29 since N ≤ 57, hold the independent half
                    // including the centre. Any further entries up to 29 are mirror images or the
                    // zero tail left by shortening.
                    for (var j = 0; j < 29; j++)
                    {
                        fbParameters.Coeffi[ch][j].Set(h[j]);
                        fbParameters.Coeffq[ch][j].Set(ho[j]);
                    }

                    // KernelLength is the half length clen, not N.
                    fbParameters.KernelLength[ch].Set(clen);

                    fbParameters.QuantMode[ch].Set(value);
                    fbParameters.DSFactor[ch].Set(skz);

                    if (ch < SFB_CHNS_)
                    {
                        for (var j = 0; j < 11; j++) { nrParameters.Gain[ch][j].Set(p_nr_g_8b1_[j]); }
                        nrParameters.SrSplitEnabled[ch].Set(p_nr_sr_1ug1_ != 0);
                        nrParameters.L[ch] = (int)p_nr_L_4ug4_;
                        nrParameters.N[ch].Set((int)p_nr_N_2ug2_);
                    }
                }
                else
                {
                    // Disabled channels get zero coefficients and zero settings, so values from an
                    // earlier run do not remain.
                    for (var j = 0; j < 29; j++)
                    {
                        fbParameters.Coeffi[ch][j].Set(0.0);
                        fbParameters.Coeffq[ch][j].Set(0.0);
                    }

                    fbParameters.KernelLength[ch].Set(0);

                    fbParameters.QuantMode[ch].Set(0);
                    fbParameters.DSFactor[ch].Set(0);

                    if (ch < SFB_CHNS_)
                    {
                        for (var j = 0; j < 11; j++) { nrParameters.Gain[ch][j].Set(0.0); }
                        nrParameters.SrSplitEnabled[ch].Set(false);
                        nrParameters.L[ch] = 0;
                        nrParameters.N[ch].Set(0);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the real amplitude response at angular frequency omega, where π corresponds to
        /// 10 kHz. It works from the first clen taps of a symmetric kernel (cosine sum) or an
        /// antisymmetric one (sine sum). Taps lie ds base samples apart, hence the ds·omega
        /// arguments, and a decimation weighting is applied when ds &gt; 1.
        /// </summary>
        private static void calc_H_FB(out double H_FB, double omega, UInt32 ds, double[] h, Int32 clen, bool isInphase)
        {
            double factor = 1.0;
            if (ds > 1)
            {
                // At ω = 0 the magnitude ratio below becomes 0/0, so it is replaced by its limit
                // ds.
                if (omega == 0.0)
                {
                    factor = ds;
                }
                else
                {
                    // Ratio of |1 − e^{−jω·ds}| to |1 − e^{−jω}|, using (1 − cos x)² + sin² x = 2
                    // − 2cos x. For ds = 2 and small ω it is close to 2.
                    factor = Math.Sqrt(
                        ((1.0 - Math.Cos(omega * ds)) * (1.0 - Math.Cos(omega * ds)) + Math.Sin(omega * ds) * Math.Sin(omega * ds)) / ((1.0 - Math.Cos(omega)) * (1.0 - Math.Cos(omega)) + Math.Sin(omega) * Math.Sin(omega)));
                }
                factor = CIC_FACTOR_[ds - 1] * factor * factor * factor;
            }

            H_FB = 0.0;

            if (isInphase)
            {
                // Tap i lies clen − 1 − i samples from the centre, and its mirror contributes the
                // same term. That is why the sum covers only one half and is doubled at the end.
                for (Int32 i = 0; i < clen - 1; i++)
                {
                    H_FB += h[i] * Math.Cos(ds * omega * (clen - 1 - i));
                }
                // The centre is stored doubled, so halving it here and doubling the total below
                // counts it once.
                H_FB += 0.5 * h[clen - 1];
            }
            else
            {
                // Antisymmetric kernels have a zero centre, so only the half before it
                // contributes.
                for (Int32 i = 0; i < clen - 1; i++)
                {
                    H_FB += h[i] * Math.Sin(ds * omega * (clen - 1 - i));
                }
            }
            H_FB *= 2.0 * factor;
        }

        /// <summary>
        /// Measures a kernel pair. Both kernels' spectra give the achieved edges f_lb and f_ub (in
        /// Hz, averaged over h and ho), the worst lower and upper sidelobes in dB, and the
        /// transition ratio. calc_H_FB gives each kernel's gain at the requested edges relative to
        /// its spectral peak. calculation_of_CIC_TF must have been run for the current ds.
        /// </summary>
        private static void determine_properties_of_FB(
            double[] h,
            double[] ho,
            Int32 clen,
            Int32 ds_plus1,
            double fDown_Hz,
            double fUp_Hz,
            double Sl_dB,
            double Sl,
            double TF_condition,
            ref double H_down,
            ref double Ho_down,
            ref double H_up,
            ref double Ho_up,
            ref double ratio,
            ref UInt32 f_lb,
            ref UInt32 f_ub,
            ref double sl1,
            ref double sl2)
        {
            var f_lb1 = new double[2];
            var f_ub1 = new double[2];
            var f_lb2 = new double[2];
            var f_ub2 = new double[2];

            double sl1_1 = 0, sl1_2 = 0;
            double sl2_1 = 0, sl2_2 = 0;


            // In each pair, index 0 is where the normalized power crosses TF_condition and index 1
            // is where it falls below Sl. The two sl values are the largest normalized powers
            // outside those stopband edges.
            sidelobeSuppression_.calculation_by_FFT(h, Sl, TF_condition, f_lb1, f_ub1, ref sl1_1, ref sl2_1);

            sidelobeSuppression_.calculation_by_FFT(ho, Sl, TF_condition, f_lb2, f_ub2, ref sl1_2, ref sl2_2);

            // The +1 is added before truncation to UInt32. For example, lower edges of 1000.98 and
            // 996.1 Hz average 998.5 and become 999.
            f_lb = (UInt32)(0.5 * (f_lb1[0] + f_lb2[0]) + 1);
            f_ub = (UInt32)(0.5 * (f_ub1[0] + f_ub2[0]));
            // Sidelobes are converted to dB and floored at the target, so 0.0005 (-33 dB) is
            // reported as -30. Any level better than the target counts as exactly meeting it.
            sl1 = Math.Max(10.0 * Math.Log10(Math.Max(sl1_1, sl1_2)), Sl_dB);
            sl2 = Math.Max(10.0 * Math.Log10(Math.Max(sl2_1, sl2_2)), Sl_dB);

            // Mean distance between the lower and upper stopband edges, relative to the requested
            // bandwidth. For example, stopband edges at 600 and 2600 Hz for a 1000–2000 Hz band
            // give 2.0.
            ratio = 0.5 * (f_ub1[1] - f_lb1[1] + (f_ub2[1] - f_lb2[1])) / (fUp_Hz - fDown_Hz);

            // A zero lower stopband edge happens only when bin 0 already exceeds TF_condition. In
            // that case the squared sidelobe excess over Sl_dB is added to ratio.
            if (f_lb1[1] == 0.0)
            {
                ratio += (sl1 - Sl_dB) * (sl1 - Sl_dB);
            }
            if (f_lb2[1] == 0.0)
            {
                ratio += (sl1 - Sl_dB) * (sl1 - Sl_dB);
            }
            if (f_ub1[1] * ds_plus1 > 9999.0)
            {
                ratio += (sl2 - Sl_dB) * (sl2 - Sl_dB);
            }
            if (f_lb2[1] * ds_plus1 > 9999.0)
            {
                ratio += (sl2 - Sl_dB) * (sl2 - Sl_dB);
            }

            // These peaks are the reference for the edge gains, so H_down and the others are 0 dB
            // at the passband maximum.
            double H_max = 0.0;
            double Ho_max = 0.0;
            sidelobeSuppression_.calculation_of_maximum_of_TF(h, out H_max);
            sidelobeSuppression_.calculation_of_maximum_of_TF(ho, out Ho_max);

            // ω = π·f/10000, so for example a 1000 Hz edge is evaluated at 0.314 rad. An edge gain
            // of 0.708 times the peak gives -3.0 dB.
            calc_H_FB(out H_down, fDown_Hz * Math.PI / 10000.0, (UInt32)ds_plus1, h, clen, true);
            H_down = 20.0 * Math.Log10(Math.Abs(H_down / H_max));
            calc_H_FB(out H_up, fUp_Hz * Math.PI / 10000.0, (UInt32)ds_plus1, h, clen, true);
            H_up = 20.0 * Math.Log10(Math.Abs(H_up / H_max));
            calc_H_FB(out Ho_down, fDown_Hz * Math.PI / 10000.0, (UInt32)ds_plus1, ho, clen, false);
            Ho_down = 20.0 * Math.Log10(Math.Abs(Ho_down / Ho_max));
            calc_H_FB(out Ho_up, fUp_Hz * Math.PI / 10000.0, (UInt32)ds_plus1, ho, clen, false);
            Ho_up = 20.0 * Math.Log10(Math.Abs(Ho_up / Ho_max));
        }

        /// <summary>
        /// Builds a quantized kernel pair for the corners: a Kaiser-windowed band-pass made exactly
        /// symmetric for h, and its Hilbert transform made antisymmetric for ho. h and ho need at
        /// least N entries, and clen must equal (N + 1)/2. The corner array is swapped or clamped
        /// in place.
        /// </summary>
        private static void determine_BP_filter_coefficients(double[] corner_frequency_Hz, Int32 clen, Int32 N, double sampling_rate_Hz, double[] h, double[] ho)
        {
            // Reversed corners are swapped, because the Nelder–Mead search can cross them.
            if (corner_frequency_Hz[0] > corner_frequency_Hz[1])
            {
                double tmp = corner_frequency_Hz[0];
                corner_frequency_Hz[0] = corner_frequency_Hz[1];
                corner_frequency_Hz[1] = tmp;
            }

            // Corners are clamped to 25–9500 Hz before the design, whatever the optimizer
            // proposes.
            if (corner_frequency_Hz[0] < 25.0)
            {
                corner_frequency_Hz[0] = 25.0;
            }
            if (corner_frequency_Hz[1] > 9500.0)
            {
                corner_frequency_Hz[1] = 9500.0;
            }

            kaiserDesign(corner_frequency_Hz, N, sampling_rate_Hz, h);

            // Uses the spectral peak of the raw design. The 0.5 offsets the pairwise sum below, so
            // a symmetric input ends with a peak near 0.995.
            double norm_factor = 0.5 * determineNormalizationFactor(h);

            // Averages each tap with its mirror and writes the result to both, which makes h
            // exactly symmetric. The centre (i = clen − 1) gets 2·h·factor, i.e. its own value
            // scaled.
            for (Int32 i = 0; i < clen; i++)
            {
                h[i] = (h[i] + h[N - 1 - i]) * norm_factor;
                h[N - 1 - i] = h[i];
            }

            // The transform reads all of h and fills ho with as many values as h has.
            hilbert_.Transform(ho, h);

            // Antisymmetric kernels need a zero centre tap.
            ho[clen - 1] = 0.0;

            norm_factor = 0.5 * determineNormalizationFactor(ho);

            // Difference with the mirror, then negated copy: ho[N−1−i] = −ho[i]. The centre stays
            // 0.
            for (Int32 i = 0; i < clen; i++)
            {
                ho[i] = (ho[i] - ho[N - 1 - i]) * norm_factor;
                ho[N - 1 - i] = -ho[i];
            }

            // The centre is halved for quantization and doubled afterwards. Its stored value is
            // therefore twice a multiple of 1/512, the convention calc_H_FB and the export in
            // Assemble expect.
            h[clen - 1] = 0.5 * h[clen - 1];

            quantization(h);
            quantization(ho);

            h[clen - 1] = 2.0 * h[clen - 1];
        }

        /// <summary>
        /// Returns 0.995 divided by the peak spectral magnitude of h, including the current CIC
        /// weighting. It fails (infinite result) when h is all zero.
        /// </summary>
        private static double determineNormalizationFactor(
            double[] h)
        {
            double H_max;
            sidelobeSuppression_.calculation_of_maximum_of_TF(h, out H_max);

            var fac = 0.995 / H_max;
            return fac;
        }

        /// <summary>
        /// Cost minimized by the corner search. It builds kernels at the candidate corners in
        /// point, measures them, and adds weighted penalties. Larger lambda entries make a term
        /// dominate. A zero result means sidelobes at or below target, edge gains exactly -3 dB, a
        /// ratio of at most 4, and balanced edge shifts.
        /// </summary>
        private static double optimize_FB(
            SimplexFunction.Point point,
            double fDown_Hz,
            double fUp_Hz,
            int ds_plus1,
            int N,
            double dBboundary,
            int sampling_rate_Hz,
            double Sl_dB,
            double Sl,
            double[] lambda,
            int clen,
            UInt32 ch)
        {
            var h = new double[N];
            var ho = new double[N];
            var corner_frequency_Hz = new double[2] { point.Coords[0], point.Coords[1] };
            // Fresh arrays and corner copies are used, so the optimizer's point is never changed
            // by the in-place swap or clamp.
            determine_BP_filter_coefficients(corner_frequency_Hz, clen, N, sampling_rate_Hz, h, ho);

            var sl1 = 0.0;
            UInt32 f_lb = 0;
            UInt32 f_ub = 0;
            var sl2 = 0.0;
            var ratio = 0.0;
            var H_down = 0.0;
            var H_up = 0.0;
            var Ho_down = 0.0;
            var Ho_up = 0.0;

            determine_properties_of_FB(
                h,
                ho,
                clen,
                ds_plus1,
                fDown_Hz,
                fUp_Hz,
                Sl_dB,
                Sl,
                TF_condition: Math.Pow(10.0, DBboundary_ / 20.0),
                ref H_down,
                ref Ho_down,
                ref H_up,
                ref Ho_up,
                ref ratio,
                ref f_lb,
                ref f_ub,
                ref sl1, ref sl2);

            // sl1 and sl2 are floored at Sl_dB, so these terms vanish once the sidelobes reach the
            // target. For example, -25 dB against -30 adds 25·lambda[0].
            var optCrit = lambda[0] * (sl1 - Sl_dB) * (sl1 - Sl_dB);
            optCrit += lambda[1] * (sl2 - Sl_dB) * (sl2 - Sl_dB);
            // Penalizes only a transition ratio above 4, and linearly. For example, a ratio of 5
            // adds lambda[2].
            optCrit += lambda[2] * Math.Max(0.0, ratio - 4.0);
            // Squared distance of each edge gain from the -3 dB boundary, for both kernels.
            optCrit += lambda[3] * ((H_down - dBboundary) * (H_down - dBboundary)
                + (Ho_down - dBboundary) * (Ho_down - dBboundary));
            optCrit += lambda[4] * ((H_up - dBboundary) * (H_up - dBboundary)
                + (Ho_up - dBboundary) * (Ho_up - dBboundary));
            // Compares how far the lower edge moved up with how far the upper edge fell short. For
            // example, f_lb 1050 against 1000 and f_ub 1950 against 2000 gives |50 − 50| = 0.
            optCrit += lambda[5] * Math.Abs(f_lb - fDown_Hz - (fUp_Hz - f_ub));

            // Beyond a 5% edge error, the squared error in Hz is added, which quickly outweighs
            // the dB terms. For example, 100 Hz off adds 10000·lambda[3].
            if (Math.Abs(f_lb - fDown_Hz) > desiredRelativeBoundaryError * fDown_Hz)
            {
                optCrit += lambda[3] * (f_lb - fDown_Hz) * (f_lb - fDown_Hz);
            }
            if (Math.Abs(f_ub - fUp_Hz) > desiredRelativeBoundaryError * fUp_Hz)
            {
                optCrit += lambda[4] * (f_ub - fUp_Hz) * (f_ub - fUp_Hz);
            }
            return optCrit;
        }

        /// <summary>
        /// Re-runs the corner search from the given corners and builds candidate kernels. The
        /// candidate replaces h and ho only if it beats the incoming sidelobes sl1 and sl2 and
        /// meets the edge test. sl1, sl2, the edge gains and f_lb/f_ub are overwritten with the
        /// candidate's values either way. Callers therefore re-measure h and ho after their loops.
        /// </summary>
        private static bool postOptimization(
            double[] corner_frequency_Hz,
            double TF_condition,
            double maxRelBoundaryError,
            ref double sl1,
            ref double sl2,

            double fDown_Hz,
            double fUp_Hz,
            int ds_plus1,
            int N,
            int bp_fs,
            double Sl_dB,
            double Sl,
            double[] lambda,
            int clen,
            bool b_includeRelBoundaryError,
            ref double H_down,
            ref double Ho_down,
            ref double H_up,
            ref double Ho_up,
            ref UInt32 fDown_achieved_Hz,
            ref UInt32 fUp_achieved_Hz,
            double[] h, double[] ho)
        {
            // Candidates go into separate arrays so a rejected attempt leaves h and ho as they
            // were.
            var h_tmp = new double[N];
            var ho_tmp = new double[N];
            
            var initialPoint = new SimplexFunction.Point(new double[] { corner_frequency_Hz[0], corner_frequency_Hz[1] });
            // Channel 0 is used as the cache key for every post-optimization, whatever channel is
            // being worked on.
            var cornerzo = NelderMeadCached(
                            initialPoint,
                            fDown_Hz,
                            fUp_Hz,
                            ds_plus1,
                            N,
                            DBboundary_,
                            bp_fs,
                            Sl_dB,
                            Sl,
                            lambda,
                            clen,
                            ch1: 0);

            corner_frequency_Hz[0] = cornerzo[0];
            corner_frequency_Hz[1] = cornerzo[1];
            determine_BP_filter_coefficients(corner_frequency_Hz, clen, N, bp_fs, h_tmp, ho_tmp);

            var ratio = 0.0;
            var sl1_achieved = 0.0;
            var sl2_achieved = 0.0;
            determine_properties_of_FB(
                h_tmp,
                ho_tmp,
                clen,
                ds_plus1,
                fDown_Hz,
                fUp_Hz,
                Sl_dB,
                Sl,
                TF_condition: Math.Pow(10.0, DBboundary_ / 20.0),
                ref H_down,
                ref Ho_down,
                ref H_up,
                ref Ho_up,
                ref ratio,
                ref fDown_achieved_Hz,
                ref fUp_achieved_Hz,
                ref sl1_achieved, ref sl2_achieved);

            // Here TF_condition is a tolerance in dB around -3 dB, not the power level used inside
            // determine_properties_of_FB.
            var checkSuccess = false;
            if (b_includeRelBoundaryError == true)
            {
                var relBoundaryErrorLb = Math.Abs(fDown_achieved_Hz - fDown_Hz) / fDown_Hz;
                var relBoundaryErrorUb = Math.Abs(fUp_achieved_Hz - fUp_Hz) / fUp_Hz;

                // && binds tighter than ||, so this accepts when all four edge gains are within
                // tolerance, or when both edge positions are within maximumRelativeBoundaryError.
                if (sl1_achieved < sl1 && sl2_achieved < sl2
                    && (Math.Abs(H_down - DBboundary_) < TF_condition &&
                        Math.Abs(Ho_down - DBboundary_) < TF_condition &&
                        Math.Abs(H_up - DBboundary_) < TF_condition &&
                        Math.Abs(Ho_up - DBboundary_) < TF_condition ||
                        relBoundaryErrorLb < maximumRelativeBoundaryError &&
                        relBoundaryErrorUb < maximumRelativeBoundaryError))
                {
                    for (int i = 0; i < N; i++)
                    {
                        h[i] = h_tmp[i];
                        ho[i] = ho_tmp[i];
                    }
                    checkSuccess = true;
                }
            }
            else
            {
                // Without the position option, all four edge gains must be within tolerance and
                // both sidelobes strictly better.
                if (sl1_achieved < sl1 && sl2_achieved < sl2
                    && Math.Abs(H_down - DBboundary_) < TF_condition &&
                        Math.Abs(Ho_down - DBboundary_) < TF_condition &&
                        Math.Abs(H_up - DBboundary_) < TF_condition &&
                        Math.Abs(Ho_up - DBboundary_) < TF_condition)
                {
                    for (int i = 0; i < N; i++)
                    {
                        h[i] = h_tmp[i];
                        ho[i] = ho_tmp[i];
                    }
                    checkSuccess = true;
                }
            }
            // The candidate's sidelobes are returned even when it was rejected. The loops in the
            // caller read them as the new state.
            sl1 = sl1_achieved;
            sl2 = sl2_achieved;
            return checkSuccess;
        }

        /// <summary>
        /// Writes an N-tap ideal band-pass response between the corners, multiplied by a Kaiser
        /// window whose shape comes from the bandwidth and length. N is odd in every call here.
        /// </summary>
        private static void kaiserDesign(
            double[] corner_frequency_Hz,
            int N,
            double sampling_rate_Hz,
            double[] h)
        {
            var f_diff = corner_frequency_Hz[1] - corner_frequency_Hz[0];

            // For example, a 1000 Hz band at 20000 Hz and N = 41 gives 0.05·14.36·41 + 7.95 =
            // 37.39.
            var beta = (f_diff / sampling_rate_Hz) * 14.36 * N + 7.95;
            // Standard Kaiser rule 0.1102·(A − 8.7), with beta in place of A. The example above
            // gives 3.16.
            var alpfa = 0.1102 * (beta - 8.7);
            var I0beta_inv = 1.0 / MathNet.Numerics.SpecialFunctions.BesselI0(alpfa);

            var ul = 2.0 * Math.PI * corner_frequency_Hz[0] / sampling_rate_Hz;
            var uh = 2.0 * Math.PI * corner_frequency_Hz[1] / sampling_rate_Hz;

            // Integer half length: N = 41 gives s = 20. Dividing alpfa by s lets the window
            // argument be written as alpfa·sqrt(i·(2s − i))/s.
            var s = (N - 1) / 2;
            alpfa /= s;

            for (var i = 0; i < N; i++)
            {
                // The window is 1 at the centre (argument alpfa there, cancelled by I0beta_inv)
                // and 1/I0(alpfa) at both ends, where the argument is 0.
                h[i] =
                    (Math.Sin(uh * (i - s)) - Math.Sin(ul * (i - s))) / (Math.PI * (i - s))
                    * I0beta_inv
                    * MathNet.Numerics.SpecialFunctions.BesselI0(alpfa * Math.Sqrt((double)(i * (2 * s - i))));
            }
            // At i = s the sinc term is 0/0, so it is replaced by its limit (uh − ul)/π.
            if (N % 2 == 1)
            {
                h[s] = (uh - ul) / Math.PI;
            }
        }

        /// <summary>
        /// Truncates each value toward zero to a multiple of 1/512 and clips it to [−1, 511/512].
        /// For example, 0.3 becomes floor(153.6)/512 = 153/512 and −0.3 becomes −153/512.
        /// </summary>
        private static void quantization(double[] h)
        {
            var limit_neg = -1.0;
            var limit_pos = 1.0 - 1.0 / 512.0;
            var q_step = 1.0 / 512.0;

            for (int i = 0; i < h.Length; i++)
            {
                h[i] = Math.Max(limit_neg, Math.Min(limit_pos, q_step * Math.Sign(h[i]) * Math.Floor(
                        512.0 * Math.Abs(h[i]))));
            }
        }

        /// <summary>
        /// Returns 2 when the measured kernels meet the desired tier, 1 for the maximum tier and 0
        /// otherwise. The first channel starting below 200 Hz is graded on its upper side only and
        /// the channel at index K − 1 on its lower side only, without optimization. Other channels
        /// go through repair stages that rewrite h, ho, corner_frequency_Hz and lambda in place.
        /// </summary>
        private static UInt32 checkAndOptimizePropertiesOfBPparametrisation(
            double[] corner_frequency_Hz,
            double[] h,
            double[] ho,
            Int32 N,
            Int32 clen,
            Int32 ds_plus1,
            Int32 bp_fs,
            double fDown_Hz,
            double fUp_Hz,
            double Sl_dB,
            double Sl,
            UInt32 ch,
            UInt32 K,
            double[] lambda)
        {
            double sl1 = 0.0;
            UInt32 f_lb = 0;
            UInt32 f_ub = 0;
            double sl2 = 0.0;
            double ratio = 0.0;
            double H_down = 0.0;
            double H_up = 0.0;
            double Ho_down = 0.0;
            double Ho_up = 0.0;
            determine_properties_of_FB(
                h,
                ho,
                clen,
                ds_plus1,
                fDown_Hz,
                fUp_Hz,
                Sl_dB,
                Sl,
                TF_condition: Math.Pow(10.0, DBboundary_ / 20.0),
                ref H_down,
                ref Ho_down,
                ref H_up,
                ref Ho_up,
                ref ratio, ref f_lb, ref f_ub, ref sl1, ref sl2);

            // Relative edge errors. For example, f_lb 1040 against 1000 gives 0.04.
            var relBoundaryErrorlb = Math.Abs(f_lb - fDown_Hz) / fDown_Hz;
            var relBoundaryErrorub = Math.Abs(f_ub - fUp_Hz) / fUp_Hz;

            UInt32 charac = 0;
            // Only the upper edge and upper sidelobe are graded here; the lower side of this
            // channel is not checked.
            if (ch == 0 && fDown_Hz < 200.0)
            {
                if (sl2 < desiredSidelobeError &&
                    Math.Abs(H_up - DBboundary_) < desiredTFerror_dB &&
                    Math.Abs(Ho_up - DBboundary_) < desiredTFerror_dB &&
                    relBoundaryErrorub < desiredRelativeBoundaryError)
                {
                    charac = 2;
                }
                else if (sl2 < maximumSidelobeError &&
                    Math.Abs(H_up - DBboundary_) < maximumTFerror_dB &&
                    Math.Abs(Ho_up - DBboundary_) < maximumTFerror_dB &&
                    relBoundaryErrorub < maximumRelativeBoundaryError)
                {
                    charac = 1;
                }
            }
            else if (ch == (K - 1))
            {
                // Mirror case for the channel at index K − 1: only the lower edge and lower
                // sidelobe are graded. This applies only when the first-channel case above did not
                // match.
                if (sl1 < desiredSidelobeError &&
                    Math.Abs(H_down - DBboundary_) < desiredTFerror_dB &&
                    Math.Abs(Ho_down - DBboundary_) < desiredTFerror_dB &&
                    relBoundaryErrorlb < desiredRelativeBoundaryError)
                {
                    charac = 2;
                }
                else if (sl1 < maximumSidelobeError &&
                    Math.Abs(H_down - DBboundary_) < maximumTFerror_dB &&
                    Math.Abs(Ho_down - DBboundary_) < maximumTFerror_dB &&
                    relBoundaryErrorlb < maximumRelativeBoundaryError)
                {
                    charac = 1;
                }
            }
            else
            {
                // Desired-tier stage: either sidelobes are still too high, or the sidelobes are
                // fine and the edges are off. Each case is handled only if the other quantity
                // already meets the desired tier.
                if (sl1 > desiredSidelobeError ||
                    sl2 > desiredSidelobeError)
                {
                    if (Math.Abs(H_up - DBboundary_) < desiredTFerror_dB &&
                        Math.Abs(Ho_up - DBboundary_) < desiredTFerror_dB &&
                        Math.Abs(H_down - DBboundary_) < desiredTFerror_dB &&
                        Math.Abs(Ho_down - DBboundary_) < desiredTFerror_dB &&
                        relBoundaryErrorlb < desiredRelativeBoundaryError &&
                        relBoundaryErrorub < desiredRelativeBoundaryError)
                    {
                        // Runs at most 10 times: doubles the sidelobe weights, pulls the corners
                        // halfway back toward the request, and retries. It continues while
                        // sidelobes stay above -27 dB and the candidate edges still meet the
                        // desired tier.
                        var iter = 0;
                        while (iter++ < 10 &&
                            (sl1 > desiredSidelobeError ||
                            sl2 > desiredSidelobeError) &&
                            (Math.Abs(H_up - DBboundary_) < desiredTFerror_dB &&
                             Math.Abs(Ho_up - DBboundary_) < desiredTFerror_dB &&
                             Math.Abs(H_down - DBboundary_) < desiredTFerror_dB &&
                             Math.Abs(Ho_down - DBboundary_) < desiredTFerror_dB &&
                             relBoundaryErrorlb < desiredRelativeBoundaryError) &&
                                relBoundaryErrorub < desiredRelativeBoundaryError)
                        {
                            lambda[0] *= 2;
                            lambda[1] *= 2;

                            // Halfway pull. For example, a corner at 900 Hz for a 1000 Hz request
                            // moves to 950.
                            corner_frequency_Hz[0] = 0.5 * (corner_frequency_Hz[0] + fDown_Hz);
                            corner_frequency_Hz[1] = 0.5 * (corner_frequency_Hz[1] + fUp_Hz);

                            postOptimization(
                                corner_frequency_Hz,
                                0.5,
                                desiredRelativeBoundaryError,
                                ref sl1,
                                ref sl2,
                                fDown_Hz,
                                fUp_Hz,
                                ds_plus1,
                                N,
                                bp_fs,
                                Sl_dB,
                                Sl,
                                lambda,
                                clen,
                                b_includeRelBoundaryError: false,
                                ref H_down,
                                ref Ho_down,
                                ref H_up,
                                ref Ho_up,
                                ref f_lb,
                                ref f_ub,
                                h,
                                ho);

                            relBoundaryErrorlb = Math.Abs(f_lb - fDown_Hz) / fDown_Hz;
                            relBoundaryErrorub = Math.Abs(f_ub - fUp_Hz) / fUp_Hz;
                        }
                        // Re-measures h and ho, because a rejected last attempt left the
                        // candidate's values in the variables.
                        determine_properties_of_FB(
                            h,
                            ho,
                            clen,
                            ds_plus1,
                            fDown_Hz,
                            fUp_Hz,
                            Sl_dB,
                            Sl,
                            TF_condition: Math.Pow(10.0, DBboundary_ / 20.0),
                            ref H_down,
                            ref Ho_down,
                            ref H_up,
                            ref Ho_up,
                            ref ratio,
                            ref f_lb,
                            ref f_ub,
                            ref sl1, ref sl2);

                        relBoundaryErrorlb = Math.Abs(f_lb - fDown_Hz) / fDown_Hz;
                        relBoundaryErrorub = Math.Abs(f_ub - fUp_Hz) / fUp_Hz;
                    }
                }
                else
                {
                    if (Math.Abs(H_down - DBboundary_) > desiredTFerror_dB ||
                        Math.Abs(Ho_down - DBboundary_) > desiredTFerror_dB ||
                        Math.Abs(H_up - DBboundary_) > desiredTFerror_dB ||
                        Math.Abs(Ho_up - DBboundary_) > desiredTFerror_dB ||
                        relBoundaryErrorlb > desiredRelativeBoundaryError ||
                        relBoundaryErrorub > desiredRelativeBoundaryError)
                    {
                        // The worst edge deviation so far becomes the tolerance, so
                        // postOptimization accepts only candidates that are closer on all four
                        // edges.
                        double diffmax = Math.Max(Math.Max(Math.Abs(H_down - DBboundary_), Math.Abs(Ho_down - DBboundary_)), Math.Max(Math.Abs(H_up - DBboundary_), Math.Abs(Ho_up - DBboundary_)));
                        var iter = 0;
                        while (iter++ < 10 &&
                            sl1 < desiredSidelobeError &&
                            sl2 < desiredSidelobeError &&
                            (Math.Abs(H_down - DBboundary_) > desiredTFerror_dB ||
                             Math.Abs(Ho_down - DBboundary_) > desiredTFerror_dB ||
                             Math.Abs(H_up - DBboundary_) > desiredTFerror_dB ||
                             Math.Abs(Ho_up - DBboundary_) > desiredTFerror_dB ||
                             relBoundaryErrorlb > desiredRelativeBoundaryError ||
                             relBoundaryErrorub > desiredRelativeBoundaryError))
                        {
                            // Halves the sidelobe weights to give the edge terms more room.
                            // Resetting sl1 and sl2 to -27 dB means a candidate is accepted only
                            // if its sidelobes stay below the desired tier.
                            lambda[0] /= 2;
                            lambda[1] /= 2;
                            sl1 = desiredSidelobeError;
                            sl2 = desiredSidelobeError;

                            corner_frequency_Hz[0] = 0.5 * (corner_frequency_Hz[0] + fDown_Hz);
                            corner_frequency_Hz[1] = 0.5 * (corner_frequency_Hz[1] + fUp_Hz);

                            if (postOptimization(
                                corner_frequency_Hz,
                                diffmax,
                                desiredRelativeBoundaryError,
                                ref sl1,
                                ref sl2,
                                fDown_Hz,
                                fUp_Hz,
                                ds_plus1,
                                N,
                                bp_fs,
                                Sl_dB,
                                Sl,
                                lambda,
                                clen,
                                b_includeRelBoundaryError: false,
                                ref H_down,
                                ref Ho_down,
                                ref H_up,
                                ref Ho_up,
                                ref f_lb,
                                ref f_ub,
                                h,
                                ho))
                            {
                                // On success the tolerance shrinks to the new worst deviation, so
                                // the next attempt has to do better again.
                                diffmax = Math.Max(Math.Max(Math.Abs(H_down - DBboundary_), Math.Abs(Ho_down - DBboundary_)), Math.Max(Math.Abs(H_up - DBboundary_), Math.Abs(Ho_up - DBboundary_)));
                            }

                            relBoundaryErrorlb = Math.Abs(f_lb - fDown_Hz) / fDown_Hz;
                            relBoundaryErrorub = Math.Abs(f_ub - fUp_Hz) / fUp_Hz;
                        }
                        determine_properties_of_FB(
                            h,
                            ho,
                            clen,
                            ds_plus1,
                            fDown_Hz,
                            fUp_Hz,
                            Sl_dB,
                            Sl,
                            TF_condition: Math.Pow(10.0, DBboundary_ / 20.0),
                            ref H_down,
                            ref Ho_down,
                            ref H_up,
                            ref Ho_up,
                            ref ratio,
                            ref f_lb,
                            ref f_ub,
                            ref sl1, ref sl2);


                        relBoundaryErrorlb = Math.Abs(f_lb - fDown_Hz) / fDown_Hz;
                        relBoundaryErrorub = Math.Abs(f_ub - fUp_Hz) / fUp_Hz;
                    }
                }

                // Maximum-tier stage, run after the desired-tier stage on the resulting state:
                // sidelobes against -20 dB, edges against 0.8 dB and 9%, with the same two repair
                // loops.
                if (sl1 > maximumSidelobeError || sl2 > maximumSidelobeError)
                {
                    if (Math.Abs(H_up - DBboundary_) < maximumTFerror_dB &&
                        Math.Abs(Ho_up - DBboundary_) < maximumTFerror_dB &&
                        Math.Abs(H_down - DBboundary_) < maximumTFerror_dB &&
                        Math.Abs(Ho_down - DBboundary_) < maximumTFerror_dB &&
                        relBoundaryErrorlb < maximumRelativeBoundaryError &&
                        relBoundaryErrorub < maximumRelativeBoundaryError)
                    {
                        var iter = 0;
                        while (iter++ < 10 &&
                            (sl1 > maximumSidelobeError || sl2 > maximumSidelobeError) &&
                            (Math.Abs(H_up - DBboundary_) < maximumTFerror_dB &&
                             Math.Abs(Ho_up - DBboundary_) < maximumTFerror_dB &&
                             Math.Abs(H_down - DBboundary_) < maximumTFerror_dB &&
                             Math.Abs(Ho_down - DBboundary_) < maximumTFerror_dB &&
                             relBoundaryErrorlb < maximumRelativeBoundaryError) &&
                                relBoundaryErrorub < maximumRelativeBoundaryError)
                        {
                            lambda[0] *= 2;
                            lambda[1] *= 2;

                            corner_frequency_Hz[0] = 0.5 * (corner_frequency_Hz[0] + fDown_Hz);
                            corner_frequency_Hz[1] = 0.5 * (corner_frequency_Hz[1] + fUp_Hz);

                            postOptimization(
                                corner_frequency_Hz,
                                maximumTFerror_dB,
                                maximumRelativeBoundaryError,
                                ref sl1,
                                ref sl2,
                                fDown_Hz,
                                fUp_Hz,
                                ds_plus1,
                                N,
                                bp_fs,
                                Sl_dB,
                                Sl,
                                lambda,
                                clen,
                                b_includeRelBoundaryError: false,
                                ref H_down,
                                ref Ho_down,
                                ref H_up,
                                ref Ho_up,
                                ref f_lb,
                                ref f_ub,
                                h,
                                ho);

                            relBoundaryErrorlb = Math.Abs(f_lb - fDown_Hz) / fDown_Hz;
                            relBoundaryErrorub = Math.Abs(f_ub - fUp_Hz) / fUp_Hz;
                        }
                        determine_properties_of_FB(
                            h,
                            ho,
                            clen,
                            ds_plus1,
                            fDown_Hz,
                            fUp_Hz,
                            Sl_dB,
                            Sl,
                            TF_condition: Math.Pow(10.0, DBboundary_ / 20.0),
                            ref H_down,
                            ref Ho_down,
                            ref H_up,
                            ref Ho_up,
                            ref ratio,
                            ref f_lb,
                            ref f_ub,
                            ref sl1, ref sl2);

                        relBoundaryErrorlb = Math.Abs(f_lb - fDown_Hz) / fDown_Hz;
                        relBoundaryErrorub = Math.Abs(f_ub - fUp_Hz) / fUp_Hz;
                    }
                }
                else
                {
                    // Edge repair at the maximum tier. The corners move only a quarter of the way
                    // back per attempt, and candidates must keep sidelobes below -20 dB.
                    if (Math.Abs(H_down - DBboundary_) > maximumTFerror_dB ||
                        Math.Abs(Ho_down - DBboundary_) > maximumTFerror_dB ||
                        Math.Abs(H_up - DBboundary_) > maximumTFerror_dB ||
                        Math.Abs(Ho_up - DBboundary_) > maximumTFerror_dB ||
                        relBoundaryErrorlb > maximumRelativeBoundaryError ||
                        relBoundaryErrorub > maximumRelativeBoundaryError)
                    {
                        var diffmax = Math.Max(Math.Max(Math.Abs(H_down - DBboundary_), Math.Abs(Ho_down - DBboundary_)), Math.Max(Math.Abs(H_up - DBboundary_), Math.Abs(Ho_up - DBboundary_)));
                        var iter = 0;
                        while (iter++ < 10 &&
                            sl1 < maximumSidelobeError &&
                            sl2 < maximumSidelobeError &&
                            (Math.Abs(H_down - DBboundary_) > maximumTFerror_dB ||
                             Math.Abs(Ho_down - DBboundary_) > maximumTFerror_dB ||
                             Math.Abs(H_up - DBboundary_) > maximumTFerror_dB ||
                             Math.Abs(Ho_up - DBboundary_) > maximumTFerror_dB ||
                             relBoundaryErrorlb > maximumRelativeBoundaryError ||
                             relBoundaryErrorub > maximumRelativeBoundaryError))
                        {
                            lambda[0] /= 2;
                            lambda[1] /= 2;
                            sl1 = maximumSidelobeError;
                            sl2 = maximumSidelobeError;

                            corner_frequency_Hz[0] = 0.75 * corner_frequency_Hz[0] + 0.25 * fDown_Hz;
                            corner_frequency_Hz[1] = 0.75 * corner_frequency_Hz[1] + 0.25 * fUp_Hz;

                            if (postOptimization(
                                corner_frequency_Hz,
                                diffmax,
                                desiredRelativeBoundaryError,
                                ref sl1,
                                ref sl2,
                                fDown_Hz,
                                fUp_Hz,
                                ds_plus1,
                                N,
                                bp_fs,
                                Sl_dB,
                                Sl,
                                lambda,
                                clen,
                                false,
                                ref H_down,
                                ref Ho_down,
                                ref H_up,
                                ref Ho_up,
                                ref f_lb,
                                ref f_ub,
                               h,
                                ho))
                            {
                                diffmax = Math.Max(Math.Max(Math.Abs(H_down - DBboundary_), Math.Abs(Ho_down - DBboundary_)), Math.Max(Math.Abs(H_up - DBboundary_), Math.Abs(Ho_up - DBboundary_)));
                            }

                            relBoundaryErrorlb = Math.Abs(f_lb - fDown_Hz) / fDown_Hz;
                            relBoundaryErrorub = Math.Abs(f_ub - fUp_Hz) / fUp_Hz;
                        }
                        determine_properties_of_FB(
                            h,
                            ho,
                            clen,
                            ds_plus1,
                            fDown_Hz,
                            fUp_Hz,
                            Sl_dB,
                            Sl,
                            TF_condition: Math.Pow(10.0, DBboundary_ / 20.0),
                            ref H_down,
                            ref Ho_down,
                            ref H_up,
                            ref Ho_up,
                            ref ratio,
                            ref f_lb,
                            ref f_ub,
                            ref sl1, ref sl2);


                        relBoundaryErrorlb = Math.Abs(f_lb - fDown_Hz) / fDown_Hz;
                        relBoundaryErrorub = Math.Abs(f_ub - fUp_Hz) / fUp_Hz;
                    }
                }

                // Same centre-to-width ratio as relBW in Assemble. Bands with a value of 1.03 or
                // less skip the obligate stage.
                var rel_bandwitdh = 0.5 * (fUp_Hz + fDown_Hz) / (fUp_Hz - fDown_Hz);
                if (rel_bandwitdh > 1.03)
                {
                    if (sl1 > obligateSidelobeError || sl2 > obligateSidelobeError)
                    {
                        // For ratios above 2, a candidate can be accepted by edge position alone
                        // instead of edge gain.
                        var high = false;
                        if (rel_bandwitdh > 2.0)
                            high = true;

                        var iter = 0;
                        // Runs at most 20 times while either sidelobe is above -15 dB. Each
                        // attempt grows the sidelobe weights by alpha (1.5), pulls the corners a
                        // quarter of the way back, and accepts edge gains within 2 dB.
                        while (iter++ < 20 && (sl1 > obligateSidelobeError || sl2 > obligateSidelobeError))
                        {
                            lambda[0] *= alpha;
                            lambda[1] *= alpha;

                            corner_frequency_Hz[0] = 0.75 * corner_frequency_Hz[0] + 0.25 * fDown_Hz;
                            corner_frequency_Hz[1] = 0.75 * corner_frequency_Hz[1] + 0.25 * fUp_Hz;

                            var checkSuccess = postOptimization(
                                corner_frequency_Hz,
                                2.0,
                                0.25,
                                ref sl1,
                                ref sl2,
                                fDown_Hz,
                                fUp_Hz,
                                ds_plus1,
                                N,
                                bp_fs,
                                Sl_dB,
                                Sl,
                                lambda,
                                clen,
                                high,
                                ref H_down,
                                ref Ho_down,
                                ref H_up,
                                ref Ho_up,
                                ref f_lb,
                                ref f_ub,
                                h,
                                ho);
                            if (checkSuccess == false)
                            {
                                // After a rejected attempt the sidelobe bars are set to -14 dB.
                                // This keeps the loop running and lets the next candidate be
                                // accepted with sidelobes anywhere below -14 dB.
                                sl1 = -14.0;
                                sl2 = -14.0;
                                if (sl1 < maximumSidelobeError && sl2 < maximumSidelobeError)
                                {
                                    lambda[0] /= 4.0;
                                    lambda[1] /= 4.0;
                                    lambda[3] *= 0.5;
                                    lambda[4] *= 0.5;
                                    lambda[5] *= 2.0;
                                }
                                else
                                {
                                    lambda[0] *= 2.0;
                                    lambda[1] *= 2.0;
                                    lambda[5] *= 10.0;
                                }
                            }
                        }
                        determine_properties_of_FB(
                            h,
                            ho,
                            clen,
                            ds_plus1,
                            fDown_Hz,
                            fUp_Hz,
                            Sl_dB,
                            Sl,
                            TF_condition: Math.Pow(10.0, DBboundary_ / 20.0),
                            ref H_down,
                            ref Ho_down,
                            ref H_up,
                            ref Ho_up,
                            ref ratio,
                            ref f_lb,
                            ref f_ub,
                            ref sl1, ref sl2);

                        relBoundaryErrorlb = Math.Abs(f_lb - fDown_Hz) / fDown_Hz;
                        relBoundaryErrorub = Math.Abs(f_ub - fUp_Hz) / fUp_Hz;
                    }
                }
                // Final grade for channels on the general branch, taken from the last measurement.
                // Grade 2 needs every desired-tier limit and grade 1 every maximum-tier limit.
                if (sl1 < desiredSidelobeError &&
                    sl2 < desiredSidelobeError &&
                    Math.Abs(H_down - DBboundary_) < desiredTFerror_dB &&
                    Math.Abs(Ho_down - DBboundary_) < desiredTFerror_dB &&
                    Math.Abs(H_up - DBboundary_) < desiredTFerror_dB &&
                    Math.Abs(Ho_up - DBboundary_) < desiredTFerror_dB &&
                    relBoundaryErrorlb < desiredRelativeBoundaryError &&
                    relBoundaryErrorub < desiredRelativeBoundaryError)
                {
                    charac = 2;
                }
                else if (sl1 < maximumSidelobeError &&
                    sl2 < maximumSidelobeError &&
                    Math.Abs(H_down - DBboundary_) < maximumTFerror_dB &&
                    Math.Abs(Ho_down - DBboundary_) < maximumTFerror_dB &&
                    Math.Abs(H_up - DBboundary_) < maximumTFerror_dB &&
                    Math.Abs(Ho_up - DBboundary_) < maximumTFerror_dB &&
                    relBoundaryErrorlb < maximumRelativeBoundaryError &&
                    relBoundaryErrorub < maximumRelativeBoundaryError)
                {
                    charac = 1;
                }
            }
            return charac;
        }

        /// <summary>
        /// Repeatedly shortens the kernel by two taps and redesigns it. It stops at a band-pass
        /// grade of 0, at an in-budget low-pass solution, or once N drops to 21 or below; starting
        /// from 41 that allows up to 11 attempts. Accepted kernels are copied into the front of h
        /// and ho, the rest is zeroed, and clen is updated through the ref.
        /// </summary>
        private static void checkAndOptimizePropertiesOfSFBparametrisation(
                double[] corner_frequency_Hz,
                double[] h,
                double[] ho,
                Int32 N,
                ref Int32 clen,
                Int32 ds_plus1,
                Int32 bp_fs,
                double fDown_Hz,
                double fUp_Hz,
                double Sl_dB,
                double Sl,
                UInt32 ch,
                UInt32 K,
                double[] lambda,
                double groupDelayShaping_ms,
                UInt32 nr_sfben)
        {
            // clen keeps its entry value until the end. The zeroing loops below rely on 2·clen − 1
            // being the original array length.
            Int32 clenValid = clen;
            UInt32 nrSfbType = 0;
            while (nrSfbType < 3 && N > 22)
            {
                N -= 2;
                Int32 clen1 = (N + 1) / 2;
                var h_new = new double[N];
                var ho_new = new double[N];
                // Each attempt starts from the corners of the previous one, accepted or not, and
                // lambda carries the rescaling of earlier checks.
                SimplexFunction.Point initialPoint = new SimplexFunction.Point(new double[] { corner_frequency_Hz[0], corner_frequency_Hz[1] });
                var corners = NelderMeadCached(
                            initialPoint,
                            fDown_Hz,
                            fUp_Hz,
                            ds_plus1,
                            N,
                            DBboundary_,
                            bp_fs,
                            Sl_dB,
                            Sl,
                            lambda,
                            clen1,
                            ch1: ch);
                corner_frequency_Hz[0] = corners[0];
                corner_frequency_Hz[1] = corners[1];
                determine_BP_filter_coefficients(corner_frequency_Hz, clen1, N, bp_fs, h_new, ho_new);

                // A fresh band-pass check on the shorter kernel. It may also improve h_new and
                // ho_new in place and changes lambda for later attempts.
                UInt32 Charac = checkAndOptimizePropertiesOfBPparametrisation(corner_frequency_Hz, h_new, ho_new, N, clen1, ds_plus1, bp_fs, fDown_Hz, fUp_Hz, Sl_dB, Sl, ch: ch, K, lambda);

                // A grade of 0 ends the search and keeps the last accepted kernel.
                if (Charac != 0)
                {
                    nrSfbType = set_SFB(fUp_Hz, fDown_Hz, (UInt32)ds_plus1, (UInt32)clen1, h_new, groupDelayShaping_ms);
                    // A type 3 solution is always taken. With nr_sfben equal to 2, type 2 is also
                    // taken and marked 3 so the loop stops.
                    if ((nrSfbType == 3) || (nr_sfben == 2 && nrSfbType == 2))
                    {
                        for (var i = 0; i < N; i++)
                        {
                            h[i] = h_new[i];
                            ho[i] = ho_new[i];
                        }
                        // Zeroes the taps between the new and the original length, so FFT
                        // measurements and export see the shorter kernel.
                        for (Int32 i = N; i < 2 * clen - 1; i++)
                        {
                            h[i] = 0.0;
                            ho[i] = 0.0;
                        }
                        clenValid = clen1;
                        nrSfbType = 3;
                    }
                    else if (nr_sfben == 2 && nrSfbType == 1)
                    {
                        // With nr_sfben equal to 2, an over-budget solution is kept for now, but
                        // the search goes on in case a shorter kernel does better.
                        for (var i = 0; i < N; i++)
                        {
                            h[i] = h_new[i];
                            ho[i] = ho_new[i];
                        }
                        for (Int32 i = N; i < 2 * clen - 1; i++)
                        {
                            h[i] = 0.0;
                            ho[i] = 0.0;
                        }
                        clenValid = clen1;
                    }
                }
                else
                {
                    //already best combination
                    nrSfbType = 3;
                }
            }
            clen = clenValid;
        }

        /// <summary>
        /// Chooses a short low-pass kernel to apply to this channel, tested against the channel's
        /// in-phase response. It samples the response around the centre frequency, derives a
        /// weighted mean frequency, and scores candidate lengths i and spacings k. It then picks
        /// the best-scoring one that fits the delay budget. Results go to the static p_nr_* fields;
        /// the return value is 0 for none, 3 for the preferred in-budget solution, 2 for another
        /// in-budget one, and 1 for over budget.
        /// </summary>
        private static UInt32 set_SFB(double fUp_Hz, double fDown_Hz, UInt32 ds, UInt32 clen, double[] h, double groupDelayShaping_ms)
        {
            UInt32 nrSfbType = 0;
            var omega = new List<double>(1);
            // Centre frequency in radians at the 20 kHz base rate. For example, 1000–2000 Hz gives
            // π·3000/20000 = 0.471.
            omega.Add(Math.PI * (fUp_Hz + fDown_Hz) / 20000.0);
            // Step of a quarter of the half bandwidth. For 1000–2000 Hz this is 0.25·π·1000/20000
            // = 0.0393 rad.
            double blockskip = 0.25 * (0.5 * fUp_Hz - 0.5 * fDown_Hz) * 2.0 * Math.PI / 20000.0;
            var sfbCoeff = new List<double>(1);

            double tmpsfCoeff_omega0 = 0.0;
            calc_H_FB(out tmpsfCoeff_omega0, omega[0], ds, h, (int)clen, isInphase: true);

            sfbCoeff.Add(tmpsfCoeff_omega0);
            int block = 0;

            double tmpsfCoeff = 0.0;
            // Steps down from the centre while the response keeps its sign and omega stays above
            // one step. The non-short-circuit & evaluates both sides.
            while (((sfbCoeff[0] * sfbCoeff[block]) > 0.0) & (omega[block] > blockskip))
            {
                omega.Add(omega[block] - blockskip);
                block++;
                sfbCoeff.Add(tmpsfCoeff);
                tmpsfCoeff = sfbCoeff[block];
                calc_H_FB(out tmpsfCoeff, omega[block], ds, h, (int)clen, isInphase: true);
                sfbCoeff[block] = tmpsfCoeff;
            }

            // The point where the downward walk stopped is replaced by the first point above the
            // centre, and the upward walk then appends further points.
            omega[block] = omega[0] + blockskip;
            tmpsfCoeff = sfbCoeff[block];
            calc_H_FB(out tmpsfCoeff, omega[block], ds, h, (int)clen, isInphase: true);
            sfbCoeff[block] = tmpsfCoeff;

            // Steps up until the sign changes or ds·omega reaches π, the top of the decimated
            // band.
            while (((sfbCoeff[0] * sfbCoeff[block]) > 0.0) & (ds * omega[block] < Math.PI))
            {
                omega.Add(omega[block] + blockskip);
                block++;
                sfbCoeff.Add(tmpsfCoeff);
                tmpsfCoeff = sfbCoeff[block];
                calc_H_FB(out tmpsfCoeff, omega[block], ds, h, (int)clen, isInphase: true);
                sfbCoeff[block] = tmpsfCoeff;
            }

            // A lobe counts as significant above 10^−0.9 ≈ 0.126.
            var sidelobe_thr = Math.Pow(10.0, -0.9);
            var gain_max = 1.0;
            var next_omega = omega[block] + blockskip;
            var last_omega = omega[block - 1];

            // Scans beyond the sampled block in step increments while the response keeps the sign
            // of sfbCoeff[block], tracking the peak magnitude. last_omega moves to one step before
            // the scan position whenever that peak exceeds the threshold.
            while (ds * next_omega < Math.PI && (gain_max > sidelobe_thr))
            {
                double nextVal = 0;
                calc_H_FB(out nextVal, next_omega, ds, h, (int)clen, isInphase: true);
                gain_max = Math.Abs(nextVal);
                while ((ds * next_omega < Math.PI) && ((sfbCoeff[block] * nextVal) > 0.0))
                {
                    next_omega += blockskip;
                    calc_H_FB(out nextVal, next_omega, ds, h, (int)clen, isInphase: true);
                    gain_max = Math.Max(Math.Abs(nextVal), gain_max);
                }
                if (gain_max > sidelobe_thr)
                {
                    last_omega = next_omega - blockskip;
                }
            }

            // Delay estimate in base-rate samples. For example, clen 15 and ds 3 give 14·3 +
            // (uint)(1.5 + 4.5) = 48.
            var next_omega_max2 = (clen - 1) * ds;
            if (ds > 1)
            {
                next_omega_max2 += (UInt32)(alpha + alpha * ds);
            }

            var sum_enum = 0.0;
            var sum_denom = 0.0;
            // Sums skip the final sampled point, where the upward walk stopped.
            for (var i = 0; i < omega.Count - 1; i++)
            {
                sum_denom += sfbCoeff[i];
                sum_enum += sfbCoeff[i] * omega[i];
            }
            // Response-weighted mean frequency as a fraction of π. For example, points centred on
            // 0.471 rad with equal weights give about 0.15.
            var avg_omega = sum_enum / (Math.PI * sum_denom);
            // Number of spacings to try, held between 1 and 4. For example, ds 1 and last_omega
            // 0.9 give floor(3.49) = 3.
            var counter_max = (UInt32)Math.Max(1.0, Math.Min(4.0, Math.Floor(Math.PI / ds / last_omega)));

            Int32 score = 0;
            // Up to 4 spacings times 9 lengths (i from 2 to 10) gives 36 rows, each with up to 11
            // gains.
            var batch = new double[4 * 9][]; //to collect scores of possible solutions
            for (var i = 0; i < batch.Length; i++)
            {
                batch[i] = new double[11];
            }

            UInt32 L2sfb_best = 0;
            UInt32 N2sfb_best = 0;
            UInt32 Lidx = 0;
            UInt32 Nidx = 0;
            UInt32 Lidx_bestLowDT = 0;
            UInt32 Nidx_bestLowDT = 0;
            Int32 solution_best = -1;
            Int32 solution_bestLowDT = -1;
            Int32 solution2 = -1;
            double ratio_best_similarFreqRes = minimum_sfbRatioLowHighPassEnergy_;
            double threshold_best_similarFreqRes = minimum_sfbOverlappingTHR_;
            double nrDelaysSfb_best = 10e6;
            var threshold_similarFreqRes = desired_sfbOverlappingTHR_;

            for (UInt32 k = 1; k < counter_max + 1; k++)
            {
                var n = k * ds;

                // Skips spacings where the scaled cutoff reaches 1. With avg 0.15 and ds 3, k = 1
                // gives 0.45 and k = 2 gives 0.9; k = 3 gives 1.35 and is skipped.
                if ((avg_omega * n) >= 1.0)
                {
                    continue;
                }

                for (UInt32 i = 2; i < 11; i++)
                {
                    batch[score][i] = avg_omega * n;

                    var tmp = batch[score][i];

                    double factor;
                    for (UInt32 j = 0; j < i; j++)
                    {
                        factor = alpha * (i - j) / i;

                        // Sinc low-pass taps for cutoff avg_omega·n, tapered by a Gaussian of
                        // width set by alpha. tmp collects the DC gain as centre plus twice the
                        // side taps.
                        batch[score][j] = Math.Sin(Math.PI * avg_omega * n * (i - j)) / (Math.PI * (i - j)) * Math.Pow(Math.E, -0.5 * factor * factor);
                        tmp += 2.0 * batch[score][j];
                    }

                    /* complement batch to obtain SFB-filter (Transferfunction lowpass)*/
                    for (UInt32 j = 0; j < i; j++)
                    {
                        // Normalizes to unity DC gain and rounds to 1/128.
                        batch[score][j] = Math.Floor(128.0 * batch[score][j] / tmp + 0.5) / 128.0;
                    }

                    // The centre is stored halved, with the same rounding step. For example, 0.3
                    // of the DC gain becomes floor(19.2 + 0.5)/128 = 19/128 ≈ 0.148.
                    batch[score][i] = Math.Floor(64.0 * batch[score][i] / tmp + 0.5) / 128.0;

                    var max_u_erg = 0.0;

                    var u_erg_low = new double[omega.Count - 1];
                    var u_erg_high = new double[omega.Count - 1];
                    for (var j = 0; j < omega.Count - 1; j++)
                    {
                        // Candidate response at each sampled frequency, with taps n base samples
                        // apart. The doubled centre undoes the halving above.
                        var H_FB10 = 2.0 * batch[score][i];
                        for (Int32 l = 0; l < (Int32)i; l++)
                        {
                            H_FB10 += 2.0 * batch[score][l] * Math.Cos(omega[j] * n * (i - l));
                        }

                        // Splits the channel response into a low-pass part |H| and its complement
                        // |1 − H|, both weighted by the channel's response at that frequency.
                        u_erg_low[j] = Math.Abs(H_FB10) * Math.Abs(sfbCoeff[j]);
                        u_erg_high[j] = Math.Abs(1.0 - H_FB10) * Math.Abs(sfbCoeff[j]);
                        max_u_erg = Math.Max(max_u_erg, Math.Max(u_erg_low[j], u_erg_high[j]));
                    }

                    // Rejects any candidate whose weighted magnitude reaches 1 at some sampled
                    // frequency.
                    if (max_u_erg >= 1.0)//abort option. Something is wrong with sfb_th
                    {
                        continue;
                    }

                    double u_erg_sum_low = 0.0;
                    double u_erg_sum_high = 0.0;
                    for (var j = 0; j < omega.Count - 1; j++)
                    {
                        u_erg_sum_low += u_erg_low[j];
                        u_erg_sum_high += u_erg_high[j];
                    }

                    //check for discrepancy beetween lower and upper half of sfb
                    var ratio = u_erg_sum_low / u_erg_sum_high;
                    // Rejects candidates whose low and high parts differ in total by more than
                    // half, i.e. ratio outside 0.5–1.5.
                    if (Math.Abs(ratio - 1.0) > 0.5)
                    {
                        continue;
                    }

                    var u_erg_diff = 0.0;
                    var u_erg_sum = 0.0;
                    for (var j = 0; j < omega.Count - 1; j++)
                    {
                        u_erg_diff += Math.Abs(u_erg_low[j] - u_erg_high[j]);
                        u_erg_sum += Math.Max(u_erg_low[j], u_erg_high[j]);
                    }

                    // Close to 0 when the two parts are equal at every point, and close to 1 when
                    // one part dominates at each point.
                    var ratio2 = u_erg_diff / u_erg_sum;
                    // Candidate delay in base-rate samples, compared with 20 samples per
                    // millisecond. For example, 48 + 4·3 = 60 against 3 ms gives (uint)60.00003 =
                    // 60, and since 60 < 60 is false the candidate is over budget.
                    double nrDelaysSfb = (uint)(next_omega_max2 + i * n);

                    //it is important that the solution fulfills the time constraint of the delay
                    if (nrDelaysSfb < (uint)(20.00001 * groupDelayShaping_ms))
                    {
                        // An in-budget candidate with ratio2 at or above the running threshold
                        // becomes the preferred solution and raises the threshold. A tie also
                        // replaces the earlier choice, so later candidates win ties.
                        if ((Math.Abs(ratio - 1.0) <= desired_sfbRatioLowHighPassEnergy_) & ratio2 >= threshold_similarFreqRes)
                        {//use SFB that promises best results for SFB-FB matching at high-freq end
                            Lidx = i + 1;
                            Nidx = k - 1;
                            solution2 = score;
                            threshold_similarFreqRes = ratio2;
                        }
                        else if (ratio2 >= threshold_best_similarFreqRes) //also keep all other solutions
                        {
                            Lidx_bestLowDT = i + 1;
                            Nidx_bestLowDT = k - 1;
                            solution_bestLowDT = score;
                            threshold_best_similarFreqRes = ratio2;
                        }
                    }
                    else
                    {
                        // Over budget, the candidate with the fewest delays wins, provided its
                        // ratio2 is at least the best kept so far.
                        if ((nrDelaysSfb <= nrDelaysSfb_best) & (ratio2 >= ratio_best_similarFreqRes))
                        {
                            nrDelaysSfb_best = nrDelaysSfb;
                            ratio_best_similarFreqRes = ratio2;

                            N2sfb_best = i + 1;
                            L2sfb_best = k - 1;
                            solution_best = score;
                        }
                    }

                    // The row advances only for candidates that reach this point, so rejected
                    // candidates' rows are overwritten by the next one.
                    score++;
                }
            }

            //output
            if ((solution2 == -1) & (solution_bestLowDT == -1) & (solution_best == -1))
            {
                //No sfb applicable
                p_nr_sr_1ug1_ = 0;
                p_nr_L_4ug4_ = 0;
                p_nr_N_2ug2_ = 0;

                for (var i = 0; i < 11; i++)
                {
                    p_nr_g_8b1_[i] = 0.0;
                }
                nrSfbType = 0;
            }
            else if (solution2 >= 0)
            {
                // Priority is the preferred in-budget solution, then the other in-budget one, then
                // the over-budget one. The chosen gains are copied and the rest zeroed.
                p_nr_sr_1ug1_ = 1;

                for (UInt32 i = 0; i < Lidx; i++)
                {
                    p_nr_g_8b1_[i] = batch[solution2][i];
                }
                for (int i = (int)Lidx; i < 11; i++)
                {
                    p_nr_g_8b1_[i] = 0.0;
                }
                p_nr_L_4ug4_ = Lidx;
                p_nr_N_2ug2_ = Nidx;
                nrSfbType = 3; //best solution for fb_sfb matching and delay at high freq
            }
            else if (solution_bestLowDT >= 0)
            {
                p_nr_sr_1ug1_ = 1;

                for (UInt32 i = 0; i < Lidx_bestLowDT; i++)
                {
                    p_nr_g_8b1_[i] = batch[solution_bestLowDT][i];
                }
                for (int i = (int)Lidx_bestLowDT; i < 11; i++)
                {
                    p_nr_g_8b1_[i] = 0.0;
                }
                p_nr_L_4ug4_ = Lidx_bestLowDT;
                p_nr_N_2ug2_ = Nidx_bestLowDT;
                nrSfbType = 2;
            }
            else
            {
                p_nr_sr_1ug1_ = 1;

                for (UInt32 i = 0; i < N2sfb_best; i++)
                {
                    p_nr_g_8b1_[i] = batch[solution_best][i];
                }
                for (int i = (int)N2sfb_best; i < 11; i++)
                {
                    p_nr_g_8b1_[i] = 0.0;
                }
                p_nr_L_4ug4_ = N2sfb_best;
                // As in the other branches, L receives the tap count i + 1 and N receives k − 1.
                p_nr_N_2ug2_ = L2sfb_best;
                nrSfbType = 1;
            }

            return nrSfbType;
        }

        /// <summary>
        /// Accepts a band only if both edges lie within 70–9200 Hz, the width is at least 80 Hz,
        /// and the centre-to-width ratio is between 0.5 and 21.7. For example, 1000–2000 Hz passes,
        /// while 4000–4150 Hz gives 4075/150 = 27.2 and fails.
        /// </summary>
        private static bool CheckFrequencyInput(double fdown, double fup)
        {
            //Check lower frequency response boundary
            if (fdown < 70.0 || fup < 70.0)
            {
                return false;
            }

            //Check upper frequency response boundary
            if (fdown > 9200.0 || fup > 9200.0)
            {
                return false;
            }

            var f0 = (fdown + fup) / 2.0;
            var bw = fup - fdown;
            var relBW = f0 / bw;
            if (bw < 80.0)
            {
                return false;
            }
            if (relBW < 0.5)
            {
                return false;
            }
            if (relBW > 21.7)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a new two-element corner array, either from parameterCache or from a Nelder–Mead
        /// minimization of optimize_FB started at initialPoint. A cache hit skips optimize_FB
        /// entirely, so identical inputs give identical corners.
        /// </summary>
        private static double[] NelderMeadCached(
            SimplexFunction.Point initialPoint,
            double fDown_Hz,
            double fUp_Hz,
            Int32 ds_plus1,
            Int32 n,
            double dBboundary_,
            Int32 sampling_rate_Hz,
            double sideLobes_dB,
            double sl,
            double[] lambda,
            Int32 clen,
            UInt32 ch1)
        {
            var coords = new double[2];

            // The key copies the start point and lambda. Later in-place changes to resbound by the
            // checks therefore do not alter stored keys.
            var cacheEntry = new InputParameters(
                initialPoint.Coords.ToArray(),
                fDown_Hz,
                fUp_Hz,
                ds_plus1,
                n,
                dBboundary_,
                sampling_rate_Hz,
                sideLobes_dB,
                sl,
                lambda,
                clen,
                ch1);
            if (parameterCache.TryGetValue(cacheEntry, out OutputParameters result))
            {
                coords[0] = result.Coords[0];
                coords[1] = result.Coords[1];
            }
            else
            {
                // Only the first two coordinates of the minimum are used, as the corner pair.
                var minimum = SimplexFunction.FindMinimumNelderMead(
                   new SimplexFunction.Function(
                       x => optimize_FB(x, fDown_Hz, fUp_Hz, ds_plus1, n, DBboundary_, sampling_rate_Hz, sideLobes_dB, sl, lambda, clen, ch1)),
                   2,
                   20,
                   initialPoint,
                   0.2,
                   null,
                   20.0
                   );
                coords[0] = minimum.Coords[0];
                coords[1] = minimum.Coords[1];
                // When full, the cache is emptied completely rather than trimmed, and refills from
                // this entry on.
                if (parameterCache.Count >= cacheMaxSize)
                {
                    parameterCache.Clear();
                }
                // OutputParameters copies coords, so callers changing the returned array do not
                // change the cache.
                parameterCache.TryAdd(cacheEntry, new OutputParameters(coords));
            }

            return coords;
        }

        /// <summary>
        /// Computes the Hilbert transform of a kernel as the imaginary part of its analytic signal,
        /// using a fixed 256-point FFT and preallocated buffers. The output's overall scale does
        /// not matter, because determine_BP_filter_coefficients renormalizes ho to its spectral
        /// peak.
        /// </summary>
        private class HilbertTransform
        {
            private readonly UInt32 nfft_;
            private readonly double nfftrezi_;
            private readonly Int32[] hilb_coeff_;

            private readonly Complex[] h_fft_io; //result of ffts
            private readonly Complex[] H_hilb_io;
            private readonly Complex[] zeros;

            internal HilbertTransform(UInt32 nfft)
            {
                // Only zero is replaced by 256.
                nfft_ = (nfft < 1) ? (uint)256 : nfft;

                h_fft_io = new Complex[nfft_];
                H_hilb_io = new Complex[nfft_];
                zeros = new Complex[nfft_];

                // Analytic-signal weights: DC once, positive frequencies doubled, negative
                // frequencies zeroed, and for even sizes the Nyquist bin once.
                hilb_coeff_ = new int[nfft_];
                hilb_coeff_[0] = 1;

                for (var i = 1; i < 0.5 * nfft_; i++)
                {
                    hilb_coeff_[i] = 2;
                }

                for (var i = nfft_ / 2; i < nfft_; i++)
                {
                    hilb_coeff_[i] = 0;
                }

                if (nfft_ % 2 == 0)
                {
                    hilb_coeff_[(Int32)(0.5 * nfft_)] = 1;
                }

                nfftrezi_ = 1.0 / nfft_;
            }

            internal void Transform(double[] ho, double[] h)
            {
                // Clears values left in the reused buffer from the previous kernel before the new
                // one is written in.
                zeros.CopyTo(h_fft_io, 0);

                for (int i = 0; i < h.Length; i++)
                {
                    h_fft_io[i] = new Complex(h[i], 0.0);
                }

                // h must not be longer than the FFT size, or the copy loop above runs past the
                // buffer.
                MathNet.Numerics.IntegralTransforms.Fourier.Forward(h_fft_io, FourierOptions.Matlab);

                for (var i = 0; i < nfft_; i++)
                {
                    H_hilb_io[i] = new Complex(hilb_coeff_[i] * h_fft_io[i].Real, hilb_coeff_[i] * h_fft_io[i].Imaginary);
                }

                MathNet.Numerics.IntegralTransforms.Fourier.Inverse(H_hilb_io, FourierOptions.Matlab);

                for (var i = 0; i < h.Length; i++)
                {
                    // Only as many outputs as h has are written, so ho must be at least that long.
                    ho[i] = H_hilb_io[i].Imaginary * nfftrezi_;
                }
            }
        }

        /// <summary>
        /// Computes zero-padded power spectra of kernels, weighted by the squared decimation
        /// response. From them it finds the peak, passband edges and worst sidelobes. Results
        /// depend on the ds last given to calculation_of_CIC_TF.
        /// </summary>
        private class DetermineSidelobe
        {
            private readonly UInt32 nfft_;
            private readonly double[] HCICsquared_;
            /// <summary>
            /// Starts at -1 so the first calculation_of_CIC_TF call always fills the table.
            /// </summary>
            private Int32 ds_;

            private readonly Complex[] h_fft_io; //result of ffts
            private readonly Complex[] zeros;

            internal DetermineSidelobe(UInt32 nfft)
            {
                nfft_ = nfft;
                HCICsquared_ = new double[nfft];

                // An FFT twice the table length; only the first nfft bins, from 0 to just below π
                // at the kernel rate, are kept.
                var fftSize = 2 * (Int32)nfft;
                h_fft_io = new Complex[fftSize];
                zeros = new Complex[fftSize];

                ds_ = -1;
            }

            /// <summary>
            /// Fills the squared decimation weighting per bin, but only when ds differs from the
            /// last call. Repeated calls for the same factor cost nothing.
            /// </summary>
            internal void calculation_of_CIC_TF(Int32 ds)
            {
                if (ds != ds_)
                {
                    ds_ = ds;
                    if (ds == 1)
                    {
                        for (var i = 0; i < nfft_; i++)
                        {
                            HCICsquared_[i] = 1.0;
                        }
                    }
                    else
                    {
                        // At DC the magnitude ratio is ds, so the weight is
                        // (CIC_FACTOR_[ds−1]·ds³)².
                        HCICsquared_[0] = FilterBankModule.CIC_FACTOR_[ds - 1] * ds * ds * ds;
                        HCICsquared_[0] *= HCICsquared_[0];

                        // beta·ds·i is bin i's frequency at the kernel rate and beta·i the same
                        // frequency at the base rate, matching the arguments used in calc_H_FB.
                        var beta = Math.PI / (nfft_ * ds);
                        for (var i = 1; i < nfft_; i++)
                        {
                            // The 1.0E-15 keeps the denominator from being zero.
                            HCICsquared_[i] = Math.Sqrt(((1.0 - Math.Cos(beta * ds * i)) * (1.0 - Math.Cos(beta * ds * i)) + Math.Sin(beta * ds * i) * Math.Sin(beta * ds * i))
                                    / ((1.0 - Math.Cos(beta * i)) * (1.0 - Math.Cos(beta * i)) + Math.Sin(beta * i) * Math.Sin(beta * i) + 1.0E-15));
                            HCICsquared_[i] = FilterBankModule.CIC_FACTOR_[ds - 1] * HCICsquared_[i] * HCICsquared_[i] * HCICsquared_[i];
                            HCICsquared_[i] *= HCICsquared_[i];
                        }
                    }
                }
            }

            /// <summary>
            /// Returns the weighted power spectrum of h over the first nfft bins. h must fit in the
            /// 2·nfft buffer.
            /// </summary>
            private double[] executeFFTAndSquareMagnitudes(double[] h)
            {
                var tmp = new double[nfft_];

                zeros.CopyTo(h_fft_io, 0);

                for (int i = 0; i < h.Length; i++)
                {
                    h_fft_io[i] = new Complex(h[i], 0.0);
                }

                MathNet.Numerics.IntegralTransforms.Fourier.Forward(h_fft_io, FourierOptions.Matlab);

                for (var i = 0; i < nfft_; i++)
                {
                    tmp[i] = HCICsquared_[i] * (h_fft_io[i].Real * h_fft_io[i].Real + h_fft_io[i].Imaginary * h_fft_io[i].Imaginary);
                }

                return tmp;
            }

            /// <summary>
            /// Returns the peak weighted magnitude, the square root of the largest power.
            /// </summary>
            internal void calculation_of_maximum_of_TF(double[] h, out double Hmax)
            {
                var tmp = executeFFTAndSquareMagnitudes(h);

                var max = tmp.Max();
                Hmax = Math.Sqrt(max);
            }

            /// <summary>
            /// Fills f_lb and f_ub in Hz, using 10000·bin/(nfft·ds). For example, bin 205 with nfft
            /// 2048 and ds 1 gives 1000.98 Hz. Index 0 of each holds the passband edge and index 1
            /// the stopband edge. sl1 and sl2 receive the largest normalized powers below and above
            /// the stopband edges.
            /// </summary>
            internal void calculation_by_FFT(double[] h, double Sl, double TF_condition, double[] f_lb, double[] f_ub, ref double sl1, ref double sl2)
            {
                var tmp = executeFFTAndSquareMagnitudes(h);

                Int32 num_max = 0;
                var max = tmp[0];
                for (var i = 1; i < tmp.Length; i++)
                {
                    if (tmp[i] > max)
                    {
                        num_max = i;
                        max = tmp[i];
                    }
                }
                // The peak bin is held at 1 or above so the search below has a lower side. The
                // tiny floor on den avoids dividing by zero for an all-zero kernel.
                num_max = Math.Max(num_max, 1);
                var den = Math.Max(2.2204E-16, tmp[num_max]);
                for (var i = 0; i < nfft_; i++)
                {
                    tmp[i] /= den;
                }

                Int32 num_lb1;
                Int32 num_lb2 = 0;

                num_lb1 = 0;
                // First bin from DC that exceeds TF_condition. If none does before the peak, the
                // edge is the peak bin.
                for (; num_lb1 < num_max; ++num_lb1)
                {
                    if (tmp[num_lb1] > TF_condition)
                    {
                        break;
                    }
                }
                f_lb[0] = 10000.0 * num_lb1 / (nfft_ * ds_);
                // With the values passed in this class (0.708 and 0.001) this branch runs: it
                // walks down from the passband edge to the first bin below Sl, stopping at bin 1.
                if (TF_condition > Sl)
                {
                    num_lb2 = num_lb1;
                    for (; num_lb2 > 1; --num_lb2)
                    {
                        if (tmp[num_lb2] < Sl)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    num_lb2 = num_lb1;
                }
                f_lb[1] = 10000.0 * num_lb2 / (nfft_ * ds_);
                max = 0.0;
                Int32 numSl1 = 0;
                // Worst sidelobe below the lower stopband edge. If that edge is bin 0, sl1 falls
                // back to bin 0.
                for (var i = 0; i < num_lb2; i++)
                {
                    if (tmp[i] > max)
                    {
                        max = tmp[i];
                        numSl1 = i;
                    }
                }
                sl1 = tmp[numSl1];

                Int32 num_ub1;
                Int32 num_ub2 = 0;
                // Upper edge: first bin after the peak that drops below TF_condition, searched no
                // further than the last bin.
                num_ub1 = num_max + 1;
                for (; num_ub1 < nfft_ - 1; ++num_ub1)
                {
                    if (tmp[num_ub1] < TF_condition)
                    {
                        break;
                    }
                }
                f_ub[0] = 10000.0 * num_ub1 / (nfft_ * ds_);
                if (TF_condition > Sl)
                {
                    num_ub2 = num_ub1;
                    for (; num_ub2 < nfft_ - 1; ++num_ub2)
                    {
                        if (tmp[num_ub2] < Sl)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    num_ub2 = num_ub1;
                }

                f_ub[1] = 10000.0 * num_ub2 / (nfft_ * ds_);
                Int32 numSl2 = 0;
                max = 0.0;
                // The search starts at the upper stopband edge itself and runs to the end of the
                // table.
                for (var i = num_ub2; i < tmp.Length; i++)
                {
                    if (tmp[i] > max)
                    {
                        numSl2 = i;
                        max = tmp[i];
                    }
                }
                sl2 = tmp[numSl2];
            }
        }

        /// <summary>
        /// Cache key for NelderMeadCached holding every optimizer input, with both arrays copied at
        /// construction.
        /// </summary>
        private class InputParameters
        {
            private readonly double[] initCoords;
            private readonly double fDown_Hz;
            private readonly double fUp_Hz;
            private readonly Int32 ds_plus1;
            private readonly Int32 n;
            private readonly double dBboundary_;
            private readonly Int32 sampling_rate_Hz;
            private readonly double sideLobes_dB;
            private readonly double sl;
            private readonly double[] lambda;
            private readonly Int32 clen;
            private readonly UInt32 ch1;

            public InputParameters(
                double[] initCoords,
                double fDown_Hz,
                double fUp_Hz,
                Int32 ds_plus1,
                Int32 n,
                double dBboundary_,
                Int32 sampling_rate_Hz,
                double sideLobes_dB,
                double sl,
                double[] lambda,
                Int32 clen,
                UInt32 ch1)
            {
                // Cloning keeps later changes to the caller's arrays out of the key.
                this.initCoords = (Double[])initCoords.Clone();

                this.fDown_Hz = fDown_Hz;
                this.fUp_Hz = fUp_Hz;
                this.ds_plus1 = ds_plus1;
                this.n = n;
                this.dBboundary_ = dBboundary_;
                this.sampling_rate_Hz = sampling_rate_Hz;
                this.sideLobes_dB = sideLobes_dB;
                this.sl = sl;
                this.lambda = (Double[])lambda.Clone();
                this.clen = clen;
                this.ch1 = ch1;
            }

            /// <summary>
            /// Scalar doubles are compared through FloatComparer with the given relative precision.
            /// Integers and both arrays must match exactly, the arrays element by element.
            /// </summary>
            public override bool Equals(object obj)
            {
                var comparer = new FloatComparer(
                    precision: 2.220446049250313E-16,
                    method: FloatComparer.ComparisonMethod.Relative,
                    zeroCutOff: Double.Epsilon);

                return obj is InputParameters parameters &&
                       AreEqual(initCoords, parameters.initCoords) &&
                       comparer.Equal(fDown_Hz, parameters.fDown_Hz) &&
                       comparer.Equal(fUp_Hz, parameters.fUp_Hz) &&
                       ds_plus1 == parameters.ds_plus1 &&
                       n == parameters.n &&
                       comparer.Equal(dBboundary_, parameters.dBboundary_) &&
                       sampling_rate_Hz == parameters.sampling_rate_Hz &&
                       comparer.Equal(sideLobes_dB, parameters.sideLobes_dB) &&
                       comparer.Equal(sl, parameters.sl) &&
                       AreEqual(lambda, parameters.lambda) &&
                       clen == parameters.clen &&
                       ch1 == parameters.ch1;
            }

            /// <summary>
            /// Combines every field's hash with a multiply-and-add step; the arrays are hashed per
            /// element by the helper below.
            /// </summary>
            public override int GetHashCode()
            {
                var hashCode = -1354006784;
                hashCode = hashCode * -1521134295 + GetHashCode(initCoords);
                hashCode = hashCode * -1521134295 + fDown_Hz.GetHashCode();
                hashCode = hashCode * -1521134295 + fUp_Hz.GetHashCode();
                hashCode = hashCode * -1521134295 + ds_plus1.GetHashCode();
                hashCode = hashCode * -1521134295 + n.GetHashCode();
                hashCode = hashCode * -1521134295 + dBboundary_.GetHashCode();
                hashCode = hashCode * -1521134295 + sampling_rate_Hz.GetHashCode();
                hashCode = hashCode * -1521134295 + sideLobes_dB.GetHashCode();
                hashCode = hashCode * -1521134295 + sl.GetHashCode();
                hashCode = hashCode * -1521134295 + GetHashCode(lambda);
                hashCode = hashCode * -1521134295 + clen.GetHashCode();
                hashCode = hashCode * -1521134295 + ch1.GetHashCode();
                return hashCode;
            }

            /// <summary>
            /// The same array instance, or two nulls, counts as equal; otherwise a null against an
            /// array is not equal, and arrays are compared element by element.
            /// </summary>
            private static bool AreEqual(
                double[] x,
                double[] y)
            {
                if (x == y)
                {
                    return true;
                }

                if (x == null || y == null)
                {
                    return false;
                }

                return x.SequenceEqual(y);
            }

            /// <summary>
            /// Folds element hashes with 23 as seed and 31 as multiplier, so order matters: {1, 2}
            /// and {2, 1} hash differently.
            /// </summary>
            private static int GetHashCode(
                double[] array)
            {
                return array.Aggregate(
                    seed: 23,
                    func: (current, item) => (current * 31) + (item.GetHashCode()));
            }
        }

        /// <summary>
        /// Cache value holding one optimized corner pair.
        /// </summary>
        private class OutputParameters
        {
            public readonly double[] Coords;

            public OutputParameters(double[] point)
            {
                // Copies the array so the cached corners cannot be changed through the caller's
                // array.
                Coords = (double[])point.Clone();
            }
        }
    }
}
