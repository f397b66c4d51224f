/*
 * Creates, finds, restores and deletes hardware backups that pair a full processor backup with
 * optional coil information, keeping them in a backup repository. CreateBackup and FindBackup
 * require a connected processor in the session. RestoreBackup first rewrites the coil firmware
 * when the backup matches the connected coil, then restores the processor. Coil firmware is looked
 * up in the firmware repository and written with the key store injected under the "Firmware" name.
 */
using System;
using System.Linq;
using System.Threading;
using Dradedor.Legacy.Core.Hardware.Contracts.Coils;
using Dradedor.Legacy.Core.Hardware.Contracts.DeviceBackup;
using Dradedor.Legacy.Core.Hardware.Contracts.FirmwareUpdate;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;
using Dradedor.Legacy.Core.Hardware.FirmwareUpdate;
using Dradedor.Legacy.Core.Utility.Common.Crypto;
using Unity;

namespace Dradedor.Legacy.Core.Hardware.DeviceBackup
{
   public class HardwareBackupService : IHardwareBackupService
   {
      private readonly IHardwareBackupRepository backupRepository;
      private readonly IKeyStore keyStore;
      private readonly IFirmwareRepository firmwareRepository;

      public HardwareBackupService(IHardwareBackupRepository backupRepository, 
         IFirmwareRepository firmwareRepository, [Dependency("Firmware")] IKeyStore keyStore)
      {
         this.backupRepository = backupRepository;
         this.firmwareRepository = firmwareRepository;
         this.keyStore = keyStore;
      }
      public void RemoveBackup(HardwareBackup backup)
      {
         backupRepository.Delete(backup);
      }

      /// <summary>
      /// Takes a Full processor backup and adds the coil's information only when a coil is present.
      /// The result is stored before it is returned, so a later FindBackup for the same processor
      /// can return it.
      /// </summary>
      public HardwareBackup CreateBackup(IHardwareSession hardwareSession, CancellationToken cancellationToken)
      {
         CheckHardwareAvailability(hardwareSession);
         var processor = hardwareSession.GetProcessor();
         var processorCoil = hardwareSession.GetProcessorCoil();
         var processorBackup = processor.CreateBackup(ProcessorBackupType.Full, cancellationToken);
         var hardwareBackup = processorCoil == null
                                 ? new HardwareBackup(processorBackup)
                                 : new HardwareBackup(processorBackup, processorCoil.Information);
         backupRepository.Add(hardwareBackup);
         return hardwareBackup;
      }

      /// <summary>
      /// Throws InvalidOperationException when no processor is connected; otherwise looks up the
      /// latest backup by the processor's information.
      /// </summary>
      public HardwareBackup FindBackup(IHardwareSession hardwareSession)
      {
         CheckHardwareAvailability(hardwareSession);
         var processor = hardwareSession.GetProcessor();
         return FindBackup(processor.Information);
      }

      public HardwareBackup FindBackup(IDeviceInformation deviceInformation)
      {
         return backupRepository.FindLatest(deviceInformation);
      }

      /// <summary>
      /// Coil firmware is written before the processor backup is restored. No coil step happens
      /// when CanRestoreCoil fails, for example when no coil is connected or its serial number
      /// differs from the backup's.
      /// </summary>
      public void RestoreBackup(IHardwareSession hardwareSession, HardwareBackup backup)
      {
         var coil = hardwareSession.GetProcessorCoil();
         var processor = hardwareSession.GetProcessor();
         if (CanRestoreCoil(coil, backup))
         {
            IFirmware firmware = null;
            //if coil is internsed we need special logic to find the firmware for update 
            if (coil.Information.Integrated)
            {
               // as an integrated coil as the same device descriptor as a piccolo we can only distinguish it via the revision
               firmware = firmwareRepository.GetFirmware(backup.ProcessorBackup.ProcessorInformation.DeviceDescriptor)
                                            .OfType<CoilFirmware>().FirstOrDefault(f => f.TargetDeviceRevision == backup.ProcessorCoilInformation.Value.Revision);
            }
            else
            {
               firmware = firmwareRepository.GetFirmware(backup.ProcessorCoilInformation.Value.DeviceDescriptor)
                                            .FirstOrDefault(f => f.TargetDeviceRevision == backup.ProcessorCoilInformation.Value.Revision );

            }
            // Throws before any write, so neither coil nor processor is touched when firmware for
            // the backed-up coil revision is missing.
            if (firmware == null)
            {
               throw new InvalidOperationException(
                  $"Can not restore coil firmware because coil firmware version {backup.ProcessorCoilInformation.Value.Revision} is not available");
            }

            firmware.Write(hardwareSession, keyStore);
            // Only a non-integrated coil has UpdateDeviceRevision called with the written
            // firmware's target revision.
            if (!coil.Information.Integrated)
                coil.UpdateDeviceRevision(firmware.TargetDeviceRevision);
         }

         processor.RestoreBackup(backup.ProcessorBackup);
      }

      /// <summary>
      /// A coil is restorable only when one is connected, the backup holds coil information, and
      /// both the device descriptor and the serial number match.
      /// </summary>
      private bool CanRestoreCoil(IProcessorCoil coil, HardwareBackup backup)
      {
         return coil != null && backup.ProcessorCoilInformation.HasValue &&
                backup.ProcessorCoilInformation.Value.DeviceDescriptor.Equals(coil.Information.DeviceDescriptor) &&
                backup.ProcessorCoilInformation.Value.SerialNumber == coil.Information.SerialNumber;
      }

      private void CheckHardwareAvailability(IHardwareSession hardwareSession)
      {
         if (hardwareSession.GetProcessor() == null)
            throw new InvalidOperationException("No processor is connected");
      }
   }
}
