using System.Security.Cryptography;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Utility
{
    /// <summary>
    /// Realizes a 4Bit CRC sigma (x)=x^4 + x + 1
    /// </summary>
    internal class Crc4 : HashAlgorithm
    {
        /// <summary>
        /// Default polynomial
        /// </summary>
        public const int DefaultPolynomial = 0x3;

        /// <summary>
        /// Default initial CRC
        /// </summary>
        public const int DefaultInitialCrc = 0x5;

        private int currentCrc;
        private bool firstNibbleTaken;
        private readonly bool autoReverseBits;
        private readonly int initialCrc;
        private readonly int polynomial;

        /// <summary>
        /// creates a new Crc4 object with standard parameters
        /// </summary>
        public Crc4()
            : this(DefaultPolynomial, DefaultInitialCrc, true)
        { }

        /// <summary>
        /// Creates a new Crc4 instance with the given parameters
        /// </summary>
        /// <param name="polynomial">polynomial</param>
        /// <param name="initialCrc">initial Crc value</param>
        /// <param name="autoReverse">optionally avoid reversing of input bits</param>

        public Crc4(int polynomial, int initialCrc, bool autoReverse)
        {
            this.initialCrc = initialCrc;
            this.polynomial = polynomial;
            autoReverseBits = autoReverse;
            Initialize();
        }

        /// <summary>
        /// Creates a new Crc4 instance with the given parameters
        /// </summary>
        /// <param name="polynomial">polynomial</param>
        /// <param name="initialCrc">initial Crc value</param>
        public Crc4(int polynomial, int initialCrc)
            : this(polynomial, initialCrc, true)
        { }

        protected override void HashCore(byte[] buffer, int offset, int count)
        {
            var tempBuffer = new byte[count];

            for (var i = 0; i < count; i++)
            {
                // With autoReverseBits set, every byte is processed LSB first.
                tempBuffer[i] = autoReverseBits 
                    ? ByteUtility.ReverseBitOrder(buffer[offset + i])
                    : buffer[offset + i];
            }

            // The 4-bit CRC is kept in bits 4..7 of the register.
            currentCrc <<= 4;

            // The message's first high nibble is XORed straight into the CRC slot without being
            // shifted, so the loop starts at nibble 1; later blocks shift in every nibble.
            var firstNibble = 0;
            if (count > 0 && !firstNibbleTaken)
            {
                currentCrc ^= (tempBuffer[0] & 0xf0);
                firstNibbleTaken = true;
                firstNibble = 1;
            }

            for (var i = firstNibble; i < 2 * tempBuffer.Length; i++)
            {
                // Even i takes the high nibble of byte i/2, and odd i takes the low nibble.
                currentCrc ^= (tempBuffer[i/2] >> ((i%2)==0 ? 4 : 0)) & 0x0f;
                for (var j = 0; j < 4; j++)
                {
                    currentCrc <<= 1;
                    // Bit 8 is the bit shifted out of the CRC held in bits 4..7.
                    if ((currentCrc & 0x0100) != 0)
                    {
                        currentCrc ^= (polynomial << 4);
                    }
                }
            }

            // The result is brought back to 4 bits. With reversal, its bit order is mirrored
            // within the nibble in HashFinal to match the reversed input.
            currentCrc = (currentCrc >> 4) & 0x0f;
        }

        /// <summary>
        /// retrieves the crc
        /// </summary>
        /// <returns></returns>
        protected override byte[] HashFinal()
        {
            HashValue = new byte[1];
            HashValue[0] = autoReverseBits
                ? (byte)(ByteUtility.ReverseBitOrder((byte)currentCrc) >> 4)
                : (byte)currentCrc;

            return HashValue;
        }

        /// <summary>
        /// resets the crc to the initial crc
        /// </summary>
        public override void Initialize()
        {
            currentCrc = initialCrc;
            firstNibbleTaken = false;
        }


        /// <summary>
        /// returns the crc value
        /// </summary>
        /// <returns></returns>
        public int ToNumber()
        {
            return Hash[0];
        }
    }
}
