using System.Security.Cryptography;

namespace Dradedor.Legacy.Core.Utility.Common
{
    /// <summary>
    /// CRC-16-CCITT. Running it over data followed by its CRC gives zero. With xorMessageIntoCrcOffset the first
    /// two message bytes seed the register; autoAugmentMessage appends two zero bytes once, after the last block.
    /// </summary>
    public class Crc16Ccitt : HashAlgorithm
    {
        public const uint DefaultPolynomial = 0x1021;
        public const uint DefaultInitialCrc = 0xE0E4;

        private readonly uint polynomial, initialCrc;
        private readonly bool xorMessageIntoCrcOffset, autoAugmentMessage;
        private uint currentCrc;
        private int presetBytesXored;

        public Crc16Ccitt() : this(DefaultPolynomial, DefaultInitialCrc, false, true) { }

        public Crc16Ccitt(uint polynomial, uint initialCrc, bool xorMessageIntoCrcOffset, bool autoAugmentMessage)
        {
            this.polynomial = polynomial;
            this.initialCrc = initialCrc;
            this.xorMessageIntoCrcOffset = xorMessageIntoCrcOffset;
            this.autoAugmentMessage = autoAugmentMessage;
            Initialize();
        }

        protected override void HashCore(byte[] buffer, int offset, int count)
        {
            var message = new byte[count];
            System.Array.Copy(buffer, offset, message, 0, count);

            // The register holds the CRC in bits 8..23, each message byte enters at bits 0..7.
            var crc = currentCrc << 8;
            var start = 0;
            if (xorMessageIntoCrcOffset)
            {
                for (; presetBytesXored < 2 && start < count; presetBytesXored++, start++)
                    crc ^= (uint)message[start] << (16 - 8 * presetBytesXored);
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

            currentCrc = (crc >> 8) & 0xFFFF;
        }

        protected override byte[] HashFinal()
        {
            if (autoAugmentMessage)
                HashCore(new byte[2], 0, 2);
            return new[] { (byte)(currentCrc >> 8), (byte)currentCrc };
        }

        public uint ToNumber() => ((uint)Hash[0] << 8) + Hash[1];

        public override void Initialize()
        {
            currentCrc = initialCrc;
            presetBytesXored = 0;
        }
    }
}
