/*
 * Fills one DSP setting parameter set for acoustic and mechanical stimulation from the metadata
 * objects handed to Assemble, writing each result straight into the bank through its Set calls.
 * Assemble first chooses the clock frequency, which can throw for mode combinations that have no
 * configuration. It then derives, in order, ear delays, calibration indices, volume limits,
 * per-band compressor values, noise reduction parameters, feedback manager constants and algorithm
 * switches. Compressor time constants are interpolated from the attack and release tables. Noise
 * reduction values reach the nine bands through a per-band set selection, which create_ams_sel can
 * derive from the filter-bank channel edges. All helpers are static and share no mutable state,
 * and the lookup tables are only read.
 */
using System;

using Dradedor.SignalProcessing.Asp2.External;
using Dradedor.SignalProcessing.Asp2.ParameterSets;
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.Utility;

namespace Dradedor.SignalProcessing.Asp2.Modules
{
    /// <summary>
    /// Contains algorithms to determine DSP parameters/settings using metadata. Data is directly assembled into the provided DspSetting object. 
    /// </summary>
    internal class DspSettingAcousticMechanicalStimulationModule {
        /// <summary>
        /// Runs the whole assembly for setting settingNumber; every step writes into bank, so if a
        /// later step throws, the fields set before it stay written. The bimodal and stimulation
        /// checks throw InvalidOperationException, and so does the clock step for combinations it
        /// has no frequency for.
        /// </summary>
        internal static void Assemble(int settingNumber,
                                      DspSystemDefaultsMetadata defSysMetadata /*DspSystem_Defaults_Metadata*/,
                                      DspSystemAcousticMechanicalStimulationMetadata amsSysMetadata /*DspSystem_AMS_Metadata*/,
                                      DspSettingAcousticMechanicalStimulationMetadata amsMetadata /*DspSetting_AMS_Metadata*/,
                                      DspSettingDefaultsMetadata defMetadata /*DspSetting_Defaults_Metadata*/,
                                      DspSettingBeamFormingMetadata bfMetadata /*DspSetting_BF_Metadata*/, // BfMode
                                      DspSettingWindNoiseReductionMetadata wnrMetadata /*DspSetting_WNR_Metadata*/, // WnrMode
                                      DspSettingInputExpanderMetadata ieMetadata /*DspSetting_IE_Metadata*/,
                                      DspSettingMicrophoneShapingFilterMetadata msfMetadata /*DspSetting_MSF_Metadata*/, // MsfMode
                                      DspSettingSignalClassificationMetadata scMetadata /*DspSetting_SC_Metadata*/, // ScMode
                                      DspSettingDataLoggingMetadata dlMetadata /*DspSetting_DL_Metadata*/,
                                      NoiseReductionMetadata nrMetadata /*NoiseReduction_Metadata*/,
                                      StimulationMetadata stmMetadata /*Stimulation_Metadata*/,
                                      FilterBankMetadata fbMetadata /*FilterBank_Metadata*/,
                                      DspSettingInternals internals /*DspSetting_Internal_Variables*/,
                                      DspSettingParameterSet bank /*DspSetting_Bank*/) {

            // Runs first so that unsupported combinations (acoustic plus mechanical stimulation,
            // mechanical stimulation with the microphone shaping filter off, or acoustic
            // stimulation with the filter off while the DL coil is not ignored) throw before any
            // other bank field is touched.
            AssembleDspClockFrequency(
                settingNumber,
                defMetadata,
                amsMetadata,
                bfMetadata,
                wnrMetadata,
                dlMetadata,
                msfMetadata,
                scMetadata,
                stmMetadata,
                bank
            );

            #region EarDelay

            // Either this flag or the SevenBandsLegacy system mode later selects the seven-bin
            // compressor layout.
            bool opus3Legacy = defSysMetadata.Opus3Legacy;
            AmsOperationMode amsMode = amsSysMetadata.OperationMode;

            bool acousticMode = amsMetadata.AcousticStimulationOperationMode;
            StmEmsMode stmMode = stmMetadata.EmsMode;
            // Any EMS mode other than None counts as mechanical stimulation in every check below.
            bool stmHasEms = stmMode != StmEmsMode.None;

            bool bimodalDevice = defMetadata.BimodalDevice;
            double bimodalEarDelayCi = defMetadata.BimodalCiDelay_ms;
            double easEarDelayCi = amsMetadata.EasCiDelay_ms;
            double emsEarDelayCi = amsMetadata.EmsCiDelay_ms;
            double emsEarDelayMs = amsMetadata.EmsMsDelay_ms;

            MsfOperationMode msfMode = msfMetadata.OperationMode;

            // Both delays start at zero, so a setting with no bimodal device and no stimulation
            // ends with no delay, since none of the branches below touch it then.
            bank.PcmDelay_CiDelay.Set(0);
            bank.PcmDelay_MsDelay.Set(0);

            // A bimodal device combined with acoustic or mechanical stimulation throws; otherwise
            // its CI delay is converted from milliseconds by multiplying by 1e-3 * 20000 and
            // truncating, e.g. 1.23 ms gives 24.6 and stores 24.
            if ((acousticMode || stmHasEms) && bimodalDevice) {
                throw new InvalidOperationException("MetaData|def|BimodalDevice == true will be ignored if acoustic or mechanic stimulation is on");
            } else if (!(acousticMode || stmHasEms) && bimodalDevice) {
                bank.PcmDelay_CiDelay.Set((int)(bimodalEarDelayCi * 1e-3 * 20000));
            }

            // With acoustic stimulation the CI delay is overwritten: it takes the EAS delay when
            // the microphone shaping filter runs and is forced back to zero when the filter is
            // off.
            if (acousticMode) {
                if (msfMode != MsfOperationMode.OFF) {
                    bank.PcmDelay_CiDelay.Set((int)(easEarDelayCi * 1e-3 * 20000));
                } else {
                    bank.PcmDelay_CiDelay.Set(0);
                }
            }

            // Mechanical stimulation sets both the CI and MS delays with the same conversion, e.g.
            // 2 ms becomes 40.
            if (stmHasEms) {
                bank.PcmDelay_CiDelay.Set((int)(emsEarDelayCi * 1e-3 * 20000));
                bank.PcmDelay_MsDelay.Set((int)(emsEarDelayMs * 1e-3 * 20000));
            }

            if (acousticMode && stmHasEms) {
                throw new InvalidOperationException("CI plus acoustic *and* mechanic stimulation theoretically possible, but no use case");
            }

            #endregion

            #region calibration_tables

            // The calibration table selections are copied unchanged from the stimulation metadata.
            bank.CalibrationIndex_InputIndex.Set(amsMetadata.InputCalibrationTable);
            bank.CalibrationIndex_OutputIndex.Set(amsMetadata.OutputCalibrationTable);

            #endregion

            #region vcposition and vol_max_min_start

            // Whether volume is applied at the input is passed straight through to the algorithm
            // flag.
            bool use_volume_at_input = amsMetadata.Volume_at_input;
            bank.Alg_Vcposition.Set(use_volume_at_input);
            // The volume step is fixed at 1.0, and the int casts below truncate toward zero, so
            // 3.9 becomes 3 and -3.9 becomes -3.
            bank.VolumeStep.Set(1.0);
            bank.VolumeMaxMinStart_Min.Set((int)amsMetadata.VolMin_Ams);
            bank.VolumeMaxMinStart_Start.Set((int)amsMetadata.VolStart_Ams);
            bank.VolumeMaxMinStart_Max.Set((int)amsMetadata.VolMax_Ams);

            #endregion

            #region compressor_parameters

            double alpha;
            double beta;
            double expansionThreshold;
            double expansionRatio;
            double compressionThreshold;
            double compressionRatio;
            double maximumGain;
            double maximumAllowedOutpow;

            // Legacy layout: only bins 0 to 6 come from metadata, and bands 7 and 8 plus output
            // bins 7 to 31 are extrapolated from the values of bin 6. The zero initialisations are
            // needed because the compiler cannot prove the loop body runs before the locals are
            // read after it.
            if (opus3Legacy || amsMode == AmsOperationMode.SevenBandsLegacy) {
                alpha = 0.0;
                beta = 0.0;
                expansionThreshold = 0.0;
                expansionRatio = 0.0;
                compressionThreshold = 0.0;
                compressionRatio = 0.0;
                maximumGain = 0.0;
                maximumAllowedOutpow = 0.0;

                // Each bin's attack and release times become coefficients through the lookup
                // tables, while the expansion and compression ratios go through the shared ratio
                // conversion.
                for (uint bin = 0; bin < 7; bin++) {
                    alpha = AttackTimeConstToCoeff(amsMetadata.Compressor[bin].AttackTime_ms);
                    bank.AlphaBeta_Alpha[bin].Set(alpha); // Attack time constant

                    beta = ReleaseTimeConstToCoeff(amsMetadata.Compressor[bin].ReleaseTime_ms);
                    bank.AlphaBeta_Beta[bin].Set(beta); // Release time constant

                    // Thresholds in dB SPL are shifted by subtracting 108.4, so a 65 dB SPL
                    // threshold is stored as -43.4; the output limits use the same offset.
                    expansionThreshold = amsMetadata.Compressor[bin].ExpansionThreshold_dBSPL - 108.4;
                    bank.CompressorSet_ExpansionThreshold[bin].Set(expansionThreshold);

                    expansionRatio = DspUtilities.InOutRatioToInGainRatio(amsMetadata.Compressor[bin].ExpansionRatio);
                    bank.CompressorSet_ExpansionRatio[bin].Set(expansionRatio);

                    compressionThreshold = amsMetadata.Compressor[bin].CompressionThreshold_dBSPL - 108.4;
                    bank.CompressorSet_CompressionThreshold[bin].Set(compressionThreshold);

                    compressionRatio = DspUtilities.InOutRatioToInGainRatio(amsMetadata.Compressor[bin].CompressionRatio);
                    bank.CompressorSet_CompressionRatio[bin].Set(compressionRatio);

                    maximumGain = amsMetadata.Compressor[bin].MaximumGain_dB;
                    bank.CompressorSet_MaximumGain[bin].Set(maximumGain);

                    maximumAllowedOutpow = amsMetadata.MaximumAllowedOutpow_dBSPL[bin] - 108.4;
                    bank.MaximumAllowedOutpow_Bin[bin].Set(maximumAllowedOutpow);
                }

                // Bands 7 and 8 reuse the time coefficients, thresholds and compression ratio left
                // over from bin 6, the last pass of the loop above.
                for (uint band = 7; band < (7 + 2); band++) {
                    bank.AlphaBeta_Alpha[band].Set(alpha);
                    bank.AlphaBeta_Beta[band].Set(beta);
                    bank.CompressorSet_ExpansionThreshold[band].Set(expansionThreshold);
                    bank.CompressorSet_CompressionThreshold[band].Set(compressionThreshold);
                    bank.CompressorSet_CompressionRatio[band].Set(compressionRatio);

                    // The maximum gain drops 10 dB per extra band with a floor of -128, so a bin 6
                    // gain of 30 dB gives 20 for band 7 and 10 for band 8.
                    maximumGain -= 10;
                    if (maximumGain < -128) {
                        maximumGain = -128;
                    }
                    bank.CompressorSet_MaximumGain[band].Set(maximumGain);
                }

                // Output limits for bins 7 to 31 keep falling by 10 from bin 6's shifted value and
                // stay at -128 once reached; a bin 6 limit of 100 dB SPL is -8.4, giving -18.4 for
                // bin 7 and -128 from bin 18 onward.
                for (uint bin = 7; bin < 32; bin += 1) {
                    maximumAllowedOutpow -= 10;
                    if (maximumAllowedOutpow < -128) {
                        maximumAllowedOutpow = -128;
                    }
                    bank.MaximumAllowedOutpow_Bin[bin].Set(maximumAllowedOutpow);
                }
            } else {
                // Non-legacy layout: all nine compressor bands come directly from metadata,
                // converted the same way as in the legacy branch.
                for (int band = 0; band < 9; band++) {
                    alpha = AttackTimeConstToCoeff(amsMetadata.Compressor[band].AttackTime_ms);
                    bank.AlphaBeta_Alpha[band].Set(alpha); // Attack time constant

                    beta = ReleaseTimeConstToCoeff(amsMetadata.Compressor[band].ReleaseTime_ms);
                    bank.AlphaBeta_Beta[band].Set(beta); // Release time constant

                    expansionThreshold = amsMetadata.Compressor[band].ExpansionThreshold_dBSPL - 108.4;
                    bank.CompressorSet_ExpansionThreshold[band].Set(expansionThreshold);

                    expansionRatio = DspUtilities.InOutRatioToInGainRatio(amsMetadata.Compressor[band].ExpansionRatio);
                    bank.CompressorSet_ExpansionRatio[band].Set(expansionRatio);

                    compressionThreshold = amsMetadata.Compressor[band].CompressionThreshold_dBSPL - 108.4;
                    bank.CompressorSet_CompressionThreshold[band].Set(compressionThreshold);

                    compressionRatio = DspUtilities.InOutRatioToInGainRatio(amsMetadata.Compressor[band].CompressionRatio);
                    bank.CompressorSet_CompressionRatio[band].Set(compressionRatio);

                    maximumGain = amsMetadata.Compressor[band].MaximumGain_dB;
                    bank.CompressorSet_MaximumGain[band].Set(maximumGain);
                }

                // All 32 output limit bins are read from metadata here, each shifted by 108.4.
                for (int bin = 0; bin < 32; bin++) {
                    maximumAllowedOutpow = amsMetadata.MaximumAllowedOutpow_dBSPL[bin] - 108.4;
                    bank.MaximumAllowedOutpow_Bin[bin].Set(maximumAllowedOutpow);
                }
            }

            #endregion

            #region alphabetamifloor

            // The floor coefficients are the same fixed pair for all nine bands, independent of
            // the metadata.
            for (int band = 0; band < 9; band++) {
                bank.AlphaBetaMiFloor_Alpha[band].Set(0.029573678970336914);
                bank.AlphaBetaMiFloor_Beta[band].Set(0.9999998807907104);
            }

            #endregion

            #region calc_NrParameters

            // {Low, Mid, High}.
            double[] nr_Parameters_Slope = new double[3] { 0.0, 0.0, 0.0 };
            double[] nr_Parameters_Suppression = new double[3] { 0.0, 0.0, 0.0 };
            double[] nr_Parameters_Mi = new double[3] { 0.0, 0.0, 0.0 };

            double[] nr_SnrMin = new double[] { -7, -7, -7 };
            double[] nr_SnrMax = new double[] { 2, 2, 2 };
            double[] nr_GainMin = new double[] { -6, -6, -5 };

            // ams_sel holds, per band, which of the three parameter sets that band uses; each
            // value later indexes the three-element arrays, so any value outside 0 to 2 throws
            // IndexOutOfRangeException.
            var ams_sel = new int[9];
            bool ams_sel_set_manually = amsMetadata.NoiseReduction_set_Ams_sel_manually;
            if (ams_sel_set_manually) {
                for (uint ix = 0; ix < 9; ix++) {
                    ams_sel[ix] = amsMetadata.Ams_Nr_sel[ix];
                }
            } else {
                create_ams_sel(ams_sel, amsSysMetadata, fbMetadata, nrMetadata);
            }

            // Either all three SNR and gain triples come from the manual stimulation metadata or
            // all come from the noise reduction metadata; sets are never mixed between the two
            // sources.
            var nr_parameters_set_manually = amsMetadata.NoiseReduction_set_NR_Parameters_manually;
            if (nr_parameters_set_manually) {
                for (uint i = 0; i < 3; i++) {
                    nr_SnrMin[i] = amsMetadata.NoiseReductionAmsSNRMin[i];
                    nr_SnrMax[i] = amsMetadata.NoiseReductionAmsSNRMax[i];
                    nr_GainMin[i] = amsMetadata.NoiseReductionAmsGainMin[i];
                }
            } else {
                for (uint i = 0; i < 3; i++) {
                    nr_SnrMin[i] = nrMetadata.SnrMin[i];
                    nr_SnrMax[i] = nrMetadata.SnrMax[i];
                    nr_GainMin[i] = nrMetadata.GainMin[i];
                }
            }

            // When compensation is enabled, its value is added to every set's SNR maximum;
            // otherwise the offset is zero.
            bool addCompensation = amsMetadata.NoiseReduction_add_ASIC_AGC_Compensation_SNRMax;
            double nr_SNR_MAX_COMP = 0; ;
            if (addCompensation) {
                nr_SNR_MAX_COMP = amsMetadata.NoiseReduction_add_to_AMS_SNR_MAX;
            } else { nr_SNR_MAX_COMP = 0.0; }

            // The stored values are halved before conversion. With -7, 2 and -6 the halves are
            // -3.5, 1 and -3, giving slope 3 / 4.5 = 0.667, suppression -3 and Mi 1 plus the
            // compensation.
            for (int i = 0; i < 3; i++) {
                nr_Parameters_Slope[i] = NRASICtoDSP_SNRMin(nr_SnrMin[i] / 2, nr_SnrMax[i] / 2, nr_GainMin[i] / 2);
                nr_Parameters_Suppression[i] = NRASICtoDSP_GainMin(nr_GainMin[i] / 2);
                nr_Parameters_Mi[i] = NRASICtoDSP_SNRMax(nr_SnrMax[i] / 2, nr_SNR_MAX_COMP);
            }

            // Each of the nine bands copies the three parameters of its selected set, so bands
            // sharing a set get identical noise reduction values.
            for (uint ix = 0; ix < 9; ix++) {
                int ams_no = ams_sel[ix];
                bank.NrParameters_Mi[ix].Set(nr_Parameters_Mi[ams_no]);
                bank.NrParameters_Slope[ix].Set(nr_Parameters_Slope[ams_no]);
                bank.NrParameters_Suppression[ix].Set(nr_Parameters_Suppression[ams_no]);
            }

            #endregion

            #region FB parameters

            // Feedback manager step, leakage and shift are fixed constants for every setting.
            bank.FbmStep.Set(0.000732421875);
            bank.FbmLeakage.Set(0.999755859375);
            bank.FbmShift.Set(12);

            #endregion

            #region FBM prefilter    

            // Only tap 3 of the eight prefilter coefficients is non-zero.
            bank.FbmPrefilter_Coef[7].Set(0.0);
            bank.FbmPrefilter_Coef[6].Set(0.0);
            bank.FbmPrefilter_Coef[5].Set(0.0);
            bank.FbmPrefilter_Coef[4].Set(0.0);
            bank.FbmPrefilter_Coef[3].Set(0.6923);
            bank.FbmPrefilter_Coef[2].Set(0.0);
            bank.FbmPrefilter_Coef[1].Set(0.0);
            bank.FbmPrefilter_Coef[0].Set(0.0);

            #endregion

            #region algs

            // Swift is switched on for every setting, and the EAS and EMS flags mirror the
            // stimulation modes used for the delays and clock.
            bank.Alg_Eas.Set(acousticMode);
            bank.Alg_Ems.Set(stmHasEms);
            bank.Alg_Swift.Set(true);

            // Compressor, noise reduction and feedback manager only follow the metadata when some
            // stimulation is active; otherwise all three are forced off.
            if (acousticMode || stmHasEms) {
                bool compressor_on = amsMetadata.CompressorOperationMode;
                bank.Alg_Compressor.Set(compressor_on);

                switch (amsMetadata.NoiseReductionOperationMode) {
                    case AmsNrOperationMode.Off:
                        bank.Alg_Nr.Set(false);
                        break;

                    case AmsNrOperationMode.On:
                        bank.Alg_Nr.Set(true);
                        break;

                    // This mode follows the general noise reduction mode and turns on only when
                    // that is On. A mode value outside the three cases leaves Alg_Nr as it was.
                    case AmsNrOperationMode.SyncToAsicNr:
                        bank.Alg_Nr.Set(nrMetadata.OperationMode == NrOperationMode.On);
                        break;
                }

                bool fbm_on = amsMetadata.FeedbackManagerOperationMode;
                bank.Alg_Fbm.Set(fbm_on);
            } else {
                bank.Alg_Compressor.Set(false);
                bank.Alg_Nr.Set(false);
                bank.Alg_Fbm.Set(false);
            }
            #endregion
        }

