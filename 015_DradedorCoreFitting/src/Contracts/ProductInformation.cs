/*
 * Holds the identifying strings for the fitting software and the connected hardware. The
 * constructor checks only the software name and version and stores all five values in read-only
 * properties.
 */
using Dradedor.Core.Fitting.Constraints;

namespace Dradedor.Core.Fitting.Contracts
{
    public class ProductInformation
    {
        public ProductInformation(
            string softwareName,
            string softwareVersion,
            string hardwareName,
            string hardwareVersion,
            string hardwareSerialNumber)
        {
            // Only the software pair is passed to the check. The hardware name, version and serial
            // number are stored exactly as given, so they may be null or empty.
            ProductInformationConstraints.ValidateSoftwareInformation(
                softwareName,
                softwareVersion);

            SoftwareName = softwareName;
            SoftwareVersion = softwareVersion;

            HardwareName = hardwareName;
            HardwareVersion = hardwareVersion;
            HardwareSerialNumber = hardwareSerialNumber;
        }

        public string SoftwareName { get; }
        public string SoftwareVersion { get; }
        public string HardwareName { get; }
        public string HardwareVersion { get; }
        public string HardwareSerialNumber { get; }
    }
}
