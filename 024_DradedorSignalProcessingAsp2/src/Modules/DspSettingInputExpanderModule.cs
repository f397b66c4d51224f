/*
 * Converts input-expander metadata (attack and release times, thresholds and in/out ratios for
 * microphone and telecoil) into the bank's power-estimation coefficients and gain-curve gradients
 * and offsets. Slot 0 gets the telecoil values, slots 1 and 2 the microphone values, and slot 3
 * fixed pass values. It also records in the shared internals whether the expander is really
 * active, meaning switched on with at least one non-zero gradient.
 */
using System;

using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.SignalProcessing.Asp2.Modules
{

internal class DspSettingInputExpanderModule
{

    internal static void
    Assemble(DspSystemInputExpanderMetadata    systemIeMetadata,
             DspSettingInputExpanderMetadata   metadata,
             DspSettingInternals               internals,
             DspSettingParameterSet            bank)
    {
        Double micAttack    = metadata.MicAttack_ms;
        Double micRelease   = metadata.MicRelease_ms;
        Double teleAttack   = metadata.TelecoilAttack_ms;
        Double teleRelease  = metadata.TelecoilRelease_ms;
        Double eqMicThr     = metadata.MicThreshold_dBSPL;
        Double micInOvrInOut= metadata.MicRatio_dBInOvrdBOut;
        Double eqTeleThr    = metadata.TelecoilThreshold_dBSPL;
        Double teleInOvrInOut=metadata.TelecoilRatio_dBInOvrdBOut;

        // A threshold equal to the minimum power is rejected as well. The check happens before any
        // bank write, so a failure leaves the bank unchanged.
        if(eqMicThr <= systemIeMetadata.InputPowerEstimationMinPow_dBSPL || eqTeleThr <= systemIeMetadata.InputPowerEstimationMinPow_dBSPL)
        {
            Double minPow = systemIeMetadata.InputPowerEstimationMinPow_dBSPL;
            String errorMsg =
                "ieMicThreshold_dBSPL and ieTelecoilThreshold_dBSPL must be > ieInputPowerEstimationMinPow_dBSPL (" + minPow.ToString() + " dBsPL).";
            throw new ArgumentException(errorMsg);
        }

        // The gradient is half of the converted ratio, so a ratio that converts to 0 gives a flat
        // curve.
        Double micInGainPerOutGain  = DspUtilities.InOutRatioToInGainRatio(micInOvrInOut);
        Double teleInGainPerOutGain = DspUtilities.InOutRatioToInGainRatio(teleInOvrInOut);

        Double updColMic    = 0.5 * micInGainPerOutGain;
        Double updColTele   = 0.5 * teleInGainPerOutGain;

        Double eqTaperDb = eqMicThr  - 108.4;
        Double ieTeleThresholdDb = eqTeleThr - 108.4;

        // Offset is the negated gradient times a linear function of the threshold. For example, a
        // threshold of 58.4 dBSPL gives eqTaperDb = -50, and 0.3321928094887363 * -50 - 10.2 ≈
        // -26.81, so the offset is about 26.81 times the gradient.
        Double micOffset     = -updColMic  *  (0.3321928094887363 * eqTaperDb     - 10.2);
        Double teleOffset    = -updColTele *  (0.3321928094887363 * ieTeleThresholdDb - 10.2);

        // Fallback coefficients, used when a ratio is below the double-precision machine epsilon;
        // they equal the bank defaults.
        Double micAttackCof  = 0.99999988079071044922;
        Double micReleaseCof = 0.0238447189331054687500;
        Double teleAttackCof = 0.99999988079071044922;
        Double teleReleaseCof= 0.0238447189331054687500;

        // Point where impulse response approaches 5% of peak.
        Double five_pc_value = 2.5;

        if (micInGainPerOutGain >= 2.220446049250313e-16)
        {
            micAttackCof = DspUtilities.TimeConstToCoeffDinIec118(micAttack*five_pc_value, micInGainPerOutGain, false);
            micReleaseCof= DspUtilities.TimeConstToCoeffDinIec118(micRelease*five_pc_value, micInGainPerOutGain, true);
        }

        if (teleInGainPerOutGain >= 2.220446049250313e-16)
        {
            teleAttackCof = DspUtilities.TimeConstToCoeffDinIec118(teleAttack*five_pc_value, teleInGainPerOutGain, false);
            teleReleaseCof= DspUtilities.TimeConstToCoeffDinIec118(teleRelease*five_pc_value, teleInGainPerOutGain, true);
        }

        // Writes only slots 0 to 3, so any longer arrays keep the zeros and defaults written by
        // the defaults module.
        bank.InputExpanderPowerEstimation_Alpha[0].Set(teleAttackCof);
        bank.InputExpanderPowerEstimation_Alpha[1].Set(micAttackCof);
        bank.InputExpanderPowerEstimation_Alpha[2].Set(micAttackCof);
        bank.InputExpanderPowerEstimation_Alpha[3].Set(0.99999988079071044922);

        bank.InputExpanderPowerEstimation_Beta[0].Set(teleReleaseCof);
        bank.InputExpanderPowerEstimation_Beta[1].Set(micReleaseCof);
        bank.InputExpanderPowerEstimation_Beta[2].Set(micReleaseCof);
        bank.InputExpanderPowerEstimation_Beta[3].Set(0.0238447189331054687500);

        bank.InputExpander_Gradient[0].Set(updColTele);
        bank.InputExpander_Gradient[1].Set(updColMic);
        bank.InputExpander_Gradient[2].Set(updColMic);
        bank.InputExpander_Gradient[3].Set(0);

        bank.InputExpander_Offset[0].Set(teleOffset);
        bank.InputExpander_Offset[1].Set(micOffset);
        bank.InputExpander_Offset[2].Set(micOffset);
        bank.InputExpander_Offset[3].Set(0);

        //If off set gradient to zero.
        if(!metadata.OperationMode)
        {
            // Turning the mode off clears the gradients but leaves the offsets and
            // power-estimation coefficients as computed.
            bank.InputExpander_Gradient[0].Set(0);
            bank.InputExpander_Gradient[1].Set(0);
            bank.InputExpander_Gradient[2].Set(0);
            bank.InputExpander_Gradient[3].Set(0);
        }

        // Reads back the stored values with Get, so the enabled flag reflects what the bank
        // actually holds. It is true only when the mode is on and at least one of the four
        // gradients is non-zero.
        Boolean gradientNonZero = false;
        gradientNonZero = gradientNonZero || bank.InputExpander_Gradient[0].Get() != 0;
        gradientNonZero = gradientNonZero || bank.InputExpander_Gradient[1].Get() != 0;
        gradientNonZero = gradientNonZero || bank.InputExpander_Gradient[2].Get() != 0;
        gradientNonZero = gradientNonZero || bank.InputExpander_Gradient[3].Get() != 0;

        internals.InputExpanderEnabled = metadata.OperationMode && gradientNonZero;
    }

}

}
