/*
 * Declares a DSP system bank parameter set as a subclass of Bank, made only of public readonly
 * field objects, one per parameter. Each field's type records how its value is encoded:
 * UnsignedIntField, SignedIntField, FixedPointNumberField or BoolField. The class has no methods,
 * indexers or collections, so callers reach every parameter by its member name. Arrays and tables,
 * such as the 8-by-8 ScStage3LogA grid, are spread over separately named fields. Because every
 * member is readonly, each field object can be assigned only during construction, and the
 * reference can't be replaced afterwards.
 */
namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    using Dradedor.SignalProcessing.Asp2.Banks;
    using Dradedor.SignalProcessing.Asp2.Banks.Field;

    public partial class DspSystemBankParameterSet : Bank
    {
        /// <summary>
        /// The five RAM settings indices sit in two words, with the highest index first in each
        /// word. Word0 holds settings 2, 1 and 0 in that order. Code that maps a settings number to
        /// a field must therefore follow the names, not the order the fields are declared in.
        /// </summary>
        public readonly UnsignedIntField RamSettingsIndexList_IndexList_Word0_IndexSetting2;
        public readonly UnsignedIntField RamSettingsIndexList_IndexList_Word0_IndexSetting1;
        public readonly UnsignedIntField RamSettingsIndexList_IndexList_Word0_IndexSetting0;
        /// <summary>
        /// Word1 continues the index list with settings 4 and 3, again highest first. Across both
        /// words this gives five settings, numbered 0 through 4.
        /// </summary>
        public readonly UnsignedIntField RamSettingsIndexList_IndexList_Word1_IndexSetting4;
        public readonly UnsignedIntField RamSettingsIndexList_IndexList_Word1_IndexSetting3;
        /// <summary>
        /// The volume ramp-up start value and its step are a pair of fixed-point values. A change
        /// to one normally needs checking against the other, since the step is applied from the
        /// start value.
        /// </summary>
        public readonly FixedPointNumberField VolumeRampUpStart;
        public readonly FixedPointNumberField VolumeRampUpStep;
        /// <summary>
        /// This is a single level field for all beep types. None of the seven beep groups below has
        /// a level field of its own.
        /// </summary>
        public readonly FixedPointNumberField BeepLevel;
        /// <summary>
        /// Each beep group has the same five fields: three unsigned counts or durations
        /// (NumberTones, HighPeriodDuration, LowPeriodDuration) followed by two fixed-point
        /// SineData values. Seven groups of five give 35 fields, from ProgramChangeBeep down to
        /// BootBeep.
        /// </summary>
        public readonly UnsignedIntField ProgramChangeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
        public readonly UnsignedIntField ProgramChangeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
        public readonly UnsignedIntField ProgramChangeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
        /// <summary>
        /// The sine data for each beep is stored as an Inphase and Quadratur pair of fixed-point
        /// values. The two are kept side by side in every group and are not shared between groups.
        /// </summary>
        public readonly FixedPointNumberField ProgramChangeBeep_SineData_Inphase;
        public readonly FixedPointNumberField ProgramChangeBeep_SineData_Quadratur;
        /// <summary>
        /// The PlusVolumeBeep group repeats the ProgramChangeBeep shape field for field, so the
        /// same rules about counts, durations and the sine pair apply to it.
        /// </summary>
        public readonly UnsignedIntField PlusVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
        public readonly UnsignedIntField PlusVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
        public readonly UnsignedIntField PlusVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
        public readonly FixedPointNumberField PlusVolumeBeep_SineData_Inphase;
        public readonly FixedPointNumberField PlusVolumeBeep_SineData_Quadratur;
        /// <summary>
        /// The MinusVolumeBeep group has the same five-field layout, with its own tone count, high
        /// and low durations, and its own Inphase and Quadratur values.
        /// </summary>
        public readonly UnsignedIntField MinusVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
        public readonly UnsignedIntField MinusVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
        public readonly UnsignedIntField MinusVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
        public readonly FixedPointNumberField MinusVolumeBeep_SineData_Inphase;
        public readonly FixedPointNumberField MinusVolumeBeep_SineData_Quadratur;
        /// <summary>
        /// The MaximumVolumeBeep group follows the same layout as the other beep groups.
        /// </summary>
        public readonly UnsignedIntField MaximumVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
        public readonly UnsignedIntField MaximumVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
        public readonly UnsignedIntField MaximumVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
        public readonly FixedPointNumberField MaximumVolumeBeep_SineData_Inphase;
        public readonly FixedPointNumberField MaximumVolumeBeep_SineData_Quadratur;
        /// <summary>
        /// The MinimumVolumeBeep group follows the same layout as the other beep groups.
        /// </summary>
        public readonly UnsignedIntField MinimumVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
        public readonly UnsignedIntField MinimumVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
        public readonly UnsignedIntField MinimumVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
        public readonly FixedPointNumberField MinimumVolumeBeep_SineData_Inphase;
        public readonly FixedPointNumberField MinimumVolumeBeep_SineData_Quadratur;
        /// <summary>
        /// The MiddleVolumeBeep group follows the same layout, and its field names carry the
        /// doubled NumberOfBeeps segment that every beep group uses.
        /// </summary>
        public readonly UnsignedIntField MiddleVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
        public readonly UnsignedIntField MiddleVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
        public readonly UnsignedIntField MiddleVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
        public readonly FixedPointNumberField MiddleVolumeBeep_SineData_Inphase;
        public readonly FixedPointNumberField MiddleVolumeBeep_SineData_Quadratur;
        /// <summary>
        /// BootBeep is the last of the seven beep groups and has the same five-field shape. Any
        /// code that walks the beep groups by name must include it alongside the six program and
        /// volume beeps.
        /// </summary>
        public readonly UnsignedIntField BootBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
        public readonly UnsignedIntField BootBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
        public readonly UnsignedIntField BootBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
        public readonly FixedPointNumberField BootBeep_SineData_Inphase;
        public readonly FixedPointNumberField BootBeep_SineData_Quadratur;
        /// <summary>
        /// The Abf parameters mix encodings: the step and the leakage are fixed-point values, while
        /// the shift between them is a SignedIntField. The shift can therefore hold negative
        /// values, which the step and leakage fields don't encode as integers.
        /// </summary>
        public readonly FixedPointNumberField AbfStep;
        public readonly SignedIntField AbfShift;
        public readonly FixedPointNumberField AbfLeakage;
        /// <summary>
        /// There are four ADC weights, indexed Gf0 to Gf3. Each is a separate fixed-point field
        /// rather than an array, so a change to the weight count means adding or removing members.
        /// </summary>
        public readonly FixedPointNumberField AdcGf0Weight;
        public readonly FixedPointNumberField AdcGf1Weight;
        public readonly FixedPointNumberField AdcGf2Weight;
        public readonly FixedPointNumberField AdcGf3Weight;
        /// <summary>
        /// The I2C watchdog timeout is a signed integer field. Its type allows negative values, and
        /// nothing in this declaration limits its range.
        /// </summary>
        public readonly SignedIntField I2cWatchdogTimeout;
        /// <summary>
        /// The minimum power for input power estimation is stored as a fixed-point value.
        /// </summary>
        public readonly FixedPointNumberField InputPowerEstimationMinPow;
        /// <summary>
        /// The long-term input power smoothing factor is split over two fixed-point fields,
        /// Word_Msw and Word_Lsw. No single field holds the whole factor, so reading or changing it
        /// means handling both fields together.
        /// </summary>
        public readonly FixedPointNumberField LongTermInputPowerSmoothingFactor_Word_Msw;
        public readonly FixedPointNumberField LongTermInputPowerSmoothingFactor_Word_Lsw;
        /// <summary>
        /// The four datalog count thresholds (Wnr, Uart, Abf and Dai) are all SignedIntField. This
        /// sets them apart from the DlCoil count thresholds further down, which are unsigned.
        /// </summary>
        public readonly SignedIntField DatalogWnrCountThreshold;
        public readonly SignedIntField DatalogUartCountThreshold;
        public readonly SignedIntField DatalogAbfCountThreshold;
        public readonly SignedIntField DatalogDaiCountThreshold;
        /// <summary>
        /// The first datalog power weighting curve has nine fixed-point points, indexed 0 to 8.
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
        /// The second weighting curve also has nine points, indexed 0 to 8. With the first curve,
        /// that makes 18 fields, so both curves must be kept at the same length if either one
        /// changes.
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
        /// The fade step and the fade threshold each come in a Standard and an Sc variant. This
        /// gives four fixed-point fields, declared as both steps first and then both thresholds.
        /// </summary>
        public readonly FixedPointNumberField FadeStepStandard;
        public readonly FixedPointNumberField FadeStepSc;
        public readonly FixedPointNumberField FadeThresholdStandard;
        public readonly FixedPointNumberField FadeThresholdSc;
        /// <summary>
        /// The DlCoil count thresholds form a 2 × 2 × 2 set: CiEas and Ems, each with Standard and
        /// Double, each with Max and Min. That makes eight unsigned fields, with Max declared
        /// before Min in every pair.
        /// </summary>
        public readonly UnsignedIntField DlCoilCountThresholds_CiEas_Standard_Max;
        public readonly UnsignedIntField DlCoilCountThresholds_CiEas_Standard_Min;
        public readonly UnsignedIntField DlCoilCountThresholds_CiEas_Double_Max;
        public readonly UnsignedIntField DlCoilCountThresholds_CiEas_Double_Min;
        public readonly UnsignedIntField DlCoilCountThresholds_Ems_Standard_Max;
        public readonly UnsignedIntField DlCoilCountThresholds_Ems_Standard_Min;
        public readonly UnsignedIntField DlCoilCountThresholds_Ems_Double_Max;
        public readonly UnsignedIntField DlCoilCountThresholds_Ems_Double_Min;
        /// <summary>
        /// The DlCoil off-events time and the no-data threshold are both unsigned integers, so
        /// neither can encode a negative value.
        /// </summary>
        public readonly UnsignedIntField DlCoilOffEventsTime;
        public readonly UnsignedIntField DlCoilNoDataThreshold;
        /// <summary>
        /// The accessory switch smoothing factor and the battery pack smoothing factor are
        /// independent fixed-point factors.
        /// </summary>
        public readonly FixedPointNumberField AccessorySwitchSmoothingFactor;
        public readonly FixedPointNumberField BatteryPackSmoothingFactor;
        /// <summary>
        /// The battery pack charge-cycle count threshold is signed, unlike the unsigned DlCoil
        /// counts above.
        /// </summary>
        public readonly SignedIntField BatteryPackChargeCycleCountThreshold;
        /// <summary>
        /// The Vddc offsets are grouped by step range (678, 91011, 1213), and each group lists its
        /// steps highest first. For example, 8, 7, 6 and then 11, 10, 9. The eight offsets cover
        /// steps 6 to 13, and all are signed.
        /// </summary>
        public readonly SignedIntField VddcOffset_Steps_678_8;
        public readonly SignedIntField VddcOffset_Steps_678_7;
        public readonly SignedIntField VddcOffset_Steps_678_6;
        /// <summary>
        /// This second offset group covers steps 11, 10 and 9, again in descending order.
        /// </summary>
        public readonly SignedIntField VddcOffset_Steps_91011_11;
        public readonly SignedIntField VddcOffset_Steps_91011_10;
        public readonly SignedIntField VddcOffset_Steps_91011_9;
        /// <summary>
        /// The last offset group holds only two steps, 13 and 12, so the three groups have three,
        /// three and two fields.
        /// </summary>
        public readonly SignedIntField VddcOffset_Steps_1213_13;
        public readonly SignedIntField VddcOffset_Steps_1213_12;
        /// <summary>
        /// Each filter section has the same six-field shape: five fixed-point coefficients in the
        /// order B0, B1, B2, A1, A2, then a SignedIntField ScaleFactor. Stage 1 time-domain
        /// Filter01 has a single section, Bq01.
        /// </summary>
        public readonly FixedPointNumberField ScStage1TimeDomainFilter01_Bq01_B0;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter01_Bq01_B1;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter01_Bq01_B2;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter01_Bq01_A1;
        public readonly FixedPointNumberField ScStage1TimeDomainFilter01_Bq01_A2;
        public readonly SignedIntField ScStage1TimeDomainFilter01_Bq01_ScaleFactor;
        /// <summary>
        /// Stage 1 Filter02 has two sections, Bq01 and Bq02. Each has the full six-field shape with
        /// its own ScaleFactor.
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
        /// Stage 1 Filter03 also has two six-field sections. Together with Filter01's one section,
        /// the three band filters hold 5 × 6 = 30 fields.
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
        /// The stage 1 time-domain low-pass filter has three six-field sections, Bq01 to Bq03,
        /// which gives 18 fields. It is the only stage 1 filter with a third section.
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
        /// The stage 2 modulation low-pass filter breaks the six-field pattern. It has only two
        /// coefficients, B0 and A1, and no ScaleFactor.
        /// </summary>
        public readonly FixedPointNumberField ScStage2ModulationLpFilter_Coeff_B0;
        public readonly FixedPointNumberField ScStage2ModulationLpFilter_Coeff_A1;
        /// <summary>
        /// Stage 2 modulation filters 01 to 09 each have two six-field sections, which gives 9 × 2
        /// × 6 = 108 fields. Every section ends with its own signed ScaleFactor.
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
        /// <summary>
        /// Filter02 repeats the two-section layout of Filter01 exactly.
        /// </summary>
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
        /// <summary>
        /// Filter03 uses the same two sections, each with five coefficients and a scale factor.
        /// </summary>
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
        /// <summary>
        /// Filter04 uses the same two-section, twelve-field layout.
        /// </summary>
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
        /// Filter05 uses the same two-section, twelve-field layout.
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
        /// <summary>
        /// Filter06 uses the same two-section, twelve-field layout.
        /// </summary>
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
        /// <summary>
        /// Filter07 uses the same two-section, twelve-field layout.
        /// </summary>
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
        /// <summary>
        /// Filter08 uses the same two-section, twelve-field layout.
        /// </summary>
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
        /// Filter09 is the last of the nine stage 2 modulation filters. After its Bq02 ScaleFactor,
        /// the fields turn from filter coefficients to scalar Sc parameters.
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
        /// The stage 1 energy input correction is a fixed-point value. The nearby stage 2 feature
        /// and energy corrections use the same encoding.
        /// </summary>
        public readonly FixedPointNumberField ScStage1EnergyInputCorr;
        /// <summary>
        /// The Sc subsampling factor is unsigned. It is declared separately from the stage 3
        /// subsampling factors further down, so each one is set independently.
        /// </summary>
        public readonly UnsignedIntField ScSubsamplingFactor;
        public readonly FixedPointNumberField ScStage2FeatureCorr;
        public readonly FixedPointNumberField ScStage2EnergyCorr;
        /// <summary>
        /// The stage 3 integration length is an unsigned count, placed among the stage 2 fields in
        /// declaration order.
        /// </summary>
        public readonly UnsignedIntField ScStage3IntegrationLength;
        /// <summary>
        /// The stage 2 energy smoothing and the normalized feature smoothing are each stored under
        /// a OneMinusA1 name. Their values are whatever is stored, and no conversion happens in
        /// this class.
        /// </summary>
        public readonly FixedPointNumberField ScStage2EnergySmoothingOneMinusA1;
        public readonly FixedPointNumberField ScStage2NormalizedFeatureSmoothingOneMinusA1;
        /// <summary>
        /// The number of active stage 3 classes is an unsigned count.
        /// </summary>
        public readonly UnsignedIntField ScStage3NClassesActive;
        /// <summary>
        /// ScStage3U holds 54 fixed-point entries, numbered 01 to 54 with two-digit, one-based
        /// suffixes. This differs from the zero-based indices used by the LogA tables.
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
        /// ScStage3V holds six fixed-point entries, numbered 01 to 06.
        /// </summary>
        public readonly FixedPointNumberField ScStage3V_ScStage3V_01;
        public readonly FixedPointNumberField ScStage3V_ScStage3V_02;
        public readonly FixedPointNumberField ScStage3V_ScStage3V_03;
        public readonly FixedPointNumberField ScStage3V_ScStage3V_04;
        public readonly FixedPointNumberField ScStage3V_ScStage3V_05;
        public readonly FixedPointNumberField ScStage3V_ScStage3V_06;
        /// <summary>
        /// The log energy silence and overdrive limits come in two sets of four fields with the
        /// same order: silence upper threshold, silence slope, overdrive lower threshold and
        /// overdrive slope. This first set has no suffix.
        /// </summary>
        public readonly FixedPointNumberField ScLogEnergySilenceUpperThreshold;
        public readonly FixedPointNumberField ScLogEnergySilenceSlope;
        public readonly FixedPointNumberField ScLogEnergyOverdriveLowerThreshold;
        public readonly FixedPointNumberField ScLogEnergyOverdriveSlope;
        /// <summary>
        /// The HighSilence set mirrors the four fields above in the same order. Each plain field
        /// has exactly one HighSilence counterpart.
        /// </summary>
        public readonly FixedPointNumberField ScLogEnergySilenceUpperThresholdHighSilence;
        public readonly FixedPointNumberField ScLogEnergySilenceSlopeHighSilence;
        public readonly FixedPointNumberField ScLogEnergyOverdriveLowerThresholdHighSilence;
        public readonly FixedPointNumberField ScLogEnergyOverdriveSlopeHighSilence;
        /// <summary>
        /// ScStage3LogA is an 8-by-8 table of 64 fixed-point fields, named LogA_row_column with
        /// zero-based indices 0 to 7. The first index changes slowest in declaration order, so
        /// LogA_0_7 comes just before LogA_1_0.
        /// </summary>
        public readonly FixedPointNumberField ScStage3LogA_0_0;
        public readonly FixedPointNumberField ScStage3LogA_0_1;
        public readonly FixedPointNumberField ScStage3LogA_0_2;
        public readonly FixedPointNumberField ScStage3LogA_0_3;
        public readonly FixedPointNumberField ScStage3LogA_0_4;
        public readonly FixedPointNumberField ScStage3LogA_0_5;
        public readonly FixedPointNumberField ScStage3LogA_0_6;
        public readonly FixedPointNumberField ScStage3LogA_0_7;
        /// <summary>
        /// Row 1 of the LogA table holds columns 0 to 7.
        /// </summary>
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
        /// <summary>
        /// Row 3 of the LogA table holds columns 0 to 7. Each row has exactly eight fields, and no
        /// row has fewer.
        /// </summary>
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
        /// <summary>
        /// Row 5 of the LogA table holds columns 0 to 7.
        /// </summary>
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
        /// <summary>
        /// Row 7 is the last row of the LogA table and ends at LogA_7_7.
        /// </summary>
        public readonly FixedPointNumberField ScStage3LogA_7_0;
        public readonly FixedPointNumberField ScStage3LogA_7_1;
        public readonly FixedPointNumberField ScStage3LogA_7_2;
        public readonly FixedPointNumberField ScStage3LogA_7_3;
        public readonly FixedPointNumberField ScStage3LogA_7_4;
        public readonly FixedPointNumberField ScStage3LogA_7_5;
        public readonly FixedPointNumberField ScStage3LogA_7_6;
        public readonly FixedPointNumberField ScStage3LogA_7_7;
        /// <summary>
        /// There are eight initial values, Value_0 to Value_7, which match the eight rows and
        /// columns of the LogA table in count.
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
        /// The stage 3 log probability smoothing is stored under a OneMinusA1 name, in the same
        /// style as the stage 2 smoothing fields.
        /// </summary>
        public readonly FixedPointNumberField ScStage3LogprobabilitySmoothingOneMinusA1;
        /// <summary>
        /// The stage 3 subsampling factor is separate from ScSubsamplingFactor above, and the Fast
        /// set has a third one of its own.
        /// </summary>
        public readonly UnsignedIntField ScStage3SubsamplingFactor;
        /// <summary>
        /// The stage 3 smoothing control is one BoolField flag plus two unsigned counts,
        /// NPreviousEqual and NBacktracking.
        /// </summary>
        public readonly BoolField ScStage3Smoothing_WaitForReloadFinished;
        public readonly UnsignedIntField ScStage3Smoothing_NPreviousEqual;
        public readonly UnsignedIntField ScStage3Smoothing_NBacktracking;
        /// <summary>
        /// The Fast set mirrors the stage 3 set above field for field: an 8-by-8 table, eight
        /// initial values, a smoothing factor, a subsampling factor and the three smoothing
        /// controls. That makes 64 + 8 + 1 + 1 + 3 = 77 fields, the same as the set without the
        /// Fast suffix.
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
        /// <summary>
        /// Row 2 of the LogAFast table holds columns 0 to 7, in the same index order as LogA.
        /// </summary>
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
        /// <summary>
        /// Row 4 of the LogAFast table holds columns 0 to 7.
        /// </summary>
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
        /// <summary>
        /// Row 6 of the LogAFast table holds columns 0 to 7.
        /// </summary>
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
        /// There are eight Fast initial values, Value_0 to Value_7, paired by index with the eight
        /// plain initial values.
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
        /// The Fast log probability smoothing factor, fixed-point.
        /// </summary>
        public readonly FixedPointNumberField ScStage3LogprobabilitySmoothingOneMinusA1Fast;
        /// <summary>
        /// The Fast subsampling factor is unsigned and independent of the other two subsampling
        /// factors.
        /// </summary>
        public readonly UnsignedIntField ScStage3SubsamplingFactorFast;
        /// <summary>
        /// These are the Fast smoothing controls, with the same flag and two counts as the set
        /// without the Fast suffix.
        /// </summary>
        public readonly BoolField ScStage3Smoothing_WaitForReloadFinishedFast;
        public readonly UnsignedIntField ScStage3Smoothing_NPreviousEqualFast;
        public readonly UnsignedIntField ScStage3Smoothing_NBacktrackingFast;
        /// <summary>
        /// SystemFlags holds one unsigned count, NumberSettings, followed by five BoolFields. It is
        /// the only group that mixes a count with flags.
        /// </summary>
        public readonly UnsignedIntField SystemFlags_NumberSettings;
        /// <summary>
        /// Each of the five flags below is its own BoolField.
        /// </summary>
        public readonly BoolField SystemFlags_WeepromAsicBatlowCheck;
        public readonly BoolField SystemFlags_DisableSMicCoilMechanism;
        public readonly BoolField SystemFlags_EnableDatalog;
        public readonly BoolField SystemFlags_EnableAccessoryWeight;
        /// <summary>
        /// EnablePowerOffMe1550 is the last field of the bank.
        /// </summary>
        public readonly BoolField SystemFlags_EnablePowerOffMe1550;
    }
}
