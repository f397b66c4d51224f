using Dradedor.Core.Hardware.Contracts.Processors;
using System.Collections.Generic;

namespace Dradedor.Core.Hardware.Processors.Eeprom
{
    /// <summary>
    /// EEPROM description based on Atmel EEPROM AT24CM01-UUUM1T.
    /// </summary>
    class EepromDescriptionAT24CM01UUMT : IEepromDescription
    {
        /// <summary>
        /// 256 KiB across four 64 KiB devices, 0x50 to 0x53.
        /// </summary>
        public int MemorySize => 4 * 0x10000;
        public int PageSize => 256; // 256 byte
        public int MaximumWriteCycleTimeMilliseconds => 5; // Datasheet: 5 ms
        /// <summary>
        /// The index is taken from the address bits at 16 and above, so this list must cover
        /// MemorySize / 0x10000 entries.
        /// </summary>
        public IReadOnlyList<int> DeviceAddresses => new[] { 0x50, 0x51, 0x52, 0x53 };
    }
}
