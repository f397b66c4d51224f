using System.Collections;

namespace Dradedor.Core.Utility.Common
{
    /// <summary>
    /// Conversions between bytes and bit arrays. With the bit order reversed, bit 8*k of the array is the most
    /// significant bit of byte k; otherwise it is the least significant one, as in <see cref="BitArray"/>.
    /// </summary>
    public static class BitArrayExtensions
    {
        public static BitArray BytesToBitArray(byte[] bytes, bool mostSignificantBitFirst)
        {
            var bits = new BitArray(bytes.Length * 8);
            for (var i = 0; i < bits.Length; i++)
                bits[i] = (bytes[i / 8] & (1 << (mostSignificantBitFirst ? 7 - i % 8 : i % 8))) != 0;
            return bits;
        }

        /// <summary>
        /// Packs the bits into bytes, the last byte filled with zeros; reversedByteOrder puts the first bit of each
        /// byte into its most significant bit.
        /// </summary>
        public static byte[] ToBytes(this BitArray bits, bool reversedByteOrder = false)
        {
            var bytes = new byte[(bits.Length + 7) / 8];
            for (var i = 0; i < bits.Length; i++)
            {
                if (bits[i])
                    bytes[i / 8] |= (byte)(1 << (reversedByteOrder ? 7 - i % 8 : i % 8));
            }

            return bytes;
        }

        public static void Copy(this BitArray source, int sourceIndex, BitArray destination, int destinationIndex, int length)
        {
            for (var i = 0; i < length; i++)
                destination[destinationIndex + i] = source[sourceIndex + i];
        }

        public static BitArray Reverse(this BitArray bits)
        {
            var reversed = new BitArray(bits.Length);
            for (var i = 0; i < bits.Length; i++)
                reversed[i] = bits[bits.Length - 1 - i];
            return reversed;
        }
    }
}
