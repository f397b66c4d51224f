using System;

namespace Dradedor.Legacy.Core.Fitting.Contracts
{
    /// <summary>
    /// Product data identifying the software, and optionally the hardware, that last modified a
    /// map.
    /// </summary>
    public class ProductInformation
    {
        public ProductInformation(
            string softwareName,
            string softwareVersion,
            string hardwareName,
            string hardwareVersion,
            string hardwareSerialNumber)
        {
            // Software name and version are required. Null or empty throws, while the hardware
            // fields may be null or empty.
            if (string.IsNullOrEmpty(softwareName) || string.IsNullOrEmpty(softwareVersion))
            {
                throw new ArgumentException("Given product information is not valid.");
            }

            SoftwareName = softwareName;
            SoftwareVersion = softwareVersion;
            HardwareName = hardwareName;
            HardwareVersion = hardwareVersion;
            HardwareSerialNumber = hardwareSerialNumber;
        }

        public string SoftwareName { get; }
        public string SoftwareVersion { get; }

        /// <summary>
        /// Name of the hardware device as provided by the device itself, or empty.
        /// </summary>
        public string HardwareName { get; }

        /// <summary>
        /// Version of the hardware device as provided by the device itself, or empty.
        /// </summary>
        public string HardwareVersion { get; }

        /// <summary>
        /// Serial number of the hardware device as provided by the device itself, or empty.
        /// </summary>
        public string HardwareSerialNumber { get; }
    }
}
