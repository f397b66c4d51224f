using System.Collections.Generic;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Legacy.Core.Utility.Common.Crypto;

namespace Dradedor.Legacy.Core.Hardware.Contracts.FirmwareUpdate
{
    /// <summary>
    /// Describes the contents of a firmware version.
    /// </summary>
    public interface IFirmware
    {
        /// <summary>
        /// The list containing all devices that are eligible targets for the update.
        /// </summary>
        List<IDeviceDescriptor> TargetDevices { get; }

        /// <summary>
        /// Gets the target version.
        /// </summary>
        int TargetVersion { get; }

        /// <summary>
        /// Gets the target device revision.
        /// </summary>
        int TargetDeviceRevision { get; }

        /// <summary>
        /// Gets the list of targeted device revisions that are allowed to be updated with this firmware.
        /// </summary>
        IList<int> SourceDeviceRevisions { get; }

        /// <summary>
        /// Gets the description (color + version)
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Writes the firmware to the hardware.
        /// </summary>
        /// <param name="hardwareSession">The hardware session.</param>
        /// <param name="keyStore">The keystore used to decrypt the firmware (if encrypted).</param>
        void Write(IHardwareSession hardwareSession, IKeyStore keyStore);
    }
}
