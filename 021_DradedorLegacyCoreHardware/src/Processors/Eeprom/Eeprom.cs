/*
 * Reads and writes an I2C EEPROM whose geometry comes from an IEepromDescription. Public Read and
 * Write split a request into chunks of at most 8192 bytes that never cross an 8192-byte boundary,
 * and each chunk is one socket call. WriteChunk further splits its chunk into page-sized write
 * commands. An address maps to a device address chosen by its bits above 16, plus a two-byte
 * address inside that device, so each 65536-byte block belongs to one device address. Writes are
 * refused when they touch configured critical regions.
 */
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;
using Dradedor.Legacy.Core.Utility.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Linq;


namespace Dradedor.Legacy.Core.Hardware.Processors.Eeprom
{
    public class Eeprom : IEeprom
    {
        /// <summary>
        /// Upper bound for one socket call. Because 65536 is a multiple of 8192, an aligned chunk
        /// never spans two device addresses.
        /// </summary>
        private const int safeChunkSize = 8192;

        private const int sleepDurationBeforeWriteMilliseconds = 20;

        private readonly IEepromDescription description;

        private readonly II2cSocket socket;

        private readonly SequenceCollection criticalRegions;

        /// <summary>
        /// When true, WriteChunk rejects any chunk that overlaps a critical region. It can be
        /// switched off at runtime.
        /// </summary>
        public bool EnableCriticalRegionProtection { get; set; } = true;

        /// <summary>
        /// The chunk size must be a whole number of pages, so that page and chunk boundaries
        /// coincide. For example, a 256-byte page passes because 8192 % 256 = 0, while a 3000-byte
        /// page is rejected.
        /// </summary>
        public Eeprom(IEepromDescription description, II2cSocket socket, SequenceCollection criticalRegions)
        {
            // check consistency of IEeprom's page size with safeChunkSize
            if (safeChunkSize % description.PageSize > 0)
            {
                throw new ArgumentOutOfRangeException($"Page size ({description.PageSize} bytes) is not compatible with the EEPROM implementation.", nameof(description));
            }

            this.description = description;
            this.socket = socket;
            this.criticalRegions = criticalRegions;
        }

        public int MemorySize => this.description.MemorySize;

        /// <summary>
        /// Each loop pass reads up to the next 8192-byte boundary. For example, address 8000 with
        /// 500 bytes reads 192 bytes first, then 308.
        /// </summary>
        public byte[] Read(int address, int byteCount, CancellationToken cancellationToken)
        {
            var targetBuffer = new byte[byteCount];
            
            var targetIndex = 0;
            var endAddress = address + byteCount;
            var startAddress = address;

            while (startAddress < endAddress)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    // Cancellation discards the data already read and returns an empty array
                    // rather than a partial buffer.
                    return new byte[0];
                }

                var chunkSize = this.GetPageAlignedChunkSize(startAddress, endAddress, safeChunkSize);
                var sourceBuffer = this.ReadChunk(startAddress, chunkSize, cancellationToken);

                Buffer.BlockCopy(sourceBuffer, 0, targetBuffer, targetIndex, chunkSize);

