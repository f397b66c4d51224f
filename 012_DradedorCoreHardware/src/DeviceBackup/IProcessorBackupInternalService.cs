/*
 * Internal extension of the processor backup service whose create and restore calls take a
 * HardwareSession instead of a port. Creating a backup can still be cancelled.
 */
namespace Dradedor.Core.Hardware.DeviceBackup
{
    using System.Threading;
    using Dradedor.Core.CommonTypes;
    using Dradedor.Core.Hardware.Contracts.DeviceBackup;
    using Dradedor.Core.Hardware.HardwareAccess;

    internal interface IProcessorBackupInternalService : IProcessorBackupService
    {
        ProcessorBackup CreateBackup(HardwareSession hardwareSession, CancellationToken cancellationToken);

        void RestoreBackup(HardwareSession hardwareSession, ProcessorBackup processorBackup);
    }
}
