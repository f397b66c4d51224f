/*
 * Converts a processor's 45-byte EEPROM device descriptor to and from typed properties. Assemble
 * packs the properties into an image, adds a CRC-16 over the first 41 bytes, and ends with a
 * two-byte factory marker. SetFromImage reverses this after checking the length, the CRC, the
 * X-implant byte and the marker. Serial number and revision are stored as packed decimal digits,
 * so both directions convert them through decimal and hex strings. The extension method reads the
 * raw image over I2C through an EEPROM chosen by processor id and hands it to SetFromImage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Eeproms;
using Dradedor.Legacy.Core.Utility.Common;


namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.ParameterSets
{
    [DataContract]
    public class DeviceDescriptor : ByteParameter
    {
        private const byte FactoryId = 0xA5;
        private const int DeviceDescriptorLength = 45;

        /// <summary>
        /// Maps each supported processor type to the identifier stored in byte 7. Assemble looks up
        /// by key, but SetFromImage searches by value, so identifiers must stay unique for the
        /// reverse lookup to be unambiguous. Unknown maps to -1, which the byte cast in
        /// ConvertProcessorTypeToIdentifier writes as 0xFF.
        /// </summary>
        private readonly Dictionary<ProcessorType, int> _processorTypeDict = new Dictionary<ProcessorType, int>
        {
            {ProcessorType.Unknown, -1},
            {ProcessorType.Dora512, 0},
            {ProcessorType.Hype, 1},
            {ProcessorType.Opus3_512, 2},
            {ProcessorType.Opus3_505E, 4},
            {ProcessorType.Opus3_505, 86},
            {ProcessorType.Rhr683, 5},
            {ProcessorType.Hdv, 6},
            {ProcessorType.JanusX, 87},
            {ProcessorType.Hype3, 88},
            {ProcessorType.TubbyS4, 89},
            {ProcessorType.ProjectG, 90},
            {ProcessorType.GemminiC602L, 91},
            {ProcessorType.OracleC01E, 92},
            {ProcessorType.OracleC01F, 93},
            {ProcessorType.Unknown7, 7},
            {ProcessorType.IroMinier, 94},
            {ProcessorType.PlutoTest, 95},
            {ProcessorType.SirocW, 52}, // Sirocco wireless
        };

        /// <summary>
        /// The serial number occupies image bytes 2–5, with the most significant digit pair first.
        /// </summary>
        public const int SerialNumberOffset = 2;
        public const int SerialNumberLength = 4;

        /// <summary>EEPROM address of the descriptor, the same on Opus3 and Opus4.</summary>
        public const int Address = ProcessorOpus3Constants.DeviceDescriptorOffset;

        public DeviceDescriptor()
            : base(DeviceDescriptorLength)
        {
        }

        /// <summary>
        /// RevisionInfo is copied into this instance's own 32-byte array, so the two descriptors do
        /// not share it afterwards.
        /// </summary>
        public DeviceDescriptor(DeviceDescriptor deviceDescriptor)
            : base(deviceDescriptor)
        {
            MasterTrimPattern = deviceDescriptor.MasterTrimPattern;
            EnableMasterTrimPattern = deviceDescriptor.EnableMasterTrimPattern;
            SerialNumber = deviceDescriptor.SerialNumber;
            IsForXImplant = deviceDescriptor.IsForXImplant;
            ProcessorType = deviceDescriptor.ProcessorType;
            Revision = deviceDescriptor.Revision;
            deviceDescriptor.RevisionInfo.CopyTo(RevisionInfo, 0);
            IsFactorySetting = deviceDescriptor.IsFactorySetting;
        }

        public byte MasterTrimPattern { get; set; }
        public bool EnableMasterTrimPattern { get; set; }
        public int SerialNumber { get; set; } = -1;
        public bool IsForXImplant { get; set; }
        public ProcessorType ProcessorType { get; set; }
        public byte Revision { get; set; }
        /// <summary>
        /// Written to image bytes 9–40. When custom options are in use, its first five bytes carry
        /// the 'gdc' marker and the low and high option bytes.
        /// </summary>
        public byte[] RevisionInfo { get; set; } = new byte[32];
        public bool IsFactorySetting { get; set; }
        public byte[] NotFactoryIndicator { get; } = {0x05, 0x60};
        public byte[] FactoryIndicator { get; } = {0x61, 0x62};

        public CustomMadeDeviceOptions CustomOptions { get; set; }

        /// <summary>
        /// Rebuilt on each access, so reading it also runs Assemble's write of the custom-option
        /// bytes into RevisionInfo.
        /// </summary>
        public override byte[] MemoryImage => Assemble();

        protected override byte[] Assemble()
        {
            var memoryImage = new byte[DeviceDescriptorLength];
            memoryImage[0] = MasterTrimPattern;
            memoryImage[1] = (byte) (EnableMasterTrimPattern ? 1 : 0);
            // Decimal digits of the serial number are reinterpreted as hex nibbles: 12345678
            // becomes 0x12345678 and is then stored big-endian as 12 34 56 78.
            var sn = Convert.ToUInt32(Convert.ToString(SerialNumber, 10), 16);
            for (var i = 0; i < SerialNumberLength; i++)
                memoryImage[SerialNumberOffset + i] = (byte) ((sn & (0xFF << ((3 - i) * 8))) >> ((3 - i) * 8));

            memoryImage[6] = (byte) (IsForXImplant ? 101 : 100);
            memoryImage[7] = ConvertProcessorTypeToIdentifier(ProcessorType);
            // Revision is stored as two packed decimal digits. For example, 12 becomes "12" parsed
            // as hex, giving 0x12, so only 0–99 fit in one byte this way.
            memoryImage[8] = Convert.ToByte(Convert.ToString(Revision, 10), 16);

            // SoundQualityExcellence leaves RevisionInfo as it is. Any other value stamps the
            // marker and both option bytes into RevisionInfo itself, so the change stays on the
            // object after Assemble returns.
            if (CustomOptions != CustomMadeDeviceOptions.SoundQualityExcellence)
            {
                RevisionInfo[0] = Convert.ToByte('g');
                RevisionInfo[1] = Convert.ToByte('d');
                RevisionInfo[2] = Convert.ToByte('c');
                RevisionInfo[3] = (byte) ((int) CustomOptions & 0xFF);
                RevisionInfo[4] = (byte) (((int) CustomOptions & 0xFF00) >> 8);
            }

            RevisionInfo.CopyTo(memoryImage, 9);

            // The checksum covers bytes 0–40 (header plus RevisionInfo) and is written into bytes
            // 41–42 in the byte order that Hash returns.
            var crcAlgo = new Crc16Ccitt(0x1021, 0xFFFF, true, true);
            crcAlgo.ComputeHash(memoryImage, 0, 41); // CRC 16
            crcAlgo.Hash.CopyTo(memoryImage, 41);

            // Bytes 43–44 hold the factory indicator for factory settings, otherwise its bitwise
            // complement (0x61 becomes 0x9E and 0x62 becomes 0x9D).
            memoryImage[43] = IsFactorySetting ? FactoryIndicator[0] : (byte) ~FactoryIndicator[0];
            memoryImage[44] = IsFactorySetting ? FactoryIndicator[1] : (byte) ~FactoryIndicator[1];
            return memoryImage;
        }

        public override void SetFromImage(byte[] image)
        {
            if (image.Length != DeviceDescriptorLength)
                throw new ArgumentException();

            var crc = new Crc16Ccitt(0x1021, 0xFFFF, true, true);
            // The CRC is run over bytes 0–42, which include the stored CRC, and must come out as
            // zero. The factory marker bytes 43–44 are outside this check.
            crc.ComputeHash(image, 0, 43);
            if (crc.ToNumber() != 0) throw new ArgumentException("crc wrong");

            MasterTrimPattern = image[0];
            EnableMasterTrimPattern = image[1] > 0;
            var serialNumberAsString = string.Empty;

            var serialNumber = new byte[SerialNumberLength];
            for (var i = 0; i < SerialNumberLength; i++)
                serialNumber[i] = image[SerialNumberOffset + i];

            // This reverses Assemble's packing: bytes 12 34 56 78 print as "12345678" and are
            // parsed as decimal. A byte with a nibble above 9 makes the string non-decimal, and
            // Convert.ToInt32 then throws.
            SerialNumber = Convert.ToInt32(GetSerialNumberAsString(serialNumber));
            // Assemble writes 100 for a non-X implant and 101 for an X implant; 0x6C is also accepted.
            if (image[6] != 101 & image[6] != 100 & image[6] != 0x6C)
                throw new ArgumentOutOfRangeException("X Implant indicator byte must contain 0x64, 0x65 or 0x6C");
            // 0x6C passes the check above but is read as not for an X implant, and a later
            // Assemble writes it back as 100.
            IsForXImplant = image[6] == 101;

            // An identifier missing from the table gives default(ProcessorType), because
            // FirstOrDefault returns a default key/value pair.
            ProcessorType = ConvertIdentifierToProcessorType(image[7]);
            // This is the inverse of the revision packing: 0x12 prints as "12" and parses as
            // decimal 12.
            Revision = Convert.ToByte(Convert.ToString(image[8], 16), 10);
            for (var i = 0; i < 32; i++)
                RevisionInfo[i] = image[i + 9];

            // Must run after RevisionInfo is filled, since it reads the marker from that array.
            InitializeCustomOptions();

            // Any pair other than the indicator or its exact complement throws, after all other
            // properties have already been overwritten.
            if (image[43] == FactoryIndicator[0] && image[44] == FactoryIndicator[1])
                IsFactorySetting = true;
            else
            {
                IsFactorySetting = false;
                if (image[43] != (byte) ~FactoryIndicator[0] || image[44] != (byte) ~FactoryIndicator[1])
                    throw new ArgumentOutOfRangeException(nameof(image), FactoryIndicator,
                        "Device descriptor factory indicator must contain the factory or the not factory indicator");
            }
        }

        /// <summary>
        /// When the 'gdc' marker is present, RevisionInfo byte 3 (low) and byte 4 (high) are OR-ed
        /// onto SoundQualityExcellence. Without the marker, CustomOptions stays
        /// SoundQualityExcellence.
        /// </summary>
        private void InitializeCustomOptions()
        {
            CustomOptions = CustomMadeDeviceOptions.SoundQualityExcellence;
            if (RevisionInfo[0] == Convert.ToByte('g')
                && RevisionInfo[1] == Convert.ToByte('d')
                && RevisionInfo[2] == Convert.ToByte('c'))
            {
                CustomOptions |= (CustomMadeDeviceOptions) RevisionInfo[3];
                CustomOptions |= (CustomMadeDeviceOptions) (RevisionInfo[4] << 8);
            }
        }

        /// <summary>
        /// Each byte becomes two upper-case hex digits, e.g. {0x00,0x01,0x23,0x45} gives
        /// "00012345".
        /// </summary>
        private string GetSerialNumberAsString(IEnumerable<byte> serialNumber)
        {
            var builder = new StringBuilder();
            foreach (var num in serialNumber)
                builder.AppendFormat("{0:X2}", num);
            return builder.ToString();
        }

        private ProcessorType ConvertIdentifierToProcessorType(byte id)
        {
            return _processorTypeDict.FirstOrDefault(e => e.Value == id).Key;
        }

        /// <summary>
        /// Types not in the table throw instead of being written.
        /// </summary>
        private byte ConvertProcessorTypeToIdentifier(ProcessorType type)
        {
            if (!_processorTypeDict.TryGetValue(type, out var res))
                throw new ArgumentOutOfRangeException(nameof(type), ProcessorType,
                    "Processor is currently not supported");
            return (byte) res;
        }

        public override string ToString()
        {
            // RevisionInfo is printed through BitConverter as dash-separated hex pairs.
            var format =
                $"{{0}}{nameof(MasterTrimPattern)}:{{1}} {nameof(EnableMasterTrimPattern)}:{{2}} {nameof(SerialNumber)}:{{3}} {nameof(IsForXImplant)}:{{4}} {nameof(ProcessorType)}:{{5}} {nameof(Revision)}:{{6}} {nameof(RevisionInfo)}:{{7}} {nameof(IsFactorySetting)}:{{8}} {nameof(CustomOptions)}:{{9}}";
            return string.Format(format, string.Empty, MasterTrimPattern, EnableMasterTrimPattern, SerialNumber,
                IsForXImplant, ProcessorType, Revision, BitConverter.ToString(RevisionInfo), IsFactorySetting,
                CustomOptions);
        }
    }

    public static class DeviceDescriptorExtensions
    {
        /// <summary>
        /// Creates the EEPROM object for the processor id and attaches the I2C channel, throwing
        /// ArgumentNullException on null. It then reads Size bytes at the EEPROM's descriptor
        /// address and parses them. Any length, CRC or marker failure from SetFromImage propagates
        /// to the caller.
        /// </summary>
        public static async Task<DeviceDescriptor> ReadDeviceDescriptorAsync(this IProcessorI2c processorI2C,
            int processorId, CancellationToken cancellationToken = default(CancellationToken))
        {
            PortableLogger.Instance.Debug("Entering function " + nameof(ReadDeviceDescriptorAsync),
                $"ProcessorId: {processorId}");
            var eeprom = ProcessorUtil.CreateEepromBasedOnTheProcessorId(processorId);
            eeprom.ProcessorI2c = processorI2C ?? throw new ArgumentNullException(nameof(processorI2C));
            var deviceDescriptor = new DeviceDescriptor();
            var deviceDescriptorImage = await eeprom
                .ReadAsync(eeprom.DeviceDescriptorAddress, deviceDescriptor.Size,
                    cancellationToken).ConfigureAwait(false);

            deviceDescriptor.SetFromImage(deviceDescriptorImage);
            return deviceDescriptor;
        }
    }
}