        /// <summary>
        /// Chooses bank.Frequency from the stimulation modes, microphone shaping filter,
        /// beam-forming and wind noise modes, feedback manager and streaming flag. The minimising
        /// branch picks the lowest value the active features allow, while the other branch uses 9,
        /// raised to 12 when the feedback manager runs with stimulation. Combinations without a
        /// configuration throw InvalidOperationException.
        /// </summary>
        private static void AssembleDspClockFrequency(int settingNumber,
                                                      DspSettingDefaultsMetadata defMetadata,
                                                      DspSettingAcousticMechanicalStimulationMetadata amsMetadata,
                                                      DspSettingBeamFormingMetadata bfMetadata,
                                                      DspSettingWindNoiseReductionMetadata wnrMetadata,
                                                      DspSettingDataLoggingMetadata dlMetadata,
                                                      DspSettingMicrophoneShapingFilterMetadata msfMetadata,
                                                      DspSettingSignalClassificationMetadata scMetadata,
                                                      StimulationMetadata stmMetadata,
                                                      DspSettingParameterSet bank) {
            bool minimizeDspClockFrequencies = defMetadata.MinimizeDspClockFrequencies;

            bool acousticMode = amsMetadata.AcousticStimulationOperationMode;
            bool stmHasEms = stmMetadata.EmsMode != StmEmsMode.None;

            MsfOperationMode msfMode = msfMetadata.OperationMode;

            bool scSwitching = scMetadata.Switching;
            if (settingNumber == 0) { // no switching in DSP setting 0
                scSwitching = false;
            }

            var scSwitchingMode = scMetadata.SwitchingMode;

            var wnrMode = wnrMetadata.Mode;
            var bfMode = bfMetadata.OperationMode;

            // With switching on, the configured beam-forming mode is replaced: Aggressive
            // switching assumes AutoAbf, any other switching mode Natural. Wind noise reduction is
            // assumed Mild unless it is left independent. These overrides live only in locals and
            // only affect the clock choice.
            if (scSwitching) {
                bfMode = (scSwitchingMode == ScSwitchingMode.Aggressive)
                            ? BfOperationMode.AutoAbf
                            : BfOperationMode.Natural;

                if (!scMetadata.LeaveWnrIndependent) {
                    wnrMode = WnrMode.Mild;
                }
            }

            bool feedbackMode = amsMetadata.FeedbackManagerOperationMode;
            bool ignoreDlCoil = dlMetadata.IgnoreDlCoil;
            bool ignoreDigitalStreaming = defMetadata.IgnoreDigitalStreaming;

            if (minimizeDspClockFrequencies) {
                // No stimulation: Omni and Natural count as the light beam-forming modes. Ignoring
                // streaming gives 6 or 7; otherwise 7 suffices unless a directional mode runs with
                // wind noise reduction, which needs 9.
                if (!acousticMode && !stmHasEms) {
                    if (ignoreDigitalStreaming) {
                        if (bfMode == BfOperationMode.Omni || bfMode == BfOperationMode.Natural) {
                            bank.Frequency.Set(6);
                        } else {
                            bank.Frequency.Set(7);
                        }
                    } else {
                        if ((bfMode == BfOperationMode.Omni || bfMode == BfOperationMode.Natural) ||
                            wnrMode == WnrMode.Off) {
                            bank.Frequency.Set(7);
                        } else {
                            bank.Frequency.Set(9);
                        }
                    }
                } else if (acousticMode && !stmHasEms && msfMode != MsfOperationMode.OFF) {
                    // Acoustic stimulation with the filter on: the feedback manager needs 12.
                    // Without it, 9 is needed only when streaming counts and a directional mode
                    // runs with wind noise reduction; a light mode with streaming ignored gets 6;
                    // everything else, such as a directional mode with streaming ignored, gets 7.
                    if (feedbackMode) {
                        bank.Frequency.Set(12);
                    } else {
                        if (!ignoreDigitalStreaming &&
                            (bfMode != BfOperationMode.Omni && bfMode != BfOperationMode.Natural) && wnrMode != WnrMode.Off) {
                            bank.Frequency.Set(9);
                        } else {
                            if ((bfMode == BfOperationMode.Omni || bfMode == BfOperationMode.Natural) && ignoreDigitalStreaming) {
                                bank.Frequency.Set(6);
                            } else {
                                bank.Frequency.Set(7);
                            }
                        }
                    }
                } else if (acousticMode && !stmHasEms && msfMode == MsfOperationMode.OFF) {
                    // With the filter off, the DL coil must be ignored, or the method throws
                    // before setting any frequency.
                    if (!ignoreDlCoil) {
                        throw new InvalidOperationException(
                            "DSP setting AMS module: DL-Coil status evaluation is not expected in hearing-aid-only mode");
                    }

                    // The streaming flag plays no part here: directional beam forming with wind
                    // noise reduction needs 9, or 11 with the feedback manager; otherwise 7, or 9
                    // with the feedback manager.
                    if (wnrMode != WnrMode.Off &&
                        bfMode != BfOperationMode.Omni && bfMode != BfOperationMode.Natural) {
                        if (feedbackMode) {
                            bank.Frequency.Set(11);
                        } else {
                            bank.Frequency.Set(9);
                        }
                    } else {
                        if (feedbackMode) {
                            bank.Frequency.Set(9);
                        } else {
                            bank.Frequency.Set(7);
                        }
                    }
                } else if (!acousticMode && stmHasEms && msfMode != MsfOperationMode.OFF) {
                    // Mechanical stimulation with the filter on follows the same rules as the
                    // acoustic case with the filter on.
                    if (feedbackMode) {
                        bank.Frequency.Set(12);
                    } else {
                        if (!ignoreDigitalStreaming &&
                            (bfMode != BfOperationMode.Omni && bfMode != BfOperationMode.Natural) && wnrMode != WnrMode.Off) {
                            bank.Frequency.Set(9);
                        } else {
                            if ((bfMode == BfOperationMode.Omni || bfMode == BfOperationMode.Natural) &&
                                ignoreDigitalStreaming) {
                                bank.Frequency.Set(6);
                            } else {
                                bank.Frequency.Set(7);
                            }
                        }
                    }
                } else {
                    // Reached for acoustic plus mechanical stimulation and also for mechanical
                    // stimulation with the filter off.
                    throw new
                        InvalidOperationException("DSP setting AMS module: No DSP clock configuration available for acoustic *and* mechanic stimulation");
                }
            } else {
                // Without minimisation only the stimulation mode and feedback manager matter: 9 by
                // default and 12 when the feedback manager runs with either stimulation mode;
                // without stimulation the feedback flag has no effect.
                if (!acousticMode && !stmHasEms) {
                    bank.Frequency.Set(9);
                } else if (acousticMode && !stmHasEms && msfMode != MsfOperationMode.OFF) {
                    bank.Frequency.Set(9);

                    if (feedbackMode) {
                        bank.Frequency.Set(12);
                    }
                } else if (acousticMode && !stmHasEms && msfMetadata.OperationMode == MsfOperationMode.OFF) {
                    bank.Frequency.Set(9);

                    // Unlike the minimising branch, Frequency is already set to 9 when this check
                    // throws.
                    if (!ignoreDlCoil) {
                        throw new InvalidOperationException("DL-Coil status evaluation is not expected in HA-only mode");
                    }

                    if (feedbackMode) {
                        bank.Frequency.Set(12);
                    }
                } else if (!acousticMode && stmHasEms && msfMode != MsfOperationMode.OFF) {
                    bank.Frequency.Set(9);

                    if (feedbackMode) {
                        bank.Frequency.Set(12);
                    }
                } else {
                    throw new
                        InvalidOperationException("No DSP clock configuration available for acoustic *and* mechanic stimulation");
                }
            }
        }

