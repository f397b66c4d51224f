/*
 * Computes a 16-bit CRC bit by bit in a wider int register and returns the result high byte first;
 * the polynomial, start value and two input options are fixed per instance.
 */
using Dradedor.Core.Utility.Common.Contracts.Hash;

namespace Dradedor.Core.Utility.Common.Hash
{
    class Crc16Ccitt : HashAlgorithmBase
    {
        public const int DefaultPolynomial = 0x1021;
        public const int DefaultInitialCrc = 0xE0E4;

        private readonly bool xorMessageIntoCrcOffset;
        private readonly bool autoAugmentMessage;

        private readonly int initialCrc;
        private readonly int polynomial;

        public Crc16Ccitt(
            int polynomial,
            int initialCrc,
            bool xorMessageIntoCrcOffset,
            bool autoAugmentMessage)
        {
            this.initialCrc = initialCrc;
            this.polynomial = polynomial;
            this.xorMessageIntoCrcOffset = xorMessageIntoCrcOffset;
            this.autoAugmentMessage = autoAugmentMessage;
        }

        public override int BitSize()
        {
            return 16;
        }

        public override byte[] Compute(byte[] input, int offset, int length)
        {
            var message = new byte[length + (autoAugmentMessage ? 2 : 0)];
            for (var i = 0; i < length; i++)
            {
                message[i] = input[offset + i];
            }

            // The CRC sits in bits 8 to 23 and each byte is XORed into bits 0 to 7, so its bits
            // reach the carry test at bit 24 only after the next two bytes are shifted in; the two
            // zero bytes added by autoAugmentMessage flush the last data through.
            int crc = initialCrc << 8;
            
            var offsetLoopStart = 0;
            if (xorMessageIntoCrcOffset)
            {
                // Loads the first two bytes straight into the CRC bits instead of shifting them
                // in, which needs at least two message bytes.
                crc ^= (message[0] << 16) ^ (message[1] << 8);
                offsetLoopStart = 2;
            }

            for (var i = offsetLoopStart; i < message.Length; i++)
            {
                crc ^= message[i];

                for (var j = 0; j < 8; j++)
                {
                    crc <<= 1;
                    if ((crc & 0x1000000) != 0)
                    {
                        crc ^= polynomial << 8;
                    }
                }
            }

            crc >>= 8;

            return new[]
            {
                (byte)((crc >> 8) & 0xff),
                (byte)(crc & 0xff)
            };
        }
    }
}
