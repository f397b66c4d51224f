namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Settings of one system bank: enabled user commands, per-program volumes and thresholds, and
    /// the remote control setup. Volumes and Thresholds need at least 5 entries, SwitchToProgramEnabled 8.
    /// </summary>
    public class SystemBankMetadata
    {
        public int ProcessorId { get; set; }
        public int ProgramNumber { get; set; } = 1;
        public int[] Volumes { get; set; } = new int[5];
        public int[] Thresholds { get; set; } = { 63, 63, 63, 63, 63 };
        public bool VolumeUpEnabled { get; set; } = true;
        public bool VolumeDownEnabled { get; set; } = true;
        public bool ThresholdUpEnabled { get; set; } = true;
        public bool ThresholdDownEnabled { get; set; } = true;
        public bool CommandSetDefaultEnabled { get; set; } = true;
        public bool ActivateMicrophoneEnabled { get; set; } = true;
        public bool ActivateTeleCoilEnabled { get; set; } = true;
        public bool ActivateMicrophoneTeleCoilMixEnabled { get; set; } = true;
        /// <summary>Index n is program n; by default programs 1 to 4 can be switched to.</summary>
        public bool[] SwitchToProgramEnabled { get; set; } = { false, true, true, true, true, false, false, false };
        public bool UseLocalThreshold { get; set; } = true;
        public bool UseLocalVolume { get; set; } = true;
        public RemoteControlInterface RemoteControlInterface { get; set; } = RemoteControlInterface.Telecoil;
        public LateralConfiguration LateralConfiguration { get; set; } = LateralConfiguration.FactorySettings;
    }
}
