/*
 * Converts the input expander metadata (microphone and telecoil thresholds, ratios and
 * attack/release times) into the power-estimation coefficients, gradients and offsets of the
 * setting bank, and records in internals whether the expander is active. It overwrites the
 * four-slot arrays that DspSettingDefaultsModule fills with pass-through values, so it has to run
 * after that module. The threshold check comes first, so a rejected threshold throws before any
 * bank field is written.
 */
using System;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    // -------------------------------------------------------------------------
    // DSP setting input expander module
    // -------------------------------------------------------------------------    
    internal class DspSettingInputExpanderModule
    {
        // ---------------------------------------------------------------------
        // MEMBER FUNCTIONS
        // ---------------------------------------------------------------------
        internal static void Assemble(DspSystemInputExpanderMetadata systemIeMetadata,
                                      DspSettingInputExpanderMetadata metadata,
                                      DspSettingInternals internals,
                                      DspSettingParameterSet bank)
        {
            // Read some data from metadata
            double micAttack_ms = metadata.MicAttack_ms;
            double micRelease_ms = metadata.MicRelease_ms;
            double tcAttack_ms = metadata.TelecoilAttack_ms;
            double tcRelease_ms = metadata.TelecoilRelease_ms;
            double micThresholdDbSpl = metadata.MicThreshold_dBSPL;
            double micRatioInOutDb = metadata.MicRatio_dBInOvrdBOut;
            double tcThresholdDbSpl = metadata.TelecoilThreshold_dBSPL;
            double tcRatioInOutDb = metadata.TelecoilRatio_dBInOvrdBOut;
            double siMinPowerDbSpl = systemIeMetadata.InputPowerEstimationMinPow_dBSPL;

            // Check for invalid input
            if (micThresholdDbSpl <= siMinPowerDbSpl ||
                tcThresholdDbSpl <= siMinPowerDbSpl)
            {
                // A threshold equal to the system minimum power also fails. The message quotes
                // only the minimum, not the rejected threshold.
                String s = "ieMicThreshold_dBSPL and ieTelecoilThreshold_dBSPL must be > ieInputPowerEstimationMinPow_dBSPL ("
                         + siMinPowerDbSpl.ToString() + " dBsPL).";
                throw new System.ArgumentException(s);
            }

            // Compute main input expander parameters
            double micRatioInGainInOvr = DspUtilities.InOutRatioToInGainRatio(micRatioInOutDb);
            double tcRatioInGainInOvr = DspUtilities.InOutRatioToInGainRatio(tcRatioInOutDb);
            // The gradient is half the gain ratio. The microphone and telecoil paths use the same
            // formulas and differ only in their inputs.
            double micGradient = 0.5 * micRatioInGainInOvr; // 0.5 is the exponent in the power estimation
            double tcGradient = 0.5 * tcRatioInGainInOvr;

            // Compute MINPOW difference between DspSettings and DspSystemEnvironments
            double kneeMicInDb = micThresholdDbSpl - 108.4;  // set to (peakDbSpl_bandwidth10 - mtBandpassGainDb)
            double kneeTcInDb = tcThresholdDbSpl - 108.4;    // set to (peakDbSpl_bandwidth10 - mtBandpassGainDb)
            // The offset scales with the gradient. Example: a 50 dB SPL threshold gives a knee of
            // -58.4, so the bracket is 0.33219 × -58.4 - 10.2 ≈ -29.60 and the offset is about
            // +29.6 × micGradient. A zero gradient gives a zero offset.
            double micOffset = -micGradient * (0.3321928094887363 * kneeMicInDb - 10.2);  // ieMicOffset
            double tcOffset = -tcGradient * (0.3321928094887363 * kneeTcInDb - 10.2);     // ieTelecoilOffset

            // Compute MT coefficients
            double micAttackCoeff = 0.9999998807907104;   //(1 - 2^(-21))
            // These fallbacks equal the pass-through alpha and beta that DspSettingDefaultsModule
            // writes and that slot 3 keeps. They stay in force when a ratio is below 2^(-52), so
            // TimeConstToCoeffDinIec118 is only called with a ratio at or above that bound.
            double micReleaseCoeff = 0.02384471893310547; //2^(-5.39)
            double tcAttackCoeff = 0.9999998807907104;    //(1 - 2^(-21))
            double tcReleaseCoeff = 0.02384471893310547;  //2^(-5.39)
            double nrpwIncreaseInDb = 2.5;
            if (micRatioInGainInOvr >= Math.Pow(2.0, -52.0))
            {
                // Both time constants are multiplied by 2.5 before conversion. The last argument
                // is false for attack and true for release.
                micAttackCoeff = DspUtilities.TimeConstToCoeffDinIec118(micAttack_ms * nrpwIncreaseInDb, micRatioInGainInOvr, false);
                micReleaseCoeff = DspUtilities.TimeConstToCoeffDinIec118(micRelease_ms * nrpwIncreaseInDb, micRatioInGainInOvr, true);
            }
            if (tcRatioInGainInOvr >= Math.Pow(2.0, -52.0))
            {
                tcAttackCoeff = DspUtilities.TimeConstToCoeffDinIec118(tcAttack_ms * nrpwIncreaseInDb, tcRatioInGainInOvr, false);
                tcReleaseCoeff = DspUtilities.TimeConstToCoeffDinIec118(tcRelease_ms * nrpwIncreaseInDb, tcRatioInGainInOvr, true);
            }

            // Set all four slots (in order tc-mic-mic-default) of gradient, offset, and coefficient arrays
            bank.InputExpanderPowerEstimation_Alpha[0].Set(tcAttackCoeff);
            // Slot 0 carries telecoil values and slots 1 and 2 both carry microphone values. Slot
            // 3 keeps the fixed pass-through alpha, beta, zero gradient and zero offset.
            bank.InputExpanderPowerEstimation_Alpha[1].Set(micAttackCoeff);
            bank.InputExpanderPowerEstimation_Alpha[2].Set(micAttackCoeff);
            bank.InputExpanderPowerEstimation_Alpha[3].Set(0.9999998807907104);

            bank.InputExpanderPowerEstimation_Beta[0].Set(tcReleaseCoeff);
            bank.InputExpanderPowerEstimation_Beta[1].Set(micReleaseCoeff);
            bank.InputExpanderPowerEstimation_Beta[2].Set(micReleaseCoeff);
            bank.InputExpanderPowerEstimation_Beta[3].Set(0.02384471893310547);

            bank.InputExpander_Gradient[0].Set(tcGradient);
            bank.InputExpander_Gradient[1].Set(micGradient);
            bank.InputExpander_Gradient[2].Set(micGradient);
            bank.InputExpander_Gradient[3].Set(0.0);

            bank.InputExpander_Offset[0].Set(tcOffset);
            bank.InputExpander_Offset[1].Set(micOffset);
            bank.InputExpander_Offset[2].Set(micOffset);
            bank.InputExpander_Offset[3].Set(0.0);

            // Set bank to pass-through in case the operation mode is off
            if (metadata.OperationMode == false)
            {
                // Only the gradients are zeroed. The offsets and attack/release coefficients
                // computed above stay in the bank.
                bank.InputExpander_Gradient[0].Set(0.0);
                bank.InputExpander_Gradient[1].Set(0.0);
                bank.InputExpander_Gradient[2].Set(0.0);
                bank.InputExpander_Gradient[3].Set(0.0);
            }

            // Is the input expander on?
            bool flag = false;
            // The flag is true only if some slot has a non-zero gradient, and slot 3 is always
            // zero here. If both ratios give a zero gradient, the expander stays disabled even
            // when the operation mode is on.
            flag = flag || (bank.InputExpander_Gradient[0].Get() != 0.0);
            flag = flag || (bank.InputExpander_Gradient[1].Get() != 0.0);
            flag = flag || (bank.InputExpander_Gradient[2].Get() != 0.0);
            flag = flag || (bank.InputExpander_Gradient[3].Get() != 0.0);
            internals.InputExpanderEnabled = metadata.OperationMode && flag;
        }
    }
}
