using System.Threading;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;

namespace Dradedor.Legacy.Core.Hardware.Contracts.DeviceBackup
{
    /// <summary>Contains all logic to manage hardware backups inside a hardware backup repository.</summary>
    public interface IHardwareBackupService
    {
        /// <summary>
        ///     Reads all data from the hardware that needs to be backed up and stores it inside a new hardware backup.<br />
        /// </summary>
        /// <param name="hardwareSession">The hardware to create a backup from.</param>
        /// <param name="cancellationToken">The cancel instance used to interrupt the operation when required.</param>
        /// <returns>The created hardware backup.</returns>
        HardwareBackup CreateBackup(IHardwareSession hardwareSession, CancellationToken cancellationToken);

        /// <summary>Writes a hardware backup back to the device.</summary>
        /// <param name="hardwareSession">The session to write the backup to.</param>
        /// <param name="backup">The backup to write to the device.</param>
        void RestoreBackup(IHardwareSession hardwareSession, HardwareBackup backup);

        /// <summary>
        /// Searches for the latest backup matching a type and device (revision and serial).
        /// </summary>
        /// <param name="hardwareSession">The hardware session to find the backup for.</param>
        /// <returns>The found backup, or null if nothing was found.</returns>
        HardwareBackup FindBackup(IHardwareSession hardwareSession);

        /// <summary>
        /// Searches for the latest backup matching a type and device (revision and serial), regardless of type.
        /// </summary>
        /// <param name="deviceInformation">The device information to find the backup for.</param>
        /// <returns>The found backup, or null if nothing was found.</returns>
        HardwareBackup FindBackup(IDeviceInformation deviceInformation);

        /// <summary>Removes the applicable backup from the backup repository.</summary>
        /// <param name="backup">The backup to remove.</param>
        void RemoveBackup(HardwareBackup backup);
    }
}
