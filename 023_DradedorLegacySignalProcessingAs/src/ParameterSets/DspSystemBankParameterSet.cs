/*
 * Declares the parameter fields of a DSP system bank as a partial class deriving from Bank. Each
 * parameter is a readonly reference to an UnsignedIntField, SignedIntField, FixedPointNumberField
 * or BoolField. The fields fall into beep tones, volume ramp and fade values, datalog thresholds
 * and weighting curves, coil and battery thresholds, supply offset steps, Sc stage filter and
 * classification tables, and system flags. Because every field is readonly, each reference can be
 * assigned only in a field initializer or a constructor of this class. Repeated groups share the
 * same member order and types.
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
	public partial class DspSystemBankParameterSet : Bank
	{
		/// <summary>
		/// The five RAM setting index entries are split by name into two words. Word0 holds
		/// settings 2, 1 and 0, and Word1 holds settings 4 and 3. Within each word the highest
		/// setting is declared first. All five are unsigned, so a negative index cannot be held
		/// here.
		/// </summary>
		public readonly UnsignedIntField RamSettingsIndexList_IndexList_Word0_IndexSetting2;
		public readonly UnsignedIntField RamSettingsIndexList_IndexList_Word0_IndexSetting1;
		public readonly UnsignedIntField RamSettingsIndexList_IndexList_Word0_IndexSetting0;
		/// <summary>
		/// Word1 has only two entries against Word0's three, and it continues the count at 3 and 4
		/// rather than restarting at 0.
		/// </summary>
		public readonly UnsignedIntField RamSettingsIndexList_IndexList_Word1_IndexSetting4;
		public readonly UnsignedIntField RamSettingsIndexList_IndexList_Word1_IndexSetting3;
		/// <summary>
		/// The volume ramp is described by two independent fixed-point values, a start and a step,
		/// and no field ties them together.
		/// </summary>
		public readonly FixedPointNumberField VolumeRampUpStart;
		public readonly FixedPointNumberField VolumeRampUpStep;
		/// <summary>
		/// BeepLevel is one fixed-point value declared apart from the seven beep groups below. None
		/// of those groups has a level field of its own.
		/// </summary>
		public readonly FixedPointNumberField BeepLevel;
		/// <summary>
		/// Seven beep groups follow: ProgramChange, PlusVolume, MinusVolume, MaximumVolume,
		/// MinimumVolume, MiddleVolume and Boot. Each has the same five fields in the same order:
		/// three unsigned values (tone count, high period duration, low period duration), then an
		/// in-phase and a quadrature fixed-point sine value. The doubled
		/// NumberOfBeeps_NumberOfBeeps segment appears in every count and duration name of every
		/// group.
		/// </summary>
		public readonly UnsignedIntField ProgramChangeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
		public readonly UnsignedIntField ProgramChangeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
		public readonly UnsignedIntField ProgramChangeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
		/// <summary>
		/// Each beep carries its sine data as a pair of fixed-point values. The spelling Quadratur
		/// is used in all seven groups, so a search for the longer spelling finds none of them.
		/// </summary>
		public readonly FixedPointNumberField ProgramChangeBeep_SineData_Inphase;
		public readonly FixedPointNumberField ProgramChangeBeep_SineData_Quadratur;
		/// <summary>
		/// The PlusVolume group keeps the ProgramChange layout field for field.
		/// </summary>
		public readonly UnsignedIntField PlusVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
		public readonly UnsignedIntField PlusVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
		public readonly UnsignedIntField PlusVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
		public readonly FixedPointNumberField PlusVolumeBeep_SineData_Inphase;
		public readonly FixedPointNumberField PlusVolumeBeep_SineData_Quadratur;
		/// <summary>
		/// The MinusVolume group keeps the same five-field layout.
		/// </summary>
		public readonly UnsignedIntField MinusVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
		public readonly UnsignedIntField MinusVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
		public readonly UnsignedIntField MinusVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
		public readonly FixedPointNumberField MinusVolumeBeep_SineData_Inphase;
		public readonly FixedPointNumberField MinusVolumeBeep_SineData_Quadratur;
		/// <summary>
		/// The level-named groups are declared in the order Maximum, Minimum, Middle, which is not
		/// ascending or descending by level.
		/// </summary>
		public readonly UnsignedIntField MaximumVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
		public readonly UnsignedIntField MaximumVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
		public readonly UnsignedIntField MaximumVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
		public readonly FixedPointNumberField MaximumVolumeBeep_SineData_Inphase;
		public readonly FixedPointNumberField MaximumVolumeBeep_SineData_Quadratur;
		public readonly UnsignedIntField MinimumVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
		public readonly UnsignedIntField MinimumVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
		public readonly UnsignedIntField MinimumVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
		public readonly FixedPointNumberField MinimumVolumeBeep_SineData_Inphase;
		public readonly FixedPointNumberField MinimumVolumeBeep_SineData_Quadratur;
		public readonly UnsignedIntField MiddleVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
		public readonly UnsignedIntField MiddleVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
		public readonly UnsignedIntField MiddleVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
		public readonly FixedPointNumberField MiddleVolumeBeep_SineData_Inphase;
		public readonly FixedPointNumberField MiddleVolumeBeep_SineData_Quadratur;
		/// <summary>
		/// BootBeep is the last of the seven beep groups. The fields after it leave the five-field
		/// beep pattern.
		/// </summary>
		public readonly UnsignedIntField BootBeep_NumberOfBeeps_NumberOfBeeps_NumberTones;
		public readonly UnsignedIntField BootBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration;
		public readonly UnsignedIntField BootBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration;
		public readonly FixedPointNumberField BootBeep_SineData_Inphase;
		public readonly FixedPointNumberField BootBeep_SineData_Quadratur;
		/// <summary>
		/// The three Abf fields mix types. Step and leakage are fixed-point, while the shift
		/// declared between them is a signed integer and can therefore hold negative values.
		/// </summary>
		public readonly FixedPointNumberField AbfStep;
		public readonly SignedIntField AbfShift;
		public readonly FixedPointNumberField AbfLeakage;
		/// <summary>
		/// The four ADC weights are indexed Gf0 to Gf3 and are all fixed-point. No field here holds
		/// their count.
		/// </summary>
		public readonly FixedPointNumberField AdcGf0Weight;
		public readonly FixedPointNumberField AdcGf1Weight;
		public readonly FixedPointNumberField AdcGf2Weight;
		public readonly FixedPointNumberField AdcGf3Weight;
		/// <summary>
		/// The I2C watchdog timeout is a signed integer, unlike the coil time and count fields
		/// further down, which are unsigned.
		/// </summary>
		public readonly SignedIntField I2cWatchdogTimeout;
		/// <summary>
		/// A single fixed-point value for the minimum input power estimate, declared apart from the
		/// long-term smoothing factor below.
		/// </summary>
		public readonly FixedPointNumberField InputPowerEstimationMinPow;
		/// <summary>
		/// The long-term input power smoothing factor is split across two fixed-point fields, with
		/// the Msw half declared before the Lsw half. They are independent fields, so nothing in
		/// these declarations keeps the two halves in step when one changes.
		/// </summary>
		public readonly FixedPointNumberField LongTermInputPowerSmoothingFactor_Word_Msw;
		public readonly FixedPointNumberField LongTermInputPowerSmoothingFactor_Word_Lsw;
		/// <summary>
		/// The four datalog count thresholds (Wnr, Uart, Abf, Dai) are all signed integers.
		/// </summary>
		public readonly SignedIntField DatalogWnrCountThreshold;
		public readonly SignedIntField DatalogUartCountThreshold;
		public readonly SignedIntField DatalogAbfCountThreshold;
		public readonly SignedIntField DatalogDaiCountThreshold;
		/// <summary>
		/// Two weighting curves of nine points each, numbered _1_0 to _1_8 and _2_0 to _2_8, give
		/// 18 fixed-point fields. The first number is the same within a curve, and the second runs
		/// 0 to 8 in declaration order.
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
		/// The second curve repeats the first curve's nine-point numbering exactly.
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
		/// Fade step and fade threshold each come in a Standard and an Sc variant. The two steps
		/// are declared first, then the two thresholds, so Standard and Sc alternate.
		/// </summary>
		public readonly FixedPointNumberField FadeStepStandard;
		public readonly FixedPointNumberField FadeStepSc;
		public readonly FixedPointNumberField FadeThresholdStandard;
		public readonly FixedPointNumberField FadeThresholdSc;
		/// <summary>
		/// Eight unsigned coil count thresholds form a two-by-two-by-two grid. CiEas and Ems each
		/// have Standard and Double variants, and each variant declares Max before Min. For
		/// example, Ems_Double_Max is the seventh of the eight.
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
		/// The coil off-events time and no-data threshold are unsigned, like the eight count
		/// thresholds above them.
		/// </summary>
		public readonly UnsignedIntField DlCoilOffEventsTime;
		public readonly UnsignedIntField DlCoilNoDataThreshold;
		/// <summary>
		/// The accessory switch and battery pack smoothing factors are fixed-point. The battery
		/// charge cycle threshold after them is a signed integer.
		/// </summary>
		public readonly FixedPointNumberField AccessorySwitchSmoothingFactor;
		public readonly FixedPointNumberField BatteryPackSmoothingFactor;
		public readonly SignedIntField BatteryPackChargeCycleCountThreshold;
		/// <summary>
		/// Eight signed supply offsets cover steps 6 through 13 in three groups whose names list
		/// their members: 678, 91011 and 1213. Within each group the highest step comes first, so
		/// 678 holds 8, 7 and 6 in that order. No step below 6 or above 13 has a field here.
		/// </summary>
		public readonly SignedIntField VddcOffset_Steps_678_8;
		public readonly SignedIntField VddcOffset_Steps_678_7;
		public readonly SignedIntField VddcOffset_Steps_678_6;
		public readonly SignedIntField VddcOffset_Steps_91011_11;
		public readonly SignedIntField VddcOffset_Steps_91011_10;
		public readonly SignedIntField VddcOffset_Steps_91011_9;
		public readonly SignedIntField VddcOffset_Steps_1213_13;
		public readonly SignedIntField VddcOffset_Steps_1213_12;
		/// <summary>
		/// Every Bq group in the Sc filters has six fields: five fixed-point coefficients B0, B1,
		/// B2, A1 and A2, then one signed ScaleFactor, and no group has an A0 field. Stage 1
		/// Filter01 has one Bq group, Filters 02 and 03 have two each, and the low-pass filter has
		/// three. That makes eight groups and 48 fields in all.
		/// </summary>
		public readonly FixedPointNumberField ScStage1TimeDomainFilter01_Bq01_B0;
		public readonly FixedPointNumberField ScStage1TimeDomainFilter01_Bq01_B1;
		public readonly FixedPointNumberField ScStage1TimeDomainFilter01_Bq01_B2;
		public readonly FixedPointNumberField ScStage1TimeDomainFilter01_Bq01_A1;
		public readonly FixedPointNumberField ScStage1TimeDomainFilter01_Bq01_A2;
		public readonly SignedIntField ScStage1TimeDomainFilter01_Bq01_ScaleFactor;
		/// <summary>
		/// Filter02 adds a second group, Bq02, with the same six-field layout as Bq01.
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
		/// Filter03 repeats Filter02's shape of two Bq groups.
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
		/// The stage 1 low-pass filter has three Bq groups, more than any other filter in this
		/// bank.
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
		/// <summary>
		/// Bq03 exists only in this low-pass filter.
		/// </summary>
		public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq03_B0;
		public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq03_B1;
		public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq03_B2;
		public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq03_A1;
		public readonly FixedPointNumberField ScStage1TimeDomainLpFilter_Bq03_A2;
		public readonly SignedIntField ScStage1TimeDomainLpFilter_Bq03_ScaleFactor;
		/// <summary>
		/// The stage 2 modulation low-pass filter breaks the Bq pattern. It has only a B0 and an A1
		/// coefficient, with no B1, B2, A2 or ScaleFactor field.
		/// </summary>
		public readonly FixedPointNumberField ScStage2ModulationLpFilter_Coeff_B0;
		public readonly FixedPointNumberField ScStage2ModulationLpFilter_Coeff_A1;
		/// <summary>
		/// Nine stage 2 modulation filters follow, numbered 01 to 09 with zero padding. Each has
		/// exactly two Bq groups of six fields, so there are 18 groups and 108 fields in all.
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
		/// <summary>
		/// Filter03 onward keep the same two-group layout, and only the filter number changes
		/// between blocks.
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
		/// Filter05 sits at the midpoint of the nine modulation filters and has the same layout as
		/// the rest.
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
		/// Filter09 is the last modulation filter. The fields after it leave the Bq pattern.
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
		/// Scalar Sc stage settings follow. The correction and smoothing values are fixed-point,
		/// while the subsampling factor, the integration length and the active class count are
		/// unsigned integers.
		/// </summary>
		public readonly FixedPointNumberField ScStage1EnergyInputCorr;
		public readonly UnsignedIntField ScSubsamplingFactor;
		public readonly FixedPointNumberField ScStage2FeatureCorr;
		public readonly FixedPointNumberField ScStage2EnergyCorr;
		public readonly UnsignedIntField ScStage3IntegrationLength;
		/// <summary>
		/// Both stage 2 smoothing values carry the OneMinusA1 suffix, and each is a single
		/// fixed-point field with no A1 counterpart declared.
		/// </summary>
		public readonly FixedPointNumberField ScStage2EnergySmoothingOneMinusA1;
		public readonly FixedPointNumberField ScStage2NormalizedFeatureSmoothingOneMinusA1;
		/// <summary>
		/// The active class count is unsigned. The LogA, LogAFast and alpha-init tables below are
		/// declared with a fixed eight entries per index, whatever this count holds.
		/// </summary>
		public readonly UnsignedIntField ScStage3NClassesActive;
		/// <summary>
		/// U holds 54 fixed-point entries numbered 01 to 54, and V holds 6 numbered 01 to 06. Both
		/// are flat lists with two-digit suffixes, so no row or column shape is expressed in these
		/// declarations.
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
		/// V's six entries come straight after U's last entry, 54.
		/// </summary>
		public readonly FixedPointNumberField ScStage3V_ScStage3V_01;
		public readonly FixedPointNumberField ScStage3V_ScStage3V_02;
		public readonly FixedPointNumberField ScStage3V_ScStage3V_03;
		public readonly FixedPointNumberField ScStage3V_ScStage3V_04;
		public readonly FixedPointNumberField ScStage3V_ScStage3V_05;
		public readonly FixedPointNumberField ScStage3V_ScStage3V_06;
		/// <summary>
		/// Eight log-energy limits, all fixed-point. First come the silence upper threshold and
		/// slope and the overdrive lower threshold and slope, then the same four again with a
		/// HighSilence suffix in the same order.
		/// </summary>
		public readonly FixedPointNumberField ScLogEnergySilenceUpperThreshold;
		public readonly FixedPointNumberField ScLogEnergySilenceSlope;
		public readonly FixedPointNumberField ScLogEnergyOverdriveLowerThreshold;
		public readonly FixedPointNumberField ScLogEnergyOverdriveSlope;
		public readonly FixedPointNumberField ScLogEnergySilenceUpperThresholdHighSilence;
		public readonly FixedPointNumberField ScLogEnergySilenceSlopeHighSilence;
		public readonly FixedPointNumberField ScLogEnergyOverdriveLowerThresholdHighSilence;
		public readonly FixedPointNumberField ScLogEnergyOverdriveSlopeHighSilence;
		/// <summary>
		/// LogA is a table of 64 fixed-point fields named _i_j, with both indices running 0 to 7.
		/// It is declared with the second index varying fastest, so LogA_1_0 directly follows
		/// LogA_0_7.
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
		/// <summary>
		/// Index 4 begins the second half of the table; each first index still has exactly eight
		/// entries.
		/// </summary>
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
		/// Eight alpha-init values indexed 0 to 7 match the eight values each LogA index runs over.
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
		/// After the table come one fixed-point smoothing value, an unsigned subsampling factor and
		/// three smoothing settings. The Fast block below repeats exactly this sequence with a Fast
		/// suffix.
		/// </summary>
		public readonly FixedPointNumberField ScStage3LogprobabilitySmoothingOneMinusA1;
		public readonly UnsignedIntField ScStage3SubsamplingFactor;
		/// <summary>
		/// The wait-for-reload flag is the only BoolField in the stage 3 settings, and its Fast
		/// twin is the only other one.
		/// </summary>
		public readonly BoolField ScStage3Smoothing_WaitForReloadFinished;
		/// <summary>
		/// The NPreviousEqual and NBacktracking counts are unsigned, so neither can be negative.
		/// </summary>
		public readonly UnsignedIntField ScStage3Smoothing_NPreviousEqual;
		public readonly UnsignedIntField ScStage3Smoothing_NBacktracking;
		/// <summary>
		/// LogAFast has the same 64-field layout and index order as LogA, again from _0_0 to _7_7
		/// with the second index varying fastest.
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
		/// The Fast alpha-init values mirror the eight non-Fast values, indexed 0 to 7.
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
		/// The Fast smoothing value, subsampling factor and smoothing settings keep the same types
		/// and order as their non-Fast counterparts.
		/// </summary>
		public readonly FixedPointNumberField ScStage3LogprobabilitySmoothingOneMinusA1Fast;
		public readonly UnsignedIntField ScStage3SubsamplingFactorFast;
		public readonly BoolField ScStage3Smoothing_WaitForReloadFinishedFast;
		public readonly UnsignedIntField ScStage3Smoothing_NPreviousEqualFast;
		public readonly UnsignedIntField ScStage3Smoothing_NBacktrackingFast;
		/// <summary>
		/// The system flags are one unsigned NumberSettings count followed by five BoolFields.
		/// These five are the last fields of the class.
		/// </summary>
		public readonly UnsignedIntField SystemFlags_NumberSettings;
		public readonly BoolField SystemFlags_WeepromAsicBatlowCheck;
		/// <summary>
		/// This flag is named Disable, while the other flags after the first BoolField are named
		/// Enable.
		/// </summary>
		public readonly BoolField SystemFlags_DisableSMicCoilMechanism;
		public readonly BoolField SystemFlags_EnableDatalog;
		public readonly BoolField SystemFlags_EnableAccessoryWeight;
		public readonly BoolField SystemFlags_EnablePowerOffMe1550;
	}
}
