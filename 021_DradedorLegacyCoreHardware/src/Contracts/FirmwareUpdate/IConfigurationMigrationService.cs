using Dradedor.Legacy.Core.Fitting.Contracts.Configurations;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;

namespace Dradedor.Legacy.Core.Hardware.Contracts.FirmwareUpdate
{
    /// <summary>
    /// Either returns a result with success or throws, so callers have to handle both ways of
    /// failing.
    /// </summary>
    public interface IConfigurationMigrationService
    {
        /// <summary>
        /// Tries to convert the given configuration to the source revision to the target revision
        /// Throws if something goes wrong in the process.
        /// </summary>
        /// <param name="device">The device the configuration belongs to.</param>
        /// <param name="currentConfiguration">The configuration to convert.</param>
        /// <param name="sourceRevision">The revision to convert from.</param>
        /// <param name="targetRevision">The revision to convert to.</param>
        /// <returns>A tuple containing the converted configuration and a boolean value indicating if the conversion is successful.</returns>
        (Configuration migratedConfiguration, bool success) MigrateConfiguration(IDeviceDescriptor device, Configuration currentConfiguration, int sourceRevision, int targetRevision);
    }
}
