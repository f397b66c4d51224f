/*
 * Defines one DSP setting as a bank of bit fields. The private constructor creates all of its
 * fields against this bank, each with a width or fixed-point format, a default and an allowed
 * range, calls IncreaseSize between groups, and ends by attaching a CRC-16 checksum object. The
 * first public constructor then runs a fixed sequence of Assemble modules that fill the fields
 * from setting, system and program metadata, with five of them sharing one DspSettingInternals
 * object. The second public constructor copies a master set through its image and, if that master
 * has classification switching on, overlays scene-specific values. SetClassSpecificParameters is
 * the step both constructors use to write those per-scene flags and beamformer values.
 */
using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Banks.Field;
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Hardware.Processors.Opus4.Modules;
using Dradedor.Core.Utility.Common.FixedPointArithmetic;

namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets
{
    /// <summary>
    /// Exposes its fields as public readonly field objects instead of properties; callers read and
    /// write values through their Get and Set methods, as SetClassSpecificParameters does.
    /// </summary>
    public class DspSettingParameterSet : Bank 
    {
        /// <summary>
        /// Four 3-bit preamp values. The defaults are 0, 3, 3 and 1 for Ai3, Ai2, Ai1 and Ai0, in
        /// that order.
        /// </summary>
        public readonly UnsignedIntField InputPreamps_Ai3;
        public readonly UnsignedIntField InputPreamps_Ai2;
        public readonly UnsignedIntField InputPreamps_Ai1;
        public readonly UnsignedIntField InputPreamps_Ai0;
        /// <summary>
        /// Two 12-bit indices with range 0..4095, both defaulting to 0.
        /// </summary>
        public readonly UnsignedIntField CalibrationIndex_OutputIndex;
        public readonly UnsignedIntField CalibrationIndex_InputIndex;
        /// <summary>
        /// Each entry is 4 bits wide but limited to 0..3. The defaults are D=0, C=3, B=2 and A=1.
        /// </summary>
        public readonly UnsignedIntField InputOrder_D;
        public readonly UnsignedIntField InputOrder_C;
        public readonly UnsignedIntField InputOrder_B;
        public readonly UnsignedIntField InputOrder_A;
        /// <summary>
        /// Eight weights in the 12-bit unsigned fractional format ufp31, with range 0 to weightMax.
        /// Only the Standard weights of A and D default to weightMax; the rest default to 0.
        /// </summary>
        public readonly FixedPointNumberField Input_Weight_A_Accessory;
        public readonly FixedPointNumberField Input_Weight_A_Standard;
        public readonly FixedPointNumberField Input_Weight_B_Accessory;
        public readonly FixedPointNumberField Input_Weight_B_Standard;
        public readonly FixedPointNumberField Input_Weight_C_Accessory;
        public readonly FixedPointNumberField Input_Weight_C_Standard;
        public readonly FixedPointNumberField Input_Weight_D_Accessory;
        public readonly FixedPointNumberField Input_Weight_D_Standard;
        /// <summary>
        /// Same format, range and defaults as the Input_Weight group: A and D Standard start at
        /// weightMax and the others at 0.
        /// </summary>
        public readonly FixedPointNumberField ClassificationInput_Weight_A_Accessory;
        public readonly FixedPointNumberField ClassificationInput_Weight_A_Standard;
        public readonly FixedPointNumberField ClassificationInput_Weight_B_Accessory;
        public readonly FixedPointNumberField ClassificationInput_Weight_B_Standard;
        public readonly FixedPointNumberField ClassificationInput_Weight_C_Accessory;
        public readonly FixedPointNumberField ClassificationInput_Weight_C_Standard;
        public readonly FixedPointNumberField ClassificationInput_Weight_D_Accessory;
        public readonly FixedPointNumberField ClassificationInput_Weight_D_Standard;
        /// <summary>
        /// The two Int delays are 4-bit (0..15, defaults 2 and 1). FrontMic is 12-bit (0..4095,
        /// default 1).
        /// </summary>
        public readonly UnsignedIntField AbfDelay_BackInt;
        public readonly UnsignedIntField AbfDelay_FrontInt;
        public readonly UnsignedIntField AbfDelay_FrontMic;
        public readonly FixedPointNumberField AbfAp;
        public readonly UnsignedIntField FbfDelay_BackInt;
        public readonly UnsignedIntField FbfDelay_BackMic;
        /// <summary>
        /// These weights default to the top of their 0 to 1−2^-23 range. In Weights switching mode,
        /// BfFrontWeight is set back to that top value and BfBackWeight to 0.
        /// </summary>
        public readonly FixedPointNumberField BfFrontWeight;
        public readonly FixedPointNumberField FbfFrontWeightOmni;
        public readonly FixedPointNumberField BfBackWeight;
        public readonly FixedPointNumberField AbfActivatorPwrWeight;
        public readonly FixedPointNumberField BfPreemphasisCoef;
        /// <summary>
        /// Range -120..127, defaulting to its minimum. SetClassSpecificParameters writes either
        /// -120 or 127, the two ends of this range.
        /// </summary>
        public readonly FixedPointNumberField AbfActivatorPowerThreshold;
        public readonly FixedPointNumberField AbfActivatorMiThreshold;
        public readonly FixedPointNumberField AbfAbfToOmniVolumeCorrection;
        /// <summary>
        /// The arrays are allocated by their initializers, which run before any constructor body;
        /// the private constructor then fills every slot.
        /// </summary>
        public readonly FixedPointNumberField[] AlphaBeta_Alpha = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] AlphaBeta_Beta = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] CompressorSet_ExpansionThreshold = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] CompressorSet_ExpansionRatio = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] CompressorSet_CompressionThreshold = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] CompressorSet_CompressionRatio = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] CompressorSet_MaximumGain = new FixedPointNumberField[9];
        /// <summary>
        /// Only PcmTrigger, Compressor and Swift default to true. Alg_Bf, among them, is a 2-bit
        /// value 0..3 rather than a flag; it defaults to 0 and is set to 1 or 2 by the switching
        /// step.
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
        public readonly FixedPointNumberField FbmStep;
        public readonly FixedPointNumberField FbmLeakage;
        public readonly SignedIntField FbmShift;
        /// <summary>
        /// Eight coefficients with mirror-symmetric defaults: entry k equals entry 7−k.
        /// </summary>
        public readonly FixedPointNumberField[] FbmPrefilter_Coef = new FixedPointNumberField[8];
        public readonly FixedPointNumberField VolumeStep;
        public readonly SignedIntField VolumeMaxMinStart_Max;
        public readonly SignedIntField VolumeMaxMinStart_Min;
        public readonly SignedIntField VolumeMaxMinStart_Start;
        /// <summary>
        /// Eight 6-bit thresholds (0..63). Entry k defaults to k+1, so the defaults run 1 through
        /// 8. DatalogThrRange_Thresholds below has the same layout.
        /// </summary>
        public readonly UnsignedIntField[] DatalogVolumeRange_Threshold = new UnsignedIntField[8];
        public readonly UnsignedIntField[] DatalogThrRange_Thresholds = new UnsignedIntField[8];
        /// <summary>
        /// Matches the length of WindLowpassFilter_Coef, which is allocated with the literal 8.
        /// </summary>
        public const int NUMBER_OF_WNR_LOWPASS_FILTERS = 8;
        public readonly FixedPointNumberField[] WindLowpassFilter_Coef = new FixedPointNumberField[8];
        public readonly SignedIntField WindLowpassFilterLeftShift;
        public readonly FixedPointNumberField WindLowpassDamping;
        public readonly FixedPointNumberField WindRelease;
        public readonly FixedPointNumberField WindAttack;
        public readonly FixedPointNumberField WindDetectionSensitivity;
        /// <summary>
        /// Per-entry NR values. Mi defaults to 11. Slope defaults to about 0.75 and has a floor of
        /// 0. Suppression defaults to -5 and has a ceiling of 0.
        /// </summary>
        public readonly FixedPointNumberField[] NrParameters_Mi = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] NrParameters_Slope = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] NrParameters_Suppression = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] AlphaBetaMiFloor_Alpha = new FixedPointNumberField[9];
        public readonly FixedPointNumberField[] AlphaBetaMiFloor_Beta = new FixedPointNumberField[9];
        /// <summary>
        /// Two 8-bit delays, limited to 0..176 and defaulting to 0.
        /// </summary>
        public readonly UnsignedIntField PcmDelay_MsDelay;
        public readonly UnsignedIntField PcmDelay_CiDelay;
        /// <summary>
        /// Reload indices default to 0..5 in the order Silence, Overdrive, Background, Music,
        /// Speaker, Speechplusnoise. Reserved1 and Reserved2 default to 0 and 1.
        /// </summary>
        public readonly UnsignedIntField SettingReloadIndices_Indices_SilenceOverdriveBackground_Background;
        public readonly UnsignedIntField SettingReloadIndices_Indices_SilenceOverdriveBackground_Overdrive;
        public readonly UnsignedIntField SettingReloadIndices_Indices_SilenceOverdriveBackground_Silence;
        public readonly UnsignedIntField SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speechplusnoise;
        public readonly UnsignedIntField SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speaker;
        public readonly UnsignedIntField SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Music;
        public readonly UnsignedIntField SettingReloadIndices_Indices_Reserved1Reserved2_Reserved2;
        public readonly UnsignedIntField SettingReloadIndices_Indices_Reserved1Reserved2_Reserved1;
        /// <summary>
        /// Feed-forward Coef_0 and Coef_2 share one default, and Coef_1 is about -0.96. The
        /// feedback side has no Coef_0 field.
        /// </summary>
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
        /// <summary>
        /// 32 sfp331 entries, each defaulting to 0.
        /// </summary>
        public readonly FixedPointNumberField[] MaximumAllowedOutpow_Bin = new FixedPointNumberField[32];
        public readonly FixedPointNumberField DatalogPowestSmoothingCoefficient;
        /// <summary>
        /// Six 8-bit signed thresholds, all defaulting to 0.
        /// </summary>
        public readonly SignedIntField[] DatalogPowestThresholds_Threshold = new SignedIntField[6];
        /// <summary>
        /// 24-bit unsigned value using the full range 0..16777215 (2^24−1), with default 6.
        /// </summary>
        public readonly UnsignedIntField Frequency;

        /// <summary>
        /// Builds every field with its default and range; both public constructors chain here
        /// first. The sequence of field creations and IncreaseSize calls below is what lays out the
        /// bank, so keep each line's position when editing.
        /// </summary>
        private DspSettingParameterSet () : base(null)
        {
            // The maximum used with this format, 0.9999998807907104, equals 1−2^-23. That fits 24
            // bits with 23 fractional bits, giving a step of about 1.19e-7 and values from -1 to
            // just under 1.
            var sfp11 = new SignedFixedPointNumberFormat(24, 1);
            // The maximum 127.99998474121094 equals 128−2^-16. That fits 24 bits with 16
            // fractional bits, so values run from -128 to just under 128 in steps of about
            // 1.53e-5.
            var sfp331 = new SignedFixedPointNumberFormat(24, 8);
            // The maximum 0.999755859375 (weightMax) equals 1−2^-12, the largest value in 12
            // fractional bits with no integer part.
            var ufp31 = new UnsignedFixedPointNumberFormat(12, 0);
            // The loop bound comes from AlphaBeta_Alpha alone. AlphaBeta_Beta must therefore have
            // the same length: if it were shorter, this would throw, and if it were longer, the
            // extra slots would stay null. Both have 9 entries.
            for (var i = 0; i < AlphaBeta_Alpha.Length; i++)
            {
                // Alpha defaults to about 0.0343 and Beta to about 0.00954, both limited to 0 and
                // above.
                AlphaBeta_Alpha[i] = new FixedPointNumberField(this, sfp11, 0.03427267074584961, 0, 0.9999998807907104, true);
                AlphaBeta_Beta[i] = new FixedPointNumberField(this, sfp11, 0.0095367431640625, 0, 0.9999998807907104, true);
            }
            // The same shared-length rule covers all five compressor arrays. Expansion thresholds
            // default to -50, compression thresholds to -30, and ratios and maximum gain to 0.
            for (var i = 0; i < CompressorSet_ExpansionThreshold.Length; i++)
            {
                CompressorSet_ExpansionThreshold[i] = new FixedPointNumberField(this, sfp331, -50, -128, 127.99998474121094, true);
                CompressorSet_ExpansionRatio[i] = new FixedPointNumberField(this, sfp331, 0, -128, 127.99998474121094, true);
                CompressorSet_CompressionThreshold[i] = new FixedPointNumberField(this, sfp331, -30, -128, 127.99998474121094, true);
                CompressorSet_CompressionRatio[i] = new FixedPointNumberField(this, sfp331, 0, -128, 127.99998474121094, true);
                CompressorSet_MaximumGain[i] = new FixedPointNumberField(this, sfp331, 0, -128, 127.99998474121094, true);
            }
            // These three groups of arrays are created before InputPreamps, so in creation order
            // they come first even though they are declared further down.
            for (var i = 0; i < MaximumAllowedOutpow_Bin.Length; i++)
            {
                MaximumAllowedOutpow_Bin[i] = new FixedPointNumberField(this, sfp331, 0, -128, 127.99998474121094, true);
            }
            // IncreaseSize is called on this bank with counts 9, 1, 1, 1, 8, 4, 8, 8 and 8 at
            // fixed points between field creations.
            IncreaseSize(9);
            // Created from Ai3 down to Ai0, with IncreaseSize(1) between each pair of 3-bit
            // fields.
            InputPreamps_Ai3 = new UnsignedIntField(this, 3, 0, 7, 0);
            IncreaseSize(1);
            InputPreamps_Ai2 = new UnsignedIntField(this, 3, 0, 7, 3);
            IncreaseSize(1);
            InputPreamps_Ai1 = new UnsignedIntField(this, 3, 0, 7, 3);
            IncreaseSize(1);
            InputPreamps_Ai0 = new UnsignedIntField(this, 3, 0, 7, 1);
            // 4095 is 2^12−1, the largest 12-bit value.
            CalibrationIndex_OutputIndex = new UnsignedIntField(this, 12, 0, 4095, 0);
            CalibrationIndex_InputIndex = new UnsignedIntField(this, 12, 0, 4095, 0);
            IncreaseSize(8);
            // Created in the order D, C, B, A, each with a 4-bit width but a maximum of 3.
            InputOrder_D = new UnsignedIntField(this, 4, 0, 3, 0);
            InputOrder_C = new UnsignedIntField(this, 4, 0, 3, 3);
            InputOrder_B = new UnsignedIntField(this, 4, 0, 3, 2);
            InputOrder_A = new UnsignedIntField(this, 4, 0, 3, 1);
            // 1−2^-12, the top of the ufp31 range. It serves as both the maximum and the non-zero
            // default of the weights below.
            var weightMax = 0.999755859375;
            Input_Weight_A_Accessory = new FixedPointNumberField(this, ufp31, 0, 0, weightMax, true);
            Input_Weight_A_Standard = new FixedPointNumberField(this, ufp31, weightMax, 0, weightMax, true);
            Input_Weight_B_Accessory = new FixedPointNumberField(this, ufp31, 0, 0, weightMax, true);
            Input_Weight_B_Standard = new FixedPointNumberField(this, ufp31, 0, 0, weightMax, true);
            Input_Weight_C_Accessory = new FixedPointNumberField(this, ufp31, 0, 0, weightMax, true);
            Input_Weight_C_Standard = new FixedPointNumberField(this, ufp31, 0, 0, weightMax, true);
            Input_Weight_D_Accessory = new FixedPointNumberField(this, ufp31, 0, 0, weightMax, true);
            Input_Weight_D_Standard = new FixedPointNumberField(this, ufp31, weightMax, 0, weightMax, true);
            ClassificationInput_Weight_A_Accessory = new FixedPointNumberField(this, ufp31, 0, 0, weightMax, true);
            ClassificationInput_Weight_A_Standard = new FixedPointNumberField(this, ufp31, weightMax, 0, weightMax, true);
            ClassificationInput_Weight_B_Accessory = new FixedPointNumberField(this, ufp31, 0, 0, weightMax, true);
            ClassificationInput_Weight_B_Standard = new FixedPointNumberField(this, ufp31, 0, 0, weightMax, true);
            ClassificationInput_Weight_C_Accessory = new FixedPointNumberField(this, ufp31, 0, 0, weightMax, true);
            ClassificationInput_Weight_C_Standard = new FixedPointNumberField(this, ufp31, 0, 0, weightMax, true);
            ClassificationInput_Weight_D_Accessory = new FixedPointNumberField(this, ufp31, 0, 0, weightMax, true);
            ClassificationInput_Weight_D_Standard = new FixedPointNumberField(this, ufp31, weightMax, 0, weightMax, true);
            IncreaseSize(4);
            // The second to fourth arguments are 4, 0 and 15; 15 is 2^4−1.
            AbfDelay_BackInt = new UnsignedIntField(this, 4, 0, 15, 2);
            AbfDelay_FrontInt = new UnsignedIntField(this, 4, 0, 15, 1);
            AbfDelay_FrontMic = new UnsignedIntField(this, 12, 0, 4095, 1);
            // Default about 0.985, allowed down to -1.
            AbfAp = new FixedPointNumberField(this, sfp11, 0.9848799705505371, -1, 0.9999998807907104, true);
            IncreaseSize(8);
            FbfDelay_BackInt = new UnsignedIntField(this, 4, 0, 15, 1);
            FbfDelay_BackMic = new UnsignedIntField(this, 12, 0, 4095, 1);
            BfFrontWeight = new FixedPointNumberField(this, sfp11, 0.9999998807907104, 0, 0.9999998807907104, true);
            FbfFrontWeightOmni = new FixedPointNumberField(this, sfp11, 0.9999998807907104, 0, 0.9999998807907104, true);
            BfBackWeight = new FixedPointNumberField(this, sfp11, 0.9999998807907104, 0, 0.9999998807907104, true);
            AbfActivatorPwrWeight = new FixedPointNumberField(this, sfp11, 0.5, 0, 0.9999998807907104, true);
            // Default about 0.9, allowed down to -1.
            BfPreemphasisCoef = new FixedPointNumberField(this, sfp11, 0.8999999761581421, -1, 0.9999998807907104, true);
            // The range here is -120..127 rather than the full sfp331 range.
            // AbfActivatorMiThreshold below also stops at 127 but reaches down to -128.
            AbfActivatorPowerThreshold = new FixedPointNumberField(this, sfp331, -120, -120, 127, true);
            AbfActivatorMiThreshold = new FixedPointNumberField(this, sfp331, -120, -128, 127, true);
            // Default about -6.02, using the full sfp331 range.
            AbfAbfToOmniVolumeCorrection = new FixedPointNumberField(this, sfp331, -6.0206146240234375, -128, 127.99998474121094, true);
            // The flags are created in this fixed sequence, each taking only the bank and its
            // default.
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
            Alg_Bf = new UnsignedIntField(this, 2, 0, 3, 0);
            Alg_Vcposition = new BoolField(this, false);
            Alg_Nr = new BoolField(this, false);
            // FbmStep defaults to 0.000732421875 = 3·2^-12. FbmLeakage below defaults to
            // 0.999755859375 = 1−2^-12.
            FbmStep = new FixedPointNumberField(this, sfp11, 0.000732421875, 0, 0.9999998807907104, true);
            FbmLeakage = new FixedPointNumberField(this, sfp11, 0.999755859375, 0, 0.9999998807907104, true);
            // Stored in 24 bits but constrained to -23..23, with default 12.
            FbmShift = new SignedIntField(this, 24, -23, 23, 12);
            // Created from index 7 down to 0, so the symmetric pairs are created mirrored: entry 7
            // first and entry 0 last.
            FbmPrefilter_Coef[7] = new FixedPointNumberField(this, sfp11, -0.10961270332336426, -1, 0.9999998807907104, true);
            FbmPrefilter_Coef[6] = new FixedPointNumberField(this, sfp11, 0.09601986408233643, -1, 0.9999998807907104, true);
            FbmPrefilter_Coef[5] = new FixedPointNumberField(this, sfp11, 0.14502406120300293, -1, 0.9999998807907104, true);
            FbmPrefilter_Coef[4] = new FixedPointNumberField(this, sfp11, 0.21470272541046143, -1, 0.9999998807907104, true);
            FbmPrefilter_Coef[3] = new FixedPointNumberField(this, sfp11, 0.21470272541046143, -1, 0.9999998807907104, true);
            FbmPrefilter_Coef[2] = new FixedPointNumberField(this, sfp11, 0.14502406120300293, -1, 0.9999998807907104, true);
            FbmPrefilter_Coef[1] = new FixedPointNumberField(this, sfp11, 0.09601986408233643, -1, 0.9999998807907104, true);
            FbmPrefilter_Coef[0] = new FixedPointNumberField(this, sfp11, -0.10961270332336426, -1, 0.9999998807907104, true);
            // VolumeStep defaults to 1 in sfp331. The three volume values are 8-bit signed
            // (-128..127) and default to 0.
            VolumeStep = new FixedPointNumberField(this, sfp331, 1, -128, 127.99998474121094, true);
            VolumeMaxMinStart_Max = new SignedIntField(this, 8, -128, 127, 0);
            VolumeMaxMinStart_Min = new SignedIntField(this, 8, -128, 127, 0);
            VolumeMaxMinStart_Start = new SignedIntField(this, 8, -128, 127, 0);
            // Creation order is 3, 2, 1, 0, 7, 6, 5, 4, descending within each half of four. The
            // defaults still follow index+1.
            DatalogVolumeRange_Threshold[3] = new UnsignedIntField(this, 6, 0, 63, 4);
            DatalogVolumeRange_Threshold[2] = new UnsignedIntField(this, 6, 0, 63, 3);
            DatalogVolumeRange_Threshold[1] = new UnsignedIntField(this, 6, 0, 63, 2);
            DatalogVolumeRange_Threshold[0] = new UnsignedIntField(this, 6, 0, 63, 1);
            DatalogVolumeRange_Threshold[7] = new UnsignedIntField(this, 6, 0, 63, 8);
            DatalogVolumeRange_Threshold[6] = new UnsignedIntField(this, 6, 0, 63, 7);
            DatalogVolumeRange_Threshold[5] = new UnsignedIntField(this, 6, 0, 63, 6);
            DatalogVolumeRange_Threshold[4] = new UnsignedIntField(this, 6, 0, 63, 5);
            // Same creation order and defaults as DatalogVolumeRange_Threshold.
            DatalogThrRange_Thresholds[3] = new UnsignedIntField(this, 6, 0, 63, 4);
            DatalogThrRange_Thresholds[2] = new UnsignedIntField(this, 6, 0, 63, 3);
            DatalogThrRange_Thresholds[1] = new UnsignedIntField(this, 6, 0, 63, 2);
            DatalogThrRange_Thresholds[0] = new UnsignedIntField(this, 6, 0, 63, 1);
            DatalogThrRange_Thresholds[7] = new UnsignedIntField(this, 6, 0, 63, 8);
            DatalogThrRange_Thresholds[6] = new UnsignedIntField(this, 6, 0, 63, 7);
            DatalogThrRange_Thresholds[5] = new UnsignedIntField(this, 6, 0, 63, 6);
            DatalogThrRange_Thresholds[4] = new UnsignedIntField(this, 6, 0, 63, 5);
            // Created in ascending index, with defaults rising from about 0.118 to about 0.850.
            WindLowpassFilter_Coef[0] = new FixedPointNumberField(this, sfp11, 0.118399977684021, -1, 0.9999998807907104, true);
            WindLowpassFilter_Coef[1] = new FixedPointNumberField(this, sfp11, 0.25520002841949463, -1, 0.9999998807907104, true);
            WindLowpassFilter_Coef[2] = new FixedPointNumberField(this, sfp11, 0.3999999761581421, -1, 0.9999998807907104, true);
            WindLowpassFilter_Coef[3] = new FixedPointNumberField(this, sfp11, 0.5407999753952026, -1, 0.9999998807907104, true);
            WindLowpassFilter_Coef[4] = new FixedPointNumberField(this, sfp11, 0.6663999557495117, -1, 0.9999998807907104, true);
            WindLowpassFilter_Coef[5] = new FixedPointNumberField(this, sfp11, 0.7655999660491943, -1, 0.9999998807907104, true);
            WindLowpassFilter_Coef[6] = new FixedPointNumberField(this, sfp11, 0.8279999494552612, -1, 0.9999998807907104, true);
            WindLowpassFilter_Coef[7] = new FixedPointNumberField(this, sfp11, 0.8503999710083008, -1, 0.9999998807907104, true);
            // Uses the full 24-bit signed range -2^23..2^23−1, with default -3.
            WindLowpassFilterLeftShift = new SignedIntField(this, 24, -8388608, 8388607, -3);
            // Defaults: damping 0, release about 0.99982, attack about 0.99785, sensitivity about
            // 0.01, all limited to 0 and above.
            WindLowpassDamping = new FixedPointNumberField(this, sfp11, 0, 0, 0.9999998807907104, true);
            WindRelease = new FixedPointNumberField(this, sfp11, 0.999817967414856, 0, 0.9999998807907104, true);
            WindAttack = new FixedPointNumberField(this, sfp11, 0.9978510141372681, 0, 0.9999998807907104, true);
            WindDetectionSensitivity = new FixedPointNumberField(this, sfp11, 0.009999990463256836, 0, 0.9999998807907104, true);
            // The bound comes from NrParameters_Mi, so NrParameters_Slope and
            // NrParameters_Suppression must have the same length; all three have 9 entries.
            for (var i = 0; i < NrParameters_Mi.Length; i++)
            {
                NrParameters_Mi[i] = new FixedPointNumberField(this, sfp331, 11, -128, 127.99998474121094, true);
                NrParameters_Slope[i] = new FixedPointNumberField(this, sfp331, 0.750030517578125, 0, 127.99998474121094, true);
                NrParameters_Suppression[i] = new FixedPointNumberField(this, sfp331, -5, -128, 0, true);
            }
            // Same shared-length rule. Beta defaults to the top of its range, 1−2^-23.
            for (var i = 0; i < AlphaBetaMiFloor_Alpha.Length; i++)
            {
                AlphaBetaMiFloor_Alpha[i] = new FixedPointNumberField(this, sfp11, 0.029573678970336914, 0, 0.9999998807907104, true);
                AlphaBetaMiFloor_Beta[i] = new FixedPointNumberField(this, sfp11, 0.9999998807907104, 0, 0.9999998807907104, true);
            }
            IncreaseSize(8);
            // 8 bits wide but capped at 176.
            PcmDelay_MsDelay = new UnsignedIntField(this, 8, 0, 176, 0);
            PcmDelay_CiDelay = new UnsignedIntField(this, 8, 0, 176, 0);
            // Created Background, Overdrive, Silence (defaults 2, 1, 0), then Speechplusnoise,
            // Speaker, Music (5, 4, 3), descending by default value within each triple.
            SettingReloadIndices_Indices_SilenceOverdriveBackground_Background = new UnsignedIntField(this, 8, 0, 255, 2);
            SettingReloadIndices_Indices_SilenceOverdriveBackground_Overdrive = new UnsignedIntField(this, 8, 0, 255, 1);
            SettingReloadIndices_Indices_SilenceOverdriveBackground_Silence = new UnsignedIntField(this, 8, 0, 255, 0);
            SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speechplusnoise = new UnsignedIntField(this, 8, 0, 255, 5);
            SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speaker = new UnsignedIntField(this, 8, 0, 255, 4);
            SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Music = new UnsignedIntField(this, 8, 0, 255, 3);
            IncreaseSize(8);
            // Reserved2 is created before Reserved1, with defaults 1 and 0.
            SettingReloadIndices_Indices_Reserved1Reserved2_Reserved2 = new UnsignedIntField(this, 8, 0, 255, 1);
            SettingReloadIndices_Indices_Reserved1Reserved2_Reserved1 = new UnsignedIntField(this, 8, 0, 255, 0);
            // Feed-forward coefficients are created from Coef_2 down to Coef_0, followed by
            // feedback Coef_2 and Coef_1.
            PcmCiFilterFfCoefficients_Coef_2 = new FixedPointNumberField(this, sfp11, 0.47976136207580566, -1, 0.9999998807907104, true);
            PcmCiFilterFfCoefficients_Coef_1 = new FixedPointNumberField(this, sfp11, -0.9595228433609009, -1, 0.9999998807907104, true);
            PcmCiFilterFfCoefficients_Coef_0 = new FixedPointNumberField(this, sfp11, 0.47976136207580566, -1, 0.9999998807907104, true);
            PcmCiFilterFbCoefficients_Coef_2 = new FixedPointNumberField(this, sfp11, -0.4603424072265625, -1, 0.9999998807907104, true);
            PcmCiFilterFbCoefficients_Coef_1 = new FixedPointNumberField(this, sfp11, 0.9587032794952393, -1, 0.9999998807907104, true);
            // Full 24-bit signed range, with default 1.
            PcmCiFilterLeftShifts = new SignedIntField(this, 24, -8388608, 8388607, 1);
            // Each of these four loops uses its own array's length, so unlike the paired loops
            // above they do not depend on each other's sizes. Alpha defaults to the top of its
            // range and Beta to about 0.0238.
            for (var i = 0; i < InputExpanderPowerEstimation_Alpha.Length; i++) InputExpanderPowerEstimation_Alpha[i] = new FixedPointNumberField(this, sfp11, 0.9999998807907104, -1, 0.9999998807907104, true);
            for (var i = 0; i < InputExpanderPowerEstimation_Beta.Length; i++) InputExpanderPowerEstimation_Beta[i] = new FixedPointNumberField(this, sfp11, 0.02384471893310547, -1, 0.9999998807907104, true);
            for (var i = 0; i < InputExpander_Gradient.Length; i++) InputExpander_Gradient[i] = new FixedPointNumberField(this, sfp331, 0, -128, 127.99998474121094, true);
            for (var i = 0; i < InputExpander_Offset.Length; i++) InputExpander_Offset[i] = new FixedPointNumberField(this, sfp331, 0, -128, 127.99998474121094, true);
            // Index order 2, 1, 0, 5, 4, 3, descending within each triple. All entries default to
            // 0.
            foreach (var i in new[] { 2, 1, 0, 5, 4, 3 })
            {
                DatalogPowestThresholds_Threshold[i] = new SignedIntField(this, 8, -128, 127, 0);
            }
            // Created after the thresholds, although it is declared before them.
            DatalogPowestSmoothingCoefficient = new FixedPointNumberField(this, sfp11, 0.00012814998626708984, 0, 0.9999998807907104, true);
            Frequency = new UnsignedIntField(this, 24, 0, 16777215, 6);
            // Created last, after all fields, and given this bank but not stored. 0x1021 and
            // 0xFFFF are the polynomial and initial value of the common CRC-16-CCITT variant.
            new Crc16CcittChecksum(this, 0, 669, 0x1021, 0xFFFF);
        }
        
        /// <summary>
        /// Chains to the private constructor for defaults, then runs the Assemble modules in a
        /// fixed order. A later module may overwrite values written by an earlier one. The input
        /// expander, beamforming, WNR, acoustic-mechanical stimulation and signal classification
        /// modules all receive the same internals object.
        /// </summary>
        public DspSettingParameterSet (int settingNumber, DspSettingMetadata settingMetadata, DspSystemBankMetadata systemMetadata, ProgramBankMetadata programMetadata) : this()
        {
            var internals = new DspSettingInternals();
            // Runs first, so every module after it works on top of these values.
            DspSettingDefaultsModule.Assemble(settingMetadata.DefaultsMetadata, this);
            DspSettingInputExpanderModule.Assemble(systemMetadata.InputExpanderMetadata, settingMetadata.InputExpanderMetadata, internals, this);
            DspSettingBeamFormingModule.Assemble(systemMetadata.DefaultsMetadata, settingMetadata.BeamFormingMetadata, internals, this);
            DspSettingWindNoiseReductionModule.Assemble(systemMetadata.DefaultsMetadata, settingMetadata.WindNoiseReductionMetadata, internals, this);
            DspSettingMicrophoneShapingFilterModule.Assemble(systemMetadata.DefaultsMetadata, settingMetadata.MicrophoneShapingFilterMetadata, this);
            DspSettingDataLoggingModule.Assemble(settingMetadata.DataLoggingMetadata, programMetadata.AutomaticGainControlMetadata, programMetadata.MaplawMetadata, this);
            // Runs after the input expander, beamforming and WNR modules, which received the same
            // internals object. It also gets settingNumber and metadata from all three sources.
            DspSettingAcousticMechanicalStimulationModule.Assemble(settingNumber, systemMetadata.DefaultsMetadata, systemMetadata.AcousticMechanicalStimulationMetadata, systemMetadata.DataLoggingMetadata, settingMetadata.AcousticMechanicalStimulationMetadata, settingMetadata.DefaultsMetadata, settingMetadata.InputExpanderMetadata, settingMetadata.MicrophoneShapingFilterMetadata, settingMetadata.SignalClassificationMetadata, settingMetadata.DataLoggingMetadata, programMetadata.NoiseReductionMetadata, programMetadata.StimulationMetadata, programMetadata.FilterBankMetadata, internals, this);
            // Runs last. Alg_ClassificationSwitching defaults to false, so the check below sees
            // true only if one of the Assemble calls set it.
            DspSettingSignalClassificationModule.Assemble(settingNumber, settingMetadata.SignalClassificationMetadata, settingMetadata.InputExpanderMetadata, systemMetadata.DataLoggingMetadata, internals, this);
            
            // Initialize settings from mode switching metadata if enabled
            if (Alg_ClassificationSwitching.Get())
            {
                // Passing this as master means Alg_Eas and Alg_Ems are read from this set itself,
                // and the Silence scene's values are applied to the base setting.
                SetClassSpecificParameters(settingMetadata.SignalClassificationMetadata, ScSceneType.Silence, this);
            }
        }

        /// <summary>
        /// Builds a scene-specific copy of master. The chained constructor sets defaults, which are
        /// then replaced by the master's values.
        /// </summary>
        public DspSettingParameterSet (DspSettingSignalClassificationMetadata signalClassificationMetadata, DspSettingParameterSet master, ScSceneType mode) : this()
        {
            // The image created from master carries its values into this set, overwriting the
            // defaults from the private constructor.
            SetFromImage(master.CreateImage(true), true);
            // The switching flag is read from master, not from this set.
            if (master.Alg_ClassificationSwitching.Get())
            {
                // master is passed on so that the Alg_Eas and Alg_Ems check uses the master's
                // values.
                SetClassSpecificParameters(signalClassificationMetadata, mode, master);
            }
        }

        /// <summary>
        /// Looks up the scene's entry in SwitchingMatrix and writes the per-scene WNR, beamformer,
        /// NR and TR settings into this set. Flags not named here keep whatever value the set
        /// already holds.
        /// </summary>
        private void SetClassSpecificParameters (DspSettingSignalClassificationMetadata signalClassificationMetadata, ScSceneType sceneType, DspSettingParameterSet master)
        {
            var newProperties = signalClassificationMetadata.SwitchingMatrix[sceneType];

            // When LeaveWnrIndependent is true, Alg_Wnr keeps its copied or assembled value.
            if (!signalClassificationMetadata.LeaveWnrIndependent)
            {
                Alg_Wnr.Set(newProperties.WNR);
            }
            // In Weights mode, Alg_Bf becomes 2 with fixed weights: front at 1−2^-23 and back at
            // 0. The scene's BF flag then chooses the threshold: true gives -120 and false gives
            // 127. In any other mode, only Alg_Bf changes, to 1; the weights and threshold are
            // left as they were.
            if (signalClassificationMetadata.SwitchingMode == ScSwitchingMode.Weights)
            {
                Alg_Bf.Set(2);
                BfFrontWeight.Set(0.9999998807907104);
                BfBackWeight.Set(0);
                AbfActivatorPowerThreshold.Set(newProperties.BF ? -120 : 127);
            }
            else
            {
                Alg_Bf.Set(1);
            }
            Alg_AsicNr.Set(newProperties.NR);
            // Alg_Nr needs both the scene's NR and either Eas or Ems on master. For example, NR
            // true with Eas and Ems both false gives Alg_AsicNr true but Alg_Nr false.
            Alg_Nr.Set(newProperties.NR && (master.Alg_Eas.Get() || master.Alg_Ems.Get()));
            Alg_AsicTr.Set(newProperties.TR);
        }
    }
}
