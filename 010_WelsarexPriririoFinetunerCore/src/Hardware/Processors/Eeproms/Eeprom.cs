using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.I2c;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Eeproms
{
    /// <summary>
    /// This class implements an access interface to the processor EEPROM.
    /// </summary>
    public abstract class Eeprom
    {
        /// <summary>
        /// All three sizes are fixed at construction by the concrete chip class and are not checked
        /// here; PageSize must be positive, since the write loop divides by it.
        /// </summary>
        private readonly int m_MemorySize;
        private readonly int m_PageSize;
        private readonly int m_MaximumWriteCycleTime;
        private bool m_EnableCriticalRegionProtection = true;

        // This class holds the forbidden sequences and checks if to-be-written data within any of the sequences.
        private readonly SequenceCollection m_CriticalRegions = new SequenceCollection();

        /// <summary>
        /// Passed to CreateAddress so the concrete chip can set the read or write bit in the first
        /// address byte.
        /// </summary>
        protected enum OperationMode
        {
            Read,
            Write
        }

        // This method needs to be overwritten by methods that control the write-protection of the eeprom. These
        // methods also have to make sure that we wait long enough before writing can proceed.
        public abstract void SetWriteProtect(bool protect);

        // This method needs to be overwritten to create a serial I2C address that encodes all the required operations.
        protected abstract byte[] CreateAddress(int address, OperationMode mode);

        /// <summary>
        /// Protected so that only a chip-specific subclass supplies the geometry. For example,
        /// EepromOpus3 passes 0x20000 bytes, 256-byte pages and 5 ms.
        /// </summary>
        protected Eeprom(int memorySize, int pageSize, int maximumWriteCycleTime)
        {
            m_MemorySize = memorySize;
            m_PageSize = pageSize;
            m_MaximumWriteCycleTime = maximumWriteCycleTime;
        }

        /// <summary>
        /// Gets the memory size in bytes of the EEPROM.
        /// </summary>
        /// <summary>
        /// Where the 45-byte device descriptor starts: 0x4000 on Opus3 and on the Asp2-based Opus4.
        /// </summary>
        public virtual int DeviceDescriptorAddress => Opus3.ProcessorOpus3Constants.DeviceDescriptorOffset;

        public int MemorySize
        {
            get { return m_MemorySize; }
        }

        protected int PageSize
        {
            get { return m_PageSize; }
        }

        protected int MaximumWriteCycleTime
        {
            get { return m_MaximumWriteCycleTime; }
        }

        /// <summary>
        /// Gets or sets the I2C bus object that shall be used for communication.
        /// </summary>
        public IProcessorI2c ProcessorI2c
        {
            get; set;
        }

        /// <summary>
        /// Writes the contents of a specified buffer to the eeprom at the specified address for the desired byte count.
        /// </summary>
        /// <param name="startAddress">Address at which the write operation shall begin.</param>
        /// <param name="buffer">Source buffer containing the data to be written.</param>
        /// <param name="byteCount">Number of bytes to write.</param>
        /// <param name="verify">TRUE to enable write verification, FALSE to skip this step. Verification will reduce
        /// the speed of the write performance.</param>
        public virtual void Write(int startAddress, byte[] buffer, int byteCount, bool verify = true)
        {
            Write(startAddress, buffer, 0, byteCount, verify);
        }

        /// <summary>
        /// Order of work: bounds check, critical region check, unprotect, queue one sleep and one
        /// write per page chunk, run the whole batch, optionally read back, then protect again. An
        /// exception thrown after unprotecting skips the final SetWriteProtect(true).
        /// </summary>
        public virtual void Write(int startAddress, byte[] buffer, int bufferOffset, int byteCount,
            bool verify = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only the upper bound is checked here. A negative startAddress or byteCount is not
            // rejected before the region check and the copy loop.
            if (startAddress + byteCount > MemorySize)
                // We're writing into an address that is out of bounds. Throw exception.
                throw new ArgumentException(
                    "Specified startAddress and byteCount results in attempt to write outside the eeprom bounds.");
            // Done before SetWriteProtect(false), so a refused write never lifts the protection.
            ThrowIfWriteOverlapsWithCriticalRegions(startAddress, byteCount);

            // Disable Write-Protection.
            SetWriteProtect(false);

            //
            // We have to split our write operation into several I2C commands. This is because we are only allowed to
            // write a certain number of bytes per access, and we need to reserve a certain pause time during writes.
            //

            // Now we add read and write operations until the amount of bytes we need to read / write has been achieved.
            // Create the command that we need to execute. If it is a write command, the rest of the command
            // parameters are undefined. For read commands, they specify the amount of bytes to be read.

            int endAddress = startAddress + byteCount; // Set an end address.
            // address walks from startAddress up to endAddress. Each pass advances it by exactly
            // the bytes queued, so the loop ends when the range is covered. With byteCount 0 no
            // command is queued.
            int address = startAddress; // Address where we start at.
            // Reused for every page chunk. It is cleared before each chunk so address bytes and
            // data from the previous page are not carried over.
            var currentData = new List<byte>();
            var commands = new List<I2cCommandBase>();

            while (address < endAddress)
            {
                // Stops each chunk at the next page boundary so a single write never wraps inside
                // a page. With page 256, start 0x1F0 and 40 bytes, the chunks are 16 bytes (to
                // 0x200) and then 24 bytes.
                int noBytesThisRun = endAddress - address > PageSize - address % PageSize
                    ? PageSize - address % PageSize
                    : endAddress - address;

                // Copy the current values into a temporary buffer which can be written all at once later.
                byte[] thisBuffer = new byte[noBytesThisRun];
                // The source position is bufferOffset plus the distance already written. The
                // buffer must hold bufferOffset + byteCount bytes, or Array.Copy throws.
                Array.Copy(buffer, bufferOffset + (address - startAddress), thisBuffer, 0, noBytesThisRun);

                // Get the serial I2C adresses that we need to write to during the write process.
                byte[] eepromAddress = CreateAddress(address, OperationMode.Write);

                // What follows shall be appended to the command.
                var nextI2CAddress = (byte) (eepromAddress[0] >> 1);

                // This shall be the sleep command for the eeprom.
                commands.AddSleep(nextI2CAddress, MaximumWriteCycleTime);

                // The payload is the address bytes after the device byte, followed by the chunk
                // data. The device byte itself becomes the 7-bit bus address, which is why it is
                // shifted right by one.
                currentData.Clear();
                // The first element is our I2C bus address. The other ones as stored at 1+
                for (int i = 1; i < eepromAddress.Length; ++i)
                    currentData.Add(eepromAddress[i]);
                currentData.AddRange(thisBuffer);

                // Now we assemble the write command.
                commands.AddWrite(nextI2CAddress, currentData.ToArray());

                // Every chunk is queued as a sleep followed by a write. The sleep of
                // MaximumWriteCycleTime gives the previous page time to finish its write cycle
                // before the next one starts.
                address += noBytesThisRun;
            }

            // The commands that we want to execute are complete. Move on running through the commands.
            if (!ProcessorI2c.ExecuteProcessorI2C(commands, cancellationToken))
            {
                // The whole batch is sent in one call. If it fails, it is not known how many pages
                // reached the chip, and protection stays off.
                throw new System.IO.IOException("Failed to execute ProcessorI2CCommands command.");
            }

            // If the verify write process is enabled, we need to create another I2C command that verifies whether
            // the content has been correctly written.
            if (verify)
            {
                // As part of the write verification, we check if we can read back the memory content that we have just
                // written.
                var readbackBuffer = Read(startAddress, byteCount);

                // Compare the two buffers.
                for (int i = 0, j = bufferOffset; i < byteCount; ++i, ++j)
                    if (readbackBuffer[i] != buffer[j])
                        throw new System.IO.IOException("Read operation into shared buffer failed.");
            }

            // Write operation has been completed. Activate Write-Protection.
            SetWriteProtect(true);
        }

        /// <summary>
        /// Reads a memory chunk from the EEPROM.
        /// </summary>
        /// <param name="address">Start address of the read operation.</param>
        /// <param name="byteCount">Required number of bytes to read.</param>
        public virtual byte[] Read(int address, int byteCount,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Check whether the given address plus the byte count is longer than the file size.
            if (byteCount < 0 || address + byteCount > MemorySize)
                throw new ArgumentOutOfRangeException(
                    "Address was out of the expected range. Reading outside the processor eeprom is not possible.");

            // Should zero bytes to be read, we can abort here.
            if (byteCount == 0)
                return new byte[0];

            // Get the serial I2C adresses that we need to write to during the write process.
            var eepromAddress = CreateAddress(address, OperationMode.Read);

            // What follows shall be appended to the command.
            var cmdAddress = (byte) (eepromAddress[0] >> 1);

            var commands = new List<I2cCommandBase>();

            // The first element is our I2C bus address. The other ones as stored at 1+
            var writeArray = new byte[eepromAddress.Length - 1];
            for (int i = 1; i < eepromAddress.Length; ++i)
                writeArray[i - 1] = eepromAddress[i];

            // The first element is our I2C bus address. The other ones as stored at 1+
            commands.AddWrite(cmdAddress, writeArray);
            var readCommand = commands.AddRead(cmdAddress, byteCount, true);
            if (!ProcessorI2c.ExecuteProcessorI2C(commands, cancellationToken))
            {
                // Reads are a single write of the memory address followed by one read of byteCount
                // bytes. There is no page splitting here, unlike in writes.
                throw new System.IO.IOException();
            }

            // Returns whatever the command received. Write's verify step indexes this result up to
            // byteCount.
            return readCommand.ReceivedData;
        }

        /// <summary>
        /// Reads and caches all the content for the specified memory locations. The returned object allows to
        /// interpret the eeprom content as a sparse object. Reading the content from it will only work if the location
        /// has been previously read into the object.
        /// </summary>
        public virtual EepromCached Read(IEnumerable<(int address, int byteCount)> locations,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // The cache is built with the same geometry, so its bounds checks match this chip.
            // Locations that are never read stay unfilled in it.
            var cachedMemory = new EepromCached(MemorySize, PageSize, MaximumWriteCycleTime);

            // Each location is sent as its own I2C batch. A failure part way through throws, and
            // the locations already read are lost with the cache.
            foreach (var (address, byteCount) in locations)
            {
                // Check whether the given address plus the byte count is longer than the file size.
                if (byteCount < 0 || address + byteCount > MemorySize)
                    throw new ArgumentOutOfRangeException(
                        "Address was out of the expected range. Reading outside the processor eeprom is not possible.");

                // Should zero bytes to be read, we can abort here.
                if (byteCount == 0)
                    continue;

                // Get the serial I2C adresses that we need to write to during the write process.
                byte[] eepromAddress = CreateAddress(address, OperationMode.Read);

                // What follows shall be appended to the command.
                var cmdAddress = (byte)(eepromAddress[0] >> 1);

                var commands = new List<I2cCommandBase>();

                // The first element is our I2C bus address. The other ones as stored at 1+
                var writeArray = new byte[eepromAddress.Length - 1];
                for (int i = 1; i < eepromAddress.Length; ++i)
                    writeArray[i - 1] = eepromAddress[i];

                // The first element is our I2C bus address. The other ones as stored at 1+
                commands.AddWrite(cmdAddress, writeArray);
                var readCommand = commands.AddRead(cmdAddress, byteCount, true);
                // Logs the queued command list before it runs, once per location.
                Welsarex.Priririo.Finetuner.Core.Common.PortableLogger.Instance.Debug(this.GetType().Name, commands.AsString() ?? "");
                if (!ProcessorI2c.ExecuteProcessorI2C(commands, cancellationToken))
                {
                    throw new System.IO.IOException();
                }

                // Store the value in our cached eeprom object.
                cachedMemory.Write(address, readCommand.ReceivedData, 0, readCommand.ReceivedData.Length, false, cancellationToken);
            }

            return cachedMemory;
        }

        public virtual async Task<byte[]> ReadAsync(int address, int byteCount,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Moves the blocking I2C work onto the thread pool. A token already cancelled before
            // the task starts prevents Read from running at all.
            return await Task.Run(() => Read(address, byteCount, cancellationToken), cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// When false, Write skips the critical region check entirely. The regions themselves stay
        /// registered.
        /// </summary>
        public bool EnableCriticalRegionProtection
        {
            get { return m_EnableCriticalRegionProtection; }
            set { m_EnableCriticalRegionProtection = value; }
        }

        /// <summary>
        /// count bytes from address, stored as an inclusive range. For example, (0x120, 67) covers
        /// 0x120 to 0x162.
        /// </summary>
        protected void AddCriticalRegion(int address, int count)
        {
            m_CriticalRegions.AddSequence(address, address + count - 1);
        }

        protected void ThrowIfWriteOverlapsWithCriticalRegions( int address, int count )
        {
            // Uses the same inclusive end as AddCriticalRegion, so a write that touches a single
            // protected byte is refused.
            if( EnableCriticalRegionProtection && m_CriticalRegions.Intersects( address, address + count - 1 ) )
            {
                throw new ArgumentOutOfRangeException( $"Failed to write {count} bytes from address {address}. Attempt to write on non-editable memory block." );
            }
        }
    }
}
