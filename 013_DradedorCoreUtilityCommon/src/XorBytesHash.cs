using System.Security.Cryptography;

namespace Dradedor.Core.Utility.Common
{
    /// <summary>
    /// Single-byte hash computed by XOR-ing all input bytes with an initial value.
    /// </summary>
    public class XorBytesHash : HashAlgorithm
    {
        /// <summary>
        /// Value which the hash resets to when <see cref="Initialize"/> is called.
        /// </summary>
        private readonly byte initialValue;

        /// <summary>
        /// Stores the value which will be returned by the next call to <see cref="HashFinal"/>.
        /// </summary>
        private byte currentHashValue;

        /// <summary>
        /// Creates a new instance of <see cref="XorBytesHash"/> starting with the given initial value.
        /// </summary>
        /// <param name="initialValue">Initial value to use whenever this hash is initialized.</param>
        public XorBytesHash(byte initialValue)
        {
            // The running value starts at the seed, so empty input hashes to the seed byte itself.
            this.currentHashValue = initialValue;
            this.initialValue = initialValue;
        }

        /// <inheritdoc/>
        public override void Initialize()
        {
            this.currentHashValue = this.initialValue;
        }

        /// <inheritdoc/>
        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            for (int i = ibStart; i < ibStart + cbSize; i++)
            {
                // XOR is order independent, so data split over several TransformBlock calls gives
                // the same byte as a single call.
                this.currentHashValue ^= array[i];
            }
        }

        /// <inheritdoc/>
        protected override byte[] HashFinal()
        {
            // HashFinal does not reset the running value; HashAlgorithm decides when Initialize is
            // called between hashes.
            this.HashValue = new byte[] { this.currentHashValue };
            return this.HashValue;
        }
    }
}
