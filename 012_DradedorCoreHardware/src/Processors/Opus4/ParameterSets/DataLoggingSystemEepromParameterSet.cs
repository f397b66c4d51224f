/*
 * Defines a three-byte bank holding two error flags behind an unnamed 22-bit field, covered by a
 * CRC-16-CCITT checksum.
 */
using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Banks.Field;

namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets
{
    public class DataLoggingSystemEepromParameterSet : Bank
    {
        public readonly BoolField ErrorDetectedPleaseFix;
        public readonly BoolField ErrorDetectedCannotFix;

        public DataLoggingSystemEepromParameterSet() : base(null) // top-level parameter set: parent = null
        {
            // No reference is kept to this field. It only reserves 22 bits, so the two flags
            // follow it and the total reaches the 3 bytes the checksum covers.
            new UnsignedIntField(this, 22);
            ErrorDetectedPleaseFix = new BoolField(this, false);
            ErrorDetectedCannotFix = new BoolField(this, false);
            Crc16CcittChecksum wholeBankChecksum = new Crc16CcittChecksum(this, 0, 3, 0x1021, 0xFFFF);
        }
    }
}
