/*
 * Lays out a data logging EEPROM bank of a 22-bit index, two error flags and a CRC-16 CCITT
 * checksum with polynomial 0x1021 and start value 0xffff, each created against this bank in
 * constructor order.
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    /// <summary>
    /// Data Logging System EEPROM Parameter Set
    /// </summary>
    public class DataLoggingSystemEepromParameterSet : Bank
    {
        #region Class constructors
        /// <summary>
        /// Class constructor
        /// </summary>
        public DataLoggingSystemEepromParameterSet()
            : base(null)
        {

            // Kept only as a local, yet it is created against this bank, so it still comes ahead
            // of the two flags.
            UnsignedIntField indexField = new UnsignedIntField(this, 22);
            ErrorDetectedPleaseFix = new BoolField(this, false);
            ErrorDetectedCannotFix = new BoolField(this, false);
            Crc16CcittChecksum crc = new Crc16CcittChecksum(this, 0, 1 * 2 + 1, 0x1021, 0xffff);
        }
        #endregion

        #region Parameter Set Fields

        public readonly BoolField ErrorDetectedPleaseFix, ErrorDetectedCannotFix;
        #endregion

    }
}
