/*
 * Fills the wind noise reduction fields of a settings parameter bank from the chosen WnrMode and
 * the system defaults, then sets the standard and accessory input weights. Assemble reads
 * BeamFormingEnabled, OmniOnBackMicrophone, Me1550NotOpus4 and Me1550MicLevelForDai_p from
 * internals, so those must already be set when it runs. It writes WindNoiseReductionEnabled back
 * to internals for code that reads it afterward.
 */
using System;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    internal class DspSettingWindNoiseReductionModule
    {
        internal static void Assemble(
            DspSystemDefaultsMetadata systemDefaultsMetadata,
            DspSettingWindNoiseReductionMetadata windNoiseReductionMetadata,
            DspSettingInternals internals,
            DspSettingParameterSet bank)
        {
            bool opus3Legacy = systemDefaultsMetadata.Opus3Legacy;
            WnrMode wnrMode = windNoiseReductionMetadata.Mode;
            // Off and Mild differ only in Alg_Wnr. Strong also lowers the damping from just under
            // 1.0 to 10^-0.6, about 0.251. A mode outside these three cases leaves all three
            // fields unwritten.
            switch (wnrMode)
            {
                case WnrMode.Off:
                    bank.Alg_Wnr.Set(false);
                    bank.WindLowpassDamping.Set(0.9999998807907104);
                    bank.WindDetectionSensitivity.Set(Math.Pow(10, -2));
                    break;
                case WnrMode.Mild:
                    bank.Alg_Wnr.Set(true);
                    bank.WindLowpassDamping.Set(0.9999998807907104);
                    bank.WindDetectionSensitivity.Set(Math.Pow(10, -2));
                    break;
                case WnrMode.Strong:
                    bank.Alg_Wnr.Set(true);
                    bank.WindLowpassDamping.Set(Math.Pow(10, -0.6));
                    bank.WindDetectionSensitivity.Set(Math.Pow(10, -2));
                    break;
            }
            // These filter, shift and envelope values are written the same way for every mode,
            // including Off.
            bank.WindLowpassFilter_Coef[0].Set(0.118399977684021);
            bank.WindLowpassFilter_Coef[1].Set(0.25520002841949463);
            bank.WindLowpassFilter_Coef[2].Set(0.3999999761581421);
            bank.WindLowpassFilter_Coef[3].Set(0.5407999753952026);
            bank.WindLowpassFilter_Coef[4].Set(0.6663999557495117);
            bank.WindLowpassFilter_Coef[5].Set(0.7655999660491943);
            bank.WindLowpassFilter_Coef[6].Set(0.8279999494552612);
            bank.WindLowpassFilter_Coef[7].Set(0.8503999710083008);
            bank.WindLowpassFilterLeftShift.Set(-3);
            bank.WindRelease.Set(0.999817967414856);
            bank.WindAttack.Set(0.9978510141372681);
            bank.Alg_WnrExclusive.Set(windNoiseReductionMetadata.Exclusive);
            // The legacy Opus3 default overrides the exclusive flag from metadata, so the earlier
            // write survives only when Opus3Legacy is false.
            if (opus3Legacy)
            {
                bank.Alg_WnrExclusive.Set(false);
            }

            bool beamFormingEnabled = internals.BeamFormingEnabled;
            bool omniOnBackMicrophone = internals.OmniOnBackMicrophone;
            // A single microphone is chosen only when beam forming and wind noise reduction are
            // both off: A, or B when the omni is on the back microphone. Every other combination
            // weights B alone.
            if (!beamFormingEnabled && (wnrMode==WnrMode.Off))
            {
                if (!omniOnBackMicrophone)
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
            double me1550MicLevelForDai_p = internals.Me1550MicLevelForDai_p;
            // The accessory weights are written only in this case; otherwise they keep whatever
            // the bank already holds. The level is scaled by 0.01 and capped just below 1.0, so 50
            // gives 0.5, while 120 gives 1.2 and is clamped to 0.999755859375.
            if (me1550NotOpus4)
            {
                if (!beamFormingEnabled && (wnrMode == WnrMode.Off))
                {
                    if (!omniOnBackMicrophone)
                    {
                        bank.Input_Weight_A_Accessory.Set(Math.Min(0.999755859375, me1550MicLevelForDai_p*0.01));
                        bank.Input_Weight_B_Accessory.Set(0.0);
                    }
                    else
                    {
                        bank.Input_Weight_A_Accessory.Set(0.0);
                        bank.Input_Weight_B_Accessory.Set(Math.Min(0.999755859375, me1550MicLevelForDai_p*0.01));
                    }
                }
                else
                {
                    bank.Input_Weight_A_Accessory.Set(0.0);
                    bank.Input_Weight_B_Accessory.Set(Math.Min(0.999755859375, me1550MicLevelForDai_p*0.01));
                }
            }

            // Mild and Strong both count as enabled here.
            internals.WindNoiseReductionEnabled = wnrMode != WnrMode.Off;
        }
    }
}
