/*
 * Fixed geometry for this EEPROM type: 262144 bytes, split over four device addresses of 65536
 * bytes each, and written in 256-byte pages.
 */
using System.Collections.Generic;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;

namespace Dradedor.Legacy.Core.Hardware.Processors.Eeprom
{
    public class EepromDescriptionAT24CM01UUMT : IEepromDescription
    {
        public int MemorySize => 131072 * 2;

        public int PageSize => 256;

        public int MaximumWriteCycleTimeMilliseconds => 5;

        public IReadOnlyList<int> DeviceAddresses => new[] { 0x50, 0x51, 0x52, 0x53 };
    }
}
