/*
 * Defines one DSP setting as a bank of typed, range-checked fields with fixed-point formats and
 * defaults. A private constructor creates every field against the bank in a deliberate sequence,
 * with IncreaseSize calls between some groups and a CRC-16-CCITT checksum object created last. The
 * main public constructor runs that layout and then passes setting, system and program metadata
 * through a chain of Assemble modules. Those modules share one DspSettingInternals object and all
 * write into this set. A second constructor copies a master set through its image and, when the
 * master has classification switching on, overrides beam-forming, wind and noise-reduction flags
 * for one scene type.
 */
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Banks.Field;
using Dradedor.SignalProcessing.Asp2.FixedPointArithmetic;
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.Modules;

namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    public class DspSettingParameterSet : Bank
    {
        /// <summary>
        /// Created from Ai3 down to Ai0 with an IncreaseSize(1) between each one. Defaults are 0,
        /// 3, 3 and 1, each in a 3-bit field whose range 0..7 covers every 3-bit value.
        /// </summary>
        public readonly UnsignedIntField InputPreamps_Ai3;
        public readonly UnsignedIntField InputPreamps_Ai2;
        public readonly UnsignedIntField InputPreamps_Ai1;
        public readonly UnsignedIntField InputPreamps_Ai0;

        /// <summary>
        /// Both calibration indices are 12-bit fields with the full range 0..4095 and a default of
        /// 0.
        /// </summary>
        public readonly UnsignedIntField CalibrationIndex_OutputIndex;
        public readonly UnsignedIntField CalibrationIndex_InputIndex;

        /// <summary>
        /// Defaults are A=1, B=2, C=3 and D=0, so the four start as a permutation of 0..3. Each
        /// sits in a 4-bit field whose range is limited to 0..3.
        /// </summary>
        public readonly UnsignedIntField InputOrder_D;
        public readonly UnsignedIntField InputOrder_C;
        public readonly UnsignedIntField InputOrder_B;
        public readonly UnsignedIntField InputOrder_A;

        /// <summary>
        /// Weights use the unsigned 12-bit fraction format. By default only the A and D standard
        /// weights are at the format's maximum and every other weight is 0; the classification
        /// weights below repeat that exact pattern.
        /// </summary>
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

        /// <summary>
        /// BackInt and FrontInt are 4-bit (0..15) while FrontMic is 12-bit (0..4095); defaults are
        /// 2, 1 and 1.
        /// </summary>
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

        /// <summary>
        /// Every flag defaults to false except PcmTrigger, Compressor and Swift. Alg_Bf is the one
        /// non-boolean in the group: a 2-bit value defaulting to 0, which
        /// SetClassSpecificParameters sets to 1 or 2.
        /// </summary>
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

        /// <summary>
        /// The array field initializers allocate only the arrays; elements stay null until the
        /// private constructor creates them. That constructor fills every index of every array
        /// declared here.
        /// </summary>
        public readonly FixedPointNumberField[] AlphaBeta_Alpha = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] AlphaBeta_Beta = new FixedPointNumberField[9];

        /// <summary>
        /// The five compressor arrays are filled by one loop bounded by
        /// CompressorSet_ExpansionThreshold.Length, so they must keep the same length. A longer
        /// sibling would keep null elements, and a shorter one would throw.
        /// </summary>
        public readonly FixedPointNumberField[] CompressorSet_ExpansionThreshold = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] CompressorSet_ExpansionRatio = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] CompressorSet_CompressionThreshold = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] CompressorSet_CompressionRatio = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] CompressorSet_MaximumGain = new FixedPointNumberField[9];

        /// <summary>
        /// One q23_8 field per bin, 32 in all, each defaulting to 0 within
        /// -128..127.99998474121094.
        /// </summary>
        public readonly FixedPointNumberField[] MaximumAllowedOutpow_Bin = new FixedPointNumberField[32];

        public readonly FixedPointNumberField FbmStep;
        public readonly FixedPointNumberField FbmLeakage;
        public readonly SignedIntField FbmShift;

        public readonly FixedPointNumberField[] FbmPrefilter_Coef = new FixedPointNumberField[8];

        public readonly FixedPointNumberField VolumeStep;
        public readonly SignedIntField VolumeMaxMinStart_Max;
        public readonly SignedIntField VolumeMaxMinStart_Min;
        public readonly SignedIntField VolumeMaxMinStart_Start;

        public readonly UnsignedIntField[] DatalogVolumeRange_Threshold = new UnsignedIntField[8];

        public readonly UnsignedIntField[] DatalogThrRange_Thresholds = new UnsignedIntField[8];

        /// <summary>
        /// The constructor assigns indices 0 to 7 of WindLowpassFilter_Coef one by one, so changing
        /// this constant needs matching changes there.
        /// </summary>
        public const int NUMBER_OF_WNR_LOWPASS_FILTERS = 8;
        public readonly FixedPointNumberField[] WindLowpassFilter_Coef = new FixedPointNumberField[NUMBER_OF_WNR_LOWPASS_FILTERS];
        public readonly SignedIntField WindLowpassFilterLeftShift;
        public readonly FixedPointNumberField WindLowpassDamping;
        public readonly FixedPointNumberField WindRelease;
        public readonly FixedPointNumberField WindAttack;
        public readonly FixedPointNumberField WindDetectionSensitivity;

        /// <summary>
        /// Filled by one loop over NrParameters_Mi.Length that also fills Slope and Suppression, so
        /// all three must keep the same length.
        /// </summary>
        public readonly FixedPointNumberField[] NrParameters_Mi = new FixedPointNumberField[9];

        public readonly FixedPointNumberField[] NrParameters_Slope = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] NrParameters_Suppression = new FixedPointNumberField[9];

        public readonly FixedPointNumberField[] AlphaBetaMiFloor_Alpha = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] AlphaBetaMiFloor_Beta = new FixedPointNumberField[9];

        /// <summary>
        /// All four input expander arrays have four entries and each is filled by its own loop.
        /// </summary>
        public readonly FixedPointNumberField[] InputExpanderPowerEstimation_Alpha = new FixedPointNumberField[4];
        public readonly FixedPointNumberField[] InputExpanderPowerEstimation_Beta = new FixedPointNumberField[4];
        public readonly FixedPointNumberField[] InputExpander_Gradient = new FixedPointNumberField[4];
        public readonly FixedPointNumberField[] InputExpander_Offset = new FixedPointNumberField[4];

        public readonly UnsignedIntField PcmDelay_MsDelay;
        public readonly UnsignedIntField PcmDelay_CiDelay;

        /// <summary>
        /// Defaults are Silence=0, Overdrive=1, Background=2, Music=3, Speaker=4,
        /// Speechplusnoise=5, then Reserved1=0 and Reserved2=1.
        /// </summary>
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

        public readonly FixedPointNumberField DatalogPowestSmoothingCoefficient;

        /// <summary>
        /// Six signed 8-bit thresholds, all defaulting to 0, created in the index order {2, 1, 0,
        /// 5, 4, 3}.
        /// </summary>
        public readonly SignedIntField[] DatalogPowestThresholds_Threshold = new SignedIntField[6];

        /// <summary>
        /// A 24-bit field with the full range 0..16777215 (2^24 - 1) and a default of 6.
        /// </summary>
        public readonly UnsignedIntField Frequency;

        #region constructor


        /// <summary>
        /// Builds the whole field sequence with formats, ranges and defaults. Both public
        /// constructors chain to it, so every instance starts from the same sequence before any
        /// metadata is applied. Creation order matters, as the note before the
        /// DatalogPowestThresholds loop shows, so fields are created here in a different order from
        /// their declarations.
        /// </summary>
        private DspSettingParameterSet() : base(null)
        {
            // q23_1 is 24 bits with one integer bit, giving -1 to 1 - 2^-23 = 0.9999998807907104,
            // the upper bound used throughout. q23_8 has 8 integer bits and 16 fraction bits,
            // giving -128 to 128 - 2^-16 = 127.99998474121094.
            SignedFixedPointNumberFormat q23_1 = new SignedFixedPointNumberFormat(24, 1);
            SignedFixedPointNumberFormat q23_8 = new SignedFixedPointNumberFormat(24, 8);
            // An unsigned 12-bit format with no integer bits, so its largest value is 1 - 2^-12 =
            // 0.999755859375.
            UnsignedFixedPointNumberFormat q12_0 = new UnsignedFixedPointNumberFormat(12, 0);

            // One loop creates Alpha[i] and then Beta[i] for each index, so the two arrays are
            // interleaved in creation order. Splitting this into two loops would change that
            // sequence.
            for (int i = 0; i < AlphaBeta_Alpha.Length; i++)
            {
                AlphaBeta_Alpha[i] = new FixedPointNumberField(this, q23_1, 0.03427267074584961, 0, 0.9999998807907104, true);
                AlphaBeta_Beta[i] = new FixedPointNumberField(this, q23_1, 0.0095367431640625, 0, 0.9999998807907104, true);
            }

            // Creates the five compressor fields per index in the order expansion threshold,
            // expansion ratio, compression threshold, compression ratio, maximum gain. Threshold
            // defaults are -50 and -30; the other three default to 0.
            for (int i = 0; i < CompressorSet_ExpansionThreshold.Length; i++)
            {
                CompressorSet_ExpansionThreshold[i] = new FixedPointNumberField(this, q23_8, -50, -128, 127.99998474121094, true);
                CompressorSet_ExpansionRatio[i] = new FixedPointNumberField(this, q23_8, 0, -128, 127.99998474121094, true);
                CompressorSet_CompressionThreshold[i] = new FixedPointNumberField(this, q23_8, -30, -128, 127.99998474121094, true);
                CompressorSet_CompressionRatio[i] = new FixedPointNumberField(this, q23_8, 0, -128, 127.99998474121094, true);
                CompressorSet_MaximumGain[i] = new FixedPointNumberField(this, q23_8, 0, -128, 127.99998474121094, true);
            }

            // The 32 output-power bins are created after all the alpha/beta and compressor fields
            // and before the first IncreaseSize call.
            for (int i = 0; i < MaximumAllowedOutpow_Bin.Length; i++)
            {
                MaximumAllowedOutpow_Bin[i] = new FixedPointNumberField(this, q23_8, 0, -128, 127.99998474121094, true);
            }

            // IncreaseSize calls are interleaved with field creation, so their position among the
            // fields, and not only their amounts, is part of the sequence. Moving one changes
            // everything created after it.
            IncreaseSize(9);

            // InputPreamps
            InputPreamps_Ai3 = new UnsignedIntField(this, 3, 0, 7, 0);
            IncreaseSize(1);
            InputPreamps_Ai2 = new UnsignedIntField(this, 3, 0, 7, 3);
            IncreaseSize(1);
            InputPreamps_Ai1 = new UnsignedIntField(this, 3, 0, 7, 3);
            IncreaseSize(1);
            InputPreamps_Ai0 = new UnsignedIntField(this, 3, 0, 7, 1);

            // CalibrationIndex
            CalibrationIndex_OutputIndex = new UnsignedIntField(this, 12, 0, 4095, 0);
            // Output index is created before input index, so these two also follow a reversed
            // order within their group.
            CalibrationIndex_InputIndex = new UnsignedIntField(this, 12, 0, 4095, 0);

            // The input order fields follow the same pattern: created from D down to A.
            IncreaseSize(8);
            // InputOrder
            InputOrder_D = new UnsignedIntField(this, 4, 0, 3, 0);
            InputOrder_C = new UnsignedIntField(this, 4, 0, 3, 3);
            InputOrder_B = new UnsignedIntField(this, 4, 0, 3, 2);
            InputOrder_A = new UnsignedIntField(this, 4, 0, 3, 1);

            // Input_Weight
            double one_container_q0_15 = 0.99975585937500000000;
            // one_container_q0_15 is 0.999755859375 = 1 - 2^-12, the maximum of q12_0, so each
            // weight is bounded by its own format's largest value.
            Input_Weight_A_Accessory = new FixedPointNumberField(this, q12_0, 0, 0, one_container_q0_15, true);
            Input_Weight_A_Standard = new FixedPointNumberField(this, q12_0, one_container_q0_15, 0, one_container_q0_15, true);
            Input_Weight_B_Accessory = new FixedPointNumberField(this, q12_0, 0, 0, one_container_q0_15, true);
            Input_Weight_B_Standard = new FixedPointNumberField(this, q12_0, 0, 0, one_container_q0_15, true);
            Input_Weight_C_Accessory = new FixedPointNumberField(this, q12_0, 0, 0, one_container_q0_15, true);
            Input_Weight_C_Standard = new FixedPointNumberField(this, q12_0, 0, 0, one_container_q0_15, true);
            Input_Weight_D_Accessory = new FixedPointNumberField(this, q12_0, 0, 0, one_container_q0_15, true);
            Input_Weight_D_Standard = new FixedPointNumberField(this, q12_0, one_container_q0_15, 0, one_container_q0_15, true);

            // Classification_Input_Weight
            ClassificationInput_Weight_A_Accessory = new FixedPointNumberField(this, q12_0, 0, 0, one_container_q0_15, true);
            // Matches Input_Weight exactly: A and D standard at maximum, every accessory weight
            // and the B and C standard weights at 0.
            ClassificationInput_Weight_A_Standard = new FixedPointNumberField(this, q12_0, one_container_q0_15, 0, one_container_q0_15, true);
            ClassificationInput_Weight_B_Accessory = new FixedPointNumberField(this, q12_0, 0, 0, one_container_q0_15, true);
            ClassificationInput_Weight_B_Standard = new FixedPointNumberField(this, q12_0, 0, 0, one_container_q0_15, true);
            ClassificationInput_Weight_C_Accessory = new FixedPointNumberField(this, q12_0, 0, 0, one_container_q0_15, true);
            ClassificationInput_Weight_C_Standard = new FixedPointNumberField(this, q12_0, 0, 0, one_container_q0_15, true);
            ClassificationInput_Weight_D_Accessory = new FixedPointNumberField(this, q12_0, 0, 0, one_container_q0_15, true);
            ClassificationInput_Weight_D_Standard = new FixedPointNumberField(this, q12_0, one_container_q0_15, 0, one_container_q0_15, true);

            IncreaseSize(4);
            // AbfDelay
            AbfDelay_BackInt = new UnsignedIntField(this, 4, 0, 15, 2);
            // FrontMic is wider than the two Int delays: 12 bits against 4.
            AbfDelay_FrontInt = new UnsignedIntField(this, 4, 0, 15, 1);
            AbfDelay_FrontMic = new UnsignedIntField(this, 12, 0, 4095, 1);

            // abf::ap
            AbfAp = new FixedPointNumberField(this, q23_1, 0.9848799705505371, -1, 0.9999998807907104, true);

            // AbfAp, created just before this call, allows the negative range down to -1 and
            // defaults to 0.9848799705505371.
            IncreaseSize(8);
            // FbfDelay
            FbfDelay_BackInt = new UnsignedIntField(this, 4, 0, 15, 1);
            FbfDelay_BackMic = new UnsignedIntField(this, 12, 0, 4095, 1);
            // The three beam-former weights default to the q23_1 maximum.
            // SetClassSpecificParameters overwrites BfFrontWeight and BfBackWeight in aggressive
            // switching mode.
            BfFrontWeight = new FixedPointNumberField(this, q23_1, 0.9999998807907104, 0, 0.9999998807907104, true);
            FbfFrontWeightOmni = new FixedPointNumberField(this, q23_1, 0.9999998807907104, 0, 0.9999998807907104, true);
            BfBackWeight = new FixedPointNumberField(this, q23_1, 0.9999998807907104, 0, 0.9999998807907104, true);
            AbfActivatorPwrWeight = new FixedPointNumberField(this, q23_1, 0.5, 0, 0.9999998807907104, true);
            BfPreemphasisCoef = new FixedPointNumberField(this, q23_1, 0.8999999761581421, -1, 0.9999998807907104, true);
            // The power threshold's bounds are -120 and 127, exactly the two values
            // SetClassSpecificParameters chooses between. The MI threshold below keeps a lower
            // bound of -128.
            AbfActivatorPowerThreshold = new FixedPointNumberField(this, q23_8, -120, -120, 127, true);
            AbfActivatorMiThreshold = new FixedPointNumberField(this, q23_8, -120, -128, 127, true);
            // The volume correction allows the full q23_8 range, with a default of
            // -6.0206146240234375.
            AbfAbfToOmniVolumeCorrection = new FixedPointNumberField(this, q23_8, -6.0206146240234375, -128, 127.99998474121094, true);

            // Alg
            Alg_IgnoreUart = new BoolField(this, false);
            Alg_ClassificationHighSilence = new BoolField(this, false);
            Alg_ClassificationFast = new BoolField(this, false);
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
            // Created between the boolean flags, so it takes its place in the flag sequence rather
            // than being grouped with other integer fields.
            Alg_Bf = new UnsignedIntField(this, 2, 0, 3, 0);
            Alg_Vcposition = new BoolField(this, false);
            Alg_Nr = new BoolField(this, false);

            // fbm
            FbmStep = new FixedPointNumberField(this, q23_1, 0.000732421875, 0, 0.9999998807907104, true);
            // FbmLeakage defaults to 1 - 2^-12 = 0.999755859375. FbmShift below is a 24-bit field
            // whose range is narrowed to -23..23, with a default of 12.
            FbmLeakage = new FixedPointNumberField(this, q23_1, 0.999755859375, 0, 0.9999998807907104, true);
            FbmShift = new SignedIntField(this, 24, -23, 23, 12);

            // fbm::prefilter
            FbmPrefilter_Coef[7] = new FixedPointNumberField(this, q23_1, -0.10961270332336426, -1, 0.9999998807907104, true);
            // Coefficients are created from index 7 down to 0. The defaults are symmetric, with
            // [0]=[7], [1]=[6], [2]=[5] and [3]=[4]; for example, both ends are
            // -0.10961270332336426.
            FbmPrefilter_Coef[6] = new FixedPointNumberField(this, q23_1, 0.09601986408233643, -1, 0.9999998807907104, true);
            FbmPrefilter_Coef[5] = new FixedPointNumberField(this, q23_1, 0.14502406120300293, -1, 0.9999998807907104, true);
            FbmPrefilter_Coef[4] = new FixedPointNumberField(this, q23_1, 0.21470272541046143, -1, 0.9999998807907104, true);
            FbmPrefilter_Coef[3] = new FixedPointNumberField(this, q23_1, 0.21470272541046143, -1, 0.9999998807907104, true);
            FbmPrefilter_Coef[2] = new FixedPointNumberField(this, q23_1, 0.14502406120300293, -1, 0.9999998807907104, true);
            FbmPrefilter_Coef[1] = new FixedPointNumberField(this, q23_1, 0.09601986408233643, -1, 0.9999998807907104, true);
            FbmPrefilter_Coef[0] = new FixedPointNumberField(this, q23_1, -0.10961270332336426, -1, 0.9999998807907104, true);

            // Volume
            VolumeStep = new FixedPointNumberField(this, q23_8, 1, -128, 127.99998474121094, true);
            // VolumeStep defaults to 1 in q23_8. The three volume bounds are signed 8-bit
            // (-128..127) and all default to 0.
            VolumeMaxMinStart_Max = new SignedIntField(this, 8, -128, 127, 0);
            VolumeMaxMinStart_Min = new SignedIntField(this, 8, -128, 127, 0);
            VolumeMaxMinStart_Start = new SignedIntField(this, 8, -128, 127, 0);

            // DatalogVolumeRange
            DatalogVolumeRange_Threshold[3] = new UnsignedIntField(this, 6, 0, 63, 4);
            // Created in the order 3, 2, 1, 0 and then 7, 6, 5, 4, so index order is reversed
            // within each group of four. Each default is its index plus one, giving 1..8 ascending
            // by index.
            DatalogVolumeRange_Threshold[2] = new UnsignedIntField(this, 6, 0, 63, 3);
            DatalogVolumeRange_Threshold[1] = new UnsignedIntField(this, 6, 0, 63, 2);
            DatalogVolumeRange_Threshold[0] = new UnsignedIntField(this, 6, 0, 63, 1);
            DatalogVolumeRange_Threshold[7] = new UnsignedIntField(this, 6, 0, 63, 8);
            DatalogVolumeRange_Threshold[6] = new UnsignedIntField(this, 6, 0, 63, 7);
            DatalogVolumeRange_Threshold[5] = new UnsignedIntField(this, 6, 0, 63, 6);
            DatalogVolumeRange_Threshold[4] = new UnsignedIntField(this, 6, 0, 63, 5);

            // DatalogThrRange
            DatalogThrRange_Thresholds[3] = new UnsignedIntField(this, 6, 0, 63, 4);
            // Same reversed-by-four creation order and index-plus-one defaults as
            // DatalogVolumeRange_Threshold above.
            DatalogThrRange_Thresholds[2] = new UnsignedIntField(this, 6, 0, 63, 3);
            DatalogThrRange_Thresholds[1] = new UnsignedIntField(this, 6, 0, 63, 2);
            DatalogThrRange_Thresholds[0] = new UnsignedIntField(this, 6, 0, 63, 1);
            DatalogThrRange_Thresholds[7] = new UnsignedIntField(this, 6, 0, 63, 8);
            DatalogThrRange_Thresholds[6] = new UnsignedIntField(this, 6, 0, 63, 7);
            DatalogThrRange_Thresholds[5] = new UnsignedIntField(this, 6, 0, 63, 6);
            DatalogThrRange_Thresholds[4] = new UnsignedIntField(this, 6, 0, 63, 5);

            // Wind
            WindLowpassFilter_Coef[0] = new FixedPointNumberField(this, q23_1, 0.118399977684021, -1, 0.9999998807907104, true);
            // Unlike the prefilter, the wind coefficients are created in ascending index order.
            // Their defaults rise steadily from 0.1184 at [0] to 0.8504 at [7].
            WindLowpassFilter_Coef[1] = new FixedPointNumberField(this, q23_1, 0.25520002841949463, -1, 0.9999998807907104, true);
            WindLowpassFilter_Coef[2] = new FixedPointNumberField(this, q23_1, 0.3999999761581421, -1, 0.9999998807907104, true);
            WindLowpassFilter_Coef[3] = new FixedPointNumberField(this, q23_1, 0.5407999753952026, -1, 0.9999998807907104, true);
            WindLowpassFilter_Coef[4] = new FixedPointNumberField(this, q23_1, 0.6663999557495117, -1, 0.9999998807907104, true);
            WindLowpassFilter_Coef[5] = new FixedPointNumberField(this, q23_1, 0.7655999660491943, -1, 0.9999998807907104, true);
            WindLowpassFilter_Coef[6] = new FixedPointNumberField(this, q23_1, 0.8279999494552612, -1, 0.9999998807907104, true);
            WindLowpassFilter_Coef[7] = new FixedPointNumberField(this, q23_1, 0.8503999710083008, -1, 0.9999998807907104, true);
            // A 24-bit field spanning the whole signed range -8388608..8388607 (-2^23..2^23 - 1),
            // with a default of -3.
            WindLowpassFilterLeftShift = new SignedIntField(this, 24, -8388608, 8388607, -3);
            // Damping defaults to 0, the lower bound of its range. Release, attack and sensitivity
            // below are also limited to 0..1 - 2^-23.
            WindLowpassDamping = new FixedPointNumberField(this, q23_1, 0, 0, 0.9999998807907104, true);
            WindRelease = new FixedPointNumberField(this, q23_1, 0.999817967414856, 0, 0.9999998807907104, true);
            WindAttack = new FixedPointNumberField(this, q23_1, 0.9978510141372681, 0, 0.9999998807907104, true);
            WindDetectionSensitivity = new FixedPointNumberField(this, q23_1, 0.009999990463256836, 0, 0.9999998807907104, true);

            // NrParameters
            for (int i = 0; i < NrParameters_Mi.Length; i++)
            {
                // Each index creates Mi, Slope and Suppression together. Slope cannot go below 0,
                // and Suppression cannot go above 0, so Suppression accepts only non-positive
                // values (default -5).
                NrParameters_Mi[i] = new FixedPointNumberField(this, q23_8, 11, -128, 127.99998474121094, true);
                NrParameters_Slope[i] = new FixedPointNumberField(this, q23_8, 0.750030517578125, 0, 127.99998474121094, true);
                NrParameters_Suppression[i] = new FixedPointNumberField(this, q23_8, -5, -128, 0, true);
            }

            // AlphaBetaMiFloor
            for (int i = 0; i < AlphaBetaMiFloor_Alpha.Length; i++)
            {
                // Both arrays are interleaved by index as in the AlphaBeta loop. Beta defaults to
                // the q23_1 maximum.
                AlphaBetaMiFloor_Alpha[i] = new FixedPointNumberField(this, q23_1, 0.029573678970336914, 0, 0.9999998807907104, true);
                AlphaBetaMiFloor_Beta[i] = new FixedPointNumberField(this, q23_1, 0.9999998807907104, 0, 0.9999998807907104, true);
            }

            IncreaseSize(8);

            // Pcm
            PcmDelay_MsDelay = new UnsignedIntField(this, 8, 0, 176, 0);
            // Both PCM delays are 8-bit fields, but their range stops at 176 rather than 255.
            PcmDelay_CiDelay = new UnsignedIntField(this, 8, 0, 176, 0);

            // SettingReloadIndices
            SettingReloadIndices_Indices_SilenceOverdriveBackground_Background = new UnsignedIntField(this, 8, 0, 255, 2);
            // Within each group the indices are created in reverse of their default numbering, for
            // example Background(2), Overdrive(1), Silence(0).
            SettingReloadIndices_Indices_SilenceOverdriveBackground_Overdrive = new UnsignedIntField(this, 8, 0, 255, 1);
            SettingReloadIndices_Indices_SilenceOverdriveBackground_Silence = new UnsignedIntField(this, 8, 0, 255, 0);
            SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speechplusnoise = new UnsignedIntField(this, 8, 0, 255, 5);
            SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speaker = new UnsignedIntField(this, 8, 0, 255, 4);
            SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Music = new UnsignedIntField(this, 8, 0, 255, 3);
            // This IncreaseSize(8) separates the six scene indices from the two reserved ones.
            IncreaseSize(8);
            SettingReloadIndices_Indices_Reserved1Reserved2_Reserved2 = new UnsignedIntField(this, 8, 0, 255, 1);
            SettingReloadIndices_Indices_Reserved1Reserved2_Reserved1 = new UnsignedIntField(this, 8, 0, 255, 0);

            // PcmCiFilterFfCoefficients
            double one_container_q1_22 = 0.99999988079071045000;
            // one_container_q1_22 equals 1 - 2^-23, the same bound as q23_1's maximum. In the
            // feed-forward defaults, Coef_2 equals Coef_0 (0.47976136207580566) and Coef_1
            // (-0.9595228433609009) is close to minus their sum (0.9595227241516113).
            PcmCiFilterFfCoefficients_Coef_2 = new FixedPointNumberField(this, q23_1, 0.47976136207580566, -1, one_container_q1_22, true);
            PcmCiFilterFfCoefficients_Coef_1 = new FixedPointNumberField(this, q23_1, -0.9595228433609009, -1, one_container_q1_22, true);
            PcmCiFilterFfCoefficients_Coef_0 = new FixedPointNumberField(this, q23_1, 0.47976136207580566, -1, one_container_q1_22, true);

            // PcmCiFilterFbCoefficients
            PcmCiFilterFbCoefficients_Coef_2 = new FixedPointNumberField(this, q23_1, -0.4603424072265625, -1, 0.9999998807907104, true);
            // Only Coef_2 and Coef_1 exist for the feedback side, created in that order.
            PcmCiFilterFbCoefficients_Coef_1 = new FixedPointNumberField(this, q23_1, 0.9587032794952393, -1, 0.9999998807907104, true);

            // Another full-range signed 24-bit shift field, here defaulting to 1.
            PcmCiFilterLeftShifts = new SignedIntField(this, 24, -8388608, 8388607, 1);

            // InputExpanderPowerEstimation
            for (int i = 0; i < InputExpanderPowerEstimation_Alpha.Length; i++)
            {
                // Every power-estimation alpha defaults to the q23_1 maximum, while its lower
                // bound allows down to -1.
                InputExpanderPowerEstimation_Alpha[i] = new FixedPointNumberField(this, q23_1, 0.9999998807907104, -1, 0.9999998807907104, true);
            }

            for (int i = 0; i < InputExpanderPowerEstimation_Beta.Length; i++)
            {
                // Every beta starts at 0.02384471893310547.
                InputExpanderPowerEstimation_Beta[i] = new FixedPointNumberField(this, q23_1, 0.02384471893310547, -1, 0.9999998807907104, true);
            }

            // InputExpanderParameters
            for (int i = 0; i < InputExpander_Gradient.Length; i++)
            {
                // Gradient and offset both default to 0 in every one of the four slots.
                InputExpander_Gradient[i] = new FixedPointNumberField(this, q23_8, 0, -128, 127.99998474121094, true);
            }

            for (int i = 0; i < InputExpander_Offset.Length; i++)
            {
                InputExpander_Offset[i] = new FixedPointNumberField(this, q23_8, 0, -128, 127.99998474121094, true);
            }

            // DatalogPowestThresholds
            // NOTE Declare in inverse Database order
            foreach (int i in new int[6] { 2, 1, 0, 5, 4, 3 })
            {
                // The index list reverses order within each group of three: 2, 1, 0 and then 5, 4,
                // 3.
                DatalogPowestThresholds_Threshold[i] = new SignedIntField(this, 8, -128, 127, 0);
            }

            // DatalogPowestSmoothingCoefficient
            DatalogPowestSmoothingCoefficient = new FixedPointNumberField(this, q23_1, 0.00012814998626708984, 0, 0.9999998807907104, true);

            // Frequency
            Frequency = new UnsignedIntField(this, 24, 0, 16777215, 6);

            // The checksum uses the CRC-16-CCITT polynomial 4129 (0x1021) with initial value
            // 0xFFFF. It is created after every field and is not stored; its only link to this set
            // is the bank passed to its constructor.
            new Crc16CcittChecksum(this, 0, 669, 4129, 0xFFFF);
        }


        #endregion constructor

        /// <summary>
        /// First runs the private constructor so every field exists with its default value. Then it
        /// applies the modules in a fixed order, so a later module can overwrite what an earlier
        /// one set. Defaults run first and signal classification runs last.
        /// </summary>
        public DspSettingParameterSet(int settingNumber, DspSettingMetadata settingMetadata, DspSystemBankMetadata systemMetadata, ProgramBankMetadata programMetadata)
            : this()
        {
            #region init

            // One internals object is handed to every module except data logging, carrying
            // intermediate values from one Assemble call to the next.
            DspSettingInternals internals = new DspSettingInternals();
            DspSettingDefaultsModule.Assemble(settingMetadata.Defaults, systemMetadata.Defaults, internals, this);
            DspSettingInputExpanderModule.Assemble(systemMetadata.InputExpander, settingMetadata.InputExpander, internals, this);
            DspSettingBeamFormingModule.Assemble(systemMetadata.Defaults, settingMetadata.BeamForming, internals, this);
            DspSettingWindNoiseReductionModule.Assemble(systemMetadata.Defaults, settingMetadata.WindNoiseReduction, internals, this);
            DspSettingMicrophoneShapingFilterModule.Assemble(systemMetadata.Defaults, settingMetadata.MicrophoneShapingFilter, internals, this);
            // Data logging receives only setting and program metadata, without the shared
            // internals.
            DspSettingDataLoggingModule.Assemble(settingMetadata.DataLogging, programMetadata.AutomaticGainControl, programMetadata.Maplaw, this);
            // Receives the setting number and most of the metadata sections, including noise
            // reduction, stimulation and the filter bank from the program metadata.
            DspSettingAcousticMechanicalStimulationModule.Assemble(settingNumber, systemMetadata.Defaults, systemMetadata.AcousticMechanicalStimulation, settingMetadata.AcousticMechanicalStimulation, settingMetadata.Defaults, settingMetadata.BeamForming, settingMetadata.WindNoiseReduction, settingMetadata.InputExpander, settingMetadata.MicrophoneShapingFilter, settingMetadata.SignalClassification, settingMetadata.DataLogging, programMetadata.NoiseReduction, programMetadata.Stimulation, programMetadata.FilterBank, internals, this);
            // Runs after all other modules, just before the switching flag is read.
            DspSettingSignalClassificationModule.Assemble(settingNumber, settingMetadata.SignalClassification, systemMetadata.DataLogging, internals, this);

            // Read only after every module has run, so the value the modules leave decides whether
            // scene overrides apply.
            if (Alg_ClassificationSwitching.Get())
            {
                // For the master itself, the Silence scene configuration is applied, with this set
                // passed as its own master.
                SetClassSpecificParameters(settingMetadata.SignalClassification, ScSceneType.Silence, this);
            }

            #endregion init
        }

        /// <summary>
        /// Builds one class-specific copy of a master set. After the private constructor, it loads
        /// the master's image and then, if the master has switching enabled, overrides the flags
        /// for the given scene.
        /// </summary>
        public DspSettingParameterSet(
            DspSettingSignalClassificationMetadata signalClassificationMetadata,
            DspSettingParameterSet master,
            ScSceneType sceneType
            ) : this()
        {
            // The image is created with class-specific values requested and loaded with the second
            // argument true, so the copy starts from the master's current state rather than from
            // defaults.
            SetFromImage(master.CreateImage(/*useClassSpecificValues =*/ true), true);

            // The master's flag, not the copy's, decides whether scene overrides are applied.
            if (master.Alg_ClassificationSwitching.Get())
            {
                SetClassSpecificParameters(signalClassificationMetadata, sceneType, master);
            }
        }

        #region Functions

        /// <summary>
        /// Looks up the switching-matrix entry for the scene and sets beam-forming, wind and
        /// noise-reduction flags on this set. The master is read only to decide Alg_Nr.
        /// </summary>
        private void SetClassSpecificParameters(DspSettingSignalClassificationMetadata signalClassificationMetadata, ScSceneType sceneType, DspSettingParameterSet master)
        {
            // The matrix is indexed by the scene enum's integer value, so it needs an entry at
            // every index that ScSceneType can produce.
            DspSettingSignalClassificationMetadata.SceneConfiguration cfg = signalClassificationMetadata.SwitchingMatrix[(int)sceneType];

            // When LeaveWnrIndependent is true, Alg_Wnr keeps whatever value the assembly or image
            // gave it.
            if (!signalClassificationMetadata.LeaveWnrIndependent) Alg_Wnr.Set(cfg.WNR);

            // Aggressive mode forces beam-forming mode 2, a front weight of 1 - 2^-23 and a back
            // weight of 0. Passive mode changes only the mode and leaves the weights and threshold
            // as they were.
            if (signalClassificationMetadata.SwitchingMode == ScSwitchingMode.Aggressive)
            {
                Alg_Bf.Set(2 /*abf fb*/);
                BfFrontWeight.Set(0.9999998807907104);
                BfBackWeight.Set(0);
                // With cfg.BF true, the threshold drops to -120, its lower bound. With cfg.BF
                // false, it is raised to 127, its upper bound.
                AbfActivatorPowerThreshold.Set(cfg.BF ? -120 : 127);
            }
            else // ScSwitchingMode_passive
            {
                Alg_Bf.Set(1 /*fbf noabf*/);
            }

            // Alg_AsicNr follows cfg.NR directly, while Alg_Nr below also needs EAS or EMS on the
            // master. For example, with cfg.NR true and both master flags false, AsicNr becomes
            // true but Nr becomes false.
            Alg_AsicNr.Set(cfg.NR);
            Alg_Nr.Set(cfg.NR && (master.Alg_Eas.Get() || master.Alg_Ems.Get()));
            // Alg_AsicTr is taken straight from the scene configuration, with no dependency on the
            // master.
            Alg_AsicTr.Set(cfg.TR);
        }

        #endregion
    }
}
