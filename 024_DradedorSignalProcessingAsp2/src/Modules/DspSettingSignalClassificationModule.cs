/*
 * Configures signal classification for one numbered setting: logging and fast flags,
 * classification input mixing, and whether classification or the ASIC drives program switching.
 * When switching is enabled, it also fills the reload-index table with a block of five bank
 * indices derived from the setting number. It then retunes wind-noise reduction, beamformer
 * thresholds and weights, and moves the standard (and, on Me1550, accessory) input weights to
 * input B. It depends on the defaults module having run, because it reads Input_Weight_D_Standard
 * and the Me1550 values in internals.
 */
using System;

using Dfys = Dradedor.SignalProcessing.Asp2.DspFixedPointFormats;
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.Utility;

namespace Dradedor.SignalProcessing.Asp2.Modules
{

internal class DspSettingSignalClassificationModule
{
    internal static void
    Assemble(Int32                                  settingNumber,
             DspSettingSignalClassificationMetadata       scMetadata,
             DspSystemDataLoggingMetadata                 sysDlMetadata,
             DspSettingInternals                                 internals,
             ParameterSets.DspSettingParameterSet                             bank)
    {
        // Local copies of flags that the rules below may force to false.
        Boolean dlEnabled               = scMetadata.Logging;
        Boolean scEnabled               = scMetadata.Switching;
        ScSwitchingMode scMode          = scMetadata.SwitchingMode;
        Boolean leaveWnrIndependent     = scMetadata.LeaveWnrIndependent;
        Boolean OnTelecoil              = scMetadata.OnTelecoil;
        Boolean OmniOnBackMicrophone    = internals.OmniOnBackMicrophone;
        Boolean Me1550NotOpus4          = internals.Me1550NotOpus4;
        Double  Me1550MicLevelForDai    = internals.Me1550MicLevelForDai_p;
        
        Boolean dataLoggingEnabledOverall = sysDlMetadata.OperationMode;

        // The system-wide logging switch takes precedence over the per-setting logging flag.
        if (!dataLoggingEnabledOverall)
        {
            dlEnabled = false;
        }
        // Setting 0 never uses classification switching, whatever the metadata says.
        if (settingNumber == 0)
        {
            scEnabled = false;
        }
        bank.Alg_ClassificationLogging.Set(dlEnabled);
        // The fast flag set here is replaced below whenever switching is enabled.
        bank.Alg_ClassificationFast.Set(scMetadata.Fast);
        bank.Alg_ClassificationHighSilence.Set(scMetadata.HighSilence); 

        // Signal classification mixing
        bank.ClassificationInput_Weight_A_Standard.Set(0.999755859375);
        bank.ClassificationInput_Weight_B_Standard.Set(0);   //00000000      //
        bank.ClassificationInput_Weight_C_Standard.Set(0);   //00000000      //
        bank.ClassificationInput_Weight_D_Standard.Set(0.999755859375);
        FloatComparer fc = new FloatComparer();
        // A zero standard D input weight, for example from TelecoilAlwaysOff or the Me1550 branch,
        // also removes D from classification; FloatComparer is used for the zero test.
        if (fc.Equal(bank.Input_Weight_D_Standard.Get(), 0))
        {
            bank.ClassificationInput_Weight_D_Standard.Set(0);   //00000000      //
        }
        if (!OnTelecoil)
        {
            bank.ClassificationInput_Weight_D_Standard.Set(0);   //00000000      //
        }
        // Moves the classification weight from A to B when the omni signal comes from the back
        // microphone.
        if (OmniOnBackMicrophone)
        {
            bank.ClassificationInput_Weight_A_Standard.Set(0);   //00000000      // *Dfys.W1_17.fmax
            bank.ClassificationInput_Weight_B_Standard.Set(0.999755859375);
        }
        if (Me1550NotOpus4)
        {
            if (!OmniOnBackMicrophone)
            {
                // Me1550MicLevelForDai is 0 or 100, so this gives 0 or the capped 0.999755859375.
                // The weight goes to whichever of A or B carries the omni signal.
                bank.ClassificationInput_Weight_A_Accessory.Set(Math.Min(0.999755859375, Me1550MicLevelForDai * 1e-2));
                bank.ClassificationInput_Weight_B_Accessory.Set(0);
            }
            else
            {
                bank.ClassificationInput_Weight_A_Accessory.Set(0);
                bank.ClassificationInput_Weight_B_Accessory.Set(Math.Min(0.999755859375, Me1550MicLevelForDai * 1e-2));
            }
        }

        // Signal classification's decision to command DSP program switching - if it is not, then ASIC commands it.
        bank.Alg_ClassificationSwitching.Set(scEnabled);
        // With classification not switching, the ASIC NR and TR flags are forced on.
        if (!scEnabled)
        {
            bank.Alg_AsicNr.Set(true); //00000001
            bank.Alg_AsicTr.Set(true); //00000001
        }

        // Settings 1 to 4 map to five consecutive indices starting at 5 * settingNumber. Setting 0
        // leaves the array empty, but switching is already off for it. Any other setting number
        // with switching enabled also leaves it empty, so the indexing below throws
        // IndexOutOfRangeException.
        int[] cspBankToUse = new int[0];
        switch (settingNumber)
        {
            case 1:
                cspBankToUse = new int[] {5, 6, 7, 8, 9};
                break;
            case 2:
                cspBankToUse = new int[] { 10, 11, 12, 13, 14 };
                break;
            case 3:
                cspBankToUse = new int[] { 15, 16, 17, 18, 19 };
                break;
            case 4:
                cspBankToUse = new int[] { 20, 21, 22, 23, 24 };
                break;
        }
        
        if (scEnabled)
        {
            if (scMetadata.SwitchForSilence)
                bank.SettingReloadIndices_Indices_SilenceOverdriveBackground_Silence.Set(settingNumber);
            else
                bank.SettingReloadIndices_Indices_SilenceOverdriveBackground_Silence.Set(255); //No switching
            bank.SettingReloadIndices_Indices_SilenceOverdriveBackground_Overdrive.Set(255); //No switching
            // For setting 2 this gives background 10, music 11, speaker 12, speech-plus-noise 13,
            // Reserved1 10 and Reserved2 14. Reserved1 repeats the background index.
            bank.SettingReloadIndices_Indices_SilenceOverdriveBackground_Background.Set(cspBankToUse[0]);

            bank.SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Music.Set(cspBankToUse[1]);
            bank.SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speaker.Set(cspBankToUse[2]);
            bank.SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speechplusnoise.Set(cspBankToUse[3]);

            bank.SettingReloadIndices_Indices_Reserved1Reserved2_Reserved1.Set(cspBankToUse[0]);
            bank.SettingReloadIndices_Indices_Reserved1Reserved2_Reserved2.Set(cspBankToUse[4]);

            // Aggressive mode turns fast classification off and every other mode turns it on,
            // replacing scMetadata.Fast.
            if (scMode == ScSwitchingMode.Aggressive)
            {
                bank.Alg_ClassificationFast.Set(false); //00000000
            }
            else
            {
                bank.Alg_ClassificationFast.Set(true); //00000001
            }
            // Both modes turn WNR on with a detection sensitivity of 10^-2. Aggressive damping is
            // 10^-0.6 ≈ 0.251, and the other modes use a value just under 1.
            if (!leaveWnrIndependent)
            {
                if (scMode == ScSwitchingMode.Aggressive)
                {
                    bank.Alg_Wnr.Set(true);     //00000001      //
                    bank.WindLowpassDamping.Set(Math.Pow(10, -0.6));    //00000135      // *Dfys.W1_17.fmax
                    bank.WindDetectionSensitivity.Set(Math.Pow(10, -2));   //0000028F      // *Dfys.W1_17.fmax
                }
                else
                {
                    bank.Alg_Wnr.Set(true);     //00000001      //
                    bank.WindLowpassDamping.Set(0.9999998807907104); //00007FF6      //
                    bank.WindDetectionSensitivity.Set(Math.Pow(10, -2));   //0000028F      // *Dfys.W1_17.fmax
                }
            }
            bank.Alg_Abfautopowpos.Set(false);//00000000

            // Replaces the -120 defaults for both activator thresholds.
            bank.AbfActivatorPowerThreshold.Set(-53); // dBSPL
            bank.AbfActivatorMiThreshold.Set(-90); // dBSPL
            
            // Front and back weights of 5/9 and 4/9 sum to 1.
            bank.BfFrontWeight.Set(0.5555555555555556);    //00004745      // *Dfys.W1_17.fmax
            bank.BfBackWeight .Set(0.4444444444444444);    //00003BA6      // *Dfys.W1_17.fmax

            bank.Input_Weight_A_Standard.Set(0);   //00000000      //
            // Standard input moves from A to B whatever OmniOnBackMicrophone is, and on Me1550 the
            // accessory weight follows it to B.
            bank.Input_Weight_B_Standard.Set(0.999755859375);
            if (Me1550NotOpus4)
            {
                bank.Input_Weight_A_Accessory.Set(0);   //00000000      //
                bank.Input_Weight_B_Accessory.Set(Math.Min(0.999755859375, Me1550MicLevelForDai * 1e-2));
            }
        }
    }

}

}
