namespace Dradedor.Core.Hardware.Contracts.FirmwareUpdate
{
    using System.Collections.Generic;
    using Dradedor.Core.Hardware.Contracts.HardwareAccess;

    /// <summary>
    /// Gives the firmware images available for a device.
    /// </summary>
    public interface IFirmwareRepository
    {
        /// <summary>
        /// Gets the latest firmware matching to a specific product.
        /// </summary>
        /// <param name="currentRevision">Current firmware revision of processor which firmware is requested.</param>
        /// <param name="deviceDescriptor">The device descriptor.</param>
        /// <returns>
        /// A <see cref="IEnumerable{T}" />
        /// of <see cref="Firmware" /> with the latest matching firmware.
        /// </returns>
        IEnumerable<Firmware> GetLatestFirmware(int currentRevision, IDeviceDescriptor deviceDescriptor);

        /// <summary>
        /// Gets the firmware matching to a specific product.
        /// </summary>
        /// <param name="deviceDescriptor">The product.</param>
        /// <returns>
        /// A <see cref="IEnumerable{T}" />
        /// of <see cref="Firmware" /> with the latest matching firmware.
        /// </returns>
        IEnumerable<Firmware> GetFirmware(IDeviceDescriptor deviceDescriptor);

        /// <summary>
        /// Gets the firmware matching to a specific product.
        /// </summary>
        /// <param name="firmwareType">The firmware type.</param>
        /// <param name="deviceDescriptor">The product.</param>
        /// <returns>
        /// A <see cref="IEnumerable{T}" />
        /// of <see cref="Firmware" /> with the latest matching firmware.
        /// </returns>
        IEnumerable<Firmware> GetFirmware(FirmwareType firmwareType, IDeviceDescriptor deviceDescriptor);
    }
}