        #region AttackTimeConstToCoeff

        // ------------------------------------------------------------------------
        //     lookup table for mapping #ACoef values to time constant values
        private static readonly double[] AttackTable_ms = new double[] { 0.0, 2.77, 3.57, 4.77, 5.97, 6.77, 7.17, 8.77, 9.57,
      10.77, 11.57, 13.17, 14.77, 15.57, 18.77, 21.97, 23.17, 26.77, 29.17, 31.57, 36.37, 41.57, 46.37,
      51.17, 61.97, 73.17, 90.77, 120.37 };

        /// <summary>
        /// Coefficients paired index by index with AttackTable_ms; both arrays hold 28 entries,
        /// matching the count given to Interp1, and the coefficient falls as the time constant
        /// grows.
        /// </summary>
        private static readonly double[] AttackTable_alpha = new double[] { 0.17607746571302407, 0.1163792610168457, 0.09913790225982666,
      0.0754309892654419, 0.05603444576263428, 0.04310333728790283, 0.03232753276824951, 0.030172348022460938, 0.028017163276672363, 0.02586197853088379,
      0.02155160903930664, 0.019396543502807617, 0.017241358757019043, 0.015086174011230469, 0.012930989265441895, 0.01077580451965332, 0.009698152542114258,
      0.008620619773864746, 0.007542967796325684, 0.006465435028076172, 0.0059604644775390625, 0.005364418029785156, 0.00476837158203125, 0.004172325134277344,
      0.0035762786865234375, 0.0029802322387695312, 0.002384185791015625, 0.0017881393432617188 };

