namespace Dradedor.SignalProcessing.Asp2.Utility
{
    /// <summary>
    /// CRC-16 CCITT, most significant byte first; autoAugmentMessage appends two zero bytes.
    /// </summary>
    internal class Crc16Ccitt : HashAlgorithmBase
    {
        private readonly bool xorMessageIntoCrcOffset;
        private readonly bool autoAugmentMessage;
        private readonly int initialCrc;
        private readonly int polynomial;

        public Crc16Ccitt(int polynomial, int initialCrc, bool xorMessageIntoCrcOffset, bool autoAugmentMessage = true)
        {
            this.initialCrc = initialCrc;
            this.polynomial = polynomial;
            this.xorMessageIntoCrcOffset = xorMessageIntoCrcOffset;
            this.autoAugmentMessage = autoAugmentMessage;
        }

        public override int BitSize() => 16;

        public override byte[] Compute(byte[] input, int offset, int length)
        {
            var message = new byte[length + (autoAugmentMessage ? 2 : 0)];
            for (var i = 0; i < length; i++)
                message[i] = input[offset + i];
            var crc = initialCrc << 8;
            var start = 0;
            if (xorMessageIntoCrcOffset)
            {
                crc ^= (message[0] << 16) ^ (message[1] << 8);
                start = 2;
            }
            for (var i = start; i < message.Length; i++)
            {
                crc ^= message[i];
                for (var j = 0; j < 8; j++)
                {
                    crc <<= 1;
                    if ((crc & 0x1000000) != 0)
                        crc ^= polynomial << 8;
                }
            }
            crc >>= 8;
            return new[] { (byte)((crc >> 8) & 0xff), (byte)(crc & 0xff) };
        }
    }
}
