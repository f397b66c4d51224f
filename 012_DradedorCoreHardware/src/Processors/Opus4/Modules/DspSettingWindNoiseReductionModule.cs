/*
 * Sets wind noise reduction parameters on a setting bank and records in the shared internals
 * whether WNR is active. The mode chooses the enable flag and the lowpass damping. The lowpass
 * coefficients, shift, attack and release are the same for every mode. Input weights A/B then
 * depend on beamforming, the mode and which microphone carries the omni signal.
 */
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Hardware.Processors.Opus4.ParameterSets;
using System;

namespace Dradedor.Core.Hardware.Processors.Opus4.Modules
{
    internal class DspSettingWindNoiseReductionModule
    {
        internal static void Assemble(DspSystemDefaultsMetadata systemDefaultsMetadata,
            DspSettingWindNoiseReductionMetadata windNoiseReductionMetadata, DspSettingInternals internals,
            DspSettingParameterSet bank)
        {
            var isLegacy = systemDefaultsMetadata.Opus3Legacy;

            // Off and Mild share a damping of 0.9999998807907104 and differ only in the enable
            // flag, while Strong uses 10^-0.6 ≈ 0.251. Sensitivity is 0.01 in every mode. A mode
            // outside these three cases leaves all three fields unchanged.
            switch (windNoiseReductionMetadata.Mode)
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

            // On legacy systems the exclusive flag is always cleared, replacing the metadata value
            // just written.
            if (isLegacy)
            {
                bank.Alg_WnrExclusive.Set(false);
            }

            var beamForming = internals.BeamFormingEnabled;
            var omniOnBack = internals.OmniOnBackMicrophone;

            // The microphone choice matters only when beamforming is off and WNR is off; in that
            // case A is used unless the omni signal is on the back microphone. Every other
            // combination takes B.
            if (!beamForming && windNoiseReductionMetadata.Mode == WnrMode.Off)
            {
                if (!omniOnBack)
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
                // Override CASIC with Fixed Bank Parameters.
                bank.Input_Weight_A_Standard.Set(0.0);
                bank.Input_Weight_B_Standard.Set(0.999755859375);
            }

            // The flag is derived from the mode alone, so both Mild and Strong count as enabled.
            internals.WindNoiseReductionEnabled = windNoiseReductionMetadata.Mode != WnrMode.Off;
        }
    }
}