        /// <summary>
        /// Maps an attack time in ms to a coefficient by linear interpolation, e.g. 3.17 ms,
        /// halfway between 2.77 and 3.57, gives about 0.10776; times at or below 0 give about
        /// 0.17608 and at or above 120.37 about 0.00179.
        /// </summary>
        private static double AttackTimeConstToCoeff(double tc) {
            double coef = Interp1(28, AttackTable_ms, AttackTable_alpha, tc);
            return coef;
        }

        // ---------------------------------------------------------------
        //   lookup table for mapping #AMO values to time constant values
        private static readonly double[] ReleaseTable_ms = new double[] { 0.0, 53.2, 54.8, 56.0, 57.6, 58.8, 60.4, 62.0, 64.0, 66.4, 68.0,
      70.4, 72.8, 74.8, 76.8, 80.4, 82.8, 84.8, 87.2, 89.2, 92.4, 93.6, 97.2, 102.0, 103.6, 108.8, 112.4, 115.2, 121.6, 126.4,
      131.6, 138.8, 145.6, 154.8, 165.6, 174.8, 187.6, 204.0, 221.6, 246.0, 272.4, 307.6, 356.0, 422.4, 464.0, 517.2, 585.6, 676.0, 976.0 };


        /// <summary>
        /// Coefficients paired index by index with ReleaseTable_ms; both arrays hold 49 entries,
        /// matching the count passed in ReleaseTimeConstToCoeff.
        /// </summary>
        private static readonly double[] ReleaseTable_beta = new double[] { 0.22103685140609786, 0.103179931640625, 0.09963536262512207,
      0.09609091281890869, 0.09254646301269531, 0.09077417850494385, 0.08722972869873047, 0.08368515968322754, 0.08014070987701416, 0.07659626007080078,
      0.07482397556304932, 0.07127952575683594, 0.06773495674133301, 0.06419050693511963, 0.062418222427368164, 0.058873772621154785, 0.05710148811340332,
      0.055329322814941406, 0.05355703830718994, 0.05178475379943848, 0.05001258850097656, 0.0482403039932251, 0.04646801948547363, 0.04469585418701172,
      0.042923569679260254, 0.04115128517150879, 0.039379119873046875, 0.03760683536529541, 0.035834550857543945, 0.03406238555908203, 0.032290101051330566,
      0.0305178165435791, 0.028745651245117188, 0.026973366737365723, 0.025201082229614258, 0.023428916931152344, 0.02165663242340088, 0.019884347915649414,
      0.0181121826171875, 0.016339898109436035, 0.01456761360168457, 0.012795448303222656, 0.011023163795471191, 0.009250879287719727, 0.00836479663848877,
      0.0074787139892578125, 0.006592512130737305, 0.005706429481506348, 0.003934144973754883 };

