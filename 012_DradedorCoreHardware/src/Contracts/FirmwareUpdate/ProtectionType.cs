/*
 * String keys for three protection kinds: firmware, descriptive-data encryption and
 * descriptive-data verification. Each constant equals its own name.
 */
namespace Dradedor.Core.Hardware.Contracts.FirmwareUpdate
{
    public static class ProtectionType
    {
        public const string Firmware = "Firmware";

        public const string DescriptiveDataEncryption = "DescriptiveDataEncryption";

        public const string DescriptiveDataVerification = "DescriptiveDataVerification";
    }
}
