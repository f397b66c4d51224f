/*
 * Migrates a configuration for a given device from a source revision to a target revision. It
 * returns the resulting configuration and whether a migration took place.
 */
namespace Dradedor.Core.Hardware.FirmwareUpdate
{
    using Dradedor.Core.Fitting.Contracts.Configurations;
    using Dradedor.Core.Hardware.Contracts.HardwareAccess;

    internal interface IConfigurationMigrationService
    {
        (Configuration configuration, bool didMigrate) MigrateConfiguration(
            IDeviceDescriptor device,
            Configuration currentConfiguration,
            int sourceRevision,
            int targetRevision);
    }
}
