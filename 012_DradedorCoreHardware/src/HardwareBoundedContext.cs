/*
 * Wires the hardware layer into a Unity container. The hardware access controller is registered as
 * one shared instance, while factories, services and measurement services are registered as type
 * mappings that Unity creates anew on each resolve. Several public interfaces are mapped onto
 * internal interfaces rather than onto classes, so Unity follows the chain to the internal
 * registration, and public and internal callers get the same implementation. Initialize has to run
 * on a container before any of these interfaces are resolved from it.
 */
using Dradedor.Core.Fitting;
using Dradedor.Core.Fitting.Contracts.Configurations;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.Coils;
using Dradedor.Core.Hardware.Processors;
using Dradedor.Core.Hardware.Processors.Eeprom;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Contracts.Services;
using Dradedor.Core.Hardware.Contracts.Measurements;
using Dradedor.Core.Hardware.Measurements;
using Dradedor.Core.Hardware.Services;
using Dradedor.Core.Hardware.HardwareAccess;
using Dradedor.Core.Hardware.Contracts.FirmwareUpdate;
using Dradedor.Core.Hardware.FirmwareUpdate;

using Unity;

namespace Dradedor.Core.Hardware
{
   public static class HardwareBoundedContext
      {
      public static void Initialize(IUnityContainer unityContainer)
         {
         //HardwareAccess
         unityContainer.RegisterSingleton<IHardwareAccessInternalController, HardwareAccessController>();
         // Maps the public interface to the internal one rather than to the class, so resolving it
         // goes through the singleton registration above and returns that same controller. Mapping
         // it straight to HardwareAccessController would give callers a separate, transient
         // controller.
         unityContainer.RegisterType<IHardwareAccessController, IHardwareAccessInternalController>(); 
         //processors
         unityContainer.RegisterType<IProcessorFactory, ProcessorFactory>(); 
         unityContainer.RegisterType<IProcessorCoilFactory, ProcessorCoilFactory>(); 
         unityContainer.RegisterType<IButtonProcessorFactory, ButtonProcessorFactory>(); 
         unityContainer.RegisterType<IEepromFactory, EepromFactory>();
         unityContainer.RegisterType<IFirmwareUpdateService, FirmwareUpdateService>();
         unityContainer.RegisterType<IConfigurationMigrationService, ConfigurationMigrationService>();

         //services
         unityContainer.RegisterType<IAsp2DataLoggingService, Asp2DataLoggingService>();
         unityContainer.RegisterType<IProcessorSystemCheckService, ProcessorSystemCheckService>();
         unityContainer.RegisterType<IProcessorLiveFittingService, ProcessorLiveFittingService>();
         unityContainer.RegisterType<IProcessorUtilityService, ProcessorUtilityService>();
         unityContainer.RegisterType<IProcessorProgrammingInternalService, ProcessorProgrammingService>();

         unityContainer.RegisterType<DeviceBackup.IHardwareBackupInternalService, Dradedor.Core.Hardware.DeviceBackup.HardwareBackupService>();
         unityContainer.RegisterType<DeviceBackup.IProcessorBackupInternalService, Dradedor.Core.Hardware.DeviceBackup.ProcessorBackupService>();

         // As with the controller, these three public contracts resolve through their internal
         // interfaces, so both names lead to the same class. The internal registrations carry no
         // lifetime, so each resolve still yields a new instance.
         unityContainer.RegisterType<IProcessorProgrammingService, IProcessorProgrammingInternalService>();
         unityContainer.RegisterType<Contracts.DeviceBackup.IHardwareBackupService, Dradedor.Core.Hardware.DeviceBackup.IHardwareBackupInternalService>();
         unityContainer.RegisterType<Contracts.DeviceBackup.IProcessorBackupService, Dradedor.Core.Hardware.DeviceBackup.IProcessorBackupInternalService>();

         //measurements
         unityContainer.RegisterType<IPiftMeasurementService, PiftMeasurementService>();
         unityContainer.RegisterType<IPiftLightweightMeasurementService, PiftLightweightMeasurementService>();
         unityContainer.RegisterType<IPiftBufferedMeasurementService, PiftBufferedMeasurementService>();
         }
      }
   }
