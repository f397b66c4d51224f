namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware.Implementation
{
    /// <summary>
    /// The firmware update service and its characteristics as the strings the BLE library takes.
    /// </summary>
    internal static class FirmwareUpdateServiceHelper
    {
        public static readonly string StandardServiceUuid = MfiCoverConstants.DeviceFirmwareUpdateService.ToString();
        public static readonly string MultibootCharacteristicUuid = MfiCoverConstants.TransportCharacteristic.ToString();
        public static readonly string CharacteristicDeviceIdServiceUuid = MfiCoverConstants.DeviceIdCharacteristic.ToString();
        public static readonly string GetBootloaderVersionServiceUuid = MfiCoverConstants.BootloaderVersionCharacteristic.ToString();
        public static readonly string GetBleStackVersionServiceUuid = MfiCoverConstants.FotaStackVersionCharacteristic.ToString();
        public static readonly string GetApplicationVersionServiceUuid = MfiCoverConstants.ApplicationVersionCharacteristic.ToString();
        public static readonly string GetBuildIdServiceUuid = MfiCoverConstants.FotaBuildIdCharacteristic.ToString();
        public static readonly string ResetCharacteristicServiceUuid = MfiCoverConstants.EnterDfuCharacteristic.ToString();
    }

    internal static class MobileInfo
    {
        /// <summary>Bytes in a device id, as in the firmware image (FirmwareImage.DeviceId).</summary>
        public const int DeviceIdLength = 22;
    }
}
