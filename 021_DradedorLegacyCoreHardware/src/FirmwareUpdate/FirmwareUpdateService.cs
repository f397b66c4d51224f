/*
 * Works out which connected devices have newer firmware in the repository and runs the whole
 * update for a hardware port. GetUpdates builds one DeviceUpdate per device that has firmware, and
 * both the information queries and UpdateFirmware start from that list. Inside one hardware
 * session, UpdateFirmware restores any existing backup, migrates the processor's configuration and
 * takes a fresh backup. It then writes every firmware image, records the new revisions, writes
 * back the configuration if it changed, and finally deletes the fresh backup. Progress events mark
 * each stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Hardware.Contracts.DeviceBackup;
using Dradedor.Legacy.Core.Hardware.Contracts.FirmwareUpdate;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;
using Dradedor.Legacy.Core.Utility.Common.Crypto;
using Unity;

namespace Dradedor.Legacy.Core.Hardware.FirmwareUpdate
{
   public class FirmwareUpdateService : IFirmwareUpdateService
   {
      private readonly IHardwareAccessController hardwareAccessController;
      private readonly IFirmwareRepository firmwareRepository;
      private readonly IKeyStore keyStore;
      private readonly IHardwareBackupService hardwareBackupService;
      private readonly IConfigurationMigrationService configurationMigrationService;

      /// <summary>
      /// This class combines the currently available software firmware images with the firmware in the processor and 
      /// performs an update if there is at least one firmware image present that could not be found in the firmware
      /// within the processor. That means the minimum aspired version update is version wise an incremental change.
      /// Releases that are different by only revision, will all be carried out.
      /// </summary>
      /// <param name="firmwareRepository"> Access to all available firmware images</param>
      /// <param name="keyStore">Access to necessary firmware decryption keys</param>
      public FirmwareUpdateService(IHardwareBackupService hardwareBackupService, IHardwareAccessController hardwareAccessController,
                                   IFirmwareRepository firmwareRepository, [Dependency("Firmware")] IKeyStore keyStore,
                                   IConfigurationMigrationService configurationMigrationService)
      {
         this.hardwareBackupService = hardwareBackupService;
         this.hardwareAccessController = hardwareAccessController;
         this.firmwareRepository = firmwareRepository;
         this.keyStore = keyStore;
         this.configurationMigrationService = configurationMigrationService;
      }

      public FirmwareInformation GetTargetProcessorFirmwareInformation(IHardwarePort hardwarePort)
      {
         return GetFirmwareInformationForDevice(hardwarePort, DeviceType.Processor);
      }

      public FirmwareInformation GetTargetProcessorCoilFirmwareInformation(IHardwarePort hardwarePort)
      {
         return GetFirmwareInformationForDevice(hardwarePort, DeviceType.ProcessorCoil);
      }

      /// <summary>
      /// Returns the first pending update whose device is of the given type, as its target revision
      /// plus the descriptions of its firmware images. Returns null when that device needs no
      /// update. Because GetUpdates runs, this throws InvalidOperationException when no processor
      /// is connected.
      /// </summary>
      private FirmwareInformation GetFirmwareInformationForDevice(IHardwarePort hardwarePort, DeviceType deviceType)
      {
         var updates = GetUpdates(hardwarePort);

         var deviceUpdateForProcessor = updates.FirstOrDefault(u => u.DeviceInformations.DeviceDescriptor.Type == deviceType);
         if (deviceUpdateForProcessor != null)
            return new FirmwareInformation(deviceUpdateForProcessor.TargetRevision,
                                           deviceUpdateForProcessor.Firmwares.Select(f => f.Description).ToList());
         return null;
      }

     public  event EventHandler<FirmwareUpdateProgressEventArgs> Progress;

      /// <summary>
      /// Both connection checks and the update list come before a session is opened, so a failing
      /// precondition throws without touching the hardware.
      /// </summary>
      public void UpdateFirmware(IHardwarePort hardwarePort)
      {
         if (!hardwareAccessController.IsProcessorConnected(hardwarePort))
            throw new NotSupportedException("Can not perform an update firmware process when no processor connected!");
         if (!hardwareAccessController.CanCreateHardwareSession(hardwarePort))
            throw new NotSupportedException("Can not perform an update firmware process while another hardware session is active");

         var deviceUpdates = GetUpdates(hardwarePort);
         if (deviceUpdates.Count == 0)
            throw new InvalidOperationException("Update firmware called - but no suitable firmware update available!");

         using (var session = hardwareAccessController.GetHardwareSession(hardwarePort))
         {
            Progress?.Invoke(this, new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgress.Begin));

            // A backup found here is restored and then removed before anything else, so the update
            // starts from the backed-up state. If an earlier run threw before its last
            // RemoveBackup, that backup is still stored and can be found here.
            var hardwareBackup = hardwareBackupService.FindBackup(session);
            if (hardwareBackup != null)
            {
               Progress?.Invoke(this, new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgress.RestoreProcessor));
               hardwareBackupService.RestoreBackup(session, hardwareBackup);
               hardwareBackupService.RemoveBackup(hardwareBackup);
            }
            var patientProviderPiccolo = session.GetProcessor();
            Progress?.Invoke(this, new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgress.ConfigurationMigration));
            // The configuration and the second tuple element are read before any firmware is
            // written, so they can be written back after the update. A null result skips
            // migration.
            var processorConfig = patientProviderPiccolo.ReadConfiguration(CancellationToken.None);
            var configuration = processorConfig?.Item1;
            var configChanged = false;
            //+++ Migrate configuration ++++
            if (configuration!=null)
            {
               // Each device's migration runs from its current revision to its update's target
               // revision, and the configuration passes from one device's migration into the next.
               // configChanged becomes true if any migration reports a change.
               foreach (var d in deviceUpdates)
               {
                   var (updatedConfiguration, wConfigChanged) = configurationMigrationService
                                                                  .MigrateConfiguration(d.DeviceInformations.DeviceDescriptor,
                                                                                        configuration,
                                                                                        d.DeviceInformations.Revision,
                                                                                        d.TargetRevision);
                   configuration = updatedConfiguration;
                   configChanged |= wConfigChanged;
               }
            }
            Progress?.Invoke(this, new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgress.BackupProcessor));
            // The backup is taken after the restore and migration but before any write. It is
            // removed only at the end, so an exception during writing leaves it in the repository.
            var backupBeforeUpdate = hardwareBackupService.CreateBackup(session, CancellationToken.None);

            Progress?.Invoke(this, new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgress.UpdateFirmware));
            //+++ update firmware images ++++
            foreach (var deviceUpdate in deviceUpdates)
            {
               foreach (var firmware in deviceUpdate.Firmwares)
               {
                  firmware.Write(session, keyStore);
               }
               // Each device's revision is recorded right after all its images are written, before
               // the next device starts. Given the order from GetConnectedDevices, a separate coil
               // is handled before the processor.
               UpdateDeviceRevision(session, deviceUpdate);
            }
            // we need to reconfigure the processor with the new config and patient information that was read from the
            // device before the update procedure
            if (configuration != null && processorConfig != null && configChanged)
            {
               // Runs only when at least one migration reported a change; an unchanged
               // configuration is not written back.
               Progress?.Invoke(this,
                                new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgress.ProgramProcessorAndCoil));
               patientProviderPiccolo.WriteConfiguration(configuration, processorConfig.Value.Item2,
                                                  CancellationToken.None);
            }
            hardwareBackupService.RemoveBackup(backupBeforeUpdate);
            Progress?.Invoke(this, new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgress.Done));
         }
      }

      /// <summary>
      /// Stores the target revision on the session's processor or coil object, depending on the
      /// device type. Any other type throws NotSupportedException, after its firmware has already
      /// been written.
      /// </summary>
      private void UpdateDeviceRevision(IHardwareSession hardwareSession, DeviceUpdate update)
      {
         switch (update.DeviceInformations.DeviceDescriptor.Type)
         {
            case DeviceType.Processor:
               hardwareSession.GetProcessor().UpdateDeviceRevision(update.TargetRevision);
               return;
            case DeviceType.ProcessorCoil:
               hardwareSession.GetProcessorCoil().UpdateDeviceRevision(update.TargetRevision);
               return;
            default:
               throw new NotSupportedException("Firmware update for device not supported");
         }
      }

      /// <summary>
      /// Lists the coil first, and only when one is connected and not integrated, then the
      /// processor; integrated coils never get their own update here. Throws
      /// InvalidOperationException when no processor is connected.
      /// </summary>
      private List<IDeviceInformation> GetConnectedDevices(IHardwarePort hardwarePort)
      {
         var result = new List<IDeviceInformation>();
         if (!hardwareAccessController.IsProcessorConnected(hardwarePort))
            throw new InvalidOperationException("No processor is connected");

         if (hardwareAccessController.IsProcessorCoilConnected(hardwarePort) &&
             !hardwareAccessController.GetConnectedProcessorCoilInformation(hardwarePort).Integrated)
         {
            result.Add(hardwareAccessController.GetConnectedProcessorCoilInformation(hardwarePort));
         }
         result.Add(hardwareAccessController.GetConnectedProcessorInformation(hardwarePort));
         return result;
      }

      /// <summary>
      /// Get a list of firmware images that shall be updated into the processor hardware.
      /// </summary>
      private List<DeviceUpdate> GetUpdates(IHardwarePort hardwarePort)
      {
         var result = new List<DeviceUpdate>();
         var deviceInformations = GetConnectedDevices(hardwarePort);

         foreach (var info in deviceInformations)
         {
            // GetLatestFirmware is called with the device's current revision and descriptor. A
            // device with no firmware returned is left out, so an empty list means nothing to
            // update.
            var firmwaresOfSameRevision =
               firmwareRepository.GetLatestFirmware(info.Revision, info.DeviceDescriptor).ToList();

            if (firmwaresOfSameRevision.Count > 0)
            {
               var targetRevision = CheckTargetRevisions(firmwaresOfSameRevision);
               result.Add(new DeviceUpdate(info, firmwaresOfSameRevision, targetRevision));
            }
         }
         return result;
      }

      /// <summary>
      /// All images for one device must share a target device revision, which becomes the update's
      /// target. For example, targets 5 and 5 give 5, while 5 and 6 throw
      /// InvalidOperationException.
      /// </summary>
      private int CheckTargetRevisions(List<IFirmware> firmwaresOfSameRevision)
      {
         if (firmwaresOfSameRevision == null || firmwaresOfSameRevision.Count == 0)
            throw new InvalidOperationException("No firmware available");

         var targetDeviceRevision = firmwaresOfSameRevision.First().TargetDeviceRevision;
         if (firmwaresOfSameRevision.Any(f => f.TargetDeviceRevision != targetDeviceRevision))
            throw new InvalidOperationException("Firmware revision integrity violated");
         return targetDeviceRevision;
      }

      /// <summary>
      /// Bundles a connected device's information with the firmware images to write and the
      /// revision the device will have afterwards.
      /// </summary>
      private class DeviceUpdate
      {
         public DeviceUpdate(IDeviceInformation device, List<IFirmware> firmwaresForDevice, int targetRevision)
         {
            DeviceInformations = device;
            Firmwares = firmwaresForDevice;
            TargetRevision = targetRevision;
         }

         public IDeviceInformation DeviceInformations { get; }
         public List<IFirmware> Firmwares { get; }
         public int TargetRevision { get; }
      }
   }
}
