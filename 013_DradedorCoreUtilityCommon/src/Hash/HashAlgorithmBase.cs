/*
 * Provides the shared overloads for every hash: whole-array calls forward to the offset form, and
 * verification either compares against a given hash or reads the hash from the input's tail.
 */
using System;
using System.Linq;
using Dradedor.Core.Utility.Common.Contracts.Hash;

namespace Dradedor.Core.Utility.Common.Hash
{
    abstract class HashAlgorithmBase : IHashAlgorithm
    {
        public abstract int BitSize();
        public abstract byte[] Compute(byte[] input, int offset, int length);

        public byte[] Compute(byte[] input)
        {
            return Compute(input, 0, input.Length);
        }

        public bool Verify(byte[] input, byte[] expectedHash)
        {
            return Verify(input, 0, input.Length, expectedHash);
        }

        public bool Verify(byte[] input, int offset, int length, byte[] expectedHash)
        {
            var hash = Compute(input, offset, length);

            return expectedHash.SequenceEqual(hash);
        }

        public bool Verify(byte[] input)
        {
            return Verify(input, 0, input.Length);
        }

        public bool Verify(byte[] input, int offset, int length)
        {
            var sizeBits = BitSize();

            // The last BitSize()/8 bytes are taken as the stored hash; for a 16-bit hash and
            // length 10, bytes 0 to 7 are hashed and bytes 8 and 9 compared.
            var data = new byte[length - sizeBits / 8];
            Array.Copy(input, offset, data, 0, data.Length);

            var crc = new byte[sizeBits / 8];
            Array.Copy(input, offset + (length - sizeBits / 8), crc, 0, sizeBits / 8);

            var newCrc = Compute(data);

            return crc.SequenceEqual(newCrc);
        }
    }
}
