namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    using System;
    using Dradedor.SignalProcessing.Asp2.Banks;
    using Dradedor.SignalProcessing.Asp2.Banks.Field;
    using Dradedor.SignalProcessing.Asp2.Banks.Interpreter;
    using Dradedor.SignalProcessing.Asp2.Log;
    using Dradedor.SignalProcessing.Asp2.Utility;

    /// <summary>
    /// Fields are laid out in declaration order within the bank, so the order of construction below
    /// fixes each field's bit position in the trim pattern image.
    /// </summary>
    public class MasterTrimPattern : Bank
    {
        public readonly UnsignedIntField TrimPattern;

        public readonly UnsignedIntField EnableTrimPattern;

        public readonly BinaryCodedDecimalInterpreter SerialNumber;

        public readonly UnsignedIntField XcCoding;

        public readonly UnsignedIntField DeviceType;

        public readonly UnsignedIntField DeviceRevision;

        public readonly ByteArrayField RevisionInfo;

        public readonly ChecksumField CheckSum;

        public readonly ByteArrayField FactoryIndicator;

        /// <summary>
        /// Initializes a new instance of the <see cref="MasterTrimPattern"/> class.
        /// </summary>
        public MasterTrimPattern()
            : base(null)
        {
            this.TrimPattern = new UnsignedIntField(this, 8, 0);
            this.EnableTrimPattern = new UnsignedIntField(this, 8, 0);

            // Serial number, value as bcd
            this.SerialNumber = new BinaryCodedDecimalInterpreter(new Bank(this, 32), true);

            // Defaults to 0x5A when no image is loaded.
            this.XcCoding = new UnsignedIntField(this, 8, 0x5A);
            this.DeviceType = new UnsignedIntField(this, 8, 0);
            this.DeviceRevision = new UnsignedIntField(this, 8, 0);
            this.RevisionInfo = new ByteArrayField(this, 32, null, true);

            // The CRC covers the bytes before it up to the given last-byte length of 41, so adding
            // or resizing a field ahead of it changes what is hashed.
            this.CheckSum = new ChecksumField(
              this,
              new Crc16Ccitt(0x1021, 0xE0E4, true),
              16,
              0, 41);
            // Defaults to the two bytes 0xFA, 0xCD when no image is loaded.
            this.FactoryIndicator = new ByteArrayField(this, 2, new byte[2] { 0xFA, 0xCD }, true);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MasterTrimPattern"/> class using a existing master trim pattern
        /// </summary>
        /// <param name="image">A raw memory image from MTP</param>
        public MasterTrimPattern(byte[] image)
            : this()
        {
            // The parameterless constructor must run first so every field exists before the image
            // is spread over them.
            this.SetFromImage(image, true);
        }

        /// <summary>
        /// Converts a 32-bit int serial number into 32-bit binary coded decimal
        /// </summary>
        /// <param name="serialNumber">32-bit int serial number</param>
        /// <returns>The binary coded decimal</returns>
        public static uint SerialNumberToBcdSerialNumber(uint serialNumber)
        {
            // BCD holds one decimal digit per 4 bits, so a 32-bit value carries at most eight
            // digits; for example 1234 becomes 0x1234.
            return Conversions.UInt32ToBinaryCodedDecimal(serialNumber);
        }

        /// <summary>
        /// Converts Binary Coded Decimal to 32-Bit Int
        /// </summary>
        /// <param name="bcdSerialNumber">32-bit Binary Coded Decimal</param>
        /// <returns>32-bit int</returns>
        public static uint BcdSerialNumberToSerialNumber(uint bcdSerialNumber)
        {
            // Inverse of the BCD conversion; for example 0x1234 gives 1234.
            return Conversions.BinaryCodedDecimalToUInt32(bcdSerialNumber);
        }
    }
}