        /// <summary>
        /// Same interpolation for release times, clamped to about 0.22104 at 0 ms and about 0.00393
        /// from 976 ms on; a time that hits a table point, such as 53.2 ms, returns that point's
        /// value exactly.
        /// </summary>
        private static double ReleaseTimeConstToCoeff(double tc) {
            double coef = Interp1(49, ReleaseTable_ms, ReleaseTable_beta, tc);
            return coef;
        }

        #endregion

        #region NRASICtoDSP
        /// <summary>
        /// Turns the halved SNR range and minimum gain into a slope, the negated gain divided by
        /// the SNR span: -3 over a span from -3.5 to 1 gives 0.667. Equal SNR limits make the
        /// double division yield infinity or NaN rather than throw.
        /// </summary>
        private static double NRASICtoDSP_SNRMin(double nr_SnrMin, double nr_SnrMax, double nr_GainMin) {
            double nr_SnrMin_dsp = -1.0 * (nr_GainMin / (nr_SnrMax - nr_SnrMin));
            return nr_SnrMin_dsp;
        }

        /// <summary>
        /// Adds the compensation offset to the halved SNR maximum.
        /// </summary>
        private static double NRASICtoDSP_SNRMax(double nr_SnrMax, double nr_SNR_MAX_COMP) {
            double nr_SnrMax_dsp = nr_SnrMax + nr_SNR_MAX_COMP;
            return nr_SnrMax_dsp;
        }

