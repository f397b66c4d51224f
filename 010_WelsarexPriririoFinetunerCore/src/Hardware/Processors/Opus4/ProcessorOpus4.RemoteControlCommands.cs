using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4
{
    public partial class ProcessorOpus4
    {
        /// <summary>
        /// Copies the remote control commands the system bank enables; a pair (up/down) counts as
        /// enabled when either direction is.
        /// </summary>
        private void ApplyEnabledRemoteControlCommands(IProcessorEnabledRemoteControlCommands enabledCommands)
        {
            // One flag covers both directions, so a bank that enables only volume up still reports
            // set-volume as enabled.
            enabledCommands.IsSetVolumeEnabled = SystemBankMetadata.VolumeUpEnabled || SystemBankMetadata.VolumeDownEnabled;
            enabledCommands.IsSetSensitivityEnabled = SystemBankMetadata.ThresholdUpEnabled || SystemBankMetadata.ThresholdDownEnabled;
            enabledCommands.IsSetVolumeAndSensitivityToDefaultValuesEnabled = SystemBankMetadata.CommandSetDefaultEnabled;
            enabledCommands.IsActivateMicrophoneEnabled = SystemBankMetadata.ActivateMicrophoneEnabled;
            enabledCommands.IsActivateTelecoilEnabled = SystemBankMetadata.ActivateTeleCoilEnabled;
            enabledCommands.IsActivateMicrophoneTelecoilMixEnabled = SystemBankMetadata.ActivateMicrophoneTeleCoilMixEnabled;
            // SwitchToProgramEnabled is indexed by program number 1 to 4 and index 0 is not read,
            // so the array needs at least five entries.
            enabledCommands.IsSwitchToProgramNo1Enabled = SystemBankMetadata.SwitchToProgramEnabled[1];
            enabledCommands.IsSwitchToProgramNo2Enabled = SystemBankMetadata.SwitchToProgramEnabled[2];
            enabledCommands.IsSwitchToProgramNo3Enabled = SystemBankMetadata.SwitchToProgramEnabled[3];
            enabledCommands.IsSwitchToProgramNo4Enabled = SystemBankMetadata.SwitchToProgramEnabled[4];
        }
    }
}
