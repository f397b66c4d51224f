/*
 * One migration step that takes a configuration and returns the result plus whether it migrated.
 */
namespace Dradedor.Core.Hardware.FirmwareUpdate
{
    using Dradedor.Core.Fitting.Contracts.Configurations;

    internal interface IMigrationTask
    {
        (Configuration configuration, bool didMigrate) MigrateConfiguration(Configuration currentConfiguration);
    }
}
