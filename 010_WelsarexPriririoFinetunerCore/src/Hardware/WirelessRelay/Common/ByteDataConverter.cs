/*
 * Converts integers to byte arrays in a chosen byte order and reads integers back from such
 * arrays. When fewer bytes are requested than the type holds, only the least significant ones are
 * kept. The GetBytes overloads take a pointer to the value's own memory and pass it, with the host
 * byte order from BitConverter, to CalculateAndMakeIndependentBuffer. That method copies or
 * reverses the bytes into a new array and trims it with Left or Right.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common
{
    public static class ByteDataConverter
    {
        public static unsafe byte[] GetBytes(long value, Endianness targetEndianness, int numberOfBytes = 8)
        {
            // A count of zero passes this check and yields an empty array.
            if (numberOfBytes < 0 || numberOfBytes > 8) { throw new ArgumentOutOfRangeException("Number of bytes has to be in interval [1, 8]."); }

            var sourceEndianness = GetSystemEndianness();
            return CalculateAndMakeIndependentBuffer(sourceEndianness, targetEndianness, (byte*) &value, 8, numberOfBytes);
        }

        public static unsafe byte[] GetBytes(int value, Endianness targetEndianness, int numberOfBytes = 4)
        {
            if (numberOfBytes < 0 || numberOfBytes > 4) { throw new ArgumentOutOfRangeException("Number of bytes has to be in interval [1, 4]."); }

            var sourceEndianness = GetSystemEndianness();
            // Example: 0x12345678 with BigEndian and 2 bytes on a little-endian host sits in
            // memory as 78 56 34 12. It is reversed to 12 34 56 78 and trimmed to 56 78.
            return CalculateAndMakeIndependentBuffer(sourceEndianness, targetEndianness, (byte*) &value, 4, numberOfBytes);
        }

        public static unsafe byte[] GetBytes(ushort value, Endianness targetEndianness, int numberOfBytes = 2)
        {
            if (numberOfBytes < 0 || numberOfBytes > 2) { throw new ArgumentOutOfRangeException("Number of bytes has to be in interval [1, 2]."); }

            var sourceEndianness = GetSystemEndianness();
            return CalculateAndMakeIndependentBuffer(sourceEndianness, targetEndianness, (byte*) &value, 2, numberOfBytes);
        }

        /// <summary>
        /// Reads a number from the first numberOfBytes bytes, stored in the given byte order.
        /// </summary>
        public static long GetInt64FromBytes(byte[] bytes, Endianness sourceEndianness, int numberOfBytes = 8)
        {
            if (numberOfBytes < 0 || numberOfBytes > 8) { throw new ArgumentOutOfRangeException("Number of bytes has to be in interval [1, 8]."); }

            long value = 0;
            for (var index = 0; index < numberOfBytes; index += 1)
            {
                // Big-endian input is read from the end, so the last byte lands in the lowest
                // position: {0x12, 0x34} with two bytes gives 0x1234. Bytes widen as unsigned, so
                // a single 0xFF reads as 255, not -1. An array shorter than numberOfBytes throws
                // IndexOutOfRangeException.
                value |= (long) bytes[sourceEndianness == Endianness.LittleEndian ? index : numberOfBytes - 1 - index] << (8 * index);
            }

            return value;
        }

        private static Endianness GetSystemEndianness()
        {
            return BitConverter.IsLittleEndian ? Endianness.LittleEndian : Endianness.BigEndian;
        }

        /// <summary>
        /// Copies source data bytes into a buffer which may be swapped 
        /// </summary>
        private static unsafe byte[] CalculateAndMakeIndependentBuffer(Endianness source, Endianness target, byte* pointerToSourceData, int sourceNumberOfBytes, int targetNumberOfBytes)
        {
            // XOR of the two little-endian tests is true only when source and target orders
            // differ, which is exactly when the bytes must be reversed.
            bool hasSwapped = Convert.ToBoolean((source == Endianness.LittleEndian) ^ (target == Endianness.LittleEndian));
            // The buffer is always a fresh array of the full width. The result therefore never
            // aliases the caller's stack value, even when Left or Right returns the buffer
            // unchanged.
            var bytes = new byte[sourceNumberOfBytes];
            if (!hasSwapped)
            {
                for (var index = 0; index < sourceNumberOfBytes; index += 1)
                {
                    bytes[index] = pointerToSourceData[index];
                }
            }
            else
            {
                var sourceIndex = sourceNumberOfBytes - 1;
                var targetIndex = 0;
                while (sourceIndex >= 0)
                {
                    var sourceValue = pointerToSourceData[sourceIndex];
                    bytes[targetIndex] = sourceValue;

                    sourceIndex -= 1;
                    targetIndex += 1;
                }
            }

            // Trimming keeps the least significant bytes in both orders: they sit at the front of
            // a little-endian buffer and at the back of a big-endian one.
            if (target == Endianness.LittleEndian)
            {
                return bytes.Left(targetNumberOfBytes);
            }
            if (target == Endianness.BigEndian)
            {
                return bytes.Right(targetNumberOfBytes);
            }

            throw new ArgumentOutOfRangeException("Unknown endianness.");
        }

        private static unsafe void Something(Endianness source, Endianness target, byte* pointerToSourceData, byte* pointerToTargetData, int numberOfBytes)
        {
            bool different = Convert.ToBoolean((source == Endianness.LittleEndian) ^ (target == Endianness.LittleEndian));

            if (!different)
            {
                for (var i = 0; i < numberOfBytes; i += 1)
                {
                    *pointerToTargetData++ = *pointerToSourceData++;
                }
            }
            else
            {
                // Little/Big-Endian swap. Increment source direction descending and update target in ascending manner
                pointerToSourceData += numberOfBytes;
                for (var i = 0; i < numberOfBytes; i += 1)
                {
                    *pointerToTargetData++ = *--pointerToSourceData;
                }
            }
        }
    }
}
