namespace Welsarex.Asgard.Backend.Models.Common
{
    /// <summary>
    /// Permission codes are stored in table Permission.
    /// Do NOT change their value. If a change is needed, the value must be added.
    /// </summary>
    public enum PermissionCode : int
    {
        /// <summary>
        /// Values group by range: 1-2 own roles, 1000s user management, 2000s device control, 3000s
        /// data and notifications.
        /// </summary>
        Self = 1,                                       // Open permissions for the user. Functionality to manage permissions for one self.
        Creator = 2,                                    // Creator permissions for the user.

        /// <summary>
        /// Keep new codes inside the range of their group; stored rows hold these numbers, so
        /// renumbering breaks existing data.
        /// </summary>
        ManageUserPermissions = 1000,                   // Functionality to manage permissions for other users - and request accept/reject permissions.
        EditUserData = 1001,                            // Functionality to see or edit the users data e.g. Name, phonenumber etc.

        /// <summary>
        /// The gaps between groups leave room to add codes without changing stored values.
        /// </summary>
        CanChangeVolume = 2000,                         // Functionality to change device volume.
        CanChangeSensitivity = 2001,                    // Functionality to change device sensitivity.
        CanChangeProgram = 2002,                        // Functionality to change device listening program.
        CanChangeMicMonitorMode = 2003,                 // Functionality to change device microphone monitoring mode.
        CanChangeInput = 2004,                          // Functionality to change device input.
        CanUseAudioStreaming = 2005,                    // Functionality to use audio streaming functions - between devices.
        IsController = 2006,                            // To identify a read-only device without remote controlling it.

        /// <summary>
        /// Sits at the start of the 3000 range with the notification codes, although it grants
        /// reading rather than alerts.
        /// </summary>
        ReadUserData = 3000,                            // Functions to read data other users e.g. devices. Only used if other permissions is granted.

        ReceiveBatteryLowNotifications = 3001,          // Functionality to receive notifications if the device battery is low.
        ReceiveRemoteControlChangeNotifications = 3002, // Functionality to receive notifications if changes are made on the device.
        ReceiveDeviceLostNotifications = 3003,          // Functionality to receive notifications if the device is lost or out of range.

        // Codes the app and the notifications use. The remote-control names the app uses for the
        // 2000s codes stand for those codes.
        ViewConnectPermissions = 1002,
        ModifyConnectPermissions = 1003,
        AllowView = 1004,
        AllowModify = 1005,
        PERMISSION_CAN_USE_GUARDIANS_MANAGING = 1006,
        PERMISSION_CAN_USE_GUARDIANS_MANAGING_PERMISSION_CHANGE = 1007,
        PERMISSION_CAN_SHARE_CONNECTION = 1008,

        PERMISSION_CAN_CONTROL_BABY_UNIT_VOLUME = CanChangeVolume,
        Mobile_Hearing_Aid_Volume = CanChangeVolume,
        VolumePermissionCode = CanChangeVolume,
        PERMISSION_CAN_CONTROL_BABY_UNIT_SENSITIVITY = CanChangeSensitivity,
        Mobile_Hearing_Aid_Sensitivity = CanChangeSensitivity,
        SensitivityPermissionCode = CanChangeSensitivity,
        PERMISSION_CAN_CONTROL_BABY_UNIT_PROGRAM = CanChangeProgram,
        Mobile_Hearing_Aid_Program_Selection = CanChangeProgram,
        ProgramPermissionCode = CanChangeProgram,
        PERMISSION_CAN_CONTROL_MIC_MONITOR_MODE = CanChangeMicMonitorMode,
        Mobile_Hearing_Aid_Microphone_Monitor = CanChangeMicMonitorMode,
        PERMISSION_CAN_CONTROL_BABY_UNIT_INPUT = CanChangeInput,
        Mobile_Hearing_Aid_Inputs = CanChangeInput,
        PERMISSION_CAN_USE_AUDIO_STREAMING = CanUseAudioStreaming,
        Mobile_Hearing_Aid_Audio_Streaming = CanUseAudioStreaming,
        RemoteProcessorControl = 2007,
        VolumeSensitiveMutePermissionCode = 2008,
        ActivatedPermissionCode = 2009,
        ActivatedStatusPermissionCode = 2010,
        // The demo user's device-control codes (its only caller): volume to audio streaming.
        ManageMedicalDeviceSlot1 = CanChangeVolume,
        ManageMedicalDeviceSlot2 = CanChangeSensitivity,
        ManageMedicalDeviceSlot3 = CanChangeProgram,
        ManageMedicalDeviceSlot4 = CanChangeMicMonitorMode,
        ManageMedicalDeviceSlot5 = CanChangeInput,
        ManageMedicalDeviceSlot6 = CanUseAudioStreaming,

        // Administration and assignment roles.
        IsUserAdministrator = 4000,
        IsDataAdministrator = 4001,
        ManageAssignments = 4002,
        UpdateMasterdata = 4003,
        CreateAssignment = 4004,
        UpdateAssignment = 4005,
        DeleteAssignment = 4006,
        TriggerAssignment = 4007,
        ReadAssignment = 4008,
        UpdateMasterdataTerm = 4103,
        CreateAssignmentTerm = 4104,
        DeleteAssignmentTerm = 4106,
        TriggerAssignmentTerm = 4107,

        // Processor service functions.
        ReadProcessorInformation = 5000,
        ModifyProcessorInformation = 5001,
        CancelCompletedAndInProgressJobs = 5002,
        InitiateBasicDataDigests = 5003,
        FetchBasicDataDigests = 5004,
        ModifyBasicDataDigests = 5005,
        InitiateHiprecDataDigests = 5006,
        ModifyHiprecDataDigests = 5007,
        RequestRemoteAssistance = 5008,
        ModifyIsobusDeviceDescriptions = 5009,
        PerformFirmwareUpdates = 5010,
        ReadLogFiles = 5011,
        ReadUserInformation = 5012
    }
}
