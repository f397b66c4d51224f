/*
 * Builds the binary image of one DSP setting bank as a set of typed fields, each created with a
 * width or fixed-point format, a range and a default, followed by a CRC-16-CCITT checksum. The
 * private constructor creates every field in a fixed order, with IncreaseSize calls between some
 * of them, and both public constructors chain through it. The metadata constructor then runs a
 * fixed sequence of assembly modules that write into the fields and share one DspSettingInternals
 * object. The other public constructor instead copies another set's image. In both cases, if the
 * classification-switching flag is set, SetClassSpecificParameters overwrites the WNR,
 * beam-forming, NR and TR fields from the switching-matrix row of one scene type.
 */
using System.Linq;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;
using Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    /// <summary>
    /// Binary data of DSP setting bank
    /// </summary>
    public class DspSettingParameterSet : Bank
    {
        /// <summary>
        /// Equals the length of WindLowpassFilter_Coef, which is declared with a literal 8 rather
        /// than with this constant.
        /// </summary>
        public const int NUMBER_OF_WNR_LOWPASS_FILTERS = 8;

        /// <summary>
        /// Create parameter set from metadata
        /// </summary>
        /// <param name="settingNumber">Number of DSP setting</param>
        /// <param name="settingMetadata">DSP setting metadata</param>
        /// <param name="systemMetadata">System metadata</param>
        /// <param name="programMetadata">Program metadata</param>
        public DspSettingParameterSet(int settingNumber, DspSettingMetadata settingMetadata, DspSystemBankMetadata systemMetadata, ProgramBankMetadata programMetadata)
            : this()
        {
            // This one DspSettingInternals instance goes to every module below except the
            // data-logging one. Anything a module stores in it is seen by the modules that run
            // after it, so the call order is part of the result.
            var calibration = new DspSettingInternals();
            // The defaults module runs first, so every later module works on a bank that already
            // holds the default metadata values rather than the constructor's built-in defaults.
            Modules.DspSettingDefaultsModule.Assemble(settingMetadata.Defaults, systemMetadata.Defaults, calibration, this);
            Modules.DspSettingInputExpanderModule.Assemble(systemMetadata.InputExpander, settingMetadata.InputExpander, calibration, this);
            Modules.DspSettingBeamFormingModule.Assemble(systemMetadata.Defaults, settingMetadata.BeamForming, calibration, this);
            Modules.DspSettingWindNoiseReductionModule.Assemble(systemMetadata.Defaults, settingMetadata.WindNoiseReduction, calibration, this);
            Modules.DspSettingMicrophoneShapingFilterModule.Assemble(systemMetadata.Defaults, settingMetadata.MicrophoneShapingFilter, calibration, this);
            Modules.DspSettingDataLoggingModule.Assemble(settingMetadata.DataLogging, programMetadata.AutomaticGainControl, programMetadata.Maplaw, this);
            // This module gets the setting number, nearly every metadata section and the shared
            // calibration object. It runs after all the modules whose metadata it receives, except
            // signal classification, which still runs after it.
            Modules.DspSettingAcousticMechanicalStimulationModule.Assemble(settingNumber, systemMetadata.Defaults, systemMetadata.AcousticMechanicalStimulation,
                settingMetadata.AcousticMechanicalStimulation, settingMetadata.Defaults, settingMetadata.BeamForming, settingMetadata.WindNoiseReduction, settingMetadata.InputExpander,
                settingMetadata.MicrophoneShapingFilter, settingMetadata.SignalClassification, settingMetadata.DataLogging, programMetadata.NoiseReduction, programMetadata.Stimulation,
                programMetadata.FilterBank, calibration, this);

            Modules.DspSettingSignalClassificationModule.Assemble(settingNumber, settingMetadata.SignalClassification, systemMetadata.DataLogging, calibration, this);

            // The switching flag is read only after every module has run, so it reflects whatever
            // they wrote. Its built-in default is false, so if no module sets it, no
            // scene-specific values are applied.
            if (Alg_ClassificationSwitching.Get())
            {
                // The base setting takes the Silence scene row. It passes itself as master, so the
                // NR rule reads this set's own EAS and EMS flags.
                SetClassSpecificParameters(settingMetadata.SignalClassification, ScSceneType.Silence, this);
            }
        }

        /// <summary>
        /// Create class specific parameter set
        /// </summary>
        /// <param name="signalClassificationMetadata">Metadata in issue</param>
        /// <param name="master">Any parameter set that was created from another metadata</param>
        /// <param name="mode">Scene type</param>
        public DspSettingParameterSet(DspSettingSignalClassificationMetadata signalClassificationMetadata, DspSettingParameterSet master, ScSceneType mode)
            :this()
        {
            // Starts from a full copy of master's image, so every field not touched below keeps
            // master's value.
            SetFromImage(master.CreateImage(true), true);

            // The decision uses master's flag. When it is false, the result is an exact copy of
            // master.
            if (master.Alg_ClassificationSwitching.Get())
            {
                // Master is passed on so that Alg_Nr depends on master's EAS and EMS flags.
                SetClassSpecificParameters(signalClassificationMetadata, mode, master);
            }
        }
        #region Parameter fields

        /// <summary>
        /// Creates every field with this bank as owner, in one fixed sequence. The array fields are
        /// already allocated by their initializers, which run before this body. Several arrays are
        /// filled in an order other than by index, so array index and creation position must not be
        /// assumed to match.
        /// </summary>
        private DspSettingParameterSet()
            : base(null)
        {
            // The limits used with these formats show their resolution. commonFormat reaches 1 -
            // 2^-23 = 0.99999988079…, a 24-bit signed fraction. wideFormat reaches 128 - 2^-16 =
            // 127.99998474…, which leaves 16 fractional bits.
            SignedFixedPointNumberFormat commonFormat = new SignedFixedPointNumberFormat(24, 1),
                                        wideFormat = new SignedFixedPointNumberFormat(24, 8);
            // The largest value used with this format is 1 - 2^-12 = 4095/4096 = 0.999755859375,
            // i.e. 12 fractional bits.
            UnsignedFixedPointNumberFormat weightFormat = new UnsignedFixedPointNumberFormat(12, 0);
            // The loop bound comes from AlphaBeta_Alpha but also indexes AlphaBeta_Beta, so both
            // arrays must keep the same length (9). Alpha[i] and Beta[i] are created alternately.
            for (int i = 0; i < AlphaBeta_Alpha.Length; ++i)
            {
                AlphaBeta_Alpha[i] = new FixedPointNumberField(this, commonFormat, 0.03427267074584961, 0, 0.99999988079071044921875, true);
                AlphaBeta_Beta[i] = new FixedPointNumberField(this, commonFormat, 0.0095367431640625, 0, 0.99999988079071044921875, true);
            }
            // All five CompressorSet arrays are indexed by the ExpansionThreshold length (9). For
            // each index the five fields are created in the order written, not array by array.
            for (int i = 0; i < CompressorSet_ExpansionThreshold.Length; ++i)
            {
                CompressorSet_ExpansionThreshold[i] = new FixedPointNumberField(this, wideFormat, -50, -128, 127.999984741210937, true);
                CompressorSet_ExpansionRatio[i] = new FixedPointNumberField(this, wideFormat, 0, -128, 127.999984741210937, true);
                CompressorSet_CompressionThreshold[i] = new FixedPointNumberField(this, wideFormat, -30, -128, 127.999984741210937, true);
                CompressorSet_CompressionRatio[i] = new FixedPointNumberField(this, wideFormat, 0, -128, 127.999984741210937, true);
                CompressorSet_MaximumGain[i] = new FixedPointNumberField(this, wideFormat, 0, -128, 127.999984741210937, true);
            }
            // All 32 bins default to 0 and use the full wideFormat range.
            for (int i = 0; i < MaximumAllowedOutpow_Bin.Length; ++i)
            {
                MaximumAllowedOutpow_Bin[i] = new FixedPointNumberField(this, wideFormat, 0, -128, 127.999984741210937, true);
            }

            // In this group the IncreaseSize arguments and the field widths add up to 24 (9 + 1 +
            // 1 + 1 + 4 × 3). The groups that follow keep the same total.
            IncreaseSize(9);
            // The preamp fields are created from Ai3 down to Ai0, and each has its own default (0,
            // 3, 3, 1).
            InputPreamps_Ai3 = new UnsignedIntField(this, 3, 0, 7, 0);
            IncreaseSize(1);
            InputPreamps_Ai2 = new UnsignedIntField(this, 3, 0, 7, 3);
            IncreaseSize(1);
            InputPreamps_Ai1 = new UnsignedIntField(this, 3, 0, 7, 3);
            IncreaseSize(1);
            InputPreamps_Ai0 = new UnsignedIntField(this, 3, 0, 7, 1);

            // Two 12-bit fields make 24 here with no IncreaseSize call.
            CalibrationIndex_OutputIndex = new UnsignedIntField(this, 12, 0, 4095, 0);
            CalibrationIndex_InputIndex = new UnsignedIntField(this, 12, 0, 4095, 0);

            // 8 + 4 × 4 = 24. Each 4-bit field is limited to 0..3, and the defaults D=0, C=3, B=2,
            // A=1 together use each of 0..3 exactly once.
            IncreaseSize(8);
            InputOrder_D = new UnsignedIntField(this, 4, 0, 3, 0);
            InputOrder_C = new UnsignedIntField(this, 4, 0, 3, 3);
            InputOrder_B = new UnsignedIntField(this, 4, 0, 3, 2);
            InputOrder_A = new UnsignedIntField(this, 4, 0, 3, 1);

            // inputAccu is the largest value weightFormat holds. Only the A and D standard weights
            // default to it; every other weight defaults to 0.
            double inputAccu = 0.99975585937500000000;
            Input_Weight_A_Accessory = new FixedPointNumberField(this, weightFormat, 0, 0, inputAccu, true);
            Input_Weight_A_Standard = new FixedPointNumberField(this, weightFormat, inputAccu, 0, inputAccu, true);
            Input_Weight_B_Accessory = new FixedPointNumberField(this, weightFormat, 0, 0, inputAccu, true);
            Input_Weight_B_Standard = new FixedPointNumberField(this, weightFormat, 0, 0, inputAccu, true);
            Input_Weight_C_Accessory = new FixedPointNumberField(this, weightFormat, 0, 0, inputAccu, true);
            Input_Weight_C_Standard = new FixedPointNumberField(this, weightFormat, 0, 0, inputAccu, true);
            Input_Weight_D_Accessory = new FixedPointNumberField(this, weightFormat, 0, 0, inputAccu, true);
            Input_Weight_D_Standard = new FixedPointNumberField(this, weightFormat, inputAccu, 0, inputAccu, true);

            // The classification weights repeat the defaults and limits of the Input_Weight fields
            // above.
            ClassificationInput_Weight_A_Accessory = new FixedPointNumberField(this, weightFormat, 0, 0, inputAccu, true);
            ClassificationInput_Weight_A_Standard = new FixedPointNumberField(this, weightFormat, inputAccu, 0, inputAccu, true);
            ClassificationInput_Weight_B_Accessory = new FixedPointNumberField(this, weightFormat, 0, 0, inputAccu, true);
            ClassificationInput_Weight_B_Standard = new FixedPointNumberField(this, weightFormat, 0, 0, inputAccu, true);
            ClassificationInput_Weight_C_Accessory = new FixedPointNumberField(this, weightFormat, 0, 0, inputAccu, true);
            ClassificationInput_Weight_C_Standard = new FixedPointNumberField(this, weightFormat, 0, 0, inputAccu, true);
            ClassificationInput_Weight_D_Accessory = new FixedPointNumberField(this, weightFormat, 0, 0, inputAccu, true);
            ClassificationInput_Weight_D_Standard = new FixedPointNumberField(this, weightFormat, inputAccu, 0, inputAccu, true);

            // 4 + 4 + 4 + 12 = 24.
            IncreaseSize(4);
            AbfDelay_BackInt = new UnsignedIntField(this, 4, 0, 15, 2);
            AbfDelay_FrontInt = new UnsignedIntField(this, 4, 0, 15, 1);
            AbfDelay_FrontMic = new UnsignedIntField(this, 12, 0, 4095, 1);
            // Unlike the weights around it, AbfAp may go down to -1.
            AbfAp = new FixedPointNumberField(this, commonFormat, 0.98487997055053710937, -1, 0.99999988079071044921875, true);

            // 8 + 4 + 12 = 24.
            IncreaseSize(8);
            FbfDelay_BackInt = new UnsignedIntField(this, 4, 0, 15, 1);
            FbfDelay_BackMic = new UnsignedIntField(this, 12, 0, 4095, 1);
            BfFrontWeight = new FixedPointNumberField(this, commonFormat, 0.99999988079071044921875, 0, 0.99999988079071044921875, true);
            FbfFrontWeightOmni = new FixedPointNumberField(this, commonFormat, 0.99999988079071044921875, 0, 0.99999988079071044921875, true);
            BfBackWeight = new FixedPointNumberField(this, commonFormat, 0.99999988079071044921875, 0, 0.99999988079071044921875, true);
            AbfActivatorPwrWeight = new FixedPointNumberField(this, commonFormat, 0.5, 0, 0.99999988079071044921875, true);
            BfPreemphasisCoef = new FixedPointNumberField(this, commonFormat, 0.89999997615814208984, -1, 0.99999988079071044921875, true);
            // The range -120..127 is narrower than wideFormat's, and the default sits at the
            // minimum. SetClassSpecificParameters only ever writes one of these two ends.
            AbfActivatorPowerThreshold = new FixedPointNumberField(this, wideFormat, -120, -120, 127, true);
            AbfActivatorMiThreshold = new FixedPointNumberField(this, wideFormat, -120, -128, 127, true);
            AbfAbfToOmniVolumeCorrection = new FixedPointNumberField(this, wideFormat, -6.0206146240234375, -128, 127.999984741210937, true);

            // Twenty-two flags are created here, with the 2-bit Alg_Bf among them. Only
            // PcmTrigger, Compressor and Swift default to true.
            Alg_IgnoreUart = new BoolField(this, false);
            Alg_ClassificationHighSilence = new BoolField(this, false);
            Alg_ClassificationFast = new BoolField(this, false);
            // Both public constructors read this flag to decide whether to apply a scene row.
            Alg_ClassificationSwitching = new BoolField(this, false);
            Alg_ClassificationLogging = new BoolField(this, false);
            Alg_Ems = new BoolField(this, false);
            Alg_Eas = new BoolField(this, false);
            Alg_Wnr = new BoolField(this, false);
            Alg_WnrExclusive = new BoolField(this, false);
            Alg_PcmTrigger = new BoolField(this, true);
            Alg_AsicTr = new BoolField(this, false);
            Alg_AsicNr = new BoolField(this, false);
            Alg_Tco = new BoolField(this, false);
            Alg_IgnoreDlCoil = new BoolField(this, false);
            Alg_Compressor = new BoolField(this, true);
            Alg_Abfautopowpos = new BoolField(this, false);
            Alg_PowestWeightcurve = new BoolField(this, false);
            Alg_Swift = new BoolField(this, true);
            Alg_Ltpowest = new BoolField(this, false);
            Alg_Fbm = new BoolField(this, false);
            // A 2-bit field (0..3). SetClassSpecificParameters writes 2 in aggressive switching
            // mode and 1 otherwise.
            Alg_Bf = new UnsignedIntField(this, 2, 0, 3, 0);
            Alg_Vcposition = new BoolField(this, false);
            Alg_Nr = new BoolField(this, false);

            FbmStep = new FixedPointNumberField(this, commonFormat, 0.000732421875, 0, 0.99999988079071044921875, true);
            FbmLeakage = new FixedPointNumberField(this, commonFormat, 0.99975585937500000000, 0, 0.99999988079071044921875, true);
            // The field is 24 bits wide but accepts only -23..23, with a default of 12.
            FbmShift = new SignedIntField(this, 24, -23, 23, 12);
            // The defaults are symmetric, so Coef[k] equals Coef[7 - k]. They are created from
            // index 7 down to 0.
            FbmPrefilter_Coef[7] = new FixedPointNumberField(this, commonFormat, -0.109612703323364258, -1, 0.99999988079071044921875, true);
            FbmPrefilter_Coef[6] = new FixedPointNumberField(this, commonFormat, 0.096019864082336426, -1, 0.99999988079071044921875, true);
            FbmPrefilter_Coef[5] = new FixedPointNumberField(this, commonFormat, 0.145024061203002930, -1, 0.99999988079071044921875, true);
            FbmPrefilter_Coef[4] = new FixedPointNumberField(this, commonFormat, 0.214702725410461425, -1, 0.99999988079071044921875, true);
            FbmPrefilter_Coef[3] = new FixedPointNumberField(this, commonFormat, 0.214702725410461425, -1, 0.99999988079071044921875, true);
            FbmPrefilter_Coef[2] = new FixedPointNumberField(this, commonFormat, 0.145024061203002930, -1, 0.99999988079071044921875, true);
            FbmPrefilter_Coef[1] = new FixedPointNumberField(this, commonFormat, 0.096019864082336426, -1, 0.99999988079071044921875, true);
            FbmPrefilter_Coef[0] = new FixedPointNumberField(this, commonFormat, -0.109612703323364258, -1, 0.99999988079071044921875, true);

            VolumeStep = new FixedPointNumberField(this, wideFormat, 1, -128, 127.999984741210937, true);
            // Three 8-bit signed fields make up 24.
            VolumeMaxMinStart_Max = new SignedIntField(this, 8, -128, 127, 0);
            VolumeMaxMinStart_Min = new SignedIntField(this, 8, -128, 127, 0);
            VolumeMaxMinStart_Start = new SignedIntField(this, 8, -128, 127, 0);

            // Each default is index + 1 (1..8). Creation runs 3, 2, 1, 0 and then 7, 6, 5, 4, i.e.
            // two groups of four 6-bit fields, each group totalling 24.
            DatalogVolumeRange_Threshold[3] = new UnsignedIntField(this, 6, 0, 63, 4);
            DatalogVolumeRange_Threshold[2] = new UnsignedIntField(this, 6, 0, 63, 3);
            DatalogVolumeRange_Threshold[1] = new UnsignedIntField(this, 6, 0, 63, 2);
            DatalogVolumeRange_Threshold[0] = new UnsignedIntField(this, 6, 0, 63, 1);
            DatalogVolumeRange_Threshold[7] = new UnsignedIntField(this, 6, 0, 63, 8);
            DatalogVolumeRange_Threshold[6] = new UnsignedIntField(this, 6, 0, 63, 7);
            DatalogVolumeRange_Threshold[5] = new UnsignedIntField(this, 6, 0, 63, 6);
            DatalogVolumeRange_Threshold[4] = new UnsignedIntField(this, 6, 0, 63, 5);

            // Same widths, defaults and creation order as DatalogVolumeRange_Threshold.
            DatalogThrRange_Thresholds[3] = new UnsignedIntField(this, 6, 0, 63, 4);
            DatalogThrRange_Thresholds[2] = new UnsignedIntField(this, 6, 0, 63, 3);
            DatalogThrRange_Thresholds[1] = new UnsignedIntField(this, 6, 0, 63, 2);
            DatalogThrRange_Thresholds[0] = new UnsignedIntField(this, 6, 0, 63, 1);
            DatalogThrRange_Thresholds[7] = new UnsignedIntField(this, 6, 0, 63, 8);
            DatalogThrRange_Thresholds[6] = new UnsignedIntField(this, 6, 0, 63, 7);
            DatalogThrRange_Thresholds[5] = new UnsignedIntField(this, 6, 0, 63, 6);
            DatalogThrRange_Thresholds[4] = new UnsignedIntField(this, 6, 0, 63, 5);

            // Created in index order, with defaults rising from 0.118 to 0.850. There are
            // NUMBER_OF_WNR_LOWPASS_FILTERS of them.
            WindLowpassFilter_Coef[0] = new FixedPointNumberField(this, commonFormat,  0.118399977684020996, -1, 0.99999988079071044921875, true);
            WindLowpassFilter_Coef[1] = new FixedPointNumberField(this, commonFormat, 0.25520002841949462891, -1, 0.99999988079071044921875, true);
            WindLowpassFilter_Coef[2] = new FixedPointNumberField(this, commonFormat, 0.39999997615814208984, -1, 0.99999988079071044921875, true);
            WindLowpassFilter_Coef[3] = new FixedPointNumberField(this, commonFormat, 0.54079997539520263671, -1, 0.99999988079071044921875, true);
            WindLowpassFilter_Coef[4] = new FixedPointNumberField(this, commonFormat, 0.66639995574951171875, -1, 0.99999988079071044921875, true);
            WindLowpassFilter_Coef[5] = new FixedPointNumberField(this, commonFormat, 0.76559996604919433593, -1, 0.99999988079071044921875, true);
            WindLowpassFilter_Coef[6] = new FixedPointNumberField(this, commonFormat, 0.82799994945526123046, -1, 0.99999988079071044921875, true);
            WindLowpassFilter_Coef[7] = new FixedPointNumberField(this, commonFormat, 0.85039997100830078125, -1, 0.99999988079071044921875, true);
            // The range is the full signed 24-bit span, -2^23..2^23 - 1, and the default is -3.
            WindLowpassFilterLeftShift = new SignedIntField(this, 24, -8388608, 8388607, -3);

            WindLowpassDamping = new FixedPointNumberField(this, commonFormat, 0, 0, 0.99999988079071044921875, true);
            WindRelease = new FixedPointNumberField(this, commonFormat, 0.99981796741485595703, 0, 0.99999988079071044921875, true);
            WindAttack = new FixedPointNumberField(this, commonFormat, 0.99785101413726806640, 0, 0.99999988079071044921875, true);
            WindDetectionSensitivity = new FixedPointNumberField(this, commonFormat, 0.00999999046325683593, 0, 0.99999988079071044921875, true);

            // All three NR arrays are indexed by the length of NrParameters_Mi (9), and each index
            // creates Mi, Slope and Suppression in turn. Slope cannot go below 0 and Suppression
            // cannot go above 0.
            for(int i=0;i< NrParameters_Mi.Length; ++i)
            {
                NrParameters_Mi[i] = new FixedPointNumberField(this, wideFormat, 11, -128, 127.999984741210937, true);
                NrParameters_Slope[i] = new FixedPointNumberField(this, wideFormat, 0.75003051757812500000, 0, 127.999984741210937, true);
                NrParameters_Suppression[i] = new FixedPointNumberField(this, wideFormat, -5, -128, 0, true);
            }

            // Both arrays are indexed by the Alpha length (9), and the two are created
            // alternately.
            for(int i=0;i<AlphaBetaMiFloor_Alpha.Length; ++i)
            {
                AlphaBetaMiFloor_Alpha[i] = new FixedPointNumberField(this, commonFormat, 0.02957367897033691406, 0, 0.99999988079071044921875, true);
                AlphaBetaMiFloor_Beta[i] = new FixedPointNumberField(this, commonFormat, 0.99999988079071044921875, 0, 0.99999988079071044921875, true);
            }

            // 8 + 8 + 8 = 24. The two 8-bit delays accept only 0..176.
            IncreaseSize(8);
            PcmDelay_MsDelay = new UnsignedIntField(this, 8, 0, 176, 0);
            PcmDelay_CiDelay = new UnsignedIntField(this, 8, 0, 176, 0);
            // Reload-index defaults run Silence 0, Overdrive 1, Background 2, Music 3, Speaker 4,
            // Speechplusnoise 5. Within each group of three, the highest is created first.
            SettingReloadIndices_Indices_SilenceOverdriveBackground_Background = new UnsignedIntField(this, 8, 0, 255, 2);
            SettingReloadIndices_Indices_SilenceOverdriveBackground_Overdrive = new UnsignedIntField(this, 8, 0, 255, 1);
            SettingReloadIndices_Indices_SilenceOverdriveBackground_Silence = new UnsignedIntField(this, 8, 0, 255, 0);
            SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speechplusnoise = new UnsignedIntField(this, 8, 0, 255, 5);
            SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speaker = new UnsignedIntField(this, 8, 0, 255, 4);
            SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Music = new UnsignedIntField(this, 8, 0, 255, 3);

            // 8 + 8 + 8 = 24. Reserved2 defaults to 1 and Reserved1 to 0, again highest first.
            IncreaseSize(8);
            SettingReloadIndices_Indices_Reserved1Reserved2_Reserved2 = new UnsignedIntField(this, 8, 0, 255, 1);
            SettingReloadIndices_Indices_Reserved1Reserved2_Reserved1 = new UnsignedIntField(this, 8, 0, 255, 0);

            // The feed-forward defaults are created 2, 1, 0. Coef_2 equals Coef_0, and Coef_1 is
            // about -2 × Coef_0 (-0.9595228 against 2 × 0.4797614).
            PcmCiFilterFfCoefficients_Coef_2 = new FixedPointNumberField(this, commonFormat, 0.47976136207580566406, -1, 0.99999988079071044921875, true);
            PcmCiFilterFfCoefficients_Coef_1 = new FixedPointNumberField(this, commonFormat, -0.95952284336090087890, -1, 0.99999988079071044921875, true);
            PcmCiFilterFfCoefficients_Coef_0 = new FixedPointNumberField(this, commonFormat, 0.47976136207580566406, -1, 0.99999988079071044921875, true);
            PcmCiFilterFbCoefficients_Coef_2 = new FixedPointNumberField(this, commonFormat, -0.46034240722656250000, -1, 0.99999988079071044921875, true);
            PcmCiFilterFbCoefficients_Coef_1 = new FixedPointNumberField(this, commonFormat, 0.95870327949523925781, -1, 0.99999988079071044921875, true);
            // Full signed 24-bit range with a default of 1.
            PcmCiFilterLeftShifts = new SignedIntField(this, 24, -8388608, 8388607, 1);

            // Unlike the paired loops above, each array has its own loop and its own bound. All
            // four Alpha fields are therefore created before any Beta field, and the same holds
            // for Gradient before Offset.
            for(int i=0; i < InputExpanderPowerEstimation_Alpha.Length; ++i)
                InputExpanderPowerEstimation_Alpha[i] = new FixedPointNumberField(this, commonFormat, 0.99999988079071044921875, -1, 0.99999988079071044921875, true);
            for(int i=0; i < InputExpanderPowerEstimation_Beta.Length; ++i)
                InputExpanderPowerEstimation_Beta[i] = new FixedPointNumberField(this, commonFormat, 0.02384471893310546875, -1, 0.99999988079071044921875, true);
            for(int i=0; i < InputExpander_Gradient.Length; ++i)
                InputExpander_Gradient[i] = new FixedPointNumberField(this, wideFormat, 0, -128, 127.99998474121093750000, true);
            for (int i = 0; i < InputExpander_Offset.Length; ++i)
                InputExpander_Offset[i] = new FixedPointNumberField(this, wideFormat, 0, -128, 127.99998474121093750000, true);

            // The six 8-bit thresholds are created in the order 2, 1, 0, 5, 4, 3, i.e. two
            // reversed groups of three.
            foreach (var i in new[] { 2, 1, 0, 5, 4, 3 })
                DatalogPowestThresholds_Threshold[i] = new SignedIntField(this, 8, -128, 127, 0);

            DatalogPowestSmoothingCoefficient = new FixedPointNumberField(this, commonFormat, 0.00012814998626708984, 0, 0.99999988079071044921875, true);

            // Uses the full unsigned 24-bit range, 0..0xffffff, with a default of 6.
            Frequency = new UnsignedIntField(this, 24, 0, 0xffffff, 6);

            // The checksum uses the CCITT polynomial 0x1021 with initial value 0xffff. It is
            // created after every field, and the instance is not kept in a field, so it takes
            // effect only through the bank it is given.
            new Crc16CcittChecksum(this, 0, 669, 0x1021, 0xffff);
        }

        #region Fields
        /// <summary>
        /// These arrays are allocated by field initializers, which C# runs before any constructor
        /// body, so the private constructor can fill them by index. The readonly fields can only be
        /// assigned in constructors, and all of them are assigned in the private one.
        /// </summary>
        public readonly FixedPointNumberField[] AlphaBeta_Alpha = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] AlphaBeta_Beta = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] CompressorSet_ExpansionThreshold = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] CompressorSet_ExpansionRatio = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] CompressorSet_CompressionThreshold = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] CompressorSet_CompressionRatio = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] CompressorSet_MaximumGain = new FixedPointNumberField[9];
        /// <summary>
        /// 32 entries, one per bin, all filled by a single loop.
        /// </summary>
        public readonly FixedPointNumberField[] MaximumAllowedOutpow_Bin = new FixedPointNumberField[32];
        public readonly UnsignedIntField InputPreamps_Ai3;
        public readonly UnsignedIntField InputPreamps_Ai2;
        public readonly UnsignedIntField InputPreamps_Ai1;
        public readonly UnsignedIntField InputPreamps_Ai0;
        public readonly UnsignedIntField CalibrationIndex_OutputIndex;
        public readonly UnsignedIntField CalibrationIndex_InputIndex;
        public readonly UnsignedIntField InputOrder_D;
        public readonly UnsignedIntField InputOrder_C;
        public readonly UnsignedIntField InputOrder_B;
        public readonly UnsignedIntField InputOrder_A;
        public readonly FixedPointNumberField Input_Weight_A_Accessory;
        public readonly FixedPointNumberField Input_Weight_A_Standard;
        public readonly FixedPointNumberField Input_Weight_B_Accessory;
        public readonly FixedPointNumberField Input_Weight_B_Standard;
        public readonly FixedPointNumberField Input_Weight_C_Accessory;
        public readonly FixedPointNumberField Input_Weight_C_Standard;
        public readonly FixedPointNumberField Input_Weight_D_Accessory;
        public readonly FixedPointNumberField Input_Weight_D_Standard;
        public readonly FixedPointNumberField ClassificationInput_Weight_A_Accessory;
        public readonly FixedPointNumberField ClassificationInput_Weight_A_Standard;
        public readonly FixedPointNumberField ClassificationInput_Weight_B_Accessory;
        public readonly FixedPointNumberField ClassificationInput_Weight_B_Standard;
        public readonly FixedPointNumberField ClassificationInput_Weight_C_Accessory;
        public readonly FixedPointNumberField ClassificationInput_Weight_C_Standard;
        public readonly FixedPointNumberField ClassificationInput_Weight_D_Accessory;
        public readonly FixedPointNumberField ClassificationInput_Weight_D_Standard;
        public readonly UnsignedIntField AbfDelay_BackInt;
        public readonly UnsignedIntField AbfDelay_FrontInt;
        public readonly UnsignedIntField AbfDelay_FrontMic;
        public readonly FixedPointNumberField AbfAp;
        public readonly UnsignedIntField FbfDelay_BackInt;
        public readonly UnsignedIntField FbfDelay_BackMic;
        public readonly FixedPointNumberField BfFrontWeight;
        public readonly FixedPointNumberField FbfFrontWeightOmni;
        public readonly FixedPointNumberField BfBackWeight;
        public readonly FixedPointNumberField AbfActivatorPwrWeight;
        public readonly FixedPointNumberField BfPreemphasisCoef;
        public readonly FixedPointNumberField AbfActivatorPowerThreshold;
        public readonly FixedPointNumberField AbfActivatorMiThreshold;
        public readonly FixedPointNumberField AbfAbfToOmniVolumeCorrection;
        public readonly BoolField Alg_IgnoreUart;
        public readonly BoolField Alg_ClassificationHighSilence;
        public readonly BoolField Alg_ClassificationFast;
        public readonly BoolField Alg_ClassificationSwitching;
        public readonly BoolField Alg_ClassificationLogging;
        public readonly BoolField Alg_Ems;
        public readonly BoolField Alg_Eas;
        public readonly BoolField Alg_Wnr;
        public readonly BoolField Alg_WnrExclusive;
        public readonly BoolField Alg_PcmTrigger;
        public readonly BoolField Alg_AsicTr;
        public readonly BoolField Alg_AsicNr;
        public readonly BoolField Alg_Tco;
        public readonly BoolField Alg_IgnoreDlCoil;
        public readonly BoolField Alg_Compressor;
        public readonly BoolField Alg_Abfautopowpos;
        public readonly BoolField Alg_PowestWeightcurve;
        public readonly BoolField Alg_Swift;
        public readonly BoolField Alg_Ltpowest;
        public readonly BoolField Alg_Fbm;
        public readonly UnsignedIntField Alg_Bf;
        public readonly BoolField Alg_Vcposition;
        public readonly BoolField Alg_Nr;
        public readonly FixedPointNumberField FbmStep;
        public readonly FixedPointNumberField FbmLeakage;
        public readonly SignedIntField FbmShift;
        /// <summary>
        /// Eight entries, filled from index 7 down to 0.
        /// </summary>
        public readonly FixedPointNumberField[] FbmPrefilter_Coef = new FixedPointNumberField[8];
        public readonly FixedPointNumberField VolumeStep;
        public readonly SignedIntField VolumeMaxMinStart_Max;
        public readonly SignedIntField VolumeMaxMinStart_Min;
        public readonly SignedIntField VolumeMaxMinStart_Start;
        public readonly UnsignedIntField[] DatalogVolumeRange_Threshold = new UnsignedIntField[8];
        public readonly UnsignedIntField[] DatalogThrRange_Thresholds = new UnsignedIntField[8];
        public readonly FixedPointNumberField[] WindLowpassFilter_Coef = new FixedPointNumberField[8];
        public readonly SignedIntField WindLowpassFilterLeftShift;
        public readonly FixedPointNumberField WindLowpassDamping;
        public readonly FixedPointNumberField WindRelease;
        public readonly FixedPointNumberField WindAttack;
        public readonly FixedPointNumberField WindDetectionSensitivity;
        public readonly FixedPointNumberField[] NrParameters_Mi = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] NrParameters_Slope = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] NrParameters_Suppression = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] AlphaBetaMiFloor_Alpha = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] AlphaBetaMiFloor_Beta = new FixedPointNumberField[9];
        public readonly UnsignedIntField PcmDelay_MsDelay;
        public readonly UnsignedIntField PcmDelay_CiDelay;
        public readonly UnsignedIntField SettingReloadIndices_Indices_SilenceOverdriveBackground_Background;
        public readonly UnsignedIntField SettingReloadIndices_Indices_SilenceOverdriveBackground_Overdrive;
        public readonly UnsignedIntField SettingReloadIndices_Indices_SilenceOverdriveBackground_Silence;
        public readonly UnsignedIntField SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speechplusnoise;
        public readonly UnsignedIntField SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speaker;
        public readonly UnsignedIntField SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Music;
        public readonly UnsignedIntField SettingReloadIndices_Indices_Reserved1Reserved2_Reserved2;
        public readonly UnsignedIntField SettingReloadIndices_Indices_Reserved1Reserved2_Reserved1;
        public readonly FixedPointNumberField PcmCiFilterFfCoefficients_Coef_2;
        public readonly FixedPointNumberField PcmCiFilterFfCoefficients_Coef_1;
        public readonly FixedPointNumberField PcmCiFilterFfCoefficients_Coef_0;
        public readonly FixedPointNumberField PcmCiFilterFbCoefficients_Coef_2;
        public readonly FixedPointNumberField PcmCiFilterFbCoefficients_Coef_1;
        public readonly SignedIntField PcmCiFilterLeftShifts;
        public readonly FixedPointNumberField[] InputExpanderPowerEstimation_Alpha = new FixedPointNumberField[4];
        public readonly FixedPointNumberField[] InputExpanderPowerEstimation_Beta = new FixedPointNumberField[4];
        public readonly FixedPointNumberField[] InputExpander_Gradient = new FixedPointNumberField[4];
        public readonly FixedPointNumberField[] InputExpander_Offset = new FixedPointNumberField[4];
        public readonly SignedIntField[] DatalogPowestThresholds_Threshold = new SignedIntField[6];
        public readonly FixedPointNumberField DatalogPowestSmoothingCoefficient;
        public readonly UnsignedIntField Frequency;
        #endregion

        #endregion

        /// <summary>
        /// Overwrites the switching-dependent fields of this set with the matrix row for sceneType.
        /// Master is used only for its EAS and EMS flags. Fields not named here keep their current
        /// values.
        /// </summary>
        private void SetClassSpecificParameters(DspSettingSignalClassificationMetadata signalClassificationMetadata, ScSceneType sceneType, DspSettingParameterSet master)
        {
            // The enum value is cast to an index, so SwitchingMatrix needs a row at every scene
            // index passed in, including Silence from the metadata constructor.
            var configuration = signalClassificationMetadata.SwitchingMatrix[(int)sceneType];

            // When LeaveWnrIndependent is set, Alg_Wnr keeps the value the modules or the copied
            // master gave it.
            if (!signalClassificationMetadata.LeaveWnrIndependent)
                Alg_Wnr.Set(configuration.WNR);

            // Only aggressive mode consults configuration.BF and rewrites the beam-forming weights
            // and threshold.
            if (signalClassificationMetadata.SwitchingMode == ScSwitchingMode.Aggressive)
            {
                Alg_Bf.Set(2);      // adaptive BnF
                BfFrontWeight.Set(0.99999988079071044921875);        // 100 % FB
                BfBackWeight.Set(0);                                 // 0 % BnF
                // configuration.BF picks between the field's own minimum (-120) and maximum (127).
                AbfActivatorPowerThreshold.Set(configuration.BF ? -120 : 127);    // ASIC's dynamic BnF detection would activate if this is 127 -> the threshold is effectively disabled with 127
            }
            else
            {
                // In every other mode the weights and AbfActivatorPowerThreshold keep their
                // previous values, and configuration.BF is not read.
                Alg_Bf.Set(1);      // non-adaptive BnF
            }


            // The ASIC flag follows the row's NR value alone.
            Alg_AsicNr.Set(configuration.NR);

            // Example: with NR true, EAS false and EMS true, both flags become true. With NR true
            // and both EAS and EMS false, Alg_AsicNr is true but Alg_Nr is false. With NR false,
            // both are false.
            Alg_Nr.Set(configuration.NR && (master.Alg_Eas.Get() || master.Alg_Ems.Get()));    // NR is executed if ASIC NR is set plus either EAS or EMS is enabled.

            // TR is taken from the row unconditionally.
            Alg_AsicTr.Set(configuration.TR);
        }

    }
}
