/*
 * Describes a master trim pattern record as a root bank with no parent. It holds trim pattern and
 * enable bytes, a serial number kept as binary-coded decimal in its own sub-bank, device coding,
 * type and revision fields, revision bytes, a CRC-16 checksum field and a fixed two-byte factory
 * indicator. The parameterless constructor builds the field layout in declaration order, and the
 * byte-array constructor reuses that layout and then loads an existing image into it. Two static
 * helpers convert serial numbers between plain and BCD form.
 */
using System;
using System.Security.Cryptography;
using Banks = Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Utility = Dradedor.Legacy.SignalProcessing.Asp2.Utility;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    /// <summary>
    /// A class representing the master trim pattern descriptor.
    /// </summary>
    public class MasterTrimPattern : Banks.Bank
    {
        #region Fields

        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField TrimPattern;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField EnableTrimPattern;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Interpreter.BinaryCodedDecimalInterpreter SerialNumber;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField XcCoding;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField DeviceType;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField DeviceRevision;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.ByteArrayField RevisionInfo;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.ChecksumField CheckSum;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.ByteArrayField FactoryIndicator;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Constructor for class MasterTrimPattern.
        /// </summary>
        public MasterTrimPattern() : base(null)
        {
            TrimPattern = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField(this, 8);
            EnableTrimPattern = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField(this, 8);
            // The serial number is a BinaryCodedDecimalInterpreter that wraps a child Bank of this
            // record created with size 32, rather than a plain field.
            SerialNumber = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Interpreter.BinaryCodedDecimalInterpreter(new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank(this, 32), true);
            // XcCoding is the only integer field here given an explicit default, 90.
            XcCoding = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField(this, 8, defaultValue: 90);
            DeviceType = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField(this, 8);
            DeviceRevision = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField(this, 8);
            RevisionInfo = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.ByteArrayField(this, 32, null, true);
            // The CRC uses the CCITT polynomial 0x1021 with the initial value 0xE0E4.
            CheckSum = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.ChecksumField(this, new Utility.Crc16Ccitt(0x1021, 0xE0E4, true, true), 16, 0, 41, true, true);
            FactoryIndicator = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.ByteArrayField(this, 2, new byte[2] { 0xFA, 0xCD }, true);
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so every field exists before SetFromImage
        /// fills them from the image.
        /// </summary>
        public MasterTrimPattern(byte[] image) : this()
        {
            SetFromImage(image, true);
        }
        #endregion // Constructors

        #region Methods

        /// <summary>
        /// Converts a plain number to BCD, one decimal digit per 4-bit nibble; for example, 1234
        /// becomes 0x1234.
        /// </summary>
        public static UInt32 SerialNumberToBcdSerialNumber(UInt32 serialNumber)
        {
            return Utility.Conversions.UInt32ToBinaryCodedDecimal(serialNumber);
        }

        /// <summary>
        /// Reverses SerialNumberToBcdSerialNumber, so 0x1234 becomes 1234.
        /// </summary>
        public static UInt32 BcdSerialNumberToSerialNumber(UInt32 bcdSerialNumber)
        {
            return Utility.Conversions.BinaryCodedDecimalToUInt32(bcdSerialNumber);
        }
        #endregion // Methods
    }
}
