using System;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    // ==========================================================================
    // DSP setting defaults module
    // ==========================================================================
    internal class DspSettingDefaultsModule
    {
        // ---------------------------------------------------------------------
        // MEMBER FUNCTIONS
        // ---------------------------------------------------------------------
        internal static void Assemble(DspSettingDefaultsMetadata metadata, 
                                      DspSystemDefaultsMetadata sysDefMetadata,
                                      DspSettingInternals internals, 
                                      DspSettingParameterSet bank)
        {
            // Read some information from DSP system bank
            //
            bool me1550NotOpus4 = sysDefMetadata.Me1550NotOpus4;
            // An Me1550 processor with Opus3Legacy set is rejected before anything is written, so
            // the bank is never left half filled by this check.
            bool opus3Legacy = sysDefMetadata.Opus3Legacy;

            // Check for valid input
            if (me1550NotOpus4 == true && opus3Legacy == true) 
            {
                String s = "DSP setting defaults module: Opus3Legacy switch (in DSP system bank) " + 
                            "must be false for Me1550 processors.";
                throw new System.ArgumentException(s);
            }            

            // Write alpha/beta array
            //
            for (int j = 0; j < bank.AlphaBeta_Alpha.Length; j++)
            {
                // The same alpha and beta pair goes into every slot, so the loop bound follows the
                // alpha array and assumes the beta array is at least as long.
                bank.AlphaBeta_Alpha[j].Set(0.03427267074584961);
                bank.AlphaBeta_Beta[j].Set(0.0095367431640625);
            }

            // Write compressor expansion and compression thresholds
            //set in CompressorModule
            for (int j = 0; j < bank.CompressorSet_ExpansionThreshold.Length; j++)
            {
                // Placeholder thresholds and zero ratios and gain; the compressor values are set
                // elsewhere, so these only hold if nothing later overwrites them.
                bank.CompressorSet_ExpansionThreshold[j].Set(-50.0);
                bank.CompressorSet_ExpansionRatio[j].Set(0.0);
                bank.CompressorSet_CompressionThreshold[j].Set(-30.0);
                bank.CompressorSet_CompressionRatio[j].Set(0.0);
                bank.CompressorSet_MaximumGain[j].Set(0.0);                
            }

            // All maxpows are zero by default
            for (int j = 0; j < bank.MaximumAllowedOutpow_Bin.Length; j++)
            {
                // A zero maximum output power in every bin is the default until a later module
                // fills real limits.
                bank.MaximumAllowedOutpow_Bin[j].Set(0.0);
            }

            //Preamp settings (+6dB)
            bank.InputPreamps_Ai3.Set(0);  // CI/current source
            // Preamp codes are enum steps, not decibels; the telecoil code on Ai0 is replaced
            // below when factory settings are not generated.
            bank.InputPreamps_Ai2.Set(3);  // internal diff reference (connect to BTE2 mic3?)
            bank.InputPreamps_Ai1.Set(3);  // external diff reference (default connected to BTE2 mic3)
            bank.InputPreamps_Ai0.Set(1);  // T-coil (Boost ON + Preamp 12dB = 21dB total (remember send -3 dB commands))

            //Calibration index
            bank.CalibrationIndex_OutputIndex.Set(0);
            bank.CalibrationIndex_InputIndex.Set(0);

            // Input order defines connect string to multiplexer and ABF in/out switch
            //fixed in ControlFlow
            bank.InputOrder_D.Set(0);
            // A, B, C and D map to the multiplexer inputs 1, 2, 3 and 0; the Me1550 branch below
            // may swap A and B.
            bank.InputOrder_C.Set(3);            
            bank.InputOrder_B.Set(2);
            bank.InputOrder_A.Set(1);
            
            // Inputs weights must have a value (function that makes sure the weights are less than one)
            double weight = 0.999755859375; //2^(-0.0004578)
            // The standard weight is 1 - 2^(-12) = 0.999755859375, the largest value below one, so
            // mixed inputs never reach full scale; only A (mic) and D (telecoil) start on.
            bank.Input_Weight_A_Accessory.Set(0.0);            
            bank.Input_Weight_A_Standard.Set(weight);
            bank.Input_Weight_B_Accessory.Set(0.0);
            bank.Input_Weight_B_Standard.Set(0.0);
            bank.Input_Weight_C_Accessory.Set(0.0);            
            bank.Input_Weight_C_Standard.Set(0.0);            
            bank.Input_Weight_D_Accessory.Set(0.0);
            bank.Input_Weight_D_Standard.Set(weight);

            // Classification weights mirror the audio input weights; the signal classification
            // module later overwrites the standard ones.
            bank.ClassificationInput_Weight_A_Accessory.Set(0.0);            
            bank.ClassificationInput_Weight_A_Standard.Set(weight);
            bank.ClassificationInput_Weight_B_Accessory.Set(0.0);
            bank.ClassificationInput_Weight_B_Standard.Set(0.0);
            bank.ClassificationInput_Weight_C_Accessory.Set(0.0);            
            bank.ClassificationInput_Weight_C_Standard.Set(0.0);            
            bank.ClassificationInput_Weight_D_Accessory.Set(0.0);        
            bank.ClassificationInput_Weight_D_Standard.Set(weight);

            // Directional microphone (ABF) and future binaural steering parameters
            bank.AbfDelay_BackInt.Set(2);
            bank.AbfDelay_FrontInt.Set(1);
            bank.AbfDelay_FrontMic.Set(1);
            // Delays are in whole samples; the back path is one sample longer than the front for
            // the directional (ABF) beamformer.
            bank.AbfAp.Set(0.9848799705505371);                     // 0.979498 in DspStep7
            bank.FbfDelay_BackInt.Set(1);
            bank.FbfDelay_BackMic.Set(1);
            // 1 - 2^(-21) is the closest value below one, so a weight of one is held just under
            // full scale.
            bank.BfFrontWeight.Set(0.9999998807907104);             // (1-2^(-21))
            bank.FbfFrontWeightOmni.Set(0.9999998807907104);        // (1-2^(-21))
            bank.BfBackWeight.Set(0.9999998807907104);              // (1-2^(-21))
            bank.AbfActivatorPwrWeight.Set(0.5);                    // 2^(-1) value is replaced in NoiseManagement module (but still saved in database?)
            bank.BfPreemphasisCoef.Set(0.8999999761581421);         // (1-0.1) 6 dB boost at 1500 Hz
            bank.AbfActivatorPowerThreshold.Set(-120.0);
            bank.AbfActivatorMiThreshold.Set(-120.0);      
            // -6.02 dB is 20*log10(0.5), which offsets the level step when switching from ABF to
            // omni.
            bank.AbfAbfToOmniVolumeCorrection.Set(-6.0206146240234375);  //  -20*log10(2)           
            
            // General algorithm switches
            bank.Alg_IgnoreUart.Set(false);
            // Every feature starts off except PCM trigger, the legacy compressor and Swift; the
            // branch below turns the compressor off and TCO, ASIC NR and ASIC TR on.
            bank.Alg_ClassificationHighSilence.Set(false);
            bank.Alg_ClassificationFast.Set(false);
            bank.Alg_ClassificationSwitching.Set(false);
            bank.Alg_ClassificationLogging.Set(false);
            bank.Alg_Ems.Set(false);
            bank.Alg_Eas.Set(false);
            bank.Alg_Wnr.Set(false);
            bank.Alg_WnrExclusive.Set(false);
            bank.Alg_PcmTrigger.Set(true);
            bank.Alg_AsicTr.Set(false);
            bank.Alg_AsicNr.Set(false);
            bank.Alg_Tco.Set(false);
            bank.Alg_IgnoreDlCoil.Set(false);
            bank.Alg_Compressor.Set(true);
            bank.Alg_Abfautopowpos.Set(false);
            bank.Alg_PowestWeightcurve.Set(false);
            bank.Alg_Swift.Set(true);
            bank.Alg_Ltpowest.Set(false);
            bank.Alg_Fbm.Set(false);
            bank.Alg_Bf.Set(0);
            bank.Alg_Vcposition.Set(false);
            bank.Alg_Nr.Set(false);

            // Noise suppressor
            bank.FbmStep.Set(0.000732421875);     
            bank.FbmLeakage.Set(0.999755859375);  
            bank.FbmShift.Set(12);                

            // Filter pre-emphasis (3 dB/octave above 650 Hz) 
            // (1-(sin(0.5 * w)))'/(1+(sin(0.5 * w)))'
            bank.FbmPrefilter_Coef[7].Set(-0.10961270332336426);
            // The eight taps are symmetric (0 with 7, 1 with 6, and so on), which gives a
            // linear-phase FIR.
            bank.FbmPrefilter_Coef[6].Set(0.09601986408233643);
            bank.FbmPrefilter_Coef[5].Set(0.14502406120300293);
            bank.FbmPrefilter_Coef[4].Set(0.21470272541046143);
            bank.FbmPrefilter_Coef[3].Set(0.21470272541046143);
            bank.FbmPrefilter_Coef[2].Set(0.14502406120300293);
            bank.FbmPrefilter_Coef[1].Set(0.09601986408233643);
            bank.FbmPrefilter_Coef[0].Set(-0.10961270332336426);

            // Smooth volume 
            bank.VolumeStep.Set(1.0);
            // Volume limits and start are all zero, so the smooth volume has no range until a
            // fitting sets one.
            bank.VolumeMaxMinStart_Max.Set(0);
            bank.VolumeMaxMinStart_Min.Set(0);
            bank.VolumeMaxMinStart_Start.Set(0);

            // Datalogging thresholds
            bank.DatalogVolumeRange_Threshold[0].Set(1);
            // Both datalog threshold tables hold the plain steps 1 to 8 by default.
            bank.DatalogVolumeRange_Threshold[1].Set(2);
            bank.DatalogVolumeRange_Threshold[2].Set(3);
            bank.DatalogVolumeRange_Threshold[3].Set(4);
            bank.DatalogVolumeRange_Threshold[4].Set(5);
            bank.DatalogVolumeRange_Threshold[5].Set(6);
            bank.DatalogVolumeRange_Threshold[6].Set(7);
            bank.DatalogVolumeRange_Threshold[7].Set(8);

            bank.DatalogThrRange_Thresholds[0].Set(1);
            bank.DatalogThrRange_Thresholds[1].Set(2);
            bank.DatalogThrRange_Thresholds[2].Set(3);
            bank.DatalogThrRange_Thresholds[3].Set(4);
            bank.DatalogThrRange_Thresholds[4].Set(5);
            bank.DatalogThrRange_Thresholds[5].Set(6);
            bank.DatalogThrRange_Thresholds[6].Set(7);
            bank.DatalogThrRange_Thresholds[7].Set(8);

            // Wind lowpass filters (23% of a low pass)
            bank.WindLowpassFilter_Coef[0].Set(0.118399977684021);
            // The eight coefficients rise monotonically from about 0.118 to 0.850.
            bank.WindLowpassFilter_Coef[1].Set(0.25520002841949463);
            bank.WindLowpassFilter_Coef[2].Set(0.3999999761581421);
            bank.WindLowpassFilter_Coef[3].Set(0.5407999753952026);
            bank.WindLowpassFilter_Coef[4].Set(0.6663999557495117);
            bank.WindLowpassFilter_Coef[5].Set(0.7655999660491943);
            bank.WindLowpassFilter_Coef[6].Set(0.8279999494552612);
            bank.WindLowpassFilter_Coef[7].Set(0.8503999710083008);

            // Other wind noise reduction parameters
            bank.WindLowpassFilterLeftShift.Set(-3);
            bank.WindLowpassDamping.Set(0.0);
            bank.WindRelease.Set(0.999817967414856);
            bank.WindAttack.Set(0.9978510141372681);
            bank.WindDetectionSensitivity.Set(0.009999990463256836);

            // Noise reduction parameters
            for (int j = 0; j < bank.NrParameters_Mi.Length; j++)
            {
                // The same noise reduction curve goes into every band; the loop bound follows the
                // Mi array and assumes the other two arrays are as long.
                bank.NrParameters_Mi[j].Set(11.0);
                bank.NrParameters_Slope[j].Set(0.750030517578125);
                bank.NrParameters_Suppression[j].Set(-5.0);
            }

            // Noise floor alpha/beta
            for (int j = 0; j < bank.AlphaBetaMiFloor_Alpha.Length; j++)
            {
                // 2^(-5.08) is about 0.02957.
                bank.AlphaBetaMiFloor_Alpha[j].Set(0.029573678970336914);        // 1.0 * 2^(-5.08);
                bank.AlphaBetaMiFloor_Beta[j].Set(0.9999998807907104);
            }

            // PCM delay
            bank.PcmDelay_MsDelay.Set(0);
            bank.PcmDelay_CiDelay.Set(0);

            // Reload indices (signal classification switching)
            bank.SettingReloadIndices_Indices_SilenceOverdriveBackground_Background.Set(2);
            // These are the default reload slots; the signal classification module rewrites them
            // all when switching is on.
            bank.SettingReloadIndices_Indices_SilenceOverdriveBackground_Overdrive.Set(1);
            bank.SettingReloadIndices_Indices_SilenceOverdriveBackground_Silence.Set(0);
            bank.SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speechplusnoise.Set(5);
            bank.SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speaker.Set(4);
            bank.SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Music.Set(3);
            bank.SettingReloadIndices_Indices_Reserved1Reserved2_Reserved2.Set(1);
            bank.SettingReloadIndices_Indices_Reserved1Reserved2_Reserved1.Set(0);

            // CI filter coefficients for PCM, output = 2^(1) * b(z)/(1 - a(z)) * input, first-order
            // Note: Coef_1 must be in the range [-2, 2) due to 2 bits integer length in processor
            bank.PcmCiFilterFfCoefficients_Coef_2.Set(0.47976136207580566); //Equalizing numerator
            // The feedforward taps are 0.4798*(1, -2, 1), a highpass numerator; a coefficient of
            // -0.9595 stays inside the [-2, 2) range the processor can hold.
            bank.PcmCiFilterFfCoefficients_Coef_1.Set(-0.9595228433609009);   // b
            bank.PcmCiFilterFfCoefficients_Coef_0.Set(0.47976136207580566);   // a
            bank.PcmCiFilterFbCoefficients_Coef_2.Set(-0.4603424072265625); 
            bank.PcmCiFilterFbCoefficients_Coef_1.Set(0.9587032794952393);    // c
            // A left shift of 1 doubles the output, so the feedforward gain of 0.4798 becomes
            // about 0.96.
            bank.PcmCiFilterLeftShifts.Set(1);                    // 2^(L1)

            // Input power estimation alpha and beta arrays
            for (int j = 0; j < bank.InputExpanderPowerEstimation_Alpha.Length; j++)
            {
                // These are the pass-through defaults; the input expander module overwrites all
                // four slots.
                bank.InputExpanderPowerEstimation_Alpha[j].Set(0.9999998807907104);  // (1-2^(-21))
                bank.InputExpanderPowerEstimation_Beta[j].Set(0.02384471893310547);  // 2^(-5.39)
            }

            // Input expander transfer function (default is pass-through)
            for (int j = 0; j < bank.InputExpander_Gradient.Length; j++)
            {
                // Zero gradient and zero offset make the input expander a unity pass-through until
                // it is configured.
                bank.InputExpander_Gradient[j].Set(0.0);
            }
            for (int j = 0; j < bank.InputExpander_Offset.Length; j++)
            {
                bank.InputExpander_Offset[j].Set(0.0);
            }

            // Power estimation decision thresholds (default is zero)
            for (int j = 0; j < bank.DatalogPowestThresholds_Threshold.Length; j++)
            {
                // Power estimation thresholds are zeroed so datalogging has no decision points
                // until it is configured.
                bank.DatalogPowestThresholds_Threshold[j].Set(0);
            }

            // Datalogging power estimation smoothing coefficient
            bank.DatalogPowestSmoothingCoefficient.Set(0.00012814998626708984);        // 0.000125 in DspStep7

            // Voice control response frequency
            bank.Frequency.Set(6);

            // DSP setting defaults start here
            //
            if (!metadata.GenerateFactorySettings)
            {
                // NO OTO-/DL-TCO
                bank.Alg_Tco.Set(true);

                // No legacy TCO
                bank.Alg_Compressor.Set(false);                

                // ASIC NR and TR
                bank.Alg_AsicNr.Set(true);
                bank.Alg_AsicTr.Set(true);
                
                // TCO gain
                PreampGain tcPreampGain = metadata.TelecoilPreampGain;
                // The preamp gain is range-checked as an int so that boost steps can then be added
                // as whole codes.
                if ((int)tcPreampGain < (int)PreampGain.PGAIN_12DB ||
                    (int)tcPreampGain > (int)PreampGain.PGAIN_21DB)
                {
                    String s = "DSP setting defaults module: TelecoilPreampGain ("
                            + metadata.TelecoilPreampGain 
                            + ") is out of range [" 
                            + PreampGain.PGAIN_12DB + ", " 
                            + PreampGain.PGAIN_21DB + "].";

                    // An out-of-range telecoil preamp gain throws here, after the factory defaults
                    // above are already written into the bank.
                    throw new System.ArgumentOutOfRangeException("TelecoilPreampGain", s);
                }
                int tcSelectivePreampGain = (int)tcPreampGain;
                BoostGain tcBooster = metadata.TelecoilBooster;
                // Each 3 dB of boost adds one preamp code step, so 12 dB plus 9 dB of boost is the
                // 12 dB code plus 3. Boost values not listed, including OFF, add nothing.
                switch (tcBooster)
                {
                    case BoostGain.BOOSTGAIN_0DB:
                        // No action, same as case BOOSTGAIN_OFF.
                        tcSelectivePreampGain = tcSelectivePreampGain;
                        break;
                    case BoostGain.BOOSTGAIN_3DB:
                        tcSelectivePreampGain = tcSelectivePreampGain + 1;
                        break;
                    case BoostGain.BOOSTGAIN_6DB:
                        tcSelectivePreampGain = tcSelectivePreampGain + 2;
                        break;
                    case BoostGain.BOOSTGAIN_9DB:
                        tcSelectivePreampGain = tcSelectivePreampGain + 3;
                        break;
                    default:
                        // No action.
                        tcSelectivePreampGain = tcSelectivePreampGain;
                        break;
                }
                // The result may go past the PGAIN_21DB code, because only the gain before the
                // boost is checked.
                bank.InputPreamps_Ai0.Set(tcSelectivePreampGain);

                // TCO always off
                if (metadata.TelecoilAlwaysOff == true)
                {
                    // A zero weight removes the telecoil from the mix; the classification module
                    // reads this zero and drops D from classification too.
                    bank.Input_Weight_D_Standard.Set(0.0);
                }
                
                // Turn BLE streaming to SP off?
                if (metadata.IgnoreDigitalStreaming == true)
                {
                    // With this set the processor ignores the digital stream arriving on the UART.
                    bank.Alg_IgnoreUart.Set(true);
                }

                // Bravo DAI
                if (me1550NotOpus4)
                {
                    // Bravo DAI did not set any Opus4 features.
                    internals.Me1550NotOpus4 = me1550NotOpus4;

                    // Do not set weights according to EAR_SIDE_UNDEFINED.

                    // Put DAI on non-default ear?
                    if (sysDefMetadata.Me1550OnNonDefaultEar == true)
                    {
                        // Swapping A and B moves the mic and the DAI between the two multiplexer
                        // inputs.
                        bank.InputOrder_A.Set(2); //link mic1 make = DAI wireless 
                        bank.InputOrder_B.Set(1); //link DAI wireless = mic1 make
                    }

                    // For Bravo, set the selective (TCO) gains to values that make sense for DAI.
                    PreampGain daiPreampGain = metadata.Me1550DaiPreampGain;
                    // The DAI gain has the same range check and boost step mapping as the telecoil
                    // gain, but the result goes to Ai3.
                    if ((int)daiPreampGain < (int)PreampGain.PGAIN_12DB ||
                        (int)daiPreampGain > (int)PreampGain.PGAIN_21DB)
                    {
                        String s = "DSP setting defaults module: Me1550DaiPreampGain (" +
                        metadata.Me1550DaiPreampGain +
                        ") is out of range [" +
                        PreampGain.PGAIN_12DB + ", " +
                        PreampGain.PGAIN_21DB + "].";

                        throw new System.ArgumentOutOfRangeException("Me1550DaiPreampGain", s);
                    }
                    int daiSelectivePreampGain = (int)daiPreampGain;
                    BoostGain daiBooster = metadata.Me1550DaiBooster;
                    switch (daiBooster)
                    {
                        case BoostGain.BOOSTGAIN_0DB:
                            daiSelectivePreampGain = daiSelectivePreampGain;
                            break;
                        case BoostGain.BOOSTGAIN_3DB:
                            daiSelectivePreampGain = daiSelectivePreampGain + 1;
                            break;
                        case BoostGain.BOOSTGAIN_6DB:
                            daiSelectivePreampGain = daiSelectivePreampGain + 2;
                            break;
                        case BoostGain.BOOSTGAIN_9DB:
                            daiSelectivePreampGain = daiSelectivePreampGain + 3;
                            break;
                        default:
                            daiSelectivePreampGain = daiSelectivePreampGain;
                            break;
                    }
                    bank.InputPreamps_Ai3.Set(daiSelectivePreampGain);

                    // A previous version of this module (pre-2.0) was based on an old specification,
                    // which did not include MIX_INPUT_SIGNALS, but instead a fixed "DradeDor default" mixing where the weight of 
                    // input A (mic) was 100 % and the weight of input C (DI) was 0 %. To read this old construct from the DSP 
                    // wizard database, and to support users who are upgrading from 1.7, we derive the fixed values of A and C.
                    // For new users, the fitting software will send MIX_INPUT_SIGNALS (after having been set by the consultant). 
                    // Who ever sends the commands, the setting of these values must therefore be ISA-gated. It is handled in 
                    // ControlFlow for this version of ASP2.

                    // Store all weights.
                    bank.Input_Weight_A_Standard.Set(0.999755859375);  // mic           
                    // Only the mic is heard in standard mode; this replaces the telecoil weight on
                    // D set earlier.
                    bank.Input_Weight_B_Standard.Set(0.0);             // internal diff
                    bank.Input_Weight_C_Standard.Set(0.0);             // external diff or DAI
                    bank.Input_Weight_D_Standard.Set(0.0);             // TCO

                    bank.ClassificationInput_Weight_A_Standard.Set(0.999755859375);  // mic           
                    bank.ClassificationInput_Weight_B_Standard.Set(0.0);             // internal diff
                    bank.ClassificationInput_Weight_C_Standard.Set(0.0);             // external diff or DAI
                    bank.ClassificationInput_Weight_D_Standard.Set(0.0);             // TCO

                    MixInputSignals mixInputSignals = metadata.Me1550MixInputSignals;
                    // Levels are percentages, and 100 means full level. Only MICROPHONE or
                    // DIRECT_AUDIO_INPUT mutes the other source; any other value mixes both at
                    // 100.
                    double mixedMicLevelForDai_p = 100; // We must support cases where only MIC xor DAI are mixed.
                    double mixedDaiLevelForMic_p = 100; // We must support cases where only MIC xor DAI are mixed.
                    switch (mixInputSignals)
                    {
                        case MixInputSignals.MICROPHONE: // Will be mapped to input A.
                            mixedDaiLevelForMic_p = 0;
                            break;
                        case MixInputSignals.DIRECT_AUDIO_INPUT: // Will be mapped to input C.
                            mixedMicLevelForDai_p = 0;
                            break;
                    }
                    // NOTE: There is an error in SerialData, where Opus3 DAI resides!
                    bank.Input_Weight_A_Accessory.Set(Math.Min(0.999755859375, 0.01 * mixedMicLevelForDai_p)); // DAI
                    bank.Input_Weight_B_Accessory.Set(0.0);                                                                                      // internal diff
                    bank.Input_Weight_C_Accessory.Set(Math.Min(0.999755859375, 0.01 * mixedDaiLevelForMic_p)); // mic
                    bank.Input_Weight_D_Accessory.Set(0.0);                                                                                      // TCO

                    bank.ClassificationInput_Weight_A_Accessory.Set(Math.Min(0.999755859375, 0.01 * mixedMicLevelForDai_p)); // DAI
                    bank.ClassificationInput_Weight_B_Accessory.Set(0.0);                                                                                      // internal diff
                    bank.ClassificationInput_Weight_C_Accessory.Set(Math.Min(0.999755859375, 0.01 * mixedDaiLevelForMic_p)); // mic
                    bank.ClassificationInput_Weight_D_Accessory.Set(0.0);                                                                                      // TCO

                    // Internally store mic-DAI mixing level for use in DspSettingSignalClassificationModule.
                    // Note that DspSettingInputLogicModule sets DatalogAnalysesfDecision_MixMode which is used
                    // for datalogging and is not to be confused with this variable.
                    internals.Me1550MicLevelForDai_p = mixedMicLevelForDai_p;
                }
            }
        }
    }
}
