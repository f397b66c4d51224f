/*
 * Creates, finds, restores and deletes full processor backups in a repository, keyed by a Guid
 * identity. Each operation that takes a port opens a hardware session, passes it to the session
 * overload, and disposes it when that call returns. The hardware backup service calls the session
 * overloads so that it can share one session.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Contracts.DeviceBackup;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.HardwareAccess;
using Dradedor.Core.Hardware.Processors;
using System;
using System.Threading;

namespace Dradedor.Core.Hardware.DeviceBackup
{
    internal class ProcessorBackupService : IProcessorBackupInternalService, IProcessorBackupService
    {
        private readonly IProcessorBackupRepository processorBackupRepository;
        private readonly IHardwareAccessInternalController hardwareAccessInternalController;

        public ProcessorBackupService(IProcessorBackupRepository processorBackupRepository,
            IHardwareAccessInternalController hardwareAccessInternalController)
        {
            this.processorBackupRepository = processorBackupRepository;
            this.hardwareAccessInternalController = hardwareAccessInternalController;
        }

        /// <summary>
        /// Deletes by identity only; hardware records that refer to this identity are handled by
        /// the caller.
        /// </summary>
        public void RemoveBackup(Guid backupIdentity)
        {
            processorBackupRepository.Delete(backupIdentity);
        }

        public ProcessorBackup CreateBackup(IHardwarePort hardwarePort, CancellationToken cancellationToken)
        {
            using (var hardwareSession = hardwareAccessInternalController.GetHardwareSession(hardwarePort))
            {
                return CreateBackup(hardwareSession, cancellationToken);
            }
        }
        
        /// <summary>
        /// Throws if no processor is connected. Otherwise it reads a full backup from the
        /// processor, which the cancellation token can stop, and stores it before returning it.
        /// </summary>
        public ProcessorBackup CreateBackup(HardwareSession hardwareSession, CancellationToken cancellationToken)
        {
            CheckHardwareAvailability(hardwareSession);

            var processor = hardwareSession.GetProcessor();
            var processorBackup = processor.CreateBackup(ProcessorBackupType.Full, cancellationToken);
            processorBackupRepository.Add(processorBackup);
            
            return processorBackup;
        }

        public ProcessorBackup FindBackup(Guid backupIdentity)
        {
            return processorBackupRepository.Find(backupIdentity);
        }
        
        /// <summary>
        /// The repository decides which backup counts as latest for this processor information; the
        /// caller treats null as no backup.
        /// </summary>
        public ProcessorBackup FindBackup(ProcessorInformation processorInformation)
        {
            return processorBackupRepository.FindLatest(processorInformation);
        }

        public void RestoreBackup(IHardwarePort hardwarePort, ProcessorBackup backup)
        {
            using (var hardwareSession = hardwareAccessInternalController.GetHardwareSession(hardwarePort))
            {
                RestoreBackup(hardwareSession, backup);
            }
        }

        /// <summary>
        /// Uses the caller's session without opening or closing one, and restores the backup to the
        /// processor that session reports.
        /// </summary>
        public void RestoreBackup(HardwareSession hardwareSession, ProcessorBackup processorBackup)
        {
            var processor = hardwareSession.GetProcessor();
            processor.RestoreBackup(processorBackup);
        }

        private void CheckHardwareAvailability(HardwareSession hardwareSession)
        {
            if (hardwareSession.GetProcessor() == null) throw new InvalidOperationException("No processor is connected");
        }
    }
}
