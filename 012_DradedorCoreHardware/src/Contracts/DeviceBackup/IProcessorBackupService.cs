/*
 * Creates processor backups from a port, with cancellation, and restores, finds or removes them.
 * Lookup works by backup identity or by processor information, and removal works by identity
 * alone.
 */
namespace Dradedor.Core.Hardware.Contracts.DeviceBackup
{
    using System;
    using System.Threading;
    using HardwareAccess;
    using Dradedor.Core.Hardware.Contracts.Processors;

    public interface IProcessorBackupService
    {
        ProcessorBackup CreateBackup(IHardwarePort hardwarePort, CancellationToken cancellationToken);

        void RestoreBackup(IHardwarePort hardwarePort, ProcessorBackup backup);

        ProcessorBackup FindBackup(Guid backupIdentity);

        ProcessorBackup FindBackup(ProcessorInformation processorInformation);

        void RemoveBackup(Guid backupIdentity);
    }
}
