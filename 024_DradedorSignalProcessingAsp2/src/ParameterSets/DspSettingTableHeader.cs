/*
 * Builds a DSP setting table header bank from two unsigned integer fields and a checksum, each
 * created with this bank in the constructor.
 */
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Banks.Field;

namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    public class DspSettingTableHeader : Bank
    {
        public readonly UnsignedIntField DataType;
        public readonly UnsignedIntField NumberOfPayloadTables;

        public DspSettingTableHeader() : base(null)
        {
            DataType = new UnsignedIntField(this, 16, 1, 1, 1);
            NumberOfPayloadTables = new UnsignedIntField(this, 16, 1, 25,1);
            // Uses polynomial 0x1021 and start value 0xFFFF, and is not stored in a field.
            new Crc16CcittChecksum(this, 0, 4, 0x1021, 0xFFFF);
        }
    }
}
