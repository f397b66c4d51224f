using System.Security.Cryptography;

namespace Dradedor.Core.Utility.Common
{
    /// <summary>
    /// Encapsulates a CRC-4 calculation.
    /// </summary>
    public class Crc4 : HashAlgorithm
    {
        private int currentCrc;
        private bool firstNibbleTaken;
        private readonly bool autoReverseBits;
        private readonly int initialCrc;
        private readonly int polynomial;

        #region Static

        /// <summary>
        /// Default polynomial used.
        /// </summary>
        public const int DefaultPolynomial = 0x3;
        /// <summary>
        /// Default CRC initial used.
        /// </summary>
        public const int DefaultInitialCrc = 0x5;

        #endregion

        #region Constructor

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public Crc4() : this(DefaultPolynomial, DefaultInitialCrc, true) { }

        /// <summary>
        /// Constructor where you can specify the polynomial, initial CRC and message manipulation.
        /// </summary>
        /// <param name="polynomial"></param>
        /// <param name="initialCrc"></param>
        /// <param name="autoReverse"></param>
        public Crc4(int polynomial, int initialCrc, bool autoReverse)
        {
            this.initialCrc = initialCrc;
            this.polynomial = polynomial;
            autoReverseBits = autoReverse;
            Initialize();
        }

        /// <summary>
        /// Constructor where you can specify the polynomial and initial CRC.
        /// </summary>
        /// <param name="polynomial"></param>
        /// <param name="initialCrc"></param>
        public Crc4(int polynomial, int initialCrc) : this(polynomial, initialCrc, true) { }

        #endregion

        #region Protected methods

        protected override void HashCore(byte[] buffer, int offset, int count)
        {
            // Flip source any bits, if requested
            var bytes = new byte[count];
            for (var i = 0; i < count; i++)
            {
                // With autoReverseBits, every input byte passes through
                // ByteUtility.ReverseBitOrder before it is used.
                bytes[i] = (byte)(autoReverseBits ? ByteUtility.ReverseBitOrder(buffer[offset + i]) : buffer[offset + i]);
            }

            // The 4-bit CRC is worked on in bits 4..7, with bit 8 as the bit pushed out.
            currentCrc <<= 4;

            // Check to avoid index out of bounds
            var firstNibble = 0;
            if (count > 0 && !firstNibbleTaken)
            {
                // The upper nibble of the message's first byte goes straight into the CRC without
                // division, so the loop starts at nibble index 1; later blocks divide every
                // nibble. With empty input only the initial CRC is transformed.
                currentCrc ^= bytes[0] & 0xF0;
                firstNibbleTaken = true;
                firstNibble = 1;
            }

            // Only if array contains more than 1 element is the upper nibble of the second byte of any relevance
            for (var i = firstNibble; i < bytes.Length * 2; ++i)
            {
                // Nibble index i takes the upper nibble of byte i/2 when i is even and the lower
                // nibble when it is odd; i=1 is the low nibble of byte 0, and i=2 is the high
                // nibble of byte 1.
                currentCrc ^= (((bytes[i / 2] >> (i % 2 == 0 ? 4 : 0)) & 0x0F));

                for (var b = 0; b < 4; ++b)
                {
                    currentCrc = currentCrc << 1;

                    // Higher bits left after this test move further up and never come back into
                    // bits 4..7.
                    if ((currentCrc & 256) != 0)
                    {
                        currentCrc ^= polynomial << 4;
                    }
                }
            }
            currentCrc = (currentCrc >> 4) & 0xF;
        }

        protected override byte[] HashFinal()
        {
            HashValue = new byte[1];
            // Flip message if required
            HashValue[0] = (byte)(autoReverseBits
                ? ((int)ByteUtility.ReverseBitOrder((byte)currentCrc)) >> 4
                : currentCrc);
            return HashValue;
        }

        #endregion

        #region Public Methods

        public override void Initialize()
        {
            currentCrc = initialCrc;
            firstNibbleTaken = false;
        }

        public int ToNumber() => Hash[0];

        #endregion
    }
}
