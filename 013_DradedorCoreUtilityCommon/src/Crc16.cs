/*
 * Calculates a 16-bit CRC through the HashAlgorithm pipeline: HashCore moves each input byte bit
 * by bit through a register kept in currentCrc between blocks, HashFinal emits that register as
 * two bytes, and ToNumber rebuilds the number from the finished Hash.
 */
using System.Security.Cryptography;

namespace Dradedor.Core.Utility.Common
{
    /// <summary>
    /// Encapsulates a CRC 16 calculation.
    /// </summary>
    public class Crc16 : HashAlgorithm
    {
        private uint currentCrc;
        private readonly uint initialCrc;
        private readonly uint polynomial;

        #region Static

        /// <summary>
        /// Default polynomial used.
        /// </summary>
        public const uint DefaultPolynomial = 0x1040;
        /// <summary>
        /// Default initial CRC used.
        /// </summary>
        public static uint DefaultInitialCrc = 0xE0E4;

        #endregion

        #region Constructor

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public Crc16() : this(DefaultPolynomial, DefaultInitialCrc) { }

        public Crc16(uint Polynomial, uint InitialCrc)
        {
            initialCrc = InitialCrc;
            polynomial = Polynomial;
            Initialize();
        }

        #endregion

        #region Public Methods

        public override void Initialize()
        {
            currentCrc = initialCrc;
        }

        protected override void HashCore(byte[] buffer, int offset, int count)
        {
            for (var i = offset; i < offset + count; i++)
            {
                // The CRC sits in bits 8 to 23 and the new data byte in bits 0 to 7, so each left
                // shift moves one data bit into the CRC's lowest bit.
                var b = (currentCrc << 8) + buffer[i];

                for (var j = 0; j < 8; j++)
                {
                    b <<= 1;

                    var bit1 = b & 0x1000000;
                    var bit2 = (b & 0x100) << 16;

                    // Feedback is the CRC bit pushed out at bit 24 XORed with the data bit just
                    // shifted into bit 8; bit2 is moved up 16 places so both can be compared at
                    // the same position.
                    if ((bit1 ^ bit2) > 0)
                    {
                        b |= 0x100;
                        b ^= (polynomial << 8);
                    }
                    else
                    {
                        b = (uint)(~(~b | 0x100));
                    }
                    b = (uint)(~(~b | 0x1000000));
                }
                currentCrc = b >> 8;
            }
        }

        protected override byte[] HashFinal()
        {
            var hash = new byte[2];
            // High byte first, so a register of 0x1234 gives {0x12, 0x34}.
            hash[0] = (byte)((currentCrc >> 8) & 0xFF);
            hash[1] = (byte)(currentCrc & 0xFF);
            return hash;
        }

        public override string ToString() => ToNumber().ToString();

        public virtual uint ToNumber()
        {
            uint toReturn = ((uint)Hash[0]) << 8;
            toReturn += Hash[1];
            return toReturn;
        }

        #endregion
    }
}
