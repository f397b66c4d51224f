using Dradedor.SignalProcessing.Asp2.Banks;

namespace Dradedor.SignalProcessing.Asp2.Utility
{
    /// <summary>
    /// CRC-4 over the input nibbles; with reverseBits each byte is bit-mirrored on the way in and the result on the way out.
    /// </summary>
    internal class Crc4 : HashAlgorithmBase
    {
        private readonly bool reverseBits;
        private readonly int initialCrc;
        private readonly byte polynomial;

        public Crc4(byte polynomial, int initialCrc, bool reverseBits)
        {
            this.initialCrc = initialCrc;
            this.polynomial = polynomial;
            this.reverseBits = reverseBits;
        }

        public override int BitSize() => 4;

        public override byte[] Compute(byte[] input, int offset, int length)
        {
            var buffer = new byte[length];
            for (var i = 0; i < length; i++)
                buffer[i] = reverseBits ? Bank.ReverseBitsInByte(input[offset + i]) : input[offset + i];

            var crc = initialCrc << 4;
            if (length > 0)
                crc ^= buffer[0] & 0xF0;
            for (var i = 1; i < 2 * buffer.Length; i++)
            {
                crc ^= (buffer[i / 2] >> (i % 2 == 0 ? 4 : 0)) & 0x0F;
                for (var j = 0; j < 4; j++)
                {
                    crc <<= 1;
                    if ((crc & 0x100) != 0)
                        crc ^= polynomial << 4;
                }
            }
            crc = reverseBits ? Bank.ReverseBitsInByte((byte)((crc >> 4) & 0xF)) >> 4 : (crc >> 4) & 0xF;
            return new[] { (byte)crc };
        }
    }
}
