using System;
using System.Linq;

namespace Dradedor.SignalProcessing.Asp2.Utility
{
    /// <summary>
    /// Builds the <see cref="IHashAlgorithm"/> overloads on Compute(input, offset, length); a
    /// verify without expected hash takes the hash from the end of the input.
    /// </summary>
    internal abstract class HashAlgorithmBase : IHashAlgorithm
    {
        public abstract int BitSize();
        public abstract byte[] Compute(byte[] input, int offset, int length);

        public byte[] Compute(byte[] input) => Compute(input, 0, input.Length);

        public bool Verify(byte[] input, byte[] expectedHash) => Verify(input, 0, input.Length, expectedHash);

        public bool Verify(byte[] input, int offset, int length, byte[] expectedHash) =>
            expectedHash.SequenceEqual(Compute(input, offset, length));

        public bool Verify(byte[] input) => Verify(input, 0, input.Length);

        public bool Verify(byte[] input, int offset, int length)
        {
            var hashBytes = BitSize() / 8;
            var data = new byte[length - hashBytes];
            Array.Copy(input, offset, data, 0, data.Length);
            var crc = new byte[hashBytes];
            Array.Copy(input, offset + data.Length, crc, 0, hashBytes);
            return crc.SequenceEqual(Compute(data));
        }
    }
}
