/*
 * Holds the settings of a processor system bank: the program number, five volume and five
 * threshold values, user-control enable flags, eight program-switch flags, local-value switches,
 * the remote-control interface and the lateral configuration. The parameterless and processor-id
 * constructors keep the defaults from the property initializers. The bank constructor instead
 * reads every value from a SystemBankParameterSet, overwriting each element of the pre-sized
 * arrays.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class SystemBankMetadata
    {
        public int ProcessorId { get; set; }
        public int ProgramNumber { get; set; } = 1;
        public int[] Volumes { get; set; } = new int[5];
        /// <summary>
        /// Each instance gets its own arrays from these initializers. The bank constructor writes
        /// into them by index, so their sizes (5, 5 and 8) are the number of slots it fills.
        /// </summary>
        public int[] Thresholds { get; set; } = {63, 63, 63, 63, 63};

        public bool VolumeUpEnabled { get; set; } = true;
        public bool VolumeDownEnabled { get; set; } = true;
        public bool ThresholdUpEnabled { get; set; } = true;
        public bool ThresholdDownEnabled { get; set; } = true;
        public bool CommandSetDefaultEnabled { get; set; } = true;
        public bool ActivateMicrophoneEnabled { get; set; } = true;
        public bool ActivateTeleCoilEnabled { get; set; } = true;
        public bool ActivateMicrophoneTeleCoilMixEnabled { get; set; } = true;
        /// <summary>
        /// By default only programs 1 to 4 are switchable. Index 0 and indexes 5 to 7 start
        /// disabled.
        /// </summary>
        public bool[] SwitchToProgramEnabled { get; set; } = {false, true, true, true, true, false, false, false};
        public bool UseLocalThreshold { get; set; } = true;
        public bool UseLocalVolume { get; set; } = true;
        /// <summary>
        /// Telecoil is only the default for the first two constructors. The bank constructor always
        /// replaces it with a value derived from three bank flags.
        /// </summary>
        public RemoteControlInterface RemoteControlInterface { get; set; } =
            RemoteControlInterface.Telecoil;
        public LateralConfiguration LateralConfiguration { get; set; } =
            LateralConfiguration.FactorySettings;

        public SystemBankMetadata() { }

        public SystemBankMetadata(int processorId) { ProcessorId = processorId; }

        public SystemBankMetadata(ParameterSets.SystemBankParameterSet bank)
        {
            ProcessorId = bank.ProcessorId.Get();
            VolumeUpEnabled = bank.EnabledVolumeUp.Get();
            VolumeDownEnabled = bank.EnabledVolumeDown.Get();
            // The threshold flags are filled crosswise: ThresholdDownEnabled is read from
            // EnabledSensitivityUp, and ThresholdUpEnabled from EnabledSensitivityDown. Keep this
            // pairing when editing.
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

            // These three flags are reduced to a single RemoteControlInterface value by the table
            // below. They are not stored separately.
            var extCtrlModule = bank.UseExternalControlModule.Get();
            var extCtrlAllowed = bank.EnabledUserControl.Get();
            var extCtrlStoreChanges = bank.EnabledStoreRcChanges.Get();

            // The flags are taken as (allowed, module, store). (false, false, false) gives Off,
            // (true, false, true) gives Telecoil, and (true, true, true) gives WirelessModule.
            if (extCtrlAllowed == false &&
                extCtrlModule == false &&
                extCtrlStoreChanges == false)
            {
                RemoteControlInterface = RemoteControlInterface.Off;
            }
            else if (extCtrlAllowed == true &&
                     extCtrlModule == false &&
                     extCtrlStoreChanges == true)
            {
                RemoteControlInterface = RemoteControlInterface.Telecoil;
            }
            else if (extCtrlAllowed == true &&
                     extCtrlModule == true &&
                     extCtrlStoreChanges == true)
            {
                RemoteControlInterface = RemoteControlInterface.WirelessModule;
            }
            else
            {
                // Every other combination of the three flags also gives Off. Example: allowed =
                // true, module = true, store = false.
                RemoteControlInterface = RemoteControlInterface.Off;
            }

            // The bank's side value is cast straight to LateralConfiguration with no range check.
            LateralConfiguration = (LateralConfiguration) bank.Side.Get();
            ProgramNumber = bank.ProgramNumber.Get();
            // Overwrites the default of 0 in each volume slot and, below, the default of 63 in
            // each threshold slot.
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
