/*
 * Defines a fixed-layout header bank made of two 16-bit unsigned fields, pinned to the values 1
 * and 25, followed by a CRC-16-CCITT checksum object bound to the same bank.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets
{
    using Dradedor.Core.Hardware.Processors.Banks;
    using Dradedor.Core.Hardware.Processors.Banks.Field;

    internal class DspSettingTableHeader : Bank
    {
        public readonly UnsignedIntField DataType;
        public readonly UnsignedIntField NumberOfPayloadTables;

        public DspSettingTableHeader() : base(null)
        {
            this.DataType = new UnsignedIntField(this, numberOfBits: 16, fixedValue: 1);
            this.NumberOfPayloadTables = new UnsignedIntField(this, numberOfBits: 16, fixedValue: 25);

            // The checksum gets this bank and the arguments 0 and 4, and the two 16-bit fields
            // above span four bytes between them; its reference is not stored.
            new Crc16CcittChecksum(this, 0, 4);
        }
    }
}
