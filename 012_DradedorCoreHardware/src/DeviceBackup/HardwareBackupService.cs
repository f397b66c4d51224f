/*
 * Combines a processor backup with the data of an attached processor coil into one hardware
 * backup, and restores both. Every operation goes through the processor backup service for the
 * processor part, while this class keeps its own repository of hardware backups that are linked by
 * the processor backup's identity. When restoring, coil firmware is written first, and only if the
 * connected coil matches the coil recorded in the backup. The processor backup is restored after
 * that. Firmware images are decrypted with the key store registered under the name "Firmware".
 */
using Dradedor.Core.Hardware.Contracts.DeviceBackup;
using Dradedor.Core.Hardware.Contracts.FirmwareUpdate;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.FirmwareUpdate;
using Dradedor.Core.Hardware.HardwareAccess;
using Dradedor.Core.Utility.Common.KeyManagement;
using System;
using System.Linq;
using System.Threading;
using Unity;

namespace Dradedor.Core.Hardware.DeviceBackup
{
    internal class HardwareBackupService : IHardwareBackupInternalService, IHardwareBackupService
    {
        /// <summary>
        /// Stores hardware backup records, each of which points to a processor backup through its
        /// identity.
        /// </summary>
        private readonly IHardwareBackupRepository backupRepository;
        private readonly IFirmwareRepository firmwareRepository;
        private readonly IKeyStore keyStore;
        private readonly IHardwareAccessInternalController hardwareAccessInternalController;
        private readonly IProcessorBackupInternalService processorBackupInternalService;

        /// <summary>
        /// The key store is resolved by the Unity registration named "Firmware", the same one the
        /// firmware update service uses.
        /// </summary>
        public HardwareBackupService(IHardwareBackupRepository backupRepository,
            IFirmwareRepository firmwareRepository,
            IHardwareAccessInternalController hardwareAccessInternalController,
            IProcessorBackupInternalService processorBackupInternalService,
            [Dependency("Firmware")] IKeyStore keyStore) 
        {
            this.hardwareAccessInternalController = hardwareAccessInternalController;
            this.backupRepository = backupRepository;
            this.firmwareRepository = firmwareRepository;
            this.processorBackupInternalService = processorBackupInternalService;
            this.keyStore = keyStore;
        }

        /// <summary>
        /// Deletes the hardware record first and then the processor backup it refers to, so no
        /// stored record is left pointing at a missing processor backup.
        /// </summary>
        public void RemoveBackup(HardwareBackup backup)
        {
            backupRepository.Delete(backup);
            processorBackupInternalService.RemoveBackup(backup.ProcessorBackupIdentity);
        }

        /// <summary>
        /// Saves the processor backup first, then creates the hardware record that wraps its
        /// identity together with the coil information.
        /// </summary>
        public HardwareBackup CreateBackup(HardwareSession hardwareSession,
            CancellationToken cancellationToken)
        {
            var processorBackup = processorBackupInternalService.CreateBackup(hardwareSession, cancellationToken);
            return CreateHardwareBackup(hardwareSession, processorBackup);
        }

        /// <summary>
        /// Opens a session only for the lookup; the using block disposes it before the result
        /// reaches the caller.
        /// </summary>
        public HardwareBackup FindBackup(IHardwarePort hardwarePort)
        {
            using (var hardwareSession = hardwareAccessInternalController.GetHardwareSession(hardwarePort))
            {
                return FindBackup(hardwareSession);
            }
        }

        public HardwareBackup FindBackup(HardwareSession hardwareSession)
        {
            // Throws before the processor is read, so the next line never works on a missing
            // processor.
            CheckHardwareAvailability(hardwareSession);

            var processor = hardwareSession.GetProcessor();
            return FindBackup(processor.Information);
        }

        /// <summary>
        /// Only the latest processor backup for this processor is considered; the result is null
        /// when none exists, and it can also be null if no hardware record has that identity.
        /// </summary>
        public HardwareBackup FindBackup(ProcessorInformation processorInformation)
        {
            var latestProcessorBackup = ((IProcessorBackupService)processorBackupInternalService).FindBackup(processorInformation);
            return latestProcessorBackup != null ? backupRepository.FindByProcessorBackupIdentity(latestProcessorBackup.Identity) : null;
        }

        /// <summary>
        /// The coil is written in a session of its own that is closed before the processor service
        /// opens another session on the same port to restore the processor.
        /// </summary>
        public void RestoreBackup(IHardwarePort hardwarePort, HardwareBackup backup)
        {
            var processorBackup = ((IProcessorBackupService) processorBackupInternalService).FindBackup(backup.ProcessorBackupIdentity);

            if (CanRestoreCoil(hardwarePort, backup))
            {
                var coilFirmware = GetCoilFirmware(hardwarePort, backup, processorBackup);
                using (var hardwareSession = hardwareAccessInternalController.GetHardwareSession(hardwarePort))
                {
                    WriteCoilFirmware(coilFirmware, hardwareSession);
                }
            }

            ((IProcessorBackupService)processorBackupInternalService).RestoreBackup(hardwarePort, processorBackup);
        }

