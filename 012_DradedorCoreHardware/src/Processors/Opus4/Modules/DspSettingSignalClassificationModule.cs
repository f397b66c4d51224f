/*
 * Fills the signal-classification part of one setting's parameter bank from classification
 * metadata, the system data-logging mode and shared setting internals. Classification flags and
 * input weights A to D are set first, and the D weight also depends on the Input_Weight_D_Standard
 * value already present in the bank. The effective switching decision then takes one of two paths.
 * Without switching, Alg_AsicNr and Alg_AsicTr are turned on. With switching, reload indices for
 * settings 1 to 4 are filled, and wind noise reduction, beamformer thresholds and input weights
 * A/B are overwritten with fixed values.
 */
using System;
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Hardware.Processors.Opus4.ParameterSets;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.Opus4.Modules
{
    internal class DspSettingSignalClassificationModule
    {
        /// <summary>
        /// Writes into bank in place. It throws ArgumentException only when switching stays on and
        /// settingNumber is not 1 to 4, and by then the flags and classification weights have
        /// already been written.
        /// </summary>
        internal static void Assemble(int settingNumber,
            DspSettingSignalClassificationMetadata signalClassificationMetadata,
            DspSettingInputExpanderMetadata inputExpanderMetadata,
            DspSystemDataLoggingMetadata dataLoggingMetadata,
            DspSettingInternals internals,
            DspSettingParameterSet bank)
        {
            // Classification logging follows the metadata only while system data logging is in
            // operation; otherwise it is forced off.
            if (dataLoggingMetadata.OperationMode)
            {
                bank.Alg_ClassificationLogging.Set(signalClassificationMetadata.Logging);
            }
            else
            {
                bank.Alg_ClassificationLogging.Set(false);
            }
            // Switching is written again below in every case, and Fast is written again whenever
            // switching stays on.
            bank.Alg_ClassificationSwitching.Set(signalClassificationMetadata.Switching);
            bank.Alg_ClassificationFast.Set(signalClassificationMetadata.Fast);
            bank.Alg_ClassificationHighSilence.Set(signalClassificationMetadata.HighSilence);

            bank.ClassificationInput_Weight_A_Standard.Set(0.999755859375);
            bank.ClassificationInput_Weight_B_Standard.Set(0.0);
            bank.ClassificationInput_Weight_C_Standard.Set(0.0);
            bank.ClassificationInput_Weight_D_Standard.Set(0.999755859375);

            var comparer = new FloatComparer(2.220446049250313e-16, FloatComparer.ComparisonMethod.Absolute, double.Epsilon);

            // This method never writes Input_Weight_D_Standard, so the value read here is whatever
            // earlier processing left in the bank. A value within the comparer's absolute
            // tolerance of zero counts as zero and clears the classification D weight.
            if (comparer.Equal(bank.Input_Weight_D_Standard.Get(), 0))
            {
                bank.ClassificationInput_Weight_D_Standard.Set(0.0);
            }

            if (!signalClassificationMetadata.OnTelecoil)
            {
                bank.ClassificationInput_Weight_D_Standard.Set(0.0);
            }

            // Moves the classification weight from A to B, which matches the A/B choice the wind
            // module makes when the omni signal is on the back microphone.
            if (internals.OmniOnBackMicrophone)
            {
                bank.ClassificationInput_Weight_A_Standard.Set(0.0);
                bank.ClassificationInput_Weight_B_Standard.Set(0.999755859375);
            }

            // Setting 0 never switches, so it never reaches the throw below.
            var switching = signalClassificationMetadata.Switching;
            if (settingNumber == 0) // default may not be allowed to switch
            {
                switching = false;
            }

            bank.Alg_ClassificationSwitching.Set(switching);
            if (!switching)
            {
                bank.Alg_AsicNr.Set(true);
                bank.Alg_AsicTr.Set(true);
            }
            else
            {
                int[] deltaIndices;

                // Each setting's indices start at 5 × settingNumber, so setting 2 gets 10 to 14.
                switch (settingNumber)
                {
                    case 1:
                        deltaIndices = new[] {5, 6, 7, 8, 9};
                        break;
                    case 2:
                        deltaIndices = new[] {10, 11, 12, 13, 14};
                        break;
                    case 3:
                        deltaIndices = new[] {15, 16, 17, 18, 19};
                        break;
                    case 4:
                        deltaIndices = new[] {20, 21, 22, 23, 24};
                        break;
                    default:
                        throw new ArgumentException(
                            $"This setting (number {settingNumber}) cannot be used for signal classification switching.");
                }

                // Silence either reloads this same setting or gets 255, the value Overdrive always
                // gets.
                if (signalClassificationMetadata.SwitchForSilence)
                {
                    bank.SettingReloadIndices_Indices_SilenceOverdriveBackground_Silence.Set(settingNumber);
                }
                else
                {
                    bank.SettingReloadIndices_Indices_SilenceOverdriveBackground_Silence
                        .Set(255);
                }

                bank.SettingReloadIndices_Indices_SilenceOverdriveBackground_Overdrive
                    .Set(255);

                // For setting 2, Background and Reserved1 get 10, Music gets 11, Speaker 12,
                // Speechplusnoise 13 and Reserved2 14.
                bank.SettingReloadIndices_Indices_SilenceOverdriveBackground_Background.Set(deltaIndices[0]);
                bank.SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Music.Set(deltaIndices[1]);
                bank.SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speaker.Set(deltaIndices[2]);
                bank.SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speechplusnoise.Set(deltaIndices[3]);

                bank.SettingReloadIndices_Indices_Reserved1Reserved2_Reserved1.Set(deltaIndices[0]);
                bank.SettingReloadIndices_Indices_Reserved1Reserved2_Reserved2.Set(deltaIndices[4]);

                // Only Normal mode clears Fast. Every other mode sets it, replacing the metadata
                // value written earlier.
                switch (signalClassificationMetadata.SwitchingMode)
                {
                    case ClassificationSwitchingMode.Normal:
                        bank.Alg_ClassificationFast.Set(false);
                        break;
                    default:
                        bank.Alg_ClassificationFast.Set(true);
                        break;
                }

                // Normal mode uses a damping of 10^-0.6 ≈ 0.251, the same value the wind module
                // uses for WnrMode.Strong. Sensitivity is 10^-2 = 0.01 in both branches.
                if (!signalClassificationMetadata.LeaveWnrIndependent)
                {
                    switch (signalClassificationMetadata.SwitchingMode)
                    {
                        case ClassificationSwitchingMode.Normal:
                            bank.Alg_Wnr.Set(true);
                            bank.WindLowpassDamping.Set(Math.Pow(10, -0.6));
                            bank.WindDetectionSensitivity.Set(Math.Pow(10, -2));
                            break;
                        // all other cases force WNR to mild
                        default:
                            bank.Alg_Wnr.Set(true);
                            bank.WindLowpassDamping.Set(0.9999998807907104);
                            bank.WindDetectionSensitivity.Set(Math.Pow(10, -2));
                            break;
                    }
                }

                // Override CASIC with Fixed Bank Parameters.
                bank.Alg_Abfautopowpos.Set(false);
                // The front and back weights sum to 1 (5/9 + 4/9). The input weights select B over
                // A, as the wind module's override branch does.
                bank.AbfActivatorPowerThreshold.Set(-53);
                bank.AbfActivatorMiThreshold.Set(-90);
                bank.BfFrontWeight.Set(0.5555555555555556);
                bank.BfBackWeight.Set(0.4444444444444444);
                bank.Input_Weight_A_Standard.Set(0.0);
                bank.Input_Weight_B_Standard.Set(0.999755859375);
            }
        }
    }
}
