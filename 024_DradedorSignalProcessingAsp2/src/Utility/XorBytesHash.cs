namespace Dradedor.SignalProcessing.Asp2.Utility
{
    /// <summary>
    /// Single-byte hash: all input bytes XORed with an initial value.
    /// </summary>
    internal class XorBytesHash : HashAlgorithmBase
    {
        private readonly byte initialValue;

        public XorBytesHash(byte initialValue)
        {
            this.initialValue = initialValue;
        }

        /// <summary>
        /// One byte, so Verify without an expected hash takes the last input byte as the hash.
        /// </summary>
        public override int BitSize() => 8;

        public override byte[] Compute(byte[] input, int offset, int length)
        {
            // An empty range gives initialValue; initial 0x00 over 0x12, 0x34 gives 0x26.
            var hash = initialValue;
            for (var i = offset; i < offset + length; i++)
                hash ^= input[i];
            return new[] { hash };
        }
    }
}
