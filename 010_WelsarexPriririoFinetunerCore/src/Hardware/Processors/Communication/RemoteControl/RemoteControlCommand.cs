namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl
{
    //Reference: SWS-WI-10001325-03 Section: REMOTE CONTROL COMMANDS
    public enum RemoteControlCommand : byte
    {
        VolumeUp                                = 0x10,
        VolumeDown                              = 0x11,
        /// <summary>
        /// Sensitivity up is 0x13 and down is 0x12, the opposite order to volume.
        /// </summary>
        SensitivityUp                           = 0x13,
        SensitivityDown                         = 0x12,
        SetVolumeAndSensitivityToDefaultValues  = 0x14,
        ActivateMicrophone                      = 0x15,
        ActivateTelecoil                        = 0x16,
        ActivateMicrophoneTelecoilMix           = 0x17,
        /// <summary>
        /// Programs 0 to 7 use consecutive codes, so program n is 0x18 + n; program 3 is 0x1B.
        /// </summary>
        SwitchToProgramNo0                      = 0x18,
        SwitchToProgramNo1                      = 0x19,
        SwitchToProgramNo2                      = 0x1A,
        SwitchToProgramNo3                      = 0x1B,
        SwitchToProgramNo4                      = 0x1C,
        SwitchToProgramNo5                      = 0x1D,
        SwitchToProgramNo6                      = 0x1E,
        SwitchToProgramNo7                      = 0x1F,
        EnableDisableMonitorOutput              = 0x0A,
        /// <summary>
        /// Codes 0x00 to 0x04 are control commands and not user settings.
        /// </summary>
        NoOperation                             = 0x00,
        UpdateAsicStatus                        = 0x01,
        NoOperationSync                         = 0x02,
        BlockDataTimeSlotPhases                 = 0x03,
        UnblockDataTimeSlotPhases               = 0x04
    }
}
