namespace Dradedor.Legacy.Core.Hardware.FirmwareUpdate
{
    using Dradedor.Legacy.Core.Fitting.Contracts.Configurations;

    /// <summary>
    /// Represents a configuration migration tasks that migrates the current configuration to a new configuration.
    /// </summary>
    internal interface IMigrationTask
    {
        /// <summary>
        /// Migrates configuration values from the currently applied configuration to the configuration applied for a new firmware version.
        /// </summary>
        /// <param name="currentConfiguration">The <see cref="Configuration"/> used as data source.</param>
        /// <returns>The new (migrated) <see cref="Configuration"/> and a flag indicating if anything changed during migration.</returns>
        (Configuration configuration, bool hasChanged) MigrateConfiguration(Configuration currentConfiguration);
    }
}
