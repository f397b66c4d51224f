/*
 * Turns per-channel fitting data into the parameters a signal processor and implant need:
 * loudness-mapping curves, stimulation current scaling, volume control and indicator options.
 * Assemble is the only entry point and runs four steps in a fixed order. The mapping step fills
 * one output rescaling factor per channel, and the stimulation step reads that array, so the
 * mapping step must run first. The mapping step chooses a compression shape by operation mode,
 * then either copies a full lookup table or turns each channel's section boundaries and gains into
 * offsets and mantissa/exponent coefficient pairs. Unsupported modes, implant types and protocols
 * throw, as do inconsistent inputs.
 */
namespace Dradedor.SignalProcessing.Asp2.Modules
{
    using System;
    using Dradedor.SignalProcessing.Asp2.Metadata;
    using Dradedor.SignalProcessing.Asp2.ParameterSets;
    using Dradedor.SignalProcessing.Asp2.Utility;

    /// <summary>
    /// Maplaw module.
    /// IMPLEMENTATION STATUS:
    /// <list type="table">
    /// <item><term>Compression function implementations</term><description>
    /// [OK] Preemphasis, [NO] isophon, [OK] S-Shaped, [OK] Legacy<br/>
    /// NOTE isophon is not supported!
    /// </description></item>
    /// <item><term>AGC calculation</term><description>[OK] dependent on PATGEN (default and S-Shaped calculation)</description></item>
    /// <item><term>PATGEN and LUT calculation</term><description>[OK] with legacy and modified calculations</description></item>
    /// <item><term>Parameter matching</term><description>[OK]</description></item>
    /// </list>
    /// </summary>
    internal class MaplawModule
    {
        /// <summary>
        /// Every per-channel array and loop in this class is sized by this count.
        /// </summary>
        private const int numberOfChannels = 12;
        /// <summary>
        /// Section slopes and gains are multiplied by this before being split into mantissa and
        /// exponent.
        /// </summary>
        private const double pow2_8 = 256.0;
        /// <summary>
        /// Full-scale current shared by the last four implant types in the stimulation step; each
        /// lower current range halves it.
        /// </summary>
        private const double maxCurrentC40PlusPlus = 1200.0;

        /// <summary>
        /// Upper current limit of each C40 current range, indexed by the range enum; the entry for
        /// the top range is also the hard limit for the MCL amplitude.
        /// </summary>
        private static readonly double[] maxCurrentC40 = { 423.7, 707.8, 1159.7, 1995.5 };
        /// <summary>
        /// Each step size is its range maximum divided by 128, e.g. 423.7 / 128 = 3.31015625 and
        /// 707.8 / 128 = 5.5296875.
        /// </summary>
        private static readonly double[] currentStepSizesC40 = { 3.31015625, 5.5296875, 9.06015625, 15.58984375 };

        /// <summary>
        /// Upper current limits per range for the C40PLUS implant type, used exactly like the C40
        /// table.
        /// </summary>
        private static readonly double[] maxCurrentC40Plus = { 303.4, 542.7, 986.9, 1737 };
        /// <summary>
        /// These step sizes also equal the matching maximum divided by 128, e.g. 303.4 / 128 =
        /// 2.3703125.
        /// </summary>
        private static readonly double[] currentStepSizesC40Plus = { 2.3703125, 4.23984375, 7.71015625, 13.5703125 };

        #region MAPLAW ASSEMBLE

        /// <summary> Calculates the maplaw and related parameters from the MAP data and sets the appropriate
        /// parameters of the signal processing strategy
        /// </summary>
        /// <param name="mapMd"> MAP meta data </param>
        /// <param name="fbMd"> Filter bank meta data </param>
        /// <param name="agcMd"> Automatic gain control meta data </param>
        /// <param name="stmMd"> Stimulation parameters meta data </param>
        /// <param name="controlPs"> Control module parameter set</param>
        /// <param name="dwgenPs"> The dword generator parameter set</param>
        /// <param name="agcRcPs"> AGCRC parameter set</param>
        /// <param name="outsidePs"> Outside parameter set</param>
        internal static void Assemble(
                MaplawMetadata mapMd,
                FilterBankMetadata fbMd,
                AutomaticGainControlMetadata agcMd,
                StimulationMetadata stmMd,
                ControlParameterSet controlPs,
                DatawordGeneratorParameterSet dwgenPs,
                AgcRcParameterSet agcRcPs,
                OutsideParameterSet outsidePs)
        {
            // Shared between the first two steps: the mapping step writes one factor per channel
            // (never below 1 in any supported mode), and the stimulation step divides the
            // MCL-to-threshold span by it.
            var maplawOutRescalingFactor = new double[numberOfChannels];

            // Must run before the stimulation step, which reads the rescaling factors written
            // here. In lookup-table compression mode it returns early, but only after the factors
            // are set.
            CalculateMaplawAndSetParameters(mapMd, fbMd, agcMd, controlPs, maplawOutRescalingFactor);
            CalculatePssAndSetParameters(mapMd, stmMd, controlPs, dwgenPs, maplawOutRescalingFactor);
            // Volume and option settings do not depend on the rescaling factors, so these two
            // calls could run in either order.
            CalculateVolumeAndSetParameters(mapMd, controlPs, agcRcPs);
            SetOptions(mapMd, agcRcPs, outsidePs);
        }

        #endregion

        #region Static methods

