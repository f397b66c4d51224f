using System.Security.Cryptography;

namespace Dradedor.Core.Utility.Common
{
    /// <summary>
    /// Encapsulates a CRC-16-CCITT calculation.
    /// </summary>
    public class Crc16Ccitt : HashAlgorithm
    {
        private int currentCrc;
        private int presetBytesXored;
        private readonly bool xorMessageIntoCrcOffset, autoAugmentMessage;
        private readonly int initialCrc;
        private readonly int polynomial;

        #region Static

        /// <summary>
        /// Default polynomial used.
        /// </summary>
        public const int DefaultPolynomial = 0x1021;

        /// <summary>
        /// Default initial CRC used.
        /// </summary>
        public const int DefaultInitialCrc = 0xE0E4;

        #endregion

        #region Constructor

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public Crc16Ccitt() : this(DefaultPolynomial, DefaultInitialCrc, false, true) { }

        /// <summary>
        /// Constructor where you can specify the polynomial, initial crc, xorMessageIntoCrcOffset and autoAugmentMessage.
        /// </summary>
        /// <param name="polynomial"></param>
        /// <param name="initialCrc"></param>
        /// <param name="xorMessageIntoCrcOffset"></param>
        /// <param name="autoAugmentMessage"></param>
        public Crc16Ccitt(int polynomial, int initialCrc, bool xorMessageIntoCrcOffset, bool autoAugmentMessage)
        {
            this.initialCrc = initialCrc;
            this.polynomial = polynomial;
            this.xorMessageIntoCrcOffset = xorMessageIntoCrcOffset;
            this.autoAugmentMessage = autoAugmentMessage;
            Initialize();
        }

        /// <summary>
        /// Constructor where you can specify the polynomial and initial crc.
        /// </summary>
        /// <param name="polynomial"></param>
        /// <param name="initialCrc"></param>
        public Crc16Ccitt(int polynomial, int initialCrc) : this(polynomial, initialCrc, false, true) { }

        /// <summary>
        /// Constructor where you can specify the polynomial, initial crc and xorMessageIntoCrcOffset.
        /// </summary>
        public Crc16Ccitt(int polynomial, int initialCrc, bool xorMessageIntoCrcOffset) : this(polynomial, initialCrc, xorMessageIntoCrcOffset, true) { }

        #endregion

        #region Overridden Methods

        protected override void HashCore(byte[] buffer, int offset, int count)
        {
            // With autoAugmentMessage, HashFinal feeds two zero bytes once, which moves the last
            // message bits all the way through the 16-bit register.
            byte[] message = new byte[count];

            for (int i = 0; i < count; i++)
            {
                message[i] = buffer[offset + i];
            }

            // Between calls the CRC is stored unshifted; here it moves to bits 8..23, and it is
            // shifted back at the end.
            currentCrc <<= 8;
            // If stated xor message into lower crc offset
            int i1 = 0;
            if (xorMessageIntoCrcOffset)
            {
                // The first byte goes into bits 16..23 and the second into bits 8..15, even when
                // they arrive in different blocks; the loop then skips them.
                while (presetBytesXored < 2 && i1 < count)
                {
                    currentCrc ^= message[i1] << (0x10 - 8 * presetBytesXored);
                    presetBytesXored++;
                    i1++;
                }
            }

            for (int i = i1; i < count; i++)
            {
                // Each byte enters at bits 0..7 and reaches bits 8..15 after the eight shifts.
                currentCrc ^= message[i];

                for (int j = 0; j < 8; j++)
                {
                    currentCrc = currentCrc << 1;
                    // Bit 24 is the bit pushed out of the CRC in bits 8..23. Bits above it are
                    // never cleared, but they never move back down into bits 8..23, so they cannot
                    // change the result.
                    if ((currentCrc & 0x1000000) != 0)
                    {
                        currentCrc ^= (polynomial << 8);
                    }
                }
            }


            currentCrc >>= 8;
        }

        protected override byte[] HashFinal()
        {
            if (autoAugmentMessage)
            {
                HashCore(new byte[2], 0, 2);
            }

            HashValue = new byte[2];
            // The cast keeps only bits 8..15.
            HashValue[0] = (byte)(currentCrc >> 8);
            HashValue[1] = (byte)(currentCrc & 0xFF);
            return HashValue;
        }

        /// <summary>
        /// "D3" pads to at least three digits, e.g. 7 prints as "007"; larger values print in full.
        /// </summary>
        public override string ToString() => ToNumber().ToString("D3");

        public virtual uint ToNumber() => ((uint)Hash[0] << 8) + Hash[1];

        public override void Initialize()
        {
            currentCrc = initialCrc;
            presetBytesXored = 0;
        }

        #endregion
    }
}
