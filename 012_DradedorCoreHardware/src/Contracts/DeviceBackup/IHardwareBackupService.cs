/*
 * Manages hardware backups against a connected port. It finds a backup by port or by processor
 * information, restores one onto a port, or removes it.
 */
namespace Dradedor.Core.Hardware.Contracts.DeviceBackup
{
    using HardwareAccess;
    using Dradedor.Core.CommonTypes;
    using Dradedor.Core.Hardware.Contracts.Processors;

    public interface IHardwareBackupService
    {
        void RestoreBackup(IHardwarePort hardwarePort, HardwareBackup backup);

        HardwareBackup FindBackup(IHardwarePort hardwarePort);

        HardwareBackup FindBackup(ProcessorInformation processorInformation);

        void RemoveBackup(HardwareBackup backup);
    }
}