                startAddress += chunkSize;
                targetIndex += chunkSize;
            }
            return targetBuffer;
        }

        public void Write(int startAddress, byte[] buffer, CancellationToken cancellationToken)
        {
            Write(startAddress, buffer, 0, buffer.Length, cancellationToken);
        }

        /// <summary>
        /// Cancellation between chunks returns silently, so the chunks written before it stay
        /// written.
        /// </summary>
        public void Write(int startAddress, byte[] buffer, int bufferOffset, int byteCount, CancellationToken cancellationToken)
        {
            var endAddress = startAddress + byteCount;
            var startAddr = startAddress;

            while (startAddr < endAddress)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                var chunkSize = this.GetPageAlignedChunkSize(startAddr, endAddress, safeChunkSize);
                this.WriteChunk(startAddr, buffer, bufferOffset, chunkSize, cancellationToken);
                startAddr += chunkSize;
                bufferOffset += chunkSize;
            }
        }

        /// <summary>
        /// Verifies the write by reading the same range back and comparing it byte for byte with
        /// the source. A mismatch throws IOException.
        /// </summary>
        public void WriteSafe(int startAddress, byte[] buffer, int bufferOffset, int byteCount, CancellationToken cancellationToken)
        {
            this.Write(startAddress, buffer, bufferOffset, byteCount, cancellationToken);
            var sourceBuffer = this.Read(startAddress, byteCount, cancellationToken);
            if (!ByteUtility.EqualByValue(buffer, bufferOffset, sourceBuffer, 0, byteCount))
            {
                throw new IOException($"EEPROM write verification on address 0x{startAddress:X6} of {byteCount} bytes failed!");
            }
        }

        public void WriteSafe(int startAddress, byte[] buffer, CancellationToken cancellationToken)
        {
            this.WriteSafe(startAddress, buffer, 0, buffer.Length, cancellationToken);
        }


        /// <summary>
        /// Splits an address into the device address selected by bits 16 and above and a big-endian
        /// two-byte address within that device. For example, 0x012345 gives DeviceAddresses[1] and
        /// the bytes 0x23, 0x45.
        /// </summary>
        private (int, byte[]) PrepareAddresses(int memoryAddress)
        {
            var byteAddress = new byte[2];
            byteAddress[1] = (byte)(memoryAddress & 255);
            byteAddress[0] = (byte)((memoryAddress & 65280) >> 8);
            return (this.description.DeviceAddresses[(int)((memoryAddress & 4294901760u) >> 16)], byteAddress);
        }

        private byte[] ReadChunk(int address, int byteCount, CancellationToken cancellationToken)
        {
            if (byteCount < 0 || (address + byteCount) > this.description.MemorySize)
            {
                throw new ArgumentException($"Reading {byteCount} bytes from EEPROM address 0x{address:X6} failed. EEPROM size ({this.description.MemorySize} bytes) exceeded.");
            }

            // A zero-length read sends nothing to the bus.
            if (byteCount == 0)
            {
                return new byte[0];
            }

            var (devAddress, addresses) = this.PrepareAddresses(address);

            // The address-only write sets the device's internal pointer, then the read fetches
            // byteCount bytes from there. Both commands go in one Execute call.
            var commands = new List<I2cCmdBase>
            {
                new I2cCmdWrite(devAddress, addresses, false, TimeSpan.FromMilliseconds(sleepDurationBeforeWriteMilliseconds)),
                new I2cCmdRead(devAddress, byteCount, true)
            };

            var result = this.socket.Execute(commands, cancellationToken);

            // Only the last result is used, and it is expected to hold the read's data.
            if (!result.Last().Data.HasValue)
            {
                throw new IOException($"Reading {byteCount} bytes from EEPROM address 0x{address:X6} failed. No data returned.");
            }

            return result.Last().Data.Value;
        }

        private void WriteChunk(int startAddress, byte[] buffer, int bufferOffset, int byteCount, CancellationToken cancellationToken)
        {
            if ((startAddress + byteCount) > this.description.MemorySize)
            {
                throw new ArgumentException($"Writing {byteCount} bytes to EEPROM address 0x{startAddress:X6} failed. EEPROM size ({this.description.MemorySize} bytes) exceeded.");
            }

            // The region end passed here is inclusive, hence the minus one.
            if (this.EnableCriticalRegionProtection && this.criticalRegions.Intersects(startAddress, startAddress + byteCount - 1))
            {
                throw new ArgumentOutOfRangeException($"An attempt was made to write over a protected region with the request to write {byteCount} bytes at location {startAddress:X8}.");
            }

            var endAddress = startAddress + byteCount;
            var startAddr = startAddress;
            var deviceDataBuffer = new List<byte>();
            var commands = new List<I2cCmdBase>();

            // For example, start 0x1F0 with 40 bytes and 256-byte pages gives a 16-byte write up
            // to 0x200, then a 24-byte write.
            while (startAddr < endAddress)
            {
                // Calculate Byte count in a way that page overflow is prevented
                var chunkSize = this.GetPageAlignedChunkSize(startAddr, endAddress, this.description.PageSize);
                var deviceData = new byte[chunkSize];
                Buffer.BlockCopy(buffer, bufferOffset + (startAddr - startAddress), deviceData, 0, chunkSize);
                var (devAddress, addresses) = this.PrepareAddresses(startAddr);

                deviceDataBuffer.Clear();
                deviceDataBuffer.AddRange(addresses);
                deviceDataBuffer.AddRange(deviceData);
                // Each page write is a separate command prefixed with its own address. ToArray
                // copies the reused list, so clearing it on the next pass leaves earlier commands
                // intact.
                commands.Add(new I2cCmdWrite(devAddress, deviceDataBuffer.ToArray(), true, TimeSpan.FromMilliseconds(this.description.MaximumWriteCycleTimeMilliseconds)));

                startAddr += chunkSize;
            }

            // All page writes of the chunk go to the socket in a single Execute call.
            this.socket.Execute(commands, cancellationToken);
        }


        /// <summary>
        /// Returns the smaller of the bytes left and the distance to the next multiple of pageSize.
        /// For example, current 300, end 1000 and page 256 give min(700, 256 - 44) = 212.
        /// </summary>
        private int GetPageAlignedChunkSize(int currentAddr, int endAddr, int pageSize)
        {
            var notProcessedBytesCount = endAddr - currentAddr;
            var notReachedAlignedPageSize = pageSize - currentAddr % pageSize;
            var chunkSize = Math.Min(notProcessedBytesCount, notReachedAlignedPageSize);
            return chunkSize;
        }
    }
}
