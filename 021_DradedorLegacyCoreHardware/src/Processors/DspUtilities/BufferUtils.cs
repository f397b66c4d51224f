using System;
using System.Collections.Generic;

namespace Dradedor.Legacy.Core.Hardware.Processors.DspUtilities
{
    /// <summary>
    /// Buffer utilities, including CRC16 computation.
    /// </summary>
    public static class BufferUtils
    {
        /// <summary>
        /// CRC length.
        /// </summary>
        public const int CrcLength = 2;

        /// <summary>
        /// Reverse the bytes in words divided the buffer divided by the given length.
        /// </summary>
        /// <param name="buffer">Buffer.</param>
        /// <param name="wordLength">Length of a word.</param>
        public static void ReverseWords(byte[] buffer, int wordLength)
        {
            // wordLength 0 throws DivideByZeroException here. Example: wordLength 2 turns
            // {1,2,3,4} into {2,1,4,3}.
            if (buffer.Length % wordLength != 0)
            {
                throw new ArgumentException(string.Format("buffer length {0} is not a multiple of the word length {1}",
                    buffer.Length, wordLength));
            }

            for (int i = 0; i < buffer.Length; i += wordLength)
            {
                int lowIndex = i;
                int highIndex = lowIndex + wordLength - 1;
                while(lowIndex < highIndex)
                {
                    byte tmp = buffer[lowIndex];
                    buffer[lowIndex] = buffer[highIndex];
                    buffer[highIndex] = tmp;
                    lowIndex++;
                    highIndex--;
                }
            }
        }

        /// <summary>
        /// Split the given buffer into chunks of at most "maxLength" long.
        /// </summary>
        /// <param name="buffer">Buffer.</param>
        /// <param name="maxLength">Maximum length of the results.</param>
        /// <returns>Chunks of the buffer.</returns>
        public static byte[][] SplitArray(byte[] buffer, int maxLength)
        {
            // Example: 10 bytes with maxLength 4 gives chunks of 4, 4 and 2. An empty buffer gives
            // no chunks.
            if (maxLength < 1)
            {
                throw new ArgumentException(string.Format("Split length {0} is not positive", maxLength));
            }

            List<byte[]> byteChunks = new List<byte[]>();
            while (buffer.Length > maxLength)
            {
                // split off the beginning of the buffer
                byte[] firstSplit = new byte[maxLength];
                Array.Copy(buffer, firstSplit, maxLength);
                byteChunks.Add(firstSplit);

                // adjust the buffer
                byte[] secondSplit = new byte[buffer.Length - maxLength];
                Array.Copy(buffer, maxLength, secondSplit, 0, secondSplit.Length);
                buffer = secondSplit;
            }

            // add the remainder
            if (buffer.Length != 0)
            {
                // When the input is no longer than maxLength, this is the caller's own array, not
                // a copy.
                byteChunks.Add(buffer);
            }

            return byteChunks.ToArray();
        }

        /// <summary>
        /// Calculates a Cyclic Redundancy Check of 16 bits for the given buffer of bytes.
        /// </summary>
        /// <param name="buffer">Buffer of bytes to calculate Crc for.</param>
        /// <param name="initialValue">Initial value of Crc.</param>
        /// <param name="polynomial">Polynomial to use for calculation.</param>
        /// <returns>A Crc value of type ushort (16-bit).</returns>
        public static ushort ComputeCrc(byte[] buffer, ushort initialValue, ushort polynomial)
        {
            // Most-significant bit first, with no reflection and no final XOR. initialValue serves
            // as the running register, and the ushort shift drops bit 15.
            foreach (byte t in buffer)
            {
                for (int i = 7; i >= 0; i--)
                {
                    if (((t >> i) & 1) != ((initialValue & 0x8000) >> 15))
                    {
                        initialValue <<= 1;
                        initialValue ^= polynomial;
                    }
                    else
                    {
                        initialValue <<= 1;
                    }
                }
            }

            return initialValue;
        }

        /// <summary>
        /// Append CRC to buffer.
        /// </summary>
        /// <param name="buffer">Buffer of bytes to calculate Crc for.</param>
        /// <param name="initialValue">Initial value of Crc.</param>
        /// <param name="polynomial">Polynomial to use for calculation.</param>
        /// <returns>A Buffer with appended crc.</returns>
        public static byte[] AppendCrc(byte[] buffer, ushort initialValue, ushort polynomial)
        {
            byte[] withCrc = new byte[buffer.Length + CrcLength];
            buffer.CopyTo(withCrc, 0);

            ushort crcValue = ComputeCrc(buffer, initialValue, polynomial);
            // The CRC is appended low byte first. For example, 0x1234 is stored as 0x34, 0x12.
            withCrc[withCrc.Length - 2] = (byte)(crcValue & 0xFF);
            withCrc[withCrc.Length - 1] = (byte)((crcValue >> 8) & 0xFF);
            return withCrc;
        }

        /// <summary>
        /// Copy the buffer and remove the CRC.
        /// </summary>
        /// <param name="buffer">Buffer of bytes.</param>
        /// <returns>A Buffer with removed crc.</returns>
        public static byte[] CopyAndRemoveCrc(byte[] buffer)
        {
            // Only strips the last two bytes and does not verify them. Buffers shorter than 2
            // bytes make the allocation throw.
            byte[] withoutCrc = new byte[buffer.Length - 2];
            Array.Copy(buffer, 0, withoutCrc, 0, buffer.Length - 2);
            return withoutCrc;
        }
    }
}
