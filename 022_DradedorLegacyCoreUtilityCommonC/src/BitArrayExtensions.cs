using System.Collections;

namespace Dradedor.Legacy.Core.Utility.Common
{
    /// <summary>
    /// Bit array helpers. Packing into bytes puts bit 8*k into the least significant bit of byte k, as
    /// <see cref="BitArray"/> does, or into its most significant bit with reversedByteOrder.
    /// </summary>
    public static class BitArrayExtensions
    {
        public static byte[] ToBytes(this BitArray bits, bool reversedByteOrder)
        {
            var bytes = new byte[(bits.Length + 7) / 8];
            for (var i = 0; i < bits.Length; i++)
                if (bits[i])
                    bytes[i / 8] |= (byte)(1 << (reversedByteOrder ? 7 - i % 8 : i % 8));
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
