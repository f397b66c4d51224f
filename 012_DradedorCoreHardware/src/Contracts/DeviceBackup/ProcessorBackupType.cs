namespace Dradedor.Core.Hardware.Contracts.DeviceBackup
{
    /// <summary>
    /// Only a full backup kind exists.
    /// </summary>
    public enum ProcessorBackupType
    {
        /// <summary>
        /// Full.
        /// Contains every memory block that is read from the device.
        /// </summary>
        Full = 0,
    }
}
