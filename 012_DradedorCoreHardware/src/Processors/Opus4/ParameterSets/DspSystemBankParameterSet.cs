/*
 * Declares the parameter set of a `Bank` subclass as 495 public readonly field objects, one per
 * named parameter, with no other members and no logic. The fields use four types from the
 * `Banks.Field` namespace: `UnsignedIntField`, `SignedIntField`, `FixedPointNumberField` and
 * `BoolField`. The type picked for each member fixes which representation that parameter is read
 * and written through. Related parameters share a name prefix, and repeated structures follow
 * fixed patterns: seven beep groups, six-field filter sections, 8 by 8 tables and a parallel
 * "Fast" copy of one block. Because every field is readonly, it can be assigned only in an
 * initializer or constructor of this class. Afterwards the reference stays fixed, though the state
 * inside the referenced object is not frozen by readonly.
 */
using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Banks.Field;

namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets
{
    public partial class DspSystemBankParameterSet : Bank
    {
        /// <summary>
        /// Five unsigned index entries, numbered 0 to 4, are split across two words. Word0 holds
        /// entries 2, 1 and 0, and Word1 holds entries 4 and 3. Within each word the highest entry
        /// comes first, so declaration order is not index order. Keep this descending order when
        /// matching a field to its index.
        /// </summary>
        public readonly UnsignedIntField RamSettingsIndexList_IndexList_Word0_IndexSetting2;
        public readonly UnsignedIntField RamSettingsIndexList_IndexList_Word0_IndexSetting1;
        public readonly UnsignedIntField RamSettingsIndexList_IndexList_Word0_IndexSetting0;
        /// <summary>
        /// Word1 carries only two entries, 4 then 3, against three in Word0. This is the same
        /// high-to-low order within a word as in Word0.
        /// </summary>
        public readonly UnsignedIntField RamSettingsIndexList_IndexList_Word1_IndexSetting4;
        public readonly UnsignedIntField RamSettingsIndexList_IndexList_Word1_IndexSetting3;
        /// <summary>
        /// The two ramp values are fixed-point, so they take fractional values rather than counts.
        /// Only one `BeepLevel` field exists; the seven beep groups below carry no level field of
        /// their own.
        /// </summary>
        public readonly FixedPointNumberField VolumeRampUpStart;
        public readonly FixedPointNumberField VolumeRampUpStep;
        public readonly FixedPointNumberField BeepLevel;
        /// <summary>
        /// This is the first of seven beep groups: ProgramChange, PlusVolume, MinusVolume,
        /// MaximumVolume, MinimumVolume, MiddleVolume and Boot. Each group has exactly five fields
        /// in the same order. Three unsigned values come first (NumberTones, HighPeriodDuration,
        /// LowPeriodDuration), then a fixed-point Inphase/Quadratur pair. Names keep the doubled
        /// `NumberOfBeeps_NumberOfBeeps` segment and the spelling `Quadratur` as declared.
        /// </summary>
        public readonly UnsignedIntField ProgramChangeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
        public readonly UnsignedIntField ProgramChangeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
        public readonly UnsignedIntField ProgramChangeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
        /// <summary>
        /// The Inphase and Quadratur members form a fixed-point pair, which every beep group
        /// repeats in the same order after its three unsigned values.
        /// </summary>
        public readonly FixedPointNumberField ProgramChangeBeep_SineData_Inphase;
        public readonly FixedPointNumberField ProgramChangeBeep_SineData_Quadratur;
        /// <summary>
        /// This group repeats the five-field beep pattern exactly. Only the prefix `PlusVolumeBeep`
        /// differs from the group above.
        /// </summary>
        public readonly UnsignedIntField PlusVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
        public readonly UnsignedIntField PlusVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
        public readonly UnsignedIntField PlusVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
        public readonly FixedPointNumberField PlusVolumeBeep_SineData_Inphase;
        public readonly FixedPointNumberField PlusVolumeBeep_SineData_Quadratur;
        /// <summary>
        /// This is the third of the seven beep groups, with the same three unsigned fields followed
        /// by the fixed-point pair.
        /// </summary>
        public readonly UnsignedIntField MinusVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
        public readonly UnsignedIntField MinusVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
        public readonly UnsignedIntField MinusVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
        public readonly FixedPointNumberField MinusVolumeBeep_SineData_Inphase;
        public readonly FixedPointNumberField MinusVolumeBeep_SineData_Quadratur;
        /// <summary>
        /// The fourth beep group follows the same five-field shape. A new beep group needs all five
        /// members, so it matches the others.
        /// </summary>
        public readonly UnsignedIntField MaximumVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
        public readonly UnsignedIntField MaximumVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
        public readonly UnsignedIntField MaximumVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
        public readonly FixedPointNumberField MaximumVolumeBeep_SineData_Inphase;
        public readonly FixedPointNumberField MaximumVolumeBeep_SineData_Quadratur;
        /// <summary>
        /// This is the fifth group. The declared order (Maximum, Minimum, Middle) is not sorted by
        /// the level the names suggest.
        /// </summary>
        public readonly UnsignedIntField MinimumVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
        public readonly UnsignedIntField MinimumVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
        public readonly UnsignedIntField MinimumVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
        public readonly FixedPointNumberField MinimumVolumeBeep_SineData_Inphase;
        public readonly FixedPointNumberField MinimumVolumeBeep_SineData_Quadratur;
        /// <summary>
        /// This is the sixth beep group, identical in field types and order to the ones above.
        /// </summary>
        public readonly UnsignedIntField MiddleVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
        public readonly UnsignedIntField MiddleVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
        public readonly UnsignedIntField MiddleVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
        public readonly FixedPointNumberField MiddleVolumeBeep_SineData_Inphase;
        public readonly FixedPointNumberField MiddleVolumeBeep_SineData_Quadratur;
        /// <summary>
        /// The seventh and last beep group closes the run at 35 beep fields in total, seven groups
        /// of five.
        /// </summary>
        public readonly UnsignedIntField BootBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
        public readonly UnsignedIntField BootBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
        public readonly UnsignedIntField BootBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
        public readonly FixedPointNumberField BootBeep_SineData_Inphase;
        public readonly FixedPointNumberField BootBeep_SineData_Quadratur;
        /// <summary>
        /// These three `Abf` members mix types. Step and Leakage are fixed-point, while Shift is a
        /// `SignedIntField`, so Shift holds a whole number whose declared type admits negative
        /// values.
        /// </summary>
        public readonly FixedPointNumberField AbfStep;
        public readonly SignedIntField AbfShift;
        public readonly FixedPointNumberField AbfLeakage;
        /// <summary>
        /// Four fixed-point weights are indexed 0 to 3 inside the name, with the digit placed
        /// between `AdcGf` and `Weight` rather than at the end.
        /// </summary>
        public readonly FixedPointNumberField AdcGf0Weight;
        public readonly FixedPointNumberField AdcGf1Weight;
        public readonly FixedPointNumberField AdcGf2Weight;
        public readonly FixedPointNumberField AdcGf3Weight;
        /// <summary>
        /// The timeout is declared as a `SignedIntField`, not unsigned, even though the other
        /// counts and durations in this bank are unsigned.
        /// </summary>
        public readonly SignedIntField I2cWatchdogTimeout;
        /// <summary>
        /// A single fixed-point value. No matching max or other bound field is declared in this
        /// bank.
        /// </summary>
        public readonly FixedPointNumberField InputPowerEstimationMinPow;
        /// <summary>
        /// One smoothing factor is held in two fixed-point fields, suffixed `Msw` then `Lsw`. Both
        /// are needed for the full value, so changing one without the other changes the pair as a
        /// whole.
        /// </summary>
        public readonly FixedPointNumberField LongTermInputPowerSmoothingFactor_Word_Msw;
        public readonly FixedPointNumberField LongTermInputPowerSmoothingFactor_Word_Lsw;
        /// <summary>
        /// Four signed count thresholds share the `Datalog` prefix, one each for `Wnr`, `Uart`,
        /// `Abf` and `Dai`. Their signed type differs from the unsigned `DlCoil` thresholds further
        /// down.
        /// </summary>
        public readonly SignedIntField DatalogWnrCountThreshold;
        public readonly SignedIntField DatalogUartCountThreshold;
        public readonly SignedIntField DatalogAbfCountThreshold;
        public readonly SignedIntField DatalogDaiCountThreshold;
        /// <summary>
        /// Two weighting curves of nine fixed-point points each, 18 fields in all. The first number
        /// after the name picks the curve (1 or 2) and the second picks the point (0 to 8).
        /// </summary>
        public readonly FixedPointNumberField DatalogPowestWeightingCurve_1_0;
        public readonly FixedPointNumberField DatalogPowestWeightingCurve_1_1;
        public readonly FixedPointNumberField DatalogPowestWeightingCurve_1_2;
        public readonly FixedPointNumberField DatalogPowestWeightingCurve_1_3;
        public readonly FixedPointNumberField DatalogPowestWeightingCurve_1_4;
        public readonly FixedPointNumberField DatalogPowestWeightingCurve_1_5;
        public readonly FixedPointNumberField DatalogPowestWeightingCurve_1_6;
        public readonly FixedPointNumberField DatalogPowestWeightingCurve_1_7;
        public readonly FixedPointNumberField DatalogPowestWeightingCurve_1_8;
        /// <summary>
        /// The second curve starts here with point 0. It has the same nine-point layout as curve 1.
        /// </summary>
        public readonly FixedPointNumberField DatalogPowestWeightingCurve_2_0;
        public readonly FixedPointNumberField DatalogPowestWeightingCurve_2_1;
        public readonly FixedPointNumberField DatalogPowestWeightingCurve_2_2;
        public readonly FixedPointNumberField DatalogPowestWeightingCurve_2_3;
        public readonly FixedPointNumberField DatalogPowestWeightingCurve_2_4;
        public readonly FixedPointNumberField DatalogPowestWeightingCurve_2_5;
        public readonly FixedPointNumberField DatalogPowestWeightingCurve_2_6;
        public readonly FixedPointNumberField DatalogPowestWeightingCurve_2_7;
        public readonly FixedPointNumberField DatalogPowestWeightingCurve_2_8;
        /// <summary>
        /// Four fixed-point fade values form a two-by-two set: a step and a threshold, each in a
        /// `Standard` and an `Sc` variant.
        /// </summary>
        public readonly FixedPointNumberField FadeStepStandard;
        public readonly FixedPointNumberField FadeStepSc;
        public readonly FixedPointNumberField FadeThresholdStandard;
        public readonly FixedPointNumberField FadeThresholdSc;
        /// <summary>
        /// Eight unsigned thresholds form a two-by-two-by-two set: `CiEas` or `Ems`, then
        /// `Standard` or `Double`, then Max or Min. Max is always declared before Min within each
        /// pair.
        /// </summary>
        public readonly UnsignedIntField DlCoilCountThresholds_CiEas_Standard_Max;
        public readonly UnsignedIntField DlCoilCountThresholds_CiEas_Standard_Min;
        public readonly UnsignedIntField DlCoilCountThresholds_CiEas_Double_Max;
        public readonly UnsignedIntField DlCoilCountThresholds_CiEas_Double_Min;
        /// <summary>
        /// The `Ems` half repeats the four `CiEas` fields above in the same Standard-then-Double,
        /// Max-then-Min order.
        /// </summary>
        public readonly UnsignedIntField DlCoilCountThresholds_Ems_Standard_Max;
        public readonly UnsignedIntField DlCoilCountThresholds_Ems_Standard_Min;
        public readonly UnsignedIntField DlCoilCountThresholds_Ems_Double_Max;
        public readonly UnsignedIntField DlCoilCountThresholds_Ems_Double_Min;
        /// <summary>
        /// Two more unsigned `DlCoil` values stand outside the eight-field threshold set: a time
        /// value and a no-data threshold.
        /// </summary>
        public readonly UnsignedIntField DlCoilOffEventsTime;
        public readonly UnsignedIntField DlCoilNoDataThreshold;
        /// <summary>
        /// Both smoothing factors are fixed-point. The charge-cycle threshold that follows is a
        /// `SignedIntField`.
        /// </summary>
        public readonly FixedPointNumberField AccessorySwitchSmoothingFactor;
        public readonly FixedPointNumberField BatteryPackSmoothingFactor;
        public readonly SignedIntField BatteryPackChargeCycleCountThreshold;
        /// <summary>
        /// Eight signed offsets cover steps 6 to 13 in three groups named by their steps: `678`
        /// (three fields), `91011` (three) and `1213` (two). Inside each group the highest step
        /// comes first, the same descending pattern as the index list at the top.
        /// </summary>
        public readonly SignedIntField VddcOffset_Steps_678_8;
        public readonly SignedIntField VddcOffset_Steps_678_7;
        public readonly SignedIntField VddcOffset_Steps_678_6;
        /// <summary>
        /// This group holds steps 11, 10 and 9, in that order.
        /// </summary>
        public readonly SignedIntField VddcOffset_Steps_91011_11;
        public readonly SignedIntField VddcOffset_Steps_91011_10;
        public readonly SignedIntField VddcOffset_Steps_91011_9;
        /// <summary>
        /// The last group holds only steps 13 and 12, which brings the offsets to eight.
        /// </summary>
        public readonly SignedIntField VddcOffset_Steps_1213_13;
        public readonly SignedIntField VddcOffset_Steps_1213_12;
        /// <summary>
        /// Every filter section (`Bq01`, `Bq02`, `Bq03`) has six fields in one fixed order. Five
        /// are fixed-point coefficients (B0, B1, B2, A1, A2), and the sixth is a signed
        /// `ScaleFactor`. `ScStage1TimeDomainFilter01` has a single section.
        /// </summary>
        public readonly FixedPointNumberField ScStage1TimeDomainFilter01_Bq01_B0;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter01_Bq01_B1;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter01_Bq01_B2;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter01_Bq01_A1;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter01_Bq01_A2;
        public readonly SignedIntField ScStage1TimeDomainFilter01_Bq01_ScaleFactor;
        /// <summary>
        /// `ScStage1TimeDomainFilter02` has two sections, `Bq01` and `Bq02`, each with the full six
        /// fields.
        /// </summary>
        public readonly FixedPointNumberField ScStage1TimeDomainFilter02_Bq01_B0;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter02_Bq01_B1;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter02_Bq01_B2;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter02_Bq01_A1;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter02_Bq01_A2;
        public readonly SignedIntField ScStage1TimeDomainFilter02_Bq01_ScaleFactor;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter02_Bq02_B0;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter02_Bq02_B1;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter02_Bq02_B2;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter02_Bq02_A1;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter02_Bq02_A2;
        public readonly SignedIntField ScStage1TimeDomainFilter02_Bq02_ScaleFactor;
        /// <summary>
        /// `ScStage1TimeDomainFilter03` also has two six-field sections.
        /// </summary>
        public readonly FixedPointNumberField ScStage1TimeDomainFilter03_Bq01_B0;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter03_Bq01_B1;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter03_Bq01_B2;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter03_Bq01_A1;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter03_Bq01_A2;
        public readonly SignedIntField ScStage1TimeDomainFilter03_Bq01_ScaleFactor;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter03_Bq02_B0;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter03_Bq02_B1;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter03_Bq02_B2;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter03_Bq02_A1;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter03_Bq02_A2;
        public readonly SignedIntField ScStage1TimeDomainFilter03_Bq02_ScaleFactor;
        /// <summary>
        /// The `LpFilter` of stage 1 has three sections, `Bq01` to `Bq03`. Across the four stage-1
        /// filters that makes 1 + 2 + 2 + 3 = 8 sections, or 48 fields.
        /// </summary>
        public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq01_B0;
        public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq01_B1;
        public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq01_B2;
        public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq01_A1;
        public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq01_A2;
        public readonly SignedIntField ScStage1TimeDomainLpFilter_Bq01_ScaleFactor;
        public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq02_B0;
        public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq02_B1;
        public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq02_B2;
        public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq02_A1;
        public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq02_A2;
        public readonly SignedIntField ScStage1TimeDomainLpFilter_Bq02_ScaleFactor;
        public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq03_B0;
        public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq03_B1;
        public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq03_B2;
        public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq03_A1;
        public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq03_A2;
        public readonly SignedIntField ScStage1TimeDomainLpFilter_Bq03_ScaleFactor;
        /// <summary>
        /// This filter has just two fixed-point coefficients, B0 and A1. It has no `Bq` section, no
        /// B1, B2 or A2, and no `ScaleFactor`, unlike every other filter in this bank.
        /// </summary>
        public readonly FixedPointNumberField ScStage2ModulationLpFilter_Coeff_B0;
        public readonly FixedPointNumberField ScStage2ModulationLpFilter_Coeff_A1;
        /// <summary>
        /// There are nine modulation filters, numbered 01 to 09, and each has exactly two six-field
        /// sections. That gives 18 sections and 108 fields, from here through filter 09.
        /// </summary>
        public readonly FixedPointNumberField ScStage2ModulationFilter01_Bq01_B0;
        public readonly FixedPointNumberField ScStage2ModulationFilter01_Bq01_B1;
        public readonly FixedPointNumberField ScStage2ModulationFilter01_Bq01_B2;
        public readonly FixedPointNumberField ScStage2ModulationFilter01_Bq01_A1;
        public readonly FixedPointNumberField ScStage2ModulationFilter01_Bq01_A2;
        public readonly SignedIntField ScStage2ModulationFilter01_Bq01_ScaleFactor;
        public readonly FixedPointNumberField ScStage2ModulationFilter01_Bq02_B0;
        public readonly FixedPointNumberField ScStage2ModulationFilter01_Bq02_B1;
        public readonly FixedPointNumberField ScStage2ModulationFilter01_Bq02_B2;
        public readonly FixedPointNumberField ScStage2ModulationFilter01_Bq02_A1;
        public readonly FixedPointNumberField ScStage2ModulationFilter01_Bq02_A2;
        public readonly SignedIntField ScStage2ModulationFilter01_Bq02_ScaleFactor;
        public readonly FixedPointNumberField ScStage2ModulationFilter02_Bq01_B0;
        public readonly FixedPointNumberField ScStage2ModulationFilter02_Bq01_B1;
        public readonly FixedPointNumberField ScStage2ModulationFilter02_Bq01_B2;
        public readonly FixedPointNumberField ScStage2ModulationFilter02_Bq01_A1;
        public readonly FixedPointNumberField ScStage2ModulationFilter02_Bq01_A2;
        public readonly SignedIntField ScStage2ModulationFilter02_Bq01_ScaleFactor;
        public readonly FixedPointNumberField ScStage2ModulationFilter02_Bq02_B0;
        public readonly FixedPointNumberField ScStage2ModulationFilter02_Bq02_B1;
        public readonly FixedPointNumberField ScStage2ModulationFilter02_Bq02_B2;
        public readonly FixedPointNumberField ScStage2ModulationFilter02_Bq02_A1;
        public readonly FixedPointNumberField ScStage2ModulationFilter02_Bq02_A2;
        public readonly SignedIntField ScStage2ModulationFilter02_Bq02_ScaleFactor;
        public readonly FixedPointNumberField ScStage2ModulationFilter03_Bq01_B0;
        public readonly FixedPointNumberField ScStage2ModulationFilter03_Bq01_B1;
        public readonly FixedPointNumberField ScStage2ModulationFilter03_Bq01_B2;
        public readonly FixedPointNumberField ScStage2ModulationFilter03_Bq01_A1;
        public readonly FixedPointNumberField ScStage2ModulationFilter03_Bq01_A2;
        public readonly SignedIntField ScStage2ModulationFilter03_Bq01_ScaleFactor;
        public readonly FixedPointNumberField ScStage2ModulationFilter03_Bq02_B0;
        public readonly FixedPointNumberField ScStage2ModulationFilter03_Bq02_B1;
        public readonly FixedPointNumberField ScStage2ModulationFilter03_Bq02_B2;
        public readonly FixedPointNumberField ScStage2ModulationFilter03_Bq02_A1;
        public readonly FixedPointNumberField ScStage2ModulationFilter03_Bq02_A2;
        public readonly SignedIntField ScStage2ModulationFilter03_Bq02_ScaleFactor;
        public readonly FixedPointNumberField ScStage2ModulationFilter04_Bq01_B0;
        public readonly FixedPointNumberField ScStage2ModulationFilter04_Bq01_B1;
        public readonly FixedPointNumberField ScStage2ModulationFilter04_Bq01_B2;
        public readonly FixedPointNumberField ScStage2ModulationFilter04_Bq01_A1;
        public readonly FixedPointNumberField ScStage2ModulationFilter04_Bq01_A2;
        public readonly SignedIntField ScStage2ModulationFilter04_Bq01_ScaleFactor;
        public readonly FixedPointNumberField ScStage2ModulationFilter04_Bq02_B0;
        public readonly FixedPointNumberField ScStage2ModulationFilter04_Bq02_B1;
        public readonly FixedPointNumberField ScStage2ModulationFilter04_Bq02_B2;
        public readonly FixedPointNumberField ScStage2ModulationFilter04_Bq02_A1;
        public readonly FixedPointNumberField ScStage2ModulationFilter04_Bq02_A2;
        public readonly SignedIntField ScStage2ModulationFilter04_Bq02_ScaleFactor;
        /// <summary>
        /// Filter 05 is the middle of the nine, laid out like the others as `Bq01` then `Bq02`.
        /// </summary>
        public readonly FixedPointNumberField ScStage2ModulationFilter05_Bq01_B0;
        public readonly FixedPointNumberField ScStage2ModulationFilter05_Bq01_B1;
        public readonly FixedPointNumberField ScStage2ModulationFilter05_Bq01_B2;
        public readonly FixedPointNumberField ScStage2ModulationFilter05_Bq01_A1;
        public readonly FixedPointNumberField ScStage2ModulationFilter05_Bq01_A2;
        public readonly SignedIntField ScStage2ModulationFilter05_Bq01_ScaleFactor;
        public readonly FixedPointNumberField ScStage2ModulationFilter05_Bq02_B0;
        public readonly FixedPointNumberField ScStage2ModulationFilter05_Bq02_B1;
        public readonly FixedPointNumberField ScStage2ModulationFilter05_Bq02_B2;
        public readonly FixedPointNumberField ScStage2ModulationFilter05_Bq02_A1;
        public readonly FixedPointNumberField ScStage2ModulationFilter05_Bq02_A2;
        public readonly SignedIntField ScStage2ModulationFilter05_Bq02_ScaleFactor;
        public readonly FixedPointNumberField ScStage2ModulationFilter06_Bq01_B0;
        public readonly FixedPointNumberField ScStage2ModulationFilter06_Bq01_B1;
        public readonly FixedPointNumberField ScStage2ModulationFilter06_Bq01_B2;
        public readonly FixedPointNumberField ScStage2ModulationFilter06_Bq01_A1;
        public readonly FixedPointNumberField ScStage2ModulationFilter06_Bq01_A2;
        public readonly SignedIntField ScStage2ModulationFilter06_Bq01_ScaleFactor;
        public readonly FixedPointNumberField ScStage2ModulationFilter06_Bq02_B0;
        public readonly FixedPointNumberField ScStage2ModulationFilter06_Bq02_B1;
        public readonly FixedPointNumberField ScStage2ModulationFilter06_Bq02_B2;
        public readonly FixedPointNumberField ScStage2ModulationFilter06_Bq02_A1;
        public readonly FixedPointNumberField ScStage2ModulationFilter06_Bq02_A2;
        public readonly SignedIntField ScStage2ModulationFilter06_Bq02_ScaleFactor;
        public readonly FixedPointNumberField ScStage2ModulationFilter07_Bq01_B0;
        public readonly FixedPointNumberField ScStage2ModulationFilter07_Bq01_B1;
        public readonly FixedPointNumberField ScStage2ModulationFilter07_Bq01_B2;
        public readonly FixedPointNumberField ScStage2ModulationFilter07_Bq01_A1;
        public readonly FixedPointNumberField ScStage2ModulationFilter07_Bq01_A2;
        public readonly SignedIntField ScStage2ModulationFilter07_Bq01_ScaleFactor;
        public readonly FixedPointNumberField ScStage2ModulationFilter07_Bq02_B0;
        public readonly FixedPointNumberField ScStage2ModulationFilter07_Bq02_B1;
        public readonly FixedPointNumberField ScStage2ModulationFilter07_Bq02_B2;
        public readonly FixedPointNumberField ScStage2ModulationFilter07_Bq02_A1;
        public readonly FixedPointNumberField ScStage2ModulationFilter07_Bq02_A2;
        public readonly SignedIntField ScStage2ModulationFilter07_Bq02_ScaleFactor;
        public readonly FixedPointNumberField ScStage2ModulationFilter08_Bq01_B0;
        public readonly FixedPointNumberField ScStage2ModulationFilter08_Bq01_B1;
        public readonly FixedPointNumberField ScStage2ModulationFilter08_Bq01_B2;
        public readonly FixedPointNumberField ScStage2ModulationFilter08_Bq01_A1;
        public readonly FixedPointNumberField ScStage2ModulationFilter08_Bq01_A2;
        public readonly SignedIntField ScStage2ModulationFilter08_Bq01_ScaleFactor;
        public readonly FixedPointNumberField ScStage2ModulationFilter08_Bq02_B0;
        public readonly FixedPointNumberField ScStage2ModulationFilter08_Bq02_B1;
        public readonly FixedPointNumberField ScStage2ModulationFilter08_Bq02_B2;
        public readonly FixedPointNumberField ScStage2ModulationFilter08_Bq02_A1;
        public readonly FixedPointNumberField ScStage2ModulationFilter08_Bq02_A2;
        public readonly SignedIntField ScStage2ModulationFilter08_Bq02_ScaleFactor;
        /// <summary>
        /// Filter 09 is the last modulation filter. Its `Bq02` `ScaleFactor` ends the filter
        /// fields.
        /// </summary>
        public readonly FixedPointNumberField ScStage2ModulationFilter09_Bq01_B0;
        public readonly FixedPointNumberField ScStage2ModulationFilter09_Bq01_B1;
        public readonly FixedPointNumberField ScStage2ModulationFilter09_Bq01_B2;
        public readonly FixedPointNumberField ScStage2ModulationFilter09_Bq01_A1;
        public readonly FixedPointNumberField ScStage2ModulationFilter09_Bq01_A2;
        public readonly SignedIntField ScStage2ModulationFilter09_Bq01_ScaleFactor;
        public readonly FixedPointNumberField ScStage2ModulationFilter09_Bq02_B0;
        public readonly FixedPointNumberField ScStage2ModulationFilter09_Bq02_B1;
        public readonly FixedPointNumberField ScStage2ModulationFilter09_Bq02_B2;
        public readonly FixedPointNumberField ScStage2ModulationFilter09_Bq02_A1;
        public readonly FixedPointNumberField ScStage2ModulationFilter09_Bq02_A2;
        public readonly SignedIntField ScStage2ModulationFilter09_Bq02_ScaleFactor;
        /// <summary>
        /// Scalar settings in mixed types. The Corr values and the smoothing values are
        /// fixed-point, while the subsampling factor, integration length and active-class count are
        /// unsigned.
        /// </summary>
        public readonly FixedPointNumberField ScStage1EnergyInputCorr;
        /// <summary>
        /// This subsampling factor has no stage in its name. It is a separate field from
        /// `ScStage3SubsamplingFactor` and `ScStage3SubsamplingFactorFast` declared further down.
        /// </summary>
        public readonly UnsignedIntField ScSubsamplingFactor;
        public readonly FixedPointNumberField ScStage2FeatureCorr;
        public readonly FixedPointNumberField ScStage2EnergyCorr;
        public readonly UnsignedIntField ScStage3IntegrationLength;
        /// <summary>
        /// Both stage-2 smoothing values are stored under a `OneMinusA1` name, not plain A1 like
        /// the filter sections. The same naming appears on the stage-3 log-probability smoothing
        /// fields.
        /// </summary>
        public readonly FixedPointNumberField ScStage2EnergySmoothingOneMinusA1;
        public readonly FixedPointNumberField ScStage2NormalizedFeatureSmoothingOneMinusA1;
        /// <summary>
        /// An unsigned count field. The stage-3 tables below are declared with fixed sizes: 54 U
        /// entries, 6 V entries and 8 by 8 transition tables.
        /// </summary>
        public readonly UnsignedIntField ScStage3NClassesActive;
        /// <summary>
        /// The 54 fixed-point U entries are numbered from 01, not 0, unlike the 0-based LogA
        /// indices. 54 equals nine times six, which matches the nine modulation filters and the six
        /// V entries. The field list alone does not say which index runs faster.
        /// </summary>
        public readonly FixedPointNumberField ScStage3U_ScStage3U_01;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_02;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_03;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_04;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_05;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_06;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_07;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_08;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_09;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_10;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_11;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_12;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_13;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_14;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_15;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_16;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_17;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_18;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_19;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_20;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_21;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_22;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_23;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_24;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_25;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_26;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_27;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_28;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_29;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_30;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_31;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_32;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_33;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_34;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_35;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_36;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_37;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_38;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_39;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_40;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_41;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_42;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_43;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_44;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_45;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_46;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_47;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_48;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_49;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_50;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_51;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_52;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_53;
        public readonly FixedPointNumberField ScStage3U_ScStage3U_54;
        /// <summary>
        /// The six V entries, also numbered from 01.
        /// </summary>
        public readonly FixedPointNumberField ScStage3V_ScStage3V_01;
        public readonly FixedPointNumberField ScStage3V_ScStage3V_02;
        public readonly FixedPointNumberField ScStage3V_ScStage3V_03;
        public readonly FixedPointNumberField ScStage3V_ScStage3V_04;
        public readonly FixedPointNumberField ScStage3V_ScStage3V_05;
        public readonly FixedPointNumberField ScStage3V_ScStage3V_06;
        /// <summary>
        /// Four fixed-point log-energy values: an upper threshold and slope for silence, and a
        /// lower threshold and slope for overdrive.
        /// </summary>
        public readonly FixedPointNumberField ScLogEnergySilenceUpperThreshold;
        public readonly FixedPointNumberField ScLogEnergySilenceSlope;
        public readonly FixedPointNumberField ScLogEnergyOverdriveLowerThreshold;
        public readonly FixedPointNumberField ScLogEnergyOverdriveSlope;
        /// <summary>
        /// The `HighSilence` variants repeat the four log-energy values above in the same order.
        /// </summary>
        public readonly FixedPointNumberField ScLogEnergySilenceUpperThresholdHighSilence;
        public readonly FixedPointNumberField ScLogEnergySilenceSlopeHighSilence;
        public readonly FixedPointNumberField ScLogEnergyOverdriveLowerThresholdHighSilence;
        public readonly FixedPointNumberField ScLogEnergyOverdriveSlopeHighSilence;
        /// <summary>
        /// A 64-entry fixed-point table laid out as 8 rows by 8 columns. The name carries row then
        /// column, both 0-based from 0 to 7, so the entry for row 2, column 5 is
        /// `ScStage3LogA_2_5`.
        /// </summary>
        public readonly FixedPointNumberField ScStage3LogA_0_0;
        public readonly FixedPointNumberField ScStage3LogA_0_1;
        public readonly FixedPointNumberField ScStage3LogA_0_2;
        public readonly FixedPointNumberField ScStage3LogA_0_3;
        public readonly FixedPointNumberField ScStage3LogA_0_4;
        public readonly FixedPointNumberField ScStage3LogA_0_5;
        public readonly FixedPointNumberField ScStage3LogA_0_6;
        public readonly FixedPointNumberField ScStage3LogA_0_7;
        public readonly FixedPointNumberField ScStage3LogA_1_0;
        public readonly FixedPointNumberField ScStage3LogA_1_1;
        public readonly FixedPointNumberField ScStage3LogA_1_2;
        public readonly FixedPointNumberField ScStage3LogA_1_3;
        public readonly FixedPointNumberField ScStage3LogA_1_4;
        public readonly FixedPointNumberField ScStage3LogA_1_5;
        public readonly FixedPointNumberField ScStage3LogA_1_6;
        public readonly FixedPointNumberField ScStage3LogA_1_7;
        public readonly FixedPointNumberField ScStage3LogA_2_0;
        public readonly FixedPointNumberField ScStage3LogA_2_1;
        public readonly FixedPointNumberField ScStage3LogA_2_2;
        public readonly FixedPointNumberField ScStage3LogA_2_3;
        public readonly FixedPointNumberField ScStage3LogA_2_4;
        public readonly FixedPointNumberField ScStage3LogA_2_5;
        public readonly FixedPointNumberField ScStage3LogA_2_6;
        public readonly FixedPointNumberField ScStage3LogA_2_7;
        public readonly FixedPointNumberField ScStage3LogA_3_0;
        public readonly FixedPointNumberField ScStage3LogA_3_1;
        public readonly FixedPointNumberField ScStage3LogA_3_2;
        public readonly FixedPointNumberField ScStage3LogA_3_3;
        public readonly FixedPointNumberField ScStage3LogA_3_4;
        public readonly FixedPointNumberField ScStage3LogA_3_5;
        public readonly FixedPointNumberField ScStage3LogA_3_6;
        public readonly FixedPointNumberField ScStage3LogA_3_7;
        public readonly FixedPointNumberField ScStage3LogA_4_0;
        public readonly FixedPointNumberField ScStage3LogA_4_1;
        public readonly FixedPointNumberField ScStage3LogA_4_2;
        public readonly FixedPointNumberField ScStage3LogA_4_3;
        public readonly FixedPointNumberField ScStage3LogA_4_4;
        public readonly FixedPointNumberField ScStage3LogA_4_5;
        public readonly FixedPointNumberField ScStage3LogA_4_6;
        public readonly FixedPointNumberField ScStage3LogA_4_7;
        public readonly FixedPointNumberField ScStage3LogA_5_0;
        public readonly FixedPointNumberField ScStage3LogA_5_1;
        public readonly FixedPointNumberField ScStage3LogA_5_2;
        public readonly FixedPointNumberField ScStage3LogA_5_3;
        public readonly FixedPointNumberField ScStage3LogA_5_4;
        public readonly FixedPointNumberField ScStage3LogA_5_5;
        public readonly FixedPointNumberField ScStage3LogA_5_6;
        public readonly FixedPointNumberField ScStage3LogA_5_7;
        public readonly FixedPointNumberField ScStage3LogA_6_0;
        public readonly FixedPointNumberField ScStage3LogA_6_1;
        public readonly FixedPointNumberField ScStage3LogA_6_2;
        public readonly FixedPointNumberField ScStage3LogA_6_3;
        public readonly FixedPointNumberField ScStage3LogA_6_4;
        public readonly FixedPointNumberField ScStage3LogA_6_5;
        public readonly FixedPointNumberField ScStage3LogA_6_6;
        public readonly FixedPointNumberField ScStage3LogA_6_7;
        public readonly FixedPointNumberField ScStage3LogA_7_0;
        public readonly FixedPointNumberField ScStage3LogA_7_1;
        public readonly FixedPointNumberField ScStage3LogA_7_2;
        public readonly FixedPointNumberField ScStage3LogA_7_3;
        public readonly FixedPointNumberField ScStage3LogA_7_4;
        public readonly FixedPointNumberField ScStage3LogA_7_5;
        public readonly FixedPointNumberField ScStage3LogA_7_6;
        public readonly FixedPointNumberField ScStage3LogA_7_7;
        /// <summary>
        /// Eight initial values, indexed 0 to 7, one for each row of the 8 by 8 table above.
        /// </summary>
        public readonly FixedPointNumberField ScStage3LogAlphaInit_Value_0;
        public readonly FixedPointNumberField ScStage3LogAlphaInit_Value_1;
        public readonly FixedPointNumberField ScStage3LogAlphaInit_Value_2;
        public readonly FixedPointNumberField ScStage3LogAlphaInit_Value_3;
        public readonly FixedPointNumberField ScStage3LogAlphaInit_Value_4;
        public readonly FixedPointNumberField ScStage3LogAlphaInit_Value_5;
        public readonly FixedPointNumberField ScStage3LogAlphaInit_Value_6;
        public readonly FixedPointNumberField ScStage3LogAlphaInit_Value_7;
        /// <summary>
        /// A fixed-point smoothing value, then an unsigned subsampling factor.
        /// </summary>
        public readonly FixedPointNumberField ScStage3LogprobabilitySmoothingOneMinusA1;
        public readonly UnsignedIntField ScStage3SubsamplingFactor;
        /// <summary>
        /// The only `BoolField` outside the system flags, alongside two unsigned smoothing counts.
        /// The same three-field set is repeated with a `Fast` suffix below.
        /// </summary>
        public readonly BoolField ScStage3Smoothing_WaitForReloadFinished;
        public readonly UnsignedIntField ScStage3Smoothing_NPreviousEqual;
        public readonly UnsignedIntField ScStage3Smoothing_NBacktracking;
        /// <summary>
        /// The `Fast` block mirrors the 77 fields from `ScStage3LogA_0_0` through
        /// `ScStage3Smoothing_NBacktracking`, in the same order and with the same types. That is 64
        /// table entries, 8 initial values, one smoothing value, one subsampling factor, one bool
        /// and two counts. A field added to one block has no counterpart until it is added to the
        /// other.
        /// </summary>
        public readonly FixedPointNumberField ScStage3LogAFast_0_0;
        public readonly FixedPointNumberField ScStage3LogAFast_0_1;
        public readonly FixedPointNumberField ScStage3LogAFast_0_2;
        public readonly FixedPointNumberField ScStage3LogAFast_0_3;
        public readonly FixedPointNumberField ScStage3LogAFast_0_4;
        public readonly FixedPointNumberField ScStage3LogAFast_0_5;
        public readonly FixedPointNumberField ScStage3LogAFast_0_6;
        public readonly FixedPointNumberField ScStage3LogAFast_0_7;
        public readonly FixedPointNumberField ScStage3LogAFast_1_0;
        public readonly FixedPointNumberField ScStage3LogAFast_1_1;
        public readonly FixedPointNumberField ScStage3LogAFast_1_2;
        public readonly FixedPointNumberField ScStage3LogAFast_1_3;
        public readonly FixedPointNumberField ScStage3LogAFast_1_4;
        public readonly FixedPointNumberField ScStage3LogAFast_1_5;
        public readonly FixedPointNumberField ScStage3LogAFast_1_6;
        public readonly FixedPointNumberField ScStage3LogAFast_1_7;
        public readonly FixedPointNumberField ScStage3LogAFast_2_0;
        public readonly FixedPointNumberField ScStage3LogAFast_2_1;
        public readonly FixedPointNumberField ScStage3LogAFast_2_2;
        public readonly FixedPointNumberField ScStage3LogAFast_2_3;
        public readonly FixedPointNumberField ScStage3LogAFast_2_4;
        public readonly FixedPointNumberField ScStage3LogAFast_2_5;
        public readonly FixedPointNumberField ScStage3LogAFast_2_6;
        public readonly FixedPointNumberField ScStage3LogAFast_2_7;
        public readonly FixedPointNumberField ScStage3LogAFast_3_0;
        public readonly FixedPointNumberField ScStage3LogAFast_3_1;
        public readonly FixedPointNumberField ScStage3LogAFast_3_2;
        public readonly FixedPointNumberField ScStage3LogAFast_3_3;
        public readonly FixedPointNumberField ScStage3LogAFast_3_4;
        public readonly FixedPointNumberField ScStage3LogAFast_3_5;
        public readonly FixedPointNumberField ScStage3LogAFast_3_6;
        public readonly FixedPointNumberField ScStage3LogAFast_3_7;
        public readonly FixedPointNumberField ScStage3LogAFast_4_0;
        public readonly FixedPointNumberField ScStage3LogAFast_4_1;
        public readonly FixedPointNumberField ScStage3LogAFast_4_2;
        public readonly FixedPointNumberField ScStage3LogAFast_4_3;
        public readonly FixedPointNumberField ScStage3LogAFast_4_4;
        public readonly FixedPointNumberField ScStage3LogAFast_4_5;
        public readonly FixedPointNumberField ScStage3LogAFast_4_6;
        public readonly FixedPointNumberField ScStage3LogAFast_4_7;
        public readonly FixedPointNumberField ScStage3LogAFast_5_0;
        public readonly FixedPointNumberField ScStage3LogAFast_5_1;
        public readonly FixedPointNumberField ScStage3LogAFast_5_2;
        public readonly FixedPointNumberField ScStage3LogAFast_5_3;
        public readonly FixedPointNumberField ScStage3LogAFast_5_4;
        public readonly FixedPointNumberField ScStage3LogAFast_5_5;
        public readonly FixedPointNumberField ScStage3LogAFast_5_6;
        public readonly FixedPointNumberField ScStage3LogAFast_5_7;
        public readonly FixedPointNumberField ScStage3LogAFast_6_0;
        public readonly FixedPointNumberField ScStage3LogAFast_6_1;
        public readonly FixedPointNumberField ScStage3LogAFast_6_2;
        public readonly FixedPointNumberField ScStage3LogAFast_6_3;
        public readonly FixedPointNumberField ScStage3LogAFast_6_4;
        public readonly FixedPointNumberField ScStage3LogAFast_6_5;
        public readonly FixedPointNumberField ScStage3LogAFast_6_6;
        public readonly FixedPointNumberField ScStage3LogAFast_6_7;
        public readonly FixedPointNumberField ScStage3LogAFast_7_0;
        public readonly FixedPointNumberField ScStage3LogAFast_7_1;
        public readonly FixedPointNumberField ScStage3LogAFast_7_2;
        public readonly FixedPointNumberField ScStage3LogAFast_7_3;
        public readonly FixedPointNumberField ScStage3LogAFast_7_4;
        public readonly FixedPointNumberField ScStage3LogAFast_7_5;
        public readonly FixedPointNumberField ScStage3LogAFast_7_6;
        public readonly FixedPointNumberField ScStage3LogAFast_7_7;
        /// <summary>
        /// Eight initial values, indexed 0 to 7, paired with the 8 by 8 Fast table above.
        /// </summary>
        public readonly FixedPointNumberField ScStage3LogAlphaInitFast_Value_0;
        public readonly FixedPointNumberField ScStage3LogAlphaInitFast_Value_1;
        public readonly FixedPointNumberField ScStage3LogAlphaInitFast_Value_2;
        public readonly FixedPointNumberField ScStage3LogAlphaInitFast_Value_3;
        public readonly FixedPointNumberField ScStage3LogAlphaInitFast_Value_4;
        public readonly FixedPointNumberField ScStage3LogAlphaInitFast_Value_5;
        public readonly FixedPointNumberField ScStage3LogAlphaInitFast_Value_6;
        public readonly FixedPointNumberField ScStage3LogAlphaInitFast_Value_7;
        /// <summary>
        /// The suffix is appended after the full name here (`...OneMinusA1Fast`,
        /// `...SubsamplingFactorFast`). In the table fields it comes after `LogA` and
        /// `LogAlphaInit` instead.
        /// </summary>
        public readonly FixedPointNumberField ScStage3LogprobabilitySmoothingOneMinusA1Fast;
        public readonly UnsignedIntField ScStage3SubsamplingFactorFast;
        public readonly BoolField ScStage3Smoothing_WaitForReloadFinishedFast;
        /// <summary>
        /// These last two Fast smoothing counts are unsigned, like their non-Fast counterparts.
        /// </summary>
        public readonly UnsignedIntField ScStage3Smoothing_NPreviousEqualFast;
        public readonly UnsignedIntField ScStage3Smoothing_NBacktrackingFast;
        /// <summary>
        /// The system flags are one unsigned count followed by five `BoolField` switches.
        /// </summary>
        public readonly UnsignedIntField SystemFlags_NumberSettings;
        /// <summary>
        /// Each flag is a separate `BoolField`. The names are used as declared.
        /// </summary>
        public readonly BoolField SystemFlags_WeepromAsicBatlowCheck;
        public readonly BoolField SystemFlags_DisableSMicCoilMechanism;
        /// <summary>
        /// Two more independent switches; one of them shares the `Datalog` term used by the
        /// threshold and curve fields above.
        /// </summary>
        public readonly BoolField SystemFlags_EnableDatalog;
        public readonly BoolField SystemFlags_EnableAccessoryWeight;
        /// <summary>
        /// The last flag and the last of the 495 fields. Its name is kept exactly as declared.
        /// </summary>
        public readonly BoolField SystemFlags_EnablePowerOffMe1550;
    }
}
