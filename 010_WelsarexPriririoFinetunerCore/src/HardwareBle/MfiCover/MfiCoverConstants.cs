/*
 * Holds the fixed Bluetooth LE identifiers for the cover device: its advertised names, the byte
 * values for left and right, and the service and characteristic UUIDs. Every UUID comes from one
 * of two private helpers. Each helper keeps every part of a base Guid fixed except the second
 * 16-bit group, so each constant differs from the others in its family only in that group.
 * MfiCoverDiscoverer compares DefaultDeviceName with the text of advertising entries to recognise
 * the device.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover
{
    using System;
    using Arendi.BleLibrary;

    public static class MfiCoverConstants
    {
        /// <summary>
        /// MfiCoverDiscoverer compares this text with manufacturer-specific advertising entries,
        /// ignoring case.
        /// </summary>
        public const string DefaultDeviceName = "DRADEDOR Hearing Device";
        public const string MfiCoverDfuNameLeft = "DRADEDOR DFU L";
        public const string MfiCoverDfuNameRight = "DRADEDOR DFU R";
        // Values of the left/right characteristic.
        public const byte Left = 0x00;
        public const byte Right = 0x01;

        /// <summary>
        /// Builds a UUID from the first base, with crumb as its second group; for example, crumb
        /// 0x531D gives a Guid whose second group is 531d.
        /// </summary>
        private static Guid ServiceUuid(ushort crumb)
        {
            return new Guid(0x6900F239, crumb, 0x4FF3, 0xCE, 0x3C, 0x7C, 0x71, 0xF2, 0x41, 0x90, 0xCE);
        }

        /// <summary>
        /// Builds a UUID from the second base in the same way, placing crumb in the second group.
        /// </summary>
        private static Guid CharacteristicsUuid(ushort crumb)
        {
            return new Guid(0x52A843E5, crumb, 0x40C6, 0xB3, 0xA3, 0x3C, 0x27, 0x75, 0x54, 0x14, 0x23);
        } 

        // Service
        public static readonly Guid DeviceFirmwareUpdateService = ServiceUuid(0x531D);

        /// <summary>
        /// These characteristics use ServiceUuid, so they share the base of
        /// DeviceFirmwareUpdateService and differ from it only in the crumb.
        /// </summary>
        public static readonly Guid TransportCharacteristic = ServiceUuid(0x530e);
        public static readonly Guid DeviceIdCharacteristic = ServiceUuid(0x531b);
        public static readonly Guid BootloaderVersionCharacteristic = ServiceUuid(0x531c);
        public static readonly Guid FotaStackVersionCharacteristic = ServiceUuid(0x530f);
        public static readonly Guid ApplicationVersionCharacteristic = ServiceUuid(0x5310);
        public static readonly Guid FotaBuildIdCharacteristic = ServiceUuid(0x5311);
        public static readonly Guid EnterDfuCharacteristic = ServiceUuid(0x5315);

        // Service
        public static readonly Guid MfiCoverConfigurationService = CharacteristicsUuid(0x0211);

        /// <summary>
        /// These characteristics use CharacteristicsUuid, the same base as
        /// MfiCoverConfigurationService.
        /// </summary>
        public static readonly Guid DeviceNameCharacteristic = CharacteristicsUuid(0x0212);
        public static readonly Guid LeftRightCharacteristic = CharacteristicsUuid(0x01d7);

        // Apple MFi accessory Hear service
        // Sent in advertising data
        public static readonly Guid HiSyncCompanyIdCharacteristic = CharacteristicsUuid(0x0201);
        public static readonly Guid HiSyncHearingDeviceIdCharacteristic = CharacteristicsUuid(0x0202);
        public static readonly Guid AppleHearingAidIdLengthCharacteristic = CharacteristicsUuid(0x0209);
        public static readonly Guid OtherHearingAidIdCharacteristic = CharacteristicsUuid(0x0208);
        public static readonly Guid MixModeCharacteristic = CharacteristicsUuid(0x0206);

        /// <summary>
        /// These also come from the CharacteristicsUuid base; only the crumb tells them apart from
        /// the configuration service.
        /// </summary>
        public static readonly Guid AppleSubstDiffCharacteristic = CharacteristicsUuid(0x0200);
        public static readonly Guid ResetConfigurationCharacteristic = CharacteristicsUuid(0x0205);
        public static readonly Guid RestartAccessoryCharacteristic = CharacteristicsUuid(0x01fd);

    }
}
