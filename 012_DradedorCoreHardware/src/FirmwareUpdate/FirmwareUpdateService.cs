/*
 * Updates the firmware of a connected processor and its separate coil. It first finds the latest
 * firmware for each device's current revision, then restores and deletes any stored backup, and
 * reads the configuration and patient from the device. The configuration is migrated through each
 * pending revision step, a safety backup is made, and every firmware image is written. The
 * migrated configuration is written back only if a migration changed it. All steps share one
 * hardware session, and the Progress event reports each stage.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.Configurations;
using Dradedor.Core.Hardware.Contracts.DeviceBackup;
using Dradedor.Core.Hardware.Contracts.FirmwareUpdate;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Core.Hardware.DeviceBackup;
using Dradedor.Core.Hardware.HardwareAccess;
using Dradedor.Core.Hardware.Services;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.Contracts.Cipher;
using Dradedor.Core.Utility.Common.KeyManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Unity;

namespace Dradedor.Core.Hardware.FirmwareUpdate
{
    internal class FirmwareUpdateService : IFirmwareUpdateService
    {
        private readonly IHardwareAccessInternalController hardwareAccessInternalController;
        private readonly IFirmwareRepository firmwareRepository;
        private readonly IKeyStore keyStore;
        private readonly IConfigurationMigrationService configurationMigrationService;
        private readonly IProcessorProgrammingInternalService processorProgrammingInternalService;
        private readonly IHardwareBackupInternalService hardwareBackupInternalService;

        public FirmwareUpdateService(IHardwareBackupInternalService hardwareBackupInternalService,
            IHardwareAccessInternalController hardwareAccessInternalController,
            IFirmwareRepository firmwareRepository,
            [Dependency("Firmware")] IKeyStore keyStore,
            IConfigurationMigrationService configurationMigrationService,
            IProcessorProgrammingInternalService processorProgrammingInternalService)
        {
            this.hardwareAccessInternalController = hardwareAccessInternalController;
            this.hardwareBackupInternalService = hardwareBackupInternalService;
            this.firmwareRepository = firmwareRepository;
            this.keyStore = keyStore;
            this.configurationMigrationService = configurationMigrationService;
            this.processorProgrammingInternalService = processorProgrammingInternalService;
        }

        /// <summary>
        /// Returns null when no processor update is pending; the coil method below behaves the same
        /// for the coil.
        /// </summary>
        public FirmwareInformation GetTargetProcessorFirmwareInformation(IHardwarePort hardwarePort)
        {
            return GetFirmwareInformationForDevice(hardwarePort, DeviceType.Processor);
        }

        public FirmwareInformation GetTargetProcessorCoilFirmwareInformation(IHardwarePort hardwarePort)
        {
            return GetFirmwareInformationForDevice(hardwarePort, DeviceType.ProcessorCoil);
        }

        public void UpdateFirmware(IHardwarePort hardwarePort)
        {
            // Checked first, so a missing processor fails before any firmware lookup or progress
            // event.
            hardwareAccessInternalController.ThrowIfProcessorNotAvailable(hardwarePort);

            var updates = GetUpdates(hardwarePort);
            if (updates.Count == 0) throw new InvalidOperationException("Update firmware called - but no suitable firmware update available!");

            Progress?.Invoke(this, new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgress.Begin));

            using (var hardwareSession = hardwareAccessInternalController.GetHardwareSession(hardwarePort))
            {
                // A stored backup for this processor is restored and deleted before anything else,
                // for example one left when an earlier run stopped between creating its safety
                // backup and removing it.
                var backup = hardwareBackupInternalService.FindBackup(hardwareSession);
                if (backup != null)
                {
                    Progress?.Invoke(this, new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgress.RestoreProcessor));
                    hardwareBackupInternalService.RestoreBackup(hardwarePort, hardwareSession, backup);
                    hardwareBackupInternalService.RemoveBackup(backup);
                }

                Progress?.Invoke(this, new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgress.ConfigurationMigration));
                Optional<Configuration> configuration;
                Optional<Hardware.Contracts.Patients.Patient> patient;
                var configurationMigrated = false;
                // If the read returns null, the null-conditional gives null for both items, and
                // they become Optionals without values, so migration and the write-back are
                // skipped.
                var processorConfiguration = processorProgrammingInternalService.ReadConfiguration(hardwareSession, CancellationToken.None);
                configuration = processorConfiguration?.Item1;
                patient = processorConfiguration?.Item2;
                // Migrations are chained, and each step receives the result of the step before it.
                // For example, with a coil going from 3 to 4 and a processor going from 7 to 9,
                // the processor migration starts from the coil-migrated configuration. The flag
                // becomes true if any step reports a migration.
                if (configuration.HasValue)
                {
                    foreach (var deviceUpdate in updates)
                    {
                        var (migratedConfiguration, migrated) = configurationMigrationService
                            .MigrateConfiguration(deviceUpdate.DeviceInformations.DeviceDescriptor,
                                configuration.Value, deviceUpdate.DeviceInformations.Revision, deviceUpdate.TargetRevision);
                        configuration = migratedConfiguration;
                        configurationMigrated |= migrated;
                    }
                }

                Progress?.Invoke(this, new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgress.BackupProcessor));
                // Taken after the configuration was read and before any image is written, so the
                // device can be restored if writing fails partway.
                var updateBackup = hardwareBackupInternalService.CreateBackup(hardwareSession, CancellationToken.None);

                Progress?.Invoke(this, new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgress.UpdateFirmware));
                // Devices are written in the order GetConnectedDevices returns them, so the
                // separate coil comes before the processor.
                foreach (var deviceUpdate in updates)
                {
                    foreach (var firmware in deviceUpdate.Firmwares)
                    {
                        FirmwareWriterFactory.Create(firmware, hardwareSession).Write(keyStore);
                    }

                    // The stored revision is raised only after all images for that device have
                    // been written.
                    deviceUpdate.UpdateDeviceRevision(hardwareSession);
                }

                // Nothing is written back unless there is both a configuration and a patient and
                // at least one step actually migrated.
                if (configuration.HasValue && patient.HasValue && configurationMigrated)
                {
                    Progress?.Invoke(this, new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgress.ProgramProcessorAndCoil));
                    processorProgrammingInternalService.WriteConfiguration(hardwareSession, configuration.Value, patient.Value, CancellationToken.None);
                }

                // Reached only if every write succeeded; if anything throws before this, the
                // backup stays for the restore at the start of the next run.
                hardwareBackupInternalService.RemoveBackup(updateBackup);
                Progress?.Invoke(this, new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgress.Done));
            }
        }

        /// <summary>
        /// Raised on the thread that calls UpdateFirmware, between the steps of the update.
        /// </summary>
        public event EventHandler<FirmwareUpdateProgressEventArgs> Progress;

        /// <summary>
        /// Recomputes all pending updates and picks the one for the requested device type. The
        /// description comes only from that device's first firmware image.
        /// </summary>
        private FirmwareInformation GetFirmwareInformationForDevice(IHardwarePort hardwarePort,
            DeviceType deviceType)
        {
            var updates = GetUpdates(hardwarePort);
            var deviceUpdate = updates.FirstOrDefault(u => u.DeviceInformations.DeviceDescriptor.Type == deviceType);
            return deviceUpdate != null ? new FirmwareInformation(deviceUpdate.TargetRevision, new[] { deviceUpdate.Firmwares.First().Description }.ToList()) : null;
        }

        /// <summary>
        /// Throws when no processor is connected. An integrated coil is left out, so only a
        /// separate coil gets an update of its own, and it is listed before the processor.
        /// </summary>
        private List<IDeviceInformation> GetConnectedDevices(IHardwarePort hardwarePort)
        {
            var result = new List<IDeviceInformation>();
            if (!hardwareAccessInternalController.IsProcessorConnected(hardwarePort)) throw new InvalidOperationException("No processor is connected");

            if (hardwareAccessInternalController.IsProcessorCoilConnected(hardwarePort) && !hardwareAccessInternalController.GetConnectedProcessorCoilInformation(hardwarePort).Integrated)
            {
                result.Add(hardwareAccessInternalController.GetConnectedProcessorCoilInformation(hardwarePort));
            }

            result.Add(hardwareAccessInternalController.GetConnectedProcessorInformation(hardwarePort));

            return result;
        }

        /// <summary>
        /// Asks the repository for the latest firmware for each device's current revision, and
        /// skips devices that get none. An empty result makes UpdateFirmware throw.
        /// </summary>
        private List<DeviceUpdate> GetUpdates(IHardwarePort hardwarePort)
        {
            var updates = new List<DeviceUpdate>();

            var connectedDevices = GetConnectedDevices(hardwarePort);
            foreach(var device in connectedDevices)
            { 
                var firmwares = firmwareRepository.GetLatestFirmware(device.Revision, device.DeviceDescriptor).ToList();
                if (firmwares.Count > 0)
                {
                    var targetRevision = CheckTargetRevisions(firmwares);
                    updates.Add(new DeviceUpdate(device, firmwares, targetRevision));
                }
            }

            return updates;
        }

        /// <summary>
        /// All images for one device must share a single target revision: [12, 12] gives 12, while
        /// [12, 13] throws. An empty or null list also throws.
        /// </summary>
        private int CheckTargetRevisions(List<Hardware.Contracts.FirmwareUpdate.Firmware> firmwaresOfSameRevision)
        {
            if (firmwaresOfSameRevision == null || firmwaresOfSameRevision.Count == 0) throw new InvalidOperationException("No firmware available");

            int targetDeviceRevision = firmwaresOfSameRevision.First().TargetDeviceRevision;

            if (firmwaresOfSameRevision.Any(f => f.TargetDeviceRevision != targetDeviceRevision)) throw new InvalidOperationException("Firmware revision integrity violated");

            return targetDeviceRevision;
        }

        /// <summary>
        /// Holds one device's information, the firmware images to write to it, and the revision
        /// that the device reports after the update.
        /// </summary>
        private class DeviceUpdate
        {
            internal DeviceUpdate(IDeviceInformation device, List<Hardware.Contracts.FirmwareUpdate.Firmware> firmwaresForDevice, int targetRevision)
            {
                this.DeviceInformations = device;
                this.Firmwares = firmwaresForDevice;
                this.TargetRevision = targetRevision;
            }

            internal IDeviceInformation DeviceInformations { get; }

            internal List<Hardware.Contracts.FirmwareUpdate.Firmware> Firmwares { get; }

            internal int TargetRevision { get; }

            /// <summary>
            /// Only processors and processor coils can be updated; any other device type throws
            /// NotSupportedException after its images have already been written.
            /// </summary>
            internal void UpdateDeviceRevision(HardwareSession hardwareSession)
            {
                switch (DeviceInformations.DeviceDescriptor.Type)
                {
                    case DeviceType.Processor:
                        hardwareSession.GetProcessor().UpdateDeviceRevision(TargetRevision);
                        break;
                    case DeviceType.ProcessorCoil:
                        hardwareSession.GetProcessorCoil().UpdateDeviceRevision(TargetRevision);
                        break;
                    default:
                        throw new NotSupportedException("Firmware update for device not supported");
                }
            }
        }
    }
}
