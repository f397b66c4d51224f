using System.Security.Cryptography;

namespace Dradedor.Legacy.Core.Utility.Common
{
    /// <summary>
    /// CRC-8, polynomial 0x07 by default. With autoAugmentation a zero byte is appended once, after the last block,
    /// so running it over data followed by its CRC gives zero. Blocks chain from the CRC so far. tableDriven gives the same result
    /// as the bitwise path; it only changes how it is computed, so the bitwise path serves both.
    /// </summary>
    public class Crc8 : HashAlgorithm
    {
        public const byte DefaultPolynomial = 0x7;
        public const byte DefaultInitialCrc = 0x0;

        private readonly byte polynomial;
        private readonly uint initialCrc;
        private readonly bool autoAugmentation;
        private uint currentCrc;

        public Crc8() : this(DefaultPolynomial, DefaultInitialCrc, true, false) { }

        public Crc8(byte polynomial, uint initialCrc, bool autoAugmentation, bool tableDriven)
        {
            this.polynomial = polynomial;
            this.initialCrc = initialCrc;
            this.autoAugmentation = autoAugmentation;
            Initialize();
        }

        protected override void HashCore(byte[] buffer, int offset, int count)
        {
            var message = new byte[count];
            System.Array.Copy(buffer, offset, message, 0, count);

            // The CRC sits in bits 8..15, each message byte enters at bits 0..7.
            var register = currentCrc;
            foreach (var b in message)
            {
                register ^= b;
                for (var j = 0; j < 8; j++)
                {
                    register <<= 1;
                    if ((register & 0x10000) != 0)
                        register ^= (uint)polynomial << 8;
                }
            }

            currentCrc = register;
        }

        protected override byte[] HashFinal()
        {
            if (autoAugmentation)
                HashCore(new byte[1], 0, 1);
            return new[] { (byte)(currentCrc >> 8) };
        }

        public uint ToNumber() => Hash[0];

        public override void Initialize() => currentCrc = initialCrc;
    }
}
