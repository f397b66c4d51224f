using System;
using System.Linq;
using System.Text;

namespace Dradedor.Core.Utility.Common
{
    /// <summary>
    /// Extension methods used on byte arrays.
    /// </summary>
    public static class ByteArrayExtension
    {
        /// <summary>
        /// Converts a byte array to its string representation.
        /// </summary>
        /// <param name="array">The array to convert.</param>
        /// <param name="hexadecimal">Should the string representation be in hexadecimals.</param>
        /// <returns>String representation of the bytearray.</returns>
        public static string ArrayToString(this byte[] array, bool hexadecimal = true)
        {
            // Output is a brace-wrapped list separated by ", ", e.g. { 0a, ff } in hex or { 10,
            // 255 } in decimal; an empty array gives "{  }".
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < array.Length; i++)
            {
                // The separator is skipped only on the last element so the list has no trailing
                // comma.
                if (i != array.Length - 1)
                    builder.Append((hexadecimal ? $"{array[i]:x2}" : $"{array[i]}") + ", ");
                else
                    builder.Append(hexadecimal ? $"{array[i]:x2}" : $"{array[i]}");
            }

            return $"{{ {builder} }}";
        }

        /// <summary>
        /// Inserts an uint16 value into the provided byte collection.
        /// </summary>
        /// <param name="byteCollection">The byte collection into which to insert the value.</param>
        /// <param name="startByteIndex">The byte index in byte array to start inserting the bit at.</param>
        /// <param name="startBitIndex">The bit index in the byte to start inserting the value at.</param>
        /// <param name="value">The value to insert into the collection.</param>
        /// <param name="maximumSizeInBits">The maximum amount of bits used to represent the given value.</param>
        /// <param name="lengthInBits">The length in bits to use when inserting the value.</param>
        public static void InsertValue(this byte[] byteCollection, int startByteIndex, int startBitIndex, ushort value,
                                       int maximumSizeInBits, int lengthInBits)
        {
            // Validation runs before the zero-length check, so bad indices still throw even when
            // nothing would be written.
            ValidateInput(byteCollection, startByteIndex, startBitIndex, maximumSizeInBits, lengthInBits);

            if (lengthInBits == 0)
                return;

            // The ushort is first cut down to its lowest maximumSizeInBits bits, so only those
            // bits of the value are copied into the collection.
            var valueBits = BitArrayExtensions.BytesToBitArray(ByteUtility.UInt16ToBytes(value), true).LimitToNumberOfBits(maximumSizeInBits);

            var collectionBits = BitArrayExtensions.BytesToBitArray(byteCollection, true);

            // Bit 7 is the most significant bit of a byte, so the flat bit index counts down
            // within the byte: byte 1, bit 5 maps to position 8 + (7 - 5) = 10.
            int valueStartIndex = (startByteIndex * 8) + (7 - startBitIndex);
            // Only lengthInBits bits are copied, taken from the front of the trimmed value bits;
            // all other bits of the collection keep their current values.
            BitArrayExtensions.Copy(valueBits, 0, collectionBits, valueStartIndex, lengthInBits);

            var resultBytes = BitArrayExtensions.ToBytes(collectionBits, true);
            // The result is written back into the caller's array in place rather than returned, so
            // the caller's reference sees the change.
            System.Buffer.BlockCopy(resultBytes, 0, byteCollection, 0, byteCollection.Length);
        }

