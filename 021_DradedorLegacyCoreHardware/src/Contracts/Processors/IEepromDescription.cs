using System.Collections.Generic;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Processors
{
    /// <summary>
    /// Describes the hardware: page size and write-cycle time are limits a writer has to keep, and
    /// the device may answer at any of the addresses listed.
    /// </summary>
    public interface IEepromDescription
    {
        /// <summary>
        ///     Gets the size of the EEPROM in bytes.
        /// </summary>
        int MemorySize { get; }

        /// <summary>
        ///     Gets the size of an EEPROM page in bytes.
        /// </summary>
        int PageSize { get; }

        /// <summary>
        ///     Gets the maximum required write cycle time in milliseconds.
        /// </summary>
        int MaximumWriteCycleTimeMilliseconds { get; }

        /// <summary>
        ///     Gets a collection of valid device addresses for this eeprom.
        /// </summary>
        IReadOnlyList<int> DeviceAddresses { get; }
    }
}
