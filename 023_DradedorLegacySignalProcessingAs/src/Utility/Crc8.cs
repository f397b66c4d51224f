using System.Globalization;
using System.Security.Cryptography;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Utility
{
    /// <summary>
    /// Realizes a 8Bit CRC sigma (x)=x^8 + x^2 + x + 1
    /// </summary>
    internal class Crc8 : HashAlgorithm
    {
        /// <summary>
        /// Default polynomial
        /// </summary>
        public const byte DefaultPolynomial = 0x7;

        /// <summary>
        /// Default initial CRC
        /// </summary>
        public const byte DefaultInitialCrc = 0;

        private uint currentCrc;
        private bool tableDriven;
        private bool autoAugmentation;
        private int[] table;
        private readonly uint initialCrc;
        private readonly byte polynomial;

        /// <summary>
        /// creates a new Crc8 object with standard parameters
        /// </summary>
        public Crc8()
            : this(DefaultPolynomial, DefaultInitialCrc, true, false)
        {
        }

        /// <summary>
        /// Creates a new Crc8 instance with the given parameters
        /// </summary>
        /// <param name="polynomial">polynomial</param>
        /// <param name="initialCrc">initial Crc value</param>
        /// <param name="autoAugmentation">true if message should be automatically augmented before crc computation</param>
        /// <param name="tableDriven">true if crc computation should be table driven</param>
        public Crc8(byte polynomial, uint initialCrc, bool autoAugmentation, bool tableDriven)
        {
            this.initialCrc = initialCrc;
            this.polynomial = polynomial;
            this.autoAugmentation = autoAugmentation;
            this.tableDriven = tableDriven;

            Initialize();
        }

        /// <summary>
        /// Creates a new Crc8 instance with the given parameters
        /// </summary>
        /// <param name="initialCrc">initial Crc value</param>
        public Crc8(uint initialCrc)
            : this(DefaultPolynomial, initialCrc, true, false)
        {
        }

        /// <summary>
        /// Creates a new Crc8 instance with the given parameters
        /// </summary>
        /// <param name="tableDriven">true if crc computation should be table driven</param>
        public Crc8(bool tableDriven)
            : this(DefaultPolynomial, DefaultInitialCrc, true, tableDriven)
        {
        }

        protected override void HashCore(byte[] buffer, int offset, int count)
        {
            var tempBuffer = new byte[count];

            for (var i = 0; i < count; i++)
            {
                tempBuffer[i] = buffer[offset + i];
            }

            // Each call continues from currentCrc, so separate blocks chain.
            var crc = (int)currentCrc;

            for (var k = 0; k < tempBuffer.Length; k++)
            {
                // The CRC is kept in bits 8..15, and the message byte enters through the low byte.
                crc ^= tempBuffer[k];

                if (tableDriven)
                {
                    // The high byte holds the CRC and is used as the table index. This matches the
                    // layout InitTable builds.
                    var index = (byte)(crc >> 8);

                    crc <<= 8;
                    crc ^= table[index];
                }
                else
                {
                    ProcessByte(ref crc);
                }
            }

            currentCrc = (uint) crc;
        }

        /// <summary>
        /// retrieves the crc
        /// </summary>
        /// <returns></returns>
        protected override byte[] HashFinal()
        {
            if (autoAugmentation)
            {
                // The message is augmented once, after its last block.
                HashCore(new byte[1], 0, 1);
            }

            var temp = new byte[1];
            // The CRC is in bits 8..15, so its high byte is the result.
            temp[0] = (byte)(currentCrc >> 8);

            return temp;
        }

        /// <summary>
        /// resets the crc to the initial crc
        /// </summary>
        public override void Initialize()
        {
            currentCrc = initialCrc;

            if (tableDriven)
            {
                InitTable();
            }
        }

        /// <summary>
        /// converts the crc to a string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var np = new NumberFormatInfo();
            // A fresh NumberFormatInfo is culture-independent, so the text does not vary with the
            // current culture.
            return ToNumber().ToString("D3", np);
        }

        /// <summary>
        /// returns the crc value
        /// </summary>
        /// <returns></returns>
        public virtual uint ToNumber()
        { 
            return Hash[0];
        }

        private void InitTable()
        {
            table = new int[256];

            int i;
            var register = 0;

            for (i = 0; i < 256; i++)
            {
                // Entry i is the register after shifting byte i through eight steps from the high
                // byte.
                register = i << 8;
                ProcessByte(ref register);
                table[i] = register;
            }
        }

        private void ProcessByte(ref int register)
        {
            for (var j = 0; j < 8; j++)
            {
                register = register << 1;
                // Bit 16 is the bit shifted out of the CRC held in bits 8..15.
                if ((register & 0x10000) != 0)
                {
                    register = register ^ (polynomial << 8);
                }
            }
        }
    }
}