        private static void ValidateInput(byte[] byteCollection, int startByteIndex, int startBitIndex, int sizeOfValueInBits,
                                          int lengthInBits)
        {
            if (byteCollection == null)
                throw new ArgumentNullException(nameof(byteCollection), "Argument cannot be null.");

            // An empty array always fails here, since no start byte index is in range.
            if (startByteIndex < 0 || startByteIndex > (byteCollection.Length - 1))
                throw new ArgumentOutOfRangeException(nameof(startByteIndex), $"Start byte index should be in the range [0,{byteCollection.Length - 1}], but was {startByteIndex}.");

            if (startBitIndex < 0 || startBitIndex > 7)
                throw new ArgumentOutOfRangeException(nameof(startBitIndex), $"Bit index must be in the range 0 <= index <= 7, but was {startBitIndex}.");

            // lengthInBits may not exceed maximumSizeInBits, because the trimmed value has only
            // that many bits to copy from.
            if (lengthInBits < 0 || lengthInBits > sizeOfValueInBits)
                throw new ArgumentOutOfRangeException(nameof(lengthInBits), $"Length in bits must be in the range [0, {sizeOfValueInBits}], but was {lengthInBits}.");

            // Bits from the start bit down to the end of the array: with 3 bytes, start byte 1 and
            // start bit 5, this is (2 - 1) * 8 + 5 + 1 = 14.
            int availableBits = (((byteCollection.Length - 1) - startByteIndex) * 8) + startBitIndex + 1;

            if (availableBits < lengthInBits)
                throw new ArgumentOutOfRangeException("Combination of byte collection length, start byte index, start bit index and lenght in bits is invalid. Not enough remaining bits to insert the value.");
        }

        /// <summary>
        /// Truncates the provided bitArray to the maximum number of provided bits.
        /// </summary>
        /// <remarks>
        /// The purpose of this is to remove insignificant bits, in most cases zeroes, from a bitarray, while preserving
        /// insignificant bits if need be.
        /// </remarks>
        /// <param name="bitArray">The bitarray to limit.</param>
        /// <param name="maximumNumberOfBits">The maximum number of bits to limit the array to.</param>
        /// <returns>BitArray with a maximum number of bits.</returns>
        private static System.Collections.BitArray LimitToNumberOfBits(this System.Collections.BitArray bitArray, int maximumNumberOfBits)
        {
            if (maximumNumberOfBits < 0 || maximumNumberOfBits > bitArray.Length)
                throw new ArgumentOutOfRangeException("Invalid number of bits specified.");

            // The bits dropped are the leading ones, so a 16-bit array limited to 10 bits keeps
            // positions 6 through 15.
            int extraBits = bitArray.Length - maximumNumberOfBits;

            System.Collections.BitArray fittedArray = new System.Collections.BitArray(maximumNumberOfBits);
            BitArrayExtensions.Copy(bitArray, extraBits, fittedArray, 0, maximumNumberOfBits);

            return fittedArray;
        }

        /// <summary>
        /// Builds a bit pattern string from the provided bit array.
        /// </summary>
        /// <remarks>
        /// The method will add a line break after each bit group consisting of 8 bits.
        /// The last bit group may not consist of 8 bits.
        /// </remarks>
        /// <param name="bitArray">The bit array to use when building the bit pattern.</param>
        /// <returns>The bit pattern for the provided bit array.</returns>
        private static string ToBitString(this System.Collections.BitArray bitArray)
        {
            StringBuilder bitPattern = new StringBuilder();

            int counter = 0;
            bool[] currentBitGroup = new bool[8];

            foreach (object obj in bitArray)
            {
                // BitArray's non-generic enumerator yields objects, so each item is type-checked
                // before it is unboxed.
                if (!(obj is bool))
                    continue;

                bool currentBit = (bool)obj;

                if (counter == 0)
                    currentBitGroup = new bool[8];

                currentBitGroup[counter++] = currentBit;

                if (counter == 8)
                {
                    for (int i = 0; i < counter; i++)
                        bitPattern.Append((currentBitGroup[i]) ? "1" : "0");

                    // A group is printed only after all 8 of its bits are filled; a short trailing
                    // group is printed after the loop with no line break.
                    bitPattern.Append("\r\n");
                    counter = 0;
                    // Null marks that no group is pending, so a length that is a multiple of 8
                    // adds nothing after the loop.
                    currentBitGroup = null;
                }
            }

            if (currentBitGroup != null)
            {
                for (int i = 0; i < counter; i++)
                    bitPattern.Append((currentBitGroup[i]) ? "1" : "0");
            }

            return bitPattern.ToString();
        }
    }
}
