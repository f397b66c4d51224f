using System;

namespace Dradedor.Core.Utility.Common
{
    /// <summary>
    /// Static class containing bit-wise and other byte operations.
    /// </summary>
    public static class ByteManipulationExtensions
    {
        /// <summary>
        /// Sets the bit with the specified index to 1, and returns the result.
        /// </summary>
        public static byte SetBit(this byte b, int index)
        {
            // Indexes outside 0..7 are clamped, not rejected, so index 9 sets bit 7 and index -1
            // sets bit 0.
            index = index.Constrain(0, 7);
            // The byte is passed by value, so the caller's variable keeps its old value unless it
            // assigns the returned result.
            return b |= (byte)(1 << index);
        }

        /// <summary>
        /// Sets the bit with the specified index to 0, and returns the result.
        /// </summary>
        public static byte ClearBit(this byte b, int index)
        {
            index = index.Constrain(0, 7);
            return b &= (byte)~(1 << index);
        }

        /// <summary>
        /// Sets the bit with the specified index to the specified bit value (0, 1), and returns the result.
        /// </summary>
        public static byte SetBitValue(this byte b, int index, bool bitValue) =>
            bitValue ? b.SetBit(index) : b.ClearBit(index);

        /// <summary>
        /// Gets the value of the bit with the specified index.
        /// </summary>
        public static bool GetBitValue(this byte b, int index)
        {
            index = index.Constrain(0, 7);
            byte bitMask = (byte)(1 << index);
            b &= bitMask;
            // After masking, only the bit at index can be set, so shifting it down gives exactly 0
            // or 1.
            return (b >> index) == 1;
        }

        /// <summary>
        /// Concats two byte arrays into a total byte array
        /// </summary>
        /// <param name="a">First array to concat</param>
        /// <param name="b">Second array to concat</param>
        /// <returns>Concatenated a+b</returns>
        public static byte[] Concat(byte[] a, byte[] b)
        {
            // Either array may be empty; a null array throws when its Length is read.
            var combinedBytes = new byte[a.Length + b.Length];
            Buffer.BlockCopy(a, 0, combinedBytes, 0, a.Length);
            Buffer.BlockCopy(b, 0, combinedBytes, a.Length, b.Length);
            return combinedBytes;
        }

        /// <summary>
        /// Split into two emqual length byte arrays
        /// </summary>
        /// <param name="combined">Combined array</param>
        /// <returns>Two seperate arrays</returns>
        public static (byte[], byte[]) Split(byte[] combined)
        {
            // For odd lengths the integer division makes the first part the shorter one, e.g. 7
            // bytes split into 3 and 4.
            return Split(combined, combined.Length / 2);
        }

        /// <summary>
        /// Split byte array according to lengthOfFirstArray
        /// </summary>
        /// <param name="combined">Array to be split</param>
        /// <param name="lengthOfFirstArray">Length of first seperated array</param>
        /// <returns>Two seperated arrays</returns>
        public static (byte[], byte[]) Split(byte[] combined, int lengthOfFirstArray)
        {
            byte[] firstArray = new byte[lengthOfFirstArray];
            // lengthOfFirstArray must lie between 0 and combined.Length; a larger value makes this
            // length negative and array creation throws.
            byte[] secondArray = new byte[combined.Length - lengthOfFirstArray];

            Buffer.BlockCopy(combined, 0, firstArray, 0, lengthOfFirstArray);
            Buffer.BlockCopy(combined, lengthOfFirstArray, secondArray, 0, secondArray.Length);

            return (firstArray, secondArray);
        }
    }
}
