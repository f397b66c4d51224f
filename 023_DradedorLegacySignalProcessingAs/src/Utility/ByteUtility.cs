using System;
using System.Collections;
using System.Text;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Utility
{
    /// <summary>
    /// provides low level functions to manipulate bytes and byte arrays
    /// </summary>
    internal static class ByteUtility
    {
        /// <summary>
        /// Reverses the bit order of the given byte
        /// </summary>
        /// <param name="byteToReverse"></param>
        /// <returns></returns>
        public static byte ReverseBitOrder(byte byteToReverse)
        {
            byte result = 0;
            // Bit 0 of the input lands in bit 7 of the result. Example: 0x01 becomes 0x80, and
            // 0x0D (00001101) becomes 0xB0 (10110000).
            for (var i = 7; i >= 0; i--)
            {
                result |= (byte) ((byteToReverse & 0x01) << i);
                byteToReverse >>= 1;
            }

            return result;
        }

        /// <summary>
        /// Reverses the bit order of all elements in the given byte array
        /// </summary>
        /// <param name="bytesToReverse"></param>
        /// <returns></returns>
        public static byte[] ReverseBitOrder(byte[] bytesToReverse)
        {
            // The array is reversed in place, and the same instance is returned, so the caller's
            // data changes.
            for (var i = 0; i < bytesToReverse.Length; i++)
                bytesToReverse[i] = ReverseBitOrder(bytesToReverse[i]);

            return bytesToReverse;
        }

        /// <summary>
        /// Converts the given byte array to a string containing the binary values of the bytes.
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string BytesToBinaryText(byte[] bytes)
        {
            return BytesToBinaryText(bytes, bytes.Length*8);
        }

        /// <summary>
        /// Converts the given byte array to a string containing the binary values of the bytes.
        /// </summary>
        /// <param name="bytes">byte array to convert</param>
        /// <param name="digits">number of digits to draw. starts with the MSB of bytes[0]</param>
        /// <param name="separator">String to be inserted between entries in the output</param>
        /// <returns></returns>
        public static string BytesToBinaryText(byte[] bytes, int digits, string separator)
        {
            var sb = new StringBuilder();
            for (var k = 0; k < bytes.Length; k++)
            {
                sb.Append(ByteToBinaryText(bytes[k], 8));

                // The separator goes only between bytes, never after the last one.
                if (!string.IsNullOrEmpty(separator) && k != (bytes.Length - 1))
                    sb.Append(separator);
            }

            // Zeros are padded on the left only when digits exceeds the text length, and separator
            // characters count towards that length. Output is never truncated, so a digits value
            // smaller than the length has no effect.
            return digits <= sb.Length
                ? sb.ToString()
                : new string('0', digits - sb.Length) + sb.ToString();
        }


        /// <summary>
        /// Converts the given byte array to a string containing the binary values of the bytes.
        /// </summary>
        /// <param name="bytes">byte array to convert</param>
        /// <param name="digits">number of digits to draw. starts with the MSB of bytes[0]</param>
        /// <returns></returns>
        public static string BytesToBinaryText(byte[] bytes, int digits)
        {
            return BytesToBinaryText(bytes, digits, string.Empty);
        }

        /// <summary>
        /// Converts the given byte to a binary string
        /// </summary>
        /// <param name="b"></param>
        /// <param name="digits"></param>
        /// <returns></returns>
        public static string ByteToBinaryText(byte b, int digits)
        {
            // Convert.ToString with base 2 drops leading zeros, so the zeros are added back here.
            // Example: 5 with 8 digits gives 00000101.
            var strbit = Convert.ToString(b, 2);
            if (strbit.Length < digits)
                strbit = new string('0', digits - strbit.Length) + strbit;
            return strbit;
        }

        /// <summary>
        /// Converts a byte array into a bit array. byteorder 0..n and lsb first
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static BitArray BytesToBitArray(byte[] bytes)
        {
            return BytesToBitArray(bytes, false);
        }

        /// <summary>
        /// Converts a byte array into a bit array.
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static BitArray BytesToBitArray(byte[] bytes, bool msbFirst)
        {
            if (msbFirst)
            {
                // A copy is reversed so the caller's array stays unchanged. BitArray puts the LSB
                // of each byte first, so reversing the copy puts each MSB at the lower index.
                var rBytes = new byte[bytes.Length];

                for (var i = 0; i < bytes.Length; i++)
                    rBytes[i] = ReverseBitOrder(bytes[i]);

                return new BitArray(rBytes);
            }

            return new BitArray(bytes);
        }

        /// <summary>
        /// Compares two byte arrays for equality by value not reference
        /// </summary>
        /// <param name="b1"></param>
        /// <param name="b2"></param>
        /// <returns>true, if b1 and b2 have equal size and the elements of b1 have the same value as the corresponding elements of b2. otherwise false</returns>
        public static bool EqualByValue(byte[] b1, byte[] b2)
        {
            return (b1 != null &&
                    b2 != null &&
                    (b1.Length == b2.Length) &&
                    (EqualByValue(b1, 0, b2, 0, b1.Length)));
        }

        /// <summary>
        /// Compares the given range of two byte arrays for equality by value not reference.
        /// </summary>
        /// <param name="b1"></param>
        /// <param name="b2"></param>
        /// <param name="start">Index of the lement the sequence starts with (in both arrays)</param>
        /// <param name="count">Number of elements to compare</param>
        /// <returns>true, if the given range in b1 has the same elements as the given range in b2, otherwise false.</returns>
        public static bool EqualByValue(byte[] b1, byte[] b2, int start, int count)
        {
            return EqualByValue(b1, start, b2, start, count);
        }

        /// <summary>
        /// Compares the given range of two byte arrays for equality by value not reference.
        /// </summary>
        /// <param name="b1"></param>
        /// <param name="start1">Index of the element b1 shall be inspected from.</param>
        /// <param name="b2"></param>
        /// <param name="start2">Index of the element b2 shall be inspected from.</param>
        /// <param name="count"></param>
        /// <returns>true, if the given range in b1 has the same elements as the given range in b2, otherwise false.</returns>
        public static bool EqualByValue(byte[] b1, int start1, byte[] b2, int start2, int count)
        {
            // A null on either side gives false, even when both are null.
            if ((b1 == null) ||
                (b2 == null))
                return false;

            // A range that runs past either array's end gives false rather than throwing.
            if ((start1 + count > b1.Length) ||
                (start2 + count > b2.Length))
                return false;

            var ret = true;
            // The same array compared with itself gives true without comparing elements, when
            // start1 and start2 are equal.
            if (!ReferenceEquals(b1, b2) || start1 != start2)
            {
                for (var i = 0; i < count && ret; i++)
                {
                    ret = (b1[i + start1] == b2[i + start2]);
                }
            }

            return ret;
        }

        /// <summary>
        /// Converts a byte array to a number. The index of the MSB has to be supplied as parameter.
        /// </summary>
        /// <param name="buffer">byte to convert to number</param>
        /// <param name="msbFirst">byte order inside the buffer. false, if bytes are stored in natural, lsb first order. true, if the MSB is the first one in the buffer. default: false</param>
        /// <returns></returns>
        public static int ToNumber(byte[] buffer, bool msbFirst)
        {
            return ToNumber(buffer, 0, buffer.Length, msbFirst);
        }

        /// <summary>
        /// Converts a byte array into a number by the using the given offset, length and byte order
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset">offset in buffer of the first byte part of the number</param>
        /// <param name="count">number of bytes part of the number</param>
        /// <param name="msbFirst">byte order inside the buffer. false, if bytes are stored in natural, lsb first order. true, if the MSB is the first one in the buffer. default: false</param>
        /// <returns></returns>
        public static int ToNumber(byte[] buffer, int offset, int count, bool msbFirst)
        {
            // More than 4 bytes would overflow an int. Four bytes with the top bit set already
            // produce a negative result.
            if (count > 4)
                throw new ArgumentException(
                    $"ToNumber can convert max. 4 bytes. Requested: {count} bytes."
                );

            if (offset + count > buffer.Length)
                throw new ArgumentException("ToNumber requested parameter exceed buffer size.");

            // Bytes are always read from the most significant one. In LSB-first order that is the
            // last byte of the range. Example: {0x12, 0x34} gives 0x3412 when msbFirst is false
            // and 0x1234 when it is true.
            var start = offset;
            var step = 1;
            if (!msbFirst)
            {
                start = offset + count - 1;
                step = -1;
            }

            var ret = 0;
            for (var i = 0; i < count; i++)
            {
                ret = (ret << 8) + buffer[start];
                start += step;
            }

            return ret;
        }

        /// <summary>
        /// Converts a BitArray containing a redundant block into a single BOOLEAN. Corrects potential errors in the input.
        /// </summary>
        /// <param name="block">Input block of redundant bits representing one BOOLEAN</param>
        /// <returns>true, if at least 50% of the input bits are set, otherwise false.</returns>
        public static bool
            RedundantBitBlockToBit(BitArray block)
        {
            var ret = 0;
            // The test is strictly more than half, using integer halving. Example: 2 of 4 set bits
            // gives false, 2 of 3 gives true, and an empty block gives false.
            var lim = block.Count >> 1;

            for (var i = 0; i < block.Count; i++)
            {
                ret += block.Get(i) ? 1 : 0;
            }

            return ret > lim;
        }
    }
}