        /// <summary>
        /// Works in the caller's session, and the caller disposes it; the coil is still written
        /// before the processor is restored.
        /// </summary>
        public void RestoreBackup(IHardwarePort hardwarePort, HardwareSession hardwareSession, HardwareBackup backup) 
        {
            var processorBackup = ((IProcessorBackupService)processorBackupInternalService).FindBackup(backup.ProcessorBackupIdentity);

            if (CanRestoreCoil(hardwarePort, backup))
            {
                var coilFirmware = GetCoilFirmware(hardwarePort, backup, processorBackup);
                WriteCoilFirmware(coilFirmware, hardwareSession);
            }

            processorBackupInternalService.RestoreBackup(hardwareSession, processorBackup);
        }

        private void WriteCoilFirmware(Firmware coilFirmware, HardwareSession hardwareSession)
        {
            // The factory chooses a writer from the firmware type; the writer decrypts the image
            // with the key store and writes it.
            FirmwareWriterFactory.Create(coilFirmware, hardwareSession).Write(keyStore);
            var coil = hardwareSession.GetProcessorCoil();
            // Only a separate coil has its revision updated here; an integrated coil is left
            // unchanged.
            if (!coil.Information.Integrated) coil.UpdateDeviceRevision(coilFirmware.TargetDeviceRevision);

        }

        /// <summary>
        /// The checks run in order and stop at the first false one, so the Value access only
        /// happens after HasValue is true. A backup made without a coil therefore never restores
        /// one.
        /// </summary>
        private bool CanRestoreCoil(IHardwarePort hardwarePort, HardwareBackup backup)
        {
            return hardwareAccessInternalController.IsProcessorCoilConnected(hardwarePort) &&
                   // the backup and the connected device has to have the same device descriptor
                   backup.ProcessorCoilInformation.HasValue &&
                   backup.ProcessorCoilInformation.Value.DeviceDescriptor.Equals(hardwareAccessInternalController.GetConnectedProcessorCoilInformation(hardwarePort).DeviceDescriptor) &&
                   // and the same serial number
                   backup.ProcessorCoilInformation.Value.SerialNumber ==
                   hardwareAccessInternalController.GetConnectedProcessorCoilInformation(hardwarePort).SerialNumber;
        }

        private void CheckHardwareAvailability(HardwareSession hardwareSession)
        {
            if (hardwareSession.GetProcessor() == null) throw new InvalidOperationException("No processor is connected");
        }

        /// <summary>
        /// For an integrated coil, firmware is looked up by coil firmware type under the
        /// processor's descriptor from the processor backup; for a separate coil it is looked up by
        /// the coil's own descriptor. In both cases the first image whose target revision equals
        /// the backed-up coil revision is used, so for revision 5 that is the first image targeting
        /// 5.
        /// </summary>
        private Firmware GetCoilFirmware(IHardwarePort hardwarePort, HardwareBackup backup, ProcessorBackup processorBackup)
        {
            var connectedCoilInformations = hardwareAccessInternalController.GetConnectedProcessorCoilInformation(hardwarePort);
            
            Firmware firmware;
            if (connectedCoilInformations.Integrated)
            {
                firmware = firmwareRepository.GetFirmware(FirmwareType.CoilFirmware, processorBackup.ProcessorInformation.DeviceDescriptor).FirstOrDefault(f => f.TargetDeviceRevision == backup.ProcessorCoilInformation.Value.Revision);
            }
            else
            {
                firmware = firmwareRepository.GetFirmware(backup.ProcessorCoilInformation.Value.DeviceDescriptor).FirstOrDefault(f => f.TargetDeviceRevision == backup.ProcessorCoilInformation.Value.Revision);
            }

            // If no stored image matches the recorded revision, the restore stops here, before the
            // coil or the processor is written.
            if (firmware == null)
            {
                throw new InvalidOperationException($"Can not restore coil firmware because coil firmware version {backup.ProcessorCoilInformation.Value.Revision} is not available");
            }

            return firmware;
        }

        private HardwareBackup CreateHardwareBackup(HardwareSession hardwareSession, ProcessorBackup processorBackup)
        {
            // The processor backup has already been stored at this point, so if this check throws,
            // that backup stays in its repository with no hardware record.
            CheckHardwareAvailability(hardwareSession);
            var coil = hardwareSession.GetProcessorCoil();
            // With no coil attached, the record has no coil information, which later makes
            // CanRestoreCoil return false.
            var backup = coil == null ? new HardwareBackup(processorBackup.Identity) : new HardwareBackup(processorBackup.Identity, coil.Information);

            backupRepository.Add(backup);
            return backup;
        }
    }
}
