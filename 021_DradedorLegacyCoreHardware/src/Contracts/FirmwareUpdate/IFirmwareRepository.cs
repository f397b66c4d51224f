using System.Collections.Generic;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;

namespace Dradedor.Legacy.Core.Hardware.Contracts.FirmwareUpdate
{
    /// <summary>
    /// A repository containing all available firmware.
    /// </summary>
    public interface IFirmwareRepository
    {
        /// <summary>
        /// Fetches the latest firmware matching the given device descriptor and current revision.
        /// </summary>
        /// <param name="currentRevision">The current revision.</param>
        /// <param name="deviceDescriptor">Descriptor matching a device.</param>
        /// <returns>Returns a list of found firmware, ordered by version.</returns>
        IEnumerable<IFirmware> GetLatestFirmware(int currentRevision, IDeviceDescriptor deviceDescriptor);

        /// <summary>
        /// Gets all firmware matching the given device descriptor.
        /// </summary>
        /// <param name="deviceDescriptor">Descriptor matching a device.</param>
        /// <returns>Returns all firmware, ordered by version.</returns>
        IEnumerable<IFirmware> GetFirmware(IDeviceDescriptor deviceDescriptor);
    }
}
