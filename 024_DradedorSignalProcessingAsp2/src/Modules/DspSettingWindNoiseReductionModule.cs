/*
 * Fills the wind-noise-reduction entries of a DSP setting bank from the requested mode, the legacy
 * flag in the system defaults and the microphone flags in the shared internals model. The mode
 * sets the on/off flag and damping, and also steers which input weight, A or B, carries signal.
 * The last step writes back whether the mode is not Off into the internals model, so this Assemble
 * changes that model as well as the bank.
 */
using System;
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;
 
namespace Dradedor.SignalProcessing.Asp2.Modules
{
    /// <summary>
    /// Wind Noise
    /// [DSP_Setting.wnr]
    /// </summary>
    internal class DspSettingWindNoiseReductionModule
    {
        /// <summary>
        /// Assemble Wind Noise module.
        /// </summary>
        /// <param name="systemDefaultsMetadata">System defaults metadata.</param>
        /// <param name="windNoiseReductionMetadata">Wind noise reduction metadata.</param>
        /// <param name="internals">The DSP setting internals model.</param>
        /// <param name="bank">The bank to assembly into.</param>
        internal static void Assemble(DspSystemDefaultsMetadata systemDefaultsMetadata,
            DspSettingWindNoiseReductionMetadata windNoiseReductionMetadata,
            DspSettingInternals internals,
            DspSettingParameterSet bank)
        {
            // Read once here; it is used only further down, to override the exclusive flag.
            bool opus3Legacy = systemDefaultsMetadata.Opus3Legacy;
            
            WnrMode mode = windNoiseReductionMetadata.Mode;
            // The switch has no default branch, so a mode value outside these three leaves the
            // on/off flag, damping and sensitivity as they were in the bank.
            switch (mode)
            {
                case WnrMode.Off:
                    bank.Alg_Wnr.Set(false);
                    bank.WindLowpassDamping.Set(0.9999998807907104);
                    // Math.Pow(10, -2) is 0.01, and every mode writes this same sensitivity.
                    bank.WindDetectionSensitivity.Set(Math.Pow(10, -2));
                    break;
                case WnrMode.Mild:
                    bank.Alg_Wnr.Set(true);
                    bank.WindLowpassDamping.Set(0.9999998807907104);
                    bank.WindDetectionSensitivity.Set(Math.Pow(10, -2));
                    break;
                case WnrMode.Strong:
                    bank.Alg_Wnr.Set(true);
                    // The cast makes the division floating point: -(6.0) / 10 is -0.6, giving
                    // 10^-0.6 ≈ 0.251. Integer division 6 / 10 would give 0 and a damping of 10^0
                    // = 1.
                    bank.WindLowpassDamping.Set(Math.Pow(10, -(double) 6 / 10));
                    bank.WindDetectionSensitivity.Set(Math.Pow(10, -2));
                    break;
            }
            // Every mode, including Off, writes the same eight filter coefficients and shift.
            bank.WindLowpassFilter_Coef[0].Set(0.118399977684021);
            bank.WindLowpassFilter_Coef[1].Set(0.25520002841949463);
            bank.WindLowpassFilter_Coef[2].Set(0.3999999761581421);
            bank.WindLowpassFilter_Coef[3].Set(0.5407999753952026);
            bank.WindLowpassFilter_Coef[4].Set(0.6663999557495117);
            bank.WindLowpassFilter_Coef[5].Set(0.7655999660491943);
            bank.WindLowpassFilter_Coef[6].Set(0.8279999494552612);
            bank.WindLowpassFilter_Coef[7].Set(0.8503999710083008);
            bank.WindLowpassFilterLeftShift.Set(-3);
            
            // Timing translations
            bank.WindRelease.Set(0.999817967414856);
            bank.WindAttack.Set(0.9978510141372681);
            
            bank.Alg_WnrExclusive.Set(windNoiseReductionMetadata.Exclusive);
            // This check must follow the line above so that the legacy flag wins over the metadata
            // value.
            if (opus3Legacy)
            {
                bank.Alg_WnrExclusive.Set(false);
            }
            
            bool enableBeamForming = internals.BeamFormingEnabled;
            bool omniBack = internals.OmniOnBackMicrophone;
            // Weight A carries the signal only when beam forming is off, the mode is Off and the
            // back microphone is not omni; every other combination selects weight B.
            if (!enableBeamForming && mode == WnrMode.Off)
            {
                if (!omniBack)
                {
                    bank.Input_Weight_A_Standard.Set(0.999755859375);
                    bank.Input_Weight_B_Standard.Set(0.0);
                }
                else
                {
                    bank.Input_Weight_A_Standard.Set(0.0);
                    bank.Input_Weight_B_Standard.Set(0.999755859375);
                }
            }
            else
            {
                bank.Input_Weight_A_Standard.Set(0.0);
                bank.Input_Weight_B_Standard.Set(0.999755859375);
            }

            bool me1550NotOpus4 = internals.Me1550NotOpus4;
            double me1550MicLevelForDai = internals.Me1550MicLevelForDai_p;
            // When this flag is false, the accessory weights are not written at all and keep
            // whatever value the bank already holds.
            if (me1550NotOpus4)
            {
                if (!enableBeamForming && mode == WnrMode.Off)
                {
                    if (!omniBack)
                    {
                        // The level is scaled by 0.01 and capped at the same near-unity weight
                        // used above, e.g. 50 gives 0.5, while 120 gives 1.2 and is capped to
                        // 0.999755859375.
                        bank.Input_Weight_A_Accessory.Set(Math.Min(0.999755859375, me1550MicLevelForDai * 0.01));
                        bank.Input_Weight_B_Accessory.Set(0.0);
                    }
                    else
                    {
                        bank.Input_Weight_A_Accessory.Set(0.0);
                        bank.Input_Weight_B_Accessory.Set(Math.Min(0.999755859375, me1550MicLevelForDai * 0.01));
                    }
                }
                else
                {
                    bank.Input_Weight_A_Accessory.Set(0.0);
                    bank.Input_Weight_B_Accessory.Set(Math.Min(0.999755859375, me1550MicLevelForDai * 0.01));
                }
            }
            
            // Written last, after every read of the internals model, and true for any mode other
            // than Off.
            internals.WindNoiseReductionEnabled = mode != WnrMode.Off;
        }
    }
}
