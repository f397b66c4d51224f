/*
 * Defines a small parameter bank holding an unnamed unsigned field, two boolean error flags and a
 * CRC-16/CCITT checksum.
 */
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Banks.Field;

namespace Dradedor.SignalProcessing.Asp2.ParameterSets {
    public class DataLoggingSystemEepromParameterSet : Bank {
        public readonly BoolField ErrorDetectedPleaseFix;
        public readonly BoolField ErrorDetectedCannotFix;

        public DataLoggingSystemEepromParameterSet() : base(null) {
            // Created with width argument 22 but held in no member, so this class gives no named
            // access to it.
            new UnsignedIntField(this, 22);
            this.ErrorDetectedPleaseFix = new BoolField(this);
            this.ErrorDetectedCannotFix = new BoolField(this);
            new Crc16CcittChecksum(this, 0, 3);
        }
    }
}
