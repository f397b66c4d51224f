/*
 * Byte codes for processor remote control commands. Several naming schemes alias the same bytes,
 * so Enum.ToString or parsing on a shared value may yield any of its names.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl
{
    //Reference: SWS-WI-10001325-03 Section: REMOTE CONTROL COMMANDS
    public enum RemoteControlCommand : byte
    {
        VolumeUp                                = 0x10,
        VolumeDown                              = 0x11,
        /// <summary>
        /// Sensitivity codes run opposite to volume: up is 0x13 and down is 0x12.
        /// </summary>
        SensitivityUp                           = 0x13,
        SensitivityDown                         = 0x12,
        SetVolumeAndSensitivityToDefaultValues  = 0x14,
        ActivateMicrophone                      = 0x15,
        ActivateTelecoil                        = 0x16,
        ActivateMicrophoneTelecoilMix           = 0x17,
        /// <summary>
        /// Program switch codes are consecutive, with program n at 0x18 + n, so program 3 is 0x1B.
        /// </summary>
        SwitchToProgramNo0                      = 0x18,
        SwitchToProgramNo1                      = 0x19,
        SwitchToProgramNo2                      = 0x1A,
        SwitchToProgramNo3                      = 0x1B,
        SwitchToProgramNo4                      = 0x1C,
        SwitchToProgramNo5                      = 0x1D,
        SwitchToProgramNo6                      = 0x1E,
        SwitchToProgramNo7                      = 0x1F,
        /// <summary>
        /// Monitor output is set with 0x0A, while GET_MIC_MONITOR_ON_OFF reads it with 0x0D.
        /// </summary>
        EnableDisableMonitorOutput              = 0x0A,
        NoOperation                             = 0x00,
        UpdateAsicStatus                        = 0x01,
        NoOperationSync                         = 0x02,
        BlockDataTimeSlotPhases                 = 0x03,
        UnblockDataTimeSlotPhases               = 0x04,
        RequestForAsic = UpdateAsicStatus,
        RequestAsicStatus = UpdateAsicStatus,
        RemoteNone = NoOperation,
        RemoteVolumeProgramUpPress = VolumeUp,
        RemoteVolumeProgramDownPress = VolumeDown,
        RemoteVolumeProgramRightPress = SensitivityUp,
        RemoteVolumeProgramLeftPress = SensitivityDown,
        /// <summary>
        /// Codes 0x05 to 0x08 are new values that sit between the time-slot commands and 0x0A.
        /// </summary>
        RemoteVolumeProgramBothHigh = 0x05,
        RemoteSetToDefault = SetVolumeAndSensitivityToDefaultValues,
        InputMic1 = ActivateMicrophone,
        InputMic2 = ActivateTelecoil,
        InputMicBoth = ActivateMicrophoneTelecoilMix,
        SetInputMic = ActivateMicrophone,
        SetInputCoil = ActivateTelecoil,
        SetInputMicCoil = ActivateMicrophoneTelecoilMix,
        /// <summary>
        /// The Toggle and CHANGE_PROGRAM names cover programs 1 to 4 only; programs 0 and 5 to 7
        /// keep just their SwitchToProgramNo names.
        /// </summary>
        ToggleProgram1 = SwitchToProgramNo1,
        ToggleProgram2 = SwitchToProgramNo2,
        ToggleProgram3 = SwitchToProgramNo3,
        ToggleProgram4 = SwitchToProgramNo4,
        SetMonitorOutput = EnableDisableMonitorOutput,
        OtaModeOn = 0x06,
        OtaModeOff = 0x07,
        ReadStorage = 0x08,
        /// <summary>
        /// Stream start reuses the unblock code 0x04 and stream stop reuses the block code 0x03,
        /// and SET_STREAMING_ON/OFF share those bytes too.
        /// </summary>
        RemoteAudioStreamStart = UnblockDataTimeSlotPhases,
        RemoteAudioStreamStop = BlockDataTimeSlotPhases,
        INCREASE_VOLUME = VolumeUp,
        DECREASE_VOLUME = VolumeDown,
        INCREASE_SENSITIVITY = SensitivityUp,
        DECREASE_SENSITIVITY = SensitivityDown,
        SET_DEFAULT_VALUES = SetVolumeAndSensitivityToDefaultValues,
        CHANGE_PROGRAM_1 = SwitchToProgramNo1,
        CHANGE_PROGRAM_2 = SwitchToProgramNo2,
        CHANGE_PROGRAM_3 = SwitchToProgramNo3,
        CHANGE_PROGRAM_4 = SwitchToProgramNo4,
        CHANGE_INPUT_TO_MIC = ActivateMicrophone,
        /// <summary>
        /// LINE and AUX inputs take 0x20 and 0x21, just above the program block.
        /// </summary>
        CHANGE_INPUT_TO_LINE = 0x20,
        CHANGE_INPUT_TO_AUX = 0x21,
        SET_MIC_MONITOR_ON_OFF = EnableDisableMonitorOutput,
        GET_MIC_MONITOR_ON_OFF = 0x0D,
        SET_STREAMING_ON = RemoteAudioStreamStart,
        SET_STREAMING_OFF = RemoteAudioStreamStop,
        /// <summary>
        /// Custom volume slot n is read with 0x21 + n and written with 0x24 + n, so slot 2 is read
        /// with 0x23 and written with 0x26.
        /// </summary>
        GET_VOLUME_CUSTOM_1 = 0x22,
        GET_VOLUME_CUSTOM_2 = 0x23,
        GET_VOLUME_CUSTOM_3 = 0x24,
        SET_VOLUME_CUSTOM_1 = 0x25,
        SET_VOLUME_CUSTOM_2 = 0x26,
        SET_VOLUME_CUSTOM_3 = 0x27
    }
}
