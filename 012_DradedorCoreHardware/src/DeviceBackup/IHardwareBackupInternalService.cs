/*
 * Internal extension of the hardware backup service that works on a HardwareSession as well as a
 * port. It finds a backup for a session, creates one with cancellation, and restores one using
 * both the port and the session.
 */
namespace Dradedor.Core.Hardware.DeviceBackup
{
    using System.Threading;
    using Dradedor.Core.CommonTypes;
    using Dradedor.Core.Hardware.Contracts.DeviceBackup;
    using Dradedor.Core.Hardware.Contracts.HardwareAccess;
    using Dradedor.Core.Hardware.HardwareAccess;

    internal interface IHardwareBackupInternalService : IHardwareBackupService
    {
        HardwareBackup FindBackup(HardwareSession hardwareSession);

        void RestoreBackup(IHardwarePort hardwarePort, HardwareSession hardwareSession, HardwareBackup backup);

        HardwareBackup CreateBackup(HardwareSession hardwareSession, CancellationToken cancellationToken);
    }
}
