using System.Security.Cryptography;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Utility
{
    /// <summary>
    /// Realizes a 16Bit CRC sigma (x)=x^16 + x^12 + x^5 + 1, using CCITT addon (&amp;)
    /// </summary>
    internal class Crc16Ccitt : HashAlgorithm
    {
        /// <summary>
        /// Default polynomial
        /// </summary>
        public const int DefaultPolynomial = 0x1021;

        /// <summary>
        /// Default initial CRC
        /// </summary>
        public const int DefaultInitialCrc = 0xE0E4;

        private int currentCrc;
        private int presetBytesXored;
        private readonly bool xorMessageIntoCrcOffset;
        private readonly bool autoAugmentMessage;
        private readonly int initialCrc;
        private readonly int polynomial;

        /// <summary>
        /// creates a new Crc16CCITT object with standard parameters
        /// </summary>
        public Crc16Ccitt():this(DefaultPolynomial, DefaultInitialCrc, false, true)
        {}

        /// <summary>
        /// Creates a new Crc16CCITT instance with the given parameters
        /// </summary>
        /// <param name="polynomial">polynomial</param>
        /// <param name="initialCrc">initial Crc value</param>
        /// <param name="xorMessageIntoCrcOffset">true, if message has to be xor'ed into the first two bytes of the crc preset. otherwise false</param>
        /// <param name="autoAugmentMessage">true, if 0 shall be appended to the message automatically by this class, otherwise false</param>
        public Crc16Ccitt(int polynomial, int initialCrc, bool xorMessageIntoCrcOffset, bool autoAugmentMessage)
        {
            this.initialCrc = initialCrc;
            this.polynomial = polynomial;
            this.xorMessageIntoCrcOffset = xorMessageIntoCrcOffset;
            this.autoAugmentMessage = autoAugmentMessage;

            Initialize();
        }

        /// <summary>
        /// Creates a new Crc16CCITT instance with the given parameters. Message is automatically augmented.
        /// </summary>
        /// <param name="polynomial">polynomial</param>
        /// <param name="initialCrc">initial Crc value</param>
        public Crc16Ccitt(int polynomial, int initialCrc)
            : this(polynomial, initialCrc ,false, true)
        {
        }

        /// <summary>
        /// Creates a new Crc16CCITT instance with the given parameters
        /// </summary>
        /// <param name="polynomial">polynomial</param>
        /// <param name="initialCrc">initial Crc value</param>
        /// <param name="xorMessageIntoCrcOffset">true, if message has to be xor'ed into the first two bytes of the crc preset. otherwise false</param>
        public Crc16Ccitt(int polynomial, int initialCrc, bool xorMessageIntoCrcOffset)
            : this(polynomial, initialCrc, xorMessageIntoCrcOffset, true)
        {}

        protected override void HashCore(byte[] buffer, int offset, int count)
        {
            // With augmentation, two zero bytes are appended once after the whole message, in
            // HashFinal.
            var tempBuffer = new byte[count];

            for (var i = 0; i < count; i++)
            {
                tempBuffer[i] = buffer[offset + i];
            }
            // The 16-bit CRC is kept in bits 8..23, and each message byte is XORed into the low
            // byte before its 8 shifts.
            currentCrc <<= 8;

            var iOffset = 0;
            if (xorMessageIntoCrcOffset)
            {
                // In this mode the first two message bytes are XORed into the preset instead of
                // being shifted in, even when they arrive in different blocks. The loop then
                // starts after them.
                while (presetBytesXored < 2 && iOffset < tempBuffer.Length)
                {
                    currentCrc ^= tempBuffer[iOffset] << (16 - 8 * presetBytesXored);
                    presetBytesXored++;
                    iOffset++;
                }
            }

            for (var i = iOffset; i < tempBuffer.Length; i++)
            {
                currentCrc ^= tempBuffer[i];
                for (var j = 0; j < 8; j++)
                {
                    currentCrc <<= 1;
                    // Bit 24 is the bit shifted out of the 16-bit CRC held in bits 8..23, so the
                    // polynomial is shifted to match.
                    if ((currentCrc & 0x01000000) != 0)
                    {
                        currentCrc ^= (polynomial << 8);
                    }
                }
            }
            // This restores the CRC to bits 0..15. The next HashCore call continues from this
            // value.
            currentCrc >>= 8;
        }

        /// <summary>
        /// retrieves the crc
        /// </summary>
        /// <returns></returns>
        protected override byte[] HashFinal()
        {
            if (autoAugmentMessage)
            {
                HashCore(new byte[2], 0, 2);
            }
            HashValue = new byte[2];
            // The high byte comes first, which ToNumber relies on when it rebuilds the value.
            HashValue[0] = (byte)(currentCrc >> 8);
            HashValue[1] = (byte)(currentCrc & 0xff);
            
            return HashValue;
        }

        /// <summary>
        /// converts the crc to a string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ToNumber().ToString("D3");
        }

        /// <summary>
        /// returns the crc value
        /// </summary>
        /// <returns></returns>
        public virtual uint ToNumber()
        {
            // Hash is filled only after a hash has been computed, for example with ComputeHash.
            return (uint)(Hash[0] * 0x100) + Hash[1];
        }

        /// <summary>
        /// resets the crc to the initial crc
        /// </summary>
        public override void Initialize()
        {
            currentCrc = initialCrc;
            presetBytesXored = 0;
        }
    }
}
