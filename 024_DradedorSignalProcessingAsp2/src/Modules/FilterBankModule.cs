using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using MathNet.Numerics;
using MathNet.Numerics.IntegralTransforms;
using Dradedor.SignalProcessing.Asp2.ParameterSets;
using Dradedor.Core.Utility.Common;
using Point = Dradedor.Core.Utility.Common.SimplexFunction.Point;

namespace Dradedor.SignalProcessing.Asp2.Modules
{
    /** @class FilterBankModule
     *  @brief C# implementation of the matlab file called 'MDB3_baseline_2_094.m'. The class contains a static Assemble() function that computes
     *  all the parameters for the band pass filters and the split filter bank parameters of the noise reduction.
     */
    internal class FilterBankModule
    {
        /// <summary>
        /// Assemble walks channel indices 0 to 11 and reads the enable flag, shaping delay and edge
        /// frequencies of each of them.
        /// </summary>
        private const uint MAX_FILTERS_ = 12u; /*!< Maximum number of filters.*/
        /// <summary>
        /// Indexed by decimation factor minus one; each entry times ds cubed is the CIC gain at DC:
        /// ds=2 gives 0.125·8 = 1, ds=4 gives 0.015625·64 = 1, ds=8 gives 0.001953125·512 = 1,
        /// while ds=3 gives 0.03125·27 = 0.84375.
        /// </summary>
        private static readonly double[] CIC_FACTOR_ = new[] { 1.0, 0.125, 0.03125, 0.015625, 0.0078125, 0.00390625, 0.001953125, 0.001953125 }; /*!< Cascaded integral comb filter factors.*/
        private const uint SFB_CHNS_ = 6u; /*!< Maximum number of split filter bank (SFB) channels.*/
        /// <summary>
        /// Written by set_SFB and zeroed by Assemble; the first L entries hold split gains and the
        /// rest are zero. Being static, its contents belong to whichever channel last ran set_SFB.
        /// </summary>
        private static double[] p_nr_g_8b1_ = new double[11];/*!< Gain for split filter bank (SFB).*/
        /// <summary>
        /// Maps ds−1 (0..7) to the mode written to QuantMode; ds 1 and 2 both give 0, ds 7 and 8
        /// both give 5.
        /// </summary>
        private static readonly int[] ds2quant_ = new[] { 0, 0, 1, 2, 3, 4, 5, 5 }; /*!< Downsampling.*/
        /// <summary>
        /// Count of coefficients written per channel and the lower bound for the kernel length N.
        /// Since N never exceeds 57, clen = (N+1)/2 is at most 29, so these 29 entries hold the
        /// half kernel through its center.
        /// </summary>
        private const uint FB_COEFFS_ = 29u; /*!< Number of coefficients of a filter bank.*/
        /// <summary>
        /// Target level, in dB relative to the passband peak, of the response at both requested
        /// edges; cost terms and acceptance tests measure edge gains as their distance from this
        /// value.
        /// </summary>
        private const double DBboundary_ = -3.0; /*!< Desired relative upper bound of band pass filters.*/
        /// <summary>
        /// Three side-lobe tiers in dB used by checkAndOptimizePropertiesOfBPparametrisation: below
        /// −27 counts toward grade 2, below −20 toward grade 1, and above −15 starts the extra
        /// obligate loop for bands whose center-to-width ratio exceeds 1.03.
        /// </summary>
        private const double desiredSidelobeError = -27; /*!< Pre-defined desired side lobe.*/
        private const double maximumSidelobeError = -20; /*!< Pre-defined maximum side lobe.*/
        private const double obligateSidelobeError = -15; /*!< Pre-defined obligate side lobe.*/
        /// <summary>
        /// Allowed deviation in dB of each edge gain from −3 dB: 0.5 for grade 2 and 0.8 for grade
        /// 1. An edge at −3.6 dB is off by 0.6, failing the first but passing the second.
        /// </summary>
        private const double desiredTFerror_dB = 0.5; /*!< Pre-defined desire transfer function (TF) error.*/
        private const double maximumTFerror_dB = 0.8; /*!< Pre-defined maximum transfer function (TF) error.*/
        /// <summary>
        /// Relative edge-frequency error limits, 5% for grade 2 and 9% for grade 1. optimize_FB
        /// also adds a squared penalty once an achieved edge leaves the 5% band, e.g. more than 25
        /// Hz away from a 500 Hz lower edge.
        /// </summary>
        private const double desiredRelativeBoundaryError = 0.05; /*!< Pre-defined desired relative error.*/
        private const double maximumRelativeBoundaryError = 0.09; /*!< Pre-defined maximum relative error.*/
        /// <summary>
        /// Starting score thresholds in set_SFB's candidate search come from these values; each
        /// accepted candidate raises its tier's threshold to its own score, so later ones must
        /// separate at least as well.
        /// </summary>
        private const double minimum_sfbOverlappingTHR_ = 0.5; /*!< Pre-defined minimum threshold for SFB.*/
        private const double minimum_sfbRatioLowHighPassEnergy_ = 0.5; /*!< Pre-defined minimum energy threshold for low high pass SFB.*/
        private const double desired_sfbOverlappingTHR_ = 0.55; /*!< Pre-defined desired threshold for SFB.*/
        private const double desired_sfbRatioLowHighPassEnergy_ = 0.55; /*!< Pre-defined desired energy threshold for SFB.*/
        /// <summary>
        /// Used as the Gaussian window width of the split gain kernel, as a latency term in L_DC,
        /// and as the growth factor of side-lobe weights in the obligate refinement loop.
        /// </summary>
        private const double alpha = 1.5; /*!< Constant alpha.*/
        private const double thr4sideLobes = -18; /*!< Constant threshold for side lobes.*/
        /// <summary>
        /// Equals 10^(−0.3); the FFT analysis compares it with power values normalized to the peak,
        /// so it marks the −3 dB power points.
        /// </summary>
        private const double SoftTF_rel_ = 0.501187233627272; /*!< Linear value of -3 dB used as transfer function condition.*/
        /// <summary>
        /// Outputs of set_SFB read by Assemble for channels 0..5: the segment index, the gain
        /// kernel length and the split flag. Assemble copies them into nrParameters before the next
        /// channel overwrites them.
        /// </summary>
        private static uint p_nr_N_2ug2_; /*!< Pre-calculated member variable.*/
        private static uint p_nr_L_4ug4_; /*!< Pre-calculated member variable.*/
        private static uint p_nr_sr_1ug1_; /*!< Pre-calculated member variable.*/
        /// <summary>
        /// Shared 256-point transform that turns a symmetric in-phase kernel into its quadrature
        /// partner; kernels have at most 57 taps, well inside the FFT length.
        /// </summary>
        private static HilbertTransform hilbert_ = new HilbertTransform(256); /*!< Hilbert transform.*/
        /// <summary>
        /// Shared analyser whose squared CIC table belongs to the last ds passed to
        /// calculation_of_CIC_TF.
        /// </summary>
        private static DetermineSidelobe sidelobeSuppression_ = new DetermineSidelobe(2048); /*!< Side lobe suppression.*/
        /// <summary>
        /// Memo of Nelder-Mead results keyed on every optimizer input; at 600 entries
        /// NelderMeadCached empties it completely instead of evicting single entries.
        /// </summary>
        private const int cacheMaxSize = 600;
        private static readonly ConcurrentDictionary<InputParameters, OutputParameters> parameterCache = new ConcurrentDictionary<InputParameters, OutputParameters>();

