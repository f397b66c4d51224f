using System;
using System.Linq;
using Dradedor.Core.Utility.Common.Contracts.Hash;

namespace Dradedor.Core.Utility.Common.Hash
{
    class Crc4 : HashAlgorithmBase
    {
        public const byte DefaultPolynomial = 0x3;
        public const byte DefaultInitialCrc = 0x5;

        private readonly bool reverseBits;

        private readonly int initialCrc;
        private readonly byte polynomial;

        public Crc4(
            byte polynomial,
            int initialCrc,
            bool reverseBits)
        {
            this.initialCrc = initialCrc;
            this.polynomial = polynomial;
            this.reverseBits = reverseBits;
        }

        public override int BitSize()
        {
            return 4;
        }

        public override byte[] Compute(byte[] input, int offset, int length)
        {
            int crc = initialCrc;
            
            var inputBuffer = new byte[length];
            for (int i = 0; i < length; i++)
            {
                inputBuffer[i] = reverseBits
                    ? input[offset + i].Reverse()
                    : input[offset + i];
            }

            // The 4-bit CRC sits at bits 4 to 7 of an 8-bit working register so input nibbles can
            // enter below it.
            crc <<= 4;

            // First byte ends on the 5 LMB bit (from the 8 bit crc) and has the first 4 bits of the data...
            if (length > 0)
                crc ^= inputBuffer[0] & 0xF0;

            // perform modulo-2 division, a bit at a time, for all remaining input...
            // Process each nibble of input...
            for (int i = 1; i < 2*inputBuffer.Length; i++)
            {
                crc ^= (inputBuffer[i / 2] >> ((i % 2 == 0) ? 4 : 0)) & 0x0F; // Bring in next 4 bits of input...

                for (int j = 0; j < 4; j++)
                {
                    crc <<= 1;
                    if ((crc & 0x100) != 0)             // Did we get a carry out of bit 4? 
                    {
                        crc ^= polynomial << 4; // XOR with the 4bit crc polynomial...
                    }
                }
            }

            // The result is bits 4 to 7; in reversed mode the 4-bit value is mirrored, e.g. 0b0001
            // becomes 0b1000.
            crc = reverseBits
            ? ((byte)((crc >> 4) & 0xF)).Reverse() >> 4
            : (crc >> 4) & 0xF;

            // Returned as a single byte whose upper nibble is always zero.
            return new[] { (byte)crc };
        }
    }
}
