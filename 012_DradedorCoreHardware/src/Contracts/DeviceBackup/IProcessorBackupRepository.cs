/*
 * Persists processor backups. They can be added, deleted by object or by identity, fetched by
 * identity, or fetched as the latest one for a processor's information.
 */
namespace Dradedor.Core.Hardware.Contracts.DeviceBackup
{
    using System;
    using Dradedor.Core.Hardware.Contracts.Processors;

    public interface IProcessorBackupRepository
    {
        void Add(ProcessorBackup backup);

        void Delete(ProcessorBackup backup);

        void Delete(Guid backupIdentity);

        ProcessorBackup FindLatest(ProcessorInformation processorInformation);

        ProcessorBackup Find(Guid backupIdentity);
    }
}
