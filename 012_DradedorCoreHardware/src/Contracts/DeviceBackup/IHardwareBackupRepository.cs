/*
 * Stores hardware backups: it adds and deletes them and finds one by the identity of its processor
 * backup.
 */
namespace Dradedor.Core.Hardware.Contracts.DeviceBackup
{
    using System;
    using Dradedor.Core.CommonTypes;

    public interface IHardwareBackupRepository
    {
        void Add(HardwareBackup backup);

        void Delete(HardwareBackup backup);

        HardwareBackup FindByProcessorBackupIdentity(Guid processorBackupIdentity);
    }
}
