/*
 * Keeps a checksum over a byte span of its parent bank in its own bits. Before the image is read,
 * PreImageGet recomputes the checksum from the parent's current bits. After an image is written,
 * PostImageSet computes a fresh checksum and compares it with the bits that arrived, throwing on
 * mismatch. The hash comes from an IHashAlgorithm over the whole parent serialised to bytes, and
 * the bits inside each byte of the input and output can be reversed.
 */
using System;
using System.Collections;
using Dradedor.SignalProcessing.Asp2.Utility;

namespace Dradedor.SignalProcessing.Asp2.Banks.Field
{
    public class ChecksumField : Bank
    {
        private readonly IHashAlgorithm algorithm;
        /// <summary>
        /// Holds numBits false bits. They are written into the field before hashing, so if the
        /// field lies inside the hashed span, its old value does not change the result.
        /// </summary>
        private readonly BitArray preHashValue;
        /// <summary>
        /// Public and mutable; it is checked against the parent's size only when a checksum is
        /// computed.
        /// </summary>
        public int ByteOffsetIntoParentToStartHash;
        public int ByteLengthOfHashInput;
        /// <summary>
        /// Used only when the field width is not a multiple of 8, to pick which bits of the hash
        /// are kept.
        /// </summary>
        private readonly int bitOffsetOfHashToUse;
        private readonly bool serialiseInputFromHighBitToLowBit;
        private readonly bool checksumStoredMsbFirst;


        public ChecksumField(Bank parent, IHashAlgorithm algorithm, int numBits, int byteOffsetIntoParentToStartHash,
            int byteLengthOfHashInput, bool serialiseInputFromHighBitToLowBit = true,
            bool checksumStoredMsbFirst = true) : this(parent, algorithm, numBits, byteOffsetIntoParentToStartHash,
            byteLengthOfHashInput, 0, serialiseInputFromHighBitToLowBit, checksumStoredMsbFirst)
        {
        }

        // this allows the hash only some of the output bits we want if the number of outputs is an odd number of bits. These must be the most significant bits of the number of output bytes.
        public ChecksumField(Bank parent, IHashAlgorithm algorithm, int numBits, int byteOffsetIntoParentToStartHash,
            int byteLengthOfHashInput, int bitOffsetOfHashToUse, bool serialiseInputFromHighBitToLowBit = true,
            bool checksumStoredMsbFirst = true) : base(parent)
        {
            IncreaseSize(numBits);
            this.algorithm = algorithm;
            preHashValue = new BitArray(numBits);
            this.serialiseInputFromHighBitToLowBit = serialiseInputFromHighBitToLowBit;
            this.checksumStoredMsbFirst = checksumStoredMsbFirst;
            ByteOffsetIntoParentToStartHash = byteOffsetIntoParentToStartHash;
            ByteLengthOfHashInput = byteLengthOfHashInput;
            this.bitOffsetOfHashToUse = bitOffsetOfHashToUse;
        }

        protected override void PreImageGet()
        {
            base.PreImageGet();
            ComputeAndSetChecksum();
        }

        protected override void PostImageSet()
        {
            base.PostImageSet();

            // The received checksum is saved first, and a fresh one is computed over it. The
            // received bits are then restored before the comparison, so the incoming value stays
            // in place even when the check throws.
            var actualChecksum = GetBits();

            ComputeAndSetChecksum();

            var postHashValue = GetBits();
            SetBits(actualChecksum);

            if (!Identical(actualChecksum, postHashValue))
            {
                throw new ArgumentException("Invalid checksum");
            }
        }

        private void ComputeAndSetChecksum()
        {
            SetBits(preHashValue);
            // The start must lie inside the parent and the span must not run past its end. With a
            // 4-byte parent, offset 3 and length 2 reaches byte 4 and throws.
            if (ByteOffsetIntoParentToStartHash < 0 || ByteOffsetIntoParentToStartHash * 8 >= Parent.SizeInBits())
                throw new ArgumentOutOfRangeException(nameof(ByteOffsetIntoParentToStartHash));
            if (ByteLengthOfHashInput < 0 || ByteLengthOfHashInput * 8 > Parent.SizeInBits())
                throw new ArgumentOutOfRangeException(nameof(ByteLengthOfHashInput));
            if ((ByteOffsetIntoParentToStartHash + ByteLengthOfHashInput) * 8 > Parent.SizeInBits())
                throw new ArgumentOutOfRangeException(nameof(ByteLengthOfHashInput));

            // The whole parent is serialised, and the algorithm picks its span by offset and
            // length.
            var inputData = BitArrayToByteArray(Parent.GetBits());
            if (serialiseInputFromHighBitToLowBit) inputData = ReverseBitsInBytes(inputData);
            var checksum = algorithm.Compute(inputData, ByteOffsetIntoParentToStartHash, ByteLengthOfHashInput);
            if (checksumStoredMsbFirst) checksum = ReverseBitsInBytes(checksum);

            var checksumBits = ByteArrayToBitArray(checksum);
            // For a width that is not whole bytes, only SizeInBits bits of the hash are kept. With
            // MSB-first storage the window is counted from the top: a 16-bit hash, a 12-bit field
            // and offset 0 give start 16 - 12 - 0 = 4.
            if (SizeInBits() % 8 != 0)
            {
                var checksumBitOffset = checksumStoredMsbFirst
                    ? checksumBits.Length - SizeInBits() - bitOffsetOfHashToUse
                    : bitOffsetOfHashToUse;
                checksumBits = Subset(ByteArrayToBitArray(checksum), checksumBitOffset, SizeInBits());
            }

            SetBits(checksumBits);
        }
    }
}
