/*
 * Registers the hardware layer's implementations against their contracts in a Unity container.
 * Callers then resolve interfaces, and the container builds the concrete classes together with
 * their constructor dependencies. Initialize must run before any of these interfaces is resolved.
 */
using Dradedor.Legacy.Core.Hardware.Contracts.Coils;
using Dradedor.Legacy.Core.Hardware.Contracts.DeviceBackup;
using Dradedor.Legacy.Core.Hardware.Contracts.FirmwareUpdate;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;
using Dradedor.Legacy.Core.Hardware.Contracts.SystemCheckMeasurements;
using Dradedor.Legacy.Core.Hardware.Coils;
using Dradedor.Legacy.Core.Hardware.DeviceBackup;
using Dradedor.Legacy.Core.Hardware.FirmwareUpdate;
using Dradedor.Legacy.Core.Hardware.HardwareAccess;
using Dradedor.Legacy.Core.Hardware.Processors;
using Dradedor.Legacy.Core.Hardware.Processors.Eeprom;
using Dradedor.Legacy.Core.Hardware.SystemCheckMeasurements;
using Dradedor.Legacy.Core.Utility.Common;
using Dradedor.Legacy.Core.Utility.Common.Crypto;
using Unity;
using Unity.Lifetime;
using Unity.Resolution;

namespace Dradedor.Legacy.Core.Hardware
{
    public static class HardwareBoundedContext
    {
        public static void Initialize(IUnityContainer unityContainer)
        {
            // ContainerControlledLifetimeManager makes the container hand out one shared
            // HardwareAccessController for every resolve, so all consumers work with the same
            // instance.
            unityContainer.RegisterType<IHardwareAccessController, HardwareAccessController>(new ContainerControlledLifetimeManager());
            // Registrations without a lifetime manager use Unity's default transient lifetime, so
            // each resolve creates a new instance.
            unityContainer.RegisterType<IProcessorFactory, ProcessorFactory>();
            unityContainer.RegisterType<IProcessorCoilFactory, ProcessorCoilFactory>();
            unityContainer.RegisterType<IButtonProcessorFactory, ButtonProcessorFactory>();
            unityContainer.RegisterType<IEepromFactory, EepromFactory>();
            unityContainer.RegisterType<IFirmwareUpdateService, FirmwareUpdateService>();
            unityContainer.RegisterType<IHardwareBackupService, HardwareBackupService>();
            unityContainer.RegisterType<IConfigurationMigrationService, ConfigurationMigrationService>();
            unityContainer.RegisterType<IMicrophoneCheck, MicrophoneCheck>();
        }
    }
}
