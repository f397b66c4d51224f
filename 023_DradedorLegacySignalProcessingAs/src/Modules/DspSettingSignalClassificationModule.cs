/*
 * Configures signal classification for one setting. It decides whether classification logging and
 * automatic switching may run and derives the classification input weights. When switching is on,
 * it also writes the reload indices and the wind noise, beamformer and input-weight parameters
 * that switching needs. It builds on earlier steps: the bank fields and Me1550 internals written
 * by DspSettingDefaultsModule, and the OmniOnBackMicrophone flag in internals. settingNumber
 * decides both whether switching is allowed (setting 0 never switches) and which block of five
 * reload indices is used.
 */
using System;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    // -------------------------------------------------------------------------
    // DSP setting signal classification module
    // -------------------------------------------------------------------------    
    internal class DspSettingSignalClassificationModule
    {
        // ---------------------------------------------------------------------
        // MEMBER FUNCTIONS
        // ---------------------------------------------------------------------
        internal static void Assemble(int settingNumber,
                                      DspSettingSignalClassificationMetadata scMetadata,
                                      DspSystemDataLoggingMetadata sysDlMetadata,
                                      DspSettingInternals internals,
                                      DspSettingParameterSet bank)
        {
            // Read some data
            bool logging = scMetadata.Logging;
            bool switching = scMetadata.Switching;
            ScSwitchingMode switchingMode = scMetadata.SwitchingMode;
            bool leaveWnrIndependent = scMetadata.LeaveWnrIndependent;
            bool tcActive = scMetadata.OnTelecoil;
            // The internals flags and the mic level are only read here. The modules that fill them
            // must already have run for this setting.
            bool omniOnBm = internals.OmniOnBackMicrophone;
            bool me1550NotOpus4 = internals.Me1550NotOpus4;
            double me1550MicLevelForDai_p = internals.Me1550MicLevelForDai_p;
            bool dlOperationMode = sysDlMetadata.OperationMode;

            // If datalogging is off, then datalogging algorithm will not run
            if (dlOperationMode == false)
            {
                // When datalogging is off in the system bank, it overrides the setting's logging
                // request.
                logging = false;
            }

            // You cannot switch in A1 (hardcoded constraint)
            if (settingNumber == 0)
            {
                switching = false;
            }

            // Algorithm switches and required input signals
            bank.Alg_ClassificationLogging.Set(logging);
            // Fast is taken from metadata here, but it is overwritten below whenever switching is
            // enabled.
            bank.Alg_ClassificationFast.Set(scMetadata.Fast);
            bank.Alg_ClassificationHighSilence.Set(scMetadata.HighSilence);

            // Input weights (signals to be used in DL algorithm)
            bank.ClassificationInput_Weight_A_Standard.Set(0.999755859375);  //2^(-0.0004578)
            // The standard classification weights are reset here, discarding the values
            // DspSettingDefaultsModule wrote, and are then reduced by the checks that follow.
            bank.ClassificationInput_Weight_B_Standard.Set(0.0);
            bank.ClassificationInput_Weight_C_Standard.Set(0.0);            
            bank.ClassificationInput_Weight_D_Standard.Set(0.999755859375);  //2^(-0.0004578)

            FloatComparer fc = new FloatComparer(2.220446049250313e-16, 
                                                 FloatComparer.ComparisonMethod.Relative, 
                                                 Double.Epsilon);

            // Input D is dropped from classification in two cases. One is when its standard input
            // weight is already zero, as DspSettingDefaultsModule sets it for TelecoilAlwaysOff or
            // on Me1550. The other is when the setting is not on telecoil.
            if (fc.Equal(bank.Input_Weight_D_Standard.Get(), 0.0))
            {
                bank.ClassificationInput_Weight_D_Standard.Set(0.0);
            }
            if (tcActive == false)
            {
                bank.ClassificationInput_Weight_D_Standard.Set(0.0);
            }
            if (omniOnBm)
            {
                // With omni on the back microphone, classification listens on input B instead of
                // A.
                bank.ClassificationInput_Weight_A_Standard.Set(0.0);
                bank.ClassificationInput_Weight_B_Standard.Set(0.999755859375);
            }
            if (me1550NotOpus4)
            {
                if (omniOnBm == false)
                {
                    // The accessory weight is capped by both the standard weight and the stored
                    // mic level in percent. Example: a level of 100 gives min(0.99976, 1.0) =
                    // 0.99976, and a level of 0 (DAI-only mixing) gives 0.
                    bank.ClassificationInput_Weight_A_Accessory.Set(Math.Min(bank.ClassificationInput_Weight_A_Standard.Get(),0.01 * me1550MicLevelForDai_p));
                    bank.ClassificationInput_Weight_B_Accessory.Set(0.0);                  
                }
                else
                {
                    bank.ClassificationInput_Weight_A_Accessory.Set(0.0);
                    bank.ClassificationInput_Weight_B_Accessory.Set(Math.Min(bank.ClassificationInput_Weight_B_Standard.Get(),0.01 * me1550MicLevelForDai_p));                     
                }
            }                             

            // Switching feature
            bank.Alg_ClassificationSwitching.Set(switching);
            // Without switching, ASIC NR and TR are forced on. This matches the non-factory
            // defaults.
            if (switching == false)
            {
                bank.Alg_AsicNr.Set(true);
                bank.Alg_AsicTr.Set(true);
            }

            // Contents in MU1
            int[] contents = new int[0];
            // contents stays empty for setting 0 and for numbers above 4. The switching branch
            // indexes it directly, so switching needs a setting from 1 to 4; setting 0 was already
            // excluded above.
            switch (settingNumber)
            {
                case 1: //Reload indices for setting 1 -> MU1 MU5-9
                    // Each setting n from 1 to 4 gets the five consecutive indices 5n to 5n+4.
                    contents = new int[] { 5, 6, 7, 8, 9 };
                    break;
                case 2: //Reload indices for setting 2 -> MU1 MU10-14
                    contents = new int[] { 10, 11, 12, 13, 14 };
                    break;
                case 3: //Reload indices for setting 3 -> MU1 MU15-19
                    contents = new int[] { 15, 16, 17, 18, 19 };
                    break;
                case 4: //Reload indices for setting 4 -> MU1 MU20-24
                    contents = new int[] { 20, 21, 22, 23, 24 };
                    break;
            }

            // Swap according to fitting settings
            if (switching == true)
            {
                // If switch for silence
                if (scMetadata.SwitchForSilence)
                {
                    // When SwitchForSilence is set, Silence reloads the current setting itself.
                    bank.SettingReloadIndices_Indices_SilenceOverdriveBackground_Silence.Set(settingNumber);
                }
                else
                {
                    bank.SettingReloadIndices_Indices_SilenceOverdriveBackground_Silence.Set(255);
                } 
                bank.SettingReloadIndices_Indices_SilenceOverdriveBackground_Overdrive.Set(255);
                // Example for setting 2: Background and Reserved1 get 10, Music 11, Speaker 12,
                // Speech+noise 13 and Reserved2 14.
                bank.SettingReloadIndices_Indices_SilenceOverdriveBackground_Background.Set(contents[0]);
                bank.SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Music.Set(contents[1]);
                bank.SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speaker.Set(contents[2]);
                bank.SettingReloadIndices_Indices_MusicSpeakerSpeechplusnoise_Speechplusnoise.Set(contents[3]);
                bank.SettingReloadIndices_Indices_Reserved1Reserved2_Reserved1.Set(contents[0]);
                bank.SettingReloadIndices_Indices_Reserved1Reserved2_Reserved2.Set(contents[4]); 
                // If the user selects mode aggressive, then disable fast.
                if (switchingMode == ScSwitchingMode.Aggressive)
                {
                    // The switching mode decides the fast bit, replacing the scMetadata.Fast value
                    // written above.
                    bank.Alg_ClassificationFast.Set(false);  // fast-bit is set subsequently in DSP Program
                }
                else
                {
                    bank.Alg_ClassificationFast.Set(true); 
                }

                // Set wind noise reduction parameters here
                // If wind noise reduction is NOT independent, alter parameters
                if (leaveWnrIndependent == false)
                {
                    if (switchingMode == ScSwitchingMode.Aggressive)
                    {
                        bank.Alg_Wnr.Set(true);
                        // Aggressive damping is 10^(-0.6), about 0.251, while the other mode uses
                        // 1 - 2^(-21). Detection sensitivity is 0.01 in both modes.
                        bank.WindLowpassDamping.Set(System.Math.Pow(10.0,-0.6));
                        bank.WindDetectionSensitivity.Set(System.Math.Pow(10.0, -2.0));
                    }
                    else
                    {
                        bank.Alg_Wnr.Set(true);
                        bank.WindLowpassDamping.Set(0.9999998807907104);
                        bank.WindDetectionSensitivity.Set(System.Math.Pow(10.0, -2.0));
                    }
                }

                // Automatic ABF activation
                bank.Alg_Abfautopowpos.Set(false);                                  
                // These thresholds replace the -120 defaults, and automatic ABF power positioning
                // stays off.
                bank.AbfActivatorPowerThreshold.Set(-53.0);     
                bank.AbfActivatorMiThreshold.Set(-90.0);        

                // Forward (bw) back (bw) coefficients
                bank.BfFrontWeight.Set(0.5555555555555556);
                // The front and back weights are 5/9 and 4/9, so they sum to one.
                bank.BfBackWeight.Set(0.4444444444444444);   

                // Omni (non-abf) mode:
                bank.Input_Weight_A_Standard.Set(0.0);            
                // Switching moves the signal-path input from A to B. The classification weights
                // set earlier are not touched here. On Me1550, the B accessory weight is capped by
                // the mic level, as above.
                bank.Input_Weight_B_Standard.Set(0.999755859375); //  = 2^(-0.0004578)
                if (me1550NotOpus4)
                {
                    bank.Input_Weight_A_Accessory.Set(0.0);            
                    bank.Input_Weight_B_Accessory.Set(Math.Min(bank.Input_Weight_B_Standard.Get(),0.01 * me1550MicLevelForDai_p));                                          
                }
            }
        }
    } 
}
