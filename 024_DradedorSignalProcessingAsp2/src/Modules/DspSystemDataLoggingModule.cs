using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;

using System;

namespace Dradedor.SignalProcessing.Asp2.Modules
{
	/// <summary>
	/// Assembly module for DSP system (firmware) data logging parameter set group
	/// </summary>
	internal class DspSystemDataLoggingModule
	{
		/// <summary>
		/// Assembly function for DSP system (firmware) data logging parameter set group
		/// </summary>
		/// <param name="metadata">DSP system data logging metadata</param>
		/// <param name="defaultsMetadata">DSP system model defaults metadata</param>
		/// <param name="amsMetadata">DSP system AMS metadata</param>
        /// <param name="bank">DSP system (Firmware) parameter set bank</param>
		internal static void Assemble(DspSystemDataLoggingMetadata metadata, DspSystemDefaultsMetadata defaultsMetadata, DspSystemAcousticMechanicalStimulationMetadata amsMetadata, DspSystemBankParameterSet bank)
		{
			// SystemFlag0 -------------------------------------------------------------------------------------
			bank.SystemFlags_WeepromAsicBatlowCheck.Set(metadata.BatteryLowCheck);

			// LongTermInputPowerSmoothingFactor ----------------------------------------------------------------
			double timeConst_s = 3600d * metadata.LongTermInputPowerSmoothingTimeConstant_hours; // time constant in seconds
			// Level frames per second; changing it changes the smoothing coefficient for the same
			// time constant in hours.
			double l = 2500;                                                                     // level frame rate
			// The time constant is scaled to level frames before conversion; e.g. 1 hour gives
			// 3600 * 2500 = 9,000,000 frames.
			double smoothingFactor = DspUtilities.TimeConstToCoeff(timeConst_s * l);             // The following calculation is done in 32 bit integer with fractional scaling 1*Q1,23
			double s1_fp1 = DspUtilities.Exp2(23d) * smoothingFactor;
			// Adding just under 1 before truncating to long moves a fractional positive value up
			// to the next integer, so s1_i1 is never below s1_fp1 and the remainder in s3_fp2 is
			// not negative.
			long s1_i1 = (long)(s1_fp1 + 1d - 2.220446049250313e-16);
			// The high word holds one minus the rounded-up coefficient in Q1.23 steps; e.g. s1_i1
			// = 8388600 gives (8388608 - 8388600) / 2^23 = 8 / 2^23.
			double s2_fp1 = DspUtilities.Exp2(-23d) * (DspUtilities.Exp2(23d) - s1_i1);
			// The low word holds the fractional part lost by rounding up, which is below one Q1.23
			// step, so the two words together carry more precision than 23 bits.
			double s3_fp2 = s1_i1 - s1_fp1;
			bank.LongTermInputPowerSmoothingFactor_Word_Msw.Set(s2_fp1);
			bank.LongTermInputPowerSmoothingFactor_Word_Lsw.Set(s3_fp2);

			// EnableDatalog -----------------------------------------------------------------------------------
			bank.SystemFlags_EnableDatalog.Set(metadata.OperationMode);

			// DlCoilCountThresholds ----------------------------------------------------------------------------
			bank.DlCoilCountThresholds_CiEas_Standard_Min.Set(2);
			bank.DlCoilCountThresholds_CiEas_Standard_Max.Set(3);
			// The double ranges are about twice the standard ranges for the same implant type.
			bank.DlCoilCountThresholds_CiEas_Double_Min.Set(4);
			bank.DlCoilCountThresholds_CiEas_Double_Max.Set(5);
			bank.DlCoilCountThresholds_Ems_Standard_Min.Set(4);
			bank.DlCoilCountThresholds_Ems_Standard_Max.Set(5);
			bank.DlCoilCountThresholds_Ems_Double_Min.Set(8);
			bank.DlCoilCountThresholds_Ems_Double_Max.Set(10);
			bank.DlCoilOffEventsTime.Set(7500);

			// DlCoilNoDataThreshold ----------------------------------------------------------------------------
			bank.DlCoilNoDataThreshold.Set(30);
			
			// Maximum Event Count in 3600 s -------------------------------------------------------------------
			int datalogMaxCntVal = (int)((metadata.EventCountPercentage_p / 100d) * 1.2e+06);

			// Maximum Count Value for Wnr Position ------------------------------------------------------------
			int datalogMaxWnrCountVal = (int)((metadata.EventCountWnrPercentage_p / 100d) * 1.2e+06);

			// Weighting for automatic wind noise reduction position -------------------------------------------
			bank.DatalogWnrCountThreshold.Set(datalogMaxWnrCountVal);

			// Weighting for UART --------------- (100%) ------------------------------------------------------
			bank.DatalogUartCountThreshold.Set(datalogMaxCntVal);

			// Weighting for ABF in Default 9-Bnd AMS (1.5%) -------------------	
			bank.DatalogAbfCountThreshold.Set(datalogMaxCntVal / 65);

			// Weighting for DAI in Default 9-Bnd AMS (1.5%) -------------------
			bank.DatalogDaiCountThreshold.Set(datalogMaxCntVal / 65);

			// Powest weighting curve values for high pass weighting (perc. of ASP 2.0 value) ------------------
			bank.DatalogPowestWeightingCurve_1_0.Set(0.0);
			bank.DatalogPowestWeightingCurve_1_1.Set(0.0);
			bank.DatalogPowestWeightingCurve_1_2.Set(0.0);
			bank.DatalogPowestWeightingCurve_1_3.Set(0.0);
			bank.DatalogPowestWeightingCurve_1_4.Set(0.0);
			bank.DatalogPowestWeightingCurve_1_5.Set(0.0);
			bank.DatalogPowestWeightingCurve_1_6.Set(0.0);
			bank.DatalogPowestWeightingCurve_1_7.Set(0.0);
			bank.DatalogPowestWeightingCurve_1_8.Set(0.0);

			// Powest weighting curve values for low pass weighting (dB) ----------------------------------------
			bank.DatalogPowestWeightingCurve_2_0.Set(-13.5134);
			bank.DatalogPowestWeightingCurve_2_1.Set(-3.6664);
			bank.DatalogPowestWeightingCurve_2_2.Set(-0.8928);
			bank.DatalogPowestWeightingCurve_2_3.Set(+0.2563);
			bank.DatalogPowestWeightingCurve_2_4.Set(+0.8017);
			bank.DatalogPowestWeightingCurve_2_5.Set(+1.0762);
			bank.DatalogPowestWeightingCurve_2_6.Set(+1.2108);
			bank.DatalogPowestWeightingCurve_2_7.Set(+1.1786);
			bank.DatalogPowestWeightingCurve_2_8.Set(-0.4663);

			// In legacy mode the switch is skipped, so any AMS mode is accepted and the default
			// low-pass curve stays in place.
			if (!defaultsMetadata.Opus3Legacy)
			{
				// new in ASP 3.0. Individual A-weighting curve settings (dB) ---------------
				switch (amsMetadata.OperationMode)
				{
					// AMS Operating Mode 1: 9-Bands default: Unmodified table is all right.
					case AmsOperationMode.NineBandsDefault: break;

					// AMS Operating Mode 2: 7-Bands configuration 1, charge control policy 1
					case AmsOperationMode.SevenBandsConfig1:
						// Only the upper bands are overwritten; bands 0 to 4 keep the default
						// values set above, so those defaults must be set before this switch.
						bank.DatalogPowestWeightingCurve_2_5.Set(1.1535);
						bank.DatalogPowestWeightingCurve_2_6.Set(1.2579);
						bank.DatalogPowestWeightingCurve_2_7.Set(0.8512);
						bank.DatalogPowestWeightingCurve_2_8.Set(-0.7285);
						break;

					// AMS Operating Mode 3: 8-Bands configuration 1, charge control policy 1
					case AmsOperationMode.EightBandsConfig1:
						bank.DatalogPowestWeightingCurve_2_5.Set(1.1535);
						bank.DatalogPowestWeightingCurve_2_6.Set(1.2682);
						bank.DatalogPowestWeightingCurve_2_7.Set(0.9241);
						bank.DatalogPowestWeightingCurve_2_8.Set(-0.7285);
						break;

					// AMS Operating Mode 4: 8-Bands configuration 2, charge control policy 1
					case AmsOperationMode.EightBandsConfig2:
						// This mode also overrides bands 3 and 4; bands 0 to 2 keep their
						// defaults.
						bank.DatalogPowestWeightingCurve_2_3.Set(0.5594);
						bank.DatalogPowestWeightingCurve_2_4.Set(+1.1535);
						bank.DatalogPowestWeightingCurve_2_5.Set(+1.2678);
						bank.DatalogPowestWeightingCurve_2_6.Set(+1.0554);
						bank.DatalogPowestWeightingCurve_2_7.Set(+0.4992);
						bank.DatalogPowestWeightingCurve_2_8.Set(-0.9839);
						break;

					// AMS Operating Mode 5: 7-Bands Legacy: Curve table per default: All right.
					case AmsOperationMode.SevenBandsLegacy: break;

					// The bank has already been partly written when this is thrown, so the caller
					// should not use it after the exception.
					default: throw new ArgumentException("A-weighting curve for this AmsMode unknown, TBD. (or AmsMode invalid)");
				}
			} //  else: Nothing.
		}
	}
}
