using System.Globalization;
using System.Security.Cryptography;

namespace Dradedor.Core.Utility.Common
{
    /// <summary>
    /// Encapsulates a CRC-8 calculation.
    /// </summary>
    public class Crc8 : HashAlgorithm
    {
        private uint currentCrc;
        private bool tableDriven;
        private bool autoAugmentation;
        private int[] table;
        private readonly uint initialCrc;
        private readonly byte polynomial;

        #region Static

        public const byte DefaultPolynomial = 0x7;
        public const byte DefaultInitialCrc = 0x0;

        #endregion

        #region Constructor

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public Crc8()
            : this(DefaultPolynomial, DefaultInitialCrc, true, false) { }

        /// <summary>
        /// Constructor where you can specify the polynomial, the initial CRC, the ability to augment the message and 
        /// uportunity to go the table driven way.
        /// </summary>
        /// <param name="polynomial"></param>
        /// <param name="initialCrc"></param>
        /// <param name="autoAugmentation"></param>
        /// <param name="tableDriven"></param>
        public Crc8(byte polynomial, uint initialCrc, bool autoAugmentation, bool tableDriven)
        {
            this.initialCrc = initialCrc;
            this.polynomial = polynomial;
            this.autoAugmentation = autoAugmentation;
            this.tableDriven = tableDriven;
            Initialize();
        }

        /// <summary>
        /// Constructor where you can specify the initial crc.
        /// </summary>
        /// <param name="initialCrc"></param>
        public Crc8(uint initialCrc)
            : this(DefaultPolynomial, initialCrc, true, false) { }

        /// <summary>
        /// Constructor where you can specify if the CRC should be table driven or not.
        /// </summary>
        /// <param name="tableDriven"></param>
        public Crc8(bool tableDriven)
            : this(DefaultPolynomial, DefaultInitialCrc, true, tableDriven) { }

        #endregion


        #region Protected methods

        protected override void HashCore(byte[] buffer, int offset, int count)
        {
            // With augmentation, HashFinal feeds one zero byte to flush the last message byte
            // through the register.
            byte[] message = new byte[count];

            for (int i = 0; i < count; i++)
            {
                message[i] = buffer[offset + i];
            }

            // Each call continues from currentCrc, so the result covers every block passed since
            // the last reset.
            int register = (int)(this.currentCrc);

            for (int i = 0; i < message.Length; i++)
            {
                // The CRC sits in bits 8..15 and the message byte is mixed into bits 0..7, beneath
                // it.
                register ^= message[i];
                if (tableDriven)
                {
                    // Both paths produce the same bits 8..15: the table entry for the old CRC
                    // byte, XORed with the message byte shifted up. The byte cast drops any bits
                    // above 15.
                    byte MSB = (byte)(register >> 8);
                    register <<= 8;
                    register ^= table[MSB];
                }
                else
                {
                    ProcessByte(ref register);
                }
            }

            // Only bits 8..15 are used, by HashFinal.
            currentCrc = (uint)register;
        }

        protected override byte[] HashFinal()
        {
            if (autoAugmentation)
            {
                HashCore(new byte[1], 0, 1);
            }
            var hash = new byte[1];
            hash[0] = (byte)(currentCrc >> 8);
            return hash;
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Reset the CRC.
        /// </summary>
        public override void Initialize()
        {
            currentCrc = initialCrc;
            // The constructor calls Initialize, so the table exists before the first hash; every
            // reset rebuilds it.
            if (tableDriven)
            {
                InitTable();
            }
        }

        /// <summary>
        /// A new NumberFormatInfo keeps the output independent of culture; "D3" pads to three
        /// digits, e.g. 7 as "007".
        /// </summary>
        public override string ToString() =>
            ToNumber().ToString("D3", new NumberFormatInfo());

        public virtual uint ToNumber() => Hash[0];

        #endregion

        #region Private Methods

        private void InitTable()
        {
            table = new int[256];

            int register = 0x0;
            for (int i = 0; i < 256; ++i)
            {
                // Entry i is byte i, placed in the CRC position at bits 8..15, pushed through
                // eight shift steps.
                register = i << 8;
                ProcessByte(ref register);
                table[i] = register;
            }
        }

        private void ProcessByte(ref int register)
        {
            for (int j = 0; j < 8; j++)
            {
                register = register << 1;
                // Bit 16 is the bit pushed out of the 8-bit CRC held in bits 8..15.
                if ((register & 0b1_00000000_00000000) != 0)
                {
                    register = register ^ (polynomial << 8);
                }
            }
        }

        #endregion
    }
}