        /// <summary> Calculates the maplaw and sets the appropriate parameters </summary>
        private static void CalculateMaplawAndSetParameters(
            MaplawMetadata mapMd,
            FilterBankMetadata fbMd,
            AutomaticGainControlMetadata agcMd,
            ControlParameterSet controlPs,
            double[] maplawOutRescalingFactor)
        {
            // The section limits, increments and compression factors are cloned so that per-mode
            // overrides change only local copies and leave the metadata intact.
            var maplawMaximumSection1_p = (double[])mapMd.MaplawMaximumSection1.Clone();
            var maplawMaximumSection2_p = (double[])mapMd.MaplawMaximumSection2.Clone();
            var maplawMaximumSection3_p = (double[])mapMd.MaplawMaximumSection3.Clone();
            var maplawMaximumSection4_p = (double[])mapMd.MaplawMaximumSection4.Clone();
            var maplawOutputIncrementSection2_p = (double[])mapMd.MaplawOutputIncrementSection2.Clone();
            var maplawOutputIncrementSection4_p = (double[])mapMd.MaplawOutputIncrementSection4.Clone();
            var maplawCompressionFactorSection2 = (uint[])mapMd.MaplawCompressionFactorSection2.Clone();
            var maplawCompressionFactorSection4 = (uint[])mapMd.MaplawCompressionFactorSection4.Clone();
            // Correction factors stay at 1 in every mode except S-shaped, where they scale the
            // fourth-section gain later on.
            var sec2_correction_factor = new double[numberOfChannels];
            var sec4_correction_factor = new double[numberOfChannels];
            var cf_2 = new double[numberOfChannels];
            var cf_4 = new double[numberOfChannels];
            // Holds a copy of the MCL amplitudes; in the adaptive clipping modes it is the
            // denominator of the channel importance ratio.
            var mapMaplawOutputIncrementExtra_p_vector = (double[])mapMd.AmplitudeMcl_cu.Clone();
            var amplitudeThresh_vector = (double[])mapMd.AmplitudeThr_cu.Clone();
            // The input rescaling factor starts at 1 and is raised or lowered by preemphasis
            // coefficients, clipping limits or the S-shaped fit.
            var maplawInRescalingFactor = new double[numberOfChannels];
            // Rounded band centre frequency of each channel in Hz, used directly as the index into
            // the frequency tables; 0 marks a channel with no band.
            var fa2_vector = new uint[numberOfChannels];

            for (int ch = 0; ch < numberOfChannels; ch++)
            {
                // A filter bank address below 12 means the channel has a band, so its cutoffs are
                // checked. Otherwise the centre frequency stays 0 and the preemphasis coefficient
                // is skipped for it.
                if (controlPs.FbAdd[ch].Get() < numberOfChannels)
                {
                    var cutoffFrequencyMaxima = fbMd.MaximumFrequency[ch];
                    var cutoffFrequencyMinima = fbMd.MinimumFrequency[ch];
                    // Relative comparison with double-precision machine epsilon as tolerance.
                    var fpcomparer = new FloatComparer(
                        2.220446049250313e-16,
                        FloatComparer.ComparisonMethod.Relative,
                        double.Epsilon);

                    if (fpcomparer.Equal(cutoffFrequencyMaxima, 0))
                    {
                        throw new InvalidOperationException(string.Format(
                            "The maximum cutoff frequency cannot be zero for channel {0}!", ch));
                    }

                    if (fpcomparer.Equal(cutoffFrequencyMinima, 0))
                    {
                        throw new InvalidOperationException(string.Format(
                            "The minimum cutoff frequency cannot be zero for channel {0}!", ch));
                    }

                    // The band must have positive width; equal or inverted cutoffs stop the whole
                    // calculation.
                    if (fpcomparer.LessEqual(cutoffFrequencyMaxima, cutoffFrequencyMinima))
                    {
                        throw new InvalidOperationException(string.Format(
                            "The maximum cutoff frequency cannot be smaller than or equal to the minimum cutoff frequency for channel {0}!", ch));
                    }

                    // Midpoint of the band, rounded half away from zero: cutoffs 1000 and 500 give
                    // 750, and 1000 and 501 give 750.5, which rounds to 751.
                    fa2_vector[ch] = (uint)Math.Round(
                            (cutoffFrequencyMaxima + cutoffFrequencyMinima) / 2.0, MidpointRounding.AwayFromZero);
                }
                else
                {
                    fa2_vector[ch] = 0;
                }

                maplawInRescalingFactor[ch] = 1;
                maplawOutRescalingFactor[ch] = 1;
                // cf_4 takes the section-2 compression factor and cf_2 the section-4 factor. Later
                // code uses cf_4 for the second curve section and cf_2 for the fourth.
                cf_4[ch] = maplawCompressionFactorSection2[ch];
                cf_2[ch] = maplawCompressionFactorSection4[ch];
                sec2_correction_factor[ch] = 1;
                sec4_correction_factor[ch] = 1;
            }

            switch (mapMd.OperationMode)
            {
                // Legacy mode keeps the metadata section limits, increments and compression
                // factors unchanged.
                case MapMaplawOperationMode.Legacy:     // Maplaw basic
                    break;
                case MapMaplawOperationMode.Preemphasis: // Preemphasis
                    for (int ch = 0; ch < numberOfChannels; ch++)
                    {
                        if (fa2_vector[ch] != 0)
                        {
                            // Input rescaling is the preemphasis coefficient at the band centre
                            // times the preamplification percentage; coefficient 1.6 with 50
                            // percent gives 0.8.
                            maplawInRescalingFactor[ch] = MaplawModuleConstants.CoefficientsForPreemphasis[fa2_vector[ch]] * (mapMd.PreAmplification / 100.0);
                        }

                        if (maplawCompressionFactorSection4[ch] != 0)
                        {
                            double cf_min = 0, cf_max = 0;
                            // The output factor makes up for the change in the log curve's end
                            // point. With cf 1000 and input factor 0.5, log10(501)/log10(1001) is
                            // about 0.900, so the factor is about 1.11.
                            maplawOutRescalingFactor[ch] = 1 / (Math.Log10(1 + cf_2[ch] * maplawInRescalingFactor[ch]) / Math.Log10(1 + cf_2[ch]));
                            maplawOutRescalingFactor[ch] = Math.Max(1, maplawOutRescalingFactor[ch]);
                            // Limits are computed for a 255-step section starting at output offset
                            // 0 with 100 percent post amplification. The factor is then clamped to
                            // them and the output factor recomputed with it.
                            GetCcompressionFactorLimits(ref cf_min, ref cf_max, 255, 0, maplawInRescalingFactor[ch], maplawOutRescalingFactor[ch], 100.0);
                            cf_2[ch] = NumericalUtility.Constrain(cf_2[ch], cf_min, cf_max);
                            maplawOutRescalingFactor[ch] = 1 / (Math.Log10(1 + cf_2[ch] * maplawInRescalingFactor[ch]) / Math.Log10(1 + cf_2[ch]));
                        }
                        else
                        {
                            maplawOutRescalingFactor[ch] = 1 / maplawInRescalingFactor[ch];
                        }

                        // Output rescaling is never below 1; an input factor above 1 would
                        // otherwise lower it.
                        maplawOutRescalingFactor[ch] = Math.Max(1, maplawOutRescalingFactor[ch]);

                        if (maplawCompressionFactorSection4[ch] != 0)
                        {
                            // With section-4 compression, sections 1 to 3 collapse to zero width
                            // and the log section spans the whole input. An increment of 100 puts
                            // its output start at 0.
                            maplawMaximumSection1_p[ch] = 0;
                            maplawMaximumSection2_p[ch] = 0;
                            maplawMaximumSection3_p[ch] = 0;
                            maplawMaximumSection4_p[ch] = 100;
                            maplawOutputIncrementSection2_p[ch] = 0;
                            maplawOutputIncrementSection4_p[ch] = 100;
                        }
                        else
                        {
                            maplawMaximumSection1_p[ch] = 0;
                            maplawMaximumSection2_p[ch] = 0;
                            // Without compression the linear third section ends where the scaled
                            // input reaches full output: input factor 2 gives 50 percent, and
                            // factors below 1 are capped at 100.
                            maplawMaximumSection3_p[ch] = NumericalUtility.Constrain(100 / maplawInRescalingFactor[ch], 0, 100);
                            maplawMaximumSection4_p[ch] = 0;
                            maplawOutputIncrementSection2_p[ch] = 0;
                            maplawOutputIncrementSection4_p[ch] = 0;
                        }
                    } // for ch
                    break;
                case MapMaplawOperationMode.Preemphasis1: // Preemphasis Adaptive Clipping 1
                case MapMaplawOperationMode.Preemphasis2: // Preemphasis Adaptive Clipping 2
                    // Per-channel working values for the two adaptive clipping modes. Preemphasis2
                    // differs only by an extra frequency-dependent correction of the preemphasis
                    // coefficient.
                    double[] upperMcl_NucleusMicShaped = new double[numberOfChannels];
                    double[] allowedDrc_OutputDb = new double[numberOfChannels];
                    double[] clippingLimit_p = new double[numberOfChannels];
                    double[] agcGain = new double[numberOfChannels];
                    double[] channelImportance = new double[numberOfChannels];

                    for (int ch = 0; ch < numberOfChannels; ch++)
                    {
                        // Estimating upper MCL / loudness - Microphone Shaping
                        upperMcl_NucleusMicShaped[ch] = ConvertDbhlToDbspl(mapMd.TargetHL, fa2_vector[ch]) +
                                                        MaplawModuleConstants.MicShapingSensitivity[fa2_vector[ch]] -
                                                        MaplawModuleConstants.MicShapingSensitivity[1000];

                        // Estimating upper MCL / loudness - Ambient Noise Influence
                        var upperMcl_dbspl = 20 * Math.Log10(Math.Pow(10, upperMcl_NucleusMicShaped[ch] / 20) +
                                                                  Math.Pow(10, mapMd.ExpectedAmbientLevel / 20));

                        // Calculate AGC gain
                        agcGain[ch] = CalculateAgcGain(agcMd.CompressionRatio, agcMd.SensitivityDefault, upperMcl_dbspl);

                        // Adjust DRC upper MCL (AGC impact on DRC)
                        allowedDrc_OutputDb[ch] = Math.Min(
                                0, upperMcl_NucleusMicShaped[ch] + agcGain[ch] - 103);

                        // Actual clipping limit
                        clippingLimit_p[ch] = NumericalUtility.Constrain(
                                Math.Round(Math.Pow(10, allowedDrc_OutputDb[ch] / 20) * 255,
                                           MidpointRounding.AwayFromZero) *
                                4 / 1024 * 100,
                                0, 100);

                        // Hearing ergonomic - Percent of stimulation current relative to MCL of audio frequency.
                        // Channel Importance
                        channelImportance[ch] = 100;
                        // Importance is threshold over MCL in percent, capped to 0..100; it stays
                        // 100 when the MCL amplitude is not positive.
                        if (mapMaplawOutputIncrementExtra_p_vector[ch] > 0)
                        {
                            channelImportance[ch] = NumericalUtility.Constrain(
                                    amplitudeThresh_vector[ch] / mapMaplawOutputIncrementExtra_p_vector[ch] * 100, 0, 100);
                        }

                        // Load Preemphasis coefficients
                        if (fa2_vector[ch] != 0)
                        {
                            var preEmphasisCorrection =
                                    MaplawModuleConstants.CoefficientsForPreemphasis[fa2_vector[ch]] *
                                    (mapMd.PreAmplification * 0.01);

                            if (mapMd.OperationMode == MapMaplawOperationMode.Preemphasis2)
                            {
                                preEmphasisCorrection *=
                                        MaplawModuleConstants.PreemphasisCorrection[fa2_vector[ch]];
                            }

                            double preEmphasisCorrectionPercent;
                            // Below full clipping, the coefficient is remapped onto the span above
                            // the clipping limit: coefficient 1.5 with a 50 percent limit gives
                            // (1.5 − 0.5)/(1 − 0.5) = 2.
                            if (clippingLimit_p[ch] < 100)
                            {
                                preEmphasisCorrectionPercent = (preEmphasisCorrection - clippingLimit_p[ch] / 100) /
                                                               (1 - clippingLimit_p[ch] / 100);
                            }
                            else
                            {
                                preEmphasisCorrectionPercent = preEmphasisCorrection;
                            }

                            maplawInRescalingFactor[ch] = maplawInRescalingFactor[ch] * preEmphasisCorrectionPercent;
                        }

                        // Calculate new MAPLAW out scaling factor
                        if (maplawCompressionFactorSection4[ch] != 0)
                        {
                            // In these modes the section-4 compression factor is raised to at
                            // least 4 before the output factor is derived from it.
                            cf_2[ch] = Math.Max(cf_2[ch], 4);
                            maplawOutRescalingFactor[ch] = 1 / (Math.Log10(1 + cf_2[ch] * maplawInRescalingFactor[ch]) / Math.Log10(1 + cf_2[ch]));
                        }
                        else
                        {
                            maplawOutRescalingFactor[ch] = 1 / maplawInRescalingFactor[ch];
                        }

                        maplawOutRescalingFactor[ch] = Math.Max(1, maplawOutRescalingFactor[ch]);

                        if (maplawCompressionFactorSection4[ch] != 0)
                        {
                            // The first three sections end at the clipping limit, and the log
                            // section runs from there to full input.
                            maplawMaximumSection1_p[ch] = clippingLimit_p[ch];
                            maplawMaximumSection2_p[ch] = clippingLimit_p[ch];
                            maplawMaximumSection3_p[ch] = clippingLimit_p[ch];
                            maplawMaximumSection4_p[ch] = 100;
                            maplawOutputIncrementSection2_p[ch] = 0;
                            // The log section's output start equals the channel importance:
                            // importance 30 gives an increment of 70 and later an output offset of
                            // round(30·2.54) = 76.
                            maplawOutputIncrementSection4_p[ch] = 100 - channelImportance[ch];
                        }
                        else
                        {
                            maplawMaximumSection1_p[ch] = clippingLimit_p[ch];
                            maplawMaximumSection2_p[ch] = clippingLimit_p[ch];
                            maplawMaximumSection3_p[ch] = NumericalUtility.Constrain(100 / maplawInRescalingFactor[ch], 0, 100);
                            maplawMaximumSection4_p[ch] = 0;
                            maplawOutputIncrementSection2_p[ch] = 0;
                            maplawOutputIncrementSection4_p[ch] = 0;
                        }
                    }
                    break;

                case MapMaplawOperationMode.Isophone1:
                case MapMaplawOperationMode.Isophone2:
                case MapMaplawOperationMode.Isophone2Fft:
                    // Every isophon variant stops the calculation here.
                    throw new NotSupportedException();

                case MapMaplawOperationMode.SShaped: // S-Shaped
                    for (int ch = 0; ch < numberOfChannels; ch++)
                    {
                        if (fa2_vector[ch] != 0)
                        {
                            // Same preemphasis input factor as plain Preemphasis; the S-shaped fit
                            // then replaces it and all section values in place through the ref
                            // arguments.
                            maplawInRescalingFactor[ch] = MaplawModuleConstants.CoefficientsForPreemphasis[fa2_vector[ch]] * (mapMd.PreAmplification / 100.0);
                        }

                        CalculateSShaped(
                                ref (maplawMaximumSection1_p[ch]),
                                ref (maplawMaximumSection2_p[ch]),
                                ref (maplawMaximumSection3_p[ch]),
                                ref (maplawMaximumSection4_p[ch]),
                                ref (maplawOutputIncrementSection2_p[ch]),
                                ref (maplawOutputIncrementSection4_p[ch]),
                                ref (cf_4[ch]), ref (cf_2[ch]),
                                ref (maplawInRescalingFactor[ch]),
                                ref (maplawOutRescalingFactor[ch]),
                                ref (sec2_correction_factor[ch]),
                                ref (sec4_correction_factor[ch]));
                    } // for ch

                    break;
            }

            // Check
            for (int ch = 0; ch < numberOfChannels; ++ch)
            {
                // Checked for every mode: together the two output increments may not exceed the
                // full 100 percent output span.
                if (maplawOutputIncrementSection2_p[ch] + maplawOutputIncrementSection4_p[ch] > 100)
                {
                    throw new ArgumentException(
                        $"Maplaw module: The sum of 'maplawOutputIncrementSection2_p' and 'maplawOutputIncrementSection4_p' is grater than 100.");
                }
            }

            switch (mapMd.CompressionMode)
            {
                // Lookup-table mode selects pattern generator 0, copies the full metadata table
                // and returns, so none of the per-channel section coefficients below are written.
                case MaplawCompressionMode.LookupTable:
                    controlPs.PatGen.Set(0);
                    for (int i = 0; i < controlPs.MaplawLookupTable.Length; ++i)
                    {
                        controlPs.MaplawLookupTable[i].Set(mapMd.LookupTable[i]);
                    }
                    return;

                case MaplawCompressionMode.ChannelSpecific:
                    controlPs.PatGen.Set(3);
                    for (int i = 0; i < 128; ++i) // PATGEN=3 needs only half of the LUT, e.g. (IntLut < 128)
                    {
                        // Fills the first half of the table with a log2 curve scaled to 0..127: i
                        // = 0 gives 0, i = 64 gives round(0.585·128) = 75, and i = 127 gives 127.
                        controlPs.MaplawLookupTable[i].Set((int)Math.Round((Math.Log(i + 128, 2) - 7) * 128, MidpointRounding.AwayFromZero));
                    }
                    break;
            }

            // For compression modes other than the two above, neither the pattern generator nor
            // the table is written here, but these per-channel coefficients still are.
            for (int ch = 0; ch < numberOfChannels; ch++)
            {
                // Percent limits become 0..255 input steps (40 percent gives 102). Each later
                // offset is raised to at least the previous one, so the offsets never decrease.
                int section2OffsetX = (int)Math.Round(maplawMaximumSection1_p[ch] * 2.55, MidpointRounding.AwayFromZero);
                int section3OffsetX = Math.Max(section2OffsetX,
                    (int)Math.Round(maplawMaximumSection2_p[ch] * 2.55, MidpointRounding.AwayFromZero));
                int section4OffsetX = Math.Max(section3OffsetX,
                    (int)Math.Round(maplawMaximumSection3_p[ch] * 2.55, MidpointRounding.AwayFromZero));
                int section5OffsetX = Math.Max(section4OffsetX,
                    (int)Math.Round(maplawMaximumSection4_p[ch] * 2.55, MidpointRounding.AwayFromZero));
                // Output values use 2.54 per percent, so 100 percent maps to 254 and 50 percent to
                // 127.
                int section2MaxY = (int)Math.Round(maplawOutputIncrementSection2_p[ch] * 2.54, MidpointRounding.AwayFromZero);
                int section4OffsetY = (int)Math.Round((100 - maplawOutputIncrementSection4_p[ch]) * 2.54, MidpointRounding.AwayFromZero);

                // Widens a one-step third section to two steps so that offsets sent to the device
                // never leave that section one step wide.
                LimitSectionOffsets(
                        ref section2OffsetX,
                        ref section3OffsetX,
                        ref section4OffsetX,
                        ref section5OffsetX);

                controlPs.MaplawSec2_OffsetX[ch].Set(section2OffsetX);
                controlPs.MaplawSec3_OffsetX[ch].Set(section3OffsetX);
                controlPs.MaplawSec4_OffsetX[ch].Set(section4OffsetX);
                controlPs.MaplawSec5_OffsetX[ch].Set(section5OffsetX);
                controlPs.MaplawSec2_MaxY[ch].Set(section2MaxY);
                controlPs.MaplawSec4_OffsetY[ch].Set(section4OffsetY);

                double secondSectionFactorOne;
                double secondSectionFactorTwo;
                int tempLength      = section3OffsetX - section2OffsetX;
                if (tempLength > 0)
                {
                    // Only an S-shaped curve whose second section spans the full 255 steps keeps
                    // the input rescaling factor in its first coefficient; every other case uses
                    // the compression factor alone.
                    if (mapMd.OperationMode == MapMaplawOperationMode.SShaped && tempLength == 255)
                    {
                        secondSectionFactorOne  = maplawInRescalingFactor[ch] * cf_4[ch] / tempLength * 256.0;
                    }
                    else
                    {
                        secondSectionFactorOne  = cf_4[ch] / tempLength * pow2_8;
                    }

                    // Second gain: output height of the section divided by log2(1 + compression
                    // factor), in units of 1/256.
                    secondSectionFactorTwo  = controlPs.MaplawSec2_MaxY[ch].Get() / Math.Log(1 + cf_4[ch], 2) * pow2_8;
                }
                else
                {
                    // An empty second section gets the fixed value 32 for both of its
                    // coefficients.
                    secondSectionFactorOne  = 32;
                    secondSectionFactorTwo  = 32;
                }

                int K1_M, K1_E, K2_M, K2_E;

                // Second section calculation
                CicModule.CreateMantissaExponent(secondSectionFactorOne, out K1_M, out K1_E, 11, 5);
                // Exponents from 5 to 31 are kept; above 31 the coefficient saturates at the
                // register's largest mantissa, and below 5 its mantissa becomes 0.
                LimitMantissaExponent(ref K1_M, ref K1_E, 5, 31,
                    controlPs.MaplawSec2_K1M[ch].MaximumValue);
                controlPs.MaplawSec2_K1M[ch].Set(K1_M);
                controlPs.MaplawSec2_K1E[ch].Set(K1_E);

                // Second section calculation
                CicModule.CreateMantissaExponent(secondSectionFactorTwo, out K2_M, out K2_E, 9, 4);
                LimitMantissaExponent(ref K2_M, ref K2_E, 5, 13,
                    controlPs.MaplawSec2_K2M[ch].MaximumValue);
                controlPs.MaplawSec2_K2M[ch].Set(K2_M);
                controlPs.MaplawSec2_K2E[ch].Set(K2_E);

                // Third section calculation
                tempLength = section4OffsetX - section3OffsetX;
                double thirdSectionFactor;
                if (tempLength > 0)
                {
                    // Linear slope of the third section in 1/256 units: a rise from 0 to 127 over
                    // 102 steps gives 127/102·256 ≈ 318.7. Falling or very steep slopes are capped
                    // to 0..49088.
                    thirdSectionFactor = (double)(section4OffsetY - section2MaxY) / tempLength * pow2_8;
                    thirdSectionFactor = NumericalUtility.Constrain(thirdSectionFactor, 0, 49088);
                }
                else
                {
                    // An empty third section gets slope 256, the same value a rise equal to its
                    // run would give.
                    thirdSectionFactor = pow2_8;
                }

                int m3_mantissa, m3_exponent;

                CicModule.CreateMantissaExponent(thirdSectionFactor, out m3_mantissa, out m3_exponent, 8, 4);
                LimitMantissaExponent(ref m3_mantissa, ref m3_exponent, 8, 14,
                    controlPs.MaplawSec3_SlopeM[ch].MaximumValue);
                controlPs.MaplawSec3_SlopeM[ch].Set(m3_mantissa);
                controlPs.MaplawSec3_SlopeE[ch].Set(m3_exponent);

                // Fourth section calculation
                tempLength = section5OffsetX - section4OffsetX;
                double fourthSectionFactorOne;
                double fourthSectionFactorTwo;
                int K3_M, K3_E, K4_M, K4_E;
                if (tempLength > 0)
                {
                    // Fourth-section input gain: input rescaling times compression factor per
                    // input step, in 1/256 units.
                    fourthSectionFactorOne  = maplawInRescalingFactor[ch] * cf_2[ch] / tempLength * Math.Pow(2, 8);
                    // Fourth-section output gain covers the output still left above the section's
                    // starting offset. It is scaled up by the output rescaling factor and down by
                    // the S-shaped correction factor.
                    fourthSectionFactorTwo  = NumericalUtility.Constrain(254 - section4OffsetY, 0, 254)
                                            / Math.Log(1 + cf_2[ch], 2) * maplawOutRescalingFactor[ch]
                                            / sec4_correction_factor[ch] * 1.0 * pow2_8;
                }
                else
                {
                    fourthSectionFactorOne  = 32;
                    fourthSectionFactorTwo  = 32;
                }

                CicModule.CreateMantissaExponent(fourthSectionFactorOne, out K3_M, out K3_E, 11, 5);

                LimitMantissaExponent(ref K3_M, ref K3_E, 5, 31,
                    controlPs.MaplawSec4_K1M[ch].MaximumValue);
                controlPs.MaplawSec4_K1M[ch].Set(K3_M);
                controlPs.MaplawSec4_K1E[ch].Set(K3_E);

                CicModule.CreateMantissaExponent(fourthSectionFactorTwo, out K4_M, out K4_E, 9, 4);
                LimitMantissaExponent(ref K4_M, ref K4_E, 5, 13, controlPs.MaplawSec4_K2M[ch].MaximumValue);
                controlPs.MaplawSec4_K2M[ch].Set(K4_M);
                controlPs.MaplawSec4_K2E[ch].Set(K4_E);
            }
        }

