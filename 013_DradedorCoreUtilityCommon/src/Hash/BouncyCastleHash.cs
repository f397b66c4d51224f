/*
 * Adapts a BouncyCastle digest to the shared hash base, calling the supplied factory for a digest
 * instance whenever one is needed.
 */
using System;
using Dradedor.Core.Utility.Common.Contracts.Hash;
using Org.BouncyCastle.Crypto;

namespace Dradedor.Core.Utility.Common.Hash
{
    class BouncyCastleHash : HashAlgorithmBase
    {
        private readonly Func<IDigest> algorithmCreator;

        public BouncyCastleHash(Func<IDigest> algorithmCreator)
        {
            this.algorithmCreator = algorithmCreator;
        }

        public override int BitSize()
        {
            return algorithmCreator.Invoke().GetDigestSize() * 8;
        }

        public override byte[] Compute(byte[] input, int offset, int length)
        {
            // A new digest per call keeps calls from sharing buffered state, so one instance can
            // hash many inputs.
            var algorithm = algorithmCreator();

            var buffer = new byte[algorithm.GetDigestSize()];
            algorithm.BlockUpdate(input, offset, length);
            algorithm.DoFinal(buffer, 0);

            return buffer;
        }
    }
}
