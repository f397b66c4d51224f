/*
 * Computes an 8-bit CRC bit by bit in an int whose bits 8 to 15 hold the CRC.
 */
using Dradedor.Core.Utility.Common.Contracts.Hash;

namespace Dradedor.Core.Utility.Common.Hash
{
    class Crc8 : HashAlgorithmBase
    {
        public const byte DefaultPolynomial = 0x7;
        public const byte DefaultInitialCrc = 0x0;

        private readonly bool appendZeroToInput;

        private readonly uint initialCrc;
        private readonly byte polynomial;

        public Crc8(
            byte polynomial,
            uint initialCrc,
            bool appendZeroToInput)
        {
            this.initialCrc = initialCrc;
            this.polynomial = polynomial;
            this.appendZeroToInput = appendZeroToInput;
        }

        public override int BitSize()
        {
            return 8;
        }

        public override byte[] Compute(byte[] input,  int offset, int length)
        {
            // A byte is divided only once the next byte shifts in, so the appended zero flushes
            // the last one; for input 0x01, polynomial 0x07 and start 0 the result is 0x07 with
            // the zero and 0x01 without.
            var message = new byte[length + (appendZeroToInput ? 1 : 0)];
            for (var i = 0; i < length; i++)
            {
                message[i] = input[offset + i];
            }

            // The start value sits in bits 0 to 7, where it is combined with the first byte rather
            // than preloaded into the CRC bits.
            int crc = (int)initialCrc;
            
            for (var i = 0; i < message.Length; i++)
            {
                crc ^= message[i];

                for (var j = 0; j < 8; j++)
                {
                    crc <<= 1;
                    if ((crc & 0x10000) != 0)
                    {
                        crc ^= polynomial << 8;
                    }
                }
            }

            var tmpCrc = (uint)crc;

            return new[] { (byte)((tmpCrc >> 8) & 0xff) };
        }
    }
}
