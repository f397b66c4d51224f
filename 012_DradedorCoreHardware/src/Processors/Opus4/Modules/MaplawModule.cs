/*
 * Turns map metadata for the maplaw, filter bank, AGC, stimulation and volume settings into
 * register values for 12 channels. Assemble runs four steps in a fixed order. The maplaw step
 * fills the per-channel output rescaling factors, and the PSS step reads them when it derives
 * stimulation slope and shift. The maplaw step picks an operation mode to set section breakpoints,
 * output increments and compression factors in percent, then quantizes them to 0–255 offsets and
 * mantissa/exponent pairs. The volume and option steps work only from the metadata.
 */
using System;
using System.Numerics;

using Dradedor.Core.Hardware.Processors.Opus4.ParameterSets;
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.Opus4.Modules
{

    /// <summary>
    /// Stateless helper; all per-channel arrays are sized by the fixed numberOfChannels constant,
    /// so metadata and parameter-set arrays must hold at least 12 entries.
    /// </summary>
    internal class MaplawModule
    {
        #region Internal Static Methods

        /// <summary>
        /// Assembles the MAPLAW module.
        /// </summary>
        /// <param name="mapMd">The MAPMD content.</param>
        /// <param name="fbMd">The FBMD content.</param>
        /// <param name="agcMd">The AGCMD content.</param>
        /// <param name="stmMd">The STMMD content.</param>
        /// <param name="controlPs">The control parameter set.</param>
        /// <param name="dwgenPs">The data word generator parameter set.</param>
        /// <param name="agcRcPs">The AGC_RC parameter set.</param>
        /// <param name="outsidePs">The OUT parameter set.</param>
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
            // Shared buffer: CalculateMaplawAndSetParameters writes one rescaling factor per
            // channel and CalculatePssAndSetParameters reads them, so the call order below must
            // stay as it is.
            double[] maplawOutRescalingFactor = new double[numberOfChannels];
            CalculateMaplawAndSetParameters(mapMd, fbMd, agcMd, controlPs, maplawOutRescalingFactor);
            // Needs the filled rescaling factors: a channel whose factor is below 1.0 makes this
            // step throw.
            CalculatePssAndSetParameters(mapMd, stmMd, controlPs, dwgenPs, maplawOutRescalingFactor);
            // Independent of the maplaw results; it only reads the volume limits and modes from
            // mapMd.
            CalculateVolumeAndSetParameters(mapMd, controlPs, agcRcPs);
            SetOptions(mapMd, agcRcPs, outsidePs);
        }

        #endregion Internal Static Methods

        #region Private Static Methods

        /// <summary>
        /// Works in two phases. First it derives per-channel breakpoints (percent of input), output
        /// increments (percent of output), compression factors and in/out rescaling factors
        /// according to mapMd.OperationMode. Then, unless a lookup table is selected, it quantizes
        /// them into the control parameter set's section offsets and slope mantissa/exponent
        /// registers. Writes the output rescaling factor of every channel into the caller's array.
        /// </summary>
        private static void CalculateMaplawAndSetParameters(
            MaplawMetadata mapMd,
            FilterBankMetadata fbMd,
            AutomaticGainControlMetadata agcMd,
            ControlParameterSet controlPs,
            double[] maplawOutRescalingFactor)
        {
            #region Calculation

            // Cloned so the mode branches can overwrite breakpoints and increments per channel
            // without changing the metadata arrays.
            double[] maplawMaximumSection1 = (double[])mapMd.MaplawMaximumSection1.Clone();
            double[] maplawMaximumSection2 = (double[])mapMd.MaplawMaximumSection2.Clone();
            double[] maplawMaximumSection3 = (double[])mapMd.MaplawMaximumSection3.Clone();
            double[] maplawMaximumSection4 = (double[])mapMd.MaplawMaximumSection4.Clone();
            double[] maplawOutputIncrementSection2 = (double[])mapMd.MaplawOutputIncrementSection2.Clone();
            double[] maplawOutputIncrementSection4 = (double[])mapMd.MaplawOutputIncrementSection4.Clone();
            uint[] maplawCompressionFactorSection2 = (uint[])mapMd.MaplawCompressionFactorSection2.Clone();
            uint[] maplawCompressionFactorSection4 = (uint[])mapMd.MaplawCompressionFactorSection4.Clone();
            // Stay at 1.0 unless the S-shaped mode computes them; sec4CorrectionFactor divides
            // section 4's K2 below.
            double[] sec2CorrectionFactor = new double[numberOfChannels];
            double[] sec4CorrectionFactor = new double[numberOfChannels];
            double[] cFactorSlopeSection2 = new double[numberOfChannels];
            double[] cFactorSlope = new double[numberOfChannels];
            double[] mcl = (double[])mapMd.AmplitudeMcl.Clone();
            double[] thr = (double[])mapMd.AmplitudeThr.Clone();
            double[] maplawInRescalingFactor = new double[numberOfChannels];
            uint[] cFactorFrequency = new uint[numberOfChannels];
            for (var i = 0; i < numberOfChannels; i++)
            {
                // Only channels whose filter bank address is below 12 get a center frequency; the
                // others keep 0, and every later preemphasis lookup that checks cFactorFrequency >
                // 0 is skipped for them.
                if (controlPs.FbAdd[i].Get() < numberOfChannels)
                {
                    double max = fbMd.MaximumFrequency[i];
                    double min = fbMd.MinimumFrequency[i];
                    var comparer = new FloatComparer();
                    // A zero cutoff or an inverted band is rejected before the midpoint is taken,
                    // so the table index derived from it is positive.
                    if (comparer.Equal(max, 0.0))
                    {
                        throw new InvalidOperationException(string.Format("The maximum cutoff frequency cannot be zero for channel {0}!", i));
                    }
                    if (comparer.Equal(min, 0.0))
                    {
                        throw new InvalidOperationException(string.Format("The minimum cutoff frequency cannot be zero for channel {0}!", i));
                    }
                    if (comparer.LessEqual(max, min))
                    {
                        throw new InvalidOperationException(string.Format("The maximum cutoff frequency cannot be smaller than or equal to the minimum cutoff frequency for channel {0}!", i));
                    }
                    // Rounded band midpoint, used as an index into the frequency-indexed tables of
                    // MaplawModuleConstants; e.g. cutoffs 1000 and 1501 give 1250.5, rounded away
                    // from zero to 1251.
                    cFactorFrequency[i] = (uint)Math.Round((max + min) / 2.0, MidpointRounding.AwayFromZero);
                }
                else
                {
                    cFactorFrequency[i] = 0;
                }

                // Neutral defaults: a channel with no preemphasis and no mode changes ends with
                // factors of 1.0 and its metadata compression factors as slopes.
                maplawInRescalingFactor[i] = 1.0;
                maplawOutRescalingFactor[i] = 1.0;
                cFactorSlopeSection2[i] = maplawCompressionFactorSection2[i];
                cFactorSlope[i] = maplawCompressionFactorSection4[i];
                sec2CorrectionFactor[i] = 1.0;
                sec4CorrectionFactor[i] = 1.0;
            }

            // Legacy keeps the cloned metadata values unchanged; the Isophone modes throw.
            switch (mapMd.OperationMode)
            {
                case MapMaplawOperationMode.Preemphasis:
                    for (var i = 0; i < numberOfChannels; i++)
                    {
                        if (cFactorFrequency[i] > 0)
                        {
                            // Input rescaling is the preemphasis coefficient at the center
                            // frequency times PreAmplification read as a percent; e.g. coefficient
                            // 0.8 with PreAmplification 150 gives 1.2.
                            maplawInRescalingFactor[i] = MaplawModuleConstants.CoefficientsForPreemphasis[(int)cFactorFrequency[i]] * (mapMd.PreAmplification / 100.0);
                        }

                        // A nonzero section-4 compression factor means the channel uses a
                        // logarithmic section, so the out factor is the inverse of the normalized
                        // log curve at the rescaled input.
                        if (maplawCompressionFactorSection4[i] > 0)
                        {
                            double minCompressionFactor = 0.0;
                            double maxCompressionFactor = 0.0;

                            // Output reached by the log curve at input scale in, relative to full
                            // scale: log10(1+c·in)/log10(1+c). For c = 99 and in = 0.5 this is
                            // 1.703/2 = 0.852, so the out factor is 1.174.
                            maplawOutRescalingFactor[i] = 1.0 / (Math.Log10(1.0 + (cFactorSlope[i] * maplawInRescalingFactor[i])) / Math.Log10(1.0 + cFactorSlope[i]));
                            // Clamped first so the limit calculation sees a factor of at least
                            // 1.0; the slope is then constrained to those limits and the out
                            // factor recomputed from the constrained slope.
                            maplawOutRescalingFactor[i] = Math.Max(1.0, maplawOutRescalingFactor[i]);

                            // Limits for a full 255-step section with zero offset and 100 percent
                            // post amplification; the bool result is not used here.
                            GetCcompressionFactorLimits(ref minCompressionFactor, ref maxCompressionFactor, 255.0, 0.0, maplawInRescalingFactor[i], maplawOutRescalingFactor[i], 100.0);
                            cFactorSlope[i] = NumericalUtility.Constrain(cFactorSlope[i], minCompressionFactor, maxCompressionFactor);
                            maplawOutRescalingFactor[i] = 1.0 / (Math.Log10(1.0 + cFactorSlope[i] * maplawInRescalingFactor[i]) / Math.Log10(1.0 + cFactorSlope[i]));
                        }
                        else
                        {
                            // Linear channel: the out factor undoes the input scaling, e.g. in =
                            // 0.5 gives 2.0; in = 2 gives 0.5, which the next clamp raises to 1.0.
                            maplawOutRescalingFactor[i] = 1.0 / maplawInRescalingFactor[i];
                        }

                        maplawOutRescalingFactor[i] = Math.Max(1.0, maplawOutRescalingFactor[i]);

                        // With a log section, sections 1 to 3 collapse to zero width and section 4
                        // spans the whole input and output. Without one, only section 3 is used,
                        // ending at 100/in percent (in = 1.25 gives 80%).
                        if (maplawCompressionFactorSection4[i] > 0)
                        {
                            maplawMaximumSection1[i] = 0.0;
                            maplawMaximumSection2[i] = 0.0;
                            maplawMaximumSection3[i] = 0.0;
                            maplawMaximumSection4[i] = 100.0;
                            maplawOutputIncrementSection2[i] = 0.0;
                            maplawOutputIncrementSection4[i] = 100.0;
                        }
                        else
                        {
                            maplawMaximumSection1[i] = 0.0;
                            maplawMaximumSection2[i] = 0.0;
                            maplawMaximumSection3[i] = NumericalUtility.Constrain(100.0 / maplawInRescalingFactor[i], 0.0, 100.0);
                            maplawMaximumSection4[i] = 0.0;
                            maplawOutputIncrementSection2[i] = 0.0;
                            maplawOutputIncrementSection4[i] = 0.0;
                        }
                    }

                    break;
                case MapMaplawOperationMode.Preemphasis1:
                case MapMaplawOperationMode.Preemphasis2:
                    // Per-channel working values for both preemphasis variants; Preemphasis2
                    // differs only by the extra correction factor applied to the input rescaling.
                    double[] sec = new double[numberOfChannels];
                    double[] ambientLevel = new double[numberOfChannels];
                    double[] agcGain = new double[numberOfChannels];
                    double[] maplawMaximumSectionSec1 = new double[numberOfChannels];
                    double[] maplawOutputIncrementSection2_a = new double[numberOfChannels];

                    for (var i = 0; i < numberOfChannels; i++)
                    {
                        // Target level converted from dB HL to dB SPL at the center frequency,
                        // plus the microphone shaping at that frequency relative to the table
                        // entry at index 1000.
                        sec[i] = ConvertDbhlToDbspl(mapMd.TargetHL, cFactorFrequency[i]) + MaplawModuleConstants.MicShapingSensitivity[(int)cFactorFrequency[i]] - MaplawModuleConstants.MicShapingSensitivity[1000];
                        // Amplitude sum of the target and expected ambient levels in dB: 60 dB and
                        // 60 dB give 20·log10(2000) = 66.02 dB.
                        double totalInc = 20.0 * Math.Log10(Math.Pow(10.0, sec[i] / 20.0) + Math.Pow(10.0, mapMd.ExpectedAmbientLevel / 20.0));
                        agcGain[i] = CalculateAgcGain(agcMd.CompressionRatio, agcMd.SensitivityDefault, totalInc);
                        // Level after AGC gain, referenced to 103 dB and capped at 0 dB, so the
                        // linear value below never exceeds 1.
                        ambientLevel[i] = Math.Min(0.0, sec[i] + agcGain[i] - 103.0);
                        // The linear amplitude is scaled to 255 and rounded, then multiplied by
                        // 4/1024·100 to give percent. E.g. −20 dB gives 0.1·255 = 25.5, rounded to
                        // 26, then 10.16%. The result is clamped to 0..100.
                        maplawMaximumSectionSec1[i] = (NumericalUtility.Constrain(Math.Round(Math.Pow(10.0, ambientLevel[i] / 20.0) * 255.0, MidpointRounding.AwayFromZero) * 4.0 / 1024.0 * 100.0, 0.0, 100.0));
                        maplawOutputIncrementSection2_a[i] = 100.0;

                        if (mcl[i] > 0)
                        {
                            // Threshold as a percent of MCL, e.g. thr 100 and mcl 400 give 25%;
                            // without a positive MCL it stays 100%.
                            maplawOutputIncrementSection2_a[i] = NumericalUtility.Constrain((thr[i] / mcl[i]) * 100.0, 0.0, 100.0);
                        }

                        if (cFactorFrequency[i] > 0)
                        {
                            double maplawInRescalingFactor_sec = MaplawModuleConstants.CoefficientsForPreemphasis[(int)cFactorFrequency[i]] * (mapMd.PreAmplification * 0.01);
                            if (mapMd.OperationMode == MapMaplawOperationMode.Preemphasis2)
                            {
                                maplawInRescalingFactor_sec = maplawInRescalingFactor_sec * MaplawModuleConstants.PreemphasisCorrection[(int)cFactorFrequency[i]];
                            }

                            double tf;
                            // tf maps the rescaling onto the input range above the section-1
                            // breakpoint. E.g. 1.2 with a 20% breakpoint gives (1.2−0.2)/0.8 =
                            // 1.25. A breakpoint of 100% would divide by zero, so the raw factor
                            // is used instead.
                            if (maplawMaximumSectionSec1[i] < 100.0)
                            {
                                tf = ((maplawInRescalingFactor_sec - (maplawMaximumSectionSec1[i] / 100.0)) / (1.0 - (maplawMaximumSectionSec1[i] / 100.0)));
                            }
                            else
                            {
                                tf = maplawInRescalingFactor_sec;
                            }

                            maplawInRescalingFactor[i] = maplawInRescalingFactor[i] * tf;
                        }

                        if (maplawCompressionFactorSection4[i] > 0)
                        {
                            // The log slope is kept at 4 or more here before the out factor is
                            // derived from it.
                            cFactorSlope[i] = Math.Max(cFactorSlope[i], 4.0);
                            maplawOutRescalingFactor[i] = 1.0 / (Math.Log10(1.0 + cFactorSlope[i] * maplawInRescalingFactor[i]) / Math.Log10(1.0 + cFactorSlope[i]));
                        }
                        else
                        {
                            maplawOutRescalingFactor[i] = 1.0 / maplawInRescalingFactor[i];
                        }

                        maplawOutRescalingFactor[i] = Math.Max(1.0, maplawOutRescalingFactor[i]);

                        // Sections 1 to 3 all end at the ambient breakpoint. With a log section,
                        // section 4 then supplies the output increment left above the
                        // threshold-to-MCL percentage.
                        if (maplawCompressionFactorSection4[i] > 0)
                        {
                            maplawMaximumSection1[i] = maplawMaximumSectionSec1[i];
                            maplawMaximumSection2[i] = maplawMaximumSectionSec1[i];
                            maplawMaximumSection3[i] = maplawMaximumSectionSec1[i];
                            maplawMaximumSection4[i] = 100.0;
                            maplawOutputIncrementSection2[i] = 0.0;
                            maplawOutputIncrementSection4[i] = 100.0 - maplawOutputIncrementSection2_a[i];
                        }
                        else
                        {
                            maplawMaximumSection1[i] = maplawMaximumSectionSec1[i];
                            maplawMaximumSection2[i] = maplawMaximumSectionSec1[i];
                            maplawMaximumSection3[i] = NumericalUtility.Constrain(100.0 / maplawInRescalingFactor[i], 0.0, 100.0);
                            maplawMaximumSection4[i] = 0.0;
                            maplawOutputIncrementSection2[i] = 0.0;
                            maplawOutputIncrementSection4[i] = 0.0;
                        }
                    }

                    break;
                case MapMaplawOperationMode.Isophone1:
                case MapMaplawOperationMode.Isophone2:
                case MapMaplawOperationMode.Isophone2Fft:
                    // Isophone variants are rejected before any register is written.
                    throw new NotSupportedException();
                case MapMaplawOperationMode.SShaped:
                    for (var i = 0; i < numberOfChannels; i++)
                    {
                        if (cFactorFrequency[i] > 0)
                        {
                            // Same preemphasis input scaling as the Preemphasis mode;
                            // CalculateSShaped then consumes it and writes back its own value.
                            maplawInRescalingFactor[i] = MaplawModuleConstants.CoefficientsForPreemphasis[(int)cFactorFrequency[i]] * (mapMd.PreAmplification / 100.0);
                        }

                        // Each channel's breakpoints, increments, slopes, rescaling and correction
                        // factors are replaced in place through ref arguments.
                        CalculateSShaped(ref maplawMaximumSection1[i],
                                         ref maplawMaximumSection2[i],
                                         ref maplawMaximumSection3[i],
                                         ref maplawMaximumSection4[i],
                                         ref maplawOutputIncrementSection2[i],
                                         ref maplawOutputIncrementSection4[i],
                                         ref cFactorSlopeSection2[i],
                                         ref cFactorSlope[i],
                                         ref maplawInRescalingFactor[i],
                                         ref maplawOutRescalingFactor[i],
                                         ref sec2CorrectionFactor[i],
                                         ref sec4CorrectionFactor[i]);
                    }
                    break;
                case MapMaplawOperationMode.Legacy:
                    break;
            }

            // Checked after every mode, Legacy included: the two output increments together may
            // not exceed the 100% output range.
            for (var i = 0; i < numberOfChannels; i++)
            {
                if (maplawOutputIncrementSection2[i] + maplawOutputIncrementSection4[i] > 100.0)
                {
                    throw new ArgumentException("Maplaw module: The sum of 'maplawOutputIncrementSection2_p' and 'maplawOutputIncrementSection4_p' is grater than 100.");
                }
            }

            #endregion Calculation

            #region REGMAP

            // LookupTable mode programs only PatGen and the table, then returns before any section
            // register is written. ChannelSpecific fills table entries 0–127 and continues. Any
            // other value skips both PatGen and the table and goes on to the section registers.
            switch (mapMd.CompressionMode)
            {
                case MaplawCompressionMode.LookupTable:
                    {
                        controlPs.PatGen.Set(0);

                        for (int i = 0; i < controlPs.MaplawLookupTable.Length; i++)
                        {
                            // Copies one metadata entry per control-table entry, so
                            // mapMd.LookupTable must be at least as long as
                            // controlPs.MaplawLookupTable.
                            controlPs.MaplawLookupTable[i].Set(mapMd.LookupTable[i]);
                        }
                        return;
                    }
                case MaplawCompressionMode.ChannelSpecific:
                    {
                        controlPs.PatGen.Set(3);
                        for (int i = 0; i < 128; i++)
                        {
                            // Log2 curve over 128 entries: (log2(i+128)−7)·128 gives 0 at i = 0,
                            // 75 at i = 64 (log2 192 = 7.585) and 127 at i = 127.
                            controlPs.MaplawLookupTable[i].Set((int)Math.Round((Math.Log((i + 128), 2) - 7.0) * 128.0, MidpointRounding.AwayFromZero));
                        }
                        break;
                    }
            }

            for (var i = 0; i < numberOfChannels; i++)
            {
                // Breakpoints go from percent to a 0–255 scale, e.g. 40% gives 102. Each later
                // offset takes the max with the previous one, so the offsets never decrease.
                int section2OffsetX_p = (int)Math.Round(maplawMaximumSection1[i] * 2.55, MidpointRounding.AwayFromZero);
                int section3OffsetX_p = Math.Max(section2OffsetX_p, (int)Math.Round(maplawMaximumSection2[i] * 2.55, MidpointRounding.AwayFromZero));
                int section4OffsetX_p = Math.Max(section3OffsetX_p, (int)Math.Round(maplawMaximumSection3[i] * 2.55, MidpointRounding.AwayFromZero));
                int section5OffsetX_p = Math.Max(section4OffsetX_p, (int)Math.Round(maplawMaximumSection4[i] * 2.55, MidpointRounding.AwayFromZero));
                // Output values use a 0–254 scale; an increment of 30% in section 4 puts its start
                // at (100−30)·2.54 = 177.8, rounded to 178.
                int section2MaxY = (int)Math.Round(maplawOutputIncrementSection2[i] * 2.54, MidpointRounding.AwayFromZero);
                int section4OffsetY = (int)Math.Round((100.0 - maplawOutputIncrementSection4[i]) * 2.54, MidpointRounding.AwayFromZero);

                // Widens a section 3 that is exactly one step wide to two steps by taking a step
                // from a neighbour, before the offsets are stored.
                LimitSectionOffsets(ref section2OffsetX_p,
                                    ref section3OffsetX_p,
                                    ref section4OffsetX_p,
                                    ref section5OffsetX_p);

                controlPs.MaplawSec2_OffsetX[i].Set(section2OffsetX_p);
                controlPs.MaplawSec3_OffsetX[i].Set(section3OffsetX_p);
                controlPs.MaplawSec4_OffsetX[i].Set(section4OffsetX_p);
                controlPs.MaplawSec5_OffsetX[i].Set(section5OffsetX_p);
                controlPs.MaplawSec2_MaxY[i].Set(section2MaxY);
                controlPs.MaplawSec4_OffsetY[i].Set(section4OffsetY);

                double section2_K1;
                double section2_K2;
                // K1 is the compression slope per input step and K2 the output scaling of the log
                // curve, both in units of 1/256.
                double section2_len = (section3OffsetX_p - section2OffsetX_p);
                if (section2_len > 0)
                {
                    // Only an S-shaped channel whose section 2 spans all 255 steps folds its input
                    // rescaling into K1.
                    if (mapMd.OperationMode == MapMaplawOperationMode.SShaped && section2_len == 255)
                    {
                        section2_K1 = cFactorSlopeSection2[i] * maplawInRescalingFactor[i] / section2_len * pow2_8;
                    }
                    else
                    {
                        section2_K1 = cFactorSlopeSection2[i] / section2_len * pow2_8;
                    }

                    // Uses the just-stored, rounded MaxY register. E.g. MaxY 127 and c = 15 give
                    // 127/log2(16)·256 = 8128.
                    section2_K2 = controlPs.MaplawSec2_MaxY[i].Get() / Math.Log(1.0 + cFactorSlopeSection2[i], 2) * pow2_8;
                }
                else
                {
                    // Zero-width section: a fixed K of 32 is programmed for both coefficients.
                    section2_K1 = 32.0;
                    section2_K2 = 32.0;
                }

                int section2K1M_p;
                int section2K1E_p;
                // The coefficient is split into mantissa and exponent, then the exponent is forced
                // into 5..31. Above that range the mantissa saturates to the register maximum;
                // below it the mantissa becomes 0.
                CicModule.CreateMantissaExponent(section2_K1, out section2K1M_p, out section2K1E_p, 11, 5);
                LimitMantissaExponent(ref section2K1M_p, ref section2K1E_p, 5, 31, controlPs.MaplawSec2_K1M[i].MaximumValue);
                controlPs.MaplawSec2_K1M[i].Set(section2K1M_p);
                controlPs.MaplawSec2_K1E[i].Set(section2K1E_p);

                int section2K2M_p;
                int section2K2E_p;
                CicModule.CreateMantissaExponent(section2_K2, out section2K2M_p, out section2K2E_p, 9, 4);
                LimitMantissaExponent(ref section2K2M_p, ref section2K2E_p, 5, 13, controlPs.MaplawSec2_K2M[i].MaximumValue);
                controlPs.MaplawSec2_K2M[i].Set(section2K2M_p);
                controlPs.MaplawSec2_K2E[i].Set(section2K2E_p);

                double section3_K;
                int section3_len = (section4OffsetX_p - section3OffsetX_p);
                if (section3_len > 0)
                {
                    // Linear section 3 slope: output rise over input run in units of 1/256. E.g.
                    // 178 − 64 over 50 steps gives 583.68, constrained to 0..49088.
                    section3_K = (double)(section4OffsetY - section2MaxY) / (double)(section3_len) * Math.Pow(2.0, 8.0);
                    section3_K = NumericalUtility.Constrain(section3_K, 0.0, 49088.0);
                }
                else
                {
                    // Zero-width section 3 gets 256, a unit slope in this 1/256 scale.
                    section3_K = Math.Pow(2.0, 8.0);
                }

                int section3_M;
                int section3_E;
                CicModule.CreateMantissaExponent(section3_K, out section3_M, out section3_E, 8, 4);
                LimitMantissaExponent(ref section3_M, ref section3_E, 8, 14, controlPs.MaplawSec3_SlopeM[i].MaximumValue);
                controlPs.MaplawSec3_SlopeM[i].Set(section3_M);
                controlPs.MaplawSec3_SlopeE[i].Set(section3_E);

                double section4_K1;
                double section4_K2;
                int section4_len = (section5OffsetX_p - section4OffsetX_p);
                if (section4_len > 0)
                {
                    // Same construction as section 2, but K2 also multiplies by the output
                    // rescaling factor and divides by the section-4 correction factor. The output
                    // span is 254 minus the section's start height.
                    section4_K1 = (cFactorSlope[i] * maplawInRescalingFactor[i]) / (section4_len) * Math.Pow(2.0, 8.0);
                    section4_K2 = NumericalUtility.Constrain(254.0 - section4OffsetY, 0.0, 254.0) / Math.Log(1.0 + cFactorSlope[i], 2) * maplawOutRescalingFactor[i] / sec4CorrectionFactor[i] * 1.0 * pow2_8;
                }
                else
                {
                    section4_K1 = 32.0;
                    section4_K2 = 32.0;
                }

                int section4_K1M;
                int section4_K1E;
                CicModule.CreateMantissaExponent(section4_K1, out section4_K1M, out section4_K1E, 11, 5);
                LimitMantissaExponent(ref section4_K1M, ref section4_K1E, 5, 31, controlPs.MaplawSec4_K1M[i].MaximumValue);
                controlPs.MaplawSec4_K1M[i].Set(section4_K1M);
                controlPs.MaplawSec4_K1E[i].Set(section4_K1E);

                int section4_K2M;
                int section4_K2E;
                CicModule.CreateMantissaExponent(section4_K2, out section4_K2M, out section4_K2E, 9, 4);
                LimitMantissaExponent(ref section4_K2M, ref section4_K2E, 5, 13, controlPs.MaplawSec4_K2M[i].MaximumValue);
                controlPs.MaplawSec4_K2M[i].Set(section4_K2M);
                controlPs.MaplawSec4_K2E[i].Set(section4_K2E);
            }

            #endregion REGMAP
        }

        /// <summary>
        /// Derives the range of compression factors c for a log section of sec_length input steps.
        /// It first bounds the scaled slope by the fixed limits below, then bounds the output-side
        /// coefficient through the log2 domain. The result is false when the length or input
        /// rescaling is not positive, but the limits are still computed and written.
        /// </summary>
        private static bool GetCcompressionFactorLimits(
    ref double cf_min, ref double cf_max, double sec_length,
    double sec_offset, double maplawInRescalingFactor,
    double maplawOutRescalingFactor, double mapMaplawPostAmplification_p)
        {
            bool ret = true;

            double min_las = 32.0;
            double max_las = 4293918720.0;
            double max_l2s = 32.0;
            double max_l2i = 8184.0 * 2.0;

            if (sec_length <= 0)
            {
                ret = false;
            }

            if (maplawInRescalingFactor <= 0)
            {
                ret = false;
            }

            // Input steps per unit of rescaled input, in units of 1/256: length 255 with factor
            // 1.0 gives 0.996.
            double sec_factor = (sec_length / maplawInRescalingFactor) * Math.Pow(2.0, -8.0);
            double out_sec = ((254.0) - sec_offset);

            // CF_limits bestimmen
            double n_min = min_las * sec_factor;
            // Bounds on c scaled by the section; lna_min and lna_max are the same bounds on the
            // log2(1+c) curve.
            double n_max = max_las * sec_factor;

            double lna_min = Math.Log(n_min + 1.0, 2);
            double lna_max = Math.Log(n_max + 1.0, 2);

            if (out_sec >= 0)
            {
                // Output span in 1/256 units, dividing by max_l2s or max_l2i gives the log2(1+c)
                // values at the two coefficient limits. The larger divisor yields the minimum c.
                // For span 254, factors 1.0, 100% and sec_factor 0.996, max_max is 3.97. That is
                // raised to lna_min = log2(32.875), so cf_min is 31.875, while cf_max clamps near
                // n_max.
                double max_out = out_sec * maplawOutRescalingFactor * mapMaplawPostAmplification_p / 100.0 * Math.Pow(2.0, 8.0);
                double max_min = max_out / max_l2s;
                double max_max = max_out / max_l2i;

                double fac_min_2 = NumericalUtility.Constrain(max_min, lna_min, lna_max);
                cf_max = Math.Pow(2.0, fac_min_2) - 1.0;

                double fac_max_2 = NumericalUtility.Constrain(max_max, lna_min, lna_max);
                cf_min = Math.Pow(2.0, fac_max_2) - 1.0;
            }
            else
            {
                // A negative output span skips the output-side bound and returns the scaled
                // input-side limits directly.
                cf_min = n_min;
                cf_max = n_max;
            }

            return ret;
        }

        /// <summary>
        /// Leaves in-range pairs unchanged. An exponent above the maximum saturates the mantissa to
        /// mantissa_max, and one below the minimum sets the mantissa to 0.
        /// </summary>
        private static void LimitMantissaExponent(
            ref int mantissa, ref int exponent,
            int exponent_min, int exponent_max, int mantissa_max)
        {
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
        /// Works on the five section lengths, which sum to 255 by construction. A section 3 exactly
        /// one step wide takes a step from section 4, else section 5, else section 2, else section
        /// 1. Offsets are then rebuilt from the lengths. E.g. offsets 50, 100, 101, 200 become 50,
        /// 100, 102, 200. The result is false when no donor exists; the caller here does not check
        /// it.
        /// </summary>
        private static bool LimitSectionOffsets(
        ref int section2OffsetX, ref int section3OffsetX,
        ref int section4OffsetX, ref int section5OffsetX)
        {
            bool success = true;

            int sec1 = section2OffsetX;
            int sec2 = section3OffsetX - section2OffsetX;
            int sec3 = section4OffsetX - section3OffsetX;
            int sec4 = section5OffsetX - section4OffsetX;
            int sec5 = 255 - section5OffsetX;

            if (sec3 == 1)
            {
                if ((sec4 + sec5) >= 1)
                {
                    if (sec4 >= 1)
                        sec4--;
                    else if (sec5 >= 1)
                        sec5--;
                    else
                        success = false;
                }
                else if (sec2 >= 1)
                    sec2--;
                else if (sec1 >= 1)
                    sec1--;
                else
                    success = false;

                // Section 3 is widened even when no donor was found, so the total then becomes 256
                // and the sum check below also fails.
                sec3 = sec3 + 1;
            }

            int sum = sec1 + sec2 + sec3 + sec4 + sec5;
            if (sum != 255)
            {
                success = false;
            }

            // Section 5's length is not written back directly: if section 5 donated,
            // section5OffsetX ends up one step higher than before.
            section2OffsetX = sec1;
            section3OffsetX = section2OffsetX + sec2;
            section4OffsetX = section3OffsetX + sec3;
            section5OffsetX = section4OffsetX + sec4;

            return success;
        }

        /// <summary>
        /// Maps A_vol to a 2-bit step code: 32 and above gives 0, 22–31 gives 1, 16–21 gives 2 and
        /// anything lower gives 3.
        /// </summary>
        internal static uint CalculateStep(uint aVolTemp)
        {
            if (aVolTemp >= 32)
            {
                return 0;
            }

            if (aVolTemp >= 22)
            {
                return 1;
            }

            if (aVolTemp >= 16)
            {
                return 2;
            }

            return 3;
        }

        /// <summary>
        /// Maps the volume mode to VolMode 0, 1 or 2; an unlisted mode leaves VolMode unchanged.
        /// Then converts default, maximum and minimum volume to register values.
        /// </summary>
        private static void CalculateVolumeAndSetParameters(
            MaplawMetadata mapMd,
            ControlParameterSet controlPs,
            AgcRcParameterSet agcRcPs)
        {
            switch (mapMd.VolumeOperationMode)
            {
                case MapVolumeOperationMode.IBK:
                    controlPs.VolMode.Set(0);
                    break;
                case MapVolumeOperationMode.RTI:
                    controlPs.VolMode.Set(1);
                    break;
                case MapVolumeOperationMode.Linear:
                    controlPs.VolMode.Set(2);
                    break;
            }

            uint a_vol = 0;
            uint k_vol = 0;
            uint def_vol = 0;
            uint vol_step = 0;

            CalculateUnscaledToScaledParameters(mapMd.VolumeDefault, mapMd.VolumeMaximum, mapMd.VolumeMinimum, ref a_vol, ref k_vol, ref def_vol, ref vol_step);

            var tempA_vol = a_vol;
            var tempK_vol = k_vol;
            // Packs the step code above the 6-bit default: step 2 with default 40 gives 168. Step
            // is at most 3 and default at most 63, so the value fits a byte.
            var tempDef_vol = vol_step * 64 + def_vol;

            agcRcPs.A_vol.Set((byte)tempA_vol);
            agcRcPs.K_vol.Set((byte)tempK_vol);
            agcRcPs.Def_vol.Set((byte)tempDef_vol);
        }

        /// <summary>
        /// Checks protocol and implant compatibility. Then, per channel, it lowers MCL by the
        /// maplaw output rescaling and picks a current range. Threshold and MCL are converted to
        /// step counts in that range to give the PSS slope and shift. The range of each channel is
        /// also written into the data word generator's 16-entry reference table.
        /// </summary>
        private static void CalculatePssAndSetParameters(
            MaplawMetadata mapMd,
            StimulationMetadata stmMd,
            ControlParameterSet controlPs,
            DatawordGeneratorParameterSet dgPs,
            double[] maplawOutRescalingFactor)
        {
            // The per-channel electrode lookup below assumes no virtual channels.
            if (controlPs.VcN.Get() != 0)
            {
                throw new ArgumentException("Virtual Channels must be deactivated for PSS calculations!");
            }

            // Only the listed protocols are checked; any other protocol passes through without an
            // implant check.
            switch (stmMd.DatawordProtocol)
            {
                case StmDatawordProtocol.Dp40PlusPlusExtended:
                case StmDatawordProtocol.Dp40PlusPlusModified:
                    {
                        throw new NotSupportedException("The used data word " + stmMd.DatawordProtocol + " is not supported.");
                    }
                case StmDatawordProtocol.Dp40X:
                case StmDatawordProtocol.Dp40C:
                    {
                        if (stmMd.ImplantType != StmImplantType.C40)
                        {
                            throw new InvalidOperationException("The implant type '" + stmMd.ImplantType + " cannot be used ' " +
                                        "with the data word '" + stmMd.DatawordProtocol + "'.");
                        }
                        break;
                    }
                case StmDatawordProtocol.Dp40PlusPlus:
                    {
                        if (stmMd.ImplantType != StmImplantType.CONCERTO
                            && stmMd.ImplantType != StmImplantType.SYNCHRONY
                            && stmMd.ImplantType != StmImplantType.SONATA
                            && stmMd.ImplantType != StmImplantType.PULSAR)
                        {
                            throw new InvalidOperationException("The implant type '" + stmMd.ImplantType + " cannot be used ' " +
                                        "with the data word '" + stmMd.DatawordProtocol + "'.");
                        }
                        break;
                    }
            }

            double[] mclOut = new double[numberOfChannels];
            double[] mclOut3 = new double[numberOfChannels];
            for (var i = 0; i < numberOfChannels; i++)
            {
                if (maplawOutRescalingFactor[i] < 1.0)
                {
                    throw new ArgumentOutOfRangeException("The MCL output re-scaling factor cannot be smaller than 1.0 for enabled channel '" + i + "'.");
                }
                // Effective MCL after maplaw rescaling, measured from threshold: thr 100, mcl 500
                // and factor 2 give 300.
                mclOut[i] = ((mapMd.AmplitudeMcl[i] - mapMd.AmplitudeThr[i]) / maplawOutRescalingFactor[i]) + mapMd.AmplitudeThr[i];
            }
            // Second copy of the same values, used for the range checks and range selection.
            mclOut.CopyTo(mclOut3, 0);

            // PSS Calculation
            uint maxStep;
            uint maxMgn;
            double sliceStep;

            uint[] slopeI = new uint[numberOfChannels];
            uint[] shiftI = new uint[numberOfChannels];
            uint[] currentIdx = new uint[numberOfChannels];
            uint[] datawordRangingTable = new uint[16];

            // For C40 and C40PLUS the range is the smallest of four table maxima that the
            // effective MCL does not exceed, and the step size is that maximum divided by 128. An
            // implant type with no case here leaves all ranges, slopes and shifts at 0.
            switch (stmMd.ImplantType)
            {
                case StmImplantType.FUTURE:
                    throw new NotSupportedException("Implant Type not supported in PSS calculations.");
                case StmImplantType.C40:
                    for (var i = 0; i < numberOfChannels; i++)
                    {
                        if (mclOut3[i] > maxCurrentC40[3])
                        {
                            throw new ArgumentOutOfRangeException("The MCL amplitude exceeds the maximum stimulation current on channel '" + i + "'.");
                        }
                        if (mclOut[i] < mapMd.AmplitudeThr[i])
                        {
                            throw new ArgumentOutOfRangeException("The threshold amplitude exceeds the MCL amplitude on channel '" + i + "'.");
                        }

                        if (mclOut3[i] > maxCurrentC40[2]) // max3
                        {
                            sliceStep = currentStepSizesC40[3];
                            currentIdx[i] = 3;
                        }
                        else if (mclOut3[i] > maxCurrentC40[1]) // max2
                        {
                            sliceStep = currentStepSizesC40[2];
                            currentIdx[i] = 2;
                        }
                        else if (mclOut3[i] > maxCurrentC40[0]) // max1
                        {
                            sliceStep = currentStepSizesC40[1];
                            currentIdx[i] = 1;
                        }
                        else // max0
                        {
                            sliceStep = currentStepSizesC40[0];
                            currentIdx[i] = 0;
                        }

                        // Steps to MCL and to threshold are floor(value/step − 1), clamped 0..127.
                        // E.g. C40 with MCL 300 uses range 0 (step 3.310), giving 89. A threshold
                        // of 100 gives 29, so slope 29 and shift 60.
                        maxStep = (uint)Math.Floor(Math.Max(0, (mclOut[i] / sliceStep) - 1.0));
                        maxStep = NumericalUtility.Constrain(maxStep, 0u, 127u);

                        maxMgn = (uint)Math.Floor(Math.Max(0, (mapMd.AmplitudeThr[i] / sliceStep) - 1.0));
                        maxMgn = NumericalUtility.Constrain(maxMgn, 0u, 127u);

                        slopeI[i] = maxMgn;
                        // Threshold is already known to be at most the effective MCL, so maxStep
                        // is not below maxMgn and the subtraction does not wrap.
                        shiftI[i] = NumericalUtility.Constrain(maxStep - maxMgn, 0u, 127u);
                    }
                    break;
                case StmImplantType.C40PLUS:
                    for (var i = 0; i < numberOfChannels; i++)
                    {
                        if (mclOut3[i] > maxCurrentC40Plus[3])
                        {
                            throw new ArgumentOutOfRangeException("The MCL amplitude exceeds the maximum stimulation current on channel '" + i + "'.");
                        }
                        if (mclOut[i] < mapMd.AmplitudeThr[i])
                        {
                            throw new ArgumentOutOfRangeException("The threshold amplitude exceeds the MCL amplitude on channel '" + i + "'.");
                        }

                        if (mclOut3[i] > maxCurrentC40Plus[2]) // max3
                        {
                            sliceStep = currentStepSizesC40Plus[3];
                            currentIdx[i] = 3;
                        }
                        else if (mclOut3[i] > maxCurrentC40Plus[1]) // max2
                        {
                            sliceStep = currentStepSizesC40Plus[2];
                            currentIdx[i] = 2;
                        }
                        else if (mclOut3[i] > maxCurrentC40Plus[0]) // max1
                        {
                            sliceStep = currentStepSizesC40Plus[1];
                            currentIdx[i] = 1;
                        }
                        else // max0
                        {
                            sliceStep = currentStepSizesC40Plus[0];
                            currentIdx[i] = 0;
                        }

                        maxStep = (uint)Math.Floor(Math.Max(0, (mclOut[i] / sliceStep) - 1.0));
                        maxStep = NumericalUtility.Constrain(maxStep, 0u, 127u);

                        maxMgn = (uint)Math.Floor(Math.Max(0, (mapMd.AmplitudeThr[i] / sliceStep) - 1.0));
                        maxMgn = NumericalUtility.Constrain(maxMgn, 0u, 127u);

                        slopeI[i] = maxMgn;
                        shiftI[i] = NumericalUtility.Constrain(maxStep - maxMgn, 0u, 127u);
                    }
                    break;
                case StmImplantType.CONCERTO:
                case StmImplantType.PULSAR:
                case StmImplantType.SONATA:
                case StmImplantType.SYNCHRONY:
                    for (var i = 0; i < numberOfChannels; i++)
                    {
                        if (mclOut3[i] > maxCurrentC40PlusPlus)
                        {
                            throw new ArgumentOutOfRangeException("The MCL amplitude exceeds the maximum stimulation current on channel '" + i + "'.");
                        }
                        if (mclOut[i] < mapMd.AmplitudeThr[i])
                        {
                            throw new ArgumentOutOfRangeException("The threshold amplitude exceeds the MCL amplitude on channel '" + i + "'.");
                        }

                        double sizeCurrent;

                        // Range thresholds 150, 300 and 600 equal the range full-scale values
                        // 1200/2^(3−idx). For idx 0..3 those are 150, 300, 600 and 1200.
                        if (mclOut3[i] > 600.0) // PPWS_MCL_MAX.MAX3
                        {
                            currentIdx[i] = 3;
                            sizeCurrent = maxCurrentC40PlusPlus / Math.Pow(2.0, 3 - currentIdx[i]);
                        }
                        else if (mclOut3[i] > 300.0) // PPWS_MCL_MAX.MAX2
                        {
                            currentIdx[i] = 2;
                            sizeCurrent = maxCurrentC40PlusPlus / Math.Pow(2.0, 3 - currentIdx[i]);
                        }
                        else if (mclOut3[i] > 150.0) // PPWS_MCL_MAX.MAX1
                        {
                            currentIdx[i] = 1;
                            sizeCurrent = maxCurrentC40PlusPlus / Math.Pow(2.0, 3 - currentIdx[i]);
                        }
                        else // PPWS_MCL_MAX.MAX0
                        {
                            currentIdx[i] = 0;
                            sizeCurrent = maxCurrentC40PlusPlus / Math.Pow(2.0, 3 - currentIdx[i]);
                        }

                        // Here the step count is value/full-scale·127 without the −1. E.g.
                        // effective MCL 250 in the 300 range gives floor(105.83) = 105.
                        maxStep = (uint)Math.Floor((mclOut[i] / sizeCurrent) * 127.0);
                        maxStep = NumericalUtility.Constrain(maxStep, 0u, 127u);

                        maxMgn = (uint)Math.Floor((mapMd.AmplitudeThr[i] / sizeCurrent) * 127.0);
                        maxMgn = NumericalUtility.Constrain(maxMgn, 0u, 127u);

                        slopeI[i] = maxMgn;
                        shiftI[i] = NumericalUtility.Constrain(maxStep - maxMgn, 0u, 127u);
                    }
                    break;
            }

            for (var i = 0; i < datawordRangingTable.Length; i++)
            {
                datawordRangingTable[i] = 0;
            }
            // Marks each channel's range at its first electrode; electrodes used by no channel
            // stay 0, and when two channels share an electrode the later channel's range wins.
            for (var i = 0; i < numberOfChannels; i++)
            {
                datawordRangingTable[controlPs.VcFirstElectrode[i].Get()] = currentIdx[i];

                // Both preemphasis variants fold the shift into the slope, so the slope becomes
                // the MCL step count and the shift is 0.
                if (mapMd.OperationMode == MapMaplawOperationMode.Preemphasis1 || mapMd.OperationMode == MapMaplawOperationMode.Preemphasis2)
                {
                    slopeI[i] = slopeI[i] + shiftI[i];
                    shiftI[i] = 0;
                }

                controlPs.PssSlope[i].Set((int)slopeI[i]);
                controlPs.PssShift[i].Set((int)shiftI[i]);
            }
            for (var i = 0; i < datawordRangingTable.Length; i++)
            {
                dgPs.ReferenceCurrentRange[i] = (int)datawordRangingTable[i];
            }
        }

        /// <summary>
        /// Copies the beep, LED and monitor choices from the metadata and fixes the remaining
        /// AGC_RC flags. InhLow is the inverse of the battery-empty LED setting.
        /// </summary>
        private static void SetOptions(
            MaplawMetadata mapMd, AgcRcParameterSet agcRcPs, OutsideParameterSet outsidePs)
        {
            agcRcPs.Eas.Set(false);
            agcRcPs.Ok.Set(mapMd.BeepConfirmation);
            agcRcPs.Warn.Set(mapMd.BeepWarning);
            agcRcPs.Ledprog.Set(mapMd.LedSignalProgramChange);
            agcRcPs.LedOn.Set(mapMd.LedSignalProcessorOn);
            agcRcPs.BeepType.Set((int)mapMd.BeepVolume);
            agcRcPs.Sdmp.Set(false);
            agcRcPs.Prep.Set(false);
            agcRcPs.Std_HFdata.Set(true);
            agcRcPs.Scaled_thr.Set(false);
            agcRcPs.Scaled_vol.Set(false);
            agcRcPs.Led_ok.Set(mapMd.LedSignalConfirmation);
            agcRcPs.Led_warn.Set(mapMd.LedSignalWarning);
            outsidePs.InhLow.Set(!mapMd.LedSignalBatteryEmpty);
            outsidePs.MonitorEnabled.Set(mapMd.MicrophoneMonitor);
        }

        #region Simple Calculations

        /// <summary>
        /// Builds an S-shaped curve: log section 2, linear section 3 and log section 4, with
        /// section 2 starting at 0. Breakpoints are stretched by 1/in, compression factors come
        /// from average slopes, then a two-pass loop follows. Each pass finds which section the 255
        /// input limit falls into (sLen 2, 3 or 4) and how much output is reached there. That sets
        /// the out factor and scales the increments. The first pass also clamps the compression
        /// factors, and the second recomputes with the clamped values.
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
            var dblComparer = new FloatComparer();

            // local variables
            int sLen = 4;

            // The incoming section-1 maximum is not read; section 2 always starts at input 0.
            double offsetExSec = 0.0;                                           // 1. default value assignment
            double sec2_offsetX = maplawMaximumSection2_p;
            double sec3_offsetX = maplawMaximumSection3_p;
            double sec5_offsetX = (100.0);
            double sec4_offsetY = (100.0) - maplawOutputIncrementSection4_p;
            double sec2_maxY = maplawOutputIncrementSection2_p;
            // Height of the linear section 3 in percent: from the end of section 2 up to the start
            // of section 4.
            double sec3_maxY = sec4_offsetY - sec2_maxY;

            // check input values
            if (dblComparer.Greater(sec2_offsetX, sec3_offsetX) || dblComparer.Greater(sec2_maxY, sec4_offsetY))
            {
                throw new ArgumentException("Maplaw module: Invalid setup for S-Shaped maplaw.");
            }
            if (dblComparer.LessEqual(maplawInRescalingFactor, 0.0))
            {
                throw new ArgumentException("Maplaw module: Invalid setup for S-Shaped maplaw.");
            }
            if (dblComparer.LessEqual(sec4_offsetY, 0.0) || dblComparer.LessEqual(sec2_maxY, 0.0))
            {
                throw new ArgumentException("Maplaw module: Invalid setup for S-Shaped maplaw.");
            }

            // initialize output variables
            int section2OffsetX_p = (int)Math.Round(offsetExSec * (2.55) / maplawInRescalingFactor, MidpointRounding.AwayFromZero); // 2. default value assignment
            int section3OffsetX_p = (int)Math.Round(sec2_offsetX * (2.55) / maplawInRescalingFactor, MidpointRounding.AwayFromZero);
            int section4OffsetX_p = (int)Math.Round(sec3_offsetX * (2.55) / maplawInRescalingFactor, MidpointRounding.AwayFromZero);
            int section5OffsetX_p = (int)Math.Round(sec5_offsetX * (2.55) / maplawInRescalingFactor, MidpointRounding.AwayFromZero);
            int section2MaxY_p = (int)Math.Round(sec2_maxY * (2.54), MidpointRounding.AwayFromZero);
            int section4OffsetY_p = (int)Math.Round(sec4_offsetY * (2.54), MidpointRounding.AwayFromZero);
            // Reset so only the sLen 2 and sLen 4 branches pass a rescaling factor back; the sLen
            // 3 and in-range cases return 1.0.
            maplawInRescalingFactor = 1.0;                         // 3. default value assignment, only values != 1.0 override module input

            double inc_factor = 0.0;
            double sec = 0.0;
            double sec1_factor = 0.0;

            if ((section4OffsetX_p - section3OffsetX_p) > 0)
            {
                // Average slope of section 3, rise over 4·run + 1; e.g. a rise of 114 over 50
                // steps gives 114/201 = 0.567.
                sec1_factor = (section4OffsetY_p - section2MaxY_p) / ((section4OffsetX_p - section3OffsetX_p) * 4.0 + 1.0);
            }

            if (section2MaxY_p > 0)
            {
                // Section-3 slope scaled by the section-2 run and divided by the section-2 height;
                // CalculateCompressionFromSlope turns it into a log compression factor. The same
                // is done for section 4.
                inc_factor = sec1_factor * (section3OffsetX_p - section2OffsetX_p + .25) / section2MaxY_p;
            }

            if ((254 - section4OffsetY_p) > 0)
            {
                sec = sec1_factor * (section5OffsetX_p - section4OffsetX_p + .25) / (254.0 - section4OffsetY_p);
            }

            maplawCompressionFactorSection2 = CalculateCompressionFromSlope(inc_factor, 1.0);
            maplawCompressionFactorSection4 = CalculateCompressionFromSlope(sec, 1.0);

            double sec2_slope = 0.0;
            double sec3_slope = 0.0;
            double sec4_slope = 0.0;
            double sec2_K2 = 1.0;
            double sec3_K2 = 1.0;
            double sec4_K2 = 1.0;
            double newPercent2 = 100.0;
            int loop_cnt = 0;

            // Runs exactly twice; the offsets do not change between passes, so both passes take
            // the same branch.
            do
            {
                newPercent2 = 100.0;
                sec2_K2 = 1.0;
                sec3_K2 = 1.0;
                sec4_K2 = 1.0;
                // The input range ends inside section 2. Because section 2 starts at 0, the
                // reached part is 255/length, which also becomes the returned input rescaling.
                // sec2_K2 is the share of section 2's log output reached by step 255.
                if (section3OffsetX_p > 255)
                {
                    sLen = 2;
                    double section_length = Math.Max(0, (section3OffsetX_p - section2OffsetX_p));
                    double section2_maxOut = NumericalUtility.Constrain(section3OffsetX_p - section2OffsetX_p, 0, 255);
                    if (section_length > 0)
                    {
                        maplawInRescalingFactor = section2_maxOut / section_length;
                        sec2_K2 = 1.0 - Math.Log(1.0 + maplawCompressionFactorSection2 * (section_length - section2_maxOut) / section_length, 2) / Math.Log(1.0 + maplawCompressionFactorSection2, 2);
                    }

                    newPercent2 = NumericalUtility.Constrain(maplawOutputIncrementSection2_p * sec2_K2, 0.0, 100.0);
                }
                else if (section4OffsetX_p > 255)
                {
                    // The input range ends inside linear section 3, so the reached fraction is
                    // simply the in-range part of its run. That fraction of section 3's height is
                    // added to section 2's increment.
                    sLen = 3;
                    double section_length = Math.Max(0, (section4OffsetX_p - section3OffsetX_p));
                    double section2_maxOut = NumericalUtility.Constrain(section4OffsetX_p, 0, 255) - NumericalUtility.Constrain(section3OffsetX_p, 0, 255);
                    if (section_length > 0)
                    {
                        sec3_K2 = section2_maxOut / section_length;
                    }

                    newPercent2 = NumericalUtility.Constrain(maplawOutputIncrementSection2_p + sec3_maxY * sec3_K2, 0.0, 100.0);
                }
                else if (section5OffsetX_p > 255)
                {
                    // The input range ends inside section 4; the in-range fraction becomes the
                    // input rescaling, and sec4_K2 is the log output reached at it. If no offset
                    // passes 255, the full 100% is reached and all K2 values stay 1.0.
                    sLen = 4;
                    double section_length = Math.Max(0, (section5OffsetX_p - section4OffsetX_p));
                    double section2_maxOut = NumericalUtility.Constrain(255 - section4OffsetX_p, 0, 255);
                    if (section_length > 0)
                    {
                        maplawInRescalingFactor = section2_maxOut / section_length;
                        sec4_K2 = Math.Log(1.0 + maplawCompressionFactorSection4 * maplawInRescalingFactor, 2) / Math.Log(1.0 + maplawCompressionFactorSection4, 2);
                    }

                    newPercent2 = NumericalUtility.Constrain(maplawOutputIncrementSection2_p + sec3_maxY + maplawOutputIncrementSection4_p * sec4_K2, 0.0, 100.0);
                }
                maplawMaximumSection1_p = NumericalUtility.Constrain(section2OffsetX_p / 255.0 * (100.0), 0.0, 100.0);
                maplawMaximumSection2_p = NumericalUtility.Constrain(section3OffsetX_p / 255.0 * (100.0), 0.0, 100.0);
                maplawMaximumSection3_p = NumericalUtility.Constrain(section4OffsetX_p / 255.0 * (100.0), 0.0, 100.0);
                maplawMaximumSection4_p = NumericalUtility.Constrain(section5OffsetX_p / 255.0 * (100.0), 0.0, 100.0);

                // The out factor stretches the reached output back to 100%, e.g. 80% reached gives
                // 1.25, never below 1.0.
                maplawOutRescalingFactor = 100.0 / newPercent2;
                maplawOutRescalingFactor = Math.Max(1.0, maplawOutRescalingFactor);
                sec2_slope = NumericalUtility.Constrain(maplawOutputIncrementSection2_p * sec2_K2, 0.0, 100.0);
                sec3_slope = NumericalUtility.Constrain(sec3_maxY * sec3_K2, 0.0, 100.0);
                sec4_slope = NumericalUtility.Constrain(100.0 - sec2_slope - sec3_slope, 0.0, 100.0);

                sec2_correction_factor = 1.0;
                sec4_correction_factor = 1.0;

                double secX = sec2_slope;
                double secY = sec4_slope;
                // After scaling, each increment is constrained to what the earlier ones leave of
                // 100%, so the three never add up to more than 100.
                sec2_slope = NumericalUtility.Constrain(sec2_slope * maplawOutRescalingFactor, 0.0, 100.0);
                sec3_slope = NumericalUtility.Constrain(sec3_slope * maplawOutRescalingFactor, 0.0, 100.0 - sec2_slope);
                sec4_slope = NumericalUtility.Constrain(sec4_slope * maplawOutRescalingFactor, 0.0, 100.0 - sec2_slope - sec3_slope);

                // A correction factor records how much the scaling changed the increment of the
                // section holding the input end. It is kept only for sections 2 and 4.
                if ((secX > 0) && (sec2_slope > 0) && (sLen == 2))
                {
                    sec2_correction_factor = sec2_slope / secX;
                }
                if ((secY > 0) && (sec4_slope > 0) && (sLen == 4))
                {
                    sec4_correction_factor = sec4_slope / secY;
                }

                // First pass only: compression factors are clamped to limits built from the
                // current breakpoints and increments, and the second pass recomputes K2 and the
                // increments with them.
                if (loop_cnt == 0) // compression factor check and recalculation
                {
                    double cf_min = 0;
                    double cf_max = 0;

                    if (sLen == 2)
                    {
                        GetCcompressionFactorLimits(ref cf_min, ref cf_max, Math.Max(1.0, (maplawMaximumSection2_p)), sec2_slope, maplawInRescalingFactor, 1.0, 100.0);
                    }
                    else
                    {
                        GetCcompressionFactorLimits(ref cf_min, ref cf_max, Math.Max(1.0, (maplawMaximumSection2_p)), sec2_slope, 1.0, 1, 100);
                    }
                    maplawCompressionFactorSection2 = NumericalUtility.Constrain(maplawCompressionFactorSection2, cf_min, cf_max);

                    // Section 4 is only clamped when it holds the input end, using the output
                    // factor corrected by the section-4 ratio.
                    if (sLen == 4)
                    {
                        GetCcompressionFactorLimits(ref cf_min, ref cf_max, Math.Max(1.0, (100.0 - maplawMaximumSection3_p)), (100 - sec4_slope), maplawInRescalingFactor, maplawOutRescalingFactor / sec4_correction_factor, 100);
                        maplawCompressionFactorSection4 = NumericalUtility.Constrain(maplawCompressionFactorSection4, cf_min, cf_max);
                    }
                }
                loop_cnt++;

            } while (loop_cnt < 2);

            // Final increments of the second pass are handed back; section 3's increment is not
            // written back.
            maplawOutputIncrementSection2_p = sec2_slope;
            maplawOutputIncrementSection4_p = sec4_slope;

            // The out factor is recomputed from the final increments for sLen 2 and 4; for sLen 3
            // the value from the last loop pass stands.
            if (sLen == 2)
            {
                newPercent2 = NumericalUtility.Constrain(maplawOutputIncrementSection2_p * sec2_K2, 0.0, 100.0);

                maplawOutRescalingFactor = 100.0 / newPercent2;
                maplawOutRescalingFactor = Math.Max(1.0, maplawOutRescalingFactor);
            }


            if (sLen == 4)
            {
                newPercent2 = NumericalUtility.Constrain(maplawOutputIncrementSection2_p + sec3_slope + maplawOutputIncrementSection4_p * sec4_K2, 0.0, 100.0);

                maplawOutRescalingFactor = 100.0 / newPercent2;
                maplawOutRescalingFactor = Math.Max(1.0, maplawOutRescalingFactor);
            }
        }

        /// <summary>
        /// Brute-force search over c from 8500 down to 1 for the curve
        /// 255·log10(1+step·c/1021)/log10(1+c) closest to the desired slope. With step 1 this is
        /// about 62.9 at c = 8500 and 0.36 at c = 1. A tie keeps the earlier, larger c, and the
        /// result is clamped to 4..8500.
        /// </summary>
        private static uint CalculateCompressionFromSlope(double desiredSlope, double step)
        {
            // Initialize
            uint compressionFactorOut;
            double a = desiredSlope;
            double[] b = new double[8500];
            double c = (255.0);
            int bestIndex = 0;

            var comparer = new FloatComparer();
            // time consuming loop
            for (int i = 0; i < 8500; i++)
            {
                int c_factor = (8500 - i);
                b[i] = (255.0) * Math.Log10(1.0 + step * c_factor / (1021.0)) / System.Math.Log10(1.0 + c_factor);
                var d = Math.Abs(b[i] - a);
                if (comparer.Less(d, c))
                {
                    c = d;
                    bestIndex = i;
                }
            }

            compressionFactorOut = (uint)NumericalUtility.Constrain((8500 - bestIndex), 4, 8500);

            return compressionFactorOut;
        }

        /// <summary>
        /// AGC gain in dB: input below the fixed 97 dB point is raised by (1 − 1/ratio) per dB. The
        /// cap is the sensitivity-dependent range. Sensitivity 100 and ratio 3 cap it at 52·2/3 =
        /// 34.67, and a 70 dB input gets 27·2/3 = 18 dB.
        /// </summary>
        private static double CalculateAgcGain(double agcCompressionRatio, uint agcSensitivity, double inputLevel_dBspl)
        {
            double cREF = 45.0;
            double cMIC = 97.0;
            double secAgc = cMIC - (cREF + 19.0 * (1.0 - (agcSensitivity * 0.01)));
            double secAgc_max = secAgc * (1.0 - (1.0 / agcCompressionRatio));

            double gain = NumericalUtility.Constrain((cMIC - inputLevel_dBspl) * (1.0 - (1.0 / agcCompressionRatio)), 0.0, secAgc_max);

            return gain;
        }

        private static double ConvertDbhlToDbspl(double level_dbhl, uint frequency)
        {
            // Frequency is used directly as the table index, so it must be within
            // ConversionVectorDbhlToDbspl.
            return level_dbhl + MaplawModuleConstants.ConversionVectorDbhlToDbspl[(int)frequency];
        }

        /// <summary>
        /// Volumes are percents mapped onto 63 steps. K is the minimum's offset, A the span up to
        /// the maximum, and def the default's position within that span, scaled to 64. A also
        /// yields the step code. The limits must satisfy minimum ≤ default ≤ maximum, or it throws.
        /// </summary>
        private static void CalculateUnscaledToScaledParameters(
            uint volumeDefault, uint volumeMaximum, uint volumeMinimum,
            ref uint a, ref uint k, ref uint def, ref uint step)
        {
            if (volumeMaximum < volumeMinimum)
            {
                throw new ArgumentException("The maximum volume volumeMaximum cannot be smaller than the minimum volume volumeMinimum.");
            }
            if (volumeDefault < volumeMinimum)
            {
                throw new ArgumentException("The default volume volumeDefault cannot be smaller than the minimum volume volumeMinimum!");
            }
            if (volumeDefault > volumeMaximum)
            {
                throw new ArgumentException("The default volume volumeDefault cannot be greater than the maximum volume volumeMaximum!");
            }

            // Kvol (offset) is volMin * 63 / 100
            // Formula for Kvol = round(volMin*63/100,0)
            uint Kvol = (uint)(Math.Round(volumeMinimum * 0.63, MidpointRounding.AwayFromZero));
            Kvol = Math.Min(63, Math.Max(0, Kvol));

            // Span above the offset, scaled to 64 and kept so A + K stays within 63; e.g. minimum
            // 0 and maximum 100 give K = 0 and A = 63.
            int Avol = (int)Math.Ceiling((volumeMaximum * 0.63 - Kvol) * 64.0 / 63.0 - 1.0);
            Avol = Math.Min((int)63 - (int)Kvol, Math.Max(0, Avol));

            // With a zero span the default is fixed at 32. Otherwise, e.g. default 50 with A = 63
            // gives 31.5/64·64 = 31.5, rounded to 32.
            uint defVol = 32;
            if (Avol != 0)
            {
                defVol = (uint)(Math.Round(Math.Max(0, volumeDefault * 0.63 - Kvol) / ((Avol) + 1.0) * 64.0, MidpointRounding.AwayFromZero));
                defVol = Math.Min(63, Math.Max(0, defVol));
            }

            k = Kvol;
            a = (uint)Avol;
            step = CalculateStep(a);
            def = defVol;
        }

        #endregion Simple Calculations

        #endregion Private Static Methods

        #region Private Constants and Fields
        /// <summary>
        /// Fixed channel count used to size every per-channel array and loop in this class.
        /// </summary>
        private const int numberOfChannels = 12;

        /// <summary>
        /// Scale of 2^8 used when converting coefficients into the 1/256 units passed to
        /// CreateMantissaExponent.
        /// </summary>
        private const double pow2_8 = 256.0;
        /// <summary>
        /// Maximum current of each of the four C40 ranges; each step size below is that maximum
        /// divided by 128.
        /// </summary>
        private static readonly double[] maxCurrentC40 = new double[] { 423.7, 707.8, 1159.7, 1995.5 };
        private static readonly double[] currentStepSizesC40 = new double[] { 423.7 / 128.0, 707.8 / 128.0, 1159.7 / 128.0, 1995.5 / 128.0 };
        private static readonly double[] maxCurrentC40Plus = new double[] { 303.4, 542.7, 986.9, 1737.0 };
        private static readonly double[] currentStepSizesC40Plus = new double[] { 303.4 / 128.0, 542.7 / 128.0, 986.9 / 128.0, 1737.0 / 128.0 };
        /// <summary>
        /// Full-scale current of the top range for the CONCERTO, PULSAR, SONATA and SYNCHRONY
        /// branch; lower ranges halve it per index step.
        /// </summary>
        private const double maxCurrentC40PlusPlus = 1200.0;

        #endregion Private Constants
    }
}
