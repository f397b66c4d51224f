/*
 * Fills the beam-forming part of a DSP parameter bank from system-default metadata, beam-forming
 * metadata and a shared internals object. A hardware flag in internals picks one of two delay and
 * coefficient sets. Activation thresholds, algorithm mode, omni weights and microphone input
 * weights are then set in order, and later steps overwrite some earlier values. The order of steps
 * therefore matters. At the end, the resulting beam-forming and back-microphone state is written
 * back into internals.
 */
using System;

namespace Dradedor.SignalProcessing.Asp2.Modules
{
    using Dradedor.SignalProcessing.Asp2.Metadata;
    using Dradedor.SignalProcessing.Asp2.ParameterSets;

    internal class DspSettingBeamFormingModule
    {
       internal static void Assemble( DspSystemDefaultsMetadata systemDefaultsMetadata, DspSettingBeamFormingMetadata beamFormingMetadata, DspSettingInternals internals, DspSettingParameterSet bank)
        {
            bool opus3Legacy      = systemDefaultsMetadata.Opus3Legacy;
            BfOperationMode opmode  = beamFormingMetadata.OperationMode;

            // The front and back weights set in both branches are overwritten later for the
            // Adaptive and AutoAbf modes.
            if( internals.Me1550NotOpus4 == false )
            {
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

            bool bfAutoPowerActivationEnabled = beamFormingMetadata.AbfAutoPowPos;
            // The legacy flag forces auto power activation off, whatever the metadata says.
            if (opus3Legacy) bfAutoPowerActivationEnabled = false;
            bank.Alg_Abfautopowpos.Set( bfAutoPowerActivationEnabled );

            double diffPowPos = 0;
            // The power threshold is shifted down by this offset only when auto activation is on.
            if (bfAutoPowerActivationEnabled)
                diffPowPos = -29.04;

            BfAbfAutoLevelThreshold abfAutoLevelThreshold = beamFormingMetadata.AbfAutoLevelThreshold;

            bank.AbfActivatorPwrWeight.Set( 9.9999988079071045E-01 );
            // Each threshold is floored at -120. For example, Low with the offset gives
            // max(-119.04, -120) = -119.04, and Moderate gives -93.04. A value outside these three
            // cases leaves both thresholds untouched.
            switch (abfAutoLevelThreshold)
            {
            case BfAbfAutoLevelThreshold.Low:
                bank.AbfActivatorPowerThreshold.Set(Math.Max(-90.0 + diffPowPos, -120.0));
                bank.AbfActivatorMiThreshold.Set(-90.0);
                break;
            case BfAbfAutoLevelThreshold.Moderate:
                bank.AbfActivatorPowerThreshold.Set(Math.Max(-64.0 + diffPowPos, -120.0));
                bank.AbfActivatorMiThreshold.Set(-90.0);
                break;
            case BfAbfAutoLevelThreshold.High:
                bank.AbfActivatorPowerThreshold.Set(Math.Max(-53.0 + diffPowPos, -120.0));
                bank.AbfActivatorMiThreshold.Set(-90.0);
                break;
            }

            // This must run after the threshold switch, because Adaptive replaces the power
            // threshold chosen there with -120.
            switch (opmode) // Begin beamformingMode switch
            {
            case BfOperationMode.Omni:
                bank.Alg_Bf.Set(0);
                break;

            case BfOperationMode.Natural:
                bank.Alg_Bf.Set(1);
                bank.BfFrontWeight.Set(0.5555555555555556);
                bank.BfBackWeight.Set(0.4444444444444444);
                break;

            case BfOperationMode.Adaptive:
            case BfOperationMode.AutoAbf:
                bank.Alg_Bf.Set(2);
                bank.BfFrontWeight.Set( 0.9999998807907104);
                bank.BfBackWeight.Set(0);
                if (opmode == BfOperationMode.Adaptive)
                    bank.AbfActivatorPowerThreshold.Set(-120.0);
                break;
            }

            /// the weighting factor w equals to 10^(A/20) where A is the attenuation level
            ///   Omni Attenuation    Weight
            ///   [dB]                [-]
            ///        0              0.999998807907104
            ///       -2              0.794328212738037
            ///       -4              0.630957126617432
            ///       -6              0.501187205314636
            double omniAttDb = beamFormingMetadata.FbfOmniAttenuation_dB;
            // The weight grows past 1 for positive attenuation, so the clamp on the next line caps
            // it. For example, 0 dB gives 1.0, which is clamped to 0.9999998807907104.
            double omniWeight = Math.Pow(10, omniAttDb / 20);
            bank.FbfFrontWeightOmni.Set( Math.Min(omniWeight, 0.9999998807907104) );

            double abfOmniAttDb = beamFormingMetadata.AbfOmniAttenuation_dB;
            bank.AbfAbfToOmniVolumeCorrection.Set(abfOmniAttDb);
            // Legacy mode replaces both values just computed from metadata.
            if (opus3Legacy)
            {
                bank.FbfFrontWeightOmni.Set(0.5555555555555556);
                bank.AbfAbfToOmniVolumeCorrection.Set(-6.0206146240234375);
            }


            bool windNoiseReductionEnabled = internals.WindNoiseReductionEnabled;
            bool omniOnBackMic = beamFormingMetadata.OmniOnBackMic;
            // Only Omni without wind-noise reduction can feed input A. Every other case feeds
            // input B only.
            if ( (opmode == BfOperationMode.Omni) && (!windNoiseReductionEnabled) )
            {
                if (omniOnBackMic == false)
                {
                    bank.Input_Weight_A_Standard.Set(0.999755859375);
                    bank.Input_Weight_B_Standard.Set(0);
                }
                else
                {
                    bank.Input_Weight_A_Standard.Set(0);
                    bank.Input_Weight_B_Standard.Set(0.999755859375);
                }
            }
            else // ABF & FBF
            {
                bank.Input_Weight_A_Standard.Set(0);
                bank.Input_Weight_B_Standard.Set(0.999755859375);
            }

            // Scaled by 0.01 and capped at 0.999755859375. For example, 50 gives 0.5 and 120 is
            // capped.
            double micLevelSPL = internals.Me1550MicLevelForDai_p;
            // The accessory weights are set only on this hardware variant. Otherwise they keep
            // whatever value the bank already holds.
            if (internals.Me1550NotOpus4)
            {
                if ((opmode == BfOperationMode.Omni) && (!windNoiseReductionEnabled))
                {
                    if (omniOnBackMic == false)
                    {
                        bank.Input_Weight_A_Accessory.Set(Math.Min(0.999755859375, micLevelSPL * 0.01));
                        bank.Input_Weight_B_Accessory.Set(0);
                    }
                    else
                    {
                        bank.Input_Weight_A_Accessory.Set(0);
                        bank.Input_Weight_B_Accessory.Set(Math.Min(0.999755859375, micLevelSPL * 0.01));
                    }
                }
                else // ABF & FBF
                {
                    bank.Input_Weight_A_Accessory.Set(0);
                    bank.Input_Weight_B_Accessory.Set(Math.Min(0.999755859375, micLevelSPL * 0.01));
                }
            }

            // Omni is the only mode that counts as beam forming being disabled.
            internals.BeamFormingEnabled = (opmode != BfOperationMode.Omni);
            internals.OmniOnBackMicrophone = omniOnBackMic;
        }
    }
}
