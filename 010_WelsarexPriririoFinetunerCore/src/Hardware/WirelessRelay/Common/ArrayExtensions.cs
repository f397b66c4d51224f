/*
 * Copies arrays with Buffer.BlockCopy to join two arrays, cut out a slice, or take the first or
 * last n entries. BlockCopy counts bytes, so offsets and lengths equal element counts only for
 * byte arrays. ByteDataConverter calls Left and Right on byte arrays.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common
{
    public static class ArrayExtensions
    {
        public static T[] Concat<T>(this T[] array, byte[] arrayToConcat)
        {
            if (array == null) { throw new ArgumentNullException("array is null."); }
            if (arrayToConcat == null) { throw new ArgumentNullException(nameof(arrayToConcat)); }
            // An empty second array returns the first array itself, not a copy, so later writes to
            // the result also change the caller's array.
            if (arrayToConcat.Length == 0) { return array; }

            var n = new T[array.Length + arrayToConcat.Length];
            Buffer.BlockCopy(array, 0, n, 0, array.Length);
            Buffer.BlockCopy(arrayToConcat, 0, n, array.Length, arrayToConcat.Length);

            return n;
        }

        public static T[] SubArray<T>(this T[] array, int index, int length)
        {
            if (array == null) { throw new ArgumentNullException("array is null."); }

            var buffer = new T[length];
            Buffer.BlockCopy(array, index, buffer, 0, length);

            return buffer;
        }

        public static T[] Left<T>(this T[] array, int n)
        {
            if (array == null) { throw new ArgumentNullException("array is null."); }
            if (n < 0 || array.Length < n) { throw new ArgumentOutOfRangeException("Amount of bytes taken from left side of the black is <0 or >array length."); }

            // Taking every entry returns the same instance rather than a copy, while n of zero
            // gives a new empty array.
            if (array.Length == n)
            {
                return array;
            }

            var buffer = new T[n];
            if (n == 0)
            {
                return buffer;
            }

            Buffer.BlockCopy(array, 0, buffer, 0, n);

            return buffer;
        }

        public static T[] Right<T>(this T[] array, int n)
        {
            if (array == null) { throw new ArgumentNullException("array is null."); }
            if (n < 0 || array.Length < n) { throw new ArgumentOutOfRangeException("Amount of bytes taken from right side of the black is <0 or >array length."); }

            if (array.Length == n)
            {
                return array;
            }

            var buffer = new T[n];
            if (n == 0)
            {
                return buffer;
            }

            // Copies from the tail: for an 8-byte array and n = 2 the copy starts at offset 6.
            Buffer.BlockCopy(array, array.Length - n, buffer, 0, n);

            return buffer;
        }
    }
}
