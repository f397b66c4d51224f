using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Settings of one user control bank, in plain values rather than bit fields.
    /// </summary>
    public class SystemBankMetadata
    {
        /// <summary>
        /// Sets which processor this bank applies to.
        /// </summary>
        public int ProcessorId { get; set; } = 0;

        /// <summary>
        /// Get/set the program number of the bank, a value, 
        /// between 1 and 7 inclusive.
        /// </summary>
        public int ProgramNumber { get; set; } = 1;

        /// <summary>
        /// Get/set the 5 volume settings for the banks, where each 
        /// value is between 1 and 255 inclusive. 
        /// This array should contain 5 elements.
        /// </summary>
        public int[] Volumes { get; set; } = new int[5];

        /// <summary>
        /// Get/set the 5 threshold settings for the banks, where each
        /// value is between 1 and 255 inclusive.
        /// This array should contain 5 elements.
        /// </summary>
        public int[] Thresholds { get; set; } = new int[] { 63, 63, 63, 63, 63 };

        /// <summary>
        /// Get/set whether the volume up function should be enabled on 
        /// external control modules assigned to this bank.
        /// </summary>
        public bool VolumeUpEnabled { get; set; } = true;

        /// <summary>
        /// Get/set whether the volume down function should be enabled on 
        /// external control modules assigned to this bank.
        /// </summary>
        public bool VolumeDownEnabled { get; set; } = true;

        /// <summary>
        /// Get/set whether the Threshold (aka "sensitivity (aka AGC Threshold))"
        /// up function should be enabled on external control modules assigned 
        /// to this bank.
        /// Sensitivity = input dynamics.
        /// </summary>
        public bool ThresholdUpEnabled { get; set; } = true;

        /// <summary>
        /// Get/set whether the Threshold (aka "sensitivity (aka AGC Threshold))" 
        /// down function should be activated on external control modules
        /// assigned to this bank.
        /// Sensitivity = input dynamics.
        /// </summary>
        public bool ThresholdDownEnabled { get; set; } = true;

        /// <summary>
        /// Get/set whether the set default function should be activated on 
        /// external control modules assigned to this bank.
        /// </summary>
        public bool CommandSetDefaultEnabled { get; set; } = true;

        /// <summary>
        /// Get/set whether the activate microphone function should be activated 
        /// on external control modules assigned to this bank.
        /// </summary>
        public bool ActivateMicrophoneEnabled { get; set; } = true;

        /// <summary>
        /// Get/set whether the activate tele-coil function should be activated
        /// on external control modules assigned to this bank.
        /// </summary>
        public bool ActivateTeleCoilEnabled { get; set; } = true;

        /// <summary>
        /// Get/set whether the activate microphone/tele-coil mix function should 
        /// be activated on external control modules assigned to this bank.
        /// </summary>
        public bool ActivateMicrophoneTeleCoilMixEnabled { get; set; } = true;

        /// <summary>
        /// Get/set whether the switch to program function should be activated
        /// on external control modules assigned to this bank. Index = 
        /// program number. 
        /// This array should contain 8 elements.
        /// </summary>
        public bool[] SwitchToProgramEnabled { get; set; } = new bool[] {false, true, true, true, true, false, false, false } ;

        /// <summary>
        /// Get/set whether the adaptive threshold should be disabled.
        /// </summary>
        public bool UseLocalThreshold { get; set; } = true;

        /// <summary>
        /// Get/set whether the volume control should be disabled.
        /// </summary>
        public bool UseLocalVolume { get; set; } = true;

        public RemoteControlInterface RemoteControlInterface { get; set; } = RemoteControlInterface.Telecoil;

        public LateralConfiguration LateralConfiguration { get; set; } = LateralConfiguration.FactorySettings;

        /// <summary>
        /// Every other property keeps its default; only the processor is set.
        /// </summary>
        public SystemBankMetadata(int processorId)
        {
            ProcessorId = processorId;
        }

        /// <summary>
        /// Create a new metadata instance from a parameter bank. The 
        /// one that would be set is used, that is the active bank or
        /// the temporary bank.
        /// </summary>
        public SystemBankMetadata(SystemBankParameterSet bank)
        {
            // Copies each field out of the parameter set; the arrays keep their default lengths of
            // 5 and 8, so the set must supply exactly those entries.
            ProcessorId = bank.ProcessorId.Get();

            VolumeUpEnabled = bank.EnabledVolumeUp.Get();
            VolumeDownEnabled = bank.EnabledVolumeDown.Get();
            ThresholdDownEnabled = bank.EnabledSensitivityUp.Get();
            ThresholdUpEnabled = bank.EnabledSensitivityDown.Get();
            CommandSetDefaultEnabled = bank.SetToDefaultVolumeAndSensitivity.Get();
            ActivateMicrophoneEnabled = bank.ActivateMicrophone.Get();
            ActivateTeleCoilEnabled = bank.ActivateTelecoil.Get();
            ActivateMicrophoneTeleCoilMixEnabled = bank.ActivateMicrophoneTelecoilMix.Get();
            SwitchToProgramEnabled[0] = bank.SwitchToProgram0.Get();
            SwitchToProgramEnabled[1] = bank.SwitchToProgram1.Get();
            SwitchToProgramEnabled[2] = bank.SwitchToProgram2.Get();
            SwitchToProgramEnabled[3] = bank.SwitchToProgram3.Get();
            SwitchToProgramEnabled[4] = bank.SwitchToProgram4.Get();
            SwitchToProgramEnabled[5] = bank.SwitchToProgram5.Get();
            SwitchToProgramEnabled[6] = bank.SwitchToProgram6.Get();
            SwitchToProgramEnabled[7] = bank.SwitchToProgram7.Get();
            UseLocalThreshold = bank.UseLocalAgcThreshold.Get();
            UseLocalVolume = bank.UseLocalVolume.Get();

            // The three flags below are folded into one interface choice.
            bool externalControlModule = bank.UseExternalControlModule.Get();
            bool userControl = bank.EnabledUserControl.Get();
            bool activateTc = bank.EnabledStoreRcChanges.Get();

            // Only two combinations besides all-false are recognised: user control and store flag
            // without the module gives Telecoil, all three set gives WirelessModule. Any other mix
            // falls back to Off, so the mapping does not round-trip for those mixes.
            if (userControl == false && externalControlModule == false && activateTc == false)
                RemoteControlInterface = RemoteControlInterface.Off;
            else if (userControl == true && externalControlModule == false && activateTc == true)
                RemoteControlInterface = RemoteControlInterface.Telecoil;
            else if (userControl && externalControlModule && activateTc)
                RemoteControlInterface = RemoteControlInterface.WirelessModule;
            else
                RemoteControlInterface = RemoteControlInterface.Off;

            // Direct cast of the raw side value; a value with no matching member is kept as an
            // unnamed enum value, not rejected.
            LateralConfiguration = (LateralConfiguration)bank.Side.Get();

            ProgramNumber = bank.ProgramNumber.Get();
            Volumes[0] = bank.VolumeBank0.Get();
            Volumes[1] = bank.VolumeBank1.Get();
            Volumes[2] = bank.VolumeBank2.Get();
            Volumes[3] = bank.VolumeBank3.Get();
            Volumes[4] = bank.VolumeBank4.Get();
            Thresholds[0] = bank.AgcThreshold0.Get();
            Thresholds[1] = bank.AgcThreshold1.Get();
            Thresholds[2] = bank.AgcThreshold2.Get();
            Thresholds[3] = bank.AgcThreshold3.Get();
            Thresholds[4] = bank.AgcThreshold4.Get();
        }
    }
}
