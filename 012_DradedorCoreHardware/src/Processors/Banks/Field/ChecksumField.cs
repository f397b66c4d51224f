/*
 * Bank field storing a checksum over a byte slice of its parent. Before the image is read, it
 * recomputes and stores the value. After an image is loaded, it recomputes only to compare,
 * restores the loaded bits and throws on a mismatch. Each computation zeroes the field, serialises
 * the whole parent, hashes the slice and, for widths that are not whole bytes, keeps only part of
 * the hash.
 */
using System;
using System.Collections;
using System.Security.Cryptography;

namespace Dradedor.Core.Hardware.Processors.Banks.Field
{
    public class ChecksumField : Bank
    {
        private readonly HashAlgorithm algorithm;

        /// <summary>
        /// All-false bits of the field width, written before each hash. When the field lies inside
        /// the hashed slice, its previous value therefore cannot change the result.
        /// </summary>
        private readonly BitArray preHashValue;

        /// <summary>
        /// Public and writable, like ByteLengthOfHashInput. Both are byte counts and are checked
        /// against the parent size on every computation, not in the constructor.
        /// </summary>
        public int ByteOffsetIntoParentToStartHash;

        public int ByteLengthOfHashInput;

        /// <summary>
        /// Read only when the field width is not a multiple of 8, to pick which bits of the hash
        /// are kept.
        /// </summary>
        private readonly int bitOffsetOfHashToUse;

        private readonly bool serialiseInputFromHighBitToLowBit;

        private readonly bool checksumStoredMsbFirst;

        /// <summary>
        /// Equivalent to the fuller constructor with bitOffsetOfHashToUse 0.
        /// </summary>
        public ChecksumField(
            Bank parent,
            HashAlgorithm algorithm,
            int numBits,
            int byteOffsetIntoParentToStartHash,
            int byteLengthOfHashInput,
            bool serialiseInputFromHighBitToLowBit = true,
            bool checksumStoredMsbFirst = true)
            : this(parent, algorithm, numBits, byteOffsetIntoParentToStartHash, byteLengthOfHashInput, 0, serialiseInputFromHighBitToLowBit, checksumStoredMsbFirst)
        {
        }

        public ChecksumField(
            Bank parent,
            HashAlgorithm algorithm,
            int numBits,
            int byteOffsetIntoParentToStartHash,
            int byteLengthOfHashInput,
            int bitOffsetOfHashToUse,
            bool serialiseInputFromHighBitToLowBit = true,
            bool checksumStoredMsbFirst = true)
            : base(parent)
        {
            IncreaseSize(numBits);
            this.algorithm = algorithm;
            this.preHashValue = new BitArray(numBits);
            this.serialiseInputFromHighBitToLowBit = serialiseInputFromHighBitToLowBit;
            this.checksumStoredMsbFirst = checksumStoredMsbFirst;
            this.ByteOffsetIntoParentToStartHash = byteOffsetIntoParentToStartHash;
            this.ByteLengthOfHashInput = byteLengthOfHashInput;
            this.bitOffsetOfHashToUse = bitOffsetOfHashToUse;
        }

        protected override void PreImageGet()
        {
            ComputeAndSetChecksum();
        }

        protected override void PostImageSet()
        {
            // compute the real value
            BitArray originalValue = GetBits();
            // The loaded bits are put back before the exception, so even a failed check leaves the
            // field holding what was loaded.
            ComputeAndSetChecksum();
            BitArray newValue = GetBits();

            // Restore the state, so that the value stored in the processor
            // is exactly what is in the banks file
            SetBits(originalValue);

            if (!Identical(originalValue, newValue))
            {
                throw new ArgumentException("Invalid checksum");
            }
        }

        private void ComputeAndSetChecksum()
        {
            SetBits(this.preHashValue);

            // For a 10-byte parent, the offset may be 0 to 9 and offset plus length may be at most
            // 10, so offset 2 allows up to 8 bytes; a length of 0 passes.
            if (ByteOffsetIntoParentToStartHash < 0 || ByteOffsetIntoParentToStartHash * 8 >= Parent.SizeInBits())
            {
                throw new ArgumentOutOfRangeException("ByteOffsetIntoParentToStartHash");
            }

            if (ByteLengthOfHashInput < 0 || ByteLengthOfHashInput * 8 > Parent.SizeInBits())
            {
                throw new ArgumentOutOfRangeException("ByteLengthOfHashInput");
            }

            if ((ByteOffsetIntoParentToStartHash + ByteLengthOfHashInput) * 8 > Parent.SizeInBits())
            {
                throw new ArgumentOutOfRangeException("ByteLengthOfHashInput");
            }

            var parentBits = Parent.GetBits();
            var parentBytes = BitArrayToByteArray(parentBits);
            // This choice changes the hash input, so toggling this flag or checksumStoredMsbFirst
            // changes every stored checksum.
            if (serialiseInputFromHighBitToLowBit)
            {
                parentBytes = ReverseBitsInBytes(parentBytes);
            }

            var checksumBytes = ComputeChecksum(parentBytes);
            if (this.checksumStoredMsbFirst)
            {
                checksumBytes = ReverseBitsInBytes(checksumBytes);
            }

            var checksumBits = ByteArrayToBitArray(checksumBytes);

            // Worked case: an 8-bit hash output for a 4-bit field stored MSB first with
            // bitOffsetOfHashToUse 0 gives offset 8 - 4 - 0 = 4, keeping the four bits from index
            // 4. Stored LSB first, it keeps the four bits from index 0.
            if ((SizeInBits() % 8) != 0)
            {
                // The value is not byte-aligned, we need to take a sub-portion of the bytes we just computed
                var offset = this.checksumStoredMsbFirst ? checksumBits.Length - SizeInBits() - bitOffsetOfHashToUse : bitOffsetOfHashToUse;
                checksumBits = Subset(ByteArrayToBitArray(checksumBytes), offset, SizeInBits());
            }
            
            SetBits(checksumBits);
        }

        /// <summary>
        /// Virtual so that a subclass can hash differently. The default hashes only the slice, with
        /// offset and length counted in bytes of the serialised parent.
        /// </summary>
        protected virtual byte[] ComputeChecksum(byte[] input)
        {
            return algorithm.ComputeHash(input, ByteOffsetIntoParentToStartHash, ByteLengthOfHashInput);
        }
    }
}
