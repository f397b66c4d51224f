namespace Dradedor.SignalProcessing.Asp2.Utility
{
    /// <summary>
    /// CRC-8; with appendZeroToInput a zero byte shifts the last data bits fully through the division.
    /// </summary>
    internal class Crc8 : HashAlgorithmBase
    {
        private readonly bool appendZeroToInput;
        private readonly uint initialCrc;
        private readonly byte polynomial;

        public Crc8(byte polynomial, uint initialCrc, bool appendZeroToInput)
        {
            this.initialCrc = initialCrc;
            this.polynomial = polynomial;
            this.appendZeroToInput = appendZeroToInput;
        }

        public override int BitSize() => 8;

        public override byte[] Compute(byte[] input, int offset, int length)
        {
            var message = new byte[length + (appendZeroToInput ? 1 : 0)];
            for (var i = 0; i < length; i++)
                message[i] = input[offset + i];
            // The CRC lives in bits 8 to 15 while each input byte is XORed into bits 0 to 7.
            var crc = (int)initialCrc;
            foreach (var b in message)
            {
                crc ^= b;
                for (var j = 0; j < 8; j++)
                {
                    crc <<= 1;
                    if ((crc & 0x10000) != 0)
                        crc ^= polynomial << 8;
                }
            }
            return new[] { (byte)((crc >> 8) & 0xff) };
        }
    }
}