        /// <summary>
        /// Finds the range a log-section compression factor may take so that its coefficients stay
        /// within fixed limits. The section length is divided by the input rescaling and by 256;
        /// the ends of that range come from the output slope spread over the shortest (32) and
        /// longest (16368) section lengths. It returns false for a non-positive length or input
        /// factor but still fills both limits.
        /// </summary>
        private static bool GetCcompressionFactorLimits(
            ref double cf_min,
            ref double cf_max,
            double sec_length,
            double sec_offset,
            double maplawInRescalingFactor,
            double maplawOutRescalingFactor,
            double mapMaplawPostAmplification_p)
        {
            bool result = true;

            // Limits for compression factor (cf_min and cf_max)
            // Min Gain
            double linear_limit_cf_min = 32.0;
            // Max Gain
            double linear_limit_cf_max = 4.29391872e9;
            // Sec min value
            double sec_length_min = 32;
            // Sec max value
            double sec_length_max = 16368;

            if (sec_length <= 0)
            {
                result = false;
            }

            if (maplawInRescalingFactor <= 0)
            {
                result = false;
            }

            // For 255 steps and input factor 1, the normalised length is 255/256 ≈ 0.996, giving a
            // linear minimum of about 31.875.
            double sec_length_normalized = (sec_length / maplawInRescalingFactor) * Math.Pow(2, -8);
            double sec_offset_normalized = 254 - sec_offset;

            double linear_cf_min = linear_limit_cf_min * sec_length_normalized;
            double linear_cf_max = linear_limit_cf_max * sec_length_normalized;

            double post_sensitivity_max = Math.Log(linear_cf_max * 1 + 1, 2);
            double post_sensitivity_min = Math.Log(linear_cf_min * 1 + 1, 2);

            // The slope-based limits apply only while the offset lies at or below 254 output
            // steps; larger offsets fall back to the plain linear limits.
            if (sec_offset_normalized >= 0)
            {
                // With offset 0, output factor 1 and 100 percent, the slope is 254·256 = 65024.
                double cf_max_slope = sec_offset_normalized * maplawOutRescalingFactor *
                                           mapMaplawPostAmplification_p / 100.0 * Math.Pow(2, 8);

                // Max Gain
                double post_sensitivity = NumericalUtility.Constrain(cf_max_slope / sec_length_min, post_sensitivity_min, post_sensitivity_max);
                // 65024/32 is far above the upper bound, so cf_max becomes the linear maximum
                // itself.
                cf_max = Math.Pow(2, post_sensitivity) - 1;

                // Min Gain
                post_sensitivity = NumericalUtility.Constrain(cf_max_slope / sec_length_max, post_sensitivity_min, post_sensitivity_max);
                // 65024/16368 ≈ 3.97 lies under log2(32.875) ≈ 5.04, so in that example cf_min
                // becomes 31.875.
                cf_min = Math.Pow(2, post_sensitivity) - 1;
            }
            else
            {
                cf_min = linear_cf_min;
                cf_max = linear_cf_max;
            }

            return result;
        }

