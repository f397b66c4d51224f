using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Banks.Field;
using Dradedor.Core.Hardware.Processors.Banks.Interpreter;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets
{
    /// <summary>The STM device descriptor parameter set register bank.</summary>
    public class DeviceDescriptorParameterSet : Bank
    {
        /// <summary>Used to trim the device</summary>
        public readonly UnsignedIntField TrimPattern;

        /// <summary>Used to turn on trim pattern</summary>
        public readonly UnsignedIntField EnableTrimPattern;

        /// <summary>The serial number of the device</summary>
        public readonly BinaryCodedDecimalInterpreter BcdSerialNumber;

        /// <summary>Coding class type</summary>
        public readonly UnsignedIntField XcCoding;

        /// <summary>Device class type</summary>
        public readonly UnsignedIntField DeviceType;

        /// <summary>Electronics revision</summary>
        public readonly UnsignedIntField DeviceRevision;

        /// <summary>Software Upgradable Revision</summary>
        public readonly ByteArrayField RevisionInfo;

        /// <summary>CRC</summary>
        public readonly ChecksumField CheckSum;

        /// <summary>Unique number like jtag reset value</summary>
        public readonly ByteArrayField FactoryIndicator;

        /// <summary>Initializes a new instance of the <see cref="DeviceDescriptorParameterSet"/> class.</summary>
        public DeviceDescriptorParameterSet() : base(null)
        {
            TrimPattern = new UnsignedIntField(this, 8, 0);
            EnableTrimPattern = new UnsignedIntField(this, 8, 0);
            // The serial number takes a 32-bit sub-bank, which holds eight BCD digits.
            BcdSerialNumber = new BinaryCodedDecimalInterpreter(new Bank(this, 4 * 8), true);
            // The default coding value here is 90, while the other descriptor fields default to
            // zero.
            XcCoding = new UnsignedIntField(this, 8, 90);
            DeviceType = new UnsignedIntField(this, 8, 0);
            DeviceRevision = new UnsignedIntField(this, 8, 0);
            RevisionInfo = new ByteArrayField(this, 32, null, true);
            // A CRC-16 with polynomial 0x1021, seeded with 0xE0E4, is stored in a 16-bit field.
            // Its remaining constructor arguments set which bytes of the descriptor it covers.
            CheckSum = new ChecksumField(this, new Crc16Ccitt(0x1021, 0xE0E4, true, true), 16, 0, 41, true, true);
            // The factory indicator defaults to the two bytes FA CD.
            FactoryIndicator = new ByteArrayField(this, 2, new byte[] { 0xFA, 0xCD }, true);
        }
        
        /// Convert the serial number to bcd
        public static uint SerialNumberToBcdSerialNumber(uint serialNumber)
        {
            // A 32-bit BCD value holds eight decimal digits, so serial numbers above 99999999
            // cannot be represented.
            return Conversions.UInt32ToBinaryCodedDecimal(serialNumber);
        }

        /// Convert the bcd serial number to serial
        public static uint BcdSerialNumberToSerialNumber(uint bcdSerialNumber)
        {
            // This is the inverse of SerialNumberToBcdSerialNumber. For example, BCD 0x00123456
            // gives the serial number 123456.
            return Conversions.BinaryCodedDecimalToUInt32(bcdSerialNumber);
        }
    }
}
