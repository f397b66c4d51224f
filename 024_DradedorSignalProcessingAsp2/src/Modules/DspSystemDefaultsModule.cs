// Restored from the legacy twin of this part (023, Legacy.SignalProcessing.Asp2).
using Dradedor.SignalProcessing.Asp2.Metadata;

using Dradedor.SignalProcessing.Asp2.ParameterSets;
using System;

namespace Dradedor.SignalProcessing.Asp2.Modules
{
	/// <summary>
	/// This class keeps no state. Assemble writes into the bank it is given, so any parameter it
	/// skips keeps whatever value the bank already held.
	/// </summary>
	internal class DspSystemDefaultsModule
	{
		/// <summary>
		/// Fills every default of the DSP system bank. With factory settings it also sets both
		/// front and back microphone weights to fixed values. Otherwise it sets memory slot
		/// indices, optional microphone weights from metadata, the watchdog timeout from the
		/// fitting timeout, and the extra Me1550 flags. A bad switch combination throws before any
		/// parameter is written, so the bank is left unchanged on that error.
		/// </summary>
		internal static void Assemble ( DspSystemDefaultsMetadata metadata , DspSystemBankParameterSet dspSystem )
		{
			// The switch is read once into this local. The check below and the Me1550 flags at the
			// end both use it, so both decisions see the same value.
			var me1550NotOpus4 = metadata.Me1550NotOpus4 ;
			// Me1550 and Opus3Legacy exclude each other. Checking first means a rejected call
			// never leaves a half-filled bank.
			if ( me1550NotOpus4 && metadata.Opus3Legacy )
			{
				throw new ArgumentException ( "DSP system bank defaults module: Opus3Legacy switch must be false for Me1550 processors." ) ;
			}

			// All five slot indices start at 0. The non-factory branch below rewrites them as 0 to
			// 4, one per setting counted in SystemFlags_NumberSettings.
			dspSystem.RamSettingsIndexList_IndexList_Word0_IndexSetting2.Set ( 0 ) ;
			dspSystem.RamSettingsIndexList_IndexList_Word0_IndexSetting1.Set ( 0 ) ;
			dspSystem.RamSettingsIndexList_IndexList_Word0_IndexSetting0.Set ( 0 ) ;
			dspSystem.RamSettingsIndexList_IndexList_Word1_IndexSetting4.Set ( 0 ) ;
			dspSystem.RamSettingsIndexList_IndexList_Word1_IndexSetting3.Set ( 0 ) ;
			// The ramp starts 60 below the reference level and climbs 48 per step. Changing one
			// without the other changes how many steps it takes to reach full volume.
			dspSystem.VolumeRampUpStart.Set ( -60.0 ) ;
			dspSystem.VolumeRampUpStep.Set ( 48.0 ) ;
			// 0.0625 is 2⁻⁴, one sixteenth.
			dspSystem.BeepLevel.Set ( 0.0625 ) ;
			// NumberTones is 0 for all seven beeps in this method. The beeps differ only in their
			// high and low period durations and their sine pairs, and each pair has a positive
			// Inphase and a negative Quadratur.
			dspSystem.ProgramChangeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones.Set ( 0 ) ;
			dspSystem.ProgramChangeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration.Set ( 16 ) ;
			dspSystem.ProgramChangeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration.Set ( 13 ) ;
			// Each beep's Inphase/Quadratur pair lies on the unit circle. Here 0.9625² + 0.2714² ≈
			// 1. Keep that when editing a tone, or its amplitude changes as well as its pitch.
			dspSystem.ProgramChangeBeep_SineData_Inphase.Set ( 0.962455153465271 ) ;
			dspSystem.ProgramChangeBeep_SineData_Quadratur.Set ( -0.2714405059814453 ) ;
			dspSystem.PlusVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones.Set ( 0 ) ;
			// The plus and minus beeps share durations of 10 and 1 and differ only in their sine
			// pair.
			dspSystem.PlusVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration.Set ( 10 ) ;
			dspSystem.PlusVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration.Set ( 1 ) ;
			// 0.9238795² + 0.3826835² ≈ 1. The maximum-volume beep below reuses this same pair.
			dspSystem.PlusVolumeBeep_SineData_Inphase.Set ( 0.9238795042037964 ) ;
			dspSystem.PlusVolumeBeep_SineData_Quadratur.Set ( -0.38268351554870605 ) ;
			dspSystem.MinusVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones.Set ( 0 ) ;
			dspSystem.MinusVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration.Set ( 10 ) ;
			dspSystem.MinusVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration.Set ( 1 ) ;
			// 0.9807853² + 0.1950904² ≈ 1. The minimum-volume beep below reuses this same pair.
			dspSystem.MinusVolumeBeep_SineData_Inphase.Set ( 0.9807852506637573 ) ;
			dspSystem.MinusVolumeBeep_SineData_Quadratur.Set ( -0.1950904130935669 ) ;
			dspSystem.MaximumVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones.Set ( 0 ) ;
			// The maximum, minimum and middle beeps all use 20 and 1, so their high period is
			// twice that of the plus and minus beeps.
			dspSystem.MaximumVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration.Set ( 20 ) ;
			dspSystem.MaximumVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration.Set ( 1 ) ;
			dspSystem.MaximumVolumeBeep_SineData_Inphase.Set ( 0.9238795042037964 ) ;
			dspSystem.MaximumVolumeBeep_SineData_Quadratur.Set ( -0.38268351554870605 ) ;
			dspSystem.MinimumVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones.Set ( 0 ) ;
			dspSystem.MinimumVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration.Set ( 20 ) ;
			dspSystem.MinimumVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration.Set ( 1 ) ;
			dspSystem.MinimumVolumeBeep_SineData_Inphase.Set ( 0.9807852506637573 ) ;
			dspSystem.MinimumVolumeBeep_SineData_Quadratur.Set ( -0.1950904130935669 ) ;
			dspSystem.MiddleVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones.Set ( 0 ) ;
			dspSystem.MiddleVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration.Set ( 20 ) ;
			dspSystem.MiddleVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration.Set ( 1 ) ;
			// 0.8910065² + 0.4539906² ≈ 1.
			dspSystem.MiddleVolumeBeep_SineData_Inphase.Set ( 0.8910064697265625 ) ;
			dspSystem.MiddleVolumeBeep_SineData_Quadratur.Set ( -0.4539905786514282 ) ;
			dspSystem.BootBeep_NumberOfBeeps_NumberOfBeeps_NumberTones.Set ( 0 ) ;
			dspSystem.BootBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration.Set ( 15 ) ;
			dspSystem.BootBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration.Set ( 10 ) ;
			// 0.9701² + 0.2429² ≈ 1.
			dspSystem.BootBeep_SineData_Inphase.Set ( 0.970099925994873 ) ;
			dspSystem.BootBeep_SineData_Quadratur.Set ( -0.24290001392364502 ) ;
			// 0.0009765625 is 2⁻¹⁰, or 1/1024.
			dspSystem.AbfStep.Set ( 0.0009765625 ) ;
			dspSystem.AbfShift.Set ( 0 ) ;
			// 0.999664306640625 is 1 − 11/32768, that is 1 − 11·2⁻¹⁵.
			dspSystem.AbfLeakage.Set ( 0.999664306640625 ) ;
			// The non-factory branch writes this same value again.
			dspSystem.AdcGf0Weight.Set ( 0.638263463973999 ) ;
			// 0.9999998807907104 is 1 − 2⁻²³, the value just below 1.0 that this file uses
			// wherever a weight or factor is unity.
			dspSystem.AdcGf3Weight.Set ( 0.9999998807907104 ) ;
			// The band bin counts add up to 32: seven bands of 1, then 8, then 17. This matches
			// the 32 entries of SwiftMaxoutpowCalibration_Bin. Keep the sum at 32 if a band is
			// resized.
			dspSystem.SwiftBinToBandAggregation_Band [ 0 ].Set ( 1 ) ;
			dspSystem.SwiftBinToBandAggregation_Band [ 1 ].Set ( 1 ) ;
			dspSystem.SwiftBinToBandAggregation_Band [ 2 ].Set ( 1 ) ;
			dspSystem.SwiftBinToBandAggregation_Band [ 3 ].Set ( 1 ) ;
			dspSystem.SwiftBinToBandAggregation_Band [ 4 ].Set ( 1 ) ;
			dspSystem.SwiftBinToBandAggregation_Band [ 5 ].Set ( 1 ) ;
			dspSystem.SwiftBinToBandAggregation_Band [ 6 ].Set ( 1 ) ;
			dspSystem.SwiftBinToBandAggregation_Band [ 7 ].Set ( 8 ) ;
			dspSystem.SwiftBinToBandAggregation_Band [ 8 ].Set ( 17 ) ;
			// Each weight is the reciprocal of its band's bin count from the aggregation table:
			// 1/1, then 1/8 = 0.125, then 1/17 ≈ 0.0588. Update both tables together.
			dspSystem.SwiftBinToBandInputCalibrationWeighting_Band [ 0 ].Set ( 0.9999998807907104 ) ;
			dspSystem.SwiftBinToBandInputCalibrationWeighting_Band [ 1 ].Set ( 0.9999998807907104 ) ;
			dspSystem.SwiftBinToBandInputCalibrationWeighting_Band [ 2 ].Set ( 0.9999998807907104 ) ;
			dspSystem.SwiftBinToBandInputCalibrationWeighting_Band [ 3 ].Set ( 0.9999998807907104 ) ;
			dspSystem.SwiftBinToBandInputCalibrationWeighting_Band [ 4 ].Set ( 0.9999998807907104 ) ;
			dspSystem.SwiftBinToBandInputCalibrationWeighting_Band [ 5 ].Set ( 0.9999998807907104 ) ;
			dspSystem.SwiftBinToBandInputCalibrationWeighting_Band [ 6 ].Set ( 0.9999998807907104 ) ;
			dspSystem.SwiftBinToBandInputCalibrationWeighting_Band [ 7 ].Set ( 0.125 ) ;
			dspSystem.SwiftBinToBandInputCalibrationWeighting_Band [ 8 ].Set ( 0.058823466300964355 ) ;
			// There is one entry per band, nine in all, like the aggregation table. Bands 2 to 6
			// share one value, and bands 7 and 8 share another.
			dspSystem.SwiftInputPowerCalibration_Band [ 0 ].Set ( 42.836151123046875 ) ;
			dspSystem.SwiftInputPowerCalibration_Band [ 1 ].Set ( 45.113800048828125 ) ;
			dspSystem.SwiftInputPowerCalibration_Band [ 2 ].Set ( 45.19731140136719 ) ;
			dspSystem.SwiftInputPowerCalibration_Band [ 3 ].Set ( 45.19731140136719 ) ;
			dspSystem.SwiftInputPowerCalibration_Band [ 4 ].Set ( 45.19731140136719 ) ;
			dspSystem.SwiftInputPowerCalibration_Band [ 5 ].Set ( 45.19731140136719 ) ;
			dspSystem.SwiftInputPowerCalibration_Band [ 6 ].Set ( 45.19731140136719 ) ;
			dspSystem.SwiftInputPowerCalibration_Band [ 7 ].Set ( 40.440155029296875 ) ;
			dspSystem.SwiftInputPowerCalibration_Band [ 8 ].Set ( 40.440155029296875 ) ;

			// Every bin gets the same value, whatever the array length. This is the only table
			// here sized by its Length rather than by fixed indices.
			for ( int i = 0 ; i < dspSystem.SwiftSystemCalibrationCurve_Bin.Length ; i++ )
			{
				dspSystem.SwiftSystemCalibrationCurve_Bin [ i ].Set ( -3.52154541015625 ) ;
			}

			// This table has one entry per bin, indices 0 to 31, and every value is below zero.
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 0 ].Set ( -4.100006103515625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 1 ].Set ( -5.600006103515625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 2 ].Set ( -6.0 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 3 ].Set ( -5.600006103515625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 4 ].Set ( -5.5 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 5 ].Set ( -5.3000030517578125 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 6 ].Set ( -8.0 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 7 ].Set ( -7.399993896484375 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 8 ].Set ( -3.9915924072265625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 9 ].Set ( -2.610504150390625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 10 ].Set ( -3.9514007568359375 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 11 ].Set ( -3.95989990234375 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 12 ].Set ( -2.126495361328125 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 13 ].Set ( -4.6757965087890625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 14 ].Set ( -8.3572998046875 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 15 ].Set ( -8.620101928710938 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 16 ].Set ( -4.61480712890625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 17 ].Set ( -2.19439697265625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 18 ].Set ( -3.80230712890625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 19 ].Set ( -3.9091033935546875 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 20 ].Set ( -3.2613067626953125 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 21 ].Set ( -3.657806396484375 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 22 ].Set ( -3.39599609375 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 23 ].Set ( -3.5485992431640625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 24 ].Set ( -3.686492919921875 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 25 ].Set ( -3.416107177734375 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 26 ].Set ( -3.7100982666015625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 27 ].Set ( -3.3603973388671875 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 28 ].Set ( -3.5052032470703125 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 29 ].Set ( -3.3535003662109375 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 30 ].Set ( -4.2263946533203125 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 31 ].Set ( -3.5 ) ;
			// Factory default: 150000 ticks. The non-factory branch replaces it with a value
			// computed from the fitting timeout, and 60000 ms gives the same 150000.
			dspSystem.I2cWatchdogTimeout.Set ( 150000 ) ;
			dspSystem.AbfPrefilterCoefficients_B [ 3 ].Set ( 0.0 ) ;
			dspSystem.AbfPrefilterCoefficients_B [ 2 ].Set ( 0.0 ) ;
			dspSystem.AbfPrefilterCoefficients_B [ 1 ].Set ( 0.0 ) ;
			// Only the first tap is non-zero, at unity, so the prefilter leaves the signal
			// unchanged by default.
			dspSystem.AbfPrefilterCoefficients_B [ 0 ].Set ( 0.9999998807907104 ) ;
			dspSystem.InputPowerEstimationMinPow.Set ( -34.0 ) ;
			// The long-term smoothing factor is split across an MSW and an LSW word. Both halves
			// have to be set together to form one value.
			dspSystem.LongTermInputPowerSmoothingFactor_Word_Msw.Set ( 0.9999998807907104 ) ;
			dspSystem.LongTermInputPowerSmoothingFactor_Word_Lsw.Set ( 0.05859375 ) ;
			dspSystem.SwiftBinToBandAggregation_Band [ 0 ].Set ( 1 ) ;
			dspSystem.SwiftBinToBandAggregation_Band [ 1 ].Set ( 1 ) ;
			dspSystem.SwiftBinToBandAggregation_Band [ 2 ].Set ( 1 ) ;
			dspSystem.SwiftBinToBandAggregation_Band [ 3 ].Set ( 1 ) ;
			dspSystem.SwiftBinToBandAggregation_Band [ 4 ].Set ( 1 ) ;
			dspSystem.SwiftBinToBandAggregation_Band [ 5 ].Set ( 1 ) ;
			dspSystem.SwiftBinToBandAggregation_Band [ 6 ].Set ( 1 ) ;
			dspSystem.SwiftBinToBandAggregation_Band [ 7 ].Set ( 8 ) ;
			dspSystem.SwiftBinToBandAggregation_Band [ 8 ].Set ( 17 ) ;
			dspSystem.SwiftBinToBandInputCalibrationWeighting_Band [ 0 ].Set ( 0.9999998807907104 ) ;
			dspSystem.SwiftBinToBandInputCalibrationWeighting_Band [ 1 ].Set ( 0.9999998807907104 ) ;
			dspSystem.SwiftBinToBandInputCalibrationWeighting_Band [ 2 ].Set ( 0.9999998807907104 ) ;
			dspSystem.SwiftBinToBandInputCalibrationWeighting_Band [ 3 ].Set ( 0.9999998807907104 ) ;
			dspSystem.SwiftBinToBandInputCalibrationWeighting_Band [ 4 ].Set ( 0.9999998807907104 ) ;
			dspSystem.SwiftBinToBandInputCalibrationWeighting_Band [ 5 ].Set ( 0.9999998807907104 ) ;
			dspSystem.SwiftBinToBandInputCalibrationWeighting_Band [ 6 ].Set ( 0.9999998807907104 ) ;
			dspSystem.SwiftBinToBandInputCalibrationWeighting_Band [ 7 ].Set ( 0.125 ) ;
			dspSystem.SwiftBinToBandInputCalibrationWeighting_Band [ 8 ].Set ( 0.058823466300964355 ) ;
			dspSystem.SwiftInputPowerCalibration_Band [ 0 ].Set ( 42.836151123046875 ) ;
			dspSystem.SwiftInputPowerCalibration_Band [ 1 ].Set ( 45.113800048828125 ) ;
			dspSystem.SwiftInputPowerCalibration_Band [ 2 ].Set ( 45.19731140136719 ) ;
			dspSystem.SwiftInputPowerCalibration_Band [ 3 ].Set ( 45.19731140136719 ) ;
			dspSystem.SwiftInputPowerCalibration_Band [ 4 ].Set ( 45.19731140136719 ) ;
			dspSystem.SwiftInputPowerCalibration_Band [ 5 ].Set ( 45.19731140136719 ) ;
			dspSystem.SwiftInputPowerCalibration_Band [ 6 ].Set ( 45.19731140136719 ) ;
			dspSystem.SwiftInputPowerCalibration_Band [ 7 ].Set ( 40.440155029296875 ) ;
			dspSystem.SwiftInputPowerCalibration_Band [ 8 ].Set ( 40.440155029296875 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 0 ].Set ( -4.100006103515625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 1 ].Set ( -5.600006103515625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 2 ].Set ( -6.0 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 3 ].Set ( -5.600006103515625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 4 ].Set ( -5.5 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 5 ].Set ( -5.3000030517578125 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 6 ].Set ( -8.0 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 7 ].Set ( -7.399993896484375 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 8 ].Set ( -3.9915924072265625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 9 ].Set ( -2.610504150390625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 10 ].Set ( -3.9514007568359375 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 11 ].Set ( -3.95989990234375 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 12 ].Set ( -2.126495361328125 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 13 ].Set ( -4.6757965087890625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 14 ].Set ( -8.3572998046875 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 15 ].Set ( -8.620101928710938 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 16 ].Set ( -4.61480712890625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 17 ].Set ( -2.19439697265625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 18 ].Set ( -3.80230712890625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 19 ].Set ( -3.9091033935546875 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 20 ].Set ( -3.2613067626953125 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 21 ].Set ( -3.657806396484375 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 22 ].Set ( -3.39599609375 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 23 ].Set ( -3.5485992431640625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 24 ].Set ( -3.686492919921875 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 25 ].Set ( -3.416107177734375 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 26 ].Set ( -3.7100982666015625 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 27 ].Set ( -3.3603973388671875 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 28 ].Set ( -3.5052032470703125 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 29 ].Set ( -3.3535003662109375 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 30 ].Set ( -4.2263946533203125 ) ;
			dspSystem.SwiftMaxoutpowCalibration_Bin [ 31 ].Set ( -3.5 ) ;
			dspSystem.I2cWatchdogTimeout.Set ( 150000 ) ;
			dspSystem.AbfPrefilterCoefficients_B [ 3 ].Set ( 0.0 ) ;
			dspSystem.AbfPrefilterCoefficients_B [ 2 ].Set ( 0.0 ) ;
			dspSystem.AbfPrefilterCoefficients_B [ 1 ].Set ( 0.0 ) ;
			dspSystem.AbfPrefilterCoefficients_B [ 0 ].Set ( 0.9999998807907104 ) ;
			dspSystem.InputPowerEstimationMinPow.Set ( -34.0 ) ;
			dspSystem.LongTermInputPowerSmoothingFactor_Word_Msw.Set ( 0.9999998807907104 ) ;
			dspSystem.LongTermInputPowerSmoothingFactor_Word_Lsw.Set ( 0.05859375 ) ;
			// All four datalog counters share a threshold of 100 events.
			dspSystem.DatalogWnrCountThreshold.Set ( 100 ) ;
			dspSystem.DatalogUartCountThreshold.Set ( 100 ) ;
			dspSystem.DatalogAbfCountThreshold.Set ( 100 ) ;
			dspSystem.DatalogDaiCountThreshold.Set ( 100 ) ;
			// Both power-estimate weighting curves have nine points, 0 to 8, like the nine bands
			// above. They are all zero by default.
			dspSystem.DatalogPowestWeightingCurve_1_0.Set ( 0.0 ) ;
			dspSystem.DatalogPowestWeightingCurve_1_1.Set ( 0.0 ) ;
			dspSystem.DatalogPowestWeightingCurve_1_2.Set ( 0.0 ) ;
			dspSystem.DatalogPowestWeightingCurve_1_3.Set ( 0.0 ) ;
			dspSystem.DatalogPowestWeightingCurve_1_4.Set ( 0.0 ) ;
			dspSystem.DatalogPowestWeightingCurve_1_5.Set ( 0.0 ) ;
			dspSystem.DatalogPowestWeightingCurve_1_6.Set ( 0.0 ) ;
			dspSystem.DatalogPowestWeightingCurve_1_7.Set ( 0.0 ) ;
			dspSystem.DatalogPowestWeightingCurve_1_8.Set ( 0.0 ) ;
			dspSystem.DatalogPowestWeightingCurve_2_0.Set ( 0.0 ) ;
			dspSystem.DatalogPowestWeightingCurve_2_1.Set ( 0.0 ) ;
			dspSystem.DatalogPowestWeightingCurve_2_2.Set ( 0.0 ) ;
			dspSystem.DatalogPowestWeightingCurve_2_3.Set ( 0.0 ) ;
			dspSystem.DatalogPowestWeightingCurve_2_4.Set ( 0.0 ) ;
			dspSystem.DatalogPowestWeightingCurve_2_5.Set ( 0.0 ) ;
			dspSystem.DatalogPowestWeightingCurve_2_6.Set ( 0.0 ) ;
			dspSystem.DatalogPowestWeightingCurve_2_7.Set ( 0.0 ) ;
			dspSystem.DatalogPowestWeightingCurve_2_8.Set ( 0.0 ) ;
			// The standard step of 1.0 is 65536 times the Sc step of 2⁻¹⁶ below.
			dspSystem.FadeStepStandard.Set ( 1.0 ) ;
			// 0.0000152587890625 is 2⁻¹⁶, the smallest non-zero fade step here.
			dspSystem.FadeStepSc.Set ( 0.0000152587890625 ) ;
			dspSystem.FadeThresholdStandard.Set ( -40.0 ) ;
			dspSystem.FadeThresholdSc.Set ( 0.0 ) ;
			// Each Min sits just below its Max, and the Double thresholds are roughly twice the
			// Standard ones: 3/2 becomes 5/4, and 5/4 becomes 10/8.
			dspSystem.DlCoilCountThresholds_CiEas_Standard_Max.Set ( 3 ) ;
			dspSystem.DlCoilCountThresholds_CiEas_Standard_Min.Set ( 2 ) ;
			dspSystem.DlCoilCountThresholds_CiEas_Double_Max.Set ( 5 ) ;
			dspSystem.DlCoilCountThresholds_CiEas_Double_Min.Set ( 4 ) ;
			dspSystem.DlCoilCountThresholds_Ems_Standard_Max.Set ( 5 ) ;
			dspSystem.DlCoilCountThresholds_Ems_Standard_Min.Set ( 4 ) ;
			dspSystem.DlCoilCountThresholds_Ems_Double_Max.Set ( 10 ) ;
			dspSystem.DlCoilCountThresholds_Ems_Double_Min.Set ( 8 ) ;
			dspSystem.DlCoilOffEventsTime.Set ( 7500 ) ;
			dspSystem.DlCoilNoDataThreshold.Set ( 30 ) ;
			dspSystem.AccessorySwitchSmoothingFactor.Set ( 0.9999998807907104 ) ;
			dspSystem.BatteryPackSmoothingFactor.Set ( 0.9999998807907104 ) ;
			dspSystem.BatteryPackChargeCycleCountThreshold.Set ( 1 ) ;
			// The VDDC offsets are grouped by step into words: steps 6–8, 9–11 and 12–13. Within
			// the 9–11 and 12–13 groups the values increase with the step.
			dspSystem.VddcOffset_Steps_678_8.Set ( 0 ) ;
			dspSystem.VddcOffset_Steps_678_7.Set ( -2 ) ;
			dspSystem.VddcOffset_Steps_678_6.Set ( -2 ) ;
			dspSystem.VddcOffset_Steps_91011_11.Set ( 3 ) ;
			dspSystem.VddcOffset_Steps_91011_10.Set ( 2 ) ;
			dspSystem.VddcOffset_Steps_91011_9.Set ( 1 ) ;
			dspSystem.VddcOffset_Steps_1213_13.Set ( 6 ) ;
			dspSystem.VddcOffset_Steps_1213_12.Set ( 4 ) ;
			// Each biquad is set as B0, B1, B2, A1, A2 plus a ScaleFactor of 0 or −1. In these
			// filters B0 equals B2, and most of them also have B1 = ±2·B0. For example, 0.0011346
			// = 2 × 0.0005673.
			dspSystem.ScStage1TimeDomainFilter01_Bq01_B0.Set ( 0.000567317008972168 ) ;
			dspSystem.ScStage1TimeDomainFilter01_Bq01_B1.Set ( 0.001134634017944336 ) ;
			dspSystem.ScStage1TimeDomainFilter01_Bq01_B2.Set ( 0.000567317008972168 ) ;
			dspSystem.ScStage1TimeDomainFilter01_Bq01_A1.Set ( -0.9512414932250977 ) ;
			dspSystem.ScStage1TimeDomainFilter01_Bq01_A2.Set ( 0.4535108804702759 ) ;
			dspSystem.ScStage1TimeDomainFilter01_Bq01_ScaleFactor.Set ( -1 ) ;
			dspSystem.ScStage1TimeDomainFilter02_Bq01_B0.Set ( 0.2380896806716919 ) ;
			dspSystem.ScStage1TimeDomainFilter02_Bq01_B1.Set ( -0.4761793613433838 ) ;
			dspSystem.ScStage1TimeDomainFilter02_Bq01_B2.Set ( 0.2380896806716919 ) ;
			dspSystem.ScStage1TimeDomainFilter02_Bq01_A1.Set ( -0.9523588418960571 ) ;
			dspSystem.ScStage1TimeDomainFilter02_Bq01_A2.Set ( 0.45499181747436523 ) ;
			dspSystem.ScStage1TimeDomainFilter02_Bq01_ScaleFactor.Set ( -1 ) ;
			dspSystem.ScStage1TimeDomainFilter02_Bq02_B0.Set ( 0.08664906024932861 ) ;
			dspSystem.ScStage1TimeDomainFilter02_Bq02_B1.Set ( 0.17329823970794678 ) ;
			dspSystem.ScStage1TimeDomainFilter02_Bq02_B2.Set ( 0.08664906024932861 ) ;
			dspSystem.ScStage1TimeDomainFilter02_Bq02_A1.Set ( -0.5249303579330444 ) ;
			dspSystem.ScStage1TimeDomainFilter02_Bq02_A2.Set ( 0.2030109167098999 ) ;
			dspSystem.ScStage1TimeDomainFilter02_Bq02_ScaleFactor.Set ( -1 ) ;
			dspSystem.ScStage1TimeDomainFilter03_Bq01_B0.Set ( 0.13880836963653564 ) ;
			dspSystem.ScStage1TimeDomainFilter03_Bq01_B1.Set ( -0.2776167392730713 ) ;
			dspSystem.ScStage1TimeDomainFilter03_Bq01_B2.Set ( 0.13880836963653564 ) ;
			dspSystem.ScStage1TimeDomainFilter03_Bq01_A1.Set ( -0.5552334785461426 ) ;
			dspSystem.ScStage1TimeDomainFilter03_Bq01_A2.Set ( 0.33902013301849365 ) ;
			dspSystem.ScStage1TimeDomainFilter03_Bq01_ScaleFactor.Set ( -1 ) ;
			dspSystem.ScStage1TimeDomainFilter03_Bq02_B0.Set ( 0.24775421619415283 ) ;
			dspSystem.ScStage1TimeDomainFilter03_Bq02_B1.Set ( 0.49550843238830566 ) ;
			dspSystem.ScStage1TimeDomainFilter03_Bq02_B2.Set ( 0.24775421619415283 ) ;
			dspSystem.ScStage1TimeDomainFilter03_Bq02_A1.Set ( -0.39787888526916504 ) ;
			dspSystem.ScStage1TimeDomainFilter03_Bq02_A2.Set ( 0.6026817560195923 ) ;
			// This is the only stage-1 bandpass section with ScaleFactor 0. The four sections
			// above all use −1.
			dspSystem.ScStage1TimeDomainFilter03_Bq02_ScaleFactor.Set ( 0 ) ;
			// B2 and A2 are zero, so this first section acts as a first-order filter.
			dspSystem.ScStage1TimeDomainLpFilter_Bq01_B0.Set ( 0.031267642974853516 ) ;
			dspSystem.ScStage1TimeDomainLpFilter_Bq01_B1.Set ( 0.031232237815856934 ) ;
			dspSystem.ScStage1TimeDomainLpFilter_Bq01_B2.Set ( 0.0 ) ;
			dspSystem.ScStage1TimeDomainLpFilter_Bq01_A1.Set ( -0.9520790576934814 ) ;
			dspSystem.ScStage1TimeDomainLpFilter_Bq01_A2.Set ( 0.0 ) ;
			dspSystem.ScStage1TimeDomainLpFilter_Bq01_ScaleFactor.Set ( 0 ) ;
			// In this section and the next, B1 equals B0 + B2 exactly. Here 0.015610576 +
			// 0.015639305 = 0.031249881, and in Bq03 0.000269890 + 0.000269651 = 0.000539541. Keep
			// that sum when changing one of the three taps.
			dspSystem.ScStage1TimeDomainLpFilter_Bq02_B0.Set ( 0.015610575675964355 ) ;
			dspSystem.ScStage1TimeDomainLpFilter_Bq02_B1.Set ( 0.03124988079071045 ) ;
			dspSystem.ScStage1TimeDomainLpFilter_Bq02_B2.Set ( 0.015639305114746094 ) ;
			dspSystem.ScStage1TimeDomainLpFilter_Bq02_A1.Set ( -0.960660457611084 ) ;
			dspSystem.ScStage1TimeDomainLpFilter_Bq02_A2.Set ( 0.461819052696228 ) ;
			dspSystem.ScStage1TimeDomainLpFilter_Bq02_ScaleFactor.Set ( -1 ) ;
			dspSystem.ScStage1TimeDomainLpFilter_Bq03_B0.Set ( 0.00026988983154296875 ) ;
			dspSystem.ScStage1TimeDomainLpFilter_Bq03_B1.Set ( 0.0005395412445068359 ) ;
			dspSystem.ScStage1TimeDomainLpFilter_Bq03_B2.Set ( 0.0002696514129638672 ) ;
			dspSystem.ScStage1TimeDomainLpFilter_Bq03_A1.Set ( -0.9838770627975464 ) ;
			dspSystem.ScStage1TimeDomainLpFilter_Bq03_A2.Set ( 0.48506367206573486 ) ;
			dspSystem.ScStage1TimeDomainLpFilter_Bq03_ScaleFactor.Set ( -1 ) ;
			// This single-pole stage has only a B0 and an A1, with no ScaleFactor.
			dspSystem.ScStage2ModulationLpFilter_Coeff_B0.Set ( 0.19999992847442627 ) ;
			dspSystem.ScStage2ModulationLpFilter_Coeff_A1.Set ( -0.9499999284744263 ) ;
			dspSystem.ScStage2ModulationFilter01_Bq01_B0.Set ( 0.1250007152557373 ) ;
			dspSystem.ScStage2ModulationFilter01_Bq01_B1.Set ( -0.24999845027923584 ) ;
			dspSystem.ScStage2ModulationFilter01_Bq01_B2.Set ( 0.1250007152557373 ) ;
			dspSystem.ScStage2ModulationFilter01_Bq01_A1.Set ( -0.9918898344039917 ) ;
			dspSystem.ScStage2ModulationFilter01_Bq01_A2.Set ( 0.49199724197387695 ) ;
			dspSystem.ScStage2ModulationFilter01_Bq01_ScaleFactor.Set ( -1 ) ;
			dspSystem.ScStage2ModulationFilter01_Bq02_B0.Set ( 0.04804682731628418 ) ;
			dspSystem.ScStage2ModulationFilter01_Bq02_B1.Set ( -0.09237241744995117 ) ;
			dspSystem.ScStage2ModulationFilter01_Bq02_B2.Set ( 0.04804682731628418 ) ;
			dspSystem.ScStage2ModulationFilter01_Bq02_A1.Set ( -0.9479670524597168 ) ;
			dspSystem.ScStage2ModulationFilter01_Bq02_A2.Set ( 0.45200204849243164 ) ;
			dspSystem.ScStage2ModulationFilter01_Bq02_ScaleFactor.Set ( -1 ) ;
			dspSystem.ScStage2ModulationFilter02_Bq01_B0.Set ( 0.12504124641418457 ) ;
			dspSystem.ScStage2ModulationFilter02_Bq01_B1.Set ( -0.24991726875305176 ) ;
			dspSystem.ScStage2ModulationFilter02_Bq01_B2.Set ( 0.12504124641418457 ) ;
			dspSystem.ScStage2ModulationFilter02_Bq01_A1.Set ( -0.9471292495727539 ) ;
			dspSystem.ScStage2ModulationFilter02_Bq01_A2.Set ( 0.452392578125 ) ;
			dspSystem.ScStage2ModulationFilter02_Bq01_ScaleFactor.Set ( -1 ) ;
			dspSystem.ScStage2ModulationFilter02_Bq02_B0.Set ( 0.05224919319152832 ) ;
			dspSystem.ScStage2ModulationFilter02_Bq02_B1.Set ( -0.04825091361999512 ) ;
			dspSystem.ScStage2ModulationFilter02_Bq02_B2.Set ( 0.05224919319152832 ) ;
			dspSystem.ScStage2ModulationFilter02_Bq02_A1.Set ( -0.7688107490539551 ) ;
			dspSystem.ScStage2ModulationFilter02_Bq02_A2.Set ( 0.3394819498062134 ) ;
			dspSystem.ScStage2ModulationFilter02_Bq02_ScaleFactor.Set ( -1 ) ;
			dspSystem.ScStage2ModulationFilter03_Bq01_B0.Set ( 0.12599360942840576 ) ;
			dspSystem.ScStage2ModulationFilter03_Bq01_B1.Set ( -0.24801254272460938 ) ;
			dspSystem.ScStage2ModulationFilter03_Bq01_B2.Set ( 0.12599360942840576 ) ;
			dspSystem.ScStage2ModulationFilter03_Bq01_A1.Set ( -0.7383055686950684 ) ;
			dspSystem.ScStage2ModulationFilter03_Bq01_A2.Set ( 0.33381450176239014 ) ;
			dspSystem.ScStage2ModulationFilter03_Bq01_ScaleFactor.Set ( -1 ) ;
			dspSystem.ScStage2ModulationFilter03_Bq02_B0.Set ( 0.1972348690032959 ) ;
			dspSystem.ScStage2ModulationFilter03_Bq02_B1.Set ( 0.25801169872283936 ) ;
			dspSystem.ScStage2ModulationFilter03_Bq02_B2.Set ( 0.1972348690032959 ) ;
			dspSystem.ScStage2ModulationFilter03_Bq02_A1.Set ( -0.32488954067230225 ) ;
			dspSystem.ScStage2ModulationFilter03_Bq02_A2.Set ( 0.4110839366912842 ) ;
			dspSystem.ScStage2ModulationFilter03_Bq02_ScaleFactor.Set ( 0 ) ;
			dspSystem.ScStage2ModulationFilter04_Bq01_B0.Set ( 0.12507390975952148 ) ;
			dspSystem.ScStage2ModulationFilter04_Bq01_B1.Set ( -0.24985206127166748 ) ;
			dspSystem.ScStage2ModulationFilter04_Bq01_B2.Set ( 0.12507390975952148 ) ;
			dspSystem.ScStage2ModulationFilter04_Bq01_A1.Set ( -0.9740122556686401 ) ;
			dspSystem.ScStage2ModulationFilter04_Bq01_A2.Set ( 0.47860050201416016 ) ;
			dspSystem.ScStage2ModulationFilter04_Bq01_ScaleFactor.Set ( -1 ) ;
			dspSystem.ScStage2ModulationFilter04_Bq02_B0.Set ( 0.04801583290100098 ) ;
			dspSystem.ScStage2ModulationFilter04_Bq02_B1.Set ( -0.0910423994064331 ) ;
			dspSystem.ScStage2ModulationFilter04_Bq02_B2.Set ( 0.04801583290100098 ) ;
			dspSystem.ScStage2ModulationFilter04_Bq02_A1.Set ( -0.9516394138336182 ) ;
			dspSystem.ScStage2ModulationFilter04_Bq02_A2.Set ( 0.46450376510620117 ) ;
			dspSystem.ScStage2ModulationFilter04_Bq02_ScaleFactor.Set ( -1 ) ;
			dspSystem.ScStage2ModulationFilter05_Bq01_B0.Set ( 0.12511992454528809 ) ;
			dspSystem.ScStage2ModulationFilter05_Bq01_B1.Set ( -0.24976003170013428 ) ;
			dspSystem.ScStage2ModulationFilter05_Bq01_B2.Set ( 0.12511992454528809 ) ;
			dspSystem.ScStage2ModulationFilter05_Bq01_A1.Set ( -0.8956291675567627 ) ;
			dspSystem.ScStage2ModulationFilter05_Bq01_A2.Set ( 0.41132652759552 ) ;
			dspSystem.ScStage2ModulationFilter05_Bq01_ScaleFactor.Set ( -1 ) ;
			dspSystem.ScStage2ModulationFilter05_Bq02_B0.Set ( 0.16540169715881348 ) ;
			dspSystem.ScStage2ModulationFilter05_Bq02_B1.Set ( 0.12688982486724854 ) ;
			dspSystem.ScStage2ModulationFilter05_Bq02_B2.Set ( 0.16540169715881348 ) ;
			dspSystem.ScStage2ModulationFilter05_Bq02_A1.Set ( -0.848694920539856 ) ;
			dspSystem.ScStage2ModulationFilter05_Bq02_A2.Set ( 0.4082918167114258 ) ;
			dspSystem.ScStage2ModulationFilter05_Bq02_ScaleFactor.Set ( 0 ) ;
			// Filter 06 is the only stage-2 filter with ScaleFactor 0 in both sections. Filters 03
			// and 05 use 0 only in their second section, and all the others use −1.
			dspSystem.ScStage2ModulationFilter06_Bq01_B0.Set ( 0.13737356662750244 ) ;
			dspSystem.ScStage2ModulationFilter06_Bq01_B1.Set ( -0.22525262832641602 ) ;
			dspSystem.ScStage2ModulationFilter06_Bq01_B2.Set ( 0.13737356662750244 ) ;
			dspSystem.ScStage2ModulationFilter06_Bq01_A1.Set ( -0.9063858985900879 ) ;
			dspSystem.ScStage2ModulationFilter06_Bq01_A2.Set ( 0.7348400354385376 ) ;
			dspSystem.ScStage2ModulationFilter06_Bq01_ScaleFactor.Set ( 0 ) ;
			dspSystem.ScStage2ModulationFilter06_Bq02_B0.Set ( 0.21329224109649658 ) ;
			dspSystem.ScStage2ModulationFilter06_Bq02_B1.Set ( 0.16404497623443604 ) ;
			dspSystem.ScStage2ModulationFilter06_Bq02_B2.Set ( 0.21329224109649658 ) ;
			dspSystem.ScStage2ModulationFilter06_Bq02_A1.Set ( -0.2882828712463379 ) ;
			dspSystem.ScStage2ModulationFilter06_Bq02_A2.Set ( 0.6997295618057251 ) ;
			dspSystem.ScStage2ModulationFilter06_Bq02_ScaleFactor.Set ( 0 ) ;
			dspSystem.ScStage2ModulationFilter07_Bq01_B0.Set ( 0.12500643730163574 ) ;
			dspSystem.ScStage2ModulationFilter07_Bq01_B1.Set ( -0.24998700618743896 ) ;
			dspSystem.ScStage2ModulationFilter07_Bq01_B2.Set ( 0.12500643730163574 ) ;
			dspSystem.ScStage2ModulationFilter07_Bq01_A1.Set ( -0.9741634130477905 ) ;
			dspSystem.ScStage2ModulationFilter07_Bq01_A2.Set ( 0.4751274585723877 ) ;
			dspSystem.ScStage2ModulationFilter07_Bq01_ScaleFactor.Set ( -1 ) ;
			dspSystem.ScStage2ModulationFilter07_Bq02_B0.Set ( 0.051139116287231445 ) ;
			dspSystem.ScStage2ModulationFilter07_Bq02_B1.Set ( -0.05602431297302246 ) ;
			dspSystem.ScStage2ModulationFilter07_Bq02_B2.Set ( 0.051139116287231445 ) ;
			dspSystem.ScStage2ModulationFilter07_Bq02_A1.Set ( -0.7872458696365356 ) ;
			dspSystem.ScStage2ModulationFilter07_Bq02_A2.Set ( 0.33696234226226807 ) ;
			dspSystem.ScStage2ModulationFilter07_Bq02_ScaleFactor.Set ( -1 ) ;
			dspSystem.ScStage2ModulationFilter08_Bq01_B0.Set ( 0.12602007389068604 ) ;
			dspSystem.ScStage2ModulationFilter08_Bq01_B1.Set ( -0.24795961380004883 ) ;
			dspSystem.ScStage2ModulationFilter08_Bq01_B2.Set ( 0.12602007389068604 ) ;
			dspSystem.ScStage2ModulationFilter08_Bq01_A1.Set ( -0.8407011032104492 ) ;
			dspSystem.ScStage2ModulationFilter08_Bq01_A2.Set ( 0.40813910961151123 ) ;
			dspSystem.ScStage2ModulationFilter08_Bq01_ScaleFactor.Set ( -1 ) ;
			dspSystem.ScStage2ModulationFilter08_Bq02_B0.Set ( 0.05395686626434326 ) ;
			dspSystem.ScStage2ModulationFilter08_Bq02_B1.Set ( -0.02306652069091797 ) ;
			dspSystem.ScStage2ModulationFilter08_Bq02_B2.Set ( 0.05395686626434326 ) ;
			dspSystem.ScStage2ModulationFilter08_Bq02_A1.Set ( -0.6462712287902832 ) ;
			dspSystem.ScStage2ModulationFilter08_Bq02_A2.Set ( 0.35164082050323486 ) ;
			dspSystem.ScStage2ModulationFilter08_Bq02_ScaleFactor.Set ( -1 ) ;
			// Filter 09's first section has a positive B1 and A1, unlike the first section of
			// every other stage-2 filter.
			dspSystem.ScStage2ModulationFilter09_Bq01_B0.Set ( 0.1252298355102539 ) ;
			dspSystem.ScStage2ModulationFilter09_Bq01_B1.Set ( 0.24954020977020264 ) ;
			dspSystem.ScStage2ModulationFilter09_Bq01_B2.Set ( 0.1252298355102539 ) ;
			dspSystem.ScStage2ModulationFilter09_Bq01_A1.Set ( 0.8260600566864014 ) ;
			dspSystem.ScStage2ModulationFilter09_Bq01_A2.Set ( 0.35674428939819336 ) ;
			dspSystem.ScStage2ModulationFilter09_Bq01_ScaleFactor.Set ( -1 ) ;
			dspSystem.ScStage2ModulationFilter09_Bq02_B0.Set ( 0.25512051582336426 ) ;
			dspSystem.ScStage2ModulationFilter09_Bq02_B1.Set ( -0.49415385723114014 ) ;
			dspSystem.ScStage2ModulationFilter09_Bq02_B2.Set ( 0.25512051582336426 ) ;
			dspSystem.ScStage2ModulationFilter09_Bq02_A1.Set ( -0.5063443183898926 ) ;
			dspSystem.ScStage2ModulationFilter09_Bq02_A2.Set ( 0.1975395679473877 ) ;
			dspSystem.ScStage2ModulationFilter09_Bq02_ScaleFactor.Set ( -1 ) ;
			// 0.125 is 2⁻³, one eighth.
			dspSystem.ScStage1EnergyInputCorr.Set ( 0.125 ) ;
			// The classifier runs on one of every 64 input samples. Stage 3 subsamples by another
			// 2 below.
			dspSystem.ScSubsamplingFactor.Set ( 64 ) ;
			// FeatureCorr is exactly twice EnergyCorr: 2 × 0.0385935 = 0.0771871.
			dspSystem.ScStage2FeatureCorr.Set ( 0.07718706130981445 ) ;
			dspSystem.ScStage2EnergyCorr.Set ( 0.03859353065490723 ) ;
			dspSystem.ScStage3IntegrationLength.Set ( 78 ) ;
			dspSystem.ScStage2EnergySmoothingOneMinusA1.Set ( 0.75 ) ;
			dspSystem.ScStage2NormalizedFeatureSmoothingOneMinusA1.Set ( 0.5 ) ;
			// There are six active classes. Entries 6 and 7 of the transition tables and initial
			// values are held at −128, the lowest log value used here, so those two states never
			// come into play.
			dspSystem.ScStage3NClassesActive.Set ( 6 ) ;
			// Entries 01 to 36 carry the model and entries 37 to 54 are zero.
			dspSystem.ScStage3U_ScStage3U_01.Set ( -0.2757110595703125 ) ;
			dspSystem.ScStage3U_ScStage3U_02.Set ( 0.0835113525390625 ) ;
			dspSystem.ScStage3U_ScStage3U_03.Set ( -1.170928955078125 ) ;
			dspSystem.ScStage3U_ScStage3U_04.Set ( -1.596954345703125 ) ;
			dspSystem.ScStage3U_ScStage3U_05.Set ( 1.2530670166015625 ) ;
			dspSystem.ScStage3U_ScStage3U_06.Set ( -1.93145751953125 ) ;
			dspSystem.ScStage3U_ScStage3U_07.Set ( 0.0628204345703125 ) ;
			dspSystem.ScStage3U_ScStage3U_08.Set ( -1.0653839111328125 ) ;
			dspSystem.ScStage3U_ScStage3U_09.Set ( 0.6759033203125 ) ;
			dspSystem.ScStage3U_ScStage3U_10.Set ( 1.0297088623046875 ) ;
			dspSystem.ScStage3U_ScStage3U_11.Set ( -2.6629791259765625 ) ;
			dspSystem.ScStage3U_ScStage3U_12.Set ( 0.1360015869140625 ) ;
			dspSystem.ScStage3U_ScStage3U_13.Set ( -1.4242706298828125 ) ;
			dspSystem.ScStage3U_ScStage3U_14.Set ( 1.697021484375 ) ;
			dspSystem.ScStage3U_ScStage3U_15.Set ( -2.0305633544921875 ) ;
			dspSystem.ScStage3U_ScStage3U_16.Set ( 0.3195343017578125 ) ;
			dspSystem.ScStage3U_ScStage3U_17.Set ( -0.2709197998046875 ) ;
			dspSystem.ScStage3U_ScStage3U_18.Set ( -0.48681640625 ) ;
			dspSystem.ScStage3U_ScStage3U_19.Set ( 0.3454132080078125 ) ;
			dspSystem.ScStage3U_ScStage3U_20.Set ( -0.710174560546875 ) ;
			dspSystem.ScStage3U_ScStage3U_21.Set ( -0.6274871826171875 ) ;
			dspSystem.ScStage3U_ScStage3U_22.Set ( 1.4325103759765625 ) ;
			dspSystem.ScStage3U_ScStage3U_23.Set ( 0.6616973876953125 ) ;
			dspSystem.ScStage3U_ScStage3U_24.Set ( -3.4038238525390625 ) ;
			dspSystem.ScStage3U_ScStage3U_25.Set ( 1.0437469482421875 ) ;
			dspSystem.ScStage3U_ScStage3U_26.Set ( -2.3886871337890625 ) ;
			dspSystem.ScStage3U_ScStage3U_27.Set ( 0.7313079833984375 ) ;
			dspSystem.ScStage3U_ScStage3U_28.Set ( 0.08966064453125 ) ;
			dspSystem.ScStage3U_ScStage3U_29.Set ( -0.585601806640625 ) ;
			dspSystem.ScStage3U_ScStage3U_30.Set ( -0.6262054443359375 ) ;
			dspSystem.ScStage3U_ScStage3U_31.Set ( 0.47705078125 ) ;
			dspSystem.ScStage3U_ScStage3U_32.Set ( 0.8180389404296875 ) ;
			dspSystem.ScStage3U_ScStage3U_33.Set ( -3.0307464599609375 ) ;
			dspSystem.ScStage3U_ScStage3U_34.Set ( 0.254364013671875 ) ;
			dspSystem.ScStage3U_ScStage3U_35.Set ( -1.541290283203125 ) ;
			dspSystem.ScStage3U_ScStage3U_36.Set ( 0.7627716064453125 ) ;
			dspSystem.ScStage3U_ScStage3U_37.Set ( 0.0 ) ;
			dspSystem.ScStage3U_ScStage3U_38.Set ( 0.0 ) ;
			dspSystem.ScStage3U_ScStage3U_39.Set ( 0.0 ) ;
			dspSystem.ScStage3U_ScStage3U_40.Set ( 0.0 ) ;
			dspSystem.ScStage3U_ScStage3U_41.Set ( 0.0 ) ;
			dspSystem.ScStage3U_ScStage3U_42.Set ( 0.0 ) ;
			dspSystem.ScStage3U_ScStage3U_43.Set ( 0.0 ) ;
			dspSystem.ScStage3U_ScStage3U_44.Set ( 0.0 ) ;
			dspSystem.ScStage3U_ScStage3U_45.Set ( 0.0 ) ;
			dspSystem.ScStage3U_ScStage3U_46.Set ( 0.0 ) ;
			dspSystem.ScStage3U_ScStage3U_47.Set ( 0.0 ) ;
			dspSystem.ScStage3U_ScStage3U_48.Set ( 0.0 ) ;
			dspSystem.ScStage3U_ScStage3U_49.Set ( 0.0 ) ;
			dspSystem.ScStage3U_ScStage3U_50.Set ( 0.0 ) ;
			dspSystem.ScStage3U_ScStage3U_51.Set ( 0.0 ) ;
			dspSystem.ScStage3U_ScStage3U_52.Set ( 0.0 ) ;
			dspSystem.ScStage3U_ScStage3U_53.Set ( 0.0 ) ;
			dspSystem.ScStage3U_ScStage3U_54.Set ( 0.0 ) ;
			// Entries 05 and 06 are held at −16384, which is −2¹⁴. That is far below entries 01 to
			// 04, which lie between −2.75 and 2.96.
			dspSystem.ScStage3V_ScStage3V_01.Set ( -2.744140625 ) ;
			dspSystem.ScStage3V_ScStage3V_02.Set ( 1.12890625 ) ;
			dspSystem.ScStage3V_ScStage3V_03.Set ( -1.3359375 ) ;
			dspSystem.ScStage3V_ScStage3V_04.Set ( 2.951171875 ) ;
			dspSystem.ScStage3V_ScStage3V_05.Set ( -16384.0 ) ;
			dspSystem.ScStage3V_ScStage3V_06.Set ( -16384.0 ) ;
			dspSystem.ScLogEnergySilenceUpperThreshold.Set ( -50.0 ) ;
			// −0.05 is −1/20. The overdrive slope 0.1667 below is 1/6.
			dspSystem.ScLogEnergySilenceSlope.Set ( -0.04999995231628418 ) ;
			dspSystem.ScLogEnergyOverdriveLowerThreshold.Set ( -12.0 ) ;
			dspSystem.ScLogEnergyOverdriveSlope.Set ( 0.16666662693023682 ) ;
			// The HighSilence set differs from the normal set only in the silence threshold, −42
			// instead of −50. Its slopes and overdrive threshold are copied unchanged.
			dspSystem.ScLogEnergySilenceUpperThresholdHighSilence.Set ( -42.0 ) ;
			dspSystem.ScLogEnergySilenceSlopeHighSilence.Set ( -0.04999995231628418 ) ;
			dspSystem.ScLogEnergyOverdriveLowerThresholdHighSilence.Set ( -12.0 ) ;
			dspSystem.ScLogEnergyOverdriveSlopeHighSilence.Set ( 0.16666662693023682 ) ;
			// LogA is an 8×8 log table indexed [from_to]. The diagonal holds the largest value in
			// each active row, and −128 marks transitions that are ruled out. For example, classes
			// 0 and 1 never go directly to each other.
			dspSystem.ScStage3LogA_0_0.Set ( -1.3219146728515625 ) ;
			dspSystem.ScStage3LogA_0_1.Set ( -128.0 ) ;
			dspSystem.ScStage3LogA_0_2.Set ( -9.643844604492188 ) ;
			dspSystem.ScStage3LogA_0_3.Set ( -9.643844604492188 ) ;
			dspSystem.ScStage3LogA_0_4.Set ( -9.643844604492188 ) ;
			dspSystem.ScStage3LogA_0_5.Set ( -9.643844604492188 ) ;
			dspSystem.ScStage3LogA_0_6.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogA_0_7.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogA_1_0.Set ( -128.0 ) ;
			dspSystem.ScStage3LogA_1_1.Set ( -1.3219146728515625 ) ;
			dspSystem.ScStage3LogA_1_2.Set ( -9.643844604492188 ) ;
			dspSystem.ScStage3LogA_1_3.Set ( -9.643844604492188 ) ;
			dspSystem.ScStage3LogA_1_4.Set ( -9.643844604492188 ) ;
			dspSystem.ScStage3LogA_1_5.Set ( -9.643844604492188 ) ;
			dspSystem.ScStage3LogA_1_6.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogA_1_7.Set ( -2.5849609375 ) ;
			// Rows 2 to 5 share one pattern: −2.737 toward classes 0 and 1, −0.0145 on the
			// diagonal and −8.644 toward the other active classes. Only the position of the
			// diagonal moves.
			dspSystem.ScStage3LogA_2_0.Set ( -2.7369537353515625 ) ;
			dspSystem.ScStage3LogA_2_1.Set ( -2.7369537353515625 ) ;
			dspSystem.ScStage3LogA_2_2.Set ( -0.014495849609375 ) ;
			dspSystem.ScStage3LogA_2_3.Set ( -8.643844604492188 ) ;
			dspSystem.ScStage3LogA_2_4.Set ( -8.643844604492188 ) ;
			dspSystem.ScStage3LogA_2_5.Set ( -8.643844604492188 ) ;
			dspSystem.ScStage3LogA_2_6.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogA_2_7.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogA_3_0.Set ( -2.7369537353515625 ) ;
			dspSystem.ScStage3LogA_3_1.Set ( -2.7369537353515625 ) ;
			dspSystem.ScStage3LogA_3_2.Set ( -8.643844604492188 ) ;
			dspSystem.ScStage3LogA_3_3.Set ( -0.014495849609375 ) ;
			dspSystem.ScStage3LogA_3_4.Set ( -8.643844604492188 ) ;
			dspSystem.ScStage3LogA_3_5.Set ( -8.643844604492188 ) ;
			dspSystem.ScStage3LogA_3_6.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogA_3_7.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogA_4_0.Set ( -2.7369537353515625 ) ;
			dspSystem.ScStage3LogA_4_1.Set ( -2.7369537353515625 ) ;
			dspSystem.ScStage3LogA_4_2.Set ( -8.643844604492188 ) ;
			dspSystem.ScStage3LogA_4_3.Set ( -8.643844604492188 ) ;
			dspSystem.ScStage3LogA_4_4.Set ( -0.014495849609375 ) ;
			dspSystem.ScStage3LogA_4_5.Set ( -8.643844604492188 ) ;
			dspSystem.ScStage3LogA_4_6.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogA_4_7.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogA_5_0.Set ( -2.7369537353515625 ) ;
			dspSystem.ScStage3LogA_5_1.Set ( -2.7369537353515625 ) ;
			dspSystem.ScStage3LogA_5_2.Set ( -8.643844604492188 ) ;
			dspSystem.ScStage3LogA_5_3.Set ( -8.643844604492188 ) ;
			dspSystem.ScStage3LogA_5_4.Set ( -8.643844604492188 ) ;
			dspSystem.ScStage3LogA_5_5.Set ( -0.014495849609375 ) ;
			dspSystem.ScStage3LogA_5_6.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogA_5_7.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogA_6_0.Set ( -128.0 ) ;
			dspSystem.ScStage3LogA_6_1.Set ( -128.0 ) ;
			dspSystem.ScStage3LogA_6_2.Set ( -128.0 ) ;
			dspSystem.ScStage3LogA_6_3.Set ( -128.0 ) ;
			dspSystem.ScStage3LogA_6_4.Set ( -128.0 ) ;
			dspSystem.ScStage3LogA_6_5.Set ( -128.0 ) ;
			dspSystem.ScStage3LogA_6_6.Set ( -128.0 ) ;
			dspSystem.ScStage3LogA_6_7.Set ( -128.0 ) ;
			dspSystem.ScStage3LogA_7_0.Set ( -128.0 ) ;
			dspSystem.ScStage3LogA_7_1.Set ( -128.0 ) ;
			dspSystem.ScStage3LogA_7_2.Set ( -128.0 ) ;
			dspSystem.ScStage3LogA_7_3.Set ( -128.0 ) ;
			dspSystem.ScStage3LogA_7_4.Set ( -128.0 ) ;
			dspSystem.ScStage3LogA_7_5.Set ( -128.0 ) ;
			dspSystem.ScStage3LogA_7_6.Set ( -128.0 ) ;
			dspSystem.ScStage3LogA_7_7.Set ( -128.0 ) ;
			// There is one initial log value per state. States 6 and 7 start at −128, matching
			// their rows in LogA.
			dspSystem.ScStage3LogAlphaInit_Value_0.Set ( -0.263031005859375 ) ;
			dspSystem.ScStage3LogAlphaInit_Value_1.Set ( -0.263031005859375 ) ;
			dspSystem.ScStage3LogAlphaInit_Value_2.Set ( -1.5704498291015625 ) ;
			dspSystem.ScStage3LogAlphaInit_Value_3.Set ( -1.5704498291015625 ) ;
			dspSystem.ScStage3LogAlphaInit_Value_4.Set ( -1.5704498291015625 ) ;
			dspSystem.ScStage3LogAlphaInit_Value_5.Set ( -1.5704498291015625 ) ;
			dspSystem.ScStage3LogAlphaInit_Value_6.Set ( -128.0 ) ;
			dspSystem.ScStage3LogAlphaInit_Value_7.Set ( -128.0 ) ;
			dspSystem.ScStage3LogprobabilitySmoothingOneMinusA1.Set ( 0.25 ) ;
			dspSystem.ScStage3SubsamplingFactor.Set ( 2 ) ;
			// The slow model backtracks 3 steps, while the fast set below backtracks only 1.
			dspSystem.ScStage3Smoothing_NBacktracking.Set ( 3 ) ;
			dspSystem.ScStage3Smoothing_NPreviousEqual.Set ( 0 ) ;
			dspSystem.ScStage3Smoothing_WaitForReloadFinished.Set ( false ) ;
			// The fast table has the same layout as LogA. Its diagonals are lower (−2.32 against
			// −1.32, and −0.0816 against −0.0145), so it leaves a class sooner.
			dspSystem.ScStage3LogAFast_0_0.Set ( -2.3219146728515625 ) ;
			dspSystem.ScStage3LogAFast_0_1.Set ( -128.0 ) ;
			// Toward classes 2 to 5, rows 0 and 1 sit exactly 2 above their slow values: −7.644
			// against −9.644.
			dspSystem.ScStage3LogAFast_0_2.Set ( -7.6438446044921875 ) ;
			dspSystem.ScStage3LogAFast_0_3.Set ( -7.6438446044921875 ) ;
			dspSystem.ScStage3LogAFast_0_4.Set ( -7.6438446044921875 ) ;
			dspSystem.ScStage3LogAFast_0_5.Set ( -7.6438446044921875 ) ;
			dspSystem.ScStage3LogAFast_0_6.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogAFast_0_7.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogAFast_1_0.Set ( -128.0 ) ;
			dspSystem.ScStage3LogAFast_1_1.Set ( -2.3219146728515625 ) ;
			dspSystem.ScStage3LogAFast_1_2.Set ( -7.6438446044921875 ) ;
			dspSystem.ScStage3LogAFast_1_3.Set ( -7.6438446044921875 ) ;
			dspSystem.ScStage3LogAFast_1_4.Set ( -7.6438446044921875 ) ;
			dspSystem.ScStage3LogAFast_1_5.Set ( -7.6438446044921875 ) ;
			dspSystem.ScStage3LogAFast_1_6.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogAFast_1_7.Set ( -2.5849609375 ) ;
			// In rows 2 to 5 the fast table moves toward classes 0 and 1 at −2.322, the same value
			// as the diagonal of rows 0 and 1. It moves toward the other active classes at −6.059.
			dspSystem.ScStage3LogAFast_2_0.Set ( -2.3219146728515625 ) ;
			dspSystem.ScStage3LogAFast_2_1.Set ( -2.3219146728515625 ) ;
			dspSystem.ScStage3LogAFast_2_2.Set ( -0.08160400390625 ) ;
			dspSystem.ScStage3LogAFast_2_3.Set ( -6.0588836669921875 ) ;
			dspSystem.ScStage3LogAFast_2_4.Set ( -6.0588836669921875 ) ;
			dspSystem.ScStage3LogAFast_2_5.Set ( -6.0588836669921875 ) ;
			dspSystem.ScStage3LogAFast_2_6.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogAFast_2_7.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogAFast_3_0.Set ( -2.3219146728515625 ) ;
			dspSystem.ScStage3LogAFast_3_1.Set ( -2.3219146728515625 ) ;
			dspSystem.ScStage3LogAFast_3_2.Set ( -6.0588836669921875 ) ;
			dspSystem.ScStage3LogAFast_3_3.Set ( -0.08160400390625 ) ;
			dspSystem.ScStage3LogAFast_3_4.Set ( -6.0588836669921875 ) ;
			dspSystem.ScStage3LogAFast_3_5.Set ( -6.0588836669921875 ) ;
			dspSystem.ScStage3LogAFast_3_6.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogAFast_3_7.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogAFast_4_0.Set ( -2.3219146728515625 ) ;
			dspSystem.ScStage3LogAFast_4_1.Set ( -2.3219146728515625 ) ;
			dspSystem.ScStage3LogAFast_4_2.Set ( -6.0588836669921875 ) ;
			dspSystem.ScStage3LogAFast_4_3.Set ( -6.0588836669921875 ) ;
			dspSystem.ScStage3LogAFast_4_4.Set ( -0.08160400390625 ) ;
			dspSystem.ScStage3LogAFast_4_5.Set ( -6.0588836669921875 ) ;
			dspSystem.ScStage3LogAFast_4_6.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogAFast_4_7.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogAFast_5_0.Set ( -2.3219146728515625 ) ;
			dspSystem.ScStage3LogAFast_5_1.Set ( -2.3219146728515625 ) ;
			dspSystem.ScStage3LogAFast_5_2.Set ( -6.0588836669921875 ) ;
			dspSystem.ScStage3LogAFast_5_3.Set ( -6.0588836669921875 ) ;
			dspSystem.ScStage3LogAFast_5_4.Set ( -6.0588836669921875 ) ;
			dspSystem.ScStage3LogAFast_5_5.Set ( -0.08160400390625 ) ;
			dspSystem.ScStage3LogAFast_5_6.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogAFast_5_7.Set ( -2.5849609375 ) ;
			dspSystem.ScStage3LogAFast_6_0.Set ( -128.0 ) ;
			dspSystem.ScStage3LogAFast_6_1.Set ( -128.0 ) ;
			dspSystem.ScStage3LogAFast_6_2.Set ( -128.0 ) ;
			dspSystem.ScStage3LogAFast_6_3.Set ( -128.0 ) ;
			dspSystem.ScStage3LogAFast_6_4.Set ( -128.0 ) ;
			dspSystem.ScStage3LogAFast_6_5.Set ( -128.0 ) ;
			dspSystem.ScStage3LogAFast_6_6.Set ( -128.0 ) ;
			dspSystem.ScStage3LogAFast_6_7.Set ( -128.0 ) ;
			dspSystem.ScStage3LogAFast_7_0.Set ( -128.0 ) ;
			dspSystem.ScStage3LogAFast_7_1.Set ( -128.0 ) ;
			dspSystem.ScStage3LogAFast_7_2.Set ( -128.0 ) ;
			dspSystem.ScStage3LogAFast_7_3.Set ( -128.0 ) ;
			dspSystem.ScStage3LogAFast_7_4.Set ( -128.0 ) ;
			dspSystem.ScStage3LogAFast_7_5.Set ( -128.0 ) ;
			dspSystem.ScStage3LogAFast_7_6.Set ( -128.0 ) ;
			dspSystem.ScStage3LogAFast_7_7.Set ( -128.0 ) ;
			// The fast initial values keep states 0 and 1 at −0.263, like the slow set, but start
			// states 2 to 5 lower, at −2.503 against −1.570.
			dspSystem.ScStage3LogAlphaInitFast_Value_0.Set ( -0.263031005859375 ) ;
			dspSystem.ScStage3LogAlphaInitFast_Value_1.Set ( -0.263031005859375 ) ;
			dspSystem.ScStage3LogAlphaInitFast_Value_2.Set ( -2.5033416748046875 ) ;
			dspSystem.ScStage3LogAlphaInitFast_Value_3.Set ( -2.5033416748046875 ) ;
			dspSystem.ScStage3LogAlphaInitFast_Value_4.Set ( -2.5033416748046875 ) ;
			dspSystem.ScStage3LogAlphaInitFast_Value_5.Set ( -2.5033416748046875 ) ;
			dspSystem.ScStage3LogAlphaInitFast_Value_6.Set ( -128.0 ) ;
			dspSystem.ScStage3LogAlphaInitFast_Value_7.Set ( -128.0 ) ;
			// Apart from NBacktracking, the fast settings from here on repeat the slow ones:
			// smoothing 0.25, subsampling 2, NPreviousEqual 0 and no wait for reload.
			dspSystem.ScStage3LogprobabilitySmoothingOneMinusA1Fast.Set ( 0.25 ) ;
			dspSystem.ScStage3SubsamplingFactorFast.Set ( 2 ) ;
			dspSystem.ScStage3Smoothing_NBacktrackingFast.Set ( 1 ) ;
			dspSystem.ScStage3Smoothing_NPreviousEqualFast.Set ( 0 ) ;
			dspSystem.ScStage3Smoothing_WaitForReloadFinishedFast.Set ( false ) ;
			// Five settings, matching the five slot indices filled in outside factory mode.
			dspSystem.SystemFlags_NumberSettings.Set ( 5 ) ;
			// All flags start false. Only the non-factory Me1550 path below turns some of them on.
			dspSystem.SystemFlags_WeepromAsicBatlowCheck.Set ( false ) ;
			dspSystem.SystemFlags_DisableSMicCoilMechanism.Set ( false ) ;
			dspSystem.SystemFlags_EnableDatalog.Set ( false ) ;
			dspSystem.SystemFlags_EnableAccessoryWeight.Set ( false ) ;
			dspSystem.SystemFlags_EnablePowerOffMe1550.Set ( false ) ;

