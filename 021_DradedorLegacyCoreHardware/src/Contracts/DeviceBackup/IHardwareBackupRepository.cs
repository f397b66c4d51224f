using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;

namespace Dradedor.Legacy.Core.Hardware.Contracts.DeviceBackup
{
    /// <summary>An interface for the hardware backup repository.</summary>
    public interface IHardwareBackupRepository
    {
        /// <summary>Adds hardware backup to the repository.</summary>
        /// <param name="backup">The hardware backup to add.</param>
        void Add(HardwareBackup backup);

        /// <summary>Removes the hardware backup from the repository.</summary>
        /// <param name="backup">The hardware backup to remove.</param>
        void Delete(HardwareBackup backup);

        /// <summary>
        ///     Returns the latest hardware backup of a certain type inside the repository matching a certain device.<br />
        /// </summary>
        /// <param name="deviceInformation">
        ///     The backups of devices with the same serial number and revision will be found. When this
        ///     is <code>null</code>, an exception will be thrown.
        /// </param>
        /// <param name="backupType">
        ///     Only backups of the specified type will be searched for. When this is <code>null</code>,
        ///     an exception will be thrown.
        /// </param>
        /// <returns>The latest hardware backup, or <code>null</code> if nothing is found.</returns>
        HardwareBackup FindLatest(IDeviceInformation deviceInformation, ProcessorBackupType backupType);

        /// <summary>
        ///     Returns the latest hardware backup inside the repository matching a certain device, regardless of type.
        /// </summary>
        /// <param name="deviceInformation">
        ///     The backups of devices with the same serial number and revision will be found. When this
        ///     is <code>null</code>, an exception will be thrown.
        /// </param>
        /// <returns>The latest hardware backup, or <code>null</code> if nothing is found.</returns>
        HardwareBackup FindLatest(IDeviceInformation deviceInformation);

        /// <summary>Checks whether the given device has a backup inside the repository.</summary>
        /// <param name="deviceInformation">
        ///     The backups of devices with the same serial number and revision will be considered. When this
        ///     is <code>null</code>, an exception will be thrown.
        /// </param>
        /// <returns>True when there is a backup for the device, false if not.</returns>
        bool ContainsBackup(IDeviceInformation deviceInformation);
    }
}
