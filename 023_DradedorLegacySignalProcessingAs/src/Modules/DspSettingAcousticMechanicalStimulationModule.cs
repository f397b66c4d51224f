/*
 * Fills one DSP setting's parameter bank for acoustic and mechanical stimulation from the setting
 * and system metadata. Assemble first picks a DSP clock value through AssembleDspClockFrequency.
 * It then works out sync delays, the volume range, per-band compressor coefficients, output
 * limits, noise-reduction parameters, feedback-manager constants and algorithm enable flags,
 * writing each straight into the bank. Attack and release times in milliseconds become
 * coefficients by linear interpolation in fixed tables. Each of the nine bands gets one of three
 * noise-reduction parameter sets, taken from metadata or derived by create_ams_sel from
 * filter-bank channel frequencies. Unsupported mode combinations raise InvalidOperationException,
 * in some cases after bank fields have already been written.
 */
using System;

using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;
using Dradedor.Legacy.SignalProcessing.Asp2.Internal;
using Dradedor.Legacy.SignalProcessing.Asp2.Internal.Band;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules {

    /// <summary>
    /// All members are static and only Assemble is reachable from outside the class; no state is
    /// kept between calls, so every result lands in the DspSettingParameterSet passed in.
    /// </summary>
    internal class DspSettingAcousticMechanicalStimulationModule {

        #region Member variables

        /// <summary>
        /// Band count used by create_ams_sel to size and scan its per-band arrays; the loops in
        /// Assemble write the same nine bands with a literal 9.
        /// </summary>
        const uint AMSBANDS = 9;

        /// <summary>
        /// Attack times in milliseconds, ascending, paired index by index with AttackTable_alpha;
        /// Interp1 relies on that order and on both arrays holding the 28 entries that
        /// AttackTimeConstToCoeff passes as N.
        /// </summary>
        static readonly double[] AttackTable_ms = new double[] {
                0.0,
                2.77,
                3.57,
                4.77,
                5.97,
                6.77,
                7.17,
                8.77,
                9.57,
                10.77,
                11.57,
                13.17,
                14.77,
                15.57,
                18.77,
                21.97,
                23.17,
                26.77,
                29.17,
                31.57,
                36.37,
                41.57,
                46.37,
                51.17,
                61.97,
                73.17,
                90.77 ,
                120.37
        };
        /// <summary>
        /// Alpha coefficient for each entry of AttackTable_ms; the values fall as the attack time
        /// grows.
        /// </summary>
        static readonly double[] AttackTable_alpha = new double[] {
                0.17607746571302407,
                0.1163792610168457,
                0.09913790225982666,
                0.0754309892654419,
                0.05603444576263428,
                0.04310333728790283,
                0.03232753276824951,
                0.030172348022460938,
                0.028017163276672363,
                0.02586197853088379,
                0.02155160903930664,
                0.019396543502807617,
                0.017241358757019043,
                0.015086174011230469,
                0.012930989265441895,
                0.01077580451965332,
                0.009698152542114258,
                0.008620619773864746,
                0.007542967796325684,
                0.006465435028076172,
                0.0059604644775390625,
                0.005364418029785156,
                0.00476837158203125,
                0.004172325134277344,
                0.0035762786865234375,
                0.0029802322387695312,
                0.002384185791015625,
                0.0017881393432617188
        };
        /// <summary>
        /// Release times in milliseconds, ascending, paired with ReleaseTable_beta; both arrays
        /// hold the 49 entries ReleaseTimeConstToCoeff passes as N.
        /// </summary>
        static readonly double[] ReleaseTable_ms = new double[] {
                0.0,
                53.2,
                54.8,
                56.0,
                57.6,
                58.8,
                60.4,
                62.0,
                64.0,
                66.4,
                68.0,
                70.4,
                72.8,
                74.8,
                76.8,
                80.4,
                82.8,
                84.8,
                87.2,
                89.2,
                92.4,
                93.6,
                97.2,
                102.0,
                103.6,
                108.8,
                112.4,
                115.2,
                121.6,
                126.4,
                131.6,
                138.8,
                145.6,
                154.8,
                165.6,
                174.8,
                187.6,
                204.0,
                221.6,
                246.0,
                272.4,
                307.6,
                356.0,
                422.4,
                464.0,
                517.2,
                585.6,
                676.0,
                976.0
        };
        /// <summary>
        /// Beta coefficient for each entry of ReleaseTable_ms, falling as the release time grows.
        /// </summary>
        static readonly double[] ReleaseTable_beta = new double[] {
                0.22103685140609786,
                0.103179931640625,
                0.09963536262512207,
                0.09609091281890869,
                0.09254646301269531,
                0.09077417850494385,
                0.08722972869873047,
                0.08368515968322754,
                0.08014070987701416,
                0.07659626007080078,
                0.07482397556304932,
                0.07127952575683594,
                0.06773495674133301,
                0.06419050693511963,
                0.062418222427368164,
                0.058873772621154785,
                0.05710148811340332,
                0.055329322814941406,
                0.05355703830718994,
                0.05178475379943848,
                0.05001258850097656,
                0.0482403039932251,
                0.04646801948547363,
                0.04469585418701172,
                0.042923569679260254,
                0.04115128517150879,
                0.039379119873046875,
                0.03760683536529541,
                0.035834550857543945,
                0.03406238555908203,
                0.032290101051330566,
                0.0305178165435791,
                0.028745651245117188,
                0.026973366737365723,
                0.025201082229614258,
                0.023428916931152344,
                0.02165663242340088,
                0.019884347915649414,
                0.0181121826171875,
                0.016339898109436035,
                0.01456761360168457,
                0.012795448303222656,
                0.011023163795471191,
                0.009250879287719727,
                0.00836479663848877,
                0.0074787139892578125,
                0.006592512130737305,
                0.005706429481506348,
                0.003934144973754883
        };
        #endregion

        /// <summary>
        /// Writes the setting's stimulation parameters into bank in a fixed order: clock value,
        /// delays, calibration and volume, compressor and limiter, noise reduction, feedback
        /// manager, then algorithm flags. The clock step runs first, so its exceptions fire before
        /// any other field is written. Several metadata arguments are only forwarded to
        /// AssembleDspClockFrequency, and internals is not read here.
        /// </summary>
        internal static void Assemble(
            int settingNumber, 
            DspSystemDefaultsMetadata defSysMetadata, 
            DspSystemAcousticMechanicalStimulationMetadata amsSysMetadata, 
            DspSettingAcousticMechanicalStimulationMetadata amsMetadata,
            DspSettingDefaultsMetadata defMetadata,
            DspSettingBeamFormingMetadata bfMetadata,
            DspSettingWindNoiseReductionMetadata wnrMetadata,
            DspSettingInputExpanderMetadata ieMetadata,
            DspSettingMicrophoneShapingFilterMetadata msfMetadata,
            DspSettingSignalClassificationMetadata scMetadata,
            DspSettingDataLoggingMetadata dlMetadata,
            NoiseReductionMetadata nrMetadata,
            StimulationMetadata stmMetadata,
            FilterBankMetadata fbMetadata, 
            DspSettingInternals internals, 
            DspSettingParameterSet bank
            ) {

            // Sets bank.Frequency from the mode combination; throws for acoustic plus mechanical
            // stimulation and for EMS with the shaping filter off.
            AssembleDspClockFrequency(settingNumber, defMetadata, amsMetadata, bfMetadata, wnrMetadata, dlMetadata, msfMetadata, scMetadata, stmMetadata, bank);

            var opus3legacy = defSysMetadata.Opus3Legacy;
            var amsMode = amsSysMetadata.OperationMode;
            var amsOpMode = amsMetadata.AcousticStimulationOperationMode;
            var stmEmsMode = stmMetadata.EmsMode;
            // Any EMS mode other than Off counts as mechanical stimulation being on.
            var stmEmsOpMode = (stmEmsMode != StmEmsMode.Off);
            var bimodal = defMetadata.BimodalDevice;
            var ciDelay_ms = defMetadata.BimodalCiDelay_ms;
            var easCiDelay_ms = amsMetadata.EasCiDelay_ms;
            var emsCiDelay_ms = amsMetadata.EmsCiDelay_ms;
            var emsMsDelay_ms = amsMetadata.EmsMsDelay_ms;
            var msfMode = msfMetadata.OperationMode;

            // Both delays start at zero, so a setting with no stimulation and no bimodal device
            // gets no delay; the branches below only overwrite them.
            bank.PcmDelay_CiDelay.Set(0);
            bank.PcmDelay_MsDelay.Set(0);

            if ((amsOpMode || stmEmsOpMode) && bimodal) {
                // A bimodal device is rejected whenever acoustic or mechanical stimulation is on.
                throw new InvalidOperationException("MetaData|def|BimodalDevice == true will be ignored if acoustic or mechanic stimulation is on");
            } else if (!(amsOpMode || stmEmsOpMode) && bimodal) {
                // Milliseconds become a count at 20,000 per second, truncated toward zero by the
                // int cast: 1.5 ms gives 1.5 × 1E-3 × 20E3 = 30.
                bank.PcmDelay_CiDelay.Set((int)(ciDelay_ms * 1E-3 * 20E3));
            }
            // With acoustic stimulation the CI delay comes from EasCiDelay_ms only while the
            // shaping filter is on; with the filter off it is forced to zero.
            if (amsOpMode) {
                if (msfMode != MsfOperationMode.OFF) {
                    bank.PcmDelay_CiDelay.Set((int)(easCiDelay_ms * 1E-3 * 20E3));
                } else {
                    // NO PCM-ICM synchronization delay if acoustic stimulation: EAS and MSF are off
                    bank.PcmDelay_CiDelay.Set(0);
                }
            }
            // EMS sets both the CI and the MS delay with the same conversion, so 2.25 ms gives 45.
            if (stmEmsOpMode) {
                bank.PcmDelay_CiDelay.Set((int)(emsCiDelay_ms * 1E-3 * 20E3));
                bank.PcmDelay_MsDelay.Set((int)(emsMsDelay_ms * 1E-3 * 20E3));
            }

            // Acoustic and mechanical stimulation together are rejected here as well as in the
            // clock step.
            if (amsOpMode && stmEmsOpMode) {
                throw new InvalidOperationException("CI plus acoustic *and* mechanic stimulation theoretically possible, but no use case");
            }

            // Calibration table indices pass through unchanged from the setting metadata.
            bank.CalibrationIndex_InputIndex.Set(amsMetadata.InputCalibrationTable);
            bank.CalibrationIndex_OutputIndex.Set(amsMetadata.OutputCalibrationTable);

            var volAtIn = amsMetadata.Volume_at_input;
            // Volume control position comes straight from the metadata; the step is fixed at 1.0,
            // and the minimum, start and maximum limits are cast to int, which drops any fraction.
            bank.Alg_Vcposition.Set(volAtIn);
            bank.VolumeStep.Set(1.0);
            bank.VolumeMaxMinStart_Min.Set((int)amsMetadata.VolMin_Ams);
            bank.VolumeMaxMinStart_Start.Set((int)amsMetadata.VolStart_Ams);
            bank.VolumeMaxMinStart_Max.Set((int)amsMetadata.VolMax_Ams);

            // Legacy path: only seven compressor bands and seven output-limit bins are read from
            // metadata, and bands 7 and 8 plus bins 7 to 31 are extrapolated from the last values
            // read. The variables are declared outside the loop so that band 6's values are still
            // there for the extension loops.
            if (opus3legacy || amsMode == AmsOperationMode.SevenBandsLegacy) {

                // AMS paramter: AAZ_SCN_SlowAttack_Release

                var att = 0.0;
                var rel = 0.0;
                var expasionThreshold = 0.0;
                var expansionRatio = 0.0;
                var compressionThreshold = 0.0;
                var compressionRatio = 0.0;
                var maximumGain = 0.0;
                var maximumOutputPower = 0.0;

                // seven AMS bands
                for (uint b = 0; b < 7; b++) {
                    // Times in milliseconds map to coefficients by table interpolation; 5.0 ms
                    // lies between 4.77 and 5.97 ms and gives about 0.0717.
                    att = AttackTimeConstToCoeff(amsMetadata.Compressor[b].AttackTime_ms);
                    bank.AlphaBeta_Alpha[b].Set(att);
                    rel = ReleaseTimeConstToCoeff(amsMetadata.Compressor[b].ReleaseTime_ms);
                    bank.AlphaBeta_Beta[b].Set(rel);

                    // Levels in dB SPL are shifted by the fixed 108.4 dB offset that this method
                    // applies to every threshold and output limit, so 50 dB SPL becomes -58.4.
                    expasionThreshold = amsMetadata.Compressor[b].ExpansionThreshold_dBSPL - 108.4 + 0.0;
                    bank.CompressorSet_ExpansionThreshold[b].Set(expasionThreshold);
                    // Input/output ratios are converted by DspUtilities.InOutRatioToInGainRatio
                    // before being stored.
                    expansionRatio = DspUtilities.InOutRatioToInGainRatio(amsMetadata.Compressor[b].ExpansionRatio);
                    bank.CompressorSet_ExpansionRatio[b].Set(expansionRatio);
                    compressionThreshold = amsMetadata.Compressor[b].CompressionThreshold_dBSPL - 108.4 + 0.0;
                    bank.CompressorSet_CompressionThreshold[b].Set(compressionThreshold);
                    compressionRatio = DspUtilities.InOutRatioToInGainRatio(amsMetadata.Compressor[b].CompressionRatio);
                    bank.CompressorSet_CompressionRatio[b].Set(compressionRatio);
                    maximumGain = amsMetadata.Compressor[b].MaximumGain_dB;
                    bank.CompressorSet_MaximumGain[b].Set(maximumGain);
                    maximumOutputPower = ((amsMetadata.MaximumAllowedOutpow_dBSPL[b]) - 108.4 + 0.0);
                    bank.MaximumAllowedOutpow_Bin[b].Set(maximumOutputPower);
                }

                // extension for eight and ninth band
                for (uint b = 7; b < 9; b++) {
                    // Bands 7 and 8 copy band 6's time constants, thresholds and ratios; only the
                    // maximum gain changes, dropping 10 dB per band and never going below -128, so
                    // a band 6 gain of 20 dB gives 10 dB for band 7 and 0 dB for band 8.
                    bank.AlphaBeta_Alpha[b].Set(att);
                    bank.AlphaBeta_Beta[b].Set(rel);
                    bank.CompressorSet_ExpansionThreshold[b].Set(expasionThreshold);
                    bank.CompressorSet_ExpansionRatio[b].Set(expansionRatio);
                    bank.CompressorSet_CompressionThreshold[b].Set(compressionThreshold);
                    bank.CompressorSet_CompressionRatio[b].Set(compressionRatio);
                    maximumGain = maximumGain - 10;
                    if (maximumGain < -128) {
                        maximumGain = -128;
                    }
                    bank.CompressorSet_MaximumGain[b].Set(maximumGain);
                }

                // extension to 32 bins
                for (uint b = 7; b < 32; b++) {
                    // Bins 7 to 31 each sit 10 dB below the previous bin, starting from bin 6, and
                    // clamp at -128: a bin 6 value of 0 gives -10 for bin 7, -120 for bin 18 and
                    // -128 from bin 19 on.
                    maximumOutputPower = maximumOutputPower - 10;
                    if (maximumOutputPower < -128) {
                        maximumOutputPower = -128;
                    }
                    bank.MaximumAllowedOutpow_Bin[b].Set(maximumOutputPower);
                }
            } else {

                // AMS paramter: AAZ_SCN_SlowAttack_Release

                for (int b = 0; b < 9; b++) {
                    // Non-legacy path: all nine compressor bands come from metadata with the same
                    // conversions as above, so Compressor must hold at least nine entries.
                    var att = AttackTimeConstToCoeff(amsMetadata.Compressor[b].AttackTime_ms);
                    bank.AlphaBeta_Alpha[b].Set(att);
                    var rel = ReleaseTimeConstToCoeff(amsMetadata.Compressor[b].ReleaseTime_ms);
                    bank.AlphaBeta_Beta[b].Set(rel);

                    var expasionThreshold = amsMetadata.Compressor[b].ExpansionThreshold_dBSPL - 108.4 + 0.0;
                    bank.CompressorSet_ExpansionThreshold[b].Set(expasionThreshold);
                    var expansionRatio = DspUtilities.InOutRatioToInGainRatio(amsMetadata.Compressor[b].ExpansionRatio);
                    bank.CompressorSet_ExpansionRatio[b].Set(expansionRatio);
                    var compressionThreshold = amsMetadata.Compressor[b].CompressionThreshold_dBSPL - 108.4 + 0.0;
                    bank.CompressorSet_CompressionThreshold[b].Set(compressionThreshold);
                    var compressionRatio = DspUtilities.InOutRatioToInGainRatio(amsMetadata.Compressor[b].CompressionRatio);
                    bank.CompressorSet_CompressionRatio[b].Set(compressionRatio);
                    var maximumGain = amsMetadata.Compressor[b].MaximumGain_dB;
                    bank.CompressorSet_MaximumGain[b].Set(maximumGain);
                }

                // AMS paramter: AAZ_CFG_Ams_AmsOutputLimiter
                for (int b = 0; b < 32; b++) {
                    // All 32 limiter bins are read from metadata here, so
                    // MaximumAllowedOutpow_dBSPL needs 32 entries, while the legacy path reads
                    // only the first seven.
                    var maximumOutputPower = amsMetadata.MaximumAllowedOutpow_dBSPL[b] - 108.4 + 0.0;
                    bank.MaximumAllowedOutpow_Bin[b].Set(maximumOutputPower);
                }
            }

            // The floor-tracking coefficients are the same constants for all nine bands and do not
            // depend on metadata.
            for (int b = 0; b < 9; b++) {
                // spectral shaping feature for partial-electrical stimulation
                bank.AlphaBetaMiFloor_Alpha[b].Set(0.029573678970336914); // attack time = 50 ms
                bank.AlphaBetaMiFloor_Beta[b].Set(0.9999998807907104); // release time = 102,1 ms
            }

            // AMS paramter: AMS_Noise_Suppression
            //               from legacy AAZ_CFG_Nr_Slope1, AAZ_CFG_Nr_Mi, AAZ_CFG_Nr_Suppression, AAZ_CFG_NrSelectControl

            double[] nr_Slope = { 0.0, 0.0, 0.0 };
            double[] nr_Suppression = { 0.0, 0.0, 0.0 };
            double[] nr_Mi = { 0.0, 0.0, 0.0 };
            double[] nr_SnrMin = { -7.0, -7.0, -7.0 };
            double[] nr_SnrMax = { 2.0, 2.0, 2.0 };
            double[] nr_GainMin = { -6.0, -6.0, -5.0 };
            // One noise-reduction set index per band, used to index the three-element nr arrays
            // below, so any value outside 0 to 2 throws IndexOutOfRangeException. The array starts
            // zeroed, and create_ams_sel leaves bands it does not assign at 0.
            int[] ams_sel = new int[9];

            // Set indices come straight from metadata when chosen manually; otherwise they are
            // derived from the filter-bank channel frequencies and the selectors in nrMetadata.
            if (amsMetadata.NoiseReduction_set_Ams_sel_manually) {
                for (uint b = 0; b < 9; b++) {
                    ams_sel[b] = amsMetadata.Ams_Nr_sel[b];
                }
            } else {
                create_ams_sel(ams_sel, amsSysMetadata, fbMetadata, nrMetadata);
            }

            // SNR limits and the minimum gain for the three sets come from the AMS metadata when
            // set manually, otherwise from nrMetadata.
            if (amsMetadata.NoiseReduction_set_NR_Parameters_manually) {
                for (uint nrSetNo = 0; nrSetNo < 3; nrSetNo++) {
                    nr_SnrMin[nrSetNo] = amsMetadata.NoiseReductionAmsSNRMin[nrSetNo];
                    nr_SnrMax[nrSetNo] = amsMetadata.NoiseReductionAmsSNRMax[nrSetNo];
                    nr_GainMin[nrSetNo] = amsMetadata.NoiseReductionAmsGainMin[nrSetNo];
                }
            } else {
                for (uint nrSetNo = 0; nrSetNo < 3; nrSetNo++) {
                    nr_SnrMin[nrSetNo] = nrMetadata.SnrMin[nrSetNo];
                    nr_SnrMax[nrSetNo] = nrMetadata.SnrMax[nrSetNo];
                    nr_GainMin[nrSetNo] = nrMetadata.GainMin[nrSetNo];
                }
            }

            // Optional offset added to each set's SNR maximum; it stays zero when the compensation
            // flag is off.
            var NR_SNR_MAX_COMP_enabled = amsMetadata.NoiseReduction_add_ASIC_AGC_Compensation_SNRMax;
            var NR_SNR_MAX_COMP = 0.0;
            if (NR_SNR_MAX_COMP_enabled) {
                NR_SNR_MAX_COMP = amsMetadata.NoiseReduction_add_to_AMS_SNR_MAX;
            } else {
                NR_SNR_MAX_COMP = 0.0;
            }

            // Each set's values are halved before conversion, and the slope is -(GainMin / (SnrMax
            // - SnrMin)) on the halved values. SnrMin -7, SnrMax 2 and GainMin -6 become -3.5, 1
            // and -3, giving slope 3 / 4.5 ≈ 0.667, suppression -3, and Mi of 1 plus the
            // compensation. If SnrMin equals SnrMax, the division is by zero and the slope comes
            // out infinite or NaN.
            for (int i = 0; i < 3; i++) {
                nr_Slope[i]       = NRASICtoDSP_SNRMin  (nr_SnrMin[i] / 2.0f, nr_SnrMax[i] / 2.0f, nr_GainMin[i] / 2.0f);
                   nr_Suppression[i] = NRASICtoDSP_GainMin (nr_GainMin[i] / 2.0f);
                   nr_Mi[i]          = NRASICtoDSP_SNRMax  (nr_SnrMax[i] / 2.0f, NR_SNR_MAX_COMP);
            }

            // Each band copies the three values of the set it was assigned, so bands that share a
            // set get identical NR parameters.
            for (uint b = 0; b < 9; b++) {
                   var NR_SEL = ams_sel[b];
                bank.NrParameters_Mi[b].Set(nr_Mi[NR_SEL]);
                bank.NrParameters_Slope[b].Set(nr_Slope[NR_SEL]);
                   bank.NrParameters_Suppression[b].Set(nr_Suppression[NR_SEL]);
            }

            // fbm setup

            bank.FbmStep.Set(0.000732421875);
            // Leakage and shift, like the step above, are fixed constants that do not depend on
            // metadata.
            bank.FbmLeakage.Set(0.999755859375);
            bank.FbmShift.Set(12);

            // Of the eight prefilter taps, only tap 3 is non-zero.
            bank.FbmPrefilter_Coef[7].Set(0.0);
            bank.FbmPrefilter_Coef[6].Set(0.0);
            bank.FbmPrefilter_Coef[5].Set(0.0);
            bank.FbmPrefilter_Coef[4].Set(0.0);
            bank.FbmPrefilter_Coef[3].Set(0.6923);
            bank.FbmPrefilter_Coef[2].Set(0.0);
            bank.FbmPrefilter_Coef[1].Set(0.0);
            bank.FbmPrefilter_Coef[0].Set(0.0);

            // Swift is always enabled; the EAS and EMS flags mirror the two stimulation modes.
            bank.Alg_Eas.Set(amsOpMode);
            bank.Alg_Ems.Set(stmEmsOpMode);
            bank.Alg_Swift.Set(true);

            // Compressor, noise reduction and feedback manager run only when some stimulation is
            // on; otherwise all three are switched off whatever the metadata says.
            if ((amsOpMode || stmEmsOpMode)) {
                var compEnable = amsMetadata.CompressorOperationMode;
                bank.Alg_Compressor.Set(compEnable);
                switch (amsMetadata.NoiseReductionOperationMode) {
                case AmsNrOperationMode.Off:
                    bank.Alg_Nr.Set(false);
                    break;
                case AmsNrOperationMode.On:
                    bank.Alg_Nr.Set(true);
                    break;
                // SyncToAsicNr enables AMS noise reduction exactly when nrMetadata.OperationMode
                // is On.
                case AmsNrOperationMode.SyncToAsicNr:
                    if (nrMetadata.OperationMode == NrOperationMode.On) {
                        bank.Alg_Nr.Set(true);
                    } else {
                        bank.Alg_Nr.Set(false);
                    }
                    break;
                }
                var feebEnable = amsMetadata.FeedbackManagerOperationMode;
                bank.Alg_Fbm.Set(feebEnable);
            } else {
                bank.Alg_Compressor.Set(false);
                bank.Alg_Nr.Set(false);
                bank.Alg_Fbm.Set(false);
            }
        }

        /// <summary>
        /// Chooses the clock value written to bank.Frequency from the stimulation modes, the
        /// shaping-filter mode, the beamformer and wind-noise modes, the feedback manager and the
        /// streaming flag, and writes nothing else. It handles four combinations: no stimulation,
        /// acoustic stimulation with the filter on, acoustic stimulation with the filter off, and
        /// EMS with the filter on. Any other combination throws.
        /// </summary>
        private static void AssembleDspClockFrequency(
            int settingNumber,
            DspSettingDefaultsMetadata defMetadata,
            DspSettingAcousticMechanicalStimulationMetadata amsMetadata,
            DspSettingBeamFormingMetadata bfMetadata,
            DspSettingWindNoiseReductionMetadata wnrMetadata,
            DspSettingDataLoggingMetadata dlMetadata,
            DspSettingMicrophoneShapingFilterMetadata msfMetadata,
            DspSettingSignalClassificationMetadata scMetadata,
            StimulationMetadata stmMetadata,
            DspSettingParameterSet bank 
            ) {

            var amsOpMode = amsMetadata.AcousticStimulationOperationMode;
            var emsOpMode = (stmMetadata.EmsMode != StmEmsMode.Off);
            var msFilterMode = msfMetadata.OperationMode;

            var scOn = scMetadata.Switching;
            // Signal-classification switching is treated as off for setting 0.
            if (settingNumber == 0) {
                scOn = false;
            }
            var scMode = scMetadata.SwitchingMode;

            var wnrMode = wnrMetadata.Mode;
            var bfMode = bfMetadata.OperationMode;

            // While switching is on, the beamformer mode is replaced by AutoAbf for aggressive
            // switching or by Natural otherwise, and wind-noise reduction by Mild unless it is
            // left independent. These overrides are local and only steer the clock choice.
            if (scOn) {
                if (scMode == ScSwitchingMode.Aggressive) {
                    bfMode = BfOperationMode.AutoAbf;
                } else {
                    bfMode = BfOperationMode.Natural;
                }
                if (!(scMetadata.LeaveWnrIndependent)) {
                    wnrMode = WnrMode.Mild;
                }
            }

            var fbm = amsMetadata.FeedbackManagerOperationMode;

            bool dlCoilIgnored = dlMetadata.IgnoreDlCoil;

            var digitalStreamingNotAvailable = defMetadata.IgnoreDigitalStreaming;

            // Without stimulation: if streaming is unavailable, Omni or Natural beamforming gives
            // 6 and other modes 7; if streaming is available, the result is 7 when the beamformer
            // is Omni or Natural or wind-noise reduction is off, else 9. AutoAbf with Mild
            // wind-noise reduction and streaming available therefore gives 9.
            if (!(amsOpMode || emsOpMode)) {
                if (digitalStreamingNotAvailable) {
                    if ((bfMode == BfOperationMode.Omni) || (bfMode == BfOperationMode.Natural)) {
                        bank.Frequency.Set(6);
                    } else {
                        bank.Frequency.Set(7);
                    }
                } else {
                    if ((bfMode == BfOperationMode.Omni) || (bfMode == BfOperationMode.Natural) || (wnrMode == WnrMode.Off)) {
                        bank.Frequency.Set(7);
                    } else {
                        bank.Frequency.Set(9);
                    }
                }
            } else if ((amsOpMode) && (!emsOpMode) && (msFilterMode != MsfOperationMode.OFF)) {
                // Acoustic stimulation with the filter on: the feedback manager forces 12.
                // Otherwise, streaming available plus a directional beamformer and active
                // wind-noise reduction gives 9, Omni or Natural with streaming unavailable gives
                // 6, and everything else gives 7.
                if (fbm) {
                    bank.Frequency.Set(12);
                } else {
                    if ((!digitalStreamingNotAvailable) && (bfMode != BfOperationMode.Omni) && (bfMode != BfOperationMode.Natural) && (wnrMode != WnrMode.Off)) {
                        bank.Frequency.Set(9);
                    } else if ((bfMode == BfOperationMode.Omni || bfMode == BfOperationMode.Natural) && digitalStreamingNotAvailable) {
                        bank.Frequency.Set(6);
                    } else {
                        bank.Frequency.Set(7);
                    }
                }
            } else if ((amsOpMode) && (!emsOpMode) && (msFilterMode == MsfOperationMode.OFF)) {
                // Acoustic stimulation with the filter off throws unless IgnoreDlCoil is set. Then
                // a beamformer other than Omni or Natural with wind-noise reduction on gives 11
                // with the feedback manager or 9 without; other cases give 9 or 7 the same way.
                // Streaming availability plays no part here.
                if (!dlCoilIgnored) {
                    throw new InvalidOperationException("DSP setting AMS module: DL-Coil status evaluation is not expected in hearing-aid-only mode");
                } else if ((wnrMode != WnrMode.Off) && (bfMode != BfOperationMode.Omni) && (bfMode != BfOperationMode.Natural)) {
                    if (fbm) {
                        bank.Frequency.Set(11);
                    } else {
                        bank.Frequency.Set(9);
                    }
                } else {
                    if (fbm) {
                        bank.Frequency.Set(9);
                    } else {
                        bank.Frequency.Set(7);
                    }
                }
            } else if ((!amsOpMode) && (emsOpMode) && (msFilterMode != MsfOperationMode.OFF)) {
                // EMS with the filter on uses the same choices as acoustic stimulation with the
                // filter on.
                if (fbm) {
                    bank.Frequency.Set(12);
                } else {
                    if ((!digitalStreamingNotAvailable) && (bfMode != BfOperationMode.Omni) && (bfMode != BfOperationMode.Natural) && (wnrMode != WnrMode.Off)) {
                        bank.Frequency.Set(9);
                    } else if ((bfMode == BfOperationMode.Omni || bfMode == BfOperationMode.Natural) && digitalStreamingNotAvailable) {
                        bank.Frequency.Set(6);
                    } else {
                        bank.Frequency.Set(7);
                    }
                }
            } else {
                // Reached for acoustic plus mechanical stimulation, and also for EMS with the
                // shaping filter off.
                throw new InvalidOperationException("DSP setting AMS module: No DSP clock configuration available for acoustic *and* mechanic stimulation");
            }
        }

        /// <summary>
        /// Clamps and interpolates the attack table: 0 ms or less gives the first alpha, and 120.37
        /// ms or more gives the last.
        /// </summary>
        static double AttackTimeConstToCoeff(double tc) {
            double alpha = Interp1(28, AttackTable_ms, AttackTable_alpha, tc);
            return alpha;
        }

        /// <summary>
        /// Same for release: 0 ms or less gives the first beta, and 976 ms or more gives the last.
        /// </summary>
        static double ReleaseTimeConstToCoeff(double tc) {
            double beta = Interp1(49, ReleaseTable_ms, ReleaseTable_beta, tc);
            return beta;
        }

        /// <summary>
        /// Piecewise-linear lookup over the first N points of x and y, with x ascending. Values
        /// outside the range clamp to the end y values. Otherwise i advances until x[i] ≤ xi &lt;
        /// x[i+1], with i &lt; N - 2 keeping i + 1 inside the table, and the result is interpolated
        /// between those two points.
        /// </summary>
        static double Interp1(int N, double[] x, double[] y, double xi) {
            double result;
            if (xi <= x[0]) {
                result = y[0];
            } else if (xi >= x[N - 1]) {
                result = y[N - 1];
            } else {
                int i = 0;
                while ((xi >= x[i + 1]) && (i < (N - 2))) {
                    i++;
                }
                result = y[i] + ((xi - x[i]) * (y[i + 1] - y[i]) / (x[i + 1] - x[i]));
            }
            return result;
        }

        /// <summary>
        /// The result is positive when GainMin is negative and SnrMax exceeds SnrMin; -3 over a
        /// span of 1 - (-3.5) = 4.5 gives about 0.667.
        /// </summary>
        static double NRASICtoDSP_SNRMin(double nr_SnrMin, double nr_SnrMax, double nr_GainMin) {
            double result = -1.0 * (nr_GainMin / (nr_SnrMax - nr_SnrMin));
            return result;
        }

        static double NRASICtoDSP_SNRMax(double nr_SnrMax, double nr_SNR_MAX_COMP) {
            double result = nr_SnrMax + nr_SNR_MAX_COMP;
            return result;
        }

        /// <summary>
        /// The minimum gain passes through unchanged and becomes the suppression value.
        /// </summary>
        static double NRASICtoDSP_GainMin(double nr_GainMin) {
            double result = nr_GainMin;
            return result;
        }

        /// <summary>
        /// Gives each AMS band a noise-reduction set index by comparing the band's upper frequency
        /// with the frequency where each set ends in the 12-channel filter bank. Sets are tried
        /// from 2 down to 0, so a band whose edge fits under several end points ends up with the
        /// lowest of them.
        /// </summary>
        static void create_ams_sel(int[] ams_sel, DspSystemAcousticMechanicalStimulationMetadata amsSysMetadata, FilterBankMetadata fbankMetadata, NoiseReductionMetadata nrMetadata) {

            // Upper frequency of the last filter-bank channel in sets 0, 1 and 2; an end point
            // that is never found stays 0, and no positive band edge fits under it.
            double[] ams_sets_upper_end_points = new double[3];
            uint ii = 0;
            uint nr_10_ind_found = 0;
            uint nr_20_ind_found = 0;
            uint ii_limit = 11;
            double[] filterbank_min_frequencies = new double[12];
            double[] filterbank_max_frequencies = new double[12];
            uint[] nr_set_sel = new uint[12];
            int[] binToBandAggregation = DspSystemAcousticMechanicalStimulationModule.GetBinToBandAggregation(amsSysMetadata.OperationMode);

            // calculate AMS bins end frequency
            var binWidth = 312.5;
            // Each band's upper edge is the running total of bins aggregated so far times 312.5,
            // so aggregations 1, 1, 2 give 312.5, 625 and 1250.
            double[] amsBinsUpperFrequencies = new double[AMSBANDS];
            int sumCount = 0;
            for (int i = 0; i < AMSBANDS; i++) {
                sumCount += binToBandAggregation[i];
                amsBinsUpperFrequencies[i] = sumCount * binWidth;
            }

            // set filterbank upper and lower end frequencies, and NR set selectors
            for (int i = 0; i < 12; i++) {
                // The first 12 entries of each metadata array are copied, so all three must hold
                // at least 12.
                filterbank_min_frequencies[i] = fbankMetadata.MinimumFrequency[i];
                filterbank_max_frequencies[i] = fbankMetadata.MaximumFrequency[i];
                nr_set_sel[i] = nrMetadata.SetSel[i];
            }

            // find relations between filterbank_fre_ends and amsBinsUpperFrequencies
            for (int i = 0; i < 12; i++) {
                // Records whether any channel uses set 1 or set 2; the last branch below needs
                // this.
                if (nr_set_sel[i] == 1) nr_10_ind_found = 1;
                if (nr_set_sel[i] == 2) nr_20_ind_found = 1;
                // ii is the set whose end is being sought. Where the selector changes right after
                // a channel of set ii, that channel's maximum frequency ends the set. With
                // selectors 0,0,0,0,1,1,1,1,2,2,2,2, set 0 ends at channel 3, set 1 at channel 7,
                // and set 2 is closed at channel 11.
                if ((i < ii_limit) && (nr_set_sel[i + 1] != nr_set_sel[i]) && (nr_set_sel[i] == ii)) {
                    ams_sets_upper_end_points[ii] = filterbank_max_frequencies[i];
                    ii = ii + 1;
                }else if ((i == ii_limit) && (ii == 2)) {
                    // At the last channel, with set 2 still open, set 2 ends at channel 10's
                    // maximum, not channel 11's.
                    ams_sets_upper_end_points[ii] = filterbank_max_frequencies[ii_limit - 1];
                }else if ((i < ii_limit) && (ii != 2) && (ii < nr_set_sel[i])) {
                    // A selector above ii means set ii is passed over: ii moves up by one and that
                    // set's end point stays 0.
                    ii = ii + 1;
                } else if ((i == ii_limit) && (nr_20_ind_found == 0) && (nr_10_ind_found == 1)) {
                    // If no channel uses set 2 but some use set 1, set 1 ends at channel 10's
                    // maximum.
                    ams_sets_upper_end_points[1] = filterbank_max_frequencies[ii_limit - 1];
                }
            }
            // Comparisons below use a relative tolerance, so a band edge equal to an end point up
            // to rounding still counts as fitting under it.
            var flCmp = new FloatComparer(2.220446049250313e-16, FloatComparer.ComparisonMethod.Relative, double.Epsilon);
            double[] ams_BinsUpperFreqMinusSetEndPoints = new double[AMSBANDS];
            for (int i = 0; i < AMSBANDS; i++) {
                ams_BinsUpperFreqMinusSetEndPoints[i] = 0;
            }
            // AMS_SUP_END_PTS [Num of sets:0,1,2] holds first the potential candidates to fill ams_sel[I'th_band]
            for (int set_num = 2; set_num >= 0; set_num--) {
                for (int i = 0; i < AMSBANDS; i++) {
                    // Difference between each band edge and this set's end point; zero or less
                    // means the band lies within the set.
                    ams_BinsUpperFreqMinusSetEndPoints[i] = amsBinsUpperFrequencies[i] - ams_sets_upper_end_points[set_num];
                }
                for (int i = 0; i < AMSBANDS; i++) {
                    // A band takes the set if its edge is at or below the end point. The last band
                    // also takes it when band 7 fits, so a top band reaching past the final end
                    // point still gets a set. Bands that never fit keep their earlier value, which
                    // is 0 when called from Assemble.
                    if (flCmp.LessEqual(ams_BinsUpperFreqMinusSetEndPoints[i], 0)) {
                        ams_sel[i] = set_num;
                    } else if ((i == AMSBANDS - 1) && flCmp.LessEqual(ams_BinsUpperFreqMinusSetEndPoints[i - 1], 0)) {
                        ams_sel[i] = set_num;
                    }
                }
                for (int i = 0; i < AMSBANDS; i++) {
                    ams_BinsUpperFreqMinusSetEndPoints[i] = 0;
                }
            }
            // When all three end points coincide, every band takes the selector of filter-bank
            // channel 0 instead.
            if (flCmp.Equal(ams_sets_upper_end_points[0], ams_sets_upper_end_points[1]) && flCmp.Equal(ams_sets_upper_end_points[1], ams_sets_upper_end_points[2])) {
                for (int i = 0; i < AMSBANDS; i++) {
                    ams_sel[i] = (int)nr_set_sel[0];
                }
            }
        }

    }
}
