/*
 * Fills a DSP register bank with data-logging settings taken from the logging, defaults and
 * acoustic-mechanical stimulation metadata. A single static call writes every value straight into
 * the bank, so nothing is shared between calls. It derives a split fixed-point smoothing factor
 * for long-term input power and scales event-count percentages into counts. It then writes fixed
 * coil-count thresholds, zeroes the first weighting curve and loads a nine-band speech curve. Some
 * speech-curve bands are then overwritten to match the band mode.
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
	internal class DspSystemDataLoggingModule
	{
		internal static void Assemble(DspSystemDataLoggingMetadata metadata, DspSystemDefaultsMetadata defaultsMetadata, DspSystemAcousticMechanicalStimulationMetadata amsMetadata, DspSystemBankParameterSet bank)
		{
			bank.SystemFlags_WeepromAsicBatlowCheck.Set(metadata.BatteryLowCheck);
			// ** LONG-TERM INPUT POWER **
			const double fs = 2500.0;
			// Hours become seconds here; multiplying by fs then turns the time constant into a
			// count of samples at 2500 Hz.
			double tau = 3600 * metadata.LongTermInputPowerSmoothingTimeConstant_hours;
			double kac = DspUtilities.TimeConstToCoeff(tau * fs);
			// The coefficient is scaled to 23 fractional bits.
			double src = DspUtilities.Exp2(23) * kac;
			// Truncating src + 1 gives the next whole number above a non-integer src; the tiny
			// epsilon is lost to rounding at this magnitude, so an integer src also gains one.
			var srci = (long)(src + 1 - 2.220446049250313E-16);
			// The value is split into two words. For example, src = 100.4 gives srci = 101, so
			// kacLow = (8388608 − 101) / 2^23 and kacHigh = 0.6, the rounding remainder.
			double kacLow = DspUtilities.Exp2(-23) * (DspUtilities.Exp2(23) - srci);
			double kacHigh = srci - src;
			bank.LongTermInputPowerSmoothingFactor_Word_Msw.Set(kacLow);
			bank.LongTermInputPowerSmoothingFactor_Word_Lsw.Set(kacHigh);

			// The datalog enable flag takes the logging operation mode directly.
			bank.SystemFlags_EnableDatalog.Set(metadata.OperationMode);
			bank.DlCoilCountThresholds_CiEas_Standard_Min.Set(2);
			bank.DlCoilCountThresholds_CiEas_Standard_Max.Set(3);
			bank.DlCoilCountThresholds_CiEas_Double_Min.Set(4);
			bank.DlCoilCountThresholds_CiEas_Double_Max.Set(5);
			bank.DlCoilCountThresholds_Ems_Standard_Min.Set(4);
			bank.DlCoilCountThresholds_Ems_Standard_Max.Set(5);
			bank.DlCoilCountThresholds_Ems_Double_Min.Set(8);
			bank.DlCoilCountThresholds_Ems_Double_Max.Set(10);
			bank.DlCoilOffEventsTime.Set(7500);
			bank.DlCoilNoDataThreshold.Set(30);

			// The count is scaled so that 100% maps to 1.2 million; for example, 50% gives 600000,
			// and the int cast drops any fraction.
			var countUart = (int)(metadata.EventCountPercentage_p / 100 * 1.2e6);
			var countWnr = (int)(metadata.EventCountWnrPercentage_p / 100 * 1.2e6); // 100% equals 1.2 million
			bank.DatalogWnrCountThreshold.Set(countWnr);
			bank.DatalogUartCountThreshold.Set(countUart);
			// Integer division by 65 sets the ABF and DAI thresholds; for example, 600000 / 65
			// gives 9230.
			bank.DatalogAbfCountThreshold.Set(countUart / 65);
			bank.DatalogDaiCountThreshold.Set(countUart / 65);

			// logging_module (eepROM)

			// Setting these values to zero here is because legacy code would set both the eepROM and the
			// RAM value to zero at the very same time.

			// 1-st logging curve is the A-weighting curve in the register bank and the eepROM.
			bank.DatalogPowestWeightingCurve_1_0.Set(0);
			bank.DatalogPowestWeightingCurve_1_1.Set(0);
			bank.DatalogPowestWeightingCurve_1_2.Set(0);
			bank.DatalogPowestWeightingCurve_1_3.Set(0);
			bank.DatalogPowestWeightingCurve_1_4.Set(0);
			bank.DatalogPowestWeightingCurve_1_5.Set(0);
			bank.DatalogPowestWeightingCurve_1_6.Set(0);
			bank.DatalogPowestWeightingCurve_1_7.Set(0);
			bank.DatalogPowestWeightingCurve_1_8.Set(0);

			// 2-nd logging curve is the Speech signal: 9-bands.
			bank.DatalogPowestWeightingCurve_2_0.Set(-13.5134);
			bank.DatalogPowestWeightingCurve_2_1.Set(-3.6664);
			bank.DatalogPowestWeightingCurve_2_2.Set(-0.8928);
			bank.DatalogPowestWeightingCurve_2_3.Set(0.2563);
			bank.DatalogPowestWeightingCurve_2_4.Set(0.8017);
			bank.DatalogPowestWeightingCurve_2_5.Set(1.0762);
			bank.DatalogPowestWeightingCurve_2_6.Set(1.2108);
			bank.DatalogPowestWeightingCurve_2_7.Set(1.1786);
			bank.DatalogPowestWeightingCurve_2_8.Set(-0.4663);
			// A-weighting curve Speech signal, adapted to the band configuration.
			if (!defaultsMetadata.Opus3Legacy)
			{
				// Band-mode overrides replace only some of the nine speech values written above.
				// Nine-band and legacy seven-band modes keep them all, and the Opus3 legacy
				// setting skips this switch entirely.
				switch (amsMetadata.OperationMode)
				{
					case AmsOperationMode.NineBandsDefault:
						break;
					case AmsOperationMode.SevenBandsConfig1:
						bank.DatalogPowestWeightingCurve_2_5.Set(1.1535);
						bank.DatalogPowestWeightingCurve_2_6.Set(1.2579);
						bank.DatalogPowestWeightingCurve_2_7.Set(0.8512);
						bank.DatalogPowestWeightingCurve_2_8.Set(-0.7285);
						break;
					case AmsOperationMode.EightBandsConfig1:
						bank.DatalogPowestWeightingCurve_2_5.Set(1.1535);
						bank.DatalogPowestWeightingCurve_2_6.Set(1.2682);
						bank.DatalogPowestWeightingCurve_2_7.Set(0.9241);
						bank.DatalogPowestWeightingCurve_2_8.Set(-0.7285);
						break;
					case AmsOperationMode.EightBandsConfig2:
						bank.DatalogPowestWeightingCurve_2_3.Set(0.5594);
						bank.DatalogPowestWeightingCurve_2_4.Set(1.1535);
						bank.DatalogPowestWeightingCurve_2_5.Set(1.2678);
						bank.DatalogPowestWeightingCurve_2_6.Set(1.0554);
						bank.DatalogPowestWeightingCurve_2_7.Set(0.4992);
						bank.DatalogPowestWeightingCurve_2_8.Set(-0.9839);
						break;
					case AmsOperationMode.SevenBandsLegacy:
						// Legacy eepROM values are left untouched.
						break;
					default:
						// By the time this throws, all earlier values have already been written to
						// the bank.
						throw new System.ArgumentException("A-weighting curve for this AmsMode unknown, TBD. (or AmsMode invalid)");
				}
			}
		} // End of Assemble()
	} // End of class DspSystemDataLoggingModule
} // End of namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
