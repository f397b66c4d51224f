using System;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules {
    /// <summary>
    /// Class for assembling all parameters of the maplaw module.
    /// </summary>
    internal class MaplawModule {
        /// <summary>
        /// Number of frequency channels.
        /// </summary>
        private const int numberOfChannels = 12;

        /// <summary>
        /// The number 2^8 as a double.
        /// </summary>
        private const double pow2_8 = 256;

        /// <summary>
        /// Maximum stimulation current of stimulation stage C40.
        /// </summary>
        private static readonly double[] maxCurrentC40 = { 423.7, 707.8, 1159.7, 1995.5 };

        /// <summary>
        /// Current step sizes of stimulation stage C40.
        /// </summary>
        private static readonly double[] currentStepSizesC40 = { 3.31015625, 5.5296875, 9.06015625, 15.58984375 };

        /// <summary>
        /// Maximum stimulation current of stimulation stage C40+.
        /// </summary>
        private static readonly double[] maxCurrentC40Plus = { 303.4, 542.7, 986.9, 1737.0 };

        /// <summary>
        /// Current step sizes of stimulation stage C40+.
        /// </summary>
        private static readonly double[] currentStepSizesC40Plus = { 2.3703125, 4.23984375, 7.71015625, 13.5703125 };

        /// <summary>
        /// Maximum stimulation current of stimulation stage C40++.
        /// </summary>
        private const double maxCurrentC40PlusPlus = 1200.0;

        /// <summary>
        /// Assembles all parameters of the maplaw module.
        /// </summary>
        /// <param name="mapMd">MAP maplaw metadata.</param>
        /// <param name="fbMd">Filter bank maplaw metadata.</param>
        /// <param name="agcMd">AGC metadata.</param>
        /// <param name="stmMd">Stimulation metadata.</param>
        /// <param name="controlPs">Control parameter set.</param>
        /// <param name="dwgenPs">Datawordgenerator parameter set.</param>
        /// <param name="agcRcPs">AGC and Rc parameter set.</param>
        /// <param name="outsidePs">Outside parameter set.</param>
        internal static void Assemble(MaplawMetadata mapMd, FilterBankMetadata fbMd, AutomaticGainControlMetadata agcMd,
            StimulationMetadata stmMd, ControlParameterSet controlPs, DatawordGeneratorParameterSet dwgenPs,
            AgcRcParameterSet agcRcPs, OutsideParameterSet outsidePs) {
            var maplawOutRescalingFactor = new double[numberOfChannels];  // [l*f]

            // Maplaw.
            CalculateMaplawAndSetParameters(mapMd, fbMd, agcMd, controlPs, maplawOutRescalingFactor);

            // PSS.
            CalculatePssAndSetParameters(mapMd, stmMd, controlPs, dwgenPs, maplawOutRescalingFactor);

            // Volume.
            CalculateVolumeAndSetParameters(mapMd, controlPs, agcRcPs);

            // Options.
            SetOptions(mapMd, agcRcPs, outsidePs);
        }

        /// <summary>
        /// Calculates the maplaw and sets the parameters accordingly.
        /// </summary>
        /// <param name="mapMd">MAP maplaw metadata.</param>
        /// <param name="fbMd">Filter bank maplaw metadata.</param>
        /// <param name="agcMd">AGC metadata.</param>
        /// <param name="controlPs">Control parameter set.</param>
        /// <param name="maplawOutRescalingFactor">[l*f]</param>
        private static void CalculateMaplawAndSetParameters(MaplawMetadata mapMd, FilterBankMetadata fbMd,
            AutomaticGainControlMetadata agcMd, ControlParameterSet controlPs, double[] maplawOutRescalingFactor) {
            // Maplaw compression parameters.
            var maplawMaximumSection1 =
                (double[]) mapMd.MaplawMaximumSection1.Clone();  // [%] End index of maplaw Section 1
            var maplawMaximumSection2 =
                (double[]) mapMd.MaplawMaximumSection2.Clone();  // [%] End index of maplaw Section 2
            var maplawMaximumSection3 =
                (double[]) mapMd.MaplawMaximumSection3.Clone();  // [%] End index of maplaw Section 3
            var maplawMaximumSection4 =
                (double[]) mapMd.MaplawMaximumSection4.Clone();  // [%] End index of maplaw Section 4, i.e. 100%.
            var maplawOutputIncrementSection2 =
                (double[]) mapMd.MaplawOutputIncrementSection2.Clone();  // [%] Increase in output during Maplaw section 2
            var maplawOutputIncrementSection4 =
                (double[]) mapMd.MaplawOutputIncrementSection4.Clone();  // [%] Increase in output during Maplaw section 4
            var maplawCompressionFactorSection2 =
                (uint[]) mapMd.MaplawCompressionFactorSection2.Clone();  // [#] Maplaw compression section 2
            var maplawCompressionFactorSection4 =
                (uint[]) mapMd.MaplawCompressionFactorSection4.Clone();  // [#] Maplaw compression section 4

            // Other parameters.
            var sec2_CorrectionFactor = new double[numberOfChannels]; //[l*f]
            var sec4_CorrectionFactor = new double[numberOfChannels]; //[l*f]
            var maplawPreAmplification = new double[numberOfChannels]; //[l*f]
            var maplawCompression = new double[numberOfChannels]; //[l*f]
            var mapAmplitudeMcl = (double[]) mapMd.AmplitudeMcl.Clone();
            var mapAmplitudeThr = (double[]) mapMd.AmplitudeThr.Clone();
            var epsilonTempVector = new double[numberOfChannels]; //[l*f]
            var centerFrequency = new uint[numberOfChannels]; //[Hz]

            // Connect EPS and MAP and do sanity checks.
            for (var k = 0; k < numberOfChannels; k++) {
                // An FbAdd at or beyond the channel count marks the channel as not fed by a filter
                // bank. Its center frequency 0 then disables every frequency-dependent lookup
                // below.
                if (controlPs.FbAdd[k].Get() < numberOfChannels) {
                    // EPS is connected to MAP
                    var maximumFrequency = fbMd.MaximumFrequency[k];
                    var minimumFrequency = fbMd.MinimumFrequency[k];
                    // Relative comparison at double precision. A value counts as zero only if it
                    // is essentially zero, so tiny positive cutoffs still pass.
                    var floatComparer = new FloatComparer(2.2204460492503131e-016,
                        FloatComparer.ComparisonMethod.Relative, double.Epsilon);
                    if (floatComparer.Equal(maximumFrequency, 0)) {
                        throw new InvalidOperationException(
                            string.Format("The maximum cutoff frequency cannot be zero for channel {0}!", k));
                    }
                    if (floatComparer.Equal(minimumFrequency, 0)) {
                        throw new InvalidOperationException(
                            string.Format("The minimum cutoff frequency cannot be zero for channel {0}!", k));
                    }
                    if (floatComparer.LessEqual(maximumFrequency, minimumFrequency)) {
                        throw new InvalidOperationException(
                            string.Format("The maximum cutoff frequency cannot be smaller than or equal to the minimum cutoff frequency for channel {0}!",
                                k));
                    }
                    // Center frequency = Mean of the minimum and maximum cut off frequencies.
                    centerFrequency[k] =
                        (uint) Math.Round((maximumFrequency + minimumFrequency) / 2.0, MidpointRounding.AwayFromZero);
                }
                else {
                    // EPS is not connected to MAP.
                    centerFrequency[k] = 0;
                }
                // These defaults apply in Legacy mode, where the metadata values pass through
                // unchanged: no preemphasis, no output rescaling, and unit correction factors.
                epsilonTempVector[k] = 1;
                maplawOutRescalingFactor[k] = 1;
                // The per-channel compression factors are taken as the working values. Section 2
                // becomes maplawCompression and Section 4 becomes maplawPreAmplification.
                maplawCompression[k] = (double) maplawCompressionFactorSection2[k];  // [#]  => [l*f]
                maplawPreAmplification[k] = (double) maplawCompressionFactorSection4[k];  // [#]  => [l*f]
                sec2_CorrectionFactor[k] = 1.0;
                sec4_CorrectionFactor[k] = 1.0;
            }

            switch (mapMd.OperationMode) {
                    // The maplaw settings are predefined and assumed to be correct.
                case MapMaplawOperationMode.Legacy: {
                    break;
                }
                    // Pre-emphasis is always active, but MaplawPreAmplification allows adjustment.
                case MapMaplawOperationMode.Preemphasis: {
                    for (var k = 0; k < numberOfChannels; k++) {
                        if (centerFrequency[k] != 0) {
                            // The preemphasis coefficient for this center frequency is scaled by
                            // the PreAmplification percentage. Disconnected channels keep epsilon
                            // 1.
                            epsilonTempVector[k] = MaplawModuleConstants.CoefficientsForPreemphasis[(int) centerFrequency[k]] *
                                                   (mapMd.PreAmplification / 100.0);
                        }
                        if (maplawCompressionFactorSection4[k] != 0) {
                            // Table lookup
                            var cf_min = 0.0;
                            var cf_max = 0.0;
                            // The output rescaling is the inverse of the log output reached at the
                            // scaled input. It is clamped to at least 1, the compression is then
                            // limited, and the value is recomputed with the limited compression.
                            maplawOutRescalingFactor[k] = 1.0 /
                                                          (Math.Log10(1.0 + maplawPreAmplification[k] * epsilonTempVector[k]) /
                                                           Math.Log10(1.0 + maplawPreAmplification[k]));
                            maplawOutRescalingFactor[k] = Math.Max(1.0, maplawOutRescalingFactor[k]);
                            GetCcompressionFactorLimits(ref cf_min, ref cf_max, 255.0, 0.0, epsilonTempVector[k],
                                maplawOutRescalingFactor[k], 100.0);
                            maplawPreAmplification[k] = NumericalUtility.Constrain(maplawPreAmplification[k], cf_min, cf_max);
                            maplawOutRescalingFactor[k] = 1.0 /
                                                          (Math.Log10(1.0 + maplawPreAmplification[k] * epsilonTempVector[k]) /
                                                           Math.Log10(1.0 + maplawPreAmplification[k]));
                        }
                        else {
                            // Only linear amplification is allowed.
                            maplawOutRescalingFactor[k] = 1.0 / epsilonTempVector[k];
                        }
                        maplawOutRescalingFactor[k] = Math.Max(1.0,
                            maplawOutRescalingFactor[k]); // [#]  => [l*f] Maplaw branch output re-scaling factor

                        if (maplawCompressionFactorSection4[k] != 0) {
                            // Non-linear amplification has been configured.
                            maplawMaximumSection1[k] = 0.0;
                            maplawMaximumSection2[k] = 0.0;
                            maplawMaximumSection3[k] = 0.0;
                            maplawMaximumSection4[k] = 100.0;
                            maplawOutputIncrementSection2[k] = 0.0;
                            maplawOutputIncrementSection4[k] = 100.0;
                        }
                        else {
                            // Linear amplification has been configured.
                            maplawMaximumSection1[k] = 0.0;
                            maplawMaximumSection2[k] = 0.0;
                            // With linear amplification the curve saturates at 100/epsilon percent
                            // of the input. Example: epsilon 2 gives Section 3 ending at 50%.
                            maplawMaximumSection3[k] =
                                NumericalUtility.Constrain(100.0 / epsilonTempVector[k], 0.0, 100.0);  // [%]  => [l*f] max. 100.0
                            maplawMaximumSection4[k] = 0.0;
                            maplawOutputIncrementSection2[k] = 0.0;
                            maplawOutputIncrementSection4[k] = 0.0;
                        }
                    }
                    break;
                }

                    // Pre-emphasis only included for low volumes of pure tones.
                case MapMaplawOperationMode.Preemphasis1:
                case MapMaplawOperationMode.Preemphasis2: {
                    var vin = new double[numberOfChannels];
                    var vpre = new double[numberOfChannels];
                    var sec3Sec5Slope = new double[numberOfChannels];
                    var fgain = new double[numberOfChannels];
                    var incsec35 = new double[numberOfChannels];

                    // Disconnected channels use index 0 in the mic-shaping and dB HL tables, so
                    // those tables must have an entry at 0.
                    for (var k = 0; k < numberOfChannels; k++) {
                        // Calculate input level.
                        vin[k] = ConvertDbhlToDbspl(mapMd.TargetHL, centerFrequency[k]) +
                                 MaplawModuleConstants.MicShapingSensitivity[(int) centerFrequency[k]] -
                                 MaplawModuleConstants.MicShapingSensitivity[1000];

                        // Estimate Agc gain.
                        var vin2 = 20.0 * Math.Log10(Math.Pow(10.0, vin[k] / 20.0) +
                                                     Math.Pow(10.0, mapMd.ExpectedAmbientLevel / 20.0));
                        fgain[k] = CalculateAgcGain(agcMd.CompressionRatio, agcMd.SensitivityDefault, vin2);

                        // Reference level for preemphasis.
                        vpre[k] = Math.Min(0.0, vin[k] + fgain[k] - 103.0);

                        // Find best fit in emulated 8-bit log compression curve between the output compression.
                        sec3Sec5Slope[k] = Math.Pow(10.0, vpre[k] / 20.0) * 255.0; // linear input range
                        sec3Sec5Slope[k] = Math.Round(sec3Sec5Slope[k], MidpointRounding.AwayFromZero) * 4.0 / 1024.0 *
                                           100.0; // 8 bit input quantization
                        sec3Sec5Slope[k] = NumericalUtility.Constrain(sec3Sec5Slope[k], 0.0, 100.0);

                        // Calculate increase of output in section 4.
                        incsec35[k] = 100.0;
                        // The threshold-to-MCL ratio sets how much output Section 4 leaves for
                        // Section 3/5. When MCL is 0 or below, the full 100 is kept to avoid
                        // dividing by zero.
                        if (mapAmplitudeMcl[k] > 0) {
                            incsec35[k] = NumericalUtility.Constrain(mapAmplitudeThr[k] / mapAmplitudeMcl[k] * 100.0, 0.0, 100.0);
                        }

                        if (centerFrequency[k] != 0) {
                            // EPS is connected to MAP.
                            double gainCorr;
                            var gainCorrCoeff = MaplawModuleConstants.CoefficientsForPreemphasis[(int) centerFrequency[k]] *
                                                (mapMd.PreAmplification * 0.01);

                            // Half preemphasis for section 3 and 5 not included in first version
                            // but included in second.
                            if (mapMd.OperationMode == MapMaplawOperationMode.Preemphasis2) {
                                gainCorrCoeff *= MaplawModuleConstants.PreemphasisCorrection[(int) centerFrequency[k]];
                            }
                                // Adjust for increase in sec 3 & 5
                            if (sec3Sec5Slope[k] < 100.0) {
                                gainCorr = (gainCorrCoeff - sec3Sec5Slope[k] / 100.0) / (1.0 - sec3Sec5Slope[k] / 100.0);
                            }
                            else {
                                gainCorr = gainCorrCoeff;
                            }
                            epsilonTempVector[k] *= gainCorr; // Adjust output gain
                        }

                        // Multiply in gain effect with max level (reduce range for fewer LSBs in DAC at high levels,
                        // rescale at AP2-bus (16 bit) with double precision to make sure that max level will be reached).
                        if (maplawCompressionFactorSection4[k] != 0) {
                            // Non-linear
                            maplawPreAmplification[k] = Math.Max(maplawPreAmplification[k], 4.0);
                            maplawOutRescalingFactor[k] =
                                1.0 / (Math.Log10(1.0 + maplawPreAmplification[k] * epsilonTempVector[k]) /
                                       Math.Log10(1.0 + maplawPreAmplification[k]));
                        }
                        else {
                            // Linear
                            maplawOutRescalingFactor[k] = 1.0 / epsilonTempVector[k];
                        }
                        maplawOutRescalingFactor[k] = Math.Max(1.0, maplawOutRescalingFactor[k]); // Estimated value

                        // Compensate for preemphasis gain if section 4 is non-linear to make sure we reach MCL@input >= 4 (~38dBSPL).
                        if (maplawCompressionFactorSection4[k] != 0) {
                            maplawMaximumSection1[k] = sec3Sec5Slope[k];
                            maplawMaximumSection2[k] = sec3Sec5Slope[k];
                            maplawMaximumSection3[k] = sec3Sec5Slope[k];
                            maplawMaximumSection4[k] = 100.0;
                            maplawOutputIncrementSection2[k] = 0.0;
                            maplawOutputIncrementSection4[k] = 100.0 - incsec35[k];
                        }
                        else {
                            // To make sure section two is linear for lower content (if not section 1&2 should be combined).
                            maplawMaximumSection1[k] = sec3Sec5Slope[k];
                            maplawMaximumSection2[k] = sec3Sec5Slope[k];
                            maplawMaximumSection3[k] = NumericalUtility.Constrain(100.0 / epsilonTempVector[k], 0.0, 100.0);
                            maplawMaximumSection4[k] = 0.0;
                            maplawOutputIncrementSection2[k] = 0.0;
                            maplawOutputIncrementSection4[k] = 0.0;
                        }
                    }
                    break;
                }

                    // Equal loudness curves.
                case MapMaplawOperationMode.Isophone1:
                case MapMaplawOperationMode.Isophone2:
                case MapMaplawOperationMode.Isophone2Fft: {
                    // Equal-loudness modes always throw, so they never reach the parameter set.
                    throw new NotSupportedException();
                }

                    // Linear pre-emphasis and S-shaped maplaw.
                case MapMaplawOperationMode.SShaped: {
                    for (var k = 0; k < numberOfChannels; k++) {
                        if (centerFrequency[k] != 0) {
                            // Frequency content.
                            epsilonTempVector[k] = MaplawModuleConstants.CoefficientsForPreemphasis[(int) centerFrequency[k]] *
                                                   (mapMd.PreAmplification / 100.0);
                        }
                        CalculateSShaped(ref maplawMaximumSection1[k], ref maplawMaximumSection2[k],
                            ref maplawMaximumSection3[k], ref maplawMaximumSection4[k],
                            ref maplawOutputIncrementSection2[k], ref maplawOutputIncrementSection4[k],
                            ref maplawCompression[k], ref maplawPreAmplification[k],
                            ref epsilonTempVector[k], ref maplawOutRescalingFactor[k], ref sec2_CorrectionFactor[k],
                            ref sec4_CorrectionFactor[k]);
                    }
                    break;
                }
            }

            // Check that the sum of MaplawOutputIncrementSection2 and MaplawOutputIncrementSection4 is less than or equal to 100.
            for (var k = 0; k < numberOfChannels; k++) {
                // The Section 2 and Section 4 output increments share the 0..100% output range.
                // Their sum exceeding 100 would give a curve with negative output in Section 3.
                if (maplawOutputIncrementSection2[k] + maplawOutputIncrementSection4[k] > 100.0) {
                    throw new ArgumentException(
                        "Maplaw module: The sum of 'maplawOutputIncrementSection2_p' and 'maplawOutputIncrementSection4_p' is grater than 100.");
                }
            }

            // Set calculated maplaw values into the parameter set.
            switch (mapMd.CompressionMode) {
                case MaplawCompressionMode.LookupTable: {
                    // Set the PatGen to 0 = Lookuptable without peak limiting.
                    controlPs.PatGen.Set(0);

                    // The lookup table consists of 128 halfwords with unsigned values globally.
                    for (var i = 0; i < controlPs.MaplawLookupTable.Length; i++) {
                        controlPs.MaplawLookupTable[i].Set(mapMd.LookupTable[i]);
                    }
                    // Lookup-table mode writes only the table. The return skips every per-channel
                    // section register.
                    return;
                }

                case MaplawCompressionMode.ChannelSpecific: {
                    // Set the PatGen to 3 = Logarithmic lookuptable generator with peak limiting OFF
                    // This means the the maplaw settings will not be modified for channels which are already save.
                    controlPs.PatGen.Set(3);
                    for (var i = 0; i < 128; i++) {
                        // We want 7-bit input here.
                        //  0 decimal represents 128    for single overflow peak limiting.
                        //  1 decimal represents 256    for double overflow peak limiting.
                        //  2 decimal represents 512    for triple overflow peak limiting.
                        //  3 decimal represents 1024   for quad overflow peak limiting.
                        controlPs.MaplawLookupTable[i].Set((int) Math.Round((Math.Log(i + 128, 2) - 7) * 128,
                            MidpointRounding.AwayFromZero));
                    }
                    break;
                }
            }

            for (var k = 0; k < numberOfChannels; k++) {
                // Calculate slopes in knee-points.
                var slope_sec2 = (int) Math.Round(maplawMaximumSection1[k] * 2.55, MidpointRounding.AwayFromZero);
                var slope_sec3 = Math.Max(slope_sec2,
                    (int) Math.Round(maplawMaximumSection2[k] * 2.55, MidpointRounding.AwayFromZero));
                var slope_sec4 = Math.Max(slope_sec3,
                    (int) Math.Round(maplawMaximumSection3[k] * 2.55, MidpointRounding.AwayFromZero));
                var slope_sec5 = Math.Max(slope_sec4,
                    (int) Math.Round(maplawMaximumSection4[k] * 2.55, MidpointRounding.AwayFromZero));
                // Output percent uses 254 as full scale, not 255.
                var dbspl0 = (int) Math.Round(maplawOutputIncrementSection2[k] * 2.54,
                    MidpointRounding.AwayFromZero);
                var dbspl1 = (int) Math.Round((100.0 - maplawOutputIncrementSection4[k]) * 2.54,
                    MidpointRounding.AwayFromZero);

                // Maplaw breakpoints.
                LimitSectionOffsets(ref slope_sec2, ref slope_sec3, ref slope_sec4, ref slope_sec5);
                controlPs.MaplawSec2_OffsetX[k].Set(slope_sec2); // Vertical line  - sec 1->2
                controlPs.MaplawSec3_OffsetX[k].Set(slope_sec3); // Vertical line  - sec 2->3
                controlPs.MaplawSec4_OffsetX[k].Set(slope_sec4); // Vertical line  - sec 3->4
                controlPs.MaplawSec5_OffsetX[k].Set(slope_sec5); // Vertical line  - sec 4->5
                controlPs.MaplawSec2_MaxY[k].Set(dbspl0); // Horizontal line - sec 1->2
                controlPs.MaplawSec4_OffsetY[k].Set(dbspl1); // Horizontal line - sec 4

                // Calculate MAPLAW section 2 coefficients.
                double k1M2_value;
                double k2M2_value;
                var sect2_length = slope_sec3 - slope_sec2;
                if (sect2_length > 0) {
                    // Linear requires slightly different calculation to reach warranted max MCL in maplaw loudness growth.
                    if (mapMd.OperationMode == MapMaplawOperationMode.SShaped &&
                        sect2_length == ((1 << 8) - 1)) {
                        k1M2_value = maplawCompression[k] * epsilonTempVector[k] / sect2_length * pow2_8;
                    }
                    else {
                        k1M2_value = maplawCompression[k] / sect2_length * pow2_8;
                    }
                    k2M2_value = controlPs.MaplawSec2_MaxY[k].Get() / Math.Log(
                                     // P-parameter
                                     1.0 + maplawCompression[k], 2) * pow2_8;
                }
                else {
                    // A zero-length section gets placeholder coefficients of 32. Its registers are
                    // still written with valid mantissa/exponent pairs.
                    k1M2_value = 32.0;
                    k2M2_value = 32.0;
                }
                int mantissa1;
                int exponent1;
                int mantissa2;
                int exponent2;
                // The (-5) in the "BitNum_min_p" is to compensate for the auxiliary 16-bit word compression.
                CicModule.CreateMantissaExponent(k1M2_value, out mantissa1, out exponent1, 16 - 5, 16 - 11);
                LimitMantissaExponent(ref mantissa1, ref exponent1, 5, 31,
                    controlPs.MaplawSec2_K1M[k].MaximumValue);
                controlPs.MaplawSec2_K1M[k].Set(mantissa1);
                controlPs.MaplawSec2_K1E[k].Set(exponent1);
                CicModule.CreateMantissaExponent(k2M2_value, out mantissa2, out exponent2, 16 - 7, 16 - 12);
                LimitMantissaExponent(ref mantissa2, ref exponent2, 5, 13,
                    controlPs.MaplawSec2_K2M[k].MaximumValue);
                controlPs.MaplawSec2_K2M[k].Set(mantissa2);
                controlPs.MaplawSec2_K2E[k].Set(exponent2);

                // Calculate MAPLAW section 3 coefficients.
                double k1M3_value;
                var sect3_length = slope_sec4 - slope_sec3;
                if (sect3_length > 0) {
                    // The Section 3 slope is its output rise per input step in 1/256 units. It is
                    // clamped to 49088, which LimitMantissaExponent keeps within the register
                    // range.
                    k1M3_value = (double) (dbspl1 - dbspl0) / (double) sect3_length * pow2_8;
                    k1M3_value = NumericalUtility.Constrain(k1M3_value, 0.0, 49088.0);
                }
                else {
                    k1M3_value = pow2_8;
                }
                int mantissa3;
                int exponent3;
                CicModule.CreateMantissaExponent(k1M3_value, out mantissa3, out exponent3, 16 - 8, 16 - 12);
                LimitMantissaExponent(ref mantissa3, ref exponent3, 8, 14,
                    controlPs.MaplawSec3_SlopeM[k].MaximumValue);
                controlPs.MaplawSec3_SlopeM[k].Set(mantissa3);
                controlPs.MaplawSec3_SlopeE[k].Set(exponent3);

                // Calculate MAPLAW section 4 coefficients.
                double k1M4_value;
                double k2M4_value;
                var sect4_length = slope_sec5 - slope_sec4;
                if (sect4_length > 0) {
                    // Math.Pow(2, 16 - 8) equals pow2_8 (256). It is written this way to match the
                    // 8-bit shift.
                    k1M4_value = maplawPreAmplification[k] * epsilonTempVector[k] / sect4_length *
                                 Math.Pow(2, 16 - 8);
                    // The output span above the Section 4 start is scaled by the output rescaling
                    // and divided by the Section 4 correction factor. This way the top of the
                    // curve lands on MCL.
                    k2M4_value = NumericalUtility.Constrain(254.0 - dbspl1, 0.0, 254.0) /
                                 Math.Log(1.0 + maplawPreAmplification[k], 2) *
                                 maplawOutRescalingFactor[k] / sec4_CorrectionFactor[k] * 1.0 * pow2_8;
                }
                else {
                    k1M4_value = 32.0;
                    k2M4_value = 32.0;
                }
                int mantissa4;
                int exponent4;
                int mantissa5;
                int exponent5;
                // The (-5) in the "BitNum_min_p" is to compensate for the auxiliary 16-bit word compression.
                CicModule.CreateMantissaExponent(k1M4_value, out mantissa4, out exponent4, 16 - 5, 16 - 11);
                LimitMantissaExponent(ref mantissa4, ref exponent4, 5, 31,
                    controlPs.MaplawSec4_K1M[k].MaximumValue);
                controlPs.MaplawSec4_K1M[k].Set(mantissa4);
                controlPs.MaplawSec4_K1E[k].Set(exponent4);
                CicModule.CreateMantissaExponent(k2M4_value, out mantissa5, out exponent5, 16 - 7, 16 - 12);
                LimitMantissaExponent(ref mantissa5, ref exponent5, 5, 13,
                    controlPs.MaplawSec4_K2M[k].MaximumValue);
                controlPs.MaplawSec4_K2M[k].Set(mantissa5);
                controlPs.MaplawSec4_K2E[k].Set(exponent5);
            }
        }

        /// <summary>
        /// Get compression factor limits.
        /// </summary>
        /// <param name="cf_min"></param>
        /// <param name="cf_max"></param>
        /// <param name="sec_length"></param>
        /// <param name="sec_offset"></param>
        /// <param name="maplawInRescalingFactor"></param>
        /// <param name="maplawOutRescalingFactor"></param>
        /// <param name="mapMaplawPostAmplification_p"></param>
        /// <returns></returns>
        private static bool GetCcompressionFactorLimits(ref double cf_min, ref double cf_max, double sec_length,
            double sec_offset, double maplawInRescalingFactor, double maplawOutRescalingFactor,
            double mapMaplawPostAmplification_p) {
            var success = true;
            // Updated to max values in headers as in working version -> 25dB acousitc capability.
            const double iin = 32.0;
            // 2^0.5 r16 (addr 0x101 in AP2)  -> loudness level when saturating 16 bit
            const double _2tomax = 4293918720.0;
            const double cf_min_lim = 32.0;
            // Legal config instead of calculated value
            const double cf_max_lim = 16368.0;

            //====== Sanity check ======
            if (sec_length <= 0) {
                success = false;
            }
            if (maplawInRescalingFactor <= 0) {
                success = false;
            }

            // Loudness level of the signal at positive RMS value limit at given compression
            // factor 1024 ~ 0dB, 8192 ~ -18dB/oct.
            var iQ = sec_length / maplawInRescalingFactor * Math.Pow(2, -8.0);

            // Output level.
            var oOut = 254.0 - sec_offset;

            // Input.
            var mIn = iin * iQ;

            // Input at  positive RMS value.
            var mInMax = _2tomax * iQ;

            // Num bits  for 16 bit to saturate "loudness level" at  positive RMS value limit at given compression
            // factor. Note 15 bit not sufficient in the general case and d9M could not be done in 16 bits.
            var nABaseMax = Math.Log(mInMax + 1, 2);

            // The loudness curve has to saturate in "loudness level" when positive RMS value limit at
            // given compression factor is reached.
            // Num bits to saturate "loudness level" at min input level.
            var nABaseMin = Math.Log(mIn + 1, 2);

            // A non-negative output level bounds the factor between the input levels at minimum
            // and at saturation. A negative output level falls back to those raw input bounds.
            if (oOut >= 0) {
                // The level of the signal at the positive RMS value limit in the 16-bit AGC amplification register.
                var mOut = oOut * maplawOutRescalingFactor * mapMaplawPostAmplification_p / 100.0 *
                           Math.Pow(2.0, 8.0);

                //N-bits based on region limits (m).
                var nBase = Dradedor.Legacy.SignalProcessing.Asp2.Utility.NumericalUtility.Constrain(mOut / cf_min_lim, nABaseMin,
                    nABaseMax);
                // The upper limit comes from the smaller divisor (cf_min_lim) and the lower limit
                // from the larger one (cf_max_lim). So the result satisfies cf_min <= cf_max
                // whenever mOut is positive.
                cf_max = Math.Pow(2, nBase) - 1;

                nBase = Dradedor.Legacy.SignalProcessing.Asp2.Utility.NumericalUtility.Constrain(mOut / cf_max_lim, nABaseMin,
                    nABaseMax);
                cf_min = Math.Pow(2, nBase) - 1;
            }
            else {
                cf_min = mIn;
                cf_max = mInMax;
            }
            return success;
        }

        /// <summary>
        /// Limit mantissa exponent.
        /// </summary>
        /// <param name="mantissa"></param>
        /// <param name="exponent"></param>
        /// <param name="exponent_min"></param>
        /// <param name="exponent_max"></param>
        /// <param name="mantissa_max"></param>
        private static void LimitMantissaExponent(ref int mantissa, ref int exponent, int exponent_min, int exponent_max,
            int mantissa_max) {
            // An exponent above its range saturates the register to its maximum mantissa. One
            // below its range flushes the value to zero. An in-range pair is left untouched.
            if (exponent > exponent_max) {
                exponent = exponent_max;
                mantissa = mantissa_max;
            }
            else if (exponent < exponent_min) {
                exponent = exponent_min;
                mantissa = 0;
            }
        }

        /// <summary>
        /// Limit section offsets.
        /// </summary>
        /// <param name="section2OffsetX"></param>
        /// <param name="section3OffsetX"></param>
        /// <param name="section4OffsetX"></param>
        /// <param name="section5OffsetX"></param>
        /// <returns></returns>
        private static bool LimitSectionOffsets(ref int section2OffsetX, ref int section3OffsetX, ref int section4OffsetX,
            ref int section5OffsetX) {
            var success = true;
            // Sec1 is always equal to 0 (output=0 at input=0).
            var sec1 = section2OffsetX;
            var sec2 = section3OffsetX - section2OffsetX;
            var sec3 = section4OffsetX - section3OffsetX;
            var sec4 = section5OffsetX - section4OffsetX;
            var sec5 = 255 - section5OffsetX;

            // First move lengths to allow zero length sections (The requirement for non-zero sections in AP2
            // is replaced by requirement for non-zero section offsets).
            if (sec3 == 1)             // Special case
            {
                if (sec4 + sec5 >= 1)  // Take spare number of steps from sec4/5
                {
                    if (sec4 >= 1) {
                        sec4 -= 1;
                    }
                    else {
                        if (sec5 >= 1) {
                            sec5 -= 1;
                        }
                        else {
                            success = false;
                        }
                    }
                }
                else              // Take spare number of steps from sec2
                {
                    if (sec2 >= 1) {
                        sec2 -= 1;
                    }
                    else {
                        if (sec1 >= 1) {
                            sec1 -= 1;
                        }
                        else {
                            success = false;
                        }
                    }
                }
                sec3 += 1;
            }

            // Total number of steps between (oint_2 and 255).
            var sum = sec1 + sec2 + sec3 + sec4 + sec5;

            // Check that the section lengths add up to 255.
            if (sum != 255) {
                success = false;
            }

            // Convert back to endpoint algorithm
            section2OffsetX = sec1;
            section3OffsetX = section2OffsetX + sec2;
            section4OffsetX = section3OffsetX + sec3;
            section5OffsetX = section4OffsetX + sec4;

            return success;
        }

        /// <summary>
        /// Calculates the volume and sets the parameters accordingly.
        /// </summary>
        /// <param name="mapMd">MAP maplaw metadata.</param>
        /// <param name="controlPs">Control parameter set.</param>
        /// <param name="agcRcPs">AGC and Rc parameter set.</param>
        private static void CalculateVolumeAndSetParameters(MaplawMetadata mapMd, ControlParameterSet controlPs,
            AgcRcParameterSet agcRcPs) {
            switch (mapMd.VolumeOperationMode) {
                case MapVolumeOperationMode.IBK: {
                    controlPs.VolMode.Set(0);
                    break;
                }

                case MapVolumeOperationMode.RTI: {
                    controlPs.VolMode.Set(1);
                    break;
                }

                case MapVolumeOperationMode.Linear: {
                    controlPs.VolMode.Set(2);
                    break;
                }
            }

            // Declare temporary variables.
            uint tempVariable1;
            uint tempVariable2;
            uint tempVariable3;
            uint volCal;

            // Unscaled to scaled converter routine.
            CalculateUnscaledToScaledParameters(mapMd.VolumeDefault, mapMd.VolumeMaximum, mapMd.VolumeMinimum,
                out tempVariable3, out tempVariable1, out tempVariable2, out volCal);

            // Assign the variables.
            var aVolTemp = tempVariable1;
            var volTemp = tempVariable3;
            // The step code occupies the bits from 64 upward, and the default volume sits below
            // it. This relies on the default being at most 63.
            var volInit = volCal * 64 + tempVariable2;

            // The byte casts hold because every value is kept at 63 or less. The combined value
            // can exceed 255 when the step code is 3 or more.
            agcRcPs.A_vol.Set((byte) volTemp);
            agcRcPs.K_vol.Set((byte) aVolTemp);
            agcRcPs.Def_vol.Set((byte) volInit);
        }

        /// <summary>
        /// Calculates the PSS and sets the parameters accordingly.
        /// </summary>
        /// <param name="mapMd">MAP maplaw metadata.</param>
        /// <param name="stmMd">Stimulation metadata.</param>
        /// <param name="controlPs">Control parameter set.</param>
        /// <param name="dgPs">Datawordgenerator parameter set.</param>
        /// <param name="maplawOutRescalingFactor">[l*f]</param>
        private static void CalculatePssAndSetParameters(MaplawMetadata mapMd, StimulationMetadata stmMd,
            ControlParameterSet controlPs, DatawordGeneratorParameterSet dgPs, double[] maplawOutRescalingFactor) {
            // The electrode index below is taken from VcFirstElectrode and assumes one electrode
            // per channel. Virtual channels would break that mapping.
            if (controlPs.VcN.Get() != 0) {
                throw new ArgumentException("Virtual Channels must be deactivated for PSS calculations!");
            }

            // Channel specific loop for setting threshold (PSSShift) and maximum (PSSSlope) levels
            // for given data_word_protocol and implant_type
            int k;
            var amplitudeMcl = new double[numberOfChannels];
            var amplitudeThr = new double[numberOfChannels];

            // Check for connectivity of the datawordprotocol to the implant type.
            switch (stmMd.DatawordProtocol) {
                case StmDatawordProtocol.Dp40PlusPlusExtended:
                case StmDatawordProtocol.Dp40PlusPlusModified: {
                    throw new NotSupportedException("The used data word " + stmMd.DatawordProtocol.ToString() +
                                                    " is not supported.");
                }

                case StmDatawordProtocol.Dp40X:
                case StmDatawordProtocol.Dp40C: {
                    if (stmMd.ImplantType != StmImplantType.C40) {
                        throw new InvalidOperationException("The implant type '" + stmMd.ImplantType.ToString() +
                                                            " cannot be used ' with the data word '" +
                                                            stmMd.DatawordProtocol.ToString() + "'.");
                    }
                    break;
                }

                case StmDatawordProtocol.Dp40Plus: {
                    // All valid.
                    break;
                }

                case StmDatawordProtocol.Dp40PlusPlus: {
                    if (stmMd.ImplantType != StmImplantType.CONCERTO && stmMd.ImplantType != StmImplantType.SYNCHRONY
                        && stmMd.ImplantType != StmImplantType.SONATA && stmMd.ImplantType != StmImplantType.PULSAR) {
                        throw new InvalidOperationException("The implant type '" + stmMd.ImplantType.ToString() +
                                                            " cannot be used ' with the data word '" +
                                                            stmMd.DatawordProtocol.ToString() + "'.");
                    }
                    break;
                }
            }

            // Finally go trough channel specific normalization.
            for (k = 0; k < numberOfChannels; k++) {
                if (maplawOutRescalingFactor[k] < 1.0) {
                    throw new ArgumentOutOfRangeException(
                        "The MCL output re-scaling factor cannot be smaller than 1.0 for enabled channel '" + k +
                        "'.");
                }
                // Only the span above threshold is divided by the rescaling factor, so the
                // threshold itself stays fixed. Example: THR 100, MCL 500 and factor 2 give 300.
                amplitudeMcl[k] = (mapMd.AmplitudeMcl[k] - mapMd.AmplitudeThr[k]) / maplawOutRescalingFactor[k] +
                                  mapMd.AmplitudeThr[k];
            }
            // Set base temporarily, note aFBDCxOut and _PFBDCxOut are used downstream due to maplaw order change.
            amplitudeMcl.CopyTo(amplitudeThr, 0);

            // Declare temporary variables.
            uint slopeTempVariable;
            uint shiftTempVariable;
            double cs_size;

            // Left over from AP3 external processor.
            var PSSDprsProtectVal = new uint[numberOfChannels];
            var PSSDprsThrVal = new uint[numberOfChannels];
            var CisAmpRs = new uint[numberOfChannels];

            // Create fake datawordprotocol based on cs registers to get the
            // current range mapping correct.
            var magnitudeCsxn = new uint[16];

            // Derive values for specified implant types SiEmMapPss.
            switch (stmMd.ImplantType) {
                case StmImplantType.FUTURE: {
                    throw new NotSupportedException("Implant Type not supported in PSS calculations.");
                }
                case StmImplantType.C40: {
                    for (k = 0; k < numberOfChannels; k++) {
                        if (amplitudeThr[k] > maxCurrentC40[3]) {
                            throw new ArgumentOutOfRangeException(
                                "The MCL amplitude exceeds the maximum stimulation current on channel '" + k + "'.");
                        }

                        if (amplitudeMcl[k] < mapMd.AmplitudeThr[k]) {
                            throw new ArgumentOutOfRangeException(
                                "The threshold amplitude exceeds the MCL amplitude on channel '" + k + "'.");
                        }

                        // The smallest current range that still covers the MCL is chosen. The step
                        // size of that range converts amplitude into steps.
                        if (amplitudeThr[k] > maxCurrentC40[2]) {
                            cs_size = currentStepSizesC40[3];
                            CisAmpRs[k] = 3;
                        }
                        else if (amplitudeThr[k] > maxCurrentC40[1]) {
                            cs_size = currentStepSizesC40[2];
                            CisAmpRs[k] = 2;
                        }
                        else if (amplitudeThr[k] > maxCurrentC40[0]) {
                            cs_size = currentStepSizesC40[1];
                            CisAmpRs[k] = 1;
                        }
                        else {
                            cs_size = currentStepSizesC40[0];
                            CisAmpRs[k] = 0;
                        }

                        // Shift has to be limited to max 252 (127?) for single overflow.
                        slopeTempVariable = (uint) Math.Floor(Math.Max(0, amplitudeMcl[k] / cs_size - 1));
                        slopeTempVariable = NumericalUtility.Constrain(slopeTempVariable, 0u, 127u);
                        shiftTempVariable = (uint) Math.Floor(Math.Max(0, mapMd.AmplitudeThr[k] / cs_size - 1));
                        shiftTempVariable = NumericalUtility.Constrain(shiftTempVariable, 0u, 127u);

                        PSSDprsThrVal[k] = shiftTempVariable;
                        // Slope saturated to 127 to ensure that Shift+Slope<=254
                        PSSDprsProtectVal[k] = NumericalUtility.Constrain(slopeTempVariable - shiftTempVariable, 0u, 127u);
                    }
                    break;
                }

                case StmImplantType.C40PLUS: {
                    for (k = 0; k < numberOfChannels; k++) {
                        if (amplitudeThr[k] > maxCurrentC40Plus[3]) {
                            throw new ArgumentOutOfRangeException(
                                "The MCL amplitude exceeds the maximum stimulation current on channel '" + k + "'.");
                        }

                        if (amplitudeMcl[k] < mapMd.AmplitudeThr[k]) {
                            throw new ArgumentOutOfRangeException(
                                "The threshold amplitude exceeds the MCL amplitude on channel '" + k + "'.");
                        }

                        if (amplitudeThr[k] > maxCurrentC40Plus[2]) {
                            cs_size = currentStepSizesC40Plus[3];
                            CisAmpRs[k] = 3;
                        }
                        else if (amplitudeThr[k] > maxCurrentC40Plus[1]) {
                            cs_size = currentStepSizesC40Plus[2];
                            CisAmpRs[k] = 2;
                        }
                        else if (amplitudeThr[k] > maxCurrentC40Plus[0]) {
                            cs_size = currentStepSizesC40Plus[1];
                            CisAmpRs[k] = 1;
                        }
                        else {
                            cs_size = currentStepSizesC40Plus[0];
                            CisAmpRs[k] = 0;
                        }

                        // Shift has to be limited to max 252 (127?) for single overflow.
                        slopeTempVariable = (uint) Math.Floor(Math.Max(0, amplitudeMcl[k] / cs_size - 1));
                        slopeTempVariable = NumericalUtility.Constrain(slopeTempVariable, 0u, 127u);
                        shiftTempVariable = (uint) Math.Floor(Math.Max(0, mapMd.AmplitudeThr[k] / cs_size - 1));
                        shiftTempVariable = NumericalUtility.Constrain(shiftTempVariable, 0u, 127u);

                        PSSDprsThrVal[k] = shiftTempVariable;
                        // Slope saturated to 127 to ensure that Shift+Slope<=254.
                        PSSDprsProtectVal[k] = NumericalUtility.Constrain(slopeTempVariable - shiftTempVariable, 0u, 127u);
                    }
                    break;
                }

                case StmImplantType.CONCERTO:
                case StmImplantType.PULSAR:
                case StmImplantType.SONATA:
                case StmImplantType.SYNCHRONY: {
                    for (k = 0; k < numberOfChannels; k++) {
                        if (amplitudeThr[k] > maxCurrentC40PlusPlus) {
                            throw new ArgumentOutOfRangeException(
                                "The MCL amplitude exceeds the maximum stimulation current on channel '" + k + "'.");
                        }

                        if (amplitudeMcl[k] < mapMd.AmplitudeThr[k]) {
                            throw new ArgumentOutOfRangeException(
                                "The threshold amplitude exceeds the MCL amplitude on channel '" + k + "'.");
                        }

                        double max_cs_size;
                        // The 150/300/600 limits are 1200 divided by 8, 4 and 2. So max_cs_size is
                        // the full-scale current of the chosen range. Example: MCL 400 selects
                        // range 2 with a full scale of 600.
                        if (amplitudeThr[k] > 600) {
                            CisAmpRs[k] = 3;
                            max_cs_size = maxCurrentC40PlusPlus / Math.Pow(2.0, 3 - CisAmpRs[k]);
                        }
                        else if (amplitudeThr[k] > 300) {
                            CisAmpRs[k] = 2;
                            max_cs_size = maxCurrentC40PlusPlus / Math.Pow(2.0, 3 - CisAmpRs[k]);
                        }
                        else if (amplitudeThr[k] > 150) {
                            CisAmpRs[k] = 1;
                            max_cs_size = maxCurrentC40PlusPlus / Math.Pow(2.0, 3 - CisAmpRs[k]);
                        }
                        else {
                            CisAmpRs[k] = 0;
                            max_cs_size = maxCurrentC40PlusPlus / Math.Pow(2.0, 3 - CisAmpRs[k]);
                        }

                        // Can shift be safely limited to max 127?
                        slopeTempVariable = (uint) Math.Floor(amplitudeMcl[k] / max_cs_size * 127);
                        slopeTempVariable = NumericalUtility.Constrain(slopeTempVariable, 0u, 127u);
                        shiftTempVariable = (uint) Math.Floor(mapMd.AmplitudeThr[k] / max_cs_size * 127);
                        shiftTempVariable = NumericalUtility.Constrain(shiftTempVariable, 0u, 127u);

                        PSSDprsThrVal[k] = shiftTempVariable;
                        // Slope saturated to 127 to ensure that Shift+Slope<=254.
                        PSSDprsProtectVal[k] = NumericalUtility.Constrain(slopeTempVariable - shiftTempVariable, 0u, 127u);
                    }
                    break;
                }
            }

            // Initialize current ranges to 0
            k = 0;
            for (; k < magnitudeCsxn.Length; k++) {
                magnitudeCsxn[k] = 0;
            }

            // Set the stimulation parameters.
            for (k = 0; k < numberOfChannels; k++) {
                // The range index is keyed by electrode number, so magnitudeCsxn needs room for 16
                // electrodes. The latest channel on an electrode wins.
                magnitudeCsxn[controlPs.VcFirstElectrode[k].Get()] = CisAmpRs[k];

                // Maplaw1&2. Note aAmplitudeMcl_p=aAmplitudeThr_p to avoid double gain from PSS,
                // we correct for this via the maplaw section 3 (ys_m7(3)=SCXn(k)*256 + PSSDprsThrVal(k)) :
                if (mapMd.OperationMode == MapMaplawOperationMode.Preemphasis1 ||
                    mapMd.OperationMode == MapMaplawOperationMode.Preemphasis2) {
                    // Preemphasis1 and Preemphasis2 fold the threshold into the slope and zero the
                    // shift. Example: shift 20 and slope 60 become shift 0 and slope 80. The
                    // maplaw section 3 then has to supply the threshold offset.
                    PSSDprsProtectVal[k] = PSSDprsProtectVal[k] + PSSDprsThrVal[k];
                    PSSDprsThrVal[k] = 0;
                }

                controlPs.PssSlope[k].Set((int) PSSDprsProtectVal[k]); // PSSGonCalc
                controlPs.PssShift[k].Set((int) PSSDprsThrVal[k]); // PSSOffCalcYs_m7
            }

            k = 0;
            for (; k < magnitudeCsxn.Length; k++) {
                dgPs.ReferenceCurrentRange[k] = (int) magnitudeCsxn[k];
            }
        }

        /// <summary>
        /// Calculates sections. Computes all S-shaped maplaw settings and maps them to General Purpose AP2 settings.
        /// It is also used to set up normal linear setting with desired MCL amplification.
        /// </summary>
        /// <param name="maplawMaximumSection1_p"></param>
        /// <param name="maplawMaximumSection2_p"></param>
        /// <param name="maplawMaximumSection3_p"></param>
        /// <param name="maplawMaximumSection4_p"></param>
        /// <param name="maplawOutputIncrementSection2_p"></param>
        /// <param name="maplawOutputIncrementSection4_p"></param>
        /// <param name="maplawCompressionFactorSection2"></param>
        /// <param name="maplawCompressionFactorSection4"></param>
        /// <param name="maplawInRescalingFactor"></param>
        /// <param name="maplawOutRescalingFactor"></param>
        /// <param name="sec2_correction_factor"></param>
        /// <param name="sec4_correction_factor"></param>
        private static void CalculateSShaped(ref double maplawMaximumSection1_p, ref double maplawMaximumSection2_p,
            ref double maplawMaximumSection3_p, ref double maplawMaximumSection4_p,
            ref double maplawOutputIncrementSection2_p, ref double maplawOutputIncrementSection4_p,
            ref double maplawCompressionFactorSection2, ref double maplawCompressionFactorSection4,
            ref double maplawInRescalingFactor, ref double maplawOutRescalingFactor, ref double sec2_correction_factor,
            ref double sec4_correction_factor) {
            var floatComparer = new FloatComparer(2.2204460492503131e-016, FloatComparer.ComparisonMethod.Relative,
                double.Epsilon);
            var maxSection = 4;
            const double sec1 = 0.0;
            var sec2 = maplawMaximumSection2_p;
            var sec3 = maplawMaximumSection3_p;
            const double sec4 = 100.0;
            var sec5 = 100.0 - maplawOutputIncrementSection4_p;
            var lookup2 = maplawOutputIncrementSection2_p;
            var lookup4 = sec5 - lookup2;

            // Section 2 must not end after Section 3, and the Section 2 output must not exceed the
            // start of Section 4. Either case would give a section of negative length.
            if (floatComparer.Greater(sec2, sec3) || floatComparer.Greater(lookup2, sec5)) {
                // Last case is safeguard for zero length maplaw in Pre-emphasis only mode
                throw new ArgumentException("Maplaw module: Invalid setup for S-Shaped maplaw.");
            }

            if (floatComparer.LessEqual(maplawInRescalingFactor, 0.0)) {
                throw new ArgumentException("Maplaw module: Invalid setup for S-Shaped maplaw.");
            }

            // A zero or negative Section 5 start or Section 2 output would later lead to division
            // by zero or to the log of a non-positive value. Such inputs are rejected up front.
            if (floatComparer.LessEqual(sec5, 0.0) || floatComparer.LessEqual(lookup2, 0.0)) {
                throw new ArgumentException("Maplaw module: Invalid setup for S-Shaped maplaw.");
            }

            // Integer multiple of 0.25 bits in second and forth section -> x-offsets rounded to closest multiple of
            // 0.25 and unit compression beyond 3 decimals.
            var k1_x_off =
                (int) Math.Round(sec1 * 2.55 / maplawInRescalingFactor, MidpointRounding.AwayFromZero);
            var k2_x_off =
                (int) Math.Round(sec2 * 2.55 / maplawInRescalingFactor, MidpointRounding.AwayFromZero);
            var k3_x_off =
                (int) Math.Round(sec3 * 2.55 / maplawInRescalingFactor, MidpointRounding.AwayFromZero);
            var k4_x_off =
                (int) Math.Round(sec4 * 2.55 / maplawInRescalingFactor, MidpointRounding.AwayFromZero);
            var k2_y_off = (int) Math.Round(lookup2 * 2.54, MidpointRounding.AwayFromZero);
            var k4_y_off = (int) Math.Round(sec5 * 2.54, MidpointRounding.AwayFromZero);

            // The x-offsets above were computed with the incoming value. From here on the factor
            // is reused as an output for the excess-bit rescaling, starting at 1.0.
            maplawInRescalingFactor = 1.0;
            var vpre = 0.0;
            var slope12 = 0.0;

            // Calculate reference 8-bit slope.
            if (k3_x_off - k2_x_off > 0) {
                // The reference slope is the output rise over the Section 3 length in quarter
                // steps. The +1 keeps the denominator from being zero when the length is exactly
                // 1.
                vpre = (k4_y_off - k2_y_off) / (double) ((k3_x_off - k2_x_off) * 4.0 + 1.0);
            }

            // Unquantized misses first branch output level.
            if (k2_y_off > 0) {
                // The Section 1–2 slope scales the reference slope to the Section 2 output. It is
                // skipped when k2_y_off is 0, which avoids a division by zero.
                slope12 = vpre * (double) (k2_x_off - k1_x_off + 0.25) / k2_y_off;
            }

            // Unquantized misses last branch output level, potential small deviation to MCL if
            // (254-k4_y_off) is small and/or mapMaplawOutRescalingFactor_p is high.
            double slope34;
            // The output span left for Section 4 is 254 - k4_y_off. When it is 0 or less, the
            // slope is forced to 0 instead of dividing by zero.
            if (254 - k4_y_off > 0) {
                slope34 = vpre * (double) (k4_x_off - k3_x_off + 0.25) / (double) (254 - k4_y_off);
            }
            else {
                slope34 = 0.0;
            }

            // Check for correction compressions.
            maplawCompressionFactorSection2 = CalculateCompressionFromSlope(slope12, 1.0);
            maplawCompressionFactorSection4 = CalculateCompressionFromSlope(slope34, 1.0);

            // Avoid negative dB content that cannot be played with the AP2 maplaw.
            // NOTE: Can cause unwanted adjustment to MCL if input rescaling (14-bit processing) is not taken into account.
            var mapMaplawOutSec2 = 0.0;
            var mapMaplawOutSec3 = 0.0;
            var mapMaplawOutSec4 = 0.0;
            var aMapMaplawScaleSec2Temp = 1.0;
            var aMapMaplawScaleSec3Temp = 1.0;
            var aMapMaplawScaleSec4Temp = 1.0;
            var mapMaplawOutSecMax = 100.0;

            // This runs twice so that the compression limits set on the first pass (c == 0) are
            // used when the rescaling and correction factors are recomputed. The second pass
            // leaves the limits alone.
            for (var c = 0; c < 2; c++) {
                mapMaplawOutSecMax = 100.0;
                aMapMaplawScaleSec2Temp = 1.0;
                aMapMaplawScaleSec3Temp = 1.0;
                aMapMaplawScaleSec4Temp = 1.0;
                // The first check that succeeds decides which section runs past input step 255.
                // That section's share of output is reduced so the overall maximum stays at or
                // below 100%.
                if (k2_x_off > 255) // Sec3_x_off > 255 => section 2 extends beyond 100%
                {
                    maxSection = 2;
                    // Derive effective section lengths.
                    var lengthSec2 = Math.Max(0, k2_x_off - k1_x_off);
                    // The effective length is the part of the section that still falls inside the
                    // 0..255 input range. Example: k2_x_off 300 with k1_x_off 0 gives 255/300 =
                    // 0.85 as the input rescaling factor.
                    var cifInNEff = NumericalUtility.Constrain(k2_x_off - k1_x_off, 0, 255);
                    if (lengthSec2 > 0) {
                        maplawInRescalingFactor = (double) cifInNEff / lengthSec2;
                        aMapMaplawScaleSec2Temp = 1.0 - Math.Log(1.0 + maplawCompressionFactorSection2 *
                            // Estimated loss due to rescaling factor at given compression.
                                                                 (lengthSec2 - cifInNEff) / lengthSec2, 2) /
                                                  Math.Log(1.0 + maplawCompressionFactorSection2,
                                                      2); // Scaled output re-scaling factor.
                    }
                    mapMaplawOutSecMax = NumericalUtility.Constrain(maplawOutputIncrementSection2_p * aMapMaplawScaleSec2Temp,
                        0.0, 100.0);
                }
                else if (k3_x_off > 255) // Sec4_x_off > 255 => section 3 extends beyond 100%
                {
                    maxSection = 3;
                    // Derive effective section lengths.
                    var lengthSec3 = Math.Max(0, k3_x_off - k2_x_off);
                    // Both endpoints are clamped to 0..255 before taking the difference, so only
                    // the part of Section 3 inside the input range counts.
                    var cifInNEff = NumericalUtility.Constrain(k3_x_off, 0, 255) -
                                    NumericalUtility.Constrain(k2_x_off, 0, 255);
                    if (lengthSec3 > 0) // Add 1 bit increase in section 4 (reverse for section 2).
                    {
                        aMapMaplawScaleSec3Temp = (double) cifInNEff / lengthSec3;
                    }
                    mapMaplawOutSecMax = NumericalUtility.Constrain(maplawOutputIncrementSection2_p + lookup4 * aMapMaplawScaleSec3Temp,
                        0.0, 100.0);
                }
                else if (k4_x_off > 255) // Sec5_x_off > 255 => section 4 extends beyond 100%
                {
                    maxSection = 4;
                    // Derive effective section lengths.
                    var lengthSec4 = Math.Max(0, k4_x_off - k3_x_off);
                    // Section 4 can extend at most from k3_x_off up to 255. The ratio of that to
                    // its nominal length becomes the input rescaling factor, and the log ratio
                    // becomes the output scale.
                    var cifInNEff = NumericalUtility.Constrain(255 - k3_x_off, 0, 255);
                    if (lengthSec4 > 0) {
                        maplawInRescalingFactor = (double) cifInNEff / lengthSec4; // Rescaling factor for excess bits
                        aMapMaplawScaleSec4Temp = Math.Log(1.0 + maplawCompressionFactorSection4 *
                                                           maplawInRescalingFactor, 2) /
                                                  Math.Log(1.0 + maplawCompressionFactorSection4, 2);
                        // Scaled output re-scaling factor.
                    }
                    mapMaplawOutSecMax = NumericalUtility.Constrain(maplawOutputIncrementSection2_p + lookup4 +
                                          maplawOutputIncrementSection4_p * aMapMaplawScaleSec4Temp, 0.0,
                        100.0);
                }
                // Map S-shaped calculated settings onto AP2 general purpose settings.
                maplawMaximumSection1_p = NumericalUtility.Constrain(k1_x_off / 255.0 * 100.0, 0.0, 100.0);
                maplawMaximumSection2_p = NumericalUtility.Constrain(k2_x_off / 255.0 * 100.0, 0.0, 100.0);
                maplawMaximumSection3_p = NumericalUtility.Constrain(k3_x_off / 255.0 * 100.0, 0.0, 100.0);
                maplawMaximumSection4_p = NumericalUtility.Constrain(k4_x_off / 255.0 * 100.0, 0.0, 100.0);

                // NOTE: Can cause unwanted adjustment to MCL in specific case when input/AGC rescaling (14-bit
                // processing) is not taken into account due to lower AGC level.
                maplawOutRescalingFactor = 100.0 / mapMaplawOutSecMax;
                                               // [%] => [l*f] - This causes 3.3% MCL underestimate
                                               // in most baseline configurations also when Rescaling is not taken into account (review later).
                maplawOutRescalingFactor = Math.Max(1.0, maplawOutRescalingFactor); // = Estimate left as option (legacy).

                // With full precision in AGC and AP2 maplaw the previous problem is minimal.
                // No case with minimum 0.2V input and full MCL is really problematic.
                // In normal case more sections shrink => less estimated rescaling required,
                // but no given baseline setup mitigates this problem at the moment
                //  -> review checkMaplaw as "warning limits" later.

                // Map missing output at the end of section 2 and 4 to section 3.
                mapMaplawOutSec2 = NumericalUtility.Constrain(maplawOutputIncrementSection2_p * aMapMaplawScaleSec2Temp, 0.0,
                    100.0); // [%] Volume after change of slope (sec 2)
                mapMaplawOutSec3 = NumericalUtility.Constrain(lookup4 * aMapMaplawScaleSec3Temp, 0.0, 100.0); // [%] note siLookup4 can be negative
                mapMaplawOutSec4 = NumericalUtility.Constrain(100.0 - mapMaplawOutSec2 - mapMaplawOutSec3, 0.0, 100.0);
                                         // [%] Remaining Volume after section 
                                         // where section 4 will now always reach 100%.
                                         // The section correction factors are used to avoid MCL errors due to section refinements
                                         // (missing output can be compensated by rescaling outputs in sections 2 and 4).
                                         // Maximum increase in section two is 255/maxIn2.
                sec2_correction_factor = 1.0; // 0.05 dB/step error in addition to inrescaling.
                                              //  Maximum increase in section four is 255/maxIn4:
                sec4_correction_factor = 1.0; // 0.05 dB/step error in addition to inrescaling.
                                              // But output increase here has more effect.

                // Scale back S-shaped output to estimate compression in AP2 maplaw (preserving S-shape effects).
                var mapOutSec2Tmp = mapMaplawOutSec2;
                var mapOutSec4Tmp = mapMaplawOutSec4;

                // Rescale for sec 2 and 4 since estimated rescaling factor is insufficient in most practical example.
                mapMaplawOutSec2 = NumericalUtility.Constrain(mapMaplawOutSec2 * maplawOutRescalingFactor, 0.0, 100.0);
                mapMaplawOutSec3 = NumericalUtility.Constrain(mapMaplawOutSec3 * maplawOutRescalingFactor, 0.0,
                    100.0 - mapMaplawOutSec2);
                mapMaplawOutSec4 = NumericalUtility.Constrain(mapMaplawOutSec4 * maplawOutRescalingFactor, 0.0,
                    100.0 - mapMaplawOutSec2 - mapMaplawOutSec3);

                // The correction factor is applied only when the section that reaches 255 is the
                // saturating one. It is the ratio of rescaled to unscaled output. Example: 40%
                // scaled to 44% gives 1.1.
                if (mapOutSec2Tmp > 0.0 && mapMaplawOutSec2 > 0.0 && maxSection == 2) {
                    // If section 2 saturates maplaw output: Adjust linear output ratio scaler of compression.
                    sec2_correction_factor = mapMaplawOutSec2 / mapOutSec2Tmp;
                }
                if (mapOutSec4Tmp > 0.0 && mapMaplawOutSec4 > 0.0 && maxSection == 4) {
                    // If section 4 saturates maplaw output: Adjust linear output ratio scaler of compression.
                    sec4_correction_factor = mapMaplawOutSec4 / mapOutSec4Tmp;
                }

                // Check that the original maximum output is not changed.
                // Output maximum will not be affected if we keep maplawOutRescalingFactor_p the same and do not over-ride
                // the maplaw compression.
                if (c == 0) // Second run not required since maximum output and output in the various sections are unchanged.
                {  // Width sensitive modifications.
                    var sec2_compr_min = 0.0;
                    var sec2_compr_max = 0.0;
                    // When Section 2 saturates, the input rescaling factor computed above is
                    // passed on. Otherwise 1.0 is used, because the output rescaling estimate then
                    // relies on fewer significant bits.
                    if (maxSection == 2) // maplawOutRescalingFactor_p estimate is sufficient in this case.
                    {
                        GetCcompressionFactorLimits(ref sec2_compr_min, ref sec2_compr_max,
                            Math.Max(1.0, maplawMaximumSection2_p), mapMaplawOutSec2, maplawInRescalingFactor, 1.0, 100.0);
                    }
                    else // maplawOutRescalingFactor_p cannot be trusted since we reduce precision of AGC by having
                    {    // less significant bits available in section 2 (similar problem for section 4).
                        GetCcompressionFactorLimits(ref sec2_compr_min, ref sec2_compr_max,
                            Math.Max(1.0, maplawMaximumSection2_p), mapMaplawOutSec2, 1.0, 1.0, 100.0);
                    }
                    maplawCompressionFactorSection2 =
                        NumericalUtility.Constrain(maplawCompressionFactorSection2, sec2_compr_min, sec2_compr_max);

                    // Only when Section 4 holds the end of the input range is its compression
                    // constrained. Its usable length is measured from the end of Section 3 up to
                    // 100%.
                    if (maxSection == 4) // Impose limit if needed.
                    {   // Output of section 3 is linear.
                        GetCcompressionFactorLimits(ref sec2_compr_min, ref sec2_compr_max,
                            Math.Max(1.0, 100.0 - maplawMaximumSection3_p), 100.0 - mapMaplawOutSec4, maplawInRescalingFactor,
                            maplawOutRescalingFactor / sec4_correction_factor, 100.0);
                        maplawCompressionFactorSection4 =
                            NumericalUtility.Constrain(maplawCompressionFactorSection4, sec2_compr_min, sec2_compr_max);
                    }
                }
            }

            // Width sensitive modifications. 
            // Scale back S-shaped output to estimate output in AP2 maplaw (preserving S-shape effects).
            maplawOutputIncrementSection2_p = mapMaplawOutSec2;
            lookup4 = mapMaplawOutSec3;
            maplawOutputIncrementSection4_p = mapMaplawOutSec4;

            // Avoid mathematical errors in the following.
            double k12_adj = 1.0;
            double k34_adj = 1.0;
            double sec_adj = 1.0;
            if (maxSection == 2) {
                // Scale back S-shaped output to estimate output in AP2 maplaw (preserving S-shape effects).
                mapMaplawOutSecMax = NumericalUtility.Constrain(maplawOutputIncrementSection2_p * aMapMaplawScaleSec2Temp, 0.0,
                    100.0);
                maplawOutRescalingFactor = 100.0 / mapMaplawOutSecMax;
                maplawOutRescalingFactor = Math.Max(1.0, maplawOutRescalingFactor);
                k12_adj = maplawOutRescalingFactor / sec2_correction_factor;
                // Estimate maplaw output in section 2. 
                var sec12_out_tmp1 = (int) Math.Round(maplawOutputIncrementSection2_p * 2.54, MidpointRounding.AwayFromZero);
                var sec12_out_tmp2 = sec12_out_tmp1 *
                                     (Math.Log(1.0 + maplawCompressionFactorSection2 * maplawInRescalingFactor, 2) /
                                      Math.Log(1.0 + maplawCompressionFactorSection2, 2)) *
                                     k12_adj; // Scaled "pure"-maplaw output.
                if (sec12_out_tmp2 > 0.0)     // Use correction factor to adjust discretized section.
                {
                    sec_adj = 254.0 / sec12_out_tmp2;
                }
                k12_adj = k12_adj * sec_adj;
            }
            if (maxSection == 4) {
                // Scale back S-shaped output to estimate output in AP2 maplaw (preserving S-shape effects).
                mapMaplawOutSecMax = NumericalUtility.Constrain(maplawOutputIncrementSection2_p + lookup4 +
                                      maplawOutputIncrementSection4_p * aMapMaplawScaleSec4Temp, 0.0,
                    100.0);

                // Adjust rescaling factor.
                maplawOutRescalingFactor = 100.0 / mapMaplawOutSecMax;
                maplawOutRescalingFactor = Math.Max(1.0, maplawOutRescalingFactor);
                k34_adj = maplawOutRescalingFactor / sec4_correction_factor;
                // Estimate maplaw output in section 2 and 4. 
                var sec34_out_tmp1 =
                    (int) Math.Round((100.0 - maplawOutputIncrementSection4_p) * 2.54,
                        MidpointRounding.AwayFromZero); // Start point in section 4.
                var sec34_out_tmp2 =
                    (254.0 - sec34_out_tmp1) *
                    (Math.Log(1.0 + maplawCompressionFactorSection4 * maplawInRescalingFactor, 2) /
                     Math.Log(1.0 + maplawCompressionFactorSection4, 2)) * k34_adj +
                    sec34_out_tmp1; // Scaled "pure"-maplaw output + start point
                if (sec34_out_tmp2 > 0.0) // Use correction factor to adjust discretized section.
                {
                    sec_adj = 254.0 / sec34_out_tmp2;
                }
                k34_adj = k34_adj * sec_adj;
            }
        }

        /// <summary>
        /// Find AP2 compression factor corresponding to desired slope.
        /// </summary>
        /// <param name="desiredSlope"></param>
        /// <param name="step"></param>
        /// <returns></returns>
        private static uint CalculateCompressionFromSlope(double desiredSlope, double step) {
            var slope = desiredSlope;
            // Generate maplaw and nonlinerity slope for various maplaw compression factors (3-bit and 2-bit subsamples).
            var mapslope = new double[8500]; // Allow CF values outside scope to detect problem cases.
            var err = 255.0;
            var ind = 0;
            var floatComparer = new FloatComparer(2.2204460492503131e-016, FloatComparer.ComparisonMethod.Relative,
                double.Epsilon);

            // The search runs compression factors from 8500 down to 1 and keeps the closest match.
            // Because the comparison is strict, the first hit wins when errors tie, which favours
            // larger factors.
            for (var j = 0; j < 8500; j++) {
                var cf = 8500 - j;
                // This is the output, on a 0..255 scale, of the first quarter-ish step (step/1021
                // of the input) for compression factor cf. A larger cf gives a steeper start.
                mapslope[j] = 255.0 * Math.Log10(1.0 + step * cf / 1021.0) / Math.Log10(1.0 + cf);

                if (floatComparer.Less(Math.Abs(mapslope[j] - slope), err)) {
                    // Store the index.
                    err = Math.Abs(mapslope[j] - slope);
                    ind = j;
                }
            }

            // Maplaw compression factor.
            var mapMaplawCfIn = (uint) NumericalUtility.Constrain(8500 - ind, 4, 8500);

            return mapMaplawCfIn;
        }

        /// <summary>
        /// Calculates the gain of the automatic gain control.
        /// </summary>
        /// <param name="agcCompressionRatio">[l*f]</param>
        /// <param name="agcSensitivity">[%]</param>
        /// <param name="inputLevel_dBspl">[dB(SPL)] The actual calculated input level.</param>
        /// <returns>[dB]  The calculated gain of the automatic gain control.</returns>
        private static double CalculateAgcGain(double agcCompressionRatio, uint agcSensitivity, double inputLevel_dBspl) {
            // Constants for AGC.
            const double threshold_dBspl = 45.0;    // [dB(SPL)] The input threshold of the constant-loudness gain function.
            const double outputTarget_dBspl = 97.0; // [dB(SPL)] The "linear gain" output target level @ normal speech level.

            // Calculate agcMaximumGain [dB(SPL)].
            var agcMaximumGain = (outputTarget_dBspl - (threshold_dBspl + 19.0 * (1.0 - agcSensitivity * 0.01))) *
                                 (1.0 - 1.0 / agcCompressionRatio);

            // Calculate agcGain [dB(SPL)] =f (inputLevel_dBspl).
            var agcGain = NumericalUtility.Constrain((outputTarget_dBspl - inputLevel_dBspl) *
                           (1.0 - 1.0 / agcCompressionRatio), 0.0, agcMaximumGain);

            return agcGain;
        }

        /// <summary>
        /// Converts from dB(HL) to dB(SPL).
        /// </summary>
        /// <param name="level_dbhl">[dB(HL)]</param>
        /// <param name="frequency">[Hz]</param>
        /// <returns>[dB(SPL)]</returns>
        private static double ConvertDbhlToDbspl(double level_dbhl, uint frequency) {
            var epsilonTempVector = level_dbhl + MaplawModuleConstants.ConversionVectorDbhlToDbspl[(int) frequency];

            var level_dbspl = epsilonTempVector;
            return level_dbspl;
        }

        /// <summary>
        /// Volume step size calculation.
        /// </summary>
        /// <param name="volumeDefault"></param>
        /// <param name="volumeMaximum"></param>
        /// <param name="volumeMinimum"></param>
        /// <param name="a"></param>
        /// <param name="k"></param>
        /// <param name="def"></param>
        /// <param name="step"></param>
        private static void CalculateUnscaledToScaledParameters(uint volumeDefault, uint volumeMaximum,
            uint volumeMinimum, out uint a, out uint k, out uint def, out uint step) {
            if (volumeMaximum < volumeMinimum) {
                throw new ArgumentException(
                    "The maximum volume volumeMaximum cannot be smaller than the minimum volume volumeMinimum.");
            }
            if (volumeDefault < volumeMinimum) {
                throw new ArgumentException(
                    "The default volume volumeDefault cannot be smaller than the minimum volume volumeMinimum!");
            }
            if (volumeDefault > volumeMaximum) {
                throw new ArgumentException(
                    "The default volume volumeDefault cannot be greater than the maximum volume volumeMaximum!");
            }

            // Analog gain at minimum volume.
            var aVolTemp = (uint) Math.Round(volumeMinimum * 0.630, MidpointRounding.AwayFromZero);
            aVolTemp = Math.Min(63u, Math.Max(0u, aVolTemp));

            // Extended range.
            var volCal = NumericalUtility.Constrain((int) Math.Ceiling((volumeMaximum * 0.630 - aVolTemp) * 64.0 / 63.0 - 1.0),
                0, (int) (63 - aVolTemp));

            // Default (Int32)volume step, will be put in default volume module
            // (keeps the coefficient between 0 (min_vol) and 64 (max_vol)) as we move'
            // from possibly negative (min_vol) to max_vol
            uint volTemp = 32;
            if (volCal != 0) {
                volTemp =
                    (uint) Math.Round(Math.Max(0, volumeDefault * 0.630 - aVolTemp) / (volCal + 1.0) * 64.0,
                        MidpointRounding.AwayFromZero);
                volTemp = Math.Min(63u, Math.Max(0u, volTemp));
            }

            // Transfer to registers.
            a = (uint) volCal;
            k = aVolTemp;

            // Volume scaler.
            def = volTemp;

            // Volume step path.
            step = CalculateStep((uint) volCal);
        }

        /// <summary>
        /// This sub-routine calculates the volume step path requirements.
        /// </summary>
        /// <param name="aVolTemp">[#]</param>
        /// <returns></returns>
        internal static uint CalculateStep(uint aVolTemp) {
            // From documentation 2012-11-12.
            if (aVolTemp >= 32u) {
                return 0u;
            }
            if (aVolTemp >= 22u) {
                return 1u;
            }
            if (aVolTemp >= 16u) {
                return 2u;
            }
            return 3u;
        }

        /// <summary>
        /// Sets the options.
        /// </summary>
        /// <param name="mapMd">MAP maplaw metadata.</param>
        /// <param name="agcRcPs">AGC and Rc parameter set.</param>
        /// <param name="outsidePs">Outside parameter set.</param>
        private static void SetOptions(MaplawMetadata mapMd, AgcRcParameterSet agcRcPs, OutsideParameterSet outsidePs) {
            agcRcPs.Eas.Set(false);

            agcRcPs.Ok.Set(mapMd.BeepConfirmation);
            agcRcPs.Warn.Set(mapMd.BeepWarning);
            agcRcPs.Ledprog.Set(mapMd.LedSignalProgramChange);
            agcRcPs.LedOn.Set(mapMd.LedSignalProcessorOn);
            agcRcPs.BeepType.Set((int) mapMd.BeepVolume);
            agcRcPs.Sdmp.Set(false);
            agcRcPs.Prep.Set(false);
            agcRcPs.Std_HFdata.Set(true);
            agcRcPs.Scaled_thr.Set(false);
            agcRcPs.Scaled_vol.Set(false);

            agcRcPs.Led_ok.Set(mapMd.LedSignalConfirmation);
            agcRcPs.Led_warn.Set(mapMd.LedSignalWarning);

            // The battery-empty LED option is inverted here, because the register inhibits the
            // indication.
            outsidePs.InhLow.Set(!mapMd.LedSignalBatteryEmpty);

            outsidePs.MonitorEnabled.Set(mapMd.MicrophoneMonitor);
        }
    }
}
