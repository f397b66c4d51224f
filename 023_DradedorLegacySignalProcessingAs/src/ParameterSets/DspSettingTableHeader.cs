/*
 * Defines a bank holding a data type and a payload table count as unsigned integer fields, with a
 * CRC-16 CCITT checksum set up in the constructor.
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    public class DspSettingTableHeader: Bank
    {
        public readonly UnsignedIntField DataType;
        public readonly UnsignedIntField NumberOfPayloadTables;

        public DspSettingTableHeader():base() {
            this.DataType = new UnsignedIntField(this, 16, 1, 1, 1);
            this.NumberOfPayloadTables = new UnsignedIntField(this, 16, 1, 25, 1);
            // 0x1021 is the standard CCITT generator polynomial.
            var checksum = new Crc16CcittChecksum(this, 0, 4, 0x1021, 0xFFFF);
        }
    } 
}
