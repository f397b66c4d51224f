/*
 * Fills a DSP setting parameter bank with baseline values for every processing block, then applies
 * profile-specific overrides taken from the setting and system metadata. The work is done by one
 * static Assemble call, which writes into the caller's bank and records platform facts in the
 * shared DspSettingInternals object. Other setting modules read those facts, such as
 * Me1550NotOpus4 and Me1550MicLevelForDai_p, so this module has to run before them. When factory
 * settings are requested, only the fixed defaults are written and the method returns early.
 * Otherwise it adds telecoil and digital-streaming handling and, on the Me1550 platform, input
 * reordering and microphone/direct-audio mixing.
 */
using System;
using System.Linq;

using Dradedor.SignalProcessing.Asp2;
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dfys = Dradedor.SignalProcessing.Asp2.DspFixedPointFormats;
using Rval = Dradedor.SignalProcessing.Asp2.Types.DspSettings.Range;

namespace Dradedor.SignalProcessing.Asp2.Modules
{

/// <summary>
/// Stateless holder for the defaults pass; all state lives in the arguments.
/// </summary>
internal class DspSettingDefaultsModule
{

    /// <summary>
    /// Overwrites the bank in a fixed order: platform check first, then unconditional defaults,
    /// then the early return for factory settings, then metadata-driven overrides. Later writes
    /// replace earlier ones, so moving a block changes which value wins. Throws ArgumentException
    /// or ArgumentOutOfRangeException on invalid metadata. An out-of-range exception raised after
    /// the defaults have been written leaves the bank partly updated.
    /// </summary>
    internal static void
    Assemble(DspSettingDefaultsMetadata  metadata,
             DspSystemDefaultsMetadata   sysDefMetadata,
             DspSettingInternals         internals,
             ParameterSets.DspSettingParameterSet        bank)
    {
        // Only read inside the Me1550 branch, where it swaps the A and B input order.
        Boolean Me1550OnNonDefaultEar = sysDefMetadata.Me1550OnNonDefaultEar;
        Boolean Me1550NotOpus4        = sysDefMetadata.Me1550NotOpus4;
        Boolean Opus3Legacy           = sysDefMetadata.Opus3Legacy;

        // Checked before any bank write, so a rejected combination leaves the bank untouched.
        if(Me1550NotOpus4 && Opus3Legacy)
        {
            throw new ArgumentException("DSP setting defaults module: Opus3Legacy switch (in DSP system bank) must be false for Me1550 processors.");
        }

        // Input expander
        for       (Int32 i = 0; i < bank.AlphaBeta_Alpha.Length; ++i)
        {
            // Every element of the per-channel arrays gets the same pair, whatever the array
            // length.
            bank.AlphaBeta_Alpha[i].Set(            0.03427267074584961);   //000A0000
            bank.AlphaBeta_Beta [i].Set(              0.0095367431640625);   //00010000
        }

        // Compressor set
        for       (Int32 i = 0; i < bank.CompressorSet_ExpansionThreshold.Length; ++i)
        {
            // A ratio of 0 is written for both expansion and compression here, together with 0 dB
            // maximum gain.
            bank.CompressorSet_ExpansionThreshold[i].Set(  -50);   //021E0000      // dBSPL
            bank.CompressorSet_ExpansionRatio     [i].Set(    0);   //00000000      // dBInOvrdBOut
            bank.CompressorSet_CompressionThreshold[i].Set(  -30);   //020F0000      // dBSPL
            bank.CompressorSet_CompressionRatio   [i].Set(    0);   //00000000      // dBInOvrdBOut
            bank.CompressorSet_MaximumGain        [i].Set(    0);   //00000000      // dB
        }

        // Output limitation
        for       (Int32 i = 0; i < bank.MaximumAllowedOutpow_Bin.Length; ++i)
        {
            bank.MaximumAllowedOutpow_Bin[i].Set(0);   //00000000      // dBSPL
        }

        // Input preamplifier and HiNRR
        bank.InputPreamps_Ai3.Set(0);   //00000000      // [Preamp(2 b), HiNRR(2 b)]
        // Ai0 is replaced later by the telecoil gain and Ai3 by the Me1550 DAI gain, unless the
        // method returns early for factory settings.
        bank.InputPreamps_Ai2.Set(3);   //00000003      // Preamp
        bank.InputPreamps_Ai1.Set(3);   //00000003      // Preamp
        bank.InputPreamps_Ai0.Set(1);   //00000001      // Preamp

        // DSP input and output arrangement
        bank.CalibrationIndex_OutputIndex.Set(0);   //00000000
        // Both calibration indices start at 0.
        bank.CalibrationIndex_InputIndex .Set(0);   //00000000

        // Input order
        bank.InputOrder_D.Set(0);   //00000000
        // Default mapping is A=1, B=2, C=3, D=0; the Me1550 non-default-ear branch later changes A
        // to 2 and B to 1.
        bank.InputOrder_C.Set(3);   //00000003
        bank.InputOrder_B.Set(2);   //00000002
        bank.InputOrder_A.Set(1);   //00000001

        // Input mixing
        Double inputWeight = 0.999755859375;
        // Only standard inputs A and D start at the shared inputWeight, and every accessory weight
        // is 0. The telecoil and Me1550 branches below, and the classification module, rewrite
        // these.
        bank.Input_Weight_A_Accessory.Set(            0  );   //00000000
        bank.Input_Weight_A_Standard .Set(  inputWeight  );
        bank.Input_Weight_B_Accessory.Set(            0  );   //00000000
        bank.Input_Weight_B_Standard .Set(            0  );   //00000000
        bank.Input_Weight_C_Accessory.Set(            0  );   //00000000
        bank.Input_Weight_C_Standard .Set(            0  );   //00000000
        bank.Input_Weight_D_Accessory.Set(            0  );   //00000000
        bank.Input_Weight_D_Standard .Set(  inputWeight  );

        // Classification mixing
        bank.ClassificationInput_Weight_A_Accessory.Set(            0  );   //00000000
        // Classification mixing mirrors the signal mixing above, using the same inputWeight on A
        // and D.
        bank.ClassificationInput_Weight_A_Standard .Set(  inputWeight  );
        bank.ClassificationInput_Weight_B_Accessory.Set(            0  );   //00000000
        bank.ClassificationInput_Weight_B_Standard .Set(            0  );   //00000000
        bank.ClassificationInput_Weight_C_Accessory.Set(            0  );   //00000000
        bank.ClassificationInput_Weight_C_Standard .Set(            0  );   //00000000
        bank.ClassificationInput_Weight_D_Accessory.Set(            0  );   //00000000
        bank.ClassificationInput_Weight_D_Standard .Set(  inputWeight  );

        // Adaptive beamformer
        bank.AbfDelay_BackInt   .Set(2     );   //00000002      // samples
        // Integer sample delays; only the back-internal delay differs, at 2 samples.
        bank.AbfDelay_FrontInt  .Set(1     );   //00000001      // samples
        bank.AbfDelay_FrontMic  .Set(1     );   //00000001      // samples

        // Written as a double with no per-format note, unlike most neighbouring values.
        bank.AbfAp              .Set( 0.9848799705505371 );

        // Fixed beamformer
        bank.FbfDelay_BackInt   .Set(1     );   //00000001      // samples
        bank.FbfDelay_BackMic   .Set(1     );   //00000001      // samples

        // One value is shared by the front, omni-front and back weights. The classification module
        // replaces front and back with 5/9 and 4/9 when switching is on.
        Double fbf = 0.9999998807907104;

        bank.BfFrontWeight      .Set(fbf   );
        bank.FbfFrontWeightOmni .Set(fbf   );
        bank.BfBackWeight       .Set(fbf   );

        // Beamformer control
        bank.AbfActivatorPwrWeight  .Set( 0.5);   //00004000      // *Dfys.W1_17.fmax
        // 0.9f is a float literal and is widened to double, so the stored value is the nearest
        // float to 0.9, not the double 0.9.
        bank.BfPreemphasisCoef      .Set(0.9f );   //00007333      // *Dfys.W1_17.fmax

        // Both activator thresholds start at -120; the classification switching path raises them
        // to -53 and -90.
        bank.AbfActivatorPowerThreshold .Set(-120);   //FFF10000      // dBSPL
        bank.AbfActivatorMiThreshold    .Set(-120);   //FFF10000      // dBSPL

        bank.AbfAbfToOmniVolumeCorrection.Set(
            -6.0206146240234375    );   // dB
        // Algorithm control
        bank.Alg_IgnoreUart             .Set(false      );   //00000000
        // Every flag starts false except PcmTrigger, Compressor and Swift. Alg_Bf takes an integer
        // rather than a Boolean. The profile section below turns on Tco, AsicNr and AsicTr and
        // turns off Compressor.
        bank.Alg_ClassificationHighSilence.Set(false);   //00000000
        bank.Alg_ClassificationFast     .Set(false      );   //00000000
        bank.Alg_ClassificationSwitching.Set(false      );   //00000000
        bank.Alg_ClassificationLogging  .Set(false      );   //00000000
        bank.Alg_Ems                    .Set(false      );   //00000000
        bank.Alg_Eas                    .Set(false      );   //00000000
        bank.Alg_Wnr                    .Set(false      );   //00000000
        bank.Alg_WnrExclusive           .Set(false      );   //00000000
        bank.Alg_PcmTrigger             .Set(true       );   //00000001
        bank.Alg_AsicTr                 .Set(false      );   //00000000
        bank.Alg_AsicNr                 .Set(false      );   //00000000
        bank.Alg_Tco                    .Set(false      );   //00000000
        bank.Alg_IgnoreDlCoil           .Set(false      );   //00000000
        bank.Alg_Compressor             .Set(true       );   //00000001
        bank.Alg_Abfautopowpos          .Set(false      );   //00000000
        bank.Alg_PowestWeightcurve      .Set(false      );   //00000000
        bank.Alg_Swift                  .Set(true       );   //00000001
        bank.Alg_Ltpowest               .Set(false      );   //00000000
        bank.Alg_Fbm                    .Set(false      );   //00000000
        bank.Alg_Bf                     .Set(0        );   //00000000
        bank.Alg_Vcposition             .Set(false      );   //00000000
        bank.Alg_Nr                     .Set(false      );   //00000000

        // Frequency cutoff frequency filters
        bank.FbmStep                    .Set(  0.000732421875);  //00006000      // *Dfys.W1_17.fmax
        // Step and leakage use the W1_17 scaling named in the trailing notes, while FbmShift is a
        // plain integer shift.
        bank.FbmLeakage                 .Set(  0.999755859375);  //00007FF4      // *Dfys.W1_17.fmax
        bank.FbmShift                   .Set(12           );   //0000000C      //
        // The eight prefilter taps are symmetric, with Coef[k] equal to Coef[7-k]. They are
        // written from index 7 down to 0, so editing one side means editing its mirror.
        bank.FbmPrefilter_Coef[7]       .Set(- 0.10961270332336426    );   //FC042C84      //
        bank.FbmPrefilter_Coef[6]       .Set(  0.09601986408233643    );   //01890BDC      //
        bank.FbmPrefilter_Coef[5]       .Set(  0.14502406120300293    );   //02540963      //
        bank.FbmPrefilter_Coef[4]       .Set(  0.21470272541046143    );   //0374025E      //
        bank.FbmPrefilter_Coef[3]       .Set(  0.21470272541046143    );   //0374025E      //
        bank.FbmPrefilter_Coef[2]       .Set(  0.14502406120300293    );   //02540963      //
        bank.FbmPrefilter_Coef[1]       .Set(  0.09601986408233643    );   //01890BDC      //
        bank.FbmPrefilter_Coef[0]       .Set(- 0.10961270332336426    );   //FC042C84      //

        // Misc parameters
        bank.VolumeStep             .Set(1   );   //00007FFF      // dB
        // Volume step is 1 dB, and max, min and start are all 0 dB.
        bank.VolumeMaxMinStart_Max  .Set(0   );   //00000000      // dB
        bank.VolumeMaxMinStart_Min  .Set(0   );   //00000000      // dB
        bank.VolumeMaxMinStart_Start.Set(0   );   //00000000      // dB

        // Data logging thresholds
        bank.DatalogVolumeRange_Threshold[0].Set(1   );   //00000001      # step 1 -> dl1
        // Each threshold equals its index plus one, giving eight evenly spaced steps from 1 to 8.
        bank.DatalogVolumeRange_Threshold[1].Set(2   );   //00000002      # step 2 -> dl2
        bank.DatalogVolumeRange_Threshold[2].Set(3   );   //00000003      # step 3 -> dl3
        bank.DatalogVolumeRange_Threshold[3].Set(4   );   //00000004      # step 4 -> dl4
        bank.DatalogVolumeRange_Threshold[4].Set(5   );   //00000005      # step 5 -> dl5
        bank.DatalogVolumeRange_Threshold[5].Set(6   );   //00000006      # step 6 -> dl6
        bank.DatalogVolumeRange_Threshold[6].Set(7   );   //00000007      # step 7 -> dl7
        bank.DatalogVolumeRange_Threshold[7].Set(8   );   //00000008      # step 8 -> dl8

        // Same 1-to-8 ladder as the volume thresholds.
        bank.DatalogThrRange_Thresholds[0].Set(1   );   //00000001      # step 1 -> dl1
        bank.DatalogThrRange_Thresholds[1].Set(2   );   //00000002      # step 2 -> dl2
        bank.DatalogThrRange_Thresholds[2].Set(3   );   //00000003      # step 3 -> dl3
        bank.DatalogThrRange_Thresholds[3].Set(4   );   //00000004      # step 4 -> dl4
        bank.DatalogThrRange_Thresholds[4].Set(5   );   //00000005      # step 5 -> dl5
        bank.DatalogThrRange_Thresholds[5].Set(6   );   //00000006      # step 6 -> dl6
        bank.DatalogThrRange_Thresholds[6].Set(7   );   //00000007      # step 7 -> dl7
        bank.DatalogThrRange_Thresholds[7].Set(8   );   //00000008      # step 8 -> dl8

        // Wind noise control
        bank.WindLowpassFilter_Coef[0].Set( 0.118399977684021 );
        // The eight low-pass coefficients rise steadily from index 0 to index 7.
        bank.WindLowpassFilter_Coef[1].Set( 0.25520002841949463 );
        bank.WindLowpassFilter_Coef[2].Set( 0.3999999761581421 );
        bank.WindLowpassFilter_Coef[3].Set( 0.5407999753952026 );
        bank.WindLowpassFilter_Coef[4].Set( 0.6663999557495117 );
        bank.WindLowpassFilter_Coef[5].Set( 0.7655999660491943 );
        bank.WindLowpassFilter_Coef[6].Set( 0.8279999494552612 );
        bank.WindLowpassFilter_Coef[7].Set( 0.8503999710083008 );

        // A negative left shift of -3 is stored as is.
        bank.WindLowpassFilterLeftShift .Set(-3   );   //FFFFFFFD      //
        // Damping starts at 0; aggressive and normal classification switching set it to non-zero
        // values.
        bank.WindLowpassDamping         .Set(0 );   //00000000      // *Dfys.W1_17.fmax

        bank.WindRelease                .Set(0.999817967414856);   //00007FE9      // *Dfys.W1_17.fmax
        bank.WindAttack                 .Set( 0.9978510141372681);   //00007F6A      // *Dfys.W1_17.fmax

        bank.WindDetectionSensitivity   .Set( 0.009999990463256836);   //0000028F      // *Dfys.W1_17.fmax

        // Noise reduction
        for       (Int32 i = 0; i < bank.NrParameters_Mi.Length; ++i)
        {
            // Each NR channel gets the same level, slope and suppression.
            bank.NrParameters_Mi[i].Set(11);   //0000000B      // dBSPL
            bank.NrParameters_Slope[i].Set(  0.750030517578125);   //0000C001      // dB / dB
            bank.NrParameters_Suppression[i].Set(-5);   //FFFB0000      // dB
        }

        // Mi level correction
        for       (Int32 i = 0; i < bank.AlphaBetaMiFloor_Alpha.Length; ++i)
        {
            // Every element of the Mi floor arrays is given the same alpha/beta pair.
            bank.AlphaBetaMiFloor_Alpha[i].Set(0.029573678970336914);   //000A0000      // *Dfys.W1_17.fmax
            bank.AlphaBetaMiFloor_Beta [i].Set(0.9999998807907104);   //00080000      // *Dfys.W1_17.fmax
        }

        // PCM-2-CI delay
        bank.PcmDelay_MsDelay.Set(0   );   //00000000      // ms
        // Both PCM-to-CI delays start at zero.
        bank.PcmDelay_CiDelay.Set(0   );   //00000000      // CI stimulus frame

        // Setting reload indices
        bank.SettingReloadIndices_Indices_SilenceOverdriveBackground_Background.Set(2   );   //00000002
        // Default reload indices are 0 to 5 across the six classes, with the reserved slots at 0
        // and 1. The classification module replaces them when switching is enabled.
        bank.SettingReloadIndices_Indices_SilenceOverdriveBackground_Overdrive .Set(1   );   //00000001
        bank.SettingReloadIndices_Indices_SilenceOverdriveBackground_Silence   .Set(0   );   //00000000

        bank.SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speechplusnoise.Set(5   );   //00000005
        bank.SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speaker        .Set(4   );   //00000004
        bank.SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Music          .Set(3   );   //00000003

        bank.SettingReloadIndices_Indices_Reserved1Reserved2_Reserved2.Set(1   );   //00000001
        bank.SettingReloadIndices_Indices_Reserved1Reserved2_Reserved1.Set(0   );   //00000000     

        // PCM-2-CI filter
        bank.PcmCiFilterFfCoefficients_Coef_2.Set(0.47976136207580566);   //3D5CBD80      // *Dfys.W2_16.fmax
        // This feed-forward/feedback set matches the NORMAL non-Me1550 set and the Opus3Legacy set
        // in the microphone shaping filter module. Ff Coef_2 and Coef_0 are equal, and Coef_1 is
        // close to minus twice that value.
        bank.PcmCiFilterFfCoefficients_Coef_1.Set(-0.9595228433609009);   //893D5B80      // *Dfys.W2_16.fmax
        bank.PcmCiFilterFfCoefficients_Coef_0.Set(0.47976136207580566);   //3D5CBD80      // *Dfys.W2_16.fmax

        bank.PcmCiFilterFbCoefficients_Coef_2.Set(-0.4603424072265625);   //893FC000      // *Dfys.W2_16.fmax
        bank.PcmCiFilterFbCoefficients_Coef_1.Set(0.9587032794952393);   //3D5EB900      // *Dfys.W2_16.fmax
        bank.PcmCiFilterLeftShifts           .Set(1           );   //00000001

        // Input expander power estimation
        for (Int32 i = 0; i < bank.InputExpanderPowerEstimation_Alpha.Length; ++i)
        {
            // These alpha/beta values are the same constants the input expander module uses as its
            // fallback coefficients and for slot 3.
            bank.InputExpanderPowerEstimation_Alpha[i].Set(0.9999998807907104);   //7FFFFFFF      // *Dfys.W1_17.fmax
            bank.InputExpanderPowerEstimation_Beta [i].Set( 0.02384471893310547);   //003FFFFF      // *Dfys.W1_17.fmax
        }

        // Input expander
        for       (Int32 i = 0; i < bank.InputExpander_Gradient.Length; ++i)
        {
            // Gradient and offset start at zero for every slot; the input expander module fills
            // slots 0 to 3.
            bank.InputExpander_Gradient[i].Set(0);   //00000000
        }
        for       (Int32 i = 0; i < bank.InputExpander_Offset.Length; ++i)
        {
            bank.InputExpander_Offset[i].Set(0);   //00000000
        }


        // Power estimation algorithm thresholds (continued)
        for       (Int32 i = 0; i < bank.DatalogPowestThresholds_Threshold.Length; ++i)
        {
            bank.DatalogPowestThresholds_Threshold[i].Set(0   );   //00000000      // -
        }
        // All power-estimation log thresholds are 0, and only the smoothing coefficient is
        // non-zero.
        bank.DatalogPowestSmoothingCoefficient.Set(0.00012814998626708984   );   //00000861      // -


        // Written as the plain integer 6.
        bank.Frequency.Set( 6 );   //00000006

        // Finish here if generating factory settings
        if(metadata.GenerateFactorySettings)
        {
            // In factory mode this return skips the telecoil range check, the profile switches,
            // the streaming flag and the whole Me1550 branch. Internals.Me1550NotOpus4 is
            // therefore not set to true here in that case.
            return;
        }

        // Profile specified switches
        bank.Alg_Tco                    .Set(true       );   //00000001
        // Profile overrides of the algorithm flags written above.
        bank.Alg_Compressor             .Set(false      );   //00000000
        bank.Alg_AsicNr                 .Set(true       );   //00000001
        bank.Alg_AsicTr                 .Set(true       );   //00000001

        // Telecoil preamp
        PreampGain teleGain = metadata.TelecoilPreampGain;
        // The range check is inclusive, comparing enum values, so PGAIN_12DB and PGAIN_21DB are
        // both accepted.
        if(teleGain < PreampGain.PGAIN_12DB || teleGain > PreampGain.PGAIN_21DB)
        {
            throw new ArgumentOutOfRangeException("TelecoilPreampGain",
                string.Format("DSP setting defaults module: TelecoilPreampGain ({0}) is out of range [{1}, {2}].", metadata.TelecoilPreampGain, PreampGain.PGAIN_12DB, PreampGain.PGAIN_21DB));
        }

        // The enum's integer value is raised by 0, 1, 2 or 3 for the 0, 3, 6 or 9 dB booster. For
        // example, a gain with integer value n and BOOSTGAIN_6DB gives n+2. Any other booster
        // value matches no case and leaves n unchanged.
        Int32 TelecoilGainAsValue = (Int32)(teleGain);
        BoostGain teleBoost = metadata.TelecoilBooster;
        switch(teleBoost)
        {
            case BoostGain.BOOSTGAIN_0DB: TelecoilGainAsValue = (Int32)(TelecoilGainAsValue);     break;
            case BoostGain.BOOSTGAIN_3DB: TelecoilGainAsValue++;                                break;
            case BoostGain.BOOSTGAIN_6DB: TelecoilGainAsValue = (Int32)(TelecoilGainAsValue) + 2; break;
            case BoostGain.BOOSTGAIN_9DB: TelecoilGainAsValue = (Int32)(TelecoilGainAsValue) + 3; break;
        }

        // Replaces the default preamp value of 1 written to Ai0 earlier.
        bank.InputPreamps_Ai0.Set(TelecoilGainAsValue);

        if(metadata.TelecoilAlwaysOff)
        {
            // Zeroing standard input D also leads the classification module to zero the
            // classification D weight, because that module tests this value.
            bank.Input_Weight_D_Standard.Set(0   );   //00000000
        }

        if(metadata.IgnoreDigitalStreaming)
        {
            // Overrides the false written in the algorithm-control block.
            bank.Alg_IgnoreUart.Set(true);   //00000001
        }

        // If on Me1550 platform, then set Opus3 related parameters differently.
        if(Me1550NotOpus4)
        {
            // The MSF and classification modules read this flag, so they depend on this module
            // having run first.
            internals.Me1550NotOpus4 = true;

            if(Me1550OnNonDefaultEar)
            {
                //Change input ordering.
                bank.InputOrder_A.Set(2);
                // Swaps only A and B; C stays 3 and D stays 0.
                bank.InputOrder_B.Set(1);
            }

            // DAI preamp
            PreampGain daiGain = metadata.Me1550DaiPreampGain;

            // Same inclusive range rule as the telecoil gain, applied to the DAI preamp.
            if(daiGain < PreampGain.PGAIN_12DB || daiGain > PreampGain.PGAIN_21DB)
            {
                throw new ArgumentOutOfRangeException("Me1550DaiPreampGain",
                    string.Format("DSP setting defaults module: Me1550DaiPreampGain ({0}) is out of range [{1}, {2}].", metadata.Me1550DaiPreampGain, PreampGain.PGAIN_12DB, PreampGain.PGAIN_21DB));
            }

            // Uses the same booster-to-offset mapping as the telecoil gain: +0, +1, +2 or +3.
            Int32 daiGainAsValue = (Int32)(daiGain);
            BoostGain daiBoost = metadata.Me1550DaiBooster;
            switch(daiBoost)
            {
                case BoostGain.BOOSTGAIN_0DB: daiGainAsValue = (Int32)(daiGainAsValue);     break;
                case BoostGain.BOOSTGAIN_3DB: daiGainAsValue++;                            break;
                case BoostGain.BOOSTGAIN_6DB: daiGainAsValue = (Int32)(daiGainAsValue) + 2; break;
                case BoostGain.BOOSTGAIN_9DB: daiGainAsValue = (Int32)(daiGainAsValue) + 3; break;
            }
            // DAI gain goes into Ai3, replacing the default 0.
            bank.InputPreamps_Ai3.Set(daiGainAsValue);

            // Mix microphone signals and direct audio input according to system setup.
            bank.Input_Weight_A_Standard.Set(   inputWeight );
            // On Me1550 only standard A stays active, so D is cleared even when the telecoil was
            // enabled above.
            bank.Input_Weight_B_Standard.Set( 0 );
            bank.Input_Weight_C_Standard.Set( 0 );
            bank.Input_Weight_D_Standard.Set( 0 );

            bank.ClassificationInput_Weight_A_Standard.Set(   inputWeight );
            bank.ClassificationInput_Weight_B_Standard.Set( 0 );
            bank.ClassificationInput_Weight_C_Standard.Set( 0 );
            bank.ClassificationInput_Weight_D_Standard.Set( 0 );

            // Both weights default to 100 and are expressed as percentages.
            MixInputSignals mixing = (MixInputSignals)(metadata.Me1550MixInputSignals);
            Double micWeight = 100;
            Double daiWeight = 100;

            switch(mixing)
            {
                // MICROPHONE zeroes micWeight and DIRECT_AUDIO_INPUT zeroes daiWeight. Any other
                // value keeps both at 100, so both accessory paths stay open.
                case MixInputSignals.MICROPHONE:         micWeight = 0; break;
                case MixInputSignals.DIRECT_AUDIO_INPUT: daiWeight = 0; break;
            };

            // Each weight is the percentage scaled to a fraction and capped at inputWeight. For
            // example, 100 * 1e-2 = 1.0 is capped to 0.999755859375, and 0 gives 0. Accessory A
            // follows daiWeight and accessory C follows micWeight.
            bank.Input_Weight_A_Accessory.Set(Math.Min(inputWeight, daiWeight * 1e-2));                               //
            bank.Input_Weight_B_Accessory.Set(0);                                //
            bank.Input_Weight_C_Accessory.Set(Math.Min(inputWeight, micWeight * 1e-2));                               //
            bank.Input_Weight_D_Accessory.Set(0);                                //

            bank.ClassificationInput_Weight_A_Accessory.Set(Math.Min(inputWeight, daiWeight * 1e-2));                               //
            bank.ClassificationInput_Weight_B_Accessory.Set(0);                                //
            bank.ClassificationInput_Weight_C_Accessory.Set(Math.Min(inputWeight, micWeight * 1e-2));                               //
            bank.ClassificationInput_Weight_D_Accessory.Set(0);                                //

            // Stores 0 or 100. The classification module turns this into an accessory weight with
            // the same scale-and-cap rule.
            internals.Me1550MicLevelForDai_p = daiWeight;
        }
    }

}

}
