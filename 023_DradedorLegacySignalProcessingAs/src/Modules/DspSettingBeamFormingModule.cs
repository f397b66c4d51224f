/*
 * Fills a DSP parameter bank with beamforming settings taken from system defaults, beamforming
 * metadata and the shared internals object. Microphone delays and weights are written first, then
 * the position-dependent ABF flag and the level thresholds, then the operation-mode switch. Later
 * writes overwrite earlier ones, so this order decides the final values. After that it derives the
 * omni and ABF weights and picks the standard and accessory input weights. It ends by recording
 * whether beamforming is active, and which microphone carries omni, back into internals.
 */
namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    using System;

    using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
    using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;

    /// <summary>
    /// Holds no state; all work happens in the static Assemble method.
    /// </summary>
    internal class DspSettingBeamFormingModule
    {
        /// <summary>
        /// Writes into bank in place and returns nothing. Internals must already hold
        /// Me1550NotOpus4, WindNoiseReductionEnabled and Me1550MicLevelForDai_p, because all three
        /// are read here.
        /// </summary>
        internal static void Assemble(
            DspSystemDefaultsMetadata systemDefaultsMetadata,
            DspSettingBeamFormingMetadata beamFormingMetadata,
            DspSettingInternals internals,
            DspSettingParameterSet bank)
        {
            // Local variables from metadata for readability
            bool opus3legacy = systemDefaultsMetadata.Opus3Legacy;
            BfOperationMode operationMode_p = beamFormingMetadata.OperationMode;

            // Assign microphone settings
            if (!internals.Me1550NotOpus4)
            {
                // The two branches differ only in the delays and AbfAp; both write the same front
                // and back weights and preemphasis coefficient.
                bank.AbfDelay_FrontMic.Set(1);
                bank.AbfDelay_FrontInt.Set(1);
                bank.AbfDelay_BackInt.Set(2);
                bank.AbfAp.Set(0.9848799705505371);
                bank.FbfDelay_BackMic.Set(1);
                bank.FbfDelay_BackInt.Set(1);
                bank.BfFrontWeight.Set(0.5555555555555556);
                bank.BfBackWeight.Set(0.4444444444444444);
                bank.BfPreemphasisCoef.Set(0.748811356849042);
            }
            else
            {
                bank.AbfDelay_FrontMic.Set(1539);
                bank.AbfDelay_FrontInt.Set(0);
                bank.AbfDelay_BackInt.Set(1);
                bank.AbfAp.Set(0.4426);
                bank.FbfDelay_BackMic.Set(1539);
                bank.FbfDelay_BackInt.Set(0);
                bank.BfFrontWeight.Set(0.5555555555555556);
                bank.BfBackWeight.Set(0.4444444444444444);
                bank.BfPreemphasisCoef.Set(0.748811356849042);
            }

            // Automatic power ABF setup
            bool abfAutoPowerPos_p = beamFormingMetadata.AbfAutoPowPos;
            if (opus3legacy)
            {
                // Opus3Legacy forces this off whatever the metadata says, which also keeps
                // power_thr_offset_p at 0 below.
                abfAutoPowerPos_p = false; // override to false for Opus3Legacy
            }
            bank.Alg_Abfautopowpos.Set(abfAutoPowerPos_p);

            // calc power-threshold-offset for PowerThreshold in case of activated position dependent ABF
            double power_thr_offset_p = 0;
            if (abfAutoPowerPos_p) // YES, position dependent ABF ON
            {
                // This offset lowers every power threshold in the switch below. For example, Low
                // gives -90 - 29.04 = -119.04, which is still above the -120 floor, so Math.Max
                // leaves it unchanged.
                power_thr_offset_p = -29.04;
            }

            // Automatic level ABF uses both AbfActivatorMiThreshold and AbfActivatorPowerThreshold
            BfAbfAutoLevelThreshold abfAutoLevelThreshold_p = beamFormingMetadata.AbfAutoLevelThreshold;

            double default_mi_threshold = -90;
            bank.AbfActivatorPwrWeight.Set(0.9999998807907104);

            // Automatic power ABF powerThreshold default AbfAutoLevelThreshold dependent settings.
            switch (abfAutoLevelThreshold_p)
            {
                case BfAbfAutoLevelThreshold.Low:
                    // If AbfAutoLevelThreshold matches none of these cases, neither threshold is
                    // written here and the bank keeps its previous values.
                    bank.AbfActivatorPowerThreshold.Set(
                        Math.Max(
                            -90 + power_thr_offset_p, // low level thr value = -90
                            -120));
                    bank.AbfActivatorMiThreshold.Set(default_mi_threshold);
                    break;
                case BfAbfAutoLevelThreshold.Moderate:
                    bank.AbfActivatorPowerThreshold.Set(
                        Math.Max(
                            -64 + power_thr_offset_p, // moderate level thr value = -64
                            -120));
                    bank.AbfActivatorMiThreshold.Set(default_mi_threshold);
                    break;
                case BfAbfAutoLevelThreshold.High:
                    bank.AbfActivatorPowerThreshold.Set(
                        Math.Max(
                            -53 + power_thr_offset_p, // high level thr value = -53
                            -120));
                    bank.AbfActivatorMiThreshold.Set(default_mi_threshold);
                    break;
            }

            // Beamforming operation (ABF/FBF)
            switch (operationMode_p)
            {
                case BfOperationMode.Omni:
                    // Omni writes only the mode, so the weights from the microphone block stay in
                    // place.
                    bank.Alg_Bf.Set((int)BfOperationMode.Omni);
                    break;
                case BfOperationMode.Natural:
                    bank.Alg_Bf.Set((int)BfOperationMode.Natural);
                    // These repeat the values already written in the microphone block.
                    bank.BfFrontWeight.Set(0.5555555555555556);
                    bank.BfBackWeight.Set(0.4444444444444444);
                    break;
                case BfOperationMode.Adaptive:
                    bank.Alg_Bf.Set((int)BfOperationMode.Adaptive);

                    // Adaptive overwrites the level-dependent power threshold from the switch
                    // above with the -120 floor. AutoAbf keeps that threshold, although both modes
                    // store Adaptive in Alg_Bf.
                    bank.BfFrontWeight.Set(0.9999998807907104);
                    bank.BfBackWeight.Set(0.0);
                    bank.AbfActivatorPowerThreshold.Set(-120);
                    break;
                case BfOperationMode.AutoAbf:
                    bank.Alg_Bf.Set((int)BfOperationMode.Adaptive);
                    bank.BfFrontWeight.Set(0.9999998807907104);
                    bank.BfBackWeight.Set(0.0);
                    break;
            }

            // FBF weights
            double omni_attenuation = beamFormingMetadata.FbfOmniAttenuation_dB;
            // Converts dB to a linear amplitude: -6 dB gives 10^(-0.3), about 0.501. An
            // attenuation of 0 dB or more gives 1 or higher and is clamped by Math.Min.
            double wfo = Math.Pow(10, omni_attenuation / 20d);
            bank.FbfFrontWeightOmni.Set(Math.Min(wfo, 0.9999998807907104));

            // ABF weights
            double abf_omni_attenuation_p = beamFormingMetadata.AbfOmniAttenuation_dB;
            bank.AbfAbfToOmniVolumeCorrection.Set(abf_omni_attenuation_p);
            if (opus3legacy)
            {
                // These legacy values replace both results written just above, so they must come
                // after those writes.
                bank.FbfFrontWeightOmni.Set(0.5555555555555556);
                bank.AbfAbfToOmniVolumeCorrection.Set(-6.0206146240234375);
            }

            bool noNoiseReducion = !internals.WindNoiseReductionEnabled;
            bool omniOnBackMic = beamFormingMetadata.OmniOnBackMic;

            // weighting for standard midline case
            if ((operationMode_p == BfOperationMode.Omni) && noNoiseReducion)
            {
                if (!omniOnBackMic)
                {
                    // Only Omni with wind noise reduction off can route input A; every other
                    // combination puts full weight on input B.
                    bank.Input_Weight_A_Standard.Set(0.999755859375);
                    bank.Input_Weight_B_Standard.Set(0.0);
                }
                else
                {
                    bank.Input_Weight_A_Standard.Set(0);
                    bank.Input_Weight_B_Standard.Set(0.999755859375);
                }
            }
            else
            {
                bank.Input_Weight_A_Standard.Set(0);
                bank.Input_Weight_B_Standard.Set(0.999755859375);
            }

            // weighting for accessory implant microphone level (compensated input)
            double micLevelDaiToAp_p = internals.Me1550MicLevelForDai_p;
            // Accessory weights are written only when Me1550NotOpus4 is true; otherwise the bank
            // keeps its previous values.
            if (internals.Me1550NotOpus4)
            {
                if ((operationMode_p == BfOperationMode.Omni) && noNoiseReducion)
                {
                    if (!omniOnBackMic)
                    {
                        // The mic level is scaled by 0.01, so 50 gives 0.5, while 120 gives 1.2
                        // and is clamped to 0.999755859375.
                        bank.Input_Weight_A_Accessory.Set(Math.Min(0.999755859375, micLevelDaiToAp_p * 0.01));
                        bank.Input_Weight_B_Accessory.Set(0.0);
                    }
                    else
                    {
                        bank.Input_Weight_A_Accessory.Set(0);
                        bank.Input_Weight_B_Accessory.Set(Math.Min(0.999755859375, micLevelDaiToAp_p * 0.01));
                    }
                }
                else
                {
                    bank.Input_Weight_A_Accessory.Set(0);
                    bank.Input_Weight_B_Accessory.Set(Math.Min(0.999755859375, micLevelDaiToAp_p * 0.01));
                }
            }

            // Natural, Adaptive and AutoAbf all count as beamforming enabled; only Omni does not.
            internals.BeamFormingEnabled = operationMode_p != BfOperationMode.Omni;
            internals.OmniOnBackMicrophone = omniOnBackMic;
        }
    }
}
