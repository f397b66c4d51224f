using Dradedor.Core.Utility.Common.Contracts.Hash;

namespace Dradedor.SignalProcessing.Asp2.Utility
{
    /// <summary>
    /// Part 013's CRC algorithms (<see cref="HashFactory"/>) as this part's <see cref="IHashAlgorithm"/>, under the names its bank fields use.
    /// </summary>
    internal abstract class Crc : HashAlgorithmBase
    {
        private readonly Core.Utility.Common.Contracts.Hash.IHashAlgorithm algorithm;

        protected Crc(Core.Utility.Common.Contracts.Hash.IHashAlgorithm algorithm) => this.algorithm = algorithm;

        public override int BitSize() => algorithm.BitSize();

        public override byte[] Compute(byte[] input, int offset, int length) => algorithm.Compute(input, offset, length);
    }

    /// <summary>CRC-4 over the input nibbles; with reverseBits each byte is bit-mirrored on the way in and the result on the way out.</summary>
    internal class Crc4 : Crc
    {
        public Crc4(byte polynomial, int initialCrc, bool reverseBits) : base(HashFactory.CRC4(polynomial, initialCrc, reverseBits)) { }
    }

    /// <summary>CRC-8; with appendZeroToInput a zero byte shifts the last data bits fully through the division.</summary>
    internal class Crc8 : Crc
    {
        public Crc8(byte polynomial, byte initialCrc, bool appendZeroToInput) : base(HashFactory.CRC8(polynomial, initialCrc, appendZeroToInput)) { }
    }

    /// <summary>CRC-16 CCITT, most significant byte first; autoAugmentMessage appends two zero bytes.</summary>
    internal class Crc16Ccitt : Crc
    {
        public Crc16Ccitt(int polynomial, int initialCrc, bool xorMessageIntoCrcOffset, bool autoAugmentMessage = true)
            : base(HashFactory.CRC16(polynomial, initialCrc, xorMessageIntoCrcOffset, autoAugmentMessage)) { }
    }
}