        /// <summary>
        /// Passes the halved minimum gain through unchanged.
        /// </summary>
        private static double NRASICtoDSP_GainMin(double nr_GainMin) {
            double nr_GainMin_dsp = nr_GainMin;
            return nr_GainMin_dsp;
        }

        /// <summary>
        /// Linear interpolation over the first N points of x and y, which requires x ascending;
        /// inputs outside the range clamp to the end values instead of extrapolating.
        /// </summary>
        private static double Interp1(int N, double[] x, double[] y, double xi) {
            double yi;

            if (xi <= x[0]) {
                yi = y[0];
            } else if (xi >= x[N - 1]) {
                yi = y[N - 1];
            } else {
                int index = 0;
                // Advances until xi lies below x[index + 1]; index stops at N - 2, so index + 1
                // stays in range.
                while ((xi >= x[index + 1]) && index < (N - 2)) {
                    index += 1;
                }

                // Straight-line value between the two bracketing points, which needs neighbouring
                // x values to differ. A NaN xi fails every comparison above, reaches here with
                // index 0 and yields NaN.
                yi = y[index] + ((xi - x[index]) * (y[index + 1] - y[index]) / (x[index + 1] - x[index]));
            }

            return yi;
        }
        #endregion

        #region create_ams_sel

        /// <summary>
        /// Derives each band's parameter set from the noise reduction set selection of the 12
        /// filter-bank channels: it finds the upper frequency where each set ends, then gives each
        /// band the lowest set whose upper frequency reaches the band's edge.
        /// </summary>
        private static void create_ams_sel(int[] ams_sel, DspSystemAcousticMechanicalStimulationMetadata amsSysMetadata, FilterBankMetadata fbankMetadata, NoiseReductionMetadata nrMetadata) {
            double[] ams_max = new double[3];

            /* ams_s e t _ i n d e x  variable indicates how many sets are there. As default, it's 1.
             This is changed, if user chooses to use up to 3 sets independently. 
            */
            uint ams_set_index = 0;
            uint is_set_0_used = 0;
            uint is_set_2_used = 0;
            const uint ams_set_ending = 12 - 1;
            double[] fb_freq_min = new double[12];
            double[] fb_freq_max = new double[12];
            uint[] nr_set_sel = new uint[12];

            // binToBand gives the number of FFT bins aggregated into each of the nine bands for
            // the system's operation mode.
            var binToBand = DspSystemAcousticMechanicalStimulationModule.GetBinToBandAggregation(amsSysMetadata.OperationMode);

            // Center-frequency of FFT-based QCC analysis filter-bank
            double ams_bin_bandwith = 312.5; // 62.5 * 5 = 312.5

            // Each entry is the running bin count up to and including that band times 312.5, so it
            // is the band's upper bin edge: counts 2 and 3 give 625 for band 0 and 1562.5 for band
            // 1.
            var ams_bin_start_freq = new double[9];
            int current_bin_start = 0;
            for (int band_no = 0; band_no < 9; band_no++) { // count through bands
                current_bin_start += binToBand[band_no];
                ams_bin_start_freq[band_no] = (current_bin_start * ams_bin_bandwith);

            }

            // decode sets to arrays
            for (int fb_channel = 0; fb_channel < 12; fb_channel++) {
                // Copies the channel edges and set selections; each metadata array is read at
                // indices 0 to 11.
                fb_freq_min[fb_channel] = fbankMetadata.MinimumFrequency[fb_channel];
                fb_freq_max[fb_channel] = fbankMetadata.MaximumFrequency[fb_channel];
                nr_set_sel[fb_channel] = nrMetadata.SetSel[fb_channel];
            }

            // Scans channels in order to build ams_max, the upper frequency of each set. With
            // selections 0,0,0,0,1,1,1,1,2,2,2,2 the first branch records channel 3's maximum for
            // set 0 and channel 7's for set 1, and at channel 11 the second branch records channel
            // 10's maximum for set 2.
            for (int fb_channel = 0; fb_channel < 12; fb_channel++) {
                if (nr_set_sel[fb_channel] == 1) { is_set_0_used = 1; }
                if (nr_set_sel[fb_channel] == 2) { is_set_2_used = 1; }

                //go through sets, and define frequencies
                if (fb_channel < ams_set_ending &&
                    nr_set_sel[fb_channel + 1] != nr_set_sel[fb_channel] &&
                    nr_set_sel[fb_channel] == ams_set_index) {
                    // A set ends where the next channel selects a different set, provided it is
                    // the set currently tracked.
                    ams_max[ams_set_index] = fb_freq_max[fb_channel];
                    ams_set_index += 1;

                } else if (fb_channel == ams_set_ending &&
                           ams_set_index == 2) {
                    // On the last channel set 2 takes its upper limit from channel 10's maximum,
                    // not channel 11's.
                    ams_max[ams_set_index] = fb_freq_max[ams_set_ending - 1];

                } else if (fb_channel < ams_set_ending &&
                           ams_set_index != 2 && //2 is max amount of sets
                           ams_set_index < nr_set_sel[fb_channel]) {
                    // Moves the tracked index forward when a channel already selects a higher set,
                    // without recording a limit for the set skipped.
                    ams_set_index += 1;

                } else if (fb_channel == ams_set_ending &&
                           is_set_2_used == 0 &&
                           is_set_0_used == 1) {
                    // If a selection of 1 appeared but none of 2, set 1 gets channel 10's maximum
                    // on the last channel.
                    ams_max[1] = fb_freq_max[ams_set_ending - 1];
                }
            }

            //in case of ignorence of set 0 and 2, all sets are the same.
            var NumericComparer = new FloatComparer(2.220446049250313e-16, FloatComparer.ComparisonMethod.Relative, double.Epsilon);
            // If all three upper limits match, including when none were recorded and all stay 0
            // (as when every channel selects 0), every band takes channel 0's selection.
            if (NumericComparer.Equal(ams_max[0], ams_max[1]) && NumericComparer.Equal(ams_max[1], ams_max[2])) {
                for (uint ix = 0; ix < 9; ix++) {
                    ams_sel[ix] = (int)nr_set_sel[0];
                }
            } else { // otherwise define the ams_sel
                var ams_max_start_diff = new double[9];
                for (int ix = 0; ix < 9; ix++) {
                    ams_max_start_diff[ix] = 0.0;
                }

                // Sets are applied from 2 down to 0, so a lower set overwrites a higher one
                // wherever its limit also covers the band. With limits 1000, 3000 and 6000, a band
                // edge of 2500 ends as set 1 and 937.5 as set 0; bands no limit covers keep the 0
                // the array was created with.
                for (int ams_no = 2; ams_no >= 0; ams_no--) {
                    for (int set_no = 0; set_no < 9; set_no++) {
                        ams_max_start_diff[set_no] = ams_bin_start_freq[set_no] - ams_max[ams_no];
                    }
                    for (int band_no = 0; band_no < 9; band_no++) {
                        if (NumericComparer.LessEqual(ams_max_start_diff[band_no], 0)) {
                            ams_sel[band_no] = ams_no;
                        } else if (band_no == 9 - 1 && NumericComparer.LessEqual(ams_max_start_diff[band_no - 1], 0)) {
                            // The last band also follows band 7, taking the set whenever band 7's
                            // edge is covered even if its own edge is not.
                            ams_sel[band_no] = ams_no;
                        }
                    }
                    for (int set_no = 0; set_no < 9; set_no++) {
                        ams_max_start_diff[set_no] = 0.0;
                    }
                }
            }
        }
        #endregion
    }
}
