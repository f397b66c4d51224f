/*
 * Keeps a checksum field in a parent bank consistent with a hash over a byte range of that parent.
 * PreImageGet recomputes the checksum into the field before the image is read. PostImageSet
 * recomputes it after the image is written, puts back the written bits and throws if the two
 * disagree. The subclasses fix the width and supply a CRC hash implementation.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field
{

    public class ChecksumField : Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank
    {
        private readonly HashAlgorithm algorithm;
        /// <summary>
        /// Zero bits of the field's width, written into the field before hashing, so a checksum
        /// lying inside the hashed range adds zeros rather than its previous value.
        /// </summary>
        private readonly BitArray preHashValue;

        /// <summary>
        /// Public and mutable; its range against the parent is checked on each computation, not at
        /// construction.
        /// </summary>
        public int ByteOffsetIntoParentToStartHash;

        public int ByteLengthOfHashInput;

        /// <summary>
        /// The offset into the resultant hash to read the bits used to form the checksum bits itself
        /// </summary>
        private readonly int bitOffsetOfHashToUse;

        private readonly bool serialiseInputFromHighBitToLowBit;

        /// <summary>
        /// When true, the bits of each hash byte are reversed before storage, and the start of the
        /// kept subset is counted back from the end of the hash bits.
        /// </summary>
        private readonly bool checksumStoredMsbFirst;

        public ChecksumField(Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank parent, HashAlgorithm algorithm, int numBits, int byteOffsetIntoParentToStartHash, int byteLengthOfHashInput, bool serialiseInputFromHighBitToLowBit = true, bool checksumStoredMsbFirst = true)
            : this(parent, algorithm, numBits, byteOffsetIntoParentToStartHash, byteLengthOfHashInput, 0, serialiseInputFromHighBitToLowBit, checksumStoredMsbFirst)
        { }

        public ChecksumField(Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank parent, HashAlgorithm algorithm, int numBits, int byteOffsetIntoParentToStartHash, int byteLengthOfHashInput, int bitOffsetOfHashToUse, bool serialiseInputFromHighBitToLowBit = true, bool checksumStoredMsbFirst = true)
            : base(parent)
        {
            IncreaseSize(numBits);
            this.algorithm = algorithm;

            preHashValue = new BitArray(numBits); // all initialized to zero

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
            // The written bits are saved, the checksum is recomputed and read back, then the
            // written bits are restored, so on a mismatch the field still holds what was written
            // when the exception is thrown.
            BitArray thisWriteBitArray = GetBits();

            ComputeAndSetChecksum();
            BitArray trueValue = GetBits();
            SetBits(thisWriteBitArray);

            if (!Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.Identical(thisWriteBitArray, trueValue))
            {
                throw new ArgumentException("Invalid checksum");
            }
        }

        private void ComputeAndSetChecksum()
        {
            SetBits(preHashValue);

            // With a 64-bit parent, offset 2 and length 6 pass since (2 + 6) * 8 = 64, while
            // length 7 fails the third check as 72 > 64. Offset 8 fails the first check even with
            // length 0.
            if (ByteOffsetIntoParentToStartHash < 0 || ByteOffsetIntoParentToStartHash * 8 >= Parent.SizeInBits())
                throw new ArgumentOutOfRangeException(nameof(ByteOffsetIntoParentToStartHash));

            if (ByteLengthOfHashInput < 0 || ByteLengthOfHashInput * 8 > Parent.SizeInBits())
                throw new ArgumentOutOfRangeException(nameof(ByteLengthOfHashInput));

            if ((ByteOffsetIntoParentToStartHash + ByteLengthOfHashInput) * 8 > Parent.SizeInBits())
                throw new ArgumentOutOfRangeException(nameof(ByteLengthOfHashInput));

            // The whole parent is converted, but only ByteLengthOfHashInput bytes from the offset
            // are passed to ComputeHash.
            byte[] inputValue = Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.BitArrayToByteArray(Parent.GetBits());

            if (serialiseInputFromHighBitToLowBit)
                inputValue = Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.ReverseBitsInBytes(inputValue);

            byte[] hash = algorithm.ComputeHash(inputValue, ByteOffsetIntoParentToStartHash, ByteLengthOfHashInput);
            if (checksumStoredMsbFirst)
                hash = Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.ReverseBitsInBytes(hash);
            BitArray byteValue = Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.ByteArrayToBitArray(hash);
            // For widths that are not whole bytes, only SizeInBits bits of the hash are kept. With
            // a 4-bit field, an 8-bit hash and bitOffsetOfHashToUse 0, MSB-first storage starts at
            // 8 - 4 - 0 = 4; otherwise it starts at 0.
            if (SizeInBits() % 8 != 0)
            {
                int startIndex = checksumStoredMsbFirst ? byteValue.Length - this.SizeInBits() - this.bitOffsetOfHashToUse : this.bitOffsetOfHashToUse;
                byteValue = Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.Subset(Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank.ByteArrayToBitArray(hash), startIndex, SizeInBits());
            }
            SetBits(byteValue);
        }
    }

    /// <summary>
    /// Fixes the width at 16 bits and builds a Crc16Ccitt from the given polynomial and initial
    /// value.
    /// </summary>
    public class Crc16CcittChecksum : ChecksumField
    {
        public Crc16CcittChecksum(Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank parent, int byteOffsetIntoParentToStartHash, int byteLengthOfHashInput, int polynomial = 0x1021, int initialCrc = (int)0xE0E4) : base(parent, new Crc16Ccitt(polynomial, initialCrc, true, true), 16, byteOffsetIntoParentToStartHash, byteLengthOfHashInput)
        {
        }
    }

    /// <summary>
    /// Fixes the width at 4 bits, so ComputeAndSetChecksum takes the subset path for this field.
    /// </summary>
    public class Crc4Checksum : ChecksumField
    {
        public Crc4Checksum(Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank parent, int byteOffsetIntoParentToStartHash, int byteLengthOfHashInput, int polynomial = 0x03, int initialCrc = 0x05, bool autoReverse = true) : base(parent, new Crc4(polynomial, initialCrc, autoReverse), 4, byteOffsetIntoParentToStartHash, byteLengthOfHashInput)
        {
        }
    }

    /// <summary>
    /// Fixes the width at 8 bits; the byte initial value is widened to uint for Crc8.
    /// </summary>
    public class Crc8Checksum : ChecksumField
    {
        public Crc8Checksum(Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank parent, int byteOffsetIntoParentToStartHash, int byteLengthOfHashInput, byte polynomial = 0x07, byte initialCrc = 0x00) : base(parent, new Crc8(polynomial, (uint)initialCrc, true, false), 8, byteOffsetIntoParentToStartHash, byteLengthOfHashInput)
        {
        }
    }
}
