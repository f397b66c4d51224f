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
        ReceiveDeviceLostNotifications = 3003           // Functionality to receive notifications if the device is lost or out of range.
    }
}
