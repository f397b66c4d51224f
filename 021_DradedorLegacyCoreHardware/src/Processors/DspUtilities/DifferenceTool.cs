using System;
using System.Collections.Generic;

namespace Dradedor.Legacy.Core.Hardware.Processors.DspUtilities
{
    /// <summary>
    /// Computes differences between a reference buffer and a new buffer of block chars.
    /// </summary>
    public class DifferenceTool
    {
        /// <summary>
        /// The size of a block for the execution.
        /// </summary>
        private readonly int blockSize;

        /// <summary>
        /// The maximum allowed contiguous unchanged blocks.
        /// </summary>
        private readonly int maxContiguousUnchangedBlocks;

        /// <summary>
        /// The reference buffer.
        /// </summary>
        private readonly byte[] buffer;

        /// <summary>
        /// Initializes a new instance of the <see cref="DifferenceTool"/> class.
        /// </summary>
        /// <param name="blockSize">Block size.</param>
        /// <param name="maxContiguousUnchangedBlocks">Maximum allowed contiguous unchanged blocks.</param>
        /// <param name="buffer">Reference buffer.</param>
        /// <param name="length">Number of values to take from the reference buffer.</param>
        public DifferenceTool(int blockSize, int maxContiguousUnchangedBlocks, byte[] buffer, int length)
        {
            this.blockSize = blockSize;
            this.maxContiguousUnchangedBlocks = maxContiguousUnchangedBlocks;
            // The reference is copied, so later changes to the caller's array have no effect. A
            // length above buffer.Length throws in Array.Copy.
            this.buffer = Copy(buffer, 0, length);
            // The reference length must be a whole number of blocks. blockSize 0 throws
            // DivideByZeroException.
            if (this.buffer.Length % this.blockSize != 0)
            {
                throw new ArgumentException("'blockSize' must be a multiple of the buffer length");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DifferenceTool"/> class.
        /// </summary>
        /// <param name="blockSize">Block size.</param>
        /// <param name="maxContiguousUnchangedBlocks">Maximum allowed contiguous unchanged blocks.</param>
        /// <param name="buffer">Reference buffer.</param>
        public DifferenceTool(int blockSize, int maxContiguousUnchangedBlocks, byte[] buffer)
            : this(blockSize, maxContiguousUnchangedBlocks, buffer, buffer.Length)
        {
        }

        /// <summary>
        /// Computes the successive differences between this and the new given buffer.
        /// </summary>
        /// <param name="newBuffer">New buffer of bytes, needs to be at least as large as the internal buffer.</param>
        /// <returns>Differences found.</returns>
        public List<Difference> ComputeDifferences(byte[] newBuffer)
        {
            if (newBuffer.Length < this.buffer.Length)
            {
                throw new ArgumentException("'newBuffer' length must be at least as long as the reference buffer length");
            }

            List<Difference> differences = new List<Difference>();
            // One flag per block. Bytes in newBuffer past the reference length are never compared.
            bool[] changed = new bool[this.buffer.Length / this.blockSize];

            // build a bool[]
            for (int i = 0; i < changed.Length; i++)
            {
                for (int j = 0; j < this.blockSize; j++)
                {
                    if (this.buffer[i * this.blockSize + j] != newBuffer[i * this.blockSize + j])
                    {
                        changed[i] = true;
                        break;
                    }
                }
            }

            // turn the bool[] into variable-length Difference's
            int startOfDifferenceBlock = -1;
            int unchangedCount = 0;
            // A run of changed blocks may bridge up to maxContiguousUnchangedBlocks unchanged
            // blocks. Example: blockSize 4, limit 1, flags C,U,C,U,U,C yields offset 0 with 12
            // bytes and offset 20 with 4 bytes.
            for (int i = 0; i < changed.Length; i++)
            {
                if (changed[i])
                {
                    if (startOfDifferenceBlock < 0)
                    {
                        // start of a new Difference
                        startOfDifferenceBlock = i;
                        unchangedCount = 0;
                    }
                    else
                    {
                        // part of the current Difference
                        unchangedCount = 0;
                    }
                }
                else
                {
                    if (startOfDifferenceBlock < 0)
                    {
                        // skip, we haven't seen the start of a change yet
                    }
                    else
                    {
                        unchangedCount++;
                        // With a limit of 0, any unchanged block ends the current difference.
                        if (unchangedCount > this.maxContiguousUnchangedBlocks)
                        {
                            // close the current Difference
                            Difference diff = new Difference();
                            diff.Offset = startOfDifferenceBlock * this.blockSize;
                            // The local blockSize counts blocks, while this.blockSize is bytes per
                            // block. The count ends at the last changed block, so the unchanged
                            // blocks that closed the run are excluded.
                            int blockSize = i + 1 - startOfDifferenceBlock - unchangedCount;
                            int byteSize = blockSize * this.blockSize;
                            diff.NewValues = this.Copy(newBuffer, diff.Offset, byteSize);
                            differences.Add(diff);

                            // restart debounce
                            startOfDifferenceBlock = -1;
                            unchangedCount = 0;
                        }
                    }
                }
            }

            // finish the last Difference, if any, without its trailing unchanged blocks
            if (startOfDifferenceBlock >= 0)
            {
                Difference diff = new Difference();
                diff.Offset = startOfDifferenceBlock * this.blockSize;
                // The trailing unchanged blocks, which never exceeded the limit, are also
                // excluded.
                int blockSize = changed.Length - startOfDifferenceBlock - unchangedCount;
                int byteSize = blockSize * this.blockSize;
                diff.NewValues = this.Copy(newBuffer, diff.Offset, byteSize);
                differences.Add(diff);
            }

            return differences;
        }

        /// <summary>
        /// Creates a new byte buffer of the given length, copying from the source "length" values starting at index "offset".
        /// </summary>
        /// <param name="source">Source buffer.</param>
        /// <param name="offset">Starting offset.</param>
        /// <param name="length">Number of bytes to copy.</param>
        /// <returns>New buffer.</returns>
        private byte[] Copy(byte[] source, int offset, int length)
        {
            byte[] newBuffer = new byte[length];
            Array.Copy(source, offset, newBuffer, 0, length);
            return newBuffer;
        }

        /// <summary>
        /// Describes a particular difference between two buffers.
        /// </summary>
        public class Difference
        {
            /// <summary>
            /// Gets or sets the position at which the new values start.
            /// </summary>
            public int Offset { get; set; }

            /// <summary>
            /// Gets or sets the values to put at the offset location.
            /// </summary>
            public byte[] NewValues { get; set; }
        }
    }
}
