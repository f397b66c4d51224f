using System;
using System.Threading;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Eeproms
{
    /// <summary>
    /// A <em>cache</em> implementation of the <see cref="Eeprom" /> used as a non-volatile memory. 
    /// </summary>
    /// <remarks>
    /// The cache simulates a memory with an ordinary <see cref="byte" />-array.
    /// </remarks>
    /// <exception cref="ArgumentOutOfRangeException">When <see cref="Read" />, all bytes cannot be read. <br />
    /// When <see cref="Write(int,byte[],int,bool)" />, <see cref="memorySize" /> cannot hold <see cref="byteCount" /> number of bytes.</exception>
    /// <exception cref="ArgumentNullException"><see cref="buffer" /> is <see langword="null" />.</exception>
    public sealed class EepromCached : Eeprom
    {
        /// <summary>
        /// The whole memory is held in RAM, is zero at construction, and never expires.
        /// </summary>
        private readonly byte[] _memory;

        public EepromCached(int memorySize, int pageSize, int maximumWriteCycleTime) : base(memorySize, pageSize, maximumWriteCycleTime)
        {
            _memory = new byte[memorySize];
        }


        /// <summary>
        /// Read <see cref="byteCount" /> bytes starting at address <see cref="address" />.
        /// </summary>
        /// <returns>An array of <see cref="byte" />-array containing the <see cref="byteCount" /> bytes.</returns>
        public override byte[] Read(int address, int byteCount, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Start addresses are not bounds-checked against zero; a negative address makes
            // BlockCopy throw. Example: with 1024 bytes, address 1000 and count 30 is rejected
            // because 1030 > 1024.
            if (byteCount < 0 || address + byteCount > MemorySize)
            {
                throw new ArgumentOutOfRangeException("Cannot read from memory.");
            }

            // A zero count returns an empty array without touching memory.
            if (byteCount == 0)
            {
                return new byte[0];
            }

            var bytes = new byte[byteCount];
            Buffer.BlockCopy(_memory, address, bytes, 0, byteCount);

            return bytes;
        }

        /// <summary>
        /// Writes <see cref="byteCount" /> starting from the first element in <see cref="buffer" /> to address <see cref="startAddress" />.
        /// </summary>
        /// <exception cref="ArgumentNullException"><see cref="buffer" /> is <see langword="null" />.</exception>
        public override void Write(int startAddress, byte[] buffer, int byteCount, bool verify = false)
        {
            // Forwards with a buffer offset of 0.
            Write(startAddress, buffer, 0, byteCount, verify);
        }

        /// <summary>
        /// Writes <see cref="byteCount" /> starting from element <see cref="bufferOffset" /> in <see cref="buffer" /> to address <see cref="startAddress" />.
        /// </summary>
        /// <exception cref="ArgumentNullException"><see cref="buffer" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentException"><see cref="startAddress" /> + <see cref="byteCount"/> exceeds <see cref="memorySize" />.</exception>
        public override void Write(int startAddress, byte[] buffer, int bufferOffset, int byteCount, bool verify = false,
                                   CancellationToken cancellationToken = default(CancellationToken))
        {
            if (buffer == null)
            {
                throw new ArgumentNullException(nameof(buffer));
            }

            // Only the upper bound is checked, and the verify flag and cancellation token have no
            // effect in this class.
            if (startAddress + byteCount > MemorySize)
            {
                throw new ArgumentException();
            }

            // Copies from bufferOffset in the buffer.
            Buffer.BlockCopy(buffer, bufferOffset, _memory, startAddress, byteCount);
        }

        /// <summary>
        /// Not supported, since there is no hardware responsible for dealing with write cycles to and addresses in memory.
        /// </summary>
        public override void SetWriteProtect(bool protect)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported, since there is no hardware responsible to create any addresses.
        /// </summary>
        protected override byte[] CreateAddress(int address, OperationMode mode)
        {
            throw new NotSupportedException();
        }
    }
}
