using System;
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Hardware.Processors.Opus4.ParameterSets;
namespace Dradedor.Core.Hardware.Processors.Opus4.Modules
{

	/// <summary>
	/// Assembler for the Dsp system channel datalogging parameter set (p_SystemDatalog)
	/// </summary>
	internal class DspSystemDataLoggingModule
	{
		internal static void Assemble(DspSystemDataLoggingMetadata metadata, DspSystemDefaultsMetadata defaultsMetadata, DspSystemAcousticMechanicalStimulationMetadata amsMetadata, DspSystemBankParameterSet bank)
		{
			bank.SystemFlags_WeepromAsicBatlowCheck.Set(metadata.BatteryLowCheck);

			// Long Term Input Power Smoothing Factors Gain Values and parameters
			// Difference equation :
			// Output = LongTermInputPowerSmoothingFactor* Input + (1-LongTermInputPowerSmoothingFactor) Output(previous)
			// 
			// a = exp(-1.0/(Fa*T)) = exponential(-1/(Fa*T))
			//    Fa = Duty rate, sampling frequency of slow smoothing
			//    T = Time constant (seconds), normally 3600*24 = 3600 seconds per hour, 24 hours per day
			// b = 1-a (to avoid any rounding errors, b needs to be adapted to the 1-a of the HW)
			// Gain = b

			double k1 = 3600.0 * metadata.LongTermInputPowerSmoothingTimeConstant_hours; // 3600 seconds per hour times the time constant in hours
			double k2 = 2500.0;

			// With a 24-hour time constant, k1 is 86400 and the value passed is 86400 * 2500 =
			// 216,000,000.
			double coeff_double = Dradedor.Core.Hardware.Processors.Opus4.DspUtilities.TimeConstToCoeff(k1 * k2);

			// The coefficient is scaled to a 23-bit fraction, so a is handled as a count of 2^-23
			// steps.
			double a_exact =  Dradedor.Core.Hardware.Processors.Opus4.DspUtilities.Exp2(23.0) * coeff_double;
			// Adding 1 minus one double epsilon and truncating rounds a non-integer up to the next
			// whole step; an exact integer x comes out as x + 1.
			long a_mswm = (long) (a_exact +       1 - 2.220446049250313e-16);
			// b is taken as 1 - a_mswm/2^23, the 1 - a the hardware actually sees, rather than 1 -
			// coeff_double, so there is no rounding drift.
			double a_round = Dradedor.Core.Hardware.Processors.Opus4.DspUtilities.Exp2(-23.0) * ( Dradedor.Core.Hardware.Processors.Opus4.DspUtilities.Exp2(23.0)-a_mswm);
			// This is the part of a lost by the rounding up above. It is above 0 and at most 1.
			double a_fraction = a_mswm - a_exact;

			bank.LongTermInputPowerSmoothingFactor_Word_Msw.Set(a_round); // Word_Msw is the multiplier 
			bank.LongTermInputPowerSmoothingFactor_Word_Lsw.Set(a_fraction); // Word_Lsw is the leftover yet unfiltered data
			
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

			// The thresholds scale linearly from 0 to 1.2e6. For example, 50% gives 600000, and
			// the cast truncates any fraction.
			int m_uart = (int)(((double)metadata.EventCountPercentage_p) / 100.0 * 1.2e6);
			int m_wnr = (int)(((double)metadata.EventCountWnrPercentage_p) / 100.0 * 1.2e6);
			bank.DatalogWnrCountThreshold.Set(m_wnr);
			bank.DatalogUartCountThreshold.Set(m_uart);
			// Integer division truncates: 600000 / 65 gives 9230. The ABF and DAI thresholds
			// always follow the UART percentage, not the WNR one.
			bank.DatalogAbfCountThreshold.Set((int) (m_uart / 65));
			bank.DatalogDaiCountThreshold.Set((int) (m_uart / 65));


			// These are the b parameters for the A-weighting curve
			bank.DatalogPowestWeightingCurve_1_0.Set(0.0);
			bank.DatalogPowestWeightingCurve_1_1.Set(0.0);
			bank.DatalogPowestWeightingCurve_1_2.Set(0.0);
			bank.DatalogPowestWeightingCurve_1_3.Set(0.0);
			bank.DatalogPowestWeightingCurve_1_4.Set(0.0);
			bank.DatalogPowestWeightingCurve_1_5.Set(0.0);
			bank.DatalogPowestWeightingCurve_1_6.Set(0.0);
			bank.DatalogPowestWeightingCurve_1_7.Set(0.0);
			bank.DatalogPowestWeightingCurve_1_8.Set(0.0);
			
			// These are the a parameters
			bank.DatalogPowestWeightingCurve_2_0.Set(-13.5134);
			bank.DatalogPowestWeightingCurve_2_1.Set(-3.6664);
			bank.DatalogPowestWeightingCurve_2_2.Set(-0.8928);
			bank.DatalogPowestWeightingCurve_2_3.Set(0.2563);
			bank.DatalogPowestWeightingCurve_2_4.Set(0.8017);
			bank.DatalogPowestWeightingCurve_2_5.Set(1.0762);
			bank.DatalogPowestWeightingCurve_2_6.Set(1.2108);
			bank.DatalogPowestWeightingCurve_2_7.Set(1.1786);
			bank.DatalogPowestWeightingCurve_2_8.Set(-0.4663);

			// Legacy settings keep the base a parameters for every mode. Otherwise, any mode not
			// listed below throws, so callers must pass a known AMS mode.
			if(defaultsMetadata.Opus3Legacy == false) {
				/* PR-49602 investigations concluded with the A-weighting requirement for OPUS4 to be:
	             *    * A-weighting on 6x1 BM-PC we had in Opus 2 still needs to be kept
	             *    * A-weighting on 7x1 BM-PC also needs to be snapshot and locked
	             *    * Also A-weighing on 8x2 and 9x1 BM-PC will need to adjusted/changed since we get noisy signals with huge overestimation of the Sound Pressure Level
			     */
				switch (amsMetadata.OperationMode) {
					// These modes keep the base a parameters set above unchanged.
					case AmsOperationMode.NineBandsDefault:
						break; // OPUS4 9x1
					case AmsOperationMode.SevenBandsLegacy:
						break; //OPUS4 7x1     
					case AmsOperationMode.SevenBandsConfig1:
						// Only a parameters 5 to 8 are replaced. Parameters 0 to 4 stay shared
						// with the base curve.
						bank.DatalogPowestWeightingCurve_2_5.Set(1.1535);
						bank.DatalogPowestWeightingCurve_2_6.Set(1.2579);
						bank.DatalogPowestWeightingCurve_2_7.Set(0.8512);
						bank.DatalogPowestWeightingCurve_2_8.Set(-0.7285);
						break; //OPUS4 7x1 (snapshot) (based on PR-49602)
					// This differs from SevenBandsConfig1 only in parameters 6 and 7.
					case AmsOperationMode.EightBandsConfig1:
						bank.DatalogPowestWeightingCurve_2_5.Set(1.1535);
						bank.DatalogPowestWeightingCurve_2_6.Set(1.2682);
						bank.DatalogPowestWeightingCurve_2_7.Set(0.9241);
						bank.DatalogPowestWeightingCurve_2_8.Set(-0.7285);
						break; //OPUS4 8x1,8x2 (snapshot) (based on PR-49602) 
					default:
						throw new ArgumentException("A-weighting curve for this AmsMode unknown, TBD. (or AmsMode invalid)");
				}
			}
		}
	}
}
