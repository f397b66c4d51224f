namespace Dradedor.Core.Hardware.FirmwareUpdate
{
    using Dradedor.Core.Fitting.Contracts.Configurations;

    /// <summary>
    /// One migration step over a configuration.
    /// </summary>
    internal interface IMigrationTask
    {
        (Configuration, bool) MigrateConfiguration(Configuration currentConfiguration);
    }
}
