using System.Threading;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Processors
{
    /// <summary>
    /// An address range is counted in bytes within MemorySize. The WriteSafe overloads refuse
    /// ranges used by non-relocatable firmware, while EnableCriticalRegionProtection turns address
    /// checks against critical regions on or off.
    /// </summary>
    public interface IEeprom
    {
        /// <summary>
        ///     Gets the size of the eeprom in bytes.
        /// </summary>
        int MemorySize { get; }

        /// <summary>
        ///     Gets or sets whether or not to test the given address for critical regions.
        /// </summary>
        bool EnableCriticalRegionProtection { get; set; }

        /// <summary>
        ///     Reads values from the eeprom.
        /// </summary>
        /// <param name="address">The address of the first byte to read.</param>
        /// <param name="byteCount">The number of bytes to read.</param>
        /// <param name="cancellationToken">The token to cancel the operation.</param>
        /// <returns>The bytes read.</returns>
        byte[] Read(int address, int byteCount, CancellationToken cancellationToken);

        /// <summary>
        ///     Writes the specified number of bytes to the specified location of the eeprom.
        /// </summary>
        /// <param name="startAddress">The Start address within the eeprom to start writing bytes to.</param>
        /// <param name="buffer">The buffer from which to write bytes.</param>
        /// <param name="cancellationToken">The token to cancel the operation.</param>
        void Write(int startAddress, byte[] buffer, CancellationToken cancellationToken);

        /// <summary>
        ///     Writes the specified number of bytes to the specified location of the eeprom.
        /// </summary>
        /// <param name="startAddress">The Start address within the eeprom to start writing bytes to.</param>
        /// <param name="buffer">The buffer from which to write bytes.</param>
        /// <param name="bufferOffset">The start position within the buffer from which to read bytes.</param>
        /// <param name="byteCount">The number of bytes to write.</param>
        /// <param name="cancellationToken">The token to cancel the operation.</param>
        void Write(int startAddress, byte[] buffer, int bufferOffset, int byteCount, CancellationToken cancellationToken);

        /// <summary>
        ///     Writes the specified number of bytes to the specified location of the eeprom, for non-relocatable firmware only.
        /// </summary>
        /// <param name="startAddress">The start address within the eeprom to start writing bytes to.</param>
        /// <param name="buffer">The buffer from which to write bytes.</param>
        /// <param name="cancellationToken">The token to cancel the operation.</param>
        /// <remarks>
        ///     This method will refuse to write data to an address that is or to small of a byte count that is used by non-relocatable
        ///     firmware.
        /// </remarks>
        void WriteSafe(int startAddress, byte[] buffer, CancellationToken cancellationToken);

        /// <summary>
        ///     Writes the specified number of bytes to the specified location of the eeprom, for non-relocatable firmware only.
        /// </summary>
        /// <param name="startAddress">The Start address within the eeprom to start writing bytes to.</param>
        /// <param name="buffer">The buffer from which to write bytes.</param>
        /// <param name="bufferOffset">The start position within the buffer from which to read bytes.</param>
        /// <param name="byteCount">The number of bytes to write.</param>
        /// <param name="cancellationToken">The token to cancel the operation.</param>
        /// <remarks>
        ///     This method will refuse to write data to an address that is or to small of a byte count that is used by non-relocatable
        ///     firmware.
        /// </remarks>
        void WriteSafe(int startAddress, byte[] buffer, int bufferOffset, int byteCount, CancellationToken cancellationToken);
    }
}