			// Factory settings use fixed front and back weights and keep every other default
			// above. That includes the zeroed slot indices and the 150000 watchdog value.
			if ( metadata.GenerateFactorySettings )
			{
				// In factory mode the metadata weights, UseTheseAdcGfWeights and FittingTimeout_ms
				// are never read. The Me1550 flags stay false even when Me1550NotOpus4 is true,
				// and both microphones get the same weight.
				dspSystem.AdcGf1Weight.Set ( 0.7942999601364136 ) ;
				dspSystem.AdcGf2Weight.Set ( 0.7942999601364136 ) ;
			}
			else
			{
				// SystemFlags_NumberSettings is set again to 5 here so that the count matches the
				// five slot indices 0 to 4 assigned right below.
				dspSystem.SystemFlags_NumberSettings.Set ( 5 ) ;
				dspSystem.RamSettingsIndexList_IndexList_Word0_IndexSetting0.Set ( 0 ) ;
				dspSystem.RamSettingsIndexList_IndexList_Word0_IndexSetting1.Set ( 1 ) ;
				dspSystem.RamSettingsIndexList_IndexList_Word0_IndexSetting2.Set ( 2 ) ;
				dspSystem.RamSettingsIndexList_IndexList_Word1_IndexSetting3.Set ( 3 ) ;
				dspSystem.RamSettingsIndexList_IndexList_Word1_IndexSetting4.Set ( 4 ) ;
				dspSystem.AdcGf0Weight.Set ( 0.638263463973999 ) ;

				// When UseTheseAdcGfWeights is false, AdcGf1Weight and AdcGf2Weight are not
				// written in this method at all.
				if ( metadata.UseTheseAdcGfWeights )
				{
					// Neither weight is range-checked in this method before it is passed to Set.
					dspSystem.AdcGf1Weight.Set ( metadata.AdcGfWeightFrontMic ) ;
					dspSystem.AdcGf2Weight.Set ( metadata.AdcGfWeightBackMic ) ;
				}

				dspSystem.AdcGf3Weight.Set ( 0.9999998807907104 ) ;

				// Holding the timeout in a double stops the division by 1000 from truncating. For
				// example, 1500 ms gives 1.5 × 2500 = 3750 ticks, where integer division would
				// give 1 × 2500 = 2500.
				double fittingTimeout_ms = metadata.FittingTimeout_ms ;
				// This converts milliseconds to watchdog ticks: seconds × 20000 / 8, which is 2500
				// ticks per second. For example, 60000 ms gives 60 × 2500 = 150000.
				// Convert.ToInt32 rounds halves to even, and it throws OverflowException for NaN
				// or for results outside the Int32 range.
				dspSystem.I2cWatchdogTimeout.Set ( Convert.ToInt32 ( fittingTimeout_ms / 1000 * 20000 / 8 ) ) ;

				// This is only reached outside factory mode. The earlier check guarantees
				// Opus3Legacy is false here.
				if ( me1550NotOpus4 )
				{
					dspSystem.SystemFlags_DisableSMicCoilMechanism.Set ( true ) ;
					dspSystem.SystemFlags_EnableAccessoryWeight.Set ( true ) ;
					dspSystem.SystemFlags_EnablePowerOffMe1550.Set ( true ) ;
				}
			}
		}
	}
}
