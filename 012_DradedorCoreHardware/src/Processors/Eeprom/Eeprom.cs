/*
 * Reads and writes an I2C EEPROM whose size, page size, per-64K device addresses and write cycle
 * time come from an IEepromDescription. Read and Write split a request into chunks of at most 8192
 * bytes that never cross an 8192-byte boundary. ReadChunk fetches each chunk with one address
 * write followed by one read. WriteChunk splits its chunk again at page boundaries and sends every
 * page as one I2C write in a single Execute call. WriteSafe writes the data, reads it back and
 * compares. Critical-region protection is checked for each chunk while
 * EnableCriticalRegionProtection is true.
 */
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Dradedor.Core.Hardware.Processors.Eeprom
{
    /// <summary>
    /// Interfaces EEPROMs accessible via I2C.
    /// </summary>
    internal class Eeprom : IEeprom
    {
        /// <summary>
        /// Checked by WriteChunk for every chunk; MicrophoneCheck sets it false while writing its
        /// setup images and sets it true again afterwards.
        /// </summary>
        public bool EnableCriticalRegionProtection { get; set; } = true;

        /// <summary>
        /// Supplies the memory size bound, the page size used to split writes, the device address
        /// for each 64K block and the delay attached to each page write.
        /// </summary>
        private readonly IEepromDescription description;
        private readonly II2cSocket socket;
        /// <summary>
        /// Address ranges that WriteChunk refuses to touch while protection is enabled.
        /// </summary>
        private readonly Regions criticalRegions;

        /// <summary>
        /// STM8S Factory has problems loading bigger sensor settings. Reading data in 8k chunk works.
        /// </summary>
        private const int safeChunkSize = 8192;
        private const int sleepDurationBeforeWriteMilliseconds = 20;

        public Eeprom(IEepromDescription description, II2cSocket socket, Regions criticalRegions)
        {
            // The page size must divide 8192 so that every 8192-byte boundary is also a page
            // boundary and no page is split across two chunks; 256 passes, while 3000 throws here.
            // A page size of zero throws DivideByZeroException.
            if ((safeChunkSize % description.PageSize) > 0)
            {
                throw new ArgumentOutOfRangeException(nameof(description), $"Page size ({description.PageSize} bytes) is not compatible with the EEPROM implementation.");
            }

            this.description = description;
            this.socket = socket;
            this.criticalRegions = criticalRegions;
        }

        public int MemorySize => description.MemorySize;

        /// <inheritdoc cref="IEeprom"/>
        public byte[] Read(int address, int byteCount, CancellationToken cancellationToken)
        {
            // For a byteCount of 0 the loop never runs and an empty array is returned without bus
            // traffic.
            var result = new byte[byteCount];
            int resultAreaStart = 0;
            int endAddress = address + byteCount;
            var currentAddress = address;

            // Cancellation is checked only between chunks; the result keeps zeros for any chunks
            // not yet read when the loop stops.
            while (currentAddress < endAddress && !cancellationToken.IsCancellationRequested)
            {
                // Example: reading 12000 bytes from 8000 gives chunks of 192 (up to 8192), 8192
                // and then 3616. Because 65536 is a multiple of 8192, no chunk crosses a 64K
                // device boundary, so one device address per chunk suffices.
                int chunkSize = GetPageAlignedChunkSize(currentAddress, endAddress, safeChunkSize);
                var readData = ReadChunk(currentAddress, chunkSize, cancellationToken);
                Buffer.BlockCopy(readData, 0, result, resultAreaStart, chunkSize);

                currentAddress += chunkSize;
                resultAreaStart += chunkSize;
            }

            return result;
        }

        public void Write(Image image, CancellationToken cancellationToken)
        {
            Write(image.StartAddress, image.Content, cancellationToken);
        }

        /// <inheritdoc cref="IEeprom"/>
        public void Write(int startAddress, byte[] buffer, CancellationToken cancellationToken)
        {
            Write(startAddress, buffer, 0, buffer.Length, cancellationToken);
        }

        /// <inheritdoc cref="IEeprom"/>
        public void Write(int startAddress, byte[] buffer, int bufferOffset, int byteCount, CancellationToken cancellationToken)
        {
            int endAddress = startAddress + byteCount;
            var currentAddress = startAddress;

            // A cancelled write stops between chunks without an exception, leaving the earlier
            // chunks already written.
            while (currentAddress < endAddress && !cancellationToken.IsCancellationRequested)
            {
                int chunkSize = GetPageAlignedChunkSize(currentAddress, endAddress, safeChunkSize);
                // Size and protection checks run per chunk, so a later chunk that fails them
                // throws after earlier chunks have already been written.
                WriteChunk(currentAddress, buffer, bufferOffset, chunkSize, cancellationToken);

                currentAddress += chunkSize;
                bufferOffset += chunkSize;
            }
        }

        public void WriteSafe(Image image, CancellationToken cancellationToken)
        {
            WriteSafe(image.StartAddress, image.Content, cancellationToken);
        }

        /// <inheritdoc cref="IEeprom"/>
        public void WriteSafe(int startAddress, byte[] buffer, CancellationToken cancellationToken)
        {
            WriteSafe(startAddress, buffer, 0, buffer.Length, cancellationToken);
        }

        /// <inheritdoc cref="IEeprom"/>
        public void WriteSafe(int startAddress, byte[] buffer, int bufferOffset, int byteCount, CancellationToken cancellationToken)
        {
            Write(startAddress, buffer, bufferOffset, byteCount, cancellationToken);
            // Reads back the whole range and compares it byte by byte with the written slice of
            // the buffer; any difference throws the IOException below.
            var readContent = Read(startAddress, byteCount, cancellationToken);
            if (!ByteUtility.EqualByValue(buffer, bufferOffset, readContent, 0, byteCount))
            {
                throw new IOException($"EEPROM write verification on address 0x{startAddress:X6} of {byteCount} bytes failed!");
            }
        }

        private (int, byte[]) PrepareAddresses(int memoryAddress)
        {
            // The low 16 bits become the two address bytes, high byte first, and bits 16 and up
            // choose the device; 0x1ABCD gives bytes 0xAB, 0xCD and index 1, which is 0x51 with
            // the AT24CM01 description.
            var addressBytes = new byte[] {
                    (byte)((memoryAddress & 0x0000FF00) >> 8), (byte)(memoryAddress & 0x0000FF) };
            int deviceAddress = description.DeviceAddresses[(int)((memoryAddress & 0xFFFF0000) >> 16)];
            return (deviceAddress, addressBytes);
        }

        private byte[] ReadChunk(int address, int byteCount, CancellationToken cancellationToken)
        {
            if (address + byteCount > description.MemorySize)
            {
                throw new ArgumentException($"Reading {byteCount} bytes from EEPROM address 0x{address:X6} failed. EEPROM size ({description.MemorySize} bytes) exceeded.");
            }

            var (deviceAddress, addressBytes) = PrepareAddresses(address);
            // One Execute call sends the two address bytes and then reads byteCount bytes; only
            // the last result, the read, is checked for data.
            var cmd = new List<I2cCmdBase> {
                new I2cCmdWrite(deviceAddress, addressBytes, false, TimeSpan.FromMilliseconds(20.0)),
                new I2cCmdRead(deviceAddress, byteCount, true, TimeSpan.Zero)
            };
            var results = socket.Execute(cmd, cancellationToken);
            if (!results.Last().Data.HasValue)
            {
                throw new IOException($"Reading {byteCount} bytes from EEPROM address 0x{address:X6} failed. No data returned.");
            }

            return results.Last().Data.Value;
        }

        private void WriteChunk(int startAddress, byte[] buffer, int bufferOffset, int byteCount, CancellationToken cancellationToken)
        {
            // ensure writing is within the given memory size
            if (startAddress + byteCount > description.MemorySize)
            {
                throw new ArgumentException($"Writing {byteCount} bytes to EEPROM address 0x{startAddress:X6} failed. EEPROM size ({description.MemorySize} bytes) exceeded.");
            }

            // ensure writing over critical regions is not allowed
            if (EnableCriticalRegionProtection && criticalRegions.Intersects(startAddress, startAddress + byteCount - 1))
            {
                throw new InvalidOperationException($"An attempt was made to write over a protected region with the request to write {byteCount} bytes at location {startAddress:X08}.");
            }

            var cmdList = new List<I2cCmdBase>();
            int endAddress = startAddress + byteCount;
            var currentAddr = startAddress;
            while (currentAddr < endAddress)
            {
                // Page-sized splitting: an 8192-byte chunk with 256-byte pages becomes 32 writes,
                // and a write starting at 0x10F0 first gets only the 16 bytes up to the next page
                // boundary.
                int chunkSize = GetPageAlignedChunkSize(currentAddr, endAddress, description.PageSize);

                var (deviceAddress, addressBytes) = PrepareAddresses(currentAddr);
                // Each page write carries its own two address bytes in front of the data, so every
                // I2C message is addressBytes.Length plus chunkSize bytes long.
                var data = new byte[addressBytes.Length + chunkSize];
                Buffer.BlockCopy(addressBytes, 0, data, 0, addressBytes.Length);
                Buffer.BlockCopy(buffer, bufferOffset + (currentAddr - startAddress), data, addressBytes.Length, chunkSize);

                // Each page write is given the description's maximum write cycle time.
                cmdList.Add(new I2cCmdWrite(deviceAddress, data, true, TimeSpan.FromMilliseconds(description.MaximumWriteCycleTimeMilliseconds)));
                currentAddr += chunkSize;
            }

            // All page writes of the chunk go out in one Execute call.
            socket.Execute(cmdList, cancellationToken);
        }

        private int GetPageAlignedChunkSize(int currentAddr, int endAddr, int pageSize)
        {
            int notWrittenBytes = endAddr - currentAddr;
            // The chunk ends either at the next multiple of pageSize or at endAddr, whichever
            // comes first.
            int numByteToPageBoundary = pageSize - (currentAddr % pageSize);
            int chunkSize = Math.Min(notWrittenBytes, numByteToPageBoundary);
            return chunkSize;
        }
    }
}
