/*
 * Fixed geometry of an EEPROM: total size, page size, maximum write cycle time in milliseconds and
 * its device addresses.
 */
namespace Dradedor.Core.Hardware.Contracts.Processors
{
    using System.Collections.Generic;

    public interface IEepromDescription
    {
        int MemorySize { get; }

        int PageSize { get; }

        int MaximumWriteCycleTimeMilliseconds { get; }

        IReadOnlyList<int> DeviceAddresses { get; }
    }
}
