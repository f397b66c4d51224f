namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner
{
    /// <summary>
    /// MedicalDeviceFailedToConnectError describes the different kinds of connect failures that can occur during communication with a medical device.
    /// </summary>
    public enum MedicalDeviceFailedToConnectError
    {
        /// <summary>
        /// Operation was canceled.
        /// </summary>
        OperationCanceled = 0,

        /// <summary>
        /// Device was not in reach or is powered off as a consequence a connection failed
        /// </summary>
        DeviceNotReachable = 1,

        /// <summary>
        /// The device is currently disabled and cannot be used.
        /// </summary>
        DeviceDisabled,

        /// <summary>
        /// The device is busy.
        /// </summary>
        DeviceBusy,
        NoConnection,
        WirelessRelayIsOccupied
    }
}