        /// <summary> Limits the mantissa and exponent values of a coefficient</summary>
        private static void LimitMantissaExponent(ref int mantissa,
                                      ref int exponent,
                                      int exponent_min,
                                      int exponent_max,
                                      int mantissa_max)
        {
            // Only out-of-range exponents change anything: too large saturates to the largest
            // representable mantissa, too small forces the coefficient to zero, and values in
            // range pass through.
            if (exponent > exponent_max)
            {
                exponent = exponent_max;
                mantissa = mantissa_max;
            }
            else if (exponent < exponent_min)
            {
                exponent = exponent_min;
                mantissa = 0;
            }
        }

        /// <summary>
        /// Converts the four offsets into five lengths that sum to 255, widens a third section of
        /// exactly one step by taking a step from a neighbour, and rebuilds the offsets from the
        /// lengths. It returns false if no step was available or the lengths do not sum to 255.
        /// </summary>
        private static bool LimitSectionOffsets(
            ref int section2OffsetX,
            ref int section3OffsetX,
            ref int section4OffsetX,
            ref int section5OffsetX)
        {
            var result = true;
            var length1 = section2OffsetX;
            var length2 = section3OffsetX - section2OffsetX;
            var length3 = section4OffsetX - section3OffsetX;
            var length4 = section5OffsetX - section4OffsetX;
            var length5 = 255 - section5OffsetX;

            // A step is taken from section 4, then section 5, then section 2, then section 1.
            // Offsets 0, 0, 1, 1 give lengths 0, 0, 1, 0, 254 and become 0, 0, 2, 2.
            if (length3 == 1)
            {
                // move one up, or down if at max
                if (length4 + length5 >= 1)
                {
                    if (length4 >= 1)
                    {
                        --length4;
                    }
                    else if (length5 >= 1)
                    {
                        --length5;
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    if (length2 >= 1)
                    {
                        --length2;
                    }
                    else if (length1 >= 1)
                    {
                        --length1;
                    }
                    else
                    {
                        result = false;
                    }
                }

                ++length3;
            }

            // check
            if (length1 + length2 + length3 + length4 + length5 != 255)
            {
                result = false;
            }

            section2OffsetX = length1;
            section3OffsetX = section2OffsetX + length2;
            section4OffsetX = section3OffsetX + length3;
            section5OffsetX = section4OffsetX + length4;

            return result;
        }

        /// <summary> Calculates the volume</summary>
        private static void CalculateVolumeAndSetParameters(MaplawMetadata mapMd, ControlParameterSet controlPs, AgcRcParameterSet agcRcPs)
        {
            // A volume mode not listed here leaves the control parameter as it was.
            switch (mapMd.VolumeOperationMode)
            {
                case MapVolumeOperationMode.IBK:
                    controlPs.VolMode.Set((int)VolumeMode.IBK);
                    break;

                case MapVolumeOperationMode.RTI:
                    controlPs.VolMode.Set((int)VolumeMode.RTI);
                    break;

                case MapVolumeOperationMode.Linear:
                    controlPs.VolMode.Set((int)VolumeMode.Linear);
                    break;
            }

            uint volumeAux0 = 0, volumeAux1 = 0, volumeAux2 = 0, volumeStep = 0;
            // The named arguments pair the outputs in an unusual way: a goes into volumeAux2, k
            // into volumeAux0 and def into volumeAux1; the lines below undo this.
            CalculateUnscaledToScaledParameters(
                volumeDefault: mapMd.VolumeDefault,
                volumeMaximum: mapMd.VolumeMaximum,
                volumeMinimum: mapMd.VolumeMinimum,
                a: ref volumeAux2,
                k: ref volumeAux0,
                def: ref volumeAux1,
                step: ref volumeStep);

            var volumeK = volumeAux0;
            var volumeA = volumeAux2;
            // Step and default share one byte, step in the top two bits: step 1 with default 32
            // gives 96. Step is at most 3 and default at most 63, so the value fits.
            var volumeDef = volumeStep * 64 + volumeAux1;

            agcRcPs.A_vol.Set((byte)volumeA);
            agcRcPs.K_vol.Set((byte)volumeK);
            agcRcPs.Def_vol.Set((byte)volumeDef);
        }

        /// <summary> Calculates the Programmable Stimulation Settings if no nulls are found </summary>
        private static void CalculatePssAndSetParameters(MaplawMetadata mapMd, StimulationMetadata stmMd, ControlParameterSet controlPs, DatawordGeneratorParameterSet dgPs, double[] maplawOutRescalingFactor)
        {
            // Require: If the one of the virtual channels is ACTIVE an exception is thrown (for future reference)
            if (controlPs.VcN.Get() != 0)
                throw new ArgumentException("Virtual Channels must be deactivated for PSS calculations!");

            // Works out per-channel current range, threshold shift and slope for the implant. It
            // throws if virtual channels are on, the protocol or implant is unsupported, or any
            // channel's scaled MCL exceeds the current limit or falls below its threshold.
            int channel;
            double[] deltaAmpMcl_cu = new double[numberOfChannels];
            double[] deltaAmpMcl_cu_limit = new double[numberOfChannels];

            // Some data word protocols are rejected outright. Two require particular implant
            // types, and Dp40Plus is accepted with any type.
            switch (stmMd.DatawordProtocol)
            {
                case StmDatawordProtocol.Dp40PlusPlusExtended:
                    throw new NotSupportedException("The used data word " + stmMd.DatawordProtocol.ToString() + " is not supported.");
                case StmDatawordProtocol.Dp40PlusPlusModified:
                    throw new NotSupportedException("The used data word " + stmMd.DatawordProtocol.ToString() + " is not supported.");
                case StmDatawordProtocol.Dp40X: // fall through
                case StmDatawordProtocol.Dp40C: // fall through
                    if (stmMd.ImplantType != StmImplantType.C40)
                    {
                        throw new InvalidOperationException("The implant type '" + stmMd.ImplantType.ToString() +
                                                            " cannot be used ' with the data word '" + stmMd.DatawordProtocol.ToString() + "'.");
                    }
                    break;
                case StmDatawordProtocol.Dp40Plus:
                    break;
                case StmDatawordProtocol.Dp40PlusPlus:
                    if (stmMd.ImplantType != StmImplantType.CONCERTO &&
                        stmMd.ImplantType != StmImplantType.SYNCHRONY &&
                        stmMd.ImplantType != StmImplantType.SONATA &&
                        stmMd.ImplantType != StmImplantType.PULSAR)
                    {
                        throw new InvalidOperationException("The implant type '" + stmMd.ImplantType.ToString() +
                                                            " cannot be used ' with the data word '" + stmMd.DatawordProtocol.ToString() + "'.");
                    }
                    break;
            }

            // Verify if MCL is higher than Threshold after MicShaping and AGC Gain
            for (channel = 0; channel < numberOfChannels; channel++)
            {
                // The mapping step always raises factors to at least 1, so this only trips if that
                // step is changed or skipped.
                if (maplawOutRescalingFactor[channel] < 1)
                {
                    throw new ArgumentOutOfRangeException("The MCL output re-scaling factor cannot be smaller than 1.0 for enabled channel '" + channel.ToString() + "'.");
                }
                // Shrinks the MCL-to-threshold span by the output rescaling factor: MCL 500,
                // threshold 100 and factor 2 give 300.
                deltaAmpMcl_cu[channel] = (mapMd.AmplitudeMcl_cu[channel] - mapMd.AmplitudeThr_cu[channel]) / maplawOutRescalingFactor[channel] + mapMd.AmplitudeThr_cu[channel];
            }

            deltaAmpMcl_cu.CopyTo(deltaAmpMcl_cu_limit, 0);

            double currentStepSize;
            uint[] slopeFromStimulationCurrent = new uint[numberOfChannels];
            uint[] IPGslope_vector = new uint[numberOfChannels];
            uint[] current_range_list = new uint[numberOfChannels];
            uint[] rangeVector = new uint[16];

            switch (stmMd.ImplantType)
            {
                case StmImplantType.FUTURE:
                    throw new NotSupportedException("Implant Type not supported in PSS calculations.");

                // The lowest range whose maximum is not exceeded is chosen. 300 lies below 423.7,
                // so range 0 with step 3.31015625 applies.
                case StmImplantType.C40:
                    for (channel = 0; channel < numberOfChannels; channel++)
                    {
                        if (deltaAmpMcl_cu_limit[channel] > maxCurrentC40[(int)StmImplantCurrentRange.C40_3])
                        {
                            throw new ArgumentOutOfRangeException("The MCL amplitude exceeds the maximum stimulation current on channel '" + channel.ToString() + "'.");
                        }

                        if (deltaAmpMcl_cu[channel] < mapMd.AmplitudeThr_cu[channel])
                        {
                            throw new ArgumentOutOfRangeException("The threshold amplitude exceeds the MCL amplitude on channel '" + channel.ToString() + "'.");
                        }

                        if (deltaAmpMcl_cu_limit[channel] > maxCurrentC40[(int)StmImplantCurrentRange.C40_2])
                        {
                            currentStepSize = currentStepSizesC40[(int)StmImplantCurrentRange.C40_3];
                            current_range_list[channel] = (uint)StmImplantCurrentRange.C40_3;
                        }
                        else if (deltaAmpMcl_cu_limit[channel] > maxCurrentC40[(int)StmImplantCurrentRange.C40_1])
                        {
                            currentStepSize = currentStepSizesC40[(int)StmImplantCurrentRange.C40_2];
                            current_range_list[channel] = (uint)StmImplantCurrentRange.C40_2;
                        }
                        else if (deltaAmpMcl_cu_limit[channel] > maxCurrentC40[(int)StmImplantCurrentRange.C40_0])
                        {
                            currentStepSize = currentStepSizesC40[(int)StmImplantCurrentRange.C40_1];
                            current_range_list[channel] = (uint)StmImplantCurrentRange.C40_1;
                        }
                        else
                        {
                            currentStepSize = currentStepSizesC40[(int)StmImplantCurrentRange.C40_0];
                            current_range_list[channel] = (uint)StmImplantCurrentRange.C40_0;
                        }
                        // Currents become 0..127 step counts, one step lower and floored:
                        // 300/3.310 ≈ 90.6 gives 89, and threshold 100 gives 29, so the slope is
                        // 60.
                        uint MCLpre = (uint)Math.Floor(Math.Max(0, deltaAmpMcl_cu[channel] / currentStepSize - 1));
                        MCLpre = NumericalUtility.Constrain(MCLpre, 0u, 127u);

                        uint Thrpre = (uint)Math.Floor(Math.Max(0, mapMd.AmplitudeThr_cu[channel] / currentStepSize - 1));
                        Thrpre = NumericalUtility.Constrain(Thrpre, 0u, 127u);

                        IPGslope_vector[channel] = Thrpre;
                        // The threshold check above keeps the MCL count at or above the threshold
                        // count, so this unsigned difference cannot wrap.
                        slopeFromStimulationCurrent[channel] = NumericalUtility.Constrain(MCLpre - Thrpre, 0u, 127u);
                    }
                    break;

                case StmImplantType.C40PLUS:
                    for (channel = 0; channel < numberOfChannels; channel++)
                    {
                        if (deltaAmpMcl_cu_limit[channel] > maxCurrentC40Plus[(int)StmImplantCurrentRange.C40Plus_3])
                        {
                            throw new ArgumentOutOfRangeException("The MCL amplitude exceeds the maximum stimulation current on channel '" + channel.ToString() + "'.");
                        }

                        if (deltaAmpMcl_cu[channel] < mapMd.AmplitudeThr_cu[channel])
                        {
                            throw new ArgumentOutOfRangeException("The threshold amplitude exceeds the MCL amplitude on channel '" + channel.ToString() + "'.");
                        }

                        if (deltaAmpMcl_cu_limit[channel] > maxCurrentC40Plus[(int)StmImplantCurrentRange.C40Plus_2])
                        {
                            currentStepSize = currentStepSizesC40Plus[(int)StmImplantCurrentRange.C40Plus_3];
                            current_range_list[channel] = (uint)StmImplantCurrentRange.C40Plus_3;
                        }
                        else if (deltaAmpMcl_cu_limit[channel] > maxCurrentC40Plus[(int)StmImplantCurrentRange.C40Plus_1])
                        {
                            currentStepSize = currentStepSizesC40Plus[(int)StmImplantCurrentRange.C40Plus_2];
                            current_range_list[channel] = (uint)StmImplantCurrentRange.C40Plus_2;
                        }
                        else if (deltaAmpMcl_cu_limit[channel] > maxCurrentC40Plus[(int)StmImplantCurrentRange.C40Plus_0])
                        {
                            currentStepSize = currentStepSizesC40Plus[(int)StmImplantCurrentRange.C40Plus_1];
                            current_range_list[channel] = (uint)StmImplantCurrentRange.C40Plus_1;
                        }
                        else
                        {
                            currentStepSize = currentStepSizesC40Plus[(int)StmImplantCurrentRange.C40Plus_0];
                            current_range_list[channel] = (uint)StmImplantCurrentRange.C40Plus_0;
                        }
                        uint MCLpre = (uint)Math.Floor(Math.Max(0, deltaAmpMcl_cu[channel] / currentStepSize - 1));
                        MCLpre = NumericalUtility.Constrain(MCLpre, 0u, 127u);

                        uint Thrpre = (uint)Math.Floor(Math.Max(0, mapMd.AmplitudeThr_cu[channel] / currentStepSize - 1));
                        Thrpre = NumericalUtility.Constrain(Thrpre, 0u, 127u);

                        IPGslope_vector[channel] = Thrpre;
                        slopeFromStimulationCurrent[channel] = NumericalUtility.Constrain(MCLpre - Thrpre, 0u, 127u);
                    }
                    break;

                // These four types share one 1200-unit scale, cut in halves for lower ranges at
                // the 600, 300 and 150 boundaries.
                case StmImplantType.CONCERTO:
                case StmImplantType.PULSAR:
                case StmImplantType.SONATA:
                case StmImplantType.SYNCHRONY:
                    for (channel = 0; channel < numberOfChannels; channel++)
                    {
                        if (deltaAmpMcl_cu_limit[channel] > maxCurrentC40PlusPlus)
                        {
                            throw new ArgumentOutOfRangeException("The MCL amplitude exceeds the maximum stimulation current on channel '" + channel.ToString() + "'.");
                        }

                        if (deltaAmpMcl_cu[channel] < mapMd.AmplitudeThr_cu[channel])
                        {
                            throw new ArgumentOutOfRangeException("The threshold amplitude exceeds the MCL amplitude on channel '" + channel.ToString() + "'.");
                        }
                        double currentRangeScalingFactor;

                        if (deltaAmpMcl_cu_limit[channel] > 600)
                        {
                            current_range_list[channel] = (uint)StmImplantCurrentRange.CIP_3;
                            // The scale is 1200 divided by 2 to the power of (3 minus the range
                            // value); a range value of 3 gives 1200.
                            currentRangeScalingFactor = (maxCurrentC40PlusPlus / Math.Pow(2, 3 - current_range_list[channel]));
                        }
                        else if (deltaAmpMcl_cu_limit[channel] > 300)
                        {
                            current_range_list[channel] = (uint)StmImplantCurrentRange.CIP_2;
                            currentRangeScalingFactor = (maxCurrentC40PlusPlus / Math.Pow(2, 3 - current_range_list[channel]));
                        }
                        else if (deltaAmpMcl_cu_limit[channel] > 150)
                        {
                            current_range_list[channel] = (uint)StmImplantCurrentRange.CIP_1;
                            currentRangeScalingFactor = (maxCurrentC40PlusPlus / Math.Pow(2, 3 - current_range_list[channel]));
                        }
                        else
                        {
                            current_range_list[channel] = (uint)StmImplantCurrentRange.CIP_0;
                            currentRangeScalingFactor = (maxCurrentC40PlusPlus / Math.Pow(2, 3 - current_range_list[channel]));
                        }
                        // Linear scaling to 127: 450 units on a 600-unit scale gives floor(95.25)
                        // = 95.
                        uint MCLpre = (uint)Math.Floor((deltaAmpMcl_cu[channel] / currentRangeScalingFactor) * 127);
                        MCLpre = NumericalUtility.Constrain(MCLpre, 0u, 127u);

                        uint Thrpre = (uint)Math.Floor((mapMd.AmplitudeThr_cu[channel] / currentRangeScalingFactor) * 127);
                        Thrpre = NumericalUtility.Constrain(Thrpre, 0u, 127u);

                        // difference goes into the slope
                        IPGslope_vector[channel] = Thrpre;
                        slopeFromStimulationCurrent[channel] = NumericalUtility.Constrain(MCLpre - Thrpre, 0u, 127u);
                    }
                    break;
            }


            // Fill full vectors (cmod7 use per blocks)
            for (channel = 0; channel < rangeVector.Length; channel++)
            {
                rangeVector[channel] = 0;
            }

            for (channel = 0; channel < numberOfChannels; channel++)
            {
                // Ranges are stored per electrode, using each channel's first electrode as the
                // index into the 16-entry vector; electrodes with no channel keep range 0.
                rangeVector[controlPs.VcFirstElectrode[channel].Get()] = current_range_list[channel];
                // In the adaptive clipping modes the threshold shift is added into the slope and
                // the shift set to 0, so stimulation starts from zero current.
                if (mapMd.OperationMode == MapMaplawOperationMode.Preemphasis1 ||
                    mapMd.OperationMode == MapMaplawOperationMode.Preemphasis2)
                {
                    slopeFromStimulationCurrent[channel] += IPGslope_vector[channel];
                    IPGslope_vector[channel] = 0;
                }
                controlPs.PssSlope[channel].Set((int)slopeFromStimulationCurrent[channel]);
                controlPs.PssShift[channel].Set((int)IPGslope_vector[channel]);
            }

            // The reference current ranges for all 16 electrodes go to the data word generator.
            for (channel = 0; channel < rangeVector.Length; channel++)
                dgPs.ReferenceCurrentRange[channel] = (int)rangeVector[channel];
        }

        /// <summary>
        /// Legacy S-shaped Compressive function.
        /// </summary>
        private static void CalculateSShaped(
            ref double maplawMaximumSection1_p,
            ref double maplawMaximumSection2_p,
            ref double maplawMaximumSection3_p,
            ref double maplawMaximumSection4_p,
            ref double maplawOutputIncrementSection2_p,
            ref double maplawOutputIncrementSection4_p,
            ref double maplawCompressionFactorSection2,
            ref double maplawCompressionFactorSection4,
            ref double maplawInRescalingFactor,
            ref double maplawOutRescalingFactor,
            ref double sec2_correction_factor,
            ref double sec4_correction_factor)
        {
            // Fits a four-section S curve (log, linear, log) to the section limits and increments,
            // then writes back the resulting limits, increments, compression factors, rescaling
            // factors and correction factors through the ref arguments.
            var fpcomparer = new FloatComparer(
                2.220446049250313e-16, FloatComparer.ComparisonMethod.Relative, double.Epsilon);

            // Section 4 is the default, so when no boundary passes 255 the section-4 corrections
            // are used with full output.
            MapSShapeSections sectionType = MapSShapeSections.Section4; // default
            double maplawMaximumSection1 = 0;
            double maplawMaximumSection2 = maplawMaximumSection2_p;
            double maplawMaximumSection3 = maplawMaximumSection3_p;
            // Section 1 always starts at 0 and section 4 always ends at 100, whatever the caller
            // passed.
            double maplawMaximumSection4 = 100.0;
            // The section-4 increment is turned into the output level where section 4 starts: an
            // increment of 30 gives 70.
            double maplawOutputIncrementSection4 = 100.0 - maplawOutputIncrementSection4_p;
            double maplawOutputIncrementSection2 = maplawOutputIncrementSection2_p;

            // Output height of the linear middle section: the section-4 start level minus the
            // section-2 increment.
            double maplawOutputIncrementExtraSection2 = maplawOutputIncrementSection4 - maplawOutputIncrementSection2;

            // Sanity checks
            if (fpcomparer.Greater(maplawMaximumSection2, maplawMaximumSection3) || fpcomparer.Greater(maplawOutputIncrementSection2, maplawOutputIncrementSection4))
            {
                throw new ArgumentException("Maplaw module: Invalid setup for S-Shaped maplaw.");
            }

            // The input factor divides every boundary below, so a zero or negative factor is
            // rejected.
            if (fpcomparer.LessEqual(maplawInRescalingFactor, 0))
            {
                throw new ArgumentException("Maplaw module: Invalid setup for S-Shaped maplaw.");
            }

            if (fpcomparer.LessEqual(maplawOutputIncrementSection4, 0) || fpcomparer.LessEqual(maplawOutputIncrementSection2, 0))
            {
                throw new ArgumentException("Maplaw module: Invalid setup for S-Shaped maplaw.");
            }

            // Boundaries in 0..255 steps are stretched by the inverse input rescaling: 50 percent
            // with factor 0.5 gives round(255) = 255, and 100 percent gives 510, past the end.
            var maplawMaximumSection1_iaux = (int)Math.Round(
                    maplawMaximumSection1 * 2.55 / maplawInRescalingFactor, MidpointRounding.AwayFromZero);
            var maplawMaximumSection2_iaux = (int)Math.Round(
                    maplawMaximumSection2 * 2.55 / maplawInRescalingFactor, MidpointRounding.AwayFromZero);
            var maplawMaximumSection3_iaux = (int)Math.Round(
                    maplawMaximumSection3 * 2.55 / maplawInRescalingFactor, MidpointRounding.AwayFromZero);
            var maplawMaximumSection4_iaux = (int)Math.Round(
                    maplawMaximumSection4 * 2.55 / maplawInRescalingFactor, MidpointRounding.AwayFromZero);
            var maplawOutputIncrementSection2_iaux = (int)Math.Round(
                    maplawOutputIncrementSection2 * 2.54, MidpointRounding.AwayFromZero);
            var maplawOutputIncrementSection4_iaux = (int)Math.Round(maplawOutputIncrementSection4 * 2.54, MidpointRounding.AwayFromZero);
            // The input factor is then reset to 1 and set again only when a section is cut at 255.
            maplawInRescalingFactor = 1.0;
            var m1A = 0.0;
            var m2 = 0.0;
            var m3 = 0.0;

            // m2 is the middle section's output rise per quarter input step; an empty middle
            // section leaves it 0.
            if (maplawMaximumSection3_iaux - maplawMaximumSection2_iaux > 0)
            {
                m2 = (maplawOutputIncrementSection4_iaux - maplawOutputIncrementSection2_iaux) /
                     ((maplawMaximumSection3_iaux - maplawMaximumSection2_iaux) * 4.0 + 1.0);
            }

            if (maplawOutputIncrementSection2_iaux > 0)
            {
                // The first log section's target slope is the middle slope times its input length
                // plus a quarter step, divided by its output height.
                m1A = m2 * (maplawMaximumSection2_iaux - maplawMaximumSection1_iaux + 0.25) / maplawOutputIncrementSection2_iaux;
            }


            if (254 - maplawOutputIncrementSection4_iaux > 0)
            {
                // The last log section is scaled the same way against the output still left above
                // its starting level.
                m3 = m2 * (maplawMaximumSection4_iaux - maplawMaximumSection3_iaux + 0.25) / (254.0 - maplawOutputIncrementSection4_iaux);
            }

            // Target slopes become integer compression factors of 4 to 8500, which the caller
            // receives through cf_4 and cf_2.
            maplawCompressionFactorSection2 = CalculateCompressionFromSlope(m1A, 1);
            maplawCompressionFactorSection4 = CalculateCompressionFromSlope(m3, 1);

            double outIncrementSection1 = 0;
            double outIncrementSection2 = 0;
            double outIncrementSection3 = 0;
            double sec2_Aline = 1;
            double sec3_Aline = 1;
            double sec4_Aline = 1;
            double maplawOutputIncrementTotal = 100;

            // Iterate 2 times
            for (int idx = 0; idx < 2; ++idx)
            {
                // Two passes over the same boundaries: the first clamps the compression factors to
                // their limits, and the second recomputes the section heights and rescaling with
                // the clamped factors.
                double outIncrementExtra = 100;
                sec2_Aline = 1;
                sec3_Aline = 1;
                sec4_Aline = 1;

                // Finding sectionType which was pushed above 255 and correct its length and gain
                if (maplawMaximumSection2_iaux > 255)
                {
                    // When section 2 runs past 255 it is cut to fit. The input factor becomes the
                    // fraction kept, and sec2_Aline is the share of the log output that remains
                    // after the cut.
                    sectionType = MapSShapeSections.Section2;
                    var sec2_length = Math.Max(0, maplawMaximumSection2_iaux - maplawMaximumSection1_iaux);
                    var sec2_length_limited = NumericalUtility.Constrain(maplawMaximumSection2_iaux - maplawMaximumSection1_iaux, 0, 255);

                    if (sec2_length > 0)
                    {
                        maplawInRescalingFactor = (double)sec2_length_limited / sec2_length;
                        sec2_Aline = 1 - (Math.Log(1 + maplawCompressionFactorSection2 * (sec2_length - sec2_length_limited) / sec2_length, 2) /
                                          Math.Log(1 + maplawCompressionFactorSection2, 2));
                    }

                    outIncrementExtra = NumericalUtility.Constrain(maplawOutputIncrementSection2_p * sec2_Aline, 0, 100);
                }
                else if (maplawMaximumSection3_iaux > 255)
                {
                    // A cut linear section keeps output in proportion to the input steps left: 200
                    // of 250 steps keeps 80 percent of its height.
                    sectionType = MapSShapeSections.Section3;
                    var sec3_length = Math.Max(0, maplawMaximumSection3_iaux - maplawMaximumSection2_iaux);
                    var sec3_length_limited = NumericalUtility.Constrain(maplawMaximumSection3_iaux, 0, 255) - NumericalUtility.Constrain(maplawMaximumSection2_iaux, 0, 255);

                    if (sec3_length > 0)
                    {
                        sec3_Aline = (double)sec3_length_limited / sec3_length;
                    }

                    outIncrementExtra = NumericalUtility.Constrain(maplawOutputIncrementSection2_p + maplawOutputIncrementExtraSection2 * sec3_Aline, 0, 100);
                }
                else if (maplawMaximumSection4_iaux > 255)
                {
                    // A cut section 4 keeps log2(1 + cf·kept) / log2(1 + cf) of its output, where
                    // kept is the fraction of its input steps that remain.
                    sectionType = MapSShapeSections.Section4;
                    var sec4_length = Math.Max(0, maplawMaximumSection4_iaux - maplawMaximumSection3_iaux);
                    var sec4_length_limited = NumericalUtility.Constrain(255 - maplawMaximumSection3_iaux, 0, 255);

                    if (sec4_length > 0)
                    {
                        maplawInRescalingFactor = (double)sec4_length_limited / sec4_length;
                        sec4_Aline = Math.Log(1 + maplawCompressionFactorSection4 * maplawInRescalingFactor, 2) /
                                     Math.Log(1 + maplawCompressionFactorSection4, 2);
                    }

                    outIncrementExtra = NumericalUtility.Constrain(
                            maplawOutputIncrementSection2_p + maplawOutputIncrementExtraSection2 +
                            maplawOutputIncrementSection4_p * sec4_Aline, 0, 100);
                }

                // Calculate rescaled points values
                maplawMaximumSection1_p = NumericalUtility.Constrain(maplawMaximumSection1_iaux / 255.0 * 100, 0, 100);
                // Boundaries go back to percent of the 0..255 range, capped at 100, so a boundary
                // cut at 255 reads 100.
                maplawMaximumSection2_p = NumericalUtility.Constrain(maplawMaximumSection2_iaux / 255.0 * 100, 0, 100);
                maplawMaximumSection3_p = NumericalUtility.Constrain(maplawMaximumSection3_iaux / 255.0 * 100, 0, 100);
                maplawMaximumSection4_p = NumericalUtility.Constrain(maplawMaximumSection4_iaux / 255.0 * 100, 0, 100);
                // Output is rescaled to reach full scale again: a reachable output of 80 percent
                // gives factor 1.25, and full reach keeps 1.
                maplawOutRescalingFactor = 100 / outIncrementExtra;
                maplawOutRescalingFactor = Math.Max(1, maplawOutRescalingFactor);

                // Calculate rescaled output increments values
                outIncrementSection1 = NumericalUtility.Constrain(maplawOutputIncrementSection2_p * sec2_Aline, 0, 100);
                // Heights of the three output parts; the last takes whatever the first two leave
                // below 100.
                outIncrementSection2 = NumericalUtility.Constrain(maplawOutputIncrementExtraSection2 * sec3_Aline, 0, 100);
                outIncrementSection3 = NumericalUtility.Constrain(100 - outIncrementSection1 - outIncrementSection2, 0, 100);

                // Calculate Correction Factors
                sec2_correction_factor = 1.0;
                sec4_correction_factor = 1.0;
                double outIncrementSection1_nonScale = outIncrementSection1;
                double outIncrementSection3_nonScale = outIncrementSection3;

                // Rescaling by a_line_output
                outIncrementSection1 = NumericalUtility.Constrain(outIncrementSection1 * maplawOutRescalingFactor, 0, 100);
                // After rescaling, each part is capped to the room the parts before it leave, so
                // the three never sum above 100.
                outIncrementSection2 = NumericalUtility.Constrain(outIncrementSection2 * maplawOutRescalingFactor, 0, 100 - outIncrementSection1);
                outIncrementSection3 = NumericalUtility.Constrain(outIncrementSection3 * maplawOutRescalingFactor, 0, 100 - outIncrementSection1 - outIncrementSection2);

                // The correction factors record how much rescaling changed the height of the cut
                // log section; only the section that was cut gets a factor other than 1.
                if (outIncrementSection1_nonScale > 0 && outIncrementSection1 > 0 && sectionType == MapSShapeSections.Section2)
                {
                    sec2_correction_factor = outIncrementSection1 / outIncrementSection1_nonScale;
                }

                if (outIncrementSection3_nonScale > 0 && outIncrementSection3 > 0 && sectionType == MapSShapeSections.Section4)
                {
                    sec4_correction_factor = outIncrementSection3 / outIncrementSection3_nonScale;
                }

                // Limits are applied in the first pass only, so the second pass works with factors
                // already within range.
                if (idx == 0)
                {
                    var temp_cf_min = 0.0;
                    var temp_cf_max = 0.0;

                    if (sectionType == MapSShapeSections.Section2)
                    {
                        // The section-2 limit uses the current input factor only when section 2
                        // was the one cut; otherwise it uses 1.
                        GetCcompressionFactorLimits(
                                ref temp_cf_min, ref temp_cf_max,
                                Math.Max(1, maplawMaximumSection2_p - maplawMaximumSection1_p), outIncrementSection1, maplawInRescalingFactor, 1, 100);
                    }
                    else
                    {
                        GetCcompressionFactorLimits(
                                ref temp_cf_min, ref temp_cf_max,
                                Math.Max(1, maplawMaximumSection2_p - maplawMaximumSection1_p), outIncrementSection1, 1, 1, 100);
                    }

                    maplawCompressionFactorSection2 = NumericalUtility.Constrain(maplawCompressionFactorSection2, temp_cf_min, temp_cf_max);

                    if (sectionType == MapSShapeSections.Section4)
                    {
                        // The section-4 limit uses the output factor divided by the section-4
                        // correction, the same ratio the caller later uses for the fourth-section
                        // output gain.
                        GetCcompressionFactorLimits(
                                ref temp_cf_min, ref temp_cf_max,
                                Math.Max(1, 100 - maplawMaximumSection3_p), 100 - outIncrementSection3, maplawInRescalingFactor,
                                maplawOutRescalingFactor / sec4_correction_factor, 100);

                        maplawCompressionFactorSection4 = NumericalUtility.Constrain(maplawCompressionFactorSection4, temp_cf_min, temp_cf_max);
                    }
                }
            } // for 2

            // Increments handed back are the rescaled heights of the first and last log sections.
            maplawOutputIncrementSection2_p = outIncrementSection1;
            maplawOutputIncrementExtraSection2 = outIncrementSection2;
            maplawOutputIncrementSection4_p = outIncrementSection3;

            // Only a cut log section needs its final output factor recomputed from the rescaled
            // heights; a cut linear section keeps the value from the loop.
            if (sectionType == MapSShapeSections.Section2)
            {
                maplawOutputIncrementTotal = NumericalUtility.Constrain(maplawOutputIncrementSection2_p * sec2_Aline, 0, 100);
                maplawOutRescalingFactor = 100 / maplawOutputIncrementTotal;
                maplawOutRescalingFactor = Math.Max(1, maplawOutRescalingFactor);
            }

            if (sectionType == MapSShapeSections.Section4)
            {
                maplawOutputIncrementTotal = NumericalUtility.Constrain(maplawOutputIncrementSection2_p + maplawOutputIncrementExtraSection2 + maplawOutputIncrementSection4_p * sec4_Aline, 0, 100);
                maplawOutRescalingFactor = 100 / maplawOutputIncrementTotal;
                maplawOutRescalingFactor = Math.Max(1, maplawOutRescalingFactor);
            }
        }

        /// <summary> Calculates the compression from slope </summary>
        private static uint CalculateCompressionFromSlope(double desiredSlope, double step)
        {
            // Searches k from 8500 down to 1 for the curve whose slope at 1/1021 of its input is
            // closest to the desired value, and returns that k capped to 4..8500.
            var comparer = new FloatComparer(
                2.220446049250313e-16, FloatComparer.ComparisonMethod.Relative, double.Epsilon);
            var a = desiredSlope;
            var slopes = new double[8500];
            var minDistance = 255.0;
            var minIdx = 0;

            for (var i = 0; i < 8500; ++i)
            {
                var k = 8500 - i;
                // Slope of the normalised log curve over its first 1/1021 of input, scaled by 255:
                // k = 8500 gives about 62.9 and k = 1 about 0.36.
                slopes[i] = 255.0 * Math.Log10(1 + (step * k / 1021.0)) / Math.Log10(1 + k);
                var distance = Math.Abs(slopes[i] - a);

                // The comparison is strict, so when two k values tie the larger one, found first,
                // wins. If no distance falls below 255, k stays 8500.
                if (comparer.Less(distance, minDistance))
                {
                    minDistance = distance;
                    minIdx = i;
                }
            }

            var k_saturation = (uint)NumericalUtility.Constrain(
                8500 - minIdx, 4, 8500);

            return k_saturation;
        }

        /// <summary> Calculates the AGC </summary>
        private static double CalculateAgcGain(double agcCompressionRatio, uint agcSensitivity, double inputLevel_dBspl)
        {
            double compressionThreshOffset = 19; // dB SPL
            double targetOutputLevel = 97;
            double sensivilityMin = 45;  // dB SPL

            // Largest gain allowed for the sensitivity: ratio 2 with sensitivity 100 gives (97 −
            // 45)·0.5 = 26, and sensitivity 0 gives (97 − 64)·0.5 = 16.5.
            double maxResultantGain = (targetOutputLevel - (sensivilityMin + compressionThreshOffset * (1 - (agcSensitivity * 0.01)))) * (1 - 1 / agcCompressionRatio);
            // Gain needed to bring the input to the target under the compression ratio, capped to
            // 0..max: 70 dB SPL at ratio 2 gives 13.5.
            double resultingGain = NumericalUtility.Constrain((targetOutputLevel - inputLevel_dBspl) * (1 - 1 / agcCompressionRatio), 0, maxResultantGain);

            return resultingGain;
        }

        /// <summary> Converts the level from dbHL to dbSPL </summary>
        private static double ConvertDbhlToDbspl(double level_dbhl, uint frequency)
        {
            // The conversion table is indexed directly by frequency in Hz.
            return level_dbhl + MaplawModuleConstants.ConversionVectorDbhlToDbspl[frequency];
        }

        /// <summary>
        /// Turns volume default, maximum and minimum into four device values: a base (k), a
        /// resolution (a), a default within the range (def) and a step class. Example: minimum 10,
        /// maximum 50, default 30 gives k 6, a 25, def 32 and step 1.
        /// </summary>
        private static void CalculateUnscaledToScaledParameters(
                uint volumeDefault,
                uint volumeMaximum,
                uint volumeMinimum,
                ref uint a, ref uint k, ref uint def, ref uint step)
        {
            if (volumeMaximum < volumeMinimum)
            {
                throw new ArgumentException(
                        "The maximum volume volumeMaximum cannot be smaller than the minimum volume volumeMinimum.");
            }

            if (volumeDefault < volumeMinimum)
            {
                throw new ArgumentException(
                        "The default volume volumeDefault cannot be smaller than the minimum volume volumeMinimum!");
            }

            if (volumeDefault > volumeMaximum)
            {
                throw new ArgumentException(
                        "The default volume volumeDefault cannot be greater than the maximum volume volumeMaximum!");
            }

            // Equations with rounding
            var aux0 = (uint)Math.Round(volumeMinimum * 0.63, MidpointRounding.AwayFromZero);
            aux0 = Math.Min(63, Math.Max(0, aux0));

            // Add aux to compensate value for device
            var aux1 = (int)Math.Ceiling(((volumeMaximum * 0.63) - aux0) * (64.0 / 63.0) - 1);
            // The resolution is capped so base plus resolution stays within 63. A maximum whose
            // scaled value falls below the base gives 0.
            aux1 = Math.Min(63 - (int)aux0, Math.Max(0, aux1));

            // With zero resolution the default stays at the midpoint value 32.
            var aux2 = 32u;
            if (aux1 != 0)
            {
                // The default is placed in a 64-step grid over the resolution span: 12.9 of 26
                // gives round(31.75) = 32.
                aux2 = (uint)Math.Round(
                        Math.Max(0, (volumeDefault * 0.63) - aux0) / (aux1 + 1) * 64,
                        MidpointRounding.AwayFromZero);
                aux2 = Math.Min(63, Math.Max(0, aux2));
            }

            k = aux0;
            a = (uint)aux1;
            step = CalculateStep(a);
            def = aux2;
        }

        /// <summary>
        /// Calculates the Step parameter needed by the scaled to unscaled calculation MO.
        /// </summary>
        /// <param name="aVolTemp">Input parameter unscaled resolution for scaling (aVolTemp)</param>
        /// <returns>0, 1, 2 or 3.</returns>
        internal static uint CalculateStep(uint aVolTemp)
        {
            // Larger resolutions get smaller step classes: 32 or more gives 0, 22 to 31 gives 1,
            // 16 to 21 gives 2, and anything lower gives 3.
            if (aVolTemp >= 32)
                return 0;
            else if (aVolTemp >= 22)
                return 1;
            else if (aVolTemp >= 16)
                return 2;

            return 3;
        }

        /// <summary>
        /// Copies indicator and beep settings from the metadata and sets the remaining flags to
        /// fixed values.
        /// </summary>
        private static void SetOptions(MaplawMetadata mapMd, AgcRcParameterSet agcRcPs, OutsideParameterSet outsidePs)
        {
            agcRcPs.Eas.Set(false);
            agcRcPs.Ok.Set(mapMd.BeepConfirmation);
            agcRcPs.Warn.Set(mapMd.BeepWarning);
            agcRcPs.Ledprog.Set(mapMd.LedSignalProgramChange);
            agcRcPs.LedOn.Set(mapMd.LedSignalProcessorOn);
            agcRcPs.BeepType.Set((int)mapMd.BeepVolume);
            agcRcPs.Sdmp.Set(false);
            agcRcPs.Prep.Set(false);
            agcRcPs.Std_HFdata.Set(true);                 // ALWAYS 1
            agcRcPs.Scaled_thr.Set(false);
            agcRcPs.Scaled_vol.Set(false);
            agcRcPs.Led_ok.Set(mapMd.LedSignalConfirmation);
            agcRcPs.Led_warn.Set(mapMd.LedSignalWarning);
            // The low-battery inhibit flag is the inverse of the battery-empty LED setting.
            outsidePs.InhLow.Set(!mapMd.LedSignalBatteryEmpty);
            outsidePs.MonitorEnabled.Set(mapMd.MicrophoneMonitor);
        }


        #endregion
    }
}