        /** @brief Calculates the band pass filter parameters of all channels and the split filter bank parameters
         * of the noise reduction and writes them to the parameter sets.
         * @param internals Internal program bank values; receives the achieved frequencies, transfer function values and side lobes.
         * @param fbParameters Filter bank parameter set.
         * @param nrParameters Noise reduction parameter set.
        */
        internal static void Assemble(ProgramBankInternals internals, FilterBankParameterSet fbParameters, NoiseReductionParameterSet nrParameters)
        {
            // Local copies of the per-channel inputs so the design loop reads arrays of fixed size
            // MAX_FILTERS_.
            var FUp_Hz = new double[MAX_FILTERS_];
            var FDown_Hz = new double[MAX_FILTERS_];
            // Stop-band level in dB for every channel; it becomes Sl_dB in the analysis and, as
            // 10^(dB/10), the power threshold Sl = 0.001 that marks where a transition band ends.
            double[] TF_condition = new double[(int)MAX_FILTERS_] { -30, -30, -30, -30, -30, -30, -30, -30, -30, -30, -30, -30 };
            uint[] n_enabledChannels_1us1 = new uint[12];
            double[] shapingDelay_ms_64ug64 = new double[12];
            uint[] n_nrSfbEnabled = new uint[6];
            // Scale on the shaping delay when a channel has its split enabled, shortening the
            // kernel: for 1 ms and ds = 1, N becomes 31 instead of 41.
            var groupDelay = new double[6] { 0.75, 0.75, 0.75, 0.75, 0.75, 0.75 };

            for (var ch = 0; ch < MAX_FILTERS_; ch++)
            {
                n_enabledChannels_1us1[ch] = (uint)(fbParameters.EnableChannels[ch].Get() ? 1 : 0);
                shapingDelay_ms_64ug64[ch] = internals.GroupShapingDelay_ms[ch];
                FUp_Hz[ch] = internals.FUp_Hz[ch];
                FDown_Hz[ch] = internals.FDown_Hz[ch];
            }
            // Split settings exist only for channels 0..5.
            for (var sfb = 0; sfb < SFB_CHNS_; sfb++)
            {
                n_nrSfbEnabled[sfb] = internals.NrSfbEnabled[sfb];
            }

            // Number of enabled channels. The weight choices, the forced downsampling and the
            // quality grading treat channel index count−1 as the top band, so with eight enabled
            // channels index 7 gets the top-channel handling.
            var p_nr_not8_2ug2 = (uint)Array.FindAll(n_enabledChannels_1us1, (el => el == 1)).Length;

            for (var ch = 0; ch < MAX_FILTERS_; ch++)
            {
                // Check number of filters and frequencies and calculate parameters
                if (n_enabledChannels_1us1[ch] == 1)
                {
                    // Validation happens inside the loop, so an invalid band throws after lower
                    // channels have already been written to the parameter sets.
                    if (!CheckFrequencyInput(FDown_Hz[ch], FUp_Hz[ch]))
                    {
                        throw new ArgumentException(String.Format("Frequency band {0} does not fulfill validation criteria.", ch));
                    }

                    // Calculate downsampling.
                    int ds = (int)Math.Min(8, Math.Max(1, Math.Round(20000 / (6 * FUp_Hz[ch]))));
                    // The decimation factor above is 20000/(6·fUp) rounded and clamped to 1..8:
                    // fUp = 1000 Hz gives 3.33 → 3, fUp = 400 Hz gives 8.33 → 8. The branches
                    // below force ds = 1 on upper channels when many are enabled: with 12 enabled,
                    // channels 6..11; with 10, channels 5..9; with 8 or 9, the top four.
                    int properDownsampling = -1;
                    if (p_nr_not8_2ug2 > 10)
                    {
                        if (ch >= p_nr_not8_2ug2 - 6)
                            properDownsampling = 1;
                    }
                    else if (p_nr_not8_2ug2 == 10)
                    {
                        if (ch >= p_nr_not8_2ug2 - 5)
                            properDownsampling = 1;
                    }
                    else if (p_nr_not8_2ug2 > 7)
                    {
                        if (ch >= p_nr_not8_2ug2 - 4)
                            properDownsampling = 1;
                    }

                    if (properDownsampling > 0)
                    {
                        ds = 1;
                    }

                    // Decimated sample rate in Hz used as the Kaiser design rate; integer division
                    // truncates, e.g. 6666 for ds = 3.
                    int dsp1 = (int)(20000 / ds);
                    // ds − 1 in 0..7, the table index for ds2quant_ and the value written to
                    // DSFactor.
                    int ds_plus1 = ds - 1;
                    int quant = ds2quant_[ds_plus1];

                    // Has to run before any analysis of this channel's kernels, since
                    // DetermineSidelobe keeps ds and its squared CIC table from the last call and
                    // rebuilds them only when ds changes.
                    sidelobeSuppression_.calculation_of_CIC_TF(ds);
                    // Weights of the six cost terms in optimize_FB: [0] and [1] the two side-lobe
                    // levels, [2] the transition ratio above 4, [3] and [4] edge gains and
                    // edge-frequency errors, [5] the asymmetry of the two edge errors. Later
                    // refinement steps scale this array in place, so changes carry into every
                    // following step of the channel.
                    double[] lambda = new double[6] { 1.75E-3, 1.75E-3, 0.1, 1, 1, 2.5E-2 };
                    // Center over bandwidth: 500–1000 Hz gives 750/500 = 1.5, while 1000–1100 Hz
                    // gives 10.5. The branches below choose weights from this value, with separate
                    // settings for a single enabled channel, channel 0 and the channel at index
                    // count−1.
                    double octave = (FUp_Hz[ch] + FDown_Hz[ch]) / 2 / (FUp_Hz[ch] - FDown_Hz[ch]);

                    // Adjust parameters.
                    if (p_nr_not8_2ug2 == 1)
                    {
                        // A single enabled channel uses fixed weights that stress side lobes and
                        // transition ratio far above edge placement.
                        lambda[0] = 1.0;
                        lambda[2] = 1.0;
                        lambda[4] = 1.0E-4;
                        lambda[5] = 1.0E-8;
                    }
                    else if (octave < 1.03)
                    {
                        // Wide bands, ratio below 1.03, drop both side-lobe weights to 1E-5.
                        lambda[0] = 1.0E-5;
                        lambda[1] = 1.0E-5;
                        if (ch == p_nr_not8_2ug2 - 1)
                        {
                            lambda[4] = 1.0E-3;
                            lambda[5] = 1.0E-5;
                        }
                        if (ch == 0 && FDown_Hz[ch] < 200)
                        {
                            lambda[3] = 1.0E-3;
                            lambda[5] = 1.0E-5;
                        }
                    }
                    else if (octave > 7.9)
                    {
                        // Narrow bands, ratio above 7.9, use moderate side-lobe and edge weights;
                        // the lowest and top channels override them depending on whether the band
                        // starts above 200 Hz.
                        lambda[0] = 0.01;
                        lambda[1] = 0.01;
                        lambda[3] = 0.25;
                        lambda[4] = 0.25;
                        lambda[5] = 1.0E-6;
                        if (ch == 0)
                        {
                            if (FDown_Hz[ch] > 200)
                            {
                                lambda[3] = 0.75;
                                lambda[4] = 0.75;
                                lambda[5] = 1.0E-3;
                            }
                            else
                            {
                                lambda[3] = 1.0E-4;
                                lambda[5] = 1.0E-4;
                            }
                        }
                        else if (ch == p_nr_not8_2ug2 - 1)
                        {
                            lambda[4] = 0.01;
                            lambda[5] = 1.0E-3;
                        }
                    }
                    else if (octave > 5.6)
                    {
                        // Ratios between 5.6 and 7.9 get the same side-lobe weights with a smaller
                        // asymmetry weight, and the same edge-channel overrides.
                        lambda[0] = 0.01;
                        lambda[1] = 0.01;
                        lambda[5] = 4.0E-5;
                        if (ch == 0)
                        {
                            if (FDown_Hz[ch] > 200)
                            {
                                lambda[3] = 0.75;
                                lambda[4] = 0.75;
                                lambda[5] = 1.0E-3;
                            }
                            else
                            {
                                lambda[3] = 1.0E-4;
                                lambda[5] = 1.0E-4;
                            }
                        }
                        else if (ch == p_nr_not8_2ug2 - 1)
                        {
                            lambda[4] = 0.01;
                            lambda[5] = 1.0E-3;
                        }
                    }
                    else if (octave > 4.45)
                    {
                        // Ratios between 4.45 and 5.6 use slightly larger side-lobe weights than
                        // the narrower bands.
                        lambda[0] = 0.0175;
                        lambda[1] = 0.0175;
                        lambda[5] = 1.0E-5;
                        if (ch == 0 && FDown_Hz[ch] < 200)
                        {
                            lambda[3] = 1.0E-3;
                            lambda[5] = 5.0E-4;
                        }
                        else if (ch == p_nr_not8_2ug2 - 1)
                        {
                            lambda[4] = 0.01;
                            lambda[5] = 1.0E-3;
                        }
                    }
                    else
                    {
                        // Remaining ratios, 1.03 to 4.45, keep the default weights except at the
                        // bottom and top channels.
                        if (ch == 0 && FDown_Hz[ch] < 200)
                        {
                            lambda[3] = 0.1;
                            lambda[5] = 5.0E-4;
                        }
                        if (ch == p_nr_not8_2ug2 - 1)
                        {
                            lambda[4] = 0.1;
                            lambda[5] = 5.0E-4;
                        }
                    }

                    // Special case for lowest SFB
                    if (ch == 0 && n_nrSfbEnabled[ch] > 0)
                    {
                        // With a split on channel 0, the edge weight lambda[3] drops to a fifth
                        // and the asymmetry weight to a fortieth of what the band type chose.
                        lambda[3] *= 2.0E-1;
                        lambda[5] *= 2.5E-2;
                    }

                    // Undecimated bands near 321 Hz wide at ratio 3.4, or 221 Hz wide at ratio
                    // 4.3, each within 50 Hz and 0.5, get fixed weights; 1000–1321 Hz has width
                    // 321 and ratio 3.6 and qualifies.
                    double width = FUp_Hz[ch] - FDown_Hz[ch];
                    if (ds == 1)
                    {
                        if ((Math.Abs(width - 321) < 50 && Math.Abs(octave - 3.4) < 0.5) || (Math.Abs(width - 221) < 50 && Math.Abs(octave - 4.3) < 0.5))
                        {
                            lambda[0] = 7E-3;
                            lambda[1] = 7E-3;
                            lambda[3] = 6.25E-4;
                            lambda[4] = 5.0E-4;
                        }
                    }

                    // Calculate number of coefficients; must be odd, minimum 29, maximum 57.
                    int N = 57;
                    // Kernel length follows the shaping delay at 40 samples per ms: for ds = 1,
                    // 0.7 ms gives 28 + 1 = 29; for ds = 2 and 2 ms, (80 − 3)/2 − 2 = 36.5,
                    // truncated to 36. Split-enabled channels among the first six scale the delay
                    // by groupDelay first.
                    if (ch < 6 && n_nrSfbEnabled[ch] > 0)
                    {
                        if (ds == 1)
                        {
                            N = (int)((40000 * groupDelay[ch] * shapingDelay_ms_64ug64[ch] / 1000) + 1.0);
                        }
                        else
                        {
                            N = (int)((((40000 * groupDelay[ch] * shapingDelay_ms_64ug64[ch] / 1000) - 3) / ds) - 2);
                        }
                    }
                    else
                    {
                        if (ds == 1)
                        {
                            N = (int)((40000 * shapingDelay_ms_64ug64[ch] / 1000) + 1.0);
                        }
                        else
                        {
                            N = (int)((((40000 * shapingDelay_ms_64ug64[ch] / 1000) - 3) / ds) - 2);
                        }
                    }

                    // Setting the low bit makes N odd (36 → 37) before clamping to 29..57; odd
                    // lengths give the center tap that kaiserDesign and calc_H_FB work around.
                    N = NumericalUtility.Constrain((N | 1), (int)FB_COEFFS_, 57);

                    if (ds == 1)
                    {
                        // Undecimated channels are capped at 55 taps.
                        N = Math.Min(55, N);
                    }

                    // Half-kernel length including the center, e.g. N = 37 gives 19; h and ho hold
                    // all N taps, while calc_H_FB reads only the first clen.
                    int clen = (N + 1) / 2;
                    var h = new double[N];
                    var ho = new double[N];

                    // −30 dB becomes 10^(−3) = 0.001 in power terms.
                    double TF_linear = Math.Pow(10, (TF_condition[ch] / 10));

                    // Prepare input parameters and return values for optimizer function.
                    double[] input_corner_frequency = new double[2] { FDown_Hz[ch], FUp_Hz[ch] };
                    // The requested edges seed the corner search; the optimizer moves the Kaiser
                    // design corners while the target edges in the cost stay fixed.
                    Point point = new Point();
                    point.Coords = new List<double> { input_corner_frequency[0], input_corner_frequency[1] };

                    int currentChannel = ch;
                    int clenAbs = clen; // absolute clen

                    // findMinSimplex
                    try
                    {
                        // Returns tuned corner frequencies; a repeat call with identical inputs,
                        // including the current lambda values, is answered from parameterCache.
                        double[] minimizerX = NelderMeadCached(point, FDown_Hz[currentChannel], FUp_Hz[currentChannel], ds, N, DBboundary_, dsp1, TF_condition[currentChannel], TF_linear, lambda, clenAbs, (uint)currentChannel);
                        input_corner_frequency[0] = minimizerX[0];
                        input_corner_frequency[1] = minimizerX[1];
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                    // Builds the kernels from the tuned corners; the call orders and clamps the
                    // corner values in place.
                    determine_BP_filter_coefficients(input_corner_frequency, clen, N, dsp1, h, ho);

                    // checkAndOptimizePropertiesOfBPparametrisation
                    uint bpQuality;
                    try
                    {
                        // Grades the kernels 0, 1 or 2, and on the way may replace h and ho, move
                        // the corners and rescale lambda.
                        bpQuality = checkAndOptimizePropertiesOfBPparametrisation(input_corner_frequency, h, ho, N, clen, ds, dsp1, FDown_Hz[ch], FUp_Hz[ch], TF_condition[ch], TF_linear, (uint)ch, p_nr_not8_2ug2, lambda);
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                    if (ch < 6)
                    {
                        // Cleared for each of the first six channels so a value left by the
                        // previous channel's set_SFB does not carry over.
                        p_nr_sr_1ug1_ = 0; // Initialize member variable before decision of Split FB is made.
                        if (n_nrSfbEnabled[ch] > 0)
                        {
                            // set_SFB returns 0 to 3 and fills the static split state; a result
                            // below 2 with a usable band-pass starts the search for a shorter
                            // kernel, which can change h, ho and clen.
                            uint nr_setSfb = set_SFB(FUp_Hz[ch], FDown_Hz[ch], (uint)ds, (uint)clen, h, shapingDelay_ms_64ug64[ch]);
                            if (bpQuality > 0 && nr_setSfb < 2)
                            {
                                // checkAndOptimizePropertiesOfSFBparametrisation
                                checkAndOptimizePropertiesOfSFBparametrisation(input_corner_frequency, h, ho, N, ref clen, ds, dsp1, FDown_Hz[ch], FUp_Hz[ch], TF_condition[ch], TF_linear, (uint)ch, p_nr_not8_2ug2, lambda, shapingDelay_ms_64ug64[ch], n_nrSfbEnabled[ch]);
                                // Repeated because clen and h may have changed; this call decides
                                // the static state written out below.
                                nr_setSfb = set_SFB(FUp_Hz[ch], FDown_Hz[ch], (uint)ds, (uint)clen, h, shapingDelay_ms_64ug64[ch]);
                                // A weakest-tier result keeps the gains, L and N from set_SFB but
                                // switches the split off when the channel's split setting is 1.
                                if (nr_setSfb == 1 && n_nrSfbEnabled[ch] == 1)
                                {
                                    p_nr_sr_1ug1_ = 0;
                                }
                            }
                        }
                        else
                        {
                            // With the split disabled, the shared split state is zeroed so nothing
                            // from an earlier channel reaches nrParameters.
                            p_nr_N_2ug2_ = 0;
                            p_nr_L_4ug4_ = 0;
                            for (uint u = 0; u < 11; u++)
                            {
                                p_nr_g_8b1_[u] = 0;
                            }
                        }
                    }

                    double sl1 = 0;
                    double sl2 = 0;
                    double roundedSidelobe1_dB = 0, roundedSidelobe2_dB = 0;
                    double ratio = 0;

                    uint fDown_achieved_Hz = 0;
                    uint fUp_achieved_Hz = 0;
                    var H_Down = 0.0;
                    var Ho_Down = 0.0;
                    var H_Up = 0.0;
                    var Ho_Up = 0.0;

                    try
                    {
                        // Measures the final kernels for reporting, with Sl_dB = −30, Sl = 0.001
                        // and the −3 dB power threshold SoftTF_rel_.
                        determine_properties_of_FB(h, ho, clen, ds, FDown_Hz[ch], FUp_Hz[ch], TF_condition[ch], TF_linear, SoftTF_rel_, ref H_Down,
                            ref Ho_Down, ref H_Up, ref Ho_Up, ref ratio, ref fDown_achieved_Hz, ref fUp_achieved_Hz, ref sl1, ref sl2);
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                    // Side lobes are rounded to 0.01 dB: −27.456 becomes −27.46.
                    roundedSidelobe1_dB = 0.01 * Math.Round(100 * sl1);
                    roundedSidelobe2_dB = 0.01 * Math.Round(100 * sl2);
                    // The stored center tap is halved, matching calc_H_FB, which weights h[clen−1]
                    // by one half before doubling the sum; this runs after the analysis so the
                    // measurements used the full value.
                    h[clen - 1] = 0.5 * h[clen - 1];

                    internals.FUpAchieved_Hz[ch] = fUp_achieved_Hz;
                    internals.FDownAchieved_Hz[ch] = fDown_achieved_Hz;
                    // Edge gains are reported as the mean of in-phase and quadrature values in dB,
                    // e.g. −3.2 and −2.8 give −3.0.
                    internals.TfFUpAchieved_dB[ch] = 0.5 * (H_Up + Ho_Up);
                    internals.TfFDownAchieved_dB[ch] = 0.5 * (H_Down + Ho_Down);
                    internals.Sidelobe1_dB[ch] = roundedSidelobe1_dB;
                    internals.Sidelobe2_dB[ch] = roundedSidelobe2_dB;

                    // Only the first 29 taps are written; since clen ≤ 29 they cover the half
                    // kernel through the center, and the remaining taps mirror them (negated for
                    // ho).
                    for (int k = 0; k < FB_COEFFS_; k++)
                    {
                        fbParameters.Coeffi[ch][k].Set(h[k]);
                        fbParameters.Coeffq[ch][k].Set(ho[k]);
                    }

                    // KernelLength reflects any shortening made for the split.
                    fbParameters.KernelLength[ch].Set(clen);
                    fbParameters.QuantMode[ch].Set(quant);
                    fbParameters.DSFactor[ch].Set(ds_plus1);

                    if (ch < 6)
                    {
                        for (uint k = 0; k < 11; k++)
                        {
                            nrParameters.Gain[ch][(int)k].Set(p_nr_g_8b1_[k]);
                        }
                        nrParameters.SrSplitEnabled[ch].Set(p_nr_sr_1ug1_ != 0);
                        nrParameters.L[ch] = (int)p_nr_L_4ug4_;
                        nrParameters.N[ch].Set((int)p_nr_N_2ug2_);
                    }
                }
                else
                {
                    // Disabled channels get zeroed coefficients and settings, and among the first
                    // six also a zeroed split.
                    for (int k = 0; k < FB_COEFFS_; k++)
                    {
                        fbParameters.Coeffi[ch][k].Set(0.0);
                        fbParameters.Coeffq[ch][k].Set(0.0);
                    }

                    fbParameters.KernelLength[ch].Set(0);
                    fbParameters.QuantMode[ch].Set(0);
                    fbParameters.DSFactor[ch].Set(0);

                    if (ch < 6)
                    {
                        for (int k = 0; k < 11; k++)
                        {
                            nrParameters.Gain[ch][k].Set(0.0);
                        }
                        nrParameters.SrSplitEnabled[ch].Set(false);
                        nrParameters.L[ch] = 0;
                        nrParameters.N[ch].Set(0);
                    }
                }
            }
        }

        /// <summary>
        /// Evaluates the amplitude response at omega, in radians at the 20 kHz input rate, of a
        /// kernel decimated by ds including the CIC stage. The kernel is symmetric (isInphase) or
        /// antisymmetric around index clen−1, so only its first half is read and summed with
        /// cosines or sines of ds·omega times each tap's distance from the center.
        /// </summary>
        private static void calc_H_FB(ref double H_FB, double omega, uint ds, double[] h, int clen, bool isInphase)
        {
            // CIC filter
            double HCIC = 1.0;
            // The CIC magnitude is |1 − e^(−jωds)| / |1 − e^(−jω)|, whose value at omega = 0 is
            // its limit ds, taken directly to avoid 0/0; it is then cubed and scaled by
            // CIC_FACTOR_.
            if (ds > 1)
            {
                if (omega == 0)
                {
                    HCIC = ds;
                }
                else
                {
                    HCIC = Math.Sqrt(((1 - Math.Cos(omega * ds)) * (1 - Math.Cos(omega * ds)) + Math.Sin(omega * ds) * Math.Sin(omega * ds))
                        / ((1 - Math.Cos(omega)) * (1 - Math.Cos(omega)) + Math.Sin(omega) * Math.Sin(omega)));
                }
                HCIC = CIC_FACTOR_[ds - 1] * HCIC * HCIC * HCIC;
            }

            H_FB = 0.0;
            // Filter transfer function
            if (isInphase) // inphase
            {
                for (int k = 0; k < clen - 1; k++)
                {
                    H_FB = H_FB + h[k] * Math.Cos(ds * omega * (clen - 1 - k));
                }
                // The center tap gets weight one half because the final doubling counts every
                // off-center tap twice, for itself and its mirror.
                H_FB = H_FB + 0.5 * h[clen - 1];
            }
            else // quadrature
            {
                for (int k = 0; k < clen - 1; k++)
                {
                    H_FB = H_FB + h[k] * Math.Sin(ds * omega * (clen - 1 - k));
                }
            }

            // Doubling covers the mirrored half: with clen = 2, h = {0.25, 0.5}, ds = 1 and omega
            // = 0 the in-phase result is 2·(0.25 + 0.25) = 1, the sum of the full kernel {0.25,
            // 0.5, 0.25}.
            H_FB = 2.0 * H_FB * HCIC;
        }

        /// <summary>
        /// Measures a kernel pair against the requested band. FFT analysis of h and ho gives the −3
        /// dB points (TF_condition), the stop-band points at power Sl and the largest side lobe
        /// beyond each; the two kernels' results are averaged or maxed. The requested edges are
        /// then evaluated with calc_H_FB in dB relative to each kernel's own peak. Every output
        /// parameter is overwritten.
        /// </summary>
        private static void determine_properties_of_FB(double[] h, double[] ho, int clen, int ds_plus1, double fDown_Hz, double fUp_Hz, double Sl_dB, double Sl, double TF_condition, ref double H_down, ref double Ho_down, ref double H_up, ref double Ho_up, ref double ratio, ref uint f_lb, ref uint f_ub, ref double sl1, ref double sl2)
        {
            double[] f_lb1 = new double[2];
            double[] f_ub1 = new double[2];
            double sl12 = 0, sl21 = 0;

            sidelobeSuppression_.calculation_by_FFT(h, Sl, TF_condition, f_lb1, f_ub1, ref sl12, ref sl21);

            double[] f_lb2 = new double[2];
            double[] f_ub2 = new double[2];
            double sl22 = 0, sl11 = 0;

            sidelobeSuppression_.calculation_by_FFT(ho, Sl, TF_condition, f_lb2, f_ub2, ref sl22, ref sl11);

            // The lower −3 dB point gets one Hz added and the upper is truncated: lower points at
            // 498.3 and 502.1 average to 500.2, reported as 501.
            f_lb = (uint)(0.5 * (f_lb1[0] + f_lb2[0]) + 1);
            f_ub = (uint)(0.5 * (f_ub1[0] + f_ub2[0]));
            // Side-lobe power is converted to dB and floored at Sl_dB, so a kernel without a lobe
            // above −30 dB reports −30.
            sl1 = Math.Max(10 * Math.Log10(Math.Max(sl12, sl22)), Sl_dB);
            sl2 = Math.Max(10 * Math.Log10(Math.Max(sl21, sl11)), Sl_dB);

            // Mean distance between the two stop-band points divided by the requested width:
            // points at 300 and 1300 Hz around a 500–1000 Hz request give 1000/500 = 2.
            ratio = 0.5 * (f_ub1[1] - f_lb1[1] + (f_ub2[1] - f_lb2[1])) / (fUp_Hz - fDown_Hz);

            // A lower stop-band point at 0 Hz means no stop band was found below the passband, and
            // the squared distance of the side lobe from Sl_dB is added; the checks below add the
            // same kind of term when a stop-band point times ds lies above 9999 Hz.
            if (f_lb1[1] == 0)
            {
                ratio = ratio + (sl1 - Sl_dB) * (sl1 - Sl_dB);
            }

            if (f_lb2[1] == 0)
            {
                ratio = ratio + (sl1 - Sl_dB) * (sl1 - Sl_dB);
            }

            if (f_ub1[1] * ds_plus1 > 9999)
            {
                ratio = ratio + (sl2 - Sl_dB) * (sl2 - Sl_dB);
            }
            if (f_lb2[1] * ds_plus1 > 9999)
            {
                ratio = ratio + (sl2 - Sl_dB) * (sl2 - Sl_dB);
            }

            double Hmax = 0, Homax = 0;
            // Amplitude peaks from the FFT, used to make the edge gains relative.
            sidelobeSuppression_.calculation_of_maximum_of_TF(h, out Hmax);
            sidelobeSuppression_.calculation_of_maximum_of_TF(ho, out Homax);

            // fDown·π/10000 converts Hz to radians at 20 kHz; 500 Hz gives about 0.157.
            calc_H_FB(ref H_down, fDown_Hz * Math.PI / 10000, (uint)ds_plus1, h, clen, true);
            H_down = 20 * Math.Log10(Math.Abs(H_down / Hmax));
            calc_H_FB(ref H_up, fUp_Hz * Math.PI / 10000, (uint)ds_plus1, h, clen, true);
            H_up = 20 * Math.Log10(Math.Abs(H_up / Hmax));

            calc_H_FB(ref Ho_down, fDown_Hz * Math.PI / 10000, (uint)ds_plus1, ho, clen, false);
            Ho_down = 20 * Math.Log10(Math.Abs(Ho_down / Homax));
            calc_H_FB(ref Ho_up, fUp_Hz * Math.PI / 10000, (uint)ds_plus1, ho, clen, false);
            Ho_up = 20 * Math.Log10(Math.Abs(Ho_up / Homax));
        }

        /// <summary>
        /// Designs the in-phase kernel h by Kaiser window, makes it exactly symmetric with peak
        /// gain 0.995, derives the antisymmetric quadrature kernel ho through the Hilbert
        /// transform, and quantizes both. Corners are ordered and clamped to 25..9500 Hz in place,
        /// so the caller's array keeps the clamped values.
        /// </summary>
        private static void determine_BP_filter_coefficients(double[] corner_frequency_Hz, int clen, int N, double sampling_rate_Hz, double[] h, double[] ho)
        {
            double max_row1;
            if (corner_frequency_Hz[0] > corner_frequency_Hz[1])
            {
                double swap_helper = corner_frequency_Hz[0];
                corner_frequency_Hz[0] = corner_frequency_Hz[1];
                corner_frequency_Hz[1] = swap_helper;
            }
            if (corner_frequency_Hz[0] < 25)
            {
                corner_frequency_Hz[0] = 25;
            }
            if (corner_frequency_Hz[1] > 9500)
            {
                corner_frequency_Hz[1] = 9500;
            }
            kaiserDesign(corner_frequency_Hz, N, sampling_rate_Hz, h);
            // The factor is 0.995 over the FFT peak, computed with the analyser's current CIC
            // table; the extra one half averages each tap with its mirror in the loop below.
            max_row1 = 0.5 * determineNormalizationFactor(h);
            for (int k = 0; k < clen; k++)
            {
                // For odd N the loop reaches the center k = clen−1 = N−1−k, where averaging leaves
                // the tap unchanged apart from scaling.
                h[k] = (h[k] + h[N - 1 - k]) * max_row1;
                h[N - 1 - k] = h[k];
            }
            hilbert_.Transform(ho, h);

            // The quadrature kernel is antisymmetric, so its center is set to zero before scaling;
            // the loop then enforces ho[N−1−k] = −ho[k].
            ho[clen - 1] = 0;
            max_row1 = 0.5 * determineNormalizationFactor(ho);
            for (int k = 0; k < clen; k++)
            {
                ho[k] = (ho[k] - ho[N - 1 - k]) * max_row1;
                ho[N - 1 - k] = -ho[k];
            }
            // The center is quantized at half value and doubled back, so it may exceed the ±1
            // range of the other taps (up to 2·0.998046875) while keeping the step of the stored
            // half value.
            h[clen - 1] = 0.5 * h[clen - 1];
            quantization(h);
            quantization(ho);
            h[clen - 1] = 2.0 * h[clen - 1];
        }

        /// <summary>
        /// Scales so the FFT amplitude peak, CIC included, becomes 0.995; a peak of 2.0 gives
        /// 0.4975.
        /// </summary>
        private static double determineNormalizationFactor(double[] h)
        {
            double max_result;
            sidelobeSuppression_.calculation_of_maximum_of_TF(h, out max_result);
            return 0.995 / max_result;
        }

        /// <summary>
        /// Cost function minimized by the Nelder-Mead search: designs kernels from the candidate
        /// corners in point, measures them against the fixed requested edges and returns a
        /// lambda-weighted sum of terms. Each term is zero or positive for the positive weights set
        /// in Assemble, and smaller totals mean a closer match.
        /// </summary>
        private static double optimize_FB(Point point, double fDown_Hz, double fUp_Hz, int ds_plus1, int N, double dBboundary, int sampling_rate_Hz, double Sl_dB, double Sl, double[] lambda, int clen, uint ch)
        {
            double sl1 = 0;
            double sl2 = 0;
            // Threshold for the −3 dB points, distinct from Sl, which is the stop-band power
            // threshold.
            double TF_linear = SoftTF_rel_;

            var h = new double[N];
            var ho = new double[N];
            var input_corner_frequency = new double[2] { point.Coords[0], point.Coords[1] };

            determine_BP_filter_coefficients(input_corner_frequency, clen, N, sampling_rate_Hz, h, ho);

            double ratio = 0;
            uint f_upp_hz = 0;
            uint f_low_hz = 0;
            double H_Down = 0, Ho_Down = 0, H_Up = 0, Ho_Up = 0;

            // Fills the side-lobe, edge-gain, ratio and achieved-edge values combined by the terms
            // below.
            determine_properties_of_FB(h, ho, clen, ds_plus1, fDown_Hz, fUp_Hz, Sl_dB, Sl, TF_linear, ref Ho_Down, ref Ho_Up, ref H_Down, ref H_Up, ref ratio, ref f_low_hz, ref f_upp_hz, ref sl2, ref sl1);

            // The hard upper boundary is the important one because the 2nd Nyquist zone has to be suppressed.
            var F = lambda[0] * (sl2 - Sl_dB) * (sl2 - Sl_dB);
            F += lambda[1] * (sl1 - Sl_dB) * (sl1 - Sl_dB);
            // The transition ratio costs only above 4: a stop band spanning 5 bandwidths adds
            // lambda[2]·1.
            F += lambda[2] * Math.Max(0.0, ratio - 4.0);
            F += lambda[3] * ((Ho_Down - dBboundary) * (Ho_Down - dBboundary) + (Ho_Up - dBboundary) * (Ho_Up - dBboundary));
            F += lambda[4] * ((H_Down - dBboundary) * (H_Down - dBboundary) + (H_Up - dBboundary) * (H_Up - dBboundary));
            // Penalizes a shift of the band rather than a symmetric narrowing: lower edge 20 Hz
            // high and upper edge 20 Hz low give |20 − 20| = 0, both edges 20 Hz high give |20 −
            // (−20)| = 40.
            F += lambda[5] * Math.Abs((f_low_hz - fDown_Hz) - (fUp_Hz - f_upp_hz));
            // Edge errors cost only beyond 5% of the requested edge; for fDown = 500, an achieved
            // 530 Hz adds lambda[3]·900.
            if (Math.Abs(f_low_hz - fDown_Hz) > (desiredRelativeBoundaryError * fDown_Hz))
            {
                F += lambda[3] * (f_low_hz - fDown_Hz) * (f_low_hz - fDown_Hz);
            }
            if (Math.Abs(f_upp_hz - fUp_Hz) > (desiredRelativeBoundaryError * fUp_Hz))
            {
                F += lambda[4] * (f_upp_hz - fUp_Hz) * (f_upp_hz - fUp_Hz);
            }
            return F;
        }

        /// <summary>
        /// Reruns the corner search from the current corners with the current lambda, builds
        /// candidate kernels in temporary buffers and measures them. The candidate replaces h and
        /// ho only if both side lobes are lower than the incoming sl1 and sl2 and all four edge
        /// gains lie within TF_condition dB of −3 dB, or, when b_includeRelBoundaryError is set,
        /// both edge errors are under 9%. Returns whether it was kept.
        /// </summary>
        private static bool postOptimization(double[] corner_frequency_Hz, double TF_condition, double maxRelBoundaryError, ref double sl1, ref double sl2, double fDown_Hz, double fUp_Hz, int ds_plus1, int N, int bp_fs, double Sl_dB, double Sl, double[] lambda, int clen, bool b_includeRelBoundaryError, ref double H_down, ref double Ho_down, ref double H_up, ref double Ho_up, ref uint fDown_achieved_Hz, ref uint fUp_achieved_Hz, double[] h, double[] ho)
        {
            var tempH = new double[N];
            var tempHo = new double[N];

            var input = new Point();
            input.Coords = new List<double> { corner_frequency_Hz[0], corner_frequency_Hz[1] };

            // Channel 0 is passed to the search whatever the caller's channel, so cache entries
            // with otherwise equal inputs are shared across channels.
            double[] minimizerX = NelderMeadCached(input, fDown_Hz, fUp_Hz, ds_plus1, N, DBboundary_, bp_fs, Sl_dB, Sl, lambda, clen, 0);
            corner_frequency_Hz[0] = minimizerX[0];
            corner_frequency_Hz[1] = minimizerX[1];
            determine_BP_filter_coefficients(corner_frequency_Hz, clen, N, bp_fs, tempH, tempHo);
            var ratio = 0.0;
            double newSl1 = 0, newSl2 = 0;
            // The edge gains, achieved edges and side lobes written here describe the candidate
            // whether it is kept or not; callers therefore measure h and ho again after their
            // loops.
            determine_properties_of_FB(tempH, tempHo, clen, ds_plus1, fDown_Hz, fUp_Hz, Sl_dB,
                    Sl, SoftTF_rel_, ref H_down, ref Ho_down, ref H_up, ref Ho_up, ref ratio, ref fDown_achieved_Hz, ref fUp_achieved_Hz, ref newSl1, ref newSl2);

            // Now check the hard boundaries and mimic that the 2nd Nyquist zone should be suppressed sufficiently.
            bool relBoundaryErrorOK = false;
            if (b_includeRelBoundaryError)
            {
                double relDownErr = Math.Abs(fDown_achieved_Hz - fDown_Hz) / (fDown_Hz); // Use the real corner frequencies instead of frequency grid!
                double relUpErr = Math.Abs(fUp_achieved_Hz - fUp_Hz) / (fUp_Hz);
                if (newSl1 < sl1 && newSl2 < sl2 && ((Math.Abs(H_down - DBboundary_) < TF_condition &&
                     Math.Abs(Ho_down - DBboundary_) < TF_condition && Math.Abs(H_up - DBboundary_) < TF_condition &&
                    Math.Abs(Ho_up - DBboundary_) < TF_condition) ||
                    (relDownErr < maximumRelativeBoundaryError && relUpErr < maximumRelativeBoundaryError)))
                {
                    for (var k = 0; k < N; k++)
                    {
                        h[k] = tempH[k];
                        ho[k] = tempHo[k];
                    }
                    relBoundaryErrorOK = true;
                }
            }
            else
            {
                if (newSl1 < sl1 && newSl2 < sl2 && (Math.Abs(H_down - DBboundary_) < TF_condition &&
                    Math.Abs(Ho_down - DBboundary_) < TF_condition && Math.Abs(H_up - DBboundary_) < TF_condition &&
                    Math.Abs(Ho_up - DBboundary_) < TF_condition))
                {
                    for (var k = 0; k < N; k++)
                    {
                        h[k] = tempH[k];
                        ho[k] = tempHo[k];
                    }
                    relBoundaryErrorOK = true;
                }
            }

            // sl1 and sl2 carry the candidate's levels back even on rejection, and the calling
            // loops test them as stop conditions.
            sl1 = newSl1;
            sl2 = newSl2;
            return relBoundaryErrorOK;
        }

        /// <summary>
        /// Fills h with a Kaiser-windowed band-pass, the difference of two ideal low-pass responses
        /// with cutoffs Fa and Fc in radians, centered at L = (N−1)/2. The window argument
        /// beta·sqrt(x(2L−x))/L equals beta·sqrt(1 − ((x−L)/L)²), so the window is 1 at the center
        /// and 1/I0(beta) at both ends.
        /// </summary>
        private static void kaiserDesign(double[] corner_frequency_Hz, int N, double sampling_rate_Hz, double[] h)
        {
            double Bf = (corner_frequency_Hz[1] - corner_frequency_Hz[0]) / sampling_rate_Hz;
            // Shape parameter grows with normalized bandwidth and length: for 500–1000 Hz at 6666
            // Hz and N = 37, Bf ≈ 0.075 and beta ≈ 0.1102·(39.85 − 0.75) ≈ 4.31.
            double beta = 0.1102 * (Bf * 14.36 * N + 7.95 - 8.7);
            double I1 = 1.0 / SpecialFunctions.BesselI0(beta);
            double Fc = 2.0 * Math.PI * corner_frequency_Hz[0] / sampling_rate_Hz;
            double Fa = 2.0 * Math.PI * corner_frequency_Hz[1] / sampling_rate_Hz;
            var L = (int)(N - 1) / 2;
            beta = beta / L;
            for (int x = 0; x < N; x++)
            {
                h[x] = (Math.Sin(Fa * (x - L)) - Math.Sin(Fc * (x - L))) / (Math.PI * (x - L)) * I1 * SpecialFunctions.BesselI0(beta * Math.Sqrt(x * (2 * L - x)));
            }
            // At x = L the sinc term is 0/0 and evaluates to NaN, so the center is replaced by its
            // limit (Fa − Fc)/π; the callers pass odd N, so this runs for every kernel.
            if (N % 2 == 1) // N is odd
            {
                h[L] = (Fa - Fc) / Math.PI;
            }
        }

        /// <summary>
        /// Truncates each tap toward zero to a multiple of 1/512 and clamps to −1..511/512; 0.3
        /// becomes 153/512 ≈ 0.2988 and −0.3 becomes −0.2988.
        /// </summary>
        private static void quantization(double[] h)
        {
            double lowest_value = -1;
            double highest_value = 0.998046875;
            for (int k = 0; k < h.Length; k++)
            {
                h[k] = Math.Max(lowest_value, Math.Min(highest_value, ((1.0 / (0.5 * 1024.0)) * Math.Sign(h[k]) * Math.Floor(0.5 * 1024.0 * Math.Abs(h[k])))));
            }
        }

        /// <summary>
        /// Grades the kernels 2 (desired tier), 1 (maximum tier) or 0 after trying to improve them.
        /// Channel 0 with fDown below 200 Hz is graded only on its upper side, and the channel at
        /// index K−1 only on its lower side, both without refinement. Other channels pass through
        /// up to four reweighting loops that move the corners toward the requested edges, scale
        /// lambda in place and call postOptimization, and after each loop the kept kernels are
        /// measured again.
        /// </summary>
        private static uint checkAndOptimizePropertiesOfBPparametrisation(double[] corner_frequency_Hz, double[] h, double[] ho, int N, int clen, int ds_plus1, int bp_fs, double fDown_Hz, double fUp_Hz, double Sl_dB, double Sl, uint ch, uint K, double[] lambda)
        {
            double ratio = 0;
            uint fDown_achieved_Hz = 0;
            uint fUp_achieved_Hz = 0;

            double H_down = 0, Ho_down = 0, H_up = 0, Ho_up = 0, sl1 = 0, sl2 = 0;

            determine_properties_of_FB(h, ho, clen, ds_plus1, fDown_Hz, fUp_Hz, Sl_dB, Sl, SoftTF_rel_, ref H_down, ref Ho_down, ref H_up, ref Ho_up, ref ratio, ref fDown_achieved_Hz, ref fUp_achieved_Hz, ref sl1, ref sl2);
            // Relative edge errors: 520 Hz achieved for a 500 Hz request gives 0.04, inside the 5%
            // tier.
            double relDownErr = Math.Abs((double)fDown_achieved_Hz - fDown_Hz) / fDown_Hz;
            double relUpErr = Math.Abs((double)fUp_achieved_Hz - fUp_Hz) / fUp_Hz;
            uint rv = 0;
            // Check the hard boundaries and mimic that the 2nd Nyquist zone should be suppressed sufficiently.
            if (ch == 0 && fDown_Hz < 200)
            {
                if (sl2 < desiredSidelobeError && Math.Abs(H_up - DBboundary_) < desiredTFerror_dB &&
                    Math.Abs(Ho_up - DBboundary_) < desiredTFerror_dB && relUpErr < desiredRelativeBoundaryError)
                {
                    rv = 2;
                }
                else if (sl2 < maximumSidelobeError && Math.Abs(H_up - DBboundary_) < maximumTFerror_dB &&
                    Math.Abs(Ho_up - DBboundary_) < maximumTFerror_dB && relUpErr < maximumRelativeBoundaryError)
                {
                    rv = 1;
                }
            }
            else if (ch == K - 1)
            {
                if (sl1 < desiredSidelobeError && Math.Abs(H_down - DBboundary_) < desiredTFerror_dB &&
                    Math.Abs(Ho_down - DBboundary_) < desiredTFerror_dB && relDownErr < desiredRelativeBoundaryError)
                {
                    rv = 2;
                }
                else if (sl1 < maximumSidelobeError && Math.Abs(H_down - DBboundary_) < maximumTFerror_dB &&
                    Math.Abs(Ho_down - DBboundary_) < maximumTFerror_dB && relDownErr < maximumRelativeBoundaryError)
                {
                    rv = 1;
                }
            }
            else
            {
                // First tier: side lobes above −27 dB while edges meet 0.5 dB and 5%; up to 10
                // passes double the side-lobe weights to push the lobes down.
                if (sl1 > desiredSidelobeError || sl2 > desiredSidelobeError)
                {
                    if (Math.Abs(H_down - DBboundary_) < desiredTFerror_dB && Math.Abs(Ho_down - DBboundary_) < desiredTFerror_dB &&
                        Math.Abs(H_up - DBboundary_) < desiredTFerror_dB && Math.Abs(Ho_up - DBboundary_) < desiredTFerror_dB &&
                        relDownErr < desiredRelativeBoundaryError && relUpErr < desiredRelativeBoundaryError)
                    {
                        // If TF-comparison is OK but sidelobes are too high then increase the weighting.
                        var i = 0;
                        while (i++ < 10 && (sl1 > desiredSidelobeError || sl2 > desiredSidelobeError)
                            && Math.Abs(H_down - DBboundary_) < desiredTFerror_dB && Math.Abs(Ho_down - DBboundary_) < desiredTFerror_dB &&
                            Math.Abs(H_up - DBboundary_) < desiredTFerror_dB && Math.Abs(Ho_up - DBboundary_) < desiredTFerror_dB &&
                            relDownErr < desiredRelativeBoundaryError && relUpErr < desiredRelativeBoundaryError)
                        {
                            lambda[0] = 2.0 * lambda[0];
                            lambda[1] = 2.0 * lambda[1];
                            // Corners move halfway toward the requested edges: 460 and 1060 with a
                            // 500–1000 request become 480 and 1030.
                            corner_frequency_Hz[0] = 0.5 * (corner_frequency_Hz[0] + fDown_Hz);
                            corner_frequency_Hz[1] = 0.5 * (corner_frequency_Hz[1] + fUp_Hz);
                            postOptimization(corner_frequency_Hz, desiredTFerror_dB, desiredRelativeBoundaryError,
                                ref sl1, ref sl2, fDown_Hz, fUp_Hz, ds_plus1, N, bp_fs, Sl_dB, Sl, lambda, clen,
                                false, ref H_down, ref Ho_down, ref H_up, ref Ho_up, ref fDown_achieved_Hz,
                                    ref fUp_achieved_Hz, h, ho);
                            relDownErr = Math.Abs(fDown_achieved_Hz - fDown_Hz) / fDown_Hz;
                            relUpErr = Math.Abs(fUp_achieved_Hz - fUp_Hz) / fUp_Hz;
                        }
                        determine_properties_of_FB(h, ho, clen, ds_plus1, fDown_Hz, fUp_Hz, Sl_dB,
                                Sl, SoftTF_rel_, ref H_down,
                                ref Ho_down, ref H_up, ref Ho_up, ref ratio, ref fDown_achieved_Hz, ref fUp_achieved_Hz, ref sl1, ref sl2);
                        relDownErr = Math.Abs(fDown_achieved_Hz - fDown_Hz) / fDown_Hz;
                        relUpErr = Math.Abs(fUp_achieved_Hz - fUp_Hz) / fUp_Hz;
                    }
                }
                else if (Math.Abs(H_down - DBboundary_) > desiredTFerror_dB || Math.Abs(Ho_down - DBboundary_) > desiredTFerror_dB ||
                        Math.Abs(H_up - DBboundary_) > desiredTFerror_dB || Math.Abs(Ho_up - DBboundary_) > desiredTFerror_dB || relDownErr > desiredRelativeBoundaryError || relUpErr > desiredRelativeBoundaryError)
                {
                    // If sidelobes are OK and TF-comparison is not then reduce the weighting.
                    double tf_rel_ = Math.Max(Math.Max(Math.Abs(H_down - DBboundary_), Math.Abs(Ho_down - DBboundary_)),
                        Math.Max(Math.Abs(H_up - DBboundary_), Math.Abs(Ho_up - DBboundary_)));
                    // Edges miss 0.5 dB or 5% while side lobes meet −27 dB: up to 10 passes halve
                    // the side-lobe weights. tf_rel_ starts as the worst edge-gain deviation and
                    // serves as the gain tolerance, so a candidate is kept only if every edge
                    // beats the current worst, and each acceptance tightens the bound.
                    var i = 0;
                    while (i++ < 10 && sl1 < desiredSidelobeError && sl2 < desiredSidelobeError &&
                        (Math.Abs(H_down - DBboundary_) > desiredTFerror_dB || Math.Abs(Ho_down - DBboundary_) > desiredTFerror_dB ||
                            Math.Abs(H_up - DBboundary_) > desiredTFerror_dB || Math.Abs(Ho_up - DBboundary_) > desiredTFerror_dB ||
                            relDownErr > desiredRelativeBoundaryError || relUpErr > desiredRelativeBoundaryError))
                    {
                        lambda[0] = 0.5 * lambda[0];
                        lambda[1] = 0.5 * lambda[1];
                        // Setting the incoming levels to −27 dB makes postOptimization keep a
                        // candidate only if both its side lobes lie below the desired tier.
                        sl1 = desiredSidelobeError;
                        sl2 = desiredSidelobeError;
                        corner_frequency_Hz[0] = 0.5 * (corner_frequency_Hz[0] + fDown_Hz);
                        corner_frequency_Hz[1] = 0.5 * (corner_frequency_Hz[1] + fUp_Hz);
                        if (postOptimization(corner_frequency_Hz, tf_rel_, desiredRelativeBoundaryError,
                            ref sl1, ref sl2, fDown_Hz, fUp_Hz, ds_plus1, N, bp_fs, Sl_dB, Sl, lambda, clen,
                            false, ref H_down, ref Ho_down, ref H_up, ref Ho_up, ref fDown_achieved_Hz,
                                ref fUp_achieved_Hz, h, ho))
                        {
                            tf_rel_ = Math.Max(Math.Max(Math.Abs(H_down - DBboundary_), Math.Abs(Ho_down - DBboundary_)),
                                Math.Max(Math.Abs(H_up - DBboundary_), Math.Abs(Ho_up - DBboundary_)));
                        }
                        relDownErr = Math.Abs(fDown_achieved_Hz - fDown_Hz) / fDown_Hz;
                        relUpErr = Math.Abs(fUp_achieved_Hz - fUp_Hz) / fUp_Hz;
                    }
                    determine_properties_of_FB(h, ho, clen, ds_plus1, fDown_Hz, fUp_Hz, Sl_dB, Sl,
                            SoftTF_rel_, ref H_down,
                            ref Ho_down, ref H_up, ref Ho_up, ref ratio, ref fDown_achieved_Hz, ref fUp_achieved_Hz, ref sl1, ref sl2);
                    relDownErr = Math.Abs(fDown_achieved_Hz - fDown_Hz) / fDown_Hz;
                    relUpErr = Math.Abs(fUp_achieved_Hz - fUp_Hz) / fUp_Hz;
                }

                // Now check the hard boundaries which are important in first order.
                // The previous section was used to check the upper and lower transition band.
                if (sl1 > maximumSidelobeError || sl2 > maximumSidelobeError)
                {
                    // Second tier repeats the same two strategies with the −20 dB, 0.8 dB and 9%
                    // limits.
                    if (Math.Abs(H_down - DBboundary_) < maximumTFerror_dB && Math.Abs(Ho_down - DBboundary_) < maximumTFerror_dB &&
                        Math.Abs(H_up - DBboundary_) < maximumTFerror_dB && Math.Abs(Ho_up - DBboundary_) < maximumTFerror_dB &&
                        relDownErr < maximumRelativeBoundaryError && relUpErr < maximumRelativeBoundaryError)
                    {
                        // If TF-comparison is OK but sidelobes are too high then increase the weighting.
                        var i = 0;
                        while (i++ < 10 && (sl1 > maximumSidelobeError || sl2 > maximumSidelobeError)
                        && Math.Abs(H_down - DBboundary_) < maximumTFerror_dB && Math.Abs(Ho_down - DBboundary_) < maximumTFerror_dB &&
                            Math.Abs(H_up - DBboundary_) < maximumTFerror_dB && Math.Abs(Ho_up - DBboundary_) < maximumTFerror_dB &&
                            relDownErr < maximumRelativeBoundaryError && relUpErr < maximumRelativeBoundaryError)
                        {
                            lambda[0] = 2.0 * lambda[0];
                            lambda[1] = 2.0 * lambda[1];
                            corner_frequency_Hz[0] = 0.5 * (corner_frequency_Hz[0] + fDown_Hz);
                            corner_frequency_Hz[1] = 0.5 * (corner_frequency_Hz[1] + fUp_Hz);
                            postOptimization(corner_frequency_Hz, maximumTFerror_dB, maximumRelativeBoundaryError, ref sl1,
                                ref sl2, fDown_Hz, fUp_Hz, ds_plus1, N, bp_fs, Sl_dB, Sl, lambda, clen, false,
                                ref H_down, ref Ho_down, ref H_up, ref Ho_up, ref fDown_achieved_Hz,
                                    ref fUp_achieved_Hz, h, ho);
                            relDownErr = Math.Abs(fDown_achieved_Hz - fDown_Hz) / fDown_Hz;
                            relUpErr = Math.Abs(fUp_achieved_Hz - fUp_Hz) / fUp_Hz;
                        }
                        determine_properties_of_FB(h, ho, clen, ds_plus1, fDown_Hz, fUp_Hz, Sl_dB,
                                Sl, SoftTF_rel_, ref H_down,
                                ref Ho_down, ref H_up, ref Ho_up, ref ratio, ref fDown_achieved_Hz, ref fUp_achieved_Hz, ref sl1, ref sl2);
                        relDownErr = Math.Abs(fDown_achieved_Hz - fDown_Hz) / fDown_Hz;
                        relUpErr = Math.Abs(fUp_achieved_Hz - fUp_Hz) / fUp_Hz;
                    }
                }
                else if (Math.Abs(H_down - DBboundary_) > maximumTFerror_dB || Math.Abs(Ho_down - DBboundary_) > maximumTFerror_dB ||
                        Math.Abs(H_up - DBboundary_) > maximumTFerror_dB || Math.Abs(Ho_up - DBboundary_) > maximumTFerror_dB ||
                        relDownErr > maximumRelativeBoundaryError || relUpErr > maximumRelativeBoundaryError)
                {
                    // If sidelobes are OK and TF-comparison is not then reduce the weighting.
                    var hard_tf_rel_k = Math.Max(Math.Max(Math.Abs(H_down - DBboundary_), Math.Abs(Ho_down - DBboundary_)),
                        Math.Max(Math.Abs(H_up - DBboundary_), Math.Abs(Ho_up - DBboundary_)));
                    var i = 0;
                    while (i++ < 10 && sl1 < maximumSidelobeError && sl2 < maximumSidelobeError &&
                        (Math.Abs(H_down - DBboundary_) > maximumTFerror_dB || Math.Abs(Ho_down - DBboundary_) > maximumTFerror_dB ||
                        Math.Abs(H_up - DBboundary_) > maximumTFerror_dB || Math.Abs(Ho_up - DBboundary_) > maximumTFerror_dB ||
                        relDownErr > maximumRelativeBoundaryError || relUpErr > maximumRelativeBoundaryError)
                    )
                    {
                        lambda[0] = 0.5 * lambda[0];
                        lambda[1] = 0.5 * lambda[1];
                        sl1 = maximumSidelobeError;
                        sl2 = maximumSidelobeError;
                        // Here the corners move a quarter of the way back: 460 becomes 0.75·460 +
                        // 0.25·500 = 470.
                        corner_frequency_Hz[0] = 0.75 * corner_frequency_Hz[0] + 0.25 * fDown_Hz;
                        corner_frequency_Hz[1] = 0.75 * corner_frequency_Hz[1] + 0.25 * fUp_Hz;
                        if (postOptimization(corner_frequency_Hz, hard_tf_rel_k, desiredRelativeBoundaryError, ref sl1,
                            ref sl2, fDown_Hz, fUp_Hz, ds_plus1, N, bp_fs, Sl_dB, Sl, lambda, clen,
                            false, ref H_down, ref Ho_down, ref H_up, ref Ho_up, ref fDown_achieved_Hz,
                                ref fUp_achieved_Hz, h, ho))
                        {
                            hard_tf_rel_k = Math.Max(Math.Max(Math.Abs(H_down - DBboundary_), Math.Abs(Ho_down - DBboundary_)),
                                Math.Max(Math.Abs(H_up - DBboundary_), Math.Abs(Ho_up - DBboundary_)));
                        }
                        relDownErr = Math.Abs(fDown_achieved_Hz - fDown_Hz) / fDown_Hz;
                        relUpErr = Math.Abs(fUp_achieved_Hz - fUp_Hz) / fUp_Hz;
                    }
                    determine_properties_of_FB(h, ho, clen, ds_plus1, fDown_Hz, fUp_Hz, Sl_dB, Sl,
                            SoftTF_rel_, ref H_down, ref Ho_down, ref H_up, ref Ho_up, ref ratio, ref fDown_achieved_Hz, ref fUp_achieved_Hz, ref sl1, ref sl2);
                    relDownErr = Math.Abs(fDown_achieved_Hz - fDown_Hz) / fDown_Hz;
                    relUpErr = Math.Abs(fUp_achieved_Hz - fUp_Hz) / fUp_Hz;
                }

                // Same center-over-width measure as octave in Assemble; only bands above 1.03 can
                // enter the obligate loop.
                double relBandwidth = 0.5 * (fUp_Hz + fDown_Hz) / (fUp_Hz - fDown_Hz);
                if (relBandwidth > 1.03)
                {
                    if (sl1 > obligateSidelobeError || sl2 > obligateSidelobeError)
                    {
                        // Bands above 2.0 may be kept on edge-frequency error alone instead of
                        // edge gain.
                        bool includeRelBoundaryError = false;
                        if (relBandwidth > 2.0)
                        {
                            includeRelBoundaryError = true;
                        }
                        var i = 0;
                        // Up to 20 passes raise side-lobe weights by 1.5 each and accept
                        // candidates within 2 dB of −3 dB at the edges; after 5 passes the weights
                        // have grown about 1.5^5 ≈ 7.6 times.
                        while (i++ < 20 && (sl1 > obligateSidelobeError || sl2 > obligateSidelobeError))
                        {
                            lambda[0] = alpha * lambda[0];
                            lambda[1] = alpha * lambda[1];
                            corner_frequency_Hz[0] = 0.75 * corner_frequency_Hz[0] + 0.25 * fDown_Hz;
                            corner_frequency_Hz[1] = 0.75 * corner_frequency_Hz[1] + 0.25 * fUp_Hz;
                            bool flag = postOptimization(corner_frequency_Hz, 2, 0.25, ref sl1, ref sl2, fDown_Hz, fUp_Hz, ds_plus1, N,
                                bp_fs, Sl_dB, Sl, lambda, clen, includeRelBoundaryError, ref H_down, ref Ho_down,
                                ref H_up, ref Ho_up, ref fDown_achieved_Hz, ref fUp_achieved_Hz, h, ho);
                            if (!flag)
                            {
                                // A rejected candidate sets both levels to −14 dB, just above the
                                // −15 dB bound, so the loop continues and the next candidate must
                                // get below −14 dB to be kept.
                                sl1 = -14;
                                sl2 = -14;
                                if (sl1 < maximumSidelobeError && sl2 < maximumSidelobeError)
                                {
                                    lambda[0] = 0.25 * lambda[0];
                                    lambda[1] = 0.25 * lambda[1];
                                    lambda[3] = 0.5 * lambda[3];
                                    lambda[4] = 0.5 * lambda[4];
                                    lambda[5] = 2 * lambda[5];
                                }
                                else
                                {
                                    // Before the next pass the side-lobe weights are doubled on
                                    // top of the 1.5 factor and the asymmetry weight lambda[5]
                                    // grows tenfold.
                                    lambda[0] = 2 * lambda[0];
                                    lambda[1] = 2 * lambda[1];
                                    lambda[5] = 10 * lambda[5];
                                }
                            }
                        }
                        determine_properties_of_FB(h, ho, clen, ds_plus1, fDown_Hz, fUp_Hz, Sl_dB, Sl,
                            SoftTF_rel_, ref H_down, ref Ho_down, ref H_up, ref Ho_up, ref ratio, ref fDown_achieved_Hz, ref fUp_achieved_Hz, ref sl1, ref sl2);
                        relDownErr = Math.Abs(fDown_achieved_Hz - fDown_Hz) / fDown_Hz;
                        relUpErr = Math.Abs(fUp_achieved_Hz - fUp_Hz) / fUp_Hz;
                    }
                }
                // The final grade applies to whatever kernels were kept; each tier requires all of
                // its checks at once.
                if (sl1 < desiredSidelobeError && sl2 < desiredSidelobeError && Math.Abs(H_down - DBboundary_) < desiredTFerror_dB && Math.Abs(Ho_down - DBboundary_) < desiredTFerror_dB &&
                    Math.Abs(H_up - DBboundary_) < desiredTFerror_dB && Math.Abs(Ho_up - DBboundary_) < desiredTFerror_dB && relDownErr < desiredRelativeBoundaryError && relUpErr < desiredRelativeBoundaryError)
                {
                    rv = 2;
                }
                else if (sl1 < maximumSidelobeError && sl2 < maximumSidelobeError && Math.Abs(H_down - DBboundary_) < maximumTFerror_dB && Math.Abs(Ho_down - DBboundary_) < maximumTFerror_dB &&
                    Math.Abs(H_up - DBboundary_) < maximumTFerror_dB && Math.Abs(Ho_up - DBboundary_) < maximumTFerror_dB && relDownErr < maximumRelativeBoundaryError && relUpErr < maximumRelativeBoundaryError)
                {
                    rv = 1;
                }
            }
            return rv;
        }

        /// <summary>
        /// Searches for a shorter kernel that still splits well: each pass removes two taps (37 →
        /// 35 → … down to 21), reruns the corner search and band-pass refinement, and asks set_SFB
        /// for a split grade. Grade 3, or 2 when nr_sfben is 2, ends the search; with nr_sfben 2,
        /// grade 1 keeps the shorter kernel and continues; band-pass grade 0 stops. Kept kernels go
        /// into h and ho and clen is updated by ref, while N stays a local copy.
        /// </summary>
        private static void checkAndOptimizePropertiesOfSFBparametrisation(double[] corner_frequency_Hz, double[] h, double[] ho, int N, ref int clen, int ds_plus1, int bp_fs, double fDown_Hz, double fUp_Hz, double Sl_dB, double Sl, uint ch, uint K, double[] lambda, double groupDelayShaping_ms, uint nr_sfben)
        {
            int clen_neu = clen;
            uint check = 0;
            while (check < 3 && N > 22)
            {
                N -= 2;
                int clen_temp = (N + 1) / 2;
                var h_temp = new double[N];
                var ho_temp = new double[N];
                var p = new Point
                {
                    Coords = new List<double> { corner_frequency_Hz[0], corner_frequency_Hz[1] }
                };
                double[] minimizer = NelderMeadCached(p, fDown_Hz, fUp_Hz, ds_plus1, N, DBboundary_, bp_fs, Sl_dB, Sl, lambda, clen_temp, ch);
                corner_frequency_Hz[0] = minimizer[0];
                corner_frequency_Hz[1] = minimizer[1];
                determine_BP_filter_coefficients(corner_frequency_Hz, clen_temp, N, bp_fs, h_temp, ho_temp);
                uint rv = checkAndOptimizePropertiesOfBPparametrisation(corner_frequency_Hz, h_temp, ho_temp, N, clen_temp, ds_plus1, bp_fs, fDown_Hz, fUp_Hz, Sl_dB, Sl, ch, K, lambda);
                if (rv > 0)
                {
                    check = set_SFB(fUp_Hz, fDown_Hz, (uint)ds_plus1, (uint)clen_temp, h_temp, groupDelayShaping_ms);
                    if (check == 3 || (nr_sfben == 2 && check == 2)) // this check exit the loop. Check=3 mean both SFB groups are in order, Check=2 raise the problem of oppsite group
                    {
                        for (int k = 0; k < N; k++)
                        {
                            h[k] = h_temp[k];
                            ho[k] = ho_temp[k];
                        }
                        // 2·clen − 1 is the incoming length, so taps past the new length are
                        // zeroed.
                        for (int k = N; k < 2 * clen - 1; k++) // in this case, parameter N is smaller than usual.
                        {
                            h[k] = 0;
                            ho[k] = 0;
                        }
                        clen_neu = clen_temp;
                        check = 3;
                    }
                    else if (nr_sfben == 2 && check == 1)
                    {
                        for (int k = 0; k < N; k++)
                        {
                            h[k] = h_temp[k];
                            ho[k] = ho_temp[k];
                        }
                        for (int k = N; k < 2 * clen - 1; k++) // in this case, parameter N is smaller than usual.
                        {
                            h[k] = 0;
                            ho[k] = 0;
                        }
                        clen_neu = clen_temp;
                    }
                }
                else
                {
                    check = 3;
                }
            }
            clen = clen_neu;
        }

        /// <summary>
        /// Grades and builds the split of a band into low and high parts. It samples the in-phase
        /// response on a grid of step d_omega from the band center out to the first sign change on
        /// each side, takes the response-weighted centroid frequency, then tries windowed-sinc gain
        /// kernels of 2 to 10 taps for up to four segment spacings, keeping the best-separating
        /// one. Results go to the static p_nr_* fields; the return is the kept candidate's tier, 3,
        /// 2 or 1, or 0 when none passed.
        /// </summary>
        private static uint set_SFB(double fUp_Hz, double fDown_Hz, uint ds, uint clen, double[] h, double groupDelayShaping_ms)
        {
            uint rv = 0;
            var omega = new List<double>(1);
            // Band center in radians at 20 kHz: for 500–1000 Hz, π·1500/20000 ≈ 0.236, and d_omega
            // = 0.25·250·2π/20000 ≈ 0.0079.
            omega.Add(Math.PI * (fUp_Hz + fDown_Hz) / 20000);
            double d_omega = 0.25 * (0.5 * fUp_Hz - 0.5 * fDown_Hz) * 2.0 * Math.PI / 20000; // 1/4 of half of bandwidth
            var H_fb = new List<double>(1);
            double H_temp = 0;
            calc_H_FB(ref H_temp, omega[0], ds, h, (int)clen, true); // inphase part
            H_fb.Add(H_temp);
            int n = 0;
            double Ht = 0;
            // Walks down from the center while the response keeps the sign it has at the center
            // and omega stays above one step, ending at the first zero crossing or near DC.
            while (H_fb[0] * H_fb[n] > 0 & omega[n] > d_omega)
            {
                omega.Add(omega[n] - d_omega);
                n = n + 1;
                H_fb.Add(0);
                Ht = H_fb[n];
                calc_H_FB(ref Ht, omega[n], ds, h, (int)clen, true);
                H_fb[n] = Ht;
            }
            // The sample at index n is overwritten with the first point above the center, and the
            // upward walk continues to a sign change or until ds·omega reaches π.
            omega[n] = omega[0] + d_omega;
            Ht = H_fb[n];
            calc_H_FB(ref Ht, omega[n], ds, h, (int)clen, true);
            H_fb[n] = Ht;
            while (H_fb[0] * H_fb[n] > 0 & ds * omega[n] < Math.PI)
            {
                omega.Add(omega[n] + d_omega);
                n = n + 1;
                H_fb.Add(0);
                Ht = H_fb[n];
                calc_H_FB(ref Ht, omega[n], ds, h, (int)clen, true);
                H_fb[n] = Ht;
            }
            // Threshold 10^(−0.9) ≈ 0.126, about −18 dB in amplitude, for lobes beyond the upper
            // crossing.
            double norm = Math.Pow(10, -0.9);
            double H_HP = 1;
            // Scans past the upper crossing: the inner loop steps while the response keeps the
            // sign of H_fb[n], tracking the lobe's largest magnitude, and a lobe above the
            // threshold moves low_boundary to just below the current point.
            omega[n] = omega[n] + d_omega;
            double low_boundary = omega[n - 1];
            while (ds * omega[n] < Math.PI & H_HP > norm)
            {
                double Htt = 0;
                calc_H_FB(ref Htt, omega[n], ds, h, (int)clen, true);
                H_HP = Math.Abs(Htt);
                while (ds * omega[n] < Math.PI && H_fb[n] * Htt > 0)
                {
                    omega[n] = omega[n] + d_omega;
                    calc_H_FB(ref Htt, omega[n], ds, h, (int)clen, true);
                    H_HP = Math.Max(Math.Abs(Htt), H_HP);
                }
                if (H_HP > norm)
                {
                    low_boundary = omega[n] - d_omega;
                }
            }

            // Band-pass latency in input samples: clen = 19 and ds = 2 give 36, plus 1.5 + 1.5·2 =
            // 4.5, truncated to 40.
            uint L_DC = (clen - 1) * ds;
            if (ds > 1)
            {
                L_DC = (uint)(L_DC + (alpha + (alpha * ds)));
            }

            double sumOfFunction = 0;
            double sumOfFunctionWeighted = 0;
            // Response-weighted mean of the grid frequencies, last point excluded, divided by π: a
            // centroid at 0.236 rad gives 0.075. Multiplied by the spacing seg it becomes the
            // cutoff of the gain kernel.
            for (int k = 0; k < (omega.Count() - 1); k++)
            {
                sumOfFunctionWeighted = sumOfFunctionWeighted + H_fb[k];
                sumOfFunction = sumOfFunction + H_fb[k] * omega[k];
            }
            sumOfFunction = sumOfFunction / (Math.PI * sumOfFunctionWeighted);

            // Number of spacings tried, π/ds/low_boundary floored and clamped to 1..4; 0.4 rad
            // with ds = 1 gives 7.85 → 4. Four spacings times nine lengths fill the 36 rows of
            // ccg_SFB_gain.
            uint segments = (uint)Math.Max(1, Math.Min(4, Math.Floor(Math.PI / ds / low_boundary)));
            int l = 0;
            var ccg_SFB_gain = new double[36][];
            for (int i = 0; i < ccg_SFB_gain.Length; i++)
            {
                ccg_SFB_gain[i] = new double[11];
            }
            uint frame1_size_1st_cond = 0;
            uint prev_frame_offset_1st_cond = 0;
            uint frame1_size_2nd_cond = 0;
            uint prev_frame_offset_2nd_cond = 0;
            uint frame1_size_3rd_cond = 0;
            uint prev_frame_offset_3rd_cond = 0;

            int l_inx_3rd_cond = -1;
            int l_inx_2nd_cond = -1;
            int l_inx_1st_cond = -1;

            // Best score so far per tier, starting at 0.5, 0.5 and 0.55; candidates must meet or
            // beat them. localRatioLowHighPassEnergy holds the lowest latency seen among
            // candidates over the delay budget.
            double minpATT_1st_cond = 0.5;
            double minpATT_2nd_cond = minimum_sfbOverlappingTHR_;
            double minpATT_3rd_cond = desired_sfbRatioLowHighPassEnergy_;
            var localRatioLowHighPassEnergy = 1e7;

            for (uint j = 1; j < segments + 1; j++)
            {
                uint seg = j * ds;
                // Spacings whose scaled cutoff reaches 1 are skipped without using rows, since l
                // advances only inside this branch.
                if (sumOfFunction * seg < 1)
                {
                    for (uint frame1_size = 2; frame1_size < 11; frame1_size++)
                    {
                        // Start of original function nr_g_calc_m_gain()
                        ccg_SFB_gain[l][frame1_size] = sumOfFunction * seg;
                        double bri_sum = ccg_SFB_gain[l][frame1_size];
                        var coef_sum = 0;
                        for (uint k = 0; k < frame1_size; k++)
                        {
                            coef_sum = 2;
                            double gauss_arg = alpha * (frame1_size - k) / frame1_size;
                            // Each tap is a sinc at the cutoff times a Gaussian window
                            // exp(−0.5·(1.5·d/frame1_size)²) at distance d; bri_sum collects the
                            // center plus twice each tap, the sum of the symmetric kernel.
                            ccg_SFB_gain[l][k] =
                                Math.Sin(Math.PI * sumOfFunction * seg * (frame1_size - k)) / (Math.PI * (frame1_size - k)) *
                                Math.Pow(2.718281828459046, -0.5 * gauss_arg * gauss_arg);
                            bri_sum = bri_sum + coef_sum * ccg_SFB_gain[l][k];
                        }
                        for (uint k = 0; k < frame1_size; k++)
                        {
                            // Normalizes to unit sum and rounds to 1/128; the center is stored at
                            // half value (64/128), which the response loop doubles back.
                            ccg_SFB_gain[l][k] = (Math.Floor(128 * ccg_SFB_gain[l][k] / bri_sum + 0.5)) / 128.0;
                        }
                        ccg_SFB_gain[l][frame1_size] = (Math.Floor(64 * ccg_SFB_gain[l][frame1_size] / bri_sum + 0.5)) / 128.0;

                        double max_ATT = 0;
                        int numberOfValuesInOmega = omega.Count();
                        var h_cch = new double[numberOfValuesInOmega];
                        var ho_cch = new double[numberOfValuesInOmega];
                        // For each grid point, a_k is the gain kernel's cosine response at spacing
                        // seg; h_cch and ho_cch split the band-pass response into the part a_k and
                        // its complement 1 − a_k.
                        for (int m = 0; m < numberOfValuesInOmega - 1; m++)
                        {
                            double a_k = 2 * ccg_SFB_gain[l][frame1_size];
                            // Now complete Transferfunction instead of one row/cosine/which is still not the filters transfer function
                            for (int m2 = 0; m2 < (long)frame1_size; m2++)
                            {
                                a_k = a_k + 2 * (ccg_SFB_gain[l][m2] * Math.Cos(omega[m] * seg * ((long)frame1_size - m2)));
                            }
                            h_cch[m] = Math.Abs(a_k) * Math.Abs(H_fb[m]);
                            ho_cch[m] = Math.Abs(1 - a_k) * Math.Abs(H_fb[m]);
                            max_ATT = Math.Max(max_ATT, Math.Max(h_cch[m], ho_cch[m]));
                        }

                        // Kernels are kept only if no split response reaches 1 on the grid and the
                        // two parts' sums differ by at most 50%.
                        if (max_ATT < 1)
                        {
                            var sumOffunctA = 0.0;
                            var sumOfHOfuncA = 0.0;
                            for (int k = 0; k < (omega.Count() - 1); k++)
                            {
                                sumOffunctA = sumOffunctA + h_cch[k];
                                sumOfHOfuncA = sumOfHOfuncA + ho_cch[k];
                            }
                            if (Math.Abs(sumOffunctA / sumOfHOfuncA - 1) <= 0.5)
                            {
                                var sumU = 0.0;
                                var sumL = 0.0;
                                for (int k = 0; k < (omega.Count() - 1); k++)
                                {
                                    sumU = sumU + ((Math.Abs(h_cch[k] - ho_cch[k])));
                                    sumL = sumL + ((Math.Max(h_cch[k], ho_cch[k])));
                                }
                                // Separation score from 0 (parts equal everywhere) to 1 (one part
                                // zero wherever the other is not); parts 0.8 and 0.2 at every
                                // point give 0.6/0.8 = 0.75.
                                var ratio = sumU / sumL;
                                // Total latency in input samples, compared with 20 samples per ms
                                // of shaping delay: 2 ms allows up to 40.
                                uint filter_latency_dc = L_DC + frame1_size * seg;
                                // Store properties of a candidate if it is better than all others.
                                if (filter_latency_dc < (uint)(20.00001 * groupDelayShaping_ms))
                                {
                                    if (Math.Abs(sumOffunctA / sumOfHOfuncA - 1) <= 0.55 && ratio >= minpATT_3rd_cond)
                                    {
                                        frame1_size_3rd_cond = frame1_size + 1;
                                        prev_frame_offset_3rd_cond = j - 1;
                                        l_inx_3rd_cond = l;
                                        minpATT_3rd_cond = ratio;
                                    }
                                    else
                                    {
                                        if (ratio >= minpATT_2nd_cond)
                                        {
                                            frame1_size_2nd_cond = frame1_size + 1;
                                            prev_frame_offset_2nd_cond = j - 1;
                                            l_inx_2nd_cond = l;
                                            minpATT_2nd_cond = ratio;
                                        }
                                    }
                                }
                                else
                                {
                                    // Over budget, a candidate is kept if its latency is no larger
                                    // and its score no lower than the best so far.
                                    if (filter_latency_dc <= localRatioLowHighPassEnergy && ratio >= minpATT_1st_cond)
                                    {
                                        localRatioLowHighPassEnergy = filter_latency_dc;
                                        minpATT_1st_cond = ratio;
                                        frame1_size_1st_cond = frame1_size + 1;
                                        prev_frame_offset_1st_cond = j - 1;
                                        l_inx_1st_cond = l;
                                    }
                                }
                            }
                        }
                        l = l + 1;
                    }
                }
            }

            // Preference order is the in-budget 3rd tier, then the 2nd, then the over-budget 1st;
            // the kept row's first L = frame1_size + 1 gains, center last, go to p_nr_g_8b1_, and
            // N gets the segment index j − 1.
            if (l_inx_3rd_cond < 0 && l_inx_2nd_cond < 0 && l_inx_1st_cond < 0)
            {
                p_nr_sr_1ug1_ = 0;
                p_nr_L_4ug4_ = 0;
                p_nr_N_2ug2_ = 0;
                for (var i = 0; i < 11; i++)
                {
                    p_nr_g_8b1_[i] = 0;
                }
                rv = 0;
            }
            else if (l_inx_3rd_cond >= 0)
            {
                p_nr_sr_1ug1_ = 1;
                for (var i = 0; i < frame1_size_3rd_cond; i++)
                {
                    p_nr_g_8b1_[i] = ccg_SFB_gain[l_inx_3rd_cond][i];
                }
                for (var i = frame1_size_3rd_cond; i < 11; i++)
                {
                    p_nr_g_8b1_[i] = 0;
                }
                p_nr_L_4ug4_ = frame1_size_3rd_cond;
                p_nr_N_2ug2_ = prev_frame_offset_3rd_cond;
                rv = 3;
            }
            else if (l_inx_2nd_cond >= 0)
            {
                p_nr_sr_1ug1_ = 1;
                for (var i = 0; i < frame1_size_2nd_cond; i++)
                {
                    p_nr_g_8b1_[i] = ccg_SFB_gain[l_inx_2nd_cond][i];
                }
                for (var i = frame1_size_2nd_cond; i < 11; i++)
                {
                    p_nr_g_8b1_[i] = 0;
                }
                p_nr_L_4ug4_ = frame1_size_2nd_cond;
                p_nr_N_2ug2_ = prev_frame_offset_2nd_cond;
                rv = 2;
            }
            else
            {
                p_nr_sr_1ug1_ = 1;
                for (var i = 0; i < frame1_size_1st_cond; i++)
                {
                    p_nr_g_8b1_[i] = ccg_SFB_gain[l_inx_1st_cond][i];
                }
                for (var i = frame1_size_1st_cond; i < 11; i++)
                {
                    p_nr_g_8b1_[i] = 0;
                }
                p_nr_L_4ug4_ = frame1_size_1st_cond;
                p_nr_N_2ug2_ = prev_frame_offset_1st_cond;
                rv = 1;
            }
            return rv;
        }

        /** @brief Internal boundary frequency test function.
         * @param fdown  Lower boundary frequency.
         * @param fup    Upper boundary frequency. 
        */
        private static bool CheckFrequencyInput(double fdown, double fup)
        {
            // Bounds: both edges within 70..9200 Hz, width at least 80 Hz, center over width
            // between 0.5 and 21.7. 100–300 Hz has width 200 and ratio 1 and passes; 1000–1050 Hz
            // fails the width test.
            if (fdown < 70 || fup < 70)
            {
                return false;
            }
            if (fdown > 9200 || fup > 9200)
            {
                return false;
            }
            double center = (fdown + fup) / 2;
            double bandwidth = fup - fdown;
            double relativeBW = center / bandwidth;
            // Test bandwidth for performance issues
            if (bandwidth < 80) // Hz
            {
                return false;
            }
            if (relativeBW < 0.5)
            { // correspondet to 3 octaves
                return false;
            }
            if (relativeBW > 21.7)
            { // correspondet to 1/6 octave
                return false;
            }
            return true;
        }


        /// <summary>
        /// Memoizes the corner search: the key holds every input, the start point and a copy of
        /// lambda included, so reweighting or a new start point triggers a new search. Both paths
        /// return a fresh two-element array, so callers may change it without touching the cache.
        /// </summary>
        private static double[] NelderMeadCached(Point initialPoint, double fDown_Hz, double fUp_Hz, int ds_plus1, int n,
            double dBboundary_, int sampling_rate_Hz, double sideLobes_dB, double sl, double[] lambda, int clen, uint ch1)
        {
            double[] inputCoords = new double[2];
            // Do caching
            InputParameters param = new InputParameters(initialPoint.Coords.ToArray(), fDown_Hz, fUp_Hz, ds_plus1, n,
                dBboundary_, sampling_rate_Hz, sideLobes_dB, sl, lambda, clen, ch1);
            OutputParameters output;
            if (parameterCache.TryGetValue(param, out output))
            {
                inputCoords[0] = output.Coords[0];
                inputCoords[1] = output.Coords[1];
                return inputCoords;
            }
            else
            {
                // On a miss the search minimizes optimize_FB from initialPoint; only the first two
                // coordinates of the solution are used.
                Point sol = SimplexFunction.FindMinimumNelderMead((Point x) =>
                      optimize_FB(x, fDown_Hz, fUp_Hz, ds_plus1, n, DBboundary_, sampling_rate_Hz, sideLobes_dB, sl, lambda, clen, ch1),
                      2, 20, initialPoint, 0.20, null, 20);
                inputCoords[0] = sol.Coords[0];
                inputCoords[1] = sol.Coords[1];
                // Once 600 entries are stored the whole cache is emptied before the new result is
                // added.
                if (parameterCache.Count >= cacheMaxSize)
                {
                    parameterCache.Clear(); // Reset existing entries if a certain size to save memory! Minimizer not that expensive.
                }
                parameterCache.TryAdd(param, new OutputParameters(inputCoords));
                return inputCoords;
            }
        }

        /// <summary>
        /// Computes the Hilbert transform of a real sequence by FFT: zero-pads to nfft_, keeps DC
        /// and Nyquist, doubles positive frequencies, zeroes negative ones, and returns the
        /// imaginary part of the inverse. Buffers are reused between calls.
        /// </summary>
        private class HilbertTransform
        {
            private readonly uint nfft_; /*!< Length of Fourier transformation.*/
            private readonly int[] hilb_coeff_;
            private readonly double nfftrezi_;
            private readonly Complex[] h_fft_io;
            private readonly Complex[] H_hilb_io;
            private readonly Complex[] zeros;

            internal HilbertTransform(uint nfft)
            {
                // An nfft of 0 falls back to 256.
                nfft_ = nfft < 1 ? 256U : nfft;
                h_fft_io = new Complex[nfft_];
                H_hilb_io = new Complex[nfft_];
                zeros = new Complex[nfft_];

                // Calculate coefficients
                hilb_coeff_ = new int[nfft_];
                hilb_coeff_[0] = 1;
                // For nfft 256: index 0 has weight 1, 1..127 weight 2, 128..255 zero, and then
                // index 128 is set back to 1 for the even length.
                for (var k = 1; k < 0.5 * nfft_; k++)
                {
                    hilb_coeff_[k] = 2;
                }
                for (var k = nfft_ / 2; k < nfft_; k++)
                {
                    hilb_coeff_[k] = 0;
                }
                if (nfft_ % 2 == 0) // Evenly numbered.
                {
                    hilb_coeff_[(int)(0.5 * nfft_)] = 1;
                }

                nfftrezi_ = 1.0 / nfft_;
            }

            internal void Transform(double[] ho, double[] h)
            {
                // The input is shorter than nfft_, so clearing keeps values from the previous call
                // out of the padding.
                zeros.CopyTo(h_fft_io, 0);
                for (int k = 0; k < h.Length; k++)
                {
                    h_fft_io[k] = new Complex(h[k], 0);
                }

                // Neither direction scales, so the 1/nfft factor is applied once when reading the
                // result.
                Fourier.Forward(h_fft_io, FourierOptions.NoScaling);
                for (var k = 0; k < nfft_; k++)
                {
                    H_hilb_io[k] = new Complex(hilb_coeff_[k] * h_fft_io[k].Real, hilb_coeff_[k] * h_fft_io[k].Imaginary);
                }

                Fourier.Inverse(H_hilb_io, FourierOptions.NoScaling);
                for (int k = 0; k < h.Length; k++)
                {
                    // Only the first h.Length output samples are returned.
                    ho[k] = H_hilb_io[k].Imaginary * nfftrezi_;
                }
            }
        }

        /* 
         * @class DetermineSidelobe 
         */
        private class DetermineSidelobe
        {
            /// <summary>
            /// FFT length is 2·nfft_ (4096 for 2048) with zero padding, and only the first nfft_
            /// bins, 0 to π at the decimated rate, are analysed. Bin k maps to 10000·k/(nfft_·ds_)
            /// Hz; with ds = 2, bin 100 is about 244 Hz.
            /// </summary>
            private readonly uint nfft_; /*!< Parameter length.*/
            private readonly double[] HCICsquared_;
            private int ds_;
            private readonly Complex[] h_fft_io;
            private readonly Complex[] zeros;

            internal DetermineSidelobe(uint nfft)
            {
                nfft_ = nfft;
                HCICsquared_ = new double[nfft];
                var size = 2 * nfft;
                h_fft_io = new Complex[size];
                zeros = new Complex[size];
                // −1 makes the first calculation_of_CIC_TF call build the table.
                ds_ = -1;
            }

            /// <summary>
            /// Builds the squared CIC magnitude for each analysed bin, kept until ds changes. Bin k
            /// lies at πk/nfft_ at the decimated rate and πk/(nfft_·ds) at the input rate, the
            /// numerator and denominator angles of the CIC ratio.
            /// </summary>
            internal void calculation_of_CIC_TF(int ds)
            {
                if (ds != ds_)
                {
                    ds_ = ds;
                    if (ds == 1)
                    {
                        for (var k = 0; k < (nfft_); k++)
                        {
                            HCICsquared_[k] = 1.0;
                        }
                    }
                    else
                    {
                        // Bin 0 uses the ratio's limit ds, giving (factor·ds³)²; ds = 3 gives
                        // 0.84375² ≈ 0.712.
                        HCICsquared_[0] = CIC_FACTOR_[ds - 1] * ds * ds * ds; // factor from set_HCIC (s. filterbank_iir_design.m)
                        HCICsquared_[0] = HCICsquared_[0] * HCICsquared_[0];

                        double helper = Math.PI / (nfft_ * ds);
                        for (var k = 1; k < nfft_; k++)
                        {
                            // The 1E-15 term keeps the denominator above zero.
                            HCICsquared_[k] = Math.Sqrt(((1 - Math.Cos(helper * ds * k)) * (1 - Math.Cos(helper * ds * k)) + Math.Sin(helper * ds * k) * Math.Sin(helper * ds * k))
                                                    / ((1 - Math.Cos(helper * k)) * (1 - Math.Cos(helper * k)) + Math.Sin(helper * k) * Math.Sin(helper * k) + 1E-15));
                            HCICsquared_[k] = CIC_FACTOR_[ds - 1] * HCICsquared_[k] * HCICsquared_[k] * HCICsquared_[k]; // Re-implemented to avoid the use of Math.Pow function (avoid floating point errors)
                            HCICsquared_[k] *= HCICsquared_[k];
                        }
                    }
                }
            }

            private double[] executeFFTAndSquareMagnitudes(double[] h)
            {
                var H_magnitudes = new double[nfft_];
                zeros.CopyTo(h_fft_io, 0);
                for (int k = 0; k < h.Length; k++)
                {
                    h_fft_io[k] = new Complex(h[k], 0);
                }

                Fourier.Forward(h_fft_io, FourierOptions.NoScaling);
                for (var k = 0; k < nfft_; k++)
                {
                    // Power per bin including the CIC stage; the square root of the largest is the
                    // amplitude peak from calculation_of_maximum_of_TF.
                    H_magnitudes[k] = HCICsquared_[k] * (h_fft_io[k].Real * h_fft_io[k].Real + h_fft_io[k].Imaginary * h_fft_io[k].Imaginary); // square magnitude
                }
                return H_magnitudes;
            }

            internal void calculation_of_maximum_of_TF(double[] h, out double Hmax)
            {
                double[] H_magnitudes = executeFFTAndSquareMagnitudes(h);
                Hmax = Math.Sqrt(H_magnitudes.Max());
            }

            /// <summary>
            /// On the power spectrum normalized to its peak, finds the −3 dB points (the first bin
            /// above TF_condition below the peak, the first below it above the peak), walks outward
            /// to where power drops under Sl, and reports the largest power beyond each of those
            /// points as sl1 and sl2. Index 0 of f_lb and f_ub receives the −3 dB frequency, index
            /// 1 the stop-band frequency.
            /// </summary>
            internal void calculation_by_FFT(double[] h, double Sl, double TF_condition, double[] f_lb, double[] f_ub, ref double sl1, ref double sl2)
            {
                double[] H = executeFFTAndSquareMagnitudes(h);

                int midFreqInd = 0;
                var maximum_value = H[0];

                for (int i = 1; i < H.Length; i++)
                {
                    if (H[i] > maximum_value)
                    {
                        midFreqInd = i;
                        maximum_value = H[i];
                    }
                }

                // The peak index is kept at least 1 so the lower search covers bin 0.
                midFreqInd = Math.Max(midFreqInd, 1);  // matlab counts from 1 while C# counts from 0
                // The floor at 2.2204e-16 avoids dividing by zero for an all-zero kernel.
                double maxval = Math.Max(2.2204e-16, H[midFreqInd]);
                for (int k = 0; k < nfft_; k++)
                {
                    H[k] = H[k] / maxval;
                }

                int indlb_first = 0;
                int indlb_second = 0;
                int freq_low_Ind = 0;
                for (; freq_low_Ind < midFreqInd; freq_low_Ind++)
                {
                    if (H[freq_low_Ind] > TF_condition)
                    {
                        break;
                    }
                }
                f_lb[0] = 10000.0 * (freq_low_Ind) / (nfft_ * ds_);


                // The stop-band walk runs only when the −3 dB threshold lies above Sl; otherwise
                // the stop-band point equals the −3 dB point. The downward walk ends at index 1 at
                // the lowest, so a stop-band frequency of 0 arises only when the −3 dB search
                // ended at bin 0.
                if (TF_condition > Sl)
                {
                    indlb_first = freq_low_Ind;
                    for (; indlb_first > 1; indlb_first--)
                    {
                        if (H[indlb_first] < Sl)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    indlb_first = freq_low_Ind;
                }
                indlb_second = indlb_first;
                f_lb[1] = 10000.0 * (indlb_second) / (nfft_ * ds_);

                maximum_value = 0;
                var index_first = 0;
                // Largest power below the stop-band point; with that point at bin 0 the loop is
                // empty and H[0] is reported.
                for (int k = 0; k < indlb_second; k++)
                {
                    if (H[k] > maximum_value)
                    {
                        maximum_value = H[k];
                        index_first = k;
                    }
                }
                sl1 = H[index_first];

                int ind_ub_first = 0;
                int indub_second = 0;

                // The upper search starts just above the peak and ends at bin nfft_ − 1 at the
                // latest.
                int freq_upp_Ind = midFreqInd + 1;
                for (; freq_upp_Ind < (nfft_ - 1); freq_upp_Ind++)
                {
                    if (H[freq_upp_Ind] < TF_condition)
                    {
                        break;
                    }
                }
                f_ub[0] = 10000.0 * (freq_upp_Ind) / (nfft_ * ds_);
                if (TF_condition > Sl)
                {
                    ind_ub_first = freq_upp_Ind;
                    for (; ind_ub_first < (nfft_ - 1); ind_ub_first++)
                    {
                        if (H[ind_ub_first] < Sl)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    ind_ub_first = freq_upp_Ind;
                }
                indub_second = ind_ub_first;
                f_ub[1] = 10000.0 * (indub_second) / (nfft_ * ds_);
                maximum_value = 0;
                var index_second = 0;
                // Largest power from the upper stop-band point to the end of the analysed range.
                for (int k = indub_second; k < H.Length; k++)
                {
                    if (H[k] > maximum_value)
                    {
                        index_second = k;
                        maximum_value = H[k];
                    }
                }
                sl2 = H[index_second];
            }
        }

        /**
         * @class InputParameters
         * @brief Input of the Nelder-Mead minimizer, used as key of the result cache.
         */
        private class InputParameters
        {
            private readonly double[] initCoords;
            private readonly double fDown_Hz;
            private readonly double fUp_Hz;
            private readonly int ds_plus1;
            private readonly int n;
            private readonly double dBboundary_;
            private readonly int sampling_rate_Hz;
            private readonly double sideLobes_dB;
            private readonly double sl;
            private readonly double[] lambda;
            private readonly int clen;
            private readonly uint ch1;

            public InputParameters(double[] initCoords, double fDown_Hz, double fUp_Hz, int ds_plus1, int n,
                double dBboundary_, int sampling_rate_Hz, double sideLobes_dB, double sl, double[] lambda, int clen, uint ch1)
            {
                // Arrays are cloned so that later in-place scaling of lambda by the refinement
                // loops leaves keys already in the cache unchanged.
                this.initCoords = (double[])initCoords.Clone();
                this.fDown_Hz = fDown_Hz;
                this.fUp_Hz = fUp_Hz;
                this.ds_plus1 = ds_plus1;
                this.n = n;
                this.dBboundary_ = dBboundary_;
                this.sampling_rate_Hz = sampling_rate_Hz;
                this.sideLobes_dB = sideLobes_dB;
                this.sl = sl;
                this.lambda = (double[])lambda.Clone();
                this.clen = clen;
                this.ch1 = ch1;
            }

            public override bool Equals(object obj)
            {
                // Double fields go through FloatComparer set up for MaxRelativeError, integer
                // fields through ==, and both arrays element by element through SequenceEqual.
                FloatComparer cmp = new FloatComparer(2.220446049250313e-16 /*MaxRelativeError*/, FloatComparer.ComparisonMethod.MaxRelativeError, double.Epsilon /*AbsZeroThreshold*/);
                var param = obj as InputParameters;
                return param != null &&
                       AreEqual(initCoords, param.initCoords) &&
                       cmp.Equal(fDown_Hz, param.fDown_Hz) &&
                       cmp.Equal(fUp_Hz, param.fUp_Hz) &&
                       ds_plus1 == param.ds_plus1 &&
                       n == param.n &&
                       cmp.Equal(dBboundary_, param.dBboundary_) &&
                       sampling_rate_Hz == param.sampling_rate_Hz &&
                       cmp.Equal(sideLobes_dB, param.sideLobes_dB) &&
                       cmp.Equal(sl, param.sl) &&
                       AreEqual(lambda, param.lambda) &&
                       clen == param.clen &&
                       ch1 == param.ch1;
            }

            public override int GetHashCode()
            {
                // Folds every field's hash with the multiplier −1521134295; in the default
                // unchecked context the int overflow wraps.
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

            private static bool AreEqual(double[] x, double[] y)
            {
                // The same reference, both null included, counts as equal; exactly one null does
                // not.
                if (x == y) return true;

                if (x == null || y == null) return false;

                var areEqual = x.SequenceEqual(y);
                return areEqual;
            }

            private static int GetHashCode(double[] array)
            {
                // Folds element hashes as current·31 + item, so element order changes the result.
                return array.Aggregate(23, (current, item) => current * 31 + item.GetHashCode());
            }
        }

        /**
         * @class OutputParameters
         * @brief Cached result of the Nelder-Mead minimizer.
         */
        private class OutputParameters
        {
            public readonly double[] Coords;

            public OutputParameters(double[] point)
            {
                // Cloned so the cached coordinates stay separate from the array handed back to
                // callers.
                Coords = (double[])point.Clone();
            }
        }
    }
}
