/*
 * Writes the beam-forming part of a DSP setting into the parameter bank. Fixed delays and weights
 * are set first, then the auto-level power threshold, then the operation mode, which may override
 * weights and threshold; the order of these steps therefore decides the final values. Opus3Legacy
 * turns off the AbfAutoPowPos option and replaces the omni weight and volume correction. Finally,
 * the code picks the input weights from the mode, the wind-noise-reduction flag and the back-mic
 * option, and records beam-forming state on internals.
 */
using System;
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Hardware.Processors.Opus4.ParameterSets;

namespace Dradedor.Core.Hardware.Processors.Opus4.Modules
{
    internal class DspSettingBeamFormingModule
    {
        /// <summary>
        /// Uses whatever WindNoiseReductionEnabled value internals holds at call time, and writes
        /// BeamFormingEnabled and OmniOnBackMicrophone back to it.
        /// </summary>
        internal static void Assemble(DspSystemDefaultsMetadata systemDefaultsMetadata, 
            DspSettingBeamFormingMetadata beamFormingMetadata, DspSettingInternals internals,
            DspSettingParameterSet bank)
        {
            var opus3Legacy = systemDefaultsMetadata.Opus3Legacy;
            var operationMode = beamFormingMetadata.OperationMode;

            bank.AbfDelay_FrontMic.Set(1);
            bank.AbfDelay_FrontInt.Set(1);
            bank.AbfDelay_BackInt.Set(2);
            bank.AbfAp.Set(0.9848799705505371);

            bank.FbfDelay_BackMic.Set(1);
            bank.FbfDelay_BackInt.Set(1);

            bank.BfFrontWeight.Set(0.5555555555555556);
            bank.BfBackWeight.Set(0.4444444444444444);
            bank.BfPreemphasisCoef.Set(0.748811356849042);

            var dcEnable = beamFormingMetadata.AbfAutoPowPos;
            if (opus3Legacy)
                dcEnable = false;

            bank.Alg_Abfautopowpos.Set(dcEnable);
            double autoPosOffsetdB = 0;
            // With the option on, the power threshold is lowered by 29.04 dB and clamped at -120:
            // Moderate gives -64-29.04 = -93.04 and Low gives -119.04. An enum value outside the
            // three cases leaves both thresholds unwritten.
            if (dcEnable)
                autoPosOffsetdB = -29.04;

            var autoLevelThValue = beamFormingMetadata.AbfAutoLevelThreshold;
            bank.AbfActivatorPwrWeight.Set(0.9999998807907104);

            switch (autoLevelThValue)
            {
                case BfAbfAutoLevelThreshold.Low:
                {
                    bank.AbfActivatorPowerThreshold.Set(Math.Max(-90.0 + autoPosOffsetdB, -120.0));
                    bank.AbfActivatorMiThreshold.Set(-90.0);
                }
                    break;
                case BfAbfAutoLevelThreshold.Moderate:
                {
                    bank.AbfActivatorPowerThreshold.Set(Math.Max(-64.0 + autoPosOffsetdB, -120.0));
                    bank.AbfActivatorMiThreshold.Set(-90.0);

                }
                    break;
                case BfAbfAutoLevelThreshold.High:
                {
                    bank.AbfActivatorPowerThreshold.Set(Math.Max(-53.0 + autoPosOffsetdB, -120.0));
                    bank.AbfActivatorMiThreshold.Set(-90.0);
                }
                    break;
            }

            // This runs after the threshold switch, so Adaptive can force the power threshold to
            // -120 whatever the auto-level setting; AutoAbf uses the same weights but keeps that
            // threshold.
            switch (operationMode)
            {
                case BfOperationMode.Omni:
                {
                    bank.Alg_Bf.Set(0);
                }
                    break;
                case BfOperationMode.Natural:
                {
                    bank.Alg_Bf.Set(1);
                    bank.BfFrontWeight.Set(0.5555555555555556);
                    bank.BfBackWeight.Set(0.4444444444444444);

                }
                    break;
                
                case BfOperationMode.Adaptive:
                {
                    bank.Alg_Bf.Set(2);
                    bank.BfFrontWeight.Set(0.9999998807907104);
                    bank.BfBackWeight.Set(0.0);
                    bank.AbfActivatorPowerThreshold.Set(-120.0);
                }
                    break;

                case BfOperationMode.AutoAbf:
                {
                    bank.Alg_Bf.Set(2);
                    bank.BfFrontWeight.Set(0.9999998807907104);
                    bank.BfBackWeight.Set(0.0);

                }
                    break;
            }

            var fbf_omni_attenuation_db = beamFormingMetadata.FbfOmniAttenuation_dB;
            // The attenuation in dB becomes an amplitude factor 10^(dB/20), capped just below 1:
            // -6 dB gives about 0.501, while 0 dB or more gives the cap.
            var fbf_front_weight_omni = Math.Pow(10, fbf_omni_attenuation_db / 20);
            bank.FbfFrontWeightOmni.Set(Math.Min(fbf_front_weight_omni, 0.9999998807907104));

            var abf_omni_attenuation_db = beamFormingMetadata.AbfOmniAttenuation_dB;
            bank.AbfAbfToOmniVolumeCorrection.Set(abf_omni_attenuation_db);

            // Legacy mode overrides both values just computed.
            if (opus3Legacy)
            {
                bank.FbfFrontWeightOmni.Set(0.5555555555555556);
                bank.AbfAbfToOmniVolumeCorrection.Set(-6.0206146240234375);

            }

            //WNR STUFF HERE
            var enableWindNoiseReduction = internals.WindNoiseReductionEnabled;
            var omniOnBackMic = beamFormingMetadata.OmniOnBackMic;

            // Input A only gets the weight in Omni mode with wind-noise reduction off and the
            // back-mic option off; every other case weights input B.
            if ((operationMode == BfOperationMode.Omni) && (!enableWindNoiseReduction))
            {
                if (!omniOnBackMic)
                {
                    bank.Input_Weight_A_Standard.Set(0.999755859375);
                    bank.Input_Weight_B_Standard.Set(0);

                }
                else
                {
                    bank.Input_Weight_A_Standard.Set(0 );
                    bank.Input_Weight_B_Standard.Set(0.999755859375);
                }
            }
            else
            {
                    bank.Input_Weight_A_Standard.Set(0 );
                    bank.Input_Weight_B_Standard.Set(0.999755859375);

            }

            // Beam forming counts as enabled for every mode except Omni.
            internals.BeamFormingEnabled = (operationMode != BfOperationMode.Omni);
            internals.OmniOnBackMicrophone = omniOnBackMic;
        }
    }
}
