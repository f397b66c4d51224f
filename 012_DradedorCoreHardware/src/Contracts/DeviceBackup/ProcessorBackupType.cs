namespace Dradedor.Core.Hardware.Contracts.DeviceBackup
{
    /// <summary>
    /// The kinds of processor backup: a full one, or one for transferring to another processor.
    /// </summary>
    public enum ProcessorBackupType
    {
        /// <summary>
        /// Full.
        /// Contains every memory block that is read from the device.
        /// </summary>
        Full = 0,
        TransferProcessor = 1,
    }
}
