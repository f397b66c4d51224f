/*
 * Computes a one-byte checksum by XORing every byte in the range into the starting value.
 */
using Dradedor.Core.Utility.Common.Contracts.Hash;

namespace Dradedor.Core.Utility.Common.Hash
{
    class XorChecksum : HashAlgorithmBase
    {
        private readonly byte initialCrc;

        public XorChecksum(byte initialCrc)
        {
            this.initialCrc = initialCrc;
        }

        public override int BitSize()
        {
            return 8;
        }

        public override byte[] Compute(byte[] input, int offset, int length)
        {
            byte checksum = initialCrc;
            // An empty range returns the starting value, and since XOR ignores order, reordering
            // bytes gives the same result.
            for (var i = offset; i < offset + length; i++)
                checksum ^= input[i];
            return new byte[] { checksum };
        }
    }
}
